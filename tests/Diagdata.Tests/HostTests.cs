using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Diagdata.Dialoge;
using Diagdata.Model;
using Microsoft.Win32;
using Xunit;

namespace Diagdata.Tests
{
    /// <summary>
    /// The jobs that need this host (Mono on Linux): tree → text jump, command-line file
    /// names, .7z archives, the compare program and the plotting program (stand-ins in stubs/).
    /// </summary>
    public class HostTests : IDisposable
    {
        readonly List<Tuple<string, string, object>> mOldValues = new List<Tuple<string, string, object>>();
        readonly string mDir = TestUtil.TempDir();

        /// <summary>
        /// Sets a registry value for this test; Dispose puts the earlier value back. Mono fixes its
        /// registry folders at first use in the process, so the values go through the API.
        /// </summary>
        void SetRegistry(string key, string name, string value)
        {
            mOldValues.Add(Tuple.Create(key, name, Registry.GetValue(key, name, null)));
            Registry.SetValue(key, name, value);
        }

        public void Dispose()
        {
            foreach (var old in Enumerable.Reverse(mOldValues))
            {
                if (old.Item3 != null)
                {
                    Registry.SetValue(old.Item1, old.Item2, old.Item3);
                    continue;
                }
                RegistryKey hive = old.Item1.StartsWith("HKEY_LOCAL_MACHINE") ? Registry.LocalMachine : Registry.CurrentUser;
                using (RegistryKey key = hive.OpenSubKey(old.Item1.Substring(old.Item1.IndexOf('\\') + 1), true))
                    key?.DeleteValue(old.Item2, false);
            }
        }

        /// <summary>the stubs/ folder of the repository, found upward from the test dll</summary>
        static string Stub(string path)
        {
            string dir = Path.GetDirectoryName(typeof(HostTests).Assembly.Location);
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs", path);
        }

