using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Diagdata.Dialoge;
using Diagdata.Model;
using Microsoft.Win32;
using Xunit;

namespace Diagdata.Tests
{
    /// <summary>
    /// The table windows of the navigation tree's context menu (CU, LR, spindle, function-block tables
    /// and the function-block comparison of a combined .fkt set), opened through the main form on
    /// tests/dumps/table.txt and tabledec02.fkt / tableipo02.fkt.
    /// </summary>
    public class TableJobsTests
    {
        /// <summary>
        /// The main form with a dump opened through its openFile (no message boxes). The recent-file
        /// list that openFile writes to the registry is put back on Dispose.
        /// </summary>
        sealed class MainForm : IDisposable
        {
            const string FilesKey = @"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Files";
            readonly object[] mRecentFiles = Enumerable.Range(1, 5).Select(i => Registry.GetValue(FilesKey, i.ToString(), null)).ToArray();
            public readonly Diagdata Form = new Diagdata();

            public MainForm(string dump, bool showAll)
            {
                var settings = TestUtil.Get<Settings>(Form, "mSettings");
                settings.mDialogBoxVisible = false;
                // the settings password (or the GALVOTIX domain) would unlock this
                if (showAll)
                    settings.Visibilty = Settings.Visibility.ShowAll;
                TestUtil.Call(Form, "openFile", dump, true);
            }

            public TreeView Tree => TestUtil.Get<TreeView>(Form, "_TreeView1");

            /// <summary>selects the node and opens the tree's context menu on it, as a right click does</summary>
            public void OpenContextMenu(params string[] path)
            {
                Tree.SelectedNode = TestUtil.FindPath(Tree.Nodes, path);
                var menu = TestUtil.Get<ContextMenuStrip>(Form, "_ContextMenuTreeView1");
                // Mono's field behind ContextMenuStrip.SourceControl, set when the menu opens on a control
                TestUtil.Set(menu, "source_control", Tree);
                TestUtil.Call(Form, "OnOpenContextMenuStripTree", menu, new CancelEventArgs());
            }

            public bool Offers(string item) => TestUtil.Get<ToolStripMenuItem>(Form, item).Enabled;

            /// <summary>clicks the context menu item and gives the table window it opened</summary>
            public DataGridDialog Click(string item)
            {
                Assert.True(Offers(item));
                TestUtil.Get<ToolStripMenuItem>(Form, item).PerformClick();
                return (DataGridDialog)TestUtil.Get<List<Form>>(Form, "mChildWindows").Last();
            }

            public void Dispose()
            {
                foreach (Form window in TestUtil.Get<List<Form>>(Form, "mChildWindows").ToArray())
                    window.Dispose();
                Form.Dispose();
                for (int i = 0; i < mRecentFiles.Length; i++)
                {
                    if (mRecentFiles[i] != null)
                        Registry.SetValue(FilesKey, (i + 1).ToString(), mRecentFiles[i]);
                    else
                        using (var key = Registry.CurrentUser.OpenSubKey(@"Software\GALVOTIX\Diagdata\Files", true))
                            key?.DeleteValue((i + 1).ToString(), false);
                }
            }
        }

        static DataGridView Grid(DataGridDialog window) => TestUtil.Get<DataGridView>(window, "_dataGridView");

        static string[] Columns(DataGridDialog window) => Grid(window).Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText).ToArray();

