using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Diagdata.Model;
using Xunit;

namespace Diagdata.Tests
{
    /// <summary>
    /// Log histories, BAHN and lift trace, MCM transitions, messages, VI trace and distance control
    /// of a tagged dump (tests/dumps/traces.txt), and the tree of a combined .fkt set.
    /// </summary>
    public class TracesTests
    {
        static string[] Texts(TreeNode node) => node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        /// <summary>the dump line that a node points at</summary>
        static string LineAt(TestUtil.Opened o, TreeNode node)
        {
            string text = TestUtil.Get<string>(o.Reader, "_sTextEdit");
            int pos = ((IndexTreeNode)node).Position;
            return text.Substring(pos, text.IndexOf('\n', pos) - pos);
        }

        /// <summary>an Analyse-tab root as the form builds it (Diagdata.cs:435-441), filled by the given call</summary>
        static TreeNode AnalyseRoot(string text, Action<TreeNodeCollection> analyse)
        {
            var view = new TreeView();
            view.Nodes.Add(new IndexTreeNode(text));
            analyse(view.Nodes[0].Nodes);
            return view.Nodes[0];
        }

        [Fact]
        public void OpenedDumpShowsMessagesBahnLogMcmAndViEntries()
        {
            var o = TestUtil.Open(TestUtil.Dump("traces.txt"));

            var messages = o.Find("Messages");
            Assert.Equal(2, messages.Nodes.Count);
            Assert.EndsWith("#MSG[5] Werkzeug wechseln", messages.Nodes[0].Text);
            Assert.Contains("(SDA) #MSG[7] Kuehlmittel aus", messages.Nodes[1].Text);
            Assert.Equal("1200 1 1 5 Werkzeug wechseln", LineAt(o, messages.Nodes[0]));

            // log entries and lift changes of the channel, in time order
            var bahnLog = o.Find("Kanal1", "BAHN", "LogHistory");
            Assert.Equal(new[] { "Programmstart", "Lift aktiv", "Programmende" }, Texts(bahnLog).Select(t => t.Substring(t.IndexOf(']') + 1).Trim()));
            Assert.Equal("1250 Lift aktiv", LineAt(o, bahnLog.Nodes[1]));

            var mcm = o.Find("Kanal1", "MCM Transitionen");
            Assert.EndsWith("AUTO/READY > AUTO/ACTIVE", mcm.Nodes[0].Text);
            Assert.EndsWith("AUTO/ACTIVE > AUTO/READY : Reset", mcm.Nodes[1].Text);

            var vi = o.Find("VI Variablen", "Trace");
            Assert.Single(vi.Nodes);
            Assert.EndsWith(" V.I.SPEED = 5", vi.Nodes[0].Text);
            Assert.Equal("1900 V.I.SPEED = 5", LineAt(o, vi.Nodes[0]));
        }

        [Fact]
        public void TimestampsListMessagesMcmBfLogAndDistanceControl()
        {
            var o = TestUtil.Open(TestUtil.Dump("traces.txt"));
            var root = AnalyseRoot("Zeitstempel", nodes => o.Reader.AnalyseTimestamps(nodes, ref o.Settings));

            var events = Texts(TestUtil.FindPath(root.Nodes, "Echtzeitereignisse"));
            Assert.Contains(events, t => t.EndsWith("#MSG[5] Werkzeug wechseln"));
            Assert.Contains(events, t => t.EndsWith("_1  AUTO/READY > AUTO/ACTIVE"));
            Assert.Contains(events, t => t.EndsWith("_1 BAHN     Programmstart"));
            Assert.Contains(events, t => t.EndsWith("_1 LIFT Lift aktiv"));
            Assert.Contains(events, t => t.EndsWith("_1 CHANNEL     SUSPEND"));
            // distance control of log. axis 3 (P2 of the tag); the entry with time 0 is not recorded
            Assert.Contains(events, t => t.EndsWith("dist_ctrl ein (3)"));
            Assert.DoesNotContain(events, t => t.Contains("dist_ctrl aus"));
            Assert.Single(TestUtil.FindPath(root.Nodes, "LR", "Log. Achse3").Nodes);
        }