        /// <summary>a copy of a test dump in the test's folder, so files written beside it land there</summary>
        string CopyDump(string name, string asName)
        {
            string file = Path.Combine(mDir, asName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Copy(TestUtil.Dump(name), file);
            return file;
        }

        static void Run(string program, string args)
        {
            using (var p = Process.Start(new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
        }

        /// <summary>a file written by a program the form started, once it is complete</summary>
        static string WaitForFile(string file, string lastText)
        {
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(file) && File.ReadAllText(file).Contains(lastText))
                    return File.ReadAllText(file);
                Thread.Sleep(100);
            }
            throw new TimeoutException(file);
        }

        /// <summary>the main window, shown as the program shows it (Mono selects tree nodes only then)</summary>
        static Diagdata ShowForm()
        {
            var form = new Diagdata();
            form.Show();
            return form;
        }

        static IndexTreeNode CycleNode(Diagdata form)
        {
            var tree = TestUtil.Get<TreeView>(form, "_TreeView1");
            return TestUtil.Flatten(tree.Nodes).OfType<IndexTreeNode>().First(n => n.isCycleTableNode && n.Position > 0);
        }

        [Fact]
        public void SelectingANavigationNodeMovesTheCaretToItsPosition()
        {
            using (var form = ShowForm())
            {
                TestUtil.Call(form, "openFile", TestUtil.Dump("host_cycle.txt"), true);
                IndexTreeNode node = CycleNode(form);
                var text = TestUtil.Get<RichTextBox>(form, "_TextEdit");
                Assert.NotEqual(node.Position, text.SelectionStart);

                TestUtil.Get<TreeView>(form, "_TreeView1").SelectedNode = node;

                Assert.Equal(node.Position, text.SelectionStart);
                Assert.StartsWith("[##BAHNCycleProtocol#B#1##]", text.Text.Substring(text.SelectionStart));
            }
        }

        [Fact]
        public void ADumpWhosePathHasCapitalsOpensFromTheCommandLine()
        {
            string dump = CopyDump("basic.txt", "Dumps/Basic.TXT");
            string outFile = Path.Combine(mDir, "tags.txt");
            // Without MONO_IOMAP the file system is case-sensitive, as on Linux.
            var psi = new ProcessStartInfo("mono", "\"" + typeof(Diagdata).Assembly.Location + "\" /TAG /tagexport \"" + outFile + "\" /Close /nodialog \"" + dump + "\"") { UseShellExecute = false };
            psi.EnvironmentVariables.Remove("MONO_IOMAP");
            using (var p = Process.Start(psi))
            {
                Assert.True(p.WaitForExit(120000), "program did not end");
                Assert.Equal(0, p.ExitCode);
            }
            Assert.Contains("BFStatus", File.ReadAllText(outFile));
        }

        [Fact]
        public void A7zArchiveOpensItsChosenEntry()
        {
            SetRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\7-Zip", "Path", Stub("7-Zip"));
            string entry = "host" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt";
            File.WriteAllText(Path.Combine(mDir, "a_first.txt"), "not a dump\n");
            // the dump in a folder: 7-Zip lists the folder itself as an entry too
            CopyDump("host_cycle.txt", "logs/" + entry);
            string archive = Path.Combine(mDir, "Dumps.7z");
            Run("7z", "a \"" + archive + "\" \"" + Path.Combine(mDir, "a_first.txt") + "\" \"" + Path.Combine(mDir, "logs") + "\"");

            using (var form = ShowForm())
            {
                string[] listed = null;
                TestUtil.Answering(f =>
                {
                    var list = TestUtil.Get<ListBox>(f, "_entryList");
                    listed = list.Items.Cast<string>().ToArray();
                    list.SelectedItem = "logs/" + entry;
                    f.DialogResult = DialogResult.OK;
                }, () => TestUtil.Call(form, "openFile", archive, true));

                Assert.Equal(new[] { "a_first.txt", "logs/" + entry }, listed);
                var reader = TestUtil.Get<FileReader>(form, "mFileReader");
                Assert.Equal(Path.Combine(Path.GetTempPath(), entry), reader.Filename);
                Assert.Contains("BAHNCycleProtocol", TestUtil.Get<RichTextBox>(form, "_TextEdit").Text);
                Assert.NotNull(CycleNode(form));
                File.Delete(reader.Filename);
            }
        }

        /// <summary>
        /// Registers a script of the test's own as the compare program; it writes the two file names
        /// it is handed into the returned file.
        /// </summary>
        string SetCompareScript()
        {
            string script = Path.Combine(mDir, "compare.sh");
            string argsFile = Path.Combine(mDir, "args.txt");
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n%s\\nend\\n' \"$1\" \"$2\" > \"" + argsFile + "\"\n");
            Run("chmod", "+x \"" + script + "\"");
            SetRegistry(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Compare", "", script);
            SetRegistry(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Compare", "CommandLine", "%1 %2");
            return argsFile;
        }

        [Fact]
        public void SplitViewCompareHandsTheCompareProgramTwoFilesWithTheSelections()
        {
            string argsFile = SetCompareScript();

            using (var form = ShowForm())
            {
                TestUtil.Call(form, "openFile", CopyDump("host_cycle.txt", "cmp.txt"), true);
                TestUtil.Get<ToolStripMenuItem>(form, "_MenuSplitPaneItem").PerformClick();
                var left = TestUtil.Get<RichTextBox>(form, "_TextEdit");
                var right = TestUtil.Get<RichTextBox>(form, "_TextEdit2");
                left.Select(left.Text.IndexOf("1  2"), 10);
                right.Select(right.Text.IndexOf("2  3"), 10);

                // text context → Vergleichen / Compare
                left.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Compare" || i.Text == "Vergleichen").PerformClick();

                string[] files = WaitForFile(argsFile, "end\n").Split('\n');
                Assert.Equal("1  2  0x10\n", File.ReadAllText(files[0]));
                Assert.Equal("2  3  0x11\n", File.ReadAllText(files[1]));
            }
        }

        [Fact]
        public void TreeNodeCompareHandsTheCompareProgramTheBlocksOfBothNodes()
        {
            string argsFile = SetCompareScript();

            using (var form = ShowForm())
            {
                TestUtil.Call(form, "openFile", CopyDump("host_cycle.txt", "cmpnode.txt"), true);
                var tree = TestUtil.Get<TreeView>(form, "_TreeView1");
                tree.SelectedNode = CycleNode(form);
                string offered = null;

                // tree context → Compare: the dialog offers the tree's nodes; the BF status node is picked
                TestUtil.Answering(f =>
                {
                    var pick = TestUtil.Get<TreeView>(f, "_treeView");
                    offered = string.Join("|", pick.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    pick.SelectedNode = TestUtil.Flatten(pick.Nodes).OfType<IndexTreeNode>()
                        .First(n => n.Position != -1 && TestUtil.Get<RichTextBox>(form, "_TextEdit").Text.Substring(n.Position).StartsWith("[##BFStatus"));
                    f.DialogResult = DialogResult.OK;
                }, () => TestUtil.Call(form, "DiffInTreeView", tree));

                Assert.Equal(string.Join("|", tree.Nodes.Cast<TreeNode>().Select(n => n.Text)), offered);
                string[] files = WaitForFile(argsFile, "end\n").Split('\n');
                // the blocks of both nodes (the content below each tag line), first lines whole
                Assert.StartsWith(" \"number\" \"state\" \"pos\"\n1  2  0x10\n2  3  0x11\n", File.ReadAllText(files[0]));
                Assert.StartsWith("BF_CHANNEL:                  0x00000000\n", File.ReadAllText(files[1]));
            }
        }

        /// <summary>
        /// Selects the first cycle node and clicks its context item Display R3: the save dialog is
        /// answered with the dump's folder and name, the first profile is opened.
        /// </summary>
        static void PlotFromCycleNode(Diagdata form)
        {
            TestUtil.Get<TreeView>(form, "_TreeView1").SelectedNode = CycleNode(form);
            TestUtil.Answering(f =>
            {
                if (f is PlotProfilDialog)
                {
                    TestUtil.Get<ListBox>(f, "_listBoxProfile").SelectedIndex = 0;
                    TestUtil.Get<Button>(f, "_buttonOpen").PerformClick();
                }
                else // the save dialog, with the dump's folder and name given by the form
                {
                    TestUtil.Get<Button>(TestUtil.Get<SaveFileDialog>(form, "_SaveFileDialog"), "openSaveButton").PerformClick();
                }
            }, () => TestUtil.Get<ToolStripMenuItem>(form, "_openDisplayR3ToolStripMenuItem").PerformClick());
        }

        [Fact]
        public void DisplayR3ExportsTheChannelsCycleProtocolAndStartsThePlottingProgram()
        {
            string log = Path.Combine(mDir, "displayr3.log");
            Environment.SetEnvironmentVariable("DISPLAYR3_LOG", log);
            SetRegistry(@"HKEY_CURRENT_USER\Software\GALVOTIX\DisplayR3", "", Stub("DisplayR3/DisplayR3"));

            using (var form = ShowForm())
            {
                TestUtil.Call(form, "openFile", CopyDump("host_cycle.txt", "r3.txt"), true);
                PlotFromCycleNode(form);

                string report = WaitForFile(log, "header:");
                string exported = Path.Combine(mDir, "r3.1.txt");
                Assert.Contains("args: /f " + mDir + "\\r3.1.txt /p " + Stub("DisplayR3/Standard.r3pl"), report);
                Assert.Contains("header:  \"number\" \"state\" \"pos\"", report);
                Assert.Equal(" \"number\" \"state\" \"pos\"\n1  2  16  \n2  3  17  \n\n\n", File.ReadAllText(exported));
            }
            Environment.SetEnvironmentVariable("DISPLAYR3_LOG", null);
        }

        [Fact]
        public void DisplayR3FromTheCycleNodeOfChannel2ExportsThatChannelsTable()
        {
            SetRegistry(@"HKEY_CURRENT_USER\Software\GALVOTIX\DisplayR3", "", Stub("DisplayR3/DisplayR3"));

            using (var form = ShowForm())
            {
                TestUtil.Call(form, "openFile", CopyDump("channels23.txt", "r3.txt"), true);
                // channels 2 and 3: the node of Kanal2 exports table index 1, the physical channel 2
                PlotFromCycleNode(form);

                Assert.Equal(" \"number\" \"state\"\n1  2  \n2  3  \n\n\n", File.ReadAllText(Path.Combine(mDir, "r3.2.txt")));
            }
        }
    }
}
