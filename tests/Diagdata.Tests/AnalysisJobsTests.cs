using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Diagdata.Dialoge;
using Diagdata.Gui;
using Microsoft.Win32;
using Xunit;

namespace Diagdata.Tests
{
    /// <summary>
    /// The exports (Display R2, function-block columns), the Analyse tab's status, program sequence,
    /// error context and V.E. variables, and the function-block filter, each started from the main
    /// window the way its menu, tree or settings dialog starts it, with the German (neutral) texts.
    /// </summary>
    public class AnalysisJobsTests : IDisposable
    {
        readonly CultureInfo _uiCulture = Thread.CurrentThread.CurrentUICulture;
        readonly string _userStore;
        readonly List<Form> _forms = new List<Form>();

        public AnalysisJobsTests()
        {
            // the status entries are labelled in the UI language
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de");
            _userStore = UserStore(Path.Combine(TestUtil.TempDir(), "registry"));
        }

        public void Dispose()
        {
            foreach (Form form in _forms)
            {
                foreach (Form child in TestUtil.Get<List<Form>>(form, "mChildWindows").ToArray())
                    child.Dispose();
                form.Dispose();
            }
            UserStore(_userStore);
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }

        /// <summary>
        /// The main window reads and writes HKEY_CURRENT_USER (recent files, settings). Mono keeps it in
        /// files under ~/.mono/registry and fixes that folder at its first use, so the tests move it to
        /// a folder of their own and back; returns the folder used before.
        /// </summary>
        internal static string UserStore(string folder)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            Type handler = typeof(Registry).Assembly.GetType("Microsoft.Win32.KeyHandler");
            string old = (string)handler.GetProperty("UserStore", flags).GetValue(null);
            handler.GetField("user_store", flags).SetValue(null, folder);
            ((Hashtable)handler.GetField("key_to_handler", flags).GetValue(null)).Remove(Registry.CurrentUser);
            return old;
        }

        /// <summary>the main window with the dump opened through openFile, message boxes off (/nodialog)</summary>
        Diagdata OpenForm(string dump, Action<Settings> settings = null)
        {
            var form = new Diagdata();
            _forms.Add(form);
            TestUtil.Get<Settings>(form, "mSettings").mDialogBoxVisible = false;
            settings?.Invoke(TestUtil.Get<Settings>(form, "mSettings"));
            TestUtil.Call(form, "openFile", TestUtil.Dump(dump), true);
            return form;
        }

        static string[] Texts(TreeNode node) => node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        /// <summary>clicks root i of the Analyse tab (AfterSelect) and returns it</summary>
        static TreeNode AnalyseRoot(Diagdata form, int i)
        {
            TreeView analyse = TestUtil.Get<TreeView>(form, "_TreeView3");
            TestUtil.Call(form, "treeNode3Selected", analyse, new TreeViewEventArgs(analyse.Nodes[i]));
            return analyse.Nodes[i];
        }

        static void ShowAll(Diagdata form)
        {
            // what a known password gives (Settings.IsKnownUser); the settings dialog then updates the menus
            TestUtil.Get<Settings>(form, "mSettings").Visibilty = Settings.Visibility.ShowAll;
            TestUtil.Call(form, "modifyMenueView");
        }