        [Fact]
        public void UntickedMessageFilterHidesTheMessages()
        {
            var o = TestUtil.Open(TestUtil.Dump("traces.txt"));
            var root = AnalyseRoot("Zeitstempel", nodes => o.Reader.AnalyseTimestamps(nodes, ref o.Settings));
            TreeNode events = TestUtil.FindPath(root.Nodes, "Echtzeitereignisse");
            TreeNode sources = events.Nodes[0];
            Assert.Contains(Texts(events), t => t.Contains("#MSG["));

            // "Message" unticked and the list filtered again, as the form does
            sources.Nodes.Cast<TreeNode>().Single(n => n.Text == "Message").Checked = false;
            events.Nodes.Clear();
            events.Nodes.Add(sources);
            o.Reader.FilterAllTimeStamps(events.Nodes, root.TreeView.Font, ref o.Settings);
            Assert.DoesNotContain(Texts(events), t => t.Contains("#MSG["));
        }

        [Fact]
        public void AxesUsageShowsChannelSuspendAndUnsuspend()
        {
            var o = TestUtil.Open(TestUtil.Dump("traces.txt"));
            var root = AnalyseRoot("Achsnutzung", nodes => o.Reader.AnalyseAxesUsage(nodes));

            var channel = Texts(TestUtil.FindPath(root.Nodes, "Kanal1"));
            Assert.Contains(channel, t => t.EndsWith("_1 SUSPEND"));
            Assert.Contains(channel, t => t.EndsWith("_1 UNSUSPEND"));

            // the AXV PDU from sender "AXV" (no channel digit) is listed under channel 0
            var channel0 = Texts(TestUtil.FindPath(root.Nodes, "Kanal0"));
            Assert.EndsWith("_0 Achse(n) ausgeliefert: 4", channel0[0]);
            Assert.Equal("Achsen im Kanal 0 (letzter Zustand): KEINE", channel0.Last());
        }

        [Fact]
        public void ManualModePduLogListsEntryWithoutSeparator()
        {
            var o = TestUtil.Open(TestUtil.Dump("traces.txt"));

            // "COM_CNC_MANUALMODE" has no ')' or '_' after the prefix: no text added, the next entry still listed
            var pduLog = o.Find("Handbetrieb", "PDU Log");
            Assert.Equal(new[] { "_1 KEY_PRESSED #3 +", "MANUAL_MODE - activated", "_1 KEY_RELEASED #3" }, Texts(pduLog).Select(t => t.Substring(t.IndexOf(']') + 1).Trim()));
        }

        [Fact]
        public void AxesUsageBeforeAnyDumpIsOpenedShowsNothing()
        {
            // the form's reader before a dump is read
            var root = AnalyseRoot("Achsnutzung", nodes => new FileReader(IntPtr.Size == 8).AnalyseAxesUsage(nodes));
            Assert.Empty(root.Nodes);
        }

        [Fact]
        public void CombinedFktSetHasNoEmptyFolders()
        {
            string dir = TestUtil.TempDir();
            var files = new[] { "tracesdec01.fkt", "tracesipo01.fkt" }.Select(f => Path.Combine(dir, f)).ToArray();
            foreach (string f in files)
                File.Copy(TestUtil.Dump(Path.GetFileName(f)), f);
            // the form combines the set with AppendAllFilesToOne, which uses no state of the form
            var form = FormatterServices.GetUninitializedObject(typeof(Diagdata));
            // never constructed, so it must not be disposed by the finalizer either
            GC.SuppressFinalize(form);
            string combined = (string)TestUtil.Call(form, "AppendAllFilesToOne", "tracesdec01", files);

            var o = TestUtil.Open(combined, FileReader.ReadMode.FKT_EXTENSION);

            Assert.DoesNotContain(o.AllNodes, n => ((IndexTreeNode)n).Position == -1 && n.Nodes.Count == 0);
            Assert.Single(o.Find("Kanal1", "MCM Transitionen").Nodes);
            var bahnLog = o.Find("Kanal1", "BAHN", "LogHistory");
            Assert.Single(bahnLog.Nodes);
            // expanded down to the third level
            Assert.True(bahnLog.IsExpanded);
            Assert.False(bahnLog.Nodes[0].IsExpanded);
        }

        [Fact]
        public void MalformedTraceLineIsSkipped()
        {
            var o = TestUtil.Open(TestUtil.Dump("traces.txt"));

            // "12x0 ..." between the two transitions is no entry; the line after it is read
            var mcm = o.Find("Kanal1", "MCM Transitionen");
            Assert.Equal(2, mcm.Nodes.Count);
            Assert.StartsWith("1700 ", LineAt(o, mcm.Nodes[1]));
        }
    }
}
