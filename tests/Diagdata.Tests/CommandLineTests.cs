/*
 * Runs the built program as a separate mono process with command-line switches and checks its exit
 * code and any file it writes. A helper starts the process and hands back the exit code. The CRLF
 * test first runs the exe, then opens the same dump in a MainWindow inside the test process.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Diagdata.Tests
{
    public class CommandLineTests
    {
        /// <summary>
        /// Runs the assembly that holds Diagdata, with args appended as they are, so callers must
        /// quote paths with spaces themselves.
        /// </summary>
        static int RunExe(string args)
        {
            string exe = typeof(Diagdata).Assembly.Location;
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false };
            // MONO_IOMAP=all lets Mono match file paths without regard to case or separator.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                // Waits at most 120000 ms, two minutes; on timeout the assertion fails and
                // ExitCode is never read.
                Assert.True(p.WaitForExit(120000), "program did not end");
                return p.ExitCode;
            }
        }

        [Fact]
        public void TagExportListsTheDumpsTagsAndEndsWithExitCode0()
        {
            string outFile = Path.Combine(TestUtil.TempDir(), "tags.txt");
            int code = RunExe("/tag /tagexport \"" + outFile + "\" /close /nodialog \"" + TestUtil.Dump("basic.txt") + "\"");
            Assert.Equal(0, code);
            string text = File.ReadAllText(outFile);
            Assert.Contains("DiagData", text);
            Assert.Contains("BFStatus", text);
        }

        [Fact]
        public void DumpWithoutEndOfProtocolEndsWithExitCode1()
        {
            string dir = TestUtil.TempDir();
            string dump = Path.Combine(dir, "incomplete.txt");
            string text = File.ReadAllText(TestUtil.Dump("basic.txt"));
            // Keeps only the text before the first "End of protocol:", so basic.txt must contain
            // that marker; otherwise IndexOf gives -1 and Substring throws.
            File.WriteAllText(dump, text.Substring(0, text.IndexOf("End of protocol:")));
            Assert.Equal(1, RunExe("/close /nodialog \"" + dump + "\""));
        }

        /// <summary>the controller writes its dumps with CRLF line ends (crlf.txt keeps them, see .gitattributes)</summary>
        [Fact]
        public void ACrlfDumpEndsWithExitCode0AndANodeSelectsTheLineOfItsTag()
        {
            string dump = TestUtil.Dump("crlf.txt");
            Assert.Equal(0, RunExe("/close /nodialog \"" + dump + "\""));
            using (var w = new MainWindow())
            {
                w.Open(dump);
                w.Tree(1).SelectedNode = TestUtil.FindPath(w.Tree(1).Nodes, "Konfig");
                // GetFirstCharIndexFromLine counts from zero, so 9 is the tenth line of the text.
                Assert.Equal(w.Text.GetFirstCharIndexFromLine(9), w.Text.SelectionStart);
            }
        }
    }
}