        /// <summary>the text cells of each row in the window's grid, joined by '|'</summary>
        static string[] Rows(DataGridDialog window, int firstColumn, int count) =>
            Grid(window).Rows.Cast<DataGridViewRow>()
                .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Skip(firstColumn).Take(count).Select(c => c.Value))).ToArray();

        /// <summary>selects a cell and clicks the window's "go to" item (Ctrl+G) of the grid's context menu</summary>
        static void GoTo(DataGridDialog window, int row, int column)
        {
            Grid(window).CurrentCell = Grid(window).Rows[row].Cells[column];
            // the go-to item follows the template manager's
            Grid(window).ContextMenuStrip.Items[1].PerformClick();
        }

        /// <summary>copies of the dumps in a folder of their own (bookmarks and combined sets are written beside them)</summary>
        static string Copy(params string[] dumps)
        {
            string dir = TestUtil.TempDir();
            foreach (string dump in dumps)
                File.Copy(TestUtil.Dump(dump), Path.Combine(dir, dump));
            return Path.Combine(dir, dumps[0]);
        }

        [Fact]
        public void CUTableOfTheChannelShowsEachUnitWithItsInterfaceValues()
        {
            using (var main = new MainForm(Copy("table.txt"), false))
            {
                main.OpenContextMenu("HLI", "Kanalspez. Control-Units");
                DataGridDialog window = main.Click("_openCUTableToolStripMenuItem");

                Assert.Equal("HLI>Kanalspez. Control-Units", window.Text);
                // the channel, its interfaces (each once), the PRST unit, then the other units by id
                Assert.Equal(new[] { "|Kanal1||", "|PRST|ENB|COM", "PLC|1||", "Watchdog||1|", "Feedhold||1|1" }, Rows(window, 0, 4));
            }
        }

        [Fact]
        public void ACellClickKeepsTheTableWindowAndCtrlFSelectsTheColumnFound()
        {
            using (var main = new MainForm(Copy("table.txt"), false))
            {
                main.OpenContextMenu("HLI", "Kanalspez. Control-Units");
                DataGridDialog window = main.Click("_openCUTableToolStripMenuItem");

                TestUtil.Call(window, "CellSelected", Grid(window), new DataGridViewCellEventArgs(1, 0));
                TestUtil.Answering(f => { ((FindDialog)f).TextBox = "2"; f.AcceptButton.PerformClick(); },
                    () => TestUtil.Call(window, "KeyDownEvent", Grid(window), new KeyEventArgs(Keys.Control | Keys.F)));

                Assert.All(Grid(window).Rows.Cast<DataGridViewRow>(), r => Assert.True(r.Cells[2].Selected));

                // a text that is no regular expression finds no column and leaves the selection
                TestUtil.Answering(f => { ((FindDialog)f).TextBox = "("; f.AcceptButton.PerformClick(); },
                    () => TestUtil.Call(window, "KeyDownEvent", Grid(window), new KeyEventArgs(Keys.Control | Keys.F)));
                Assert.All(Grid(window).Rows.Cast<DataGridViewRow>(), r => Assert.True(r.Cells[2].Selected));
            }
        }

        [Fact]
        public void SearchInAnEmptyTableOpensTheDialogAndFindsNothing()
        {
            using (var main = new MainForm(Copy("cycle.txt"), false))
            {
                main.OpenContextMenu("Kanal1", "BAHN", "Conveyor Protokoll");
                DataGridDialog window = main.Click("_openTableToolStripMenuItem");
                Assert.Null(Grid(window).CurrentCell);

                // the search item follows the template manager and a separator
                bool asked = false;
                TestUtil.Answering(f => { asked = true; ((FindDialog)f).TextBox = "x"; f.AcceptButton.PerformClick(); },
                    () => Grid(window).ContextMenuStrip.Items[2].PerformClick());
                Assert.True(asked);
                TestUtil.Call(window, "KeyDownEvent", Grid(window), new KeyEventArgs(Keys.F3));
            }
        }

        [Fact]
        public void AxisSpindleAndFunctionBlockTablesAreOfferedOnlyWithShowAll()
        {
            var items = new[]
            {
                new[] { "_openLRTableToolStripMenuItem", "LR", "Achsspez. Diagnosedaten" },
                new[] { "_openSpindleTableToolStripMenuItem", "Spindeln", "Anzeigedaten" },
                new[] { "_openFktBlockTableToolStripMenuItem", "Kanal1", "BAHN", "Funktionssaetze" },
                new[] { "_openFktBlockMoveTableToolStripMenuItem", "Kanal1", "BAHN", "Funktionssaetze" },
            };
            using (var main = new MainForm(Copy("table.txt"), false))
            {
                Func<string[], bool> offered = item =>
                {
                    main.OpenContextMenu(item.Skip(1).ToArray());
                    return main.Offers(item[0]);
                };
                Assert.All(items, item => Assert.False(offered(item)));

                TestUtil.Get<Settings>(main.Form, "mSettings").Visibilty = Settings.Visibility.ShowAll;
                Assert.All(items, item => Assert.True(offered(item)));
                // the comparison is for combined sets only, not for a plain dump
                Assert.False(main.Offers("_openCompAllFktBlocksTable"));
            }
        }

        [Fact]
        public void LRTableShowsTheAxesSideBySideAndGoesToTheValueInTheText()
        {
            using (var main = new MainForm(Copy("table.txt"), true))
            {
                main.OpenContextMenu("LR", "Achsspez. Diagnosedaten");
                DataGridDialog window = main.Click("_openLRTableToolStripMenuItem");

                Assert.Equal("LR Achsspez. Diagnosedaten", window.Text);
                Assert.Equal(new[] { " ", "Log. Achse1", "Log. Achse2" }, Columns(window).Take(3));
                Assert.Equal(new[] { "axis index:|0|1", "act_link_to:|1|2" }, Rows(window, 0, 3).Take(2));

                // act_link_to: of axis 2
                GoTo(window, 1, 2);
                var text = TestUtil.Get<RichTextBox>(main.Form, "_TextEdit");
                Assert.Equal(text.Text.IndexOf("act_link_to:", text.Text.IndexOf("[##PosCtrlAxisData#B#2##]")), text.SelectionStart);
                Assert.Equal("act_link_to:", text.SelectedText);
            }
        }

        [Fact]
        public void LRRowsAreJoinedByNameAndAMisalignedLineIsMarked()
        {
            using (var main = new MainForm(Copy("table.txt"), true))
            {
                main.OpenContextMenu("LR", "Achsspez. Diagnosedaten", "Log. Achse1");
                DataGridDialog window = main.Click("_openLRTableToolStripMenuItem");

                // a name only one axis has leaves the other's cell empty; a name running into the
                // value column (40) marks the value
                Assert.Equal(new[] { "pos_lag:||0.5", "position_lag_monitoring_window_of_axis_2||TextFormat Error" }, Rows(window, 0, 3).Skip(2));

                // the empty cell points nowhere: the text stays where it was
                var text = TestUtil.Get<RichTextBox>(main.Form, "_TextEdit");
                int caret = text.SelectionStart;
                GoTo(window, 2, 1);
                Assert.Equal(caret, text.SelectionStart);
            }
        }

        [Fact]
        public void SpindleTableShowsTheSpindleDataByName()
        {
            using (var main = new MainForm(Copy("table.txt"), true))
            {
                main.OpenContextMenu("Spindeln", "Anzeigedaten");
                DataGridDialog window = main.Click("_openSpindleTableToolStripMenuItem");

                Assert.Equal("Spindeldiagnosedaten", window.Text);
                Assert.Equal(new[] { " ", "Spindel Index0" }, Columns(window).Take(2));
                Assert.Equal(new[] { "channel_idx|0", "act_speed|1500" }, Rows(window, 0, 2));
            }
        }

        [Fact]
        public void FunctionBlockTableListsAllBlocksOfTheChannelAndGoesToTheBlockNode()
        {
            using (var main = new MainForm(Copy("table.txt"), true))
            {
                main.OpenContextMenu("Kanal1", "BAHN", "Funktionssaetze");
                DataGridDialog window = main.Click("_openFktBlockTableToolStripMenuItem");

                Assert.Equal("Funktionsblöcke Kanal 1", window.Text);
                // column 0 holds the block itself
                Assert.Equal(new[] { "i", "TimeStamp", "Type", "BlockCount", "BlockNumber" }, Columns(window).Skip(1).Take(5));
                Assert.Equal(new[] { "1|1200|[NC_MOVE_LIN]|10|100", "2|1300|[NC_TECHNO]|11|110", "3|1400|[NC_KANAL_INIT]|12|120" }, Rows(window, 1, 5));
                Assert.Equal("500", Grid(window).Rows[0].Cells["Vorschub"].Value);

                GoTo(window, 1, 3);
                Assert.Equal("2  [NC_TECHNO]", main.Tree.SelectedNode.Text);
            }
        }

        [Fact]
        public void MovementBlockTableKeepsMovesAndTheChannelInitWithTheirPlaceAmongAllBlocks()
        {
            using (var main = new MainForm(Copy("table.txt"), true))
            {
                main.OpenContextMenu("Kanal1", "BAHN", "Funktionssaetze");
                DataGridDialog window = main.Click("_openFktBlockMoveTableToolStripMenuItem");

                Assert.Equal("Bewegungsfunktionsblöcke Kanal 1", window.Text);
                // NC_TECHNO is left out; "i" keeps each block's place among all blocks
                Assert.Equal(new[] { "1|1200|[NC_MOVE_LIN]", "3|1400|[NC_KANAL_INIT]" }, Rows(window, 1, 3));
            }
        }

        [Fact]
        public void SpindleFunctionBlockTableShowsEachValueUnderItsHeader()
        {
            using (var main = new MainForm(Copy("table.txt"), true))
            {
                main.OpenContextMenu("Spindeln", "Funktionssaetze", "Log. Spindel4");
                DataGridDialog window = main.Click("_openFktBlockTableToolStripMenuItem");

                Assert.Equal("Funktionsblöcke Spindel 1", window.Text);
                Assert.Equal(new[] { "1|1500|[NC_DREHEN]|20|200" }, Rows(window, 1, 5));
                // the "Vorschub" line of the block
                Assert.Equal("300", Grid(window).Rows[0].Cells["Vorschub"].Value);
            }
        }

        [Fact]
        public void ComparisonOfACombinedFktSetLinesUpTheBlocksOfEachList()
        {
            using (var main = new MainForm(Copy("tabledec02.fkt", "tableipo02.fkt"), true))
            {
                main.OpenContextMenu("Kanal1", "Decoder", "DEC Funktionssaetze");
                DataGridDialog window = main.Click("_openCompAllFktBlocksTable");

                Assert.Equal("Funktionssatzvergleich", window.Text);
                Assert.Equal(new[] { " ", "DecFktBlockTable", "BavFktBlockTable", "FwdFktBlockTable", "BwdFktBlockTable", "IpoFktBlockTable" }, Columns(window));
                // a block type missing in a list leaves "-" in its row; the lists without blocks are all "-"
                Assert.Equal(new[] { " |[NC_MOVE_LIN]|-|-|-|[NC_MOVE_LIN]", " |[NC_TECHNO]|-|-|-|-" }, Rows(window, 0, 6));
            }
        }

        [Fact]
        public void APlainDumpAfterACombinedSetOffersNoComparison()
        {
            using (var main = new MainForm(Copy("tabledec02.fkt", "tableipo02.fkt"), true))
            {
                // the first open's worker that closes the child windows ends through the message loop
                for (var worker = TestUtil.Get<BackgroundWorker>(main.Form, "mBackgroundCloseChild"); worker.IsBusy; )
                    Application.DoEvents();
                TestUtil.Call(main.Form, "openFile", Copy("table.txt"), true);
                main.OpenContextMenu("Kanal1", "BAHN", "Funktionssaetze");

                Assert.True(main.Offers("_openFktBlockTableToolStripMenuItem"));
                Assert.False(main.Offers("_openCompAllFktBlocksTable"));
            }
        }
    }
}