        [Fact]
        public void DisplayR2ExportWritesTheCycleProtocolOfEachChannel()
        {
            Diagdata form = OpenForm("analysis.txt");
            var item = TestUtil.Get<ToolStripMenuItem>(form, "_MenuDisplayR2Item");
            Assert.False(item.Enabled);
            ShowAll(form);

            string file = Path.Combine(TestUtil.TempDir(), "r2.txt");
            TestUtil.AnswerFileDialog(file, f => !(f is ExportDialog));
            item.PerformClick();

            // one file per channel, named with the channel number; 0x values are written in decimal
            string[] lines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(file), "r2.1.txt"));
            Assert.Equal(" \"number\" \"time_stamp\" \"state\" \"path_vel\"", lines[0]);
            Assert.Equal("1  1000  3  16  ", lines[1]);
            Assert.Equal("2  1001  3  17  ", lines[2]);
        }

        [Fact]
        public void DisplayR2ExportOfChannelsTwoAndThreeWritesTheTableOfBoth()
        {
            Diagdata form = OpenForm("channels23.txt");
            ShowAll(form);
            string file = Path.Combine(TestUtil.TempDir(), "m.txt");
            TestUtil.AnswerFileDialog(file, f => true);
            TestUtil.Get<ToolStripMenuItem>(form, "_MenuDisplayR2Item").PerformClick();

            // the progress bar counts the channels walked, not their numbers
            Assert.Equal(" \"number\" \"state\"\n1  7  \n2  8  \n\n\n", File.ReadAllText(Path.Combine(Path.GetDirectoryName(file), "m.3.txt")));
            Assert.Equal(0, TestUtil.Get<ErrorHandler>(form, "_Err").ErrorLevel);
        }

        [Fact]
        public void DisplayR2ExportSkipsChannelsAboveTheCountAndReportsASectionWithoutHeader()
        {
            TestUtil.Opened o = TestUtil.Open(TestUtil.Dump("analysis.txt"));
            string file = Path.Combine(TestUtil.TempDir(), "r2.txt");
            Assert.Empty(o.Reader.ExportDisplayR2(file, true, 2));

            o = TestUtil.Open(TestUtil.Dump("analysis_r2.txt"));
            Assert.Equal(0, o.Err.ErrorLevel);
            o.Reader.ExportDisplayR2(file, true, 1);
            // "Abschnitt CYCLE PROTOKOLL unvollstaendig", a message box that is off here
            Assert.Equal(1, o.Err.ErrorLevel);
        }

        [Fact]
        public void FunctionBlockExportWritesTheChosenColumnsTabSeparated()
        {
            Diagdata form = OpenForm("analysis.txt");
            ShowAll(form);
            string file = Path.Combine(TestUtil.TempDir(), "fb.txt");
            // the dialog's preset rows: Fahrweg and Vorschub Satzende as Real "comma"
            TestUtil.OnNextModal(f => f is ExportDialog, dlg =>
            {
                TestUtil.AnswerFileDialog(file, f => !(f is ExportDialog));
                ((Button)dlg.AcceptButton).PerformClick();
            });
            TestUtil.Get<ToolStripMenuItem>(form, "_MenuDisplayFunctionBlocks").PerformClick();

            string[] lines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(file), "fb.1.txt"));
            // Fahrweg comes as an array: a column per index, a missing element written as -0; the third
            // block has no Vorschub Satzende and gives no row
            Assert.Equal(new[]
            {
                "Satznummer\tProgrammzeile\tFahrweg[ 0]\tFahrweg[ 1]\tVorschub Satzende\t",
                "30\t3\t1,5\t2,5\t1000,5\t",
                "40\t4\t3,5\t-0\t2000,5\t",
            }, lines);
        }

        [Fact]
        public void StatusListsWhatTheChannelWaitsForAndTheCauses()
        {
            Diagdata form = OpenForm("analysis.txt");
            Assert.Equal(new[] { "Hochlauffehler", "Kanal1" }, Texts(AnalyseRoot(form, 0)));
            // the start-up list's message has a group of its own
            Assert.EndsWith("110001  Startup axis list incomplete", Assert.Single(AnalyseRoot(form, 0).Nodes[0].Nodes.Cast<TreeNode>()).Text);
            TreeNode channel = AnalyseRoot(form, 0).Nodes[1];
            Assert.Equal(new[] { "CHANNEL", "Decoder", "BF WRK", "BAVO", "BAHN", "BF SPINDEL1", "BF KOMMU" }, Texts(channel));

            // the texts are split at '/', and in a German dump a "WAIT" piece is joined back to the one
            // before; "kein Zustand" is no known state and is left out
            TreeNode wait = Assert.Single(channel.Nodes[1].Nodes.Cast<TreeNode>());
            Assert.Equal("Warte auf FLUSH/WAIT", wait.Text);
            Assert.Equal(System.Drawing.Color.Red, wait.ForeColor);
            // its causes, from the navigation tree: the decoder trace end and the flush-wait PDU block
            Assert.Equal(new[] { "Trace", "1  Sollimpuls Satzende [NC_PDU]         >> PDU_FLUSH_WAIT" }, Texts(wait));
            Assert.All(wait.Nodes.Cast<TreeNode>(), n => Assert.Equal(System.Drawing.Color.Blue, n.ForeColor));

            // a mode and an ignored state are green
            Assert.Equal(System.Drawing.Color.Green, Assert.Single(channel.Nodes[0].Nodes.Cast<TreeNode>()).ForeColor);
            Assert.Equal("Buffer leer", Assert.Single(channel.Nodes[3].Nodes.Cast<TreeNode>()).Text);
            Assert.Equal(System.Drawing.Color.Green, channel.Nodes[3].Nodes[0].ForeColor);
        }

        [Fact]
        public void StatusOfAnOldFormatDumpSaysItIsNotSupported()
        {
            TestUtil.Opened o = TestUtil.Open(TestUtil.Dump("passes_old.txt"));
            var root = new TreeView().Nodes.Add("Status");
            o.Reader.AnalysePending(root.Nodes);
            Assert.Equal(new[] { "Hochlauffehler", "Old diag_data format is not supported for this analysis" }, Texts(root));
        }

        [Fact]
        public void ProgramSequenceShowsNestingBlockCountsAndFunctionBlocks()
        {
            Diagdata form = OpenForm("analysis.txt");
            TreeNode channel = Assert.Single(AnalyseRoot(form, 1).Nodes.Cast<TreeNode>());

            // program:nesting level: decoder line; the blocks before the first one the IPO ran are "(init)"
            Assert.Equal(new[]
            {
                "1:0: (init)  J:1/BC:1/T:1000 OPEN: MAIN",
                "1:1:   (init)  J:1/BC:2/T:1100 OPEN: SUB",
                "1:2:     J:1/BC:3/T:1200 X10",
                "1:2:     J:1/BC:4/T:1300 CLOSE: SUB",
                "1:1:   J:1/BC:5/T:1400 M30",
            }, Texts(channel));
            // each function block under the decoder line of its block count (Programmzeile)
            Assert.Empty(channel.Nodes[1].Nodes);
            Assert.EndsWith("[NC_PDU]         >> PDU_FLUSH_WAIT", Assert.Single(Texts(channel.Nodes[2])));
            Assert.StartsWith("   IPO: ", channel.Nodes[2].Nodes[0].Text);
            Assert.Single(channel.Nodes[3].Nodes);
            Assert.Single(channel.Nodes[4].Nodes);
        }

        [Fact]
        public void ErrorContextShowsTheEventsAroundEachError()
        {
            Diagdata form = OpenForm("analysis.txt");
            TreeNode root = AnalyseRoot(form, 4);

            // the start-up error gets no context of its own
            TreeNode error = Assert.Single(root.Nodes.Cast<TreeNode>());
            Assert.EndsWith("070003  Position lag exceeded", error.Text);
            string[] context = Texts(error);
            Assert.Equal(7, context.Length);
            Assert.EndsWith("Startup axis list incomplete", context[0]);
            Assert.EndsWith("Werkzeug wechseln", context[1]);
            Assert.EndsWith("Position lag exceeded", context[3]);
            Assert.EndsWith("Kuehlmittel ein", context[6]);
            Assert.Equal(System.Drawing.Color.Yellow, error.Nodes[3].BackColor);
            // a function block brings the decoder line of its block count
            Assert.Contains("[NC_PDU]", context[2]);
            Assert.Equal(new[] { "J:1/BC:3/T:1200 X10" }, Texts(error.Nodes[2]));
        }

        [Fact]
        public void ErrorContextWithoutErrorsSaysSo()
        {
            TestUtil.Opened o = TestUtil.Open(TestUtil.Dump("basic.txt"));
            var root = new TreeView().Nodes.Add("Fehlerkontext");
            o.Reader.AnalyseErrors(root.Nodes);
            Assert.Equal(new[] { "Kein Fehler" }, Texts(root));
        }

        [Fact]
        public void GlobalVEVariablesOpenTheOverviewWithTheOverlapMarked()
        {
            Diagdata form = OpenForm("analysis.txt");
            AnalyseRoot(form, 5);

            VEVarOverviewDialog overview = Assert.Single(TestUtil.Get<List<Form>>(form, "mChildWindows").OfType<VEVarOverviewDialog>());
            Assert.True(overview.Visible);
            DataGridView top = TestUtil.Get<DataGridView>(overview, "DataGridViewTop");
            Func<DataGridViewRow, string[]> cells = r => r.Cells.Cast<DataGridViewCell>().Take(4).Select(c => (string)c.Value).ToArray();
            // V.E.PART (0x102, 2 bytes) lies inside V.E.COUNT (0x100, 4 bytes)
            Assert.Equal(new[] { "Fehler", "V.E.COUNT", "0x100", "RW" }, cells(top.Rows[0]));
            Assert.Equal(new[] { "", "V.E.PART", "0x102", "R" }, cells(top.Rows[1]));
        }

        [Fact]
        public void GlobalVariablesNodeOfTheNavigationOpensTheOverview()
        {
            // the V.E. check of the settings (registry CheckVE) runs the analysis while the dump is read
            Diagdata form = OpenForm("analysis.txt", s => s.VECheckEnabled = true);
            TreeView navigation = TestUtil.Get<TreeView>(form, "_TreeView1");
            TreeNode check = TestUtil.FindPath(navigation.Nodes, "Kanal1", "Variablen", "VE Variablen", "Globale Variablen");
            // X: an error, ! a warning, √ none; the same node again at the end of the tree
            Assert.Equal("Globale Variablen X", check.Text);
            Assert.Equal("Globale Variablen X", navigation.Nodes[navigation.Nodes.Count - 1].Text);

            TestUtil.Call(form, "treeNodeSelected", navigation, new TreeViewEventArgs(check));
            VEVarOverviewDialog overview = Assert.Single(TestUtil.Get<List<Form>>(form, "mChildWindows").OfType<VEVarOverviewDialog>());
            Assert.Equal(2, TestUtil.Get<DataGridView>(overview, "DataGridViewTop").Rows.Count);
        }

        [Fact]
        public void FunctionBlockFilterFromTheSettingsAddsNodesToBlocksAndTimeStamps()
        {
            Diagdata form = OpenForm("analysis.txt");
            bool syntaxError = false;
            int errorAt = -1;
            TestUtil.OnNextModal(f => f is EnhSettingsDialog, settings =>
            {
                TestUtil.Get<CheckBox>(settings, "_checkBoxFctBFilterEnabled").Checked = true;
                TestUtil.Get<CheckBox>(settings, "_checkBoxFctBFilterInChannelVisible").Checked = true;
                TestUtil.Get<CheckBox>(settings, "_checkBoxFctBFilterInTimestampVisible").Checked = true;
                TestUtil.OnNextModal(f => f is FunctionBlockFilterDialog, filter =>
                {
                    var text = TestUtil.Get<TextBox>(filter, "_mFilterText");
                    // a print text with braces but without {0}
                    text.Text = "PDU-TYP||PDU: {0}\nAchsen|+1|{1}";
                    TestUtil.Get<Button>(filter, "_buttonSaveClose").PerformClick();
                    syntaxError = TestUtil.Get<Label>(filter, "_mSyntaxError").Visible;
                    errorAt = text.SelectionStart;
                    text.Text = "PDU-TYP||PDU: {0}";
                    TestUtil.Get<Button>(filter, "_buttonSaveClose").PerformClick();
                });
                TestUtil.Call(settings, "tp4_OnLinkToFctBFilterDialogClick", settings, EventArgs.Empty);
                ((Button)settings.AcceptButton).PerformClick();
            });
            TestUtil.Call(form, "ChangeSettings", null, EventArgs.Empty);

            Assert.True(syntaxError);
            Assert.Equal("PDU-TYP||PDU: {0}\nAchsen|+1|".Length, errorAt);
            // the dump is read again with the filter: a node under each block that has the entry
            TreeNode blocks = TestUtil.FindPath(TestUtil.Get<TreeView>(form, "_TreeView1").Nodes, "Kanal1", "BAHN", "Funktionssaetze");
            Assert.Equal(new[] { "PDU: PDU_FLUSH_WAIT" }, Texts(blocks.Nodes[0]));
            Assert.True(blocks.Nodes[0].IsExpanded);
            Assert.Empty(blocks.Nodes[1].Nodes);

            // the time stamps with the channel's function blocks ticked bring the same node
            TreeNode timeStamps = AnalyseRoot(form, 3);
            TreeView analyse = TestUtil.Get<TreeView>(form, "_TreeView3");
            TreeNode source = TestUtil.Flatten(timeStamps.Nodes).First(n => n.Text == "Funktionssaetze Kanal");
            source.Checked = true;
            TestUtil.Call(form, "treeNode3Selected", analyse, new TreeViewEventArgs(source));
            TreeNode block = TestUtil.Flatten(timeStamps.Nodes).Single(n => n.Text.Contains("[NC_PDU]"));
            Assert.Equal(new[] { "PDU: PDU_FLUSH_WAIT" }, Texts(block));
            Assert.True(block.IsExpanded);
        }

        [Fact]
        public void TickTimeShowsAMessageAtItsClockTime()
        {
            // the clock is past 2^33 ticks: 2 * 2^32 + 1000000 ticks at the dump's date, the message 1000 ticks of 1000 us later
            Diagdata form = OpenForm("ticks.txt", s => s.TickToTimeEnabled = true);
            TreeNode messages = TestUtil.FindPath(TestUtil.Get<TreeView>(form, "_TreeView1").Nodes, "Messages");
            Assert.StartsWith("[10:20:31.000]", Assert.Single(messages.Nodes.Cast<TreeNode>()).Text);
        }

        [Fact]
        public void FilterModesReadTheNextLineAListOrOneItemOfIt()
        {
            Diagdata form = OpenForm("analysis.txt", s =>
            {
                s.FctBFilterEnabled = true;
                // "#" stands for the entry; a text without {0} is printed as it is
                s.FunctionBlockFilter.FctBFilterString = "Achsen|+1|erste {0}\nAchsen|LIST|Achse {0}\nAchsen|LIST:Y|# mit Y\nAchsen|LIST:Z|# mit Z";
            });
            TreeNode blocks = TestUtil.FindPath(TestUtil.Get<TreeView>(form, "_TreeView1").Nodes, "Kanal1", "BAHN", "Funktionssaetze");
            Assert.Equal(new[] { "erste X", "Achse X", "Achse Y", "Achsen mit Y" }, Texts(blocks.Nodes[0]));
            // without "Gefilterte Funktionsbausteine im Kanal anzeigen" the block stays closed
            Assert.False(blocks.Nodes[0].IsExpanded);
        }
    }
}
