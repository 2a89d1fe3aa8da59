/*
 * Opens a sample dump through TestUtil.Open and compares the child texts of nodes found by path in
 * the navigation tree. The axis tests instead pass a root of a new, unshown TreeView to
 * AnalyseAxisConfig and search that. The passes, passes_old, passes_bad and channels23 dumps each
 * drive a different pass.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Diagdata.Tests
{
    /// <summary>
    /// The passes for errors, spindles, axes and retain data, through FileReader.analyseFile.
    /// </summary>
    public class DumpPassesTests
    {
        /// <summary>
        /// Texts of the direct children only, in tree order.
        /// </summary>
        static string[] Texts(TreeNode node) => node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        /// <summary>
        /// Looks the node up by its path with o.Find first, then lists its children.
        /// </summary>
        static string[] Texts(TestUtil.Opened o, params string[] path) => Texts(o.Find(path));

        [Fact]
        public void ErrorFoldersHoldTheDumpsErrors()
        {
            var o = TestUtil.Open(TestUtil.Dump("passes.txt"));
            // ErrorLevel 0: reading the dump reported no problem.
            Assert.Equal(0, o.Err.ErrorLevel);

            // all three, in time order
            var all = Texts(o, "Fehlermeldungen", "Alle nach Zeitstempel");
            // Three entries, one for each error of passes.txt.
            Assert.Equal(3, all.Length);
            Assert.EndsWith("110001  Startup axis list incomplete", all[0]);
            Assert.EndsWith("070003  Position lag exceeded", all[1]);
            Assert.EndsWith("060010  Spindle speed not reached", all[2]);

            // by function group: the start-up list (P2 = 1), the ranges and the receiving channel
            Assert.Equal(new[] { all[0] }, Texts(o, "Fehlermeldungen", "Nach Funktionsgruppen", "Hochlauf"));
            Assert.Equal(new[] { all[0] }, Texts(o, "Fehlermeldungen", "Nach Funktionsgruppen", "Achsverwaltung"));
            Assert.Equal(new[] { all[1] }, Texts(o, "Fehlermeldungen", "Nach Funktionsgruppen", "LR"));
            Assert.Equal(new[] { all[2] }, Texts(o, "Fehlermeldungen", "Nach Funktionsgruppen", "Spindeln"));
            // Both the position-lag and the spindle error were received by channel 1, so one error
            // can sit in several function groups.
            Assert.Equal(new[] { all[1], all[2] }, Texts(o, "Fehlermeldungen", "Nach Funktionsgruppen", "Kanal1"));

            // by output location: the block's P1
            Assert.Equal(new[] { all[0] }, Texts(o, "Fehlermeldungen", "Nach Ausgabeort", "Kanalunabhängig"));
            // The start-up error has no channel P1 and lands in Kanalunabhängig.
            Assert.Equal(new[] { all[1], all[2] }, Texts(o, "Fehlermeldungen", "Nach Ausgabeort", "Kanal1"));
        }

        [Fact]
        public void AxisAndSpindleNodesCarryTheirLogicalNumbers()
        {
            var o = TestUtil.Open(TestUtil.Dump("passes.txt"));

            // logical number 4 is the spindle of SpindleData#B#0#4#
            Assert.Equal(new[] { "Log. Achse1", "Log. Achse2", "Log. Spindel4" }, Texts(o, "LR", "Achsspez. Diagnosedaten"));
            Assert.Equal(new[] { "Spindel Index0 - Log. Spindel4" }, Texts(o, "Spindeln", "Anzeigedaten"));
            Assert.Equal(new[] { "Log. Spindel4" }, Texts(o, "Spindeln", "Funktionssaetze"));
        }

        [Fact]
        public void AxisConfigurationShowsTheGantryPairAndTheRetainedSuspend()
        {
            var o = TestUtil.Open(TestUtil.Dump("passes.txt"));
            // A detached root, so the analysis fills nodes that no window shows.
            var root = new TreeView().Nodes.Add("Achskonfiguration");
            o.Reader.AnalyseAxisConfig(root.Nodes);

            var axes = Texts(TestUtil.FindPath(root.Nodes, "Log. Nummer"));
            // One entry per logical number: 1 and 2 are translators, 4 the spindle.
            Assert.Equal(new[] { "1 () -> [0] TRANSLATOR / SIMU", "2 () -> [1] TRANSLATOR / SIMU", "4 () -> [2] SPINDLE / SIMU" }, axes);
            Assert.Equal(new[] { "ACHSMODE_GANTRY_MASTER" }, Texts(TestUtil.FindPath(root.Nodes, "Log. Nummer", "1 ", "Achsmode: ")));
            Assert.Equal(new[] { "Log. Achse1 -> Log. Achse2" }, Texts(TestUtil.FindPath(root.Nodes, "Gantry Master")));

            // the retain block of axis 2 (the one of unknown axis 9 before it is passed over)
            var history = TestUtil.FindPath(root.Nodes, "Linkhistory");
            // Axes 1 and 2 name each other as master and slave; 4 has no gantry role.
            Assert.Equal(new[] { "[-] -> 1 = Gantry Master (Slave: 2)", "[-] -> 2 = Gantry Slave (Master: 1)", "[-] -> 4" }, Texts(history));
            var suspend = Texts(history.Nodes[1]);
            // Only one suspend entry is under axis 2.
            Assert.Single(suspend);
            Assert.EndsWith("Kanal1: 2", suspend[0]);
        }

        [Fact]
        public void AxisCouplingShowsTheMastersChannel()
        {
            var o = TestUtil.Open(TestUtil.Dump("channels23.txt"));
            var root = new TreeView().Nodes.Add("Achskonfiguration");
            // Fills the same kind of detached root from the channels23 dump.
            o.Reader.AnalyseAxisConfig(root.Nodes);

            // axis 4 (channel 3) is coupled to axis 1 (channel 2)
            var slave = TestUtil.FindPath(root.Nodes, "Achskopplung", "Log. Achse4 (3)");
            Assert.StartsWith("<- Log. Achse1 (2): ", Assert.Single(slave.Nodes.Cast<TreeNode>()).Text);
        }

        [Fact]
        public void OldDumpGivesTheSpindleCommandNodesAndTheDecodersProgramStart()
        {
            // The old format has its own spindle and decoder nodes.
            var o = TestUtil.Open(TestUtil.Dump("passes_old.txt"));

            // commands and acknowledges of spindle 4, akt_satz without a block number
            Assert.Equal(new[] { "-> 1 [SPINDLE_ON]", "-> aktSatz [SPINDLE_OFF]", "<- 1 [SPINDLE_ON]" },
                Texts(o, "Spindeln", "Funktionssaetze", "Log. Spindel4"));
            // each channel's decoder branch ends with its program start
            Assert.Equal(new[] { "Diagnosedaten", "Achstausch", "Trace", "Prog. Start" }, Texts(o, "Kanal1", "Decoder"));
        }

        [Fact]
        public void MalformedErrorEntryIsSkippedAndTheTreeIsBuilt()
        {
            // A malformed error entry is dropped without raising the ErrorLevel.
            var o = TestUtil.Open(TestUtil.Dump("passes_bad.txt"));
            Assert.Equal(0, o.Err.ErrorLevel);

            var all = Texts(o, "Fehlermeldungen", "Alle nach Zeitstempel");
            Assert.Single(all);
            // The one well-formed error left in passes_bad.txt.
            Assert.EndsWith("070004  Drive not ready", all[0]);
            // a later part of the tree
            Assert.Equal(new[] { "Log. Achse1" }, Texts(o, "LR", "Achsspez. Diagnosedaten"));
        }
    }
}
