/*
 * Drives the application's main form through its own private event handlers, without showing it,
 * to check the jobs a user reaches from menus, keys, trees, drag-drop and dialogs. Each test
 * builds one MainWindow in a using block, opens a dump (copied into a temp folder when the job
 * writes beside it), calls handlers through Do, Click or ContextMenu, and then checks tree nodes,
 * text views, the title and menu state. Private controls and handlers are reached by field or
 * method name through TestUtil, and dialogs that a handler opens are answered by callbacks given
 * to TestUtil.Answering. MainWindow captures the registry's recent-file values and the UI culture
 * before the form exists and writes them back on Dispose, so one test's opens do not leak into the
 * next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Diagdata.Model;
using Microsoft.Win32;
using Xunit;

namespace Diagdata.Tests
{
    /// <summary>
    /// The main window as Program.Main creates it, for one test, in German. It is not shown: the tests
    /// call the handlers that its menus, keys and trees are wired to and let the message loop run in
    /// between, as it runs between two user actions. Message boxes are off (as with /nodialog); the
    /// recent-file list that openFile writes to the registry and the UI culture are put back when the
    /// test ends.
    /// </summary>
    sealed class MainWindow : IDisposable
    {
        /// <summary>
        /// Written in the root-prefixed form that Registry.GetValue takes; Dispose opens the same
        /// subkey through Registry.CurrentUser, so both strings must name the same key.
        /// </summary>
        const string FilesKey = @"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Files";
        /// <summary>
        /// Field initialisers run before the constructor, so values "1" to "5" are captured before
        /// any openFile writes them; a missing key or value gives null, which Dispose turns into a
        /// delete.
        /// </summary>
        readonly object[] mFiles = Enumerable.Range(1, 5).Select(i => Registry.GetValue(FilesKey, i.ToString(), null)).ToArray();
        /// <summary>
        /// Taken before the constructor switches the culture, so Dispose can restore the thread's
        /// own setting.
        /// </summary>
        readonly CultureInfo mCulture = Thread.CurrentThread.CurrentUICulture;
        public readonly Diagdata Form;

        public MainWindow()
        {
            // the German (neutral) texts, whatever the language of the machine
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de");
            // Built after the culture switch, so the form's resources load while German is the
            // current UI culture.
            Form = new Diagdata();
            // Settings reads the form's private mSettings, so this line can only run after the
            // form is constructed.
            Settings.mDialogBoxVisible = false;
            // Mono's trees raise AfterSelect only once they have a window handle
            for (int n = 1; n <= 4; n++)
                TestUtil.Call(Tree(n), "CreateHandle");
        }

        /// <summary>
        /// Each of these reads a private field of the form by name through reflection; renaming a
        /// field in the form breaks the tests at run time, not at compile time.
        /// </summary>
        public Settings Settings => Get<Settings>("mSettings");
        public T Get<T>(string name) => TestUtil.Get<T>(Form, name);
        /// <summary>
        /// n runs from 1 to 4: 1 is the dump's navigation tree, 2 the find hits, 3 the Analyse
        /// roots and 4 the bookmarks, as the tests below use them.
        /// </summary>
        public TreeView Tree(int n) => Get<TreeView>("_TreeView" + n);
        public RichTextBox Text => Get<RichTextBox>("_TextEdit");

        /// <summary>calls a handler of the form, then lets the message loop run</summary>
        public void Do(string handler, params object[] args)
        {
            // The handler is invoked by name with the given arguments, so args must match its
            // parameter list.
            TestUtil.Call(Form, handler, args);
            // openFile starts a worker that closes the child windows; it ends through the message loop
            var worker = Get<BackgroundWorker>("mBackgroundCloseChild");
            // At most 500 turns of about 10 ms, roughly 5 s; if the worker is not busy the loop
            // ends at once, and if it is still busy after the limit the method returns anyway and
            // the assertions see whatever state was reached.
            for (int i = 0; i < 500 && worker.IsBusy; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>a menu or button click</summary>
        public void Click(string handler) => Do(handler, null, EventArgs.Empty);

        /// <summary>
        /// Every open in these tests goes through the form's openFile with the path and true.
        /// </summary>
        public void Open(string file) => Do("openFile", file, true);

        /// <summary>puts the caret on a line of the left text view</summary>
        public void Caret(int line, int column = 3) => Text.Select(Text.GetFirstCharIndexFromLine(line) + column, 0);

        /// <summary>right-click on a control (WM_CONTEXTMENU, as Mono's controls open their context menu), then a click on an item</summary>
        public void ContextMenu(Control control, ToolStripItem item)
        {
            // 0x007B is WM_CONTEXTMENU with the control's own handle as wParam; reading Handle
            // creates the window if it does not yet exist.
            TestUtil.Call(control, "WndProc", Message.Create(control.Handle, 0x007B, control.Handle, IntPtr.Zero));
            item.PerformClick();
            // Closes the strip that the message opened, so it is not left open for the next step.
            control.ContextMenuStrip.Close();
        }

        /// <summary>selects a node, then clicks a named item of its tree's context menu</summary>
        public void ContextMenu(TreeView tree, TreeNode node, string item)
        {
            // A node that is already selected is left as it is rather than assigned again.
            if (tree.SelectedNode != node)
                tree.SelectedNode = node;
            // The item is looked up by its field name on the form, as with the other controls.
            ContextMenu(tree, Get<ToolStripItem>(item));
        }

        public void Dispose()
        {
            // The form goes first; only then are the culture and the recent files put back.
            Form.Dispose();
            Thread.CurrentThread.CurrentUICulture = mCulture;
            // CreateSubKey opens the key or creates it if the test run removed it.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\GALVOTIX\Diagdata\Files"))
            {
                for (int i = 0; i < 5; i++)
                {
                    // A captured value is written back as it was; a value that did not exist is
                    // deleted, and the false argument keeps that delete from throwing when it is
                    // already gone.
                    if (mFiles[i] != null) key.SetValue((i + 1).ToString(), mFiles[i]);
                    else key.DeleteValue((i + 1).ToString(), false);
                }
            }
        }

    }

    /// <summary>
    /// The jobs of the main window, through the form's own handlers: start, open (also
    /// archives, recent files, drag-drop), reload, close, expand/collapse, copy node text, find all,
    /// bookmarks, about box, selection history, and the language switch.
    /// </summary>
    public class FormJobsTests
    {
        /// <summary>
        /// Only the direct children of the given collection, in tree order; deeper levels are not
        /// included.
        /// </summary>
        static string[] Texts(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        /// <summary>the nodes of a tree that have children (Mono keeps a leaf's expanded flag)</summary>
        static TreeNode[] Branches(TreeView tree) => TestUtil.Flatten(tree.Nodes).Where(n => n.Nodes.Count > 0).ToArray();

        /// <summary>a copy of a test dump in a folder of its own, for jobs that write beside the dump</summary>
        static string Copy(string dump, string name = "d.txt")
        {
            // File.Copy throws if the target already exists, which the fresh folder per call rules
            // out.
            string file = Path.Combine(TestUtil.TempDir(), name);
            File.Copy(TestUtil.Dump(dump), file);
            return file;
        }

        /// <summary>
        /// Update mode creates the archive when it is missing and adds to it when it exists, so two
        /// calls on one path give an archive with two entries in that order; the path is returned
        /// so calls can be nested.
        /// </summary>
        static string Zip(string zip, string entry, string file)
        {
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Update))
                archive.CreateEntryFromFile(file, entry);
            return zip;
        }

        /// <summary>answers the ZipDialog: the entries it lists go to listed, then entry is chosen with OK</summary>
        static Action<Form> Choose(string entry, List<string> listed) => f =>
        {
            // Items are read in the order the dialog lists them, before the choice, so the test
            // can check which entries were offered.
            var list = TestUtil.Get<ListBox>(f, "_entryList");
            listed.AddRange(list.Items.Cast<string>());
            // The string must equal a listed entry exactly; otherwise nothing is selected when OK
            // is clicked.
            list.SelectedItem = entry;
            f.AcceptButton.PerformClick();
        };

        /// <summary>
        /// With no file open the Analyse roots already exist, while the navigation tree is empty
        /// and reload is disabled.
        /// </summary>
        [Fact]
        public void StartShowsTheFourTabsAndTheSevenAnalyseRoots()
        {
            using (var w = new MainWindow())
            {
                Assert.Equal(new[] { "Navigation", "Suche", "Lesezeichen", "Analyse" },
                    w.Get<TabControl>("_TabControl").TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal(new[] { "Status", "Programmsequenz", "Achskonfiguration", "Zeitstempel", "Fehlerkontext", "Globale V.E.-Variablen", "Achsnutzung" },
                    Texts(w.Tree(3).Nodes));
                Assert.Empty(w.Tree(1).Nodes);
                Assert.False(w.Get<ToolStripItem>("_MenuReloadItem").Enabled);
            }
        }

        [Fact]
        public void OpenReadsTheDumpIntoTreeTextsAndTitle()
        {
            string dump = TestUtil.Dump("basic.txt");
            using (var w = new MainWindow())
            {
                w.Open(dump);

                // The title carries the file name and the time stamp read from the dump.
                Assert.Equal("DiagData Analyse [basic.txt -- 14.12.2026 10:20:30]", w.Form.Text);
                Assert.Equal("Version - V3.1.3081.00", w.Tree(1).Nodes[0].Text);
                Assert.Contains("Konfig", Texts(w.Tree(1).Nodes));
                // The text views hold "\n" line ends, so the file's CRLF ends are turned into "\n"
                // before the comparison.
                string text = File.ReadAllText(dump).Replace("\r\n", "\n");
                Assert.Equal(text, w.Text.Text);
                // Both text views get the whole dump text.
                Assert.Equal(text, w.Get<RichTextBox>("_TextEdit2").Text);
                Assert.True(w.Get<ToolStripItem>("_MenuReloadItem").Enabled);
            }
        }

        [Fact]
        public void OpenOfAZipLetsTheUserChooseTheDumpInItsFolder()
        {
            string dir = TestUtil.TempDir();
            string zip = Path.Combine(dir, "a.zip");
            // A second entry, listed first, makes the dialog offer a real choice and checks that
            // the chosen entry, not the first, is read.
            Zip(zip, "other/first.txt", TestUtil.Dump("passes.txt"));
            // the dump ends with an "ä" in code page 437
            string dump = Path.Combine(dir, "diag.txt");
            File.WriteAllBytes(dump, File.ReadAllBytes(TestUtil.Dump("basic.txt")).Concat(new byte[] { 0x84, 0x0A }).ToArray());
            Zip(zip, "logs/diag.txt", dump);
            var listed = new List<string>();
            using (var w = new MainWindow())
            {
                TestUtil.Answering(Choose("logs/diag.txt", listed), () => w.Open(zip));

                Assert.Equal(new[] { "other/first.txt", "logs/diag.txt" }, listed);
                // The extracted file is named from the archive name and the entry path with "/"
                // turned into "."; for example a.zip plus logs/diag.txt gives a.zip.logs.diag.txt.
                Assert.Equal("DiagData Analyse [a.zip.logs.diag.txt -- 14.12.2026 10:20:30]", w.Form.Text);
                Assert.Equal(File.ReadAllText(TestUtil.Dump("basic.txt")) + "\u00e4\n", w.Text.Text);
                // the chosen entry is written beside the archive byte for byte, and reload reads that file
                Assert.Equal(File.ReadAllBytes(dump), File.ReadAllBytes(Path.Combine(dir, "a.zip.logs.diag.txt")));
                Assert.True(w.Get<ToolStripItem>("_MenuReloadItem").Enabled);
            }
        }

        [Fact]
        public void AZipInsideAZipAsksForAnEntryOfEach()
        {
            string dir = TestUtil.TempDir();
            // The inner archive is packed into the outer one and then deleted, so its dump can
            // only come from extraction of the outer archive.
            string inner = Zip(Path.Combine(dir, "inner.zip"), "logs/diag.txt", TestUtil.Dump("basic.txt"));
            string outer = Zip(Path.Combine(dir, "outer.zip"), "pack/inner.zip", inner);
            File.Delete(inner);
            var listed = new List<string>();
            using (var w = new MainWindow())
            {
                // The first dialog (nothing listed yet) picks the outer archive's entry, the
                // second the inner one's; each archive holds one entry, so listed ends with one
                // string per dialog.
                TestUtil.Answering(f => Choose(listed.Count == 0 ? "pack/inner.zip" : "logs/diag.txt", listed)(f), () => w.Open(outer));

                Assert.Equal(new[] { "pack/inner.zip", "logs/diag.txt" }, listed);
                Assert.Equal(File.ReadAllText(TestUtil.Dump("basic.txt")), w.Text.Text);
                // The names chain: outer.zip plus pack/inner.zip plus logs/diag.txt gives
                // outer.zip.pack.inner.zip.logs.diag.txt.
                Assert.True(File.Exists(Path.Combine(dir, "outer.zip.pack.inner.zip.logs.diag.txt")));
            }
        }

        [Fact]
        public void CancellingTheZipChoiceOpensNothingAndSaysSo()
        {
            string zip = Zip(Path.Combine(TestUtil.TempDir(), "a.zip"), "logs/diag.txt", TestUtil.Dump("basic.txt"));
            using (var w = new MainWindow())
            {
                // Cancel ends the dialog without a chosen entry, so openFile has no dump to read.
                TestUtil.Answering(f => f.CancelButton.PerformClick(), () => w.Open(zip));

                Assert.Empty(w.Tree(1).Nodes);
                Assert.Equal("No Diagnosis file selected!", w.Get<Label>("_ContextLabel").Text);
                // The title keeps its text and ends with " #" and the same message the label
                // shows.
                Assert.EndsWith(" #No Diagnosis file selected!", w.Form.Text);
                Assert.False(w.Get<ToolStripItem>("_MenuReloadItem").Enabled);
            }
        }

        [Fact]
        public void DragDropAndTheRecentFilesMenuOpenADump()
        {
            string a = Copy("basic.txt", "a.txt");
            string b = Copy("passes.txt", "b.txt");
            using (var w = new MainWindow())
            {
                // as Mono drops a file from an X11 file manager: Copy is all it allows, and the drop
                // carries the effect DragOver chose
                var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { a }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
                w.Do("Form_DragOver", w.Form, drop);
                Assert.Equal(DragDropEffects.Copy, drop.Effect);
                w.Do("Form_DragDrop", w.Form, drop);
                Assert.StartsWith("DiagData Analyse [a.txt", w.Form.Text);

                // two files at once are not taken
                var two = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { b, a }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                // A drop of two paths leaves the open dump in place, which the unchanged title
                // shows.
                w.Do("Form_DragDrop", w.Form, two);
                Assert.StartsWith("DiagData Analyse [a.txt", w.Form.Text);

                // Opening b after a puts b at the head of the recent list and a second.
                w.Open(b);
                // Opening the Reopen menu fills its items' texts from the recent list, which the
                // next assertion reads.
                w.Do("OpenFileXCheck", w.Get<ToolStripItem>("_MenuReOpenItem"), EventArgs.Empty);
                var second = w.Get<ToolStripMenuItem>("_MenuReOpenFile2Item");
                Assert.Equal(new[] { b, a }, new[] { w.Get<ToolStripItem>("_MenuReOpenFile1Item").Text, second.Text });
                // The sender is the second item, so the path in its text, a, is opened.
                w.Do("OpenFileX", second, EventArgs.Empty);

                Assert.StartsWith("DiagData Analyse [a.txt", w.Form.Text);
                // the file opened last heads the list kept in the registry for the next start
                Assert.Equal(a, Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Files", "1", null));
                Assert.Equal(b, Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Files", "2", null));
            }
        }

        [Fact]
        public void ReloadReadsTheSameFileAgain()
        {
            string dump = Copy("basic.txt");
            using (var w = new MainWindow())
            {
                w.Open(dump);
                // The file on disk is changed after the open, so only a fresh read can show the
                // new version.
                File.WriteAllText(dump, File.ReadAllText(dump).Replace("V3.1.3081.00", "V3.1.3082.00"));

                // Reload reads the same path again; the title keeps the file's name.
                w.Click("ReloadFile");

                Assert.Equal("Version - V3.1.3082.00", w.Tree(1).Nodes[0].Text);
                Assert.Contains("Version CNC  : V3.1.3082.00", w.Text.Text);
                Assert.StartsWith("DiagData Analyse [d.txt", w.Form.Text);
            }
        }

        [Fact]
        public void ReloadOfACombinedSetReadsItsChangedPartAgain()
        {
            // The second .fkt file is put in the same folder, since opening the first one joins it
            // with its partner there.
            string dec = Copy("tabledec02.fkt", "tabledec02.fkt");
            string ipo = Path.Combine(Path.GetDirectoryName(dec), "tableipo02.fkt");
            File.Copy(TestUtil.Dump("tableipo02.fkt"), ipo);
            using (var w = new MainWindow())
            {
                w.Open(dec);
                // Only the partner file changes, so the new text can only come from reload reading
                // that part again.
                File.WriteAllText(ipo, File.ReadAllText(ipo).Replace("NC_MOVE_LIN", "NC_MOVE_CIRC"));

                w.Click("ReloadFile");

                Assert.Contains("NC_MOVE_CIRC", w.Text.Text);
                // the chosen file, not the temp file it was joined into, heads the recent files
                Assert.Equal(dec, Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Files", "1", null));
            }
        }

        [Fact]
        public void AChangeOnDiskOffersAReloadThatReadsTheFileAgain()
        {
            string dump = Copy("basic.txt");
            var prompts = new List<string>();
            using (var w = new MainWindow())
            {
                // the prompt is a message box: this test lets it show and answers Yes
                w.Settings.mDialogBoxVisible = true;
                w.Open(dump);
                // the watcher hands its event to the window's thread through the window's handle
                TestUtil.Call(w.Form, "CreateHandle");
                // lets the message loop run for up to n times 10 ms, until the text view shows the text
                Action<int, string> waitFor = (n, text) =>
                {
                    for (int i = 0; i < n && !w.Text.Text.Contains(text); i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                };

                // Each shown dialog's title is recorded and Yes closes it, which starts the
                // reload.
                TestUtil.Answering(f =>
                {
                    prompts.Add(f.Text);
                    f.DialogResult = DialogResult.Yes;
                }, () =>
                {
                    // a read is no change (Linux reports every read as an access)
                    File.ReadAllText(dump);
                    // About 1 s of message loop after a plain read; the prompt list must still be
                    // empty then.
                    waitFor(100, "V3.1.3082.00");
                    Assert.Empty(prompts);
                    // replaced as sed -i does it: a new file renamed over the dump
                    Process.Start("sed", "-i s/3081/3082/ \"" + dump + "\"").WaitForExit();
                    // Up to about 10 s for the change to be seen, prompted, answered and read.
                    waitFor(1000, "V3.1.3082.00");
                    Assert.Contains("V3.1.3082.00", w.Text.Text);
                    // A second change, written in place this time, must also be seen, so the
                    // watcher still works after the first reload.
                    File.WriteAllText(dump, File.ReadAllText(dump).Replace("V3.1.3082.00", "V3.1.3083.00"));
                    waitFor(1000, "V3.1.3083.00");
                });

                Assert.Contains("Datei geändert", prompts);
                Assert.Equal("Version - V3.1.3083.00", w.Tree(1).Nodes[0].Text);
            }
        }

        [Fact]
        public void CloseClearsTreesAndTextsAndSavesTheBookmarksThatExitKeeps()
        {
            string dump = Copy("passes.txt");
            using (var w = new MainWindow())
            {
                w.Open(dump);
                // Insert at the caret's line sets a bookmark there, which the close must save.
                w.Caret(2);
                w.Do("keyDown", w.Text, new KeyEventArgs(Keys.Insert));
                // Selecting the third Analyse root fills its children, which the close must clear
                // again.
                w.Tree(3).SelectedNode = w.Tree(3).Nodes[2];
                Assert.NotEmpty(w.Tree(3).Nodes[2].Nodes);

                w.Click("CloseFile");

                Assert.Empty(w.Tree(1).Nodes);
                Assert.Empty(w.Tree(4).Nodes);
                // Close leaves the seven Analyse roots but drops what was filled under them.
                Assert.Equal(7, w.Tree(3).Nodes.Count);
                Assert.Empty(w.Tree(3).Nodes[2].Nodes);
                Assert.Equal("", w.Text.Text);
                Assert.Equal("", w.Get<RichTextBox>("_TextEdit2").Text);
                Assert.False(w.Get<ToolStripItem>("_MenuReloadItem").Enabled);
                // The bookmark is saved to the dump's path plus ".tag", with its line text as the
                // SearchString attribute.
                Assert.Contains("SearchString=\"Version CNC  : V3.1.3081.00\"", File.ReadAllText(dump + ".tag"));
                // Beenden then closes the window, whose FormClosing handler saves again: the file stays
                TestUtil.Call(w.Form, "CreateHandle");
                w.Click("Exit");
                Assert.True(File.Exists(dump + ".tag"));
            }
        }

        [Fact]
        public void TreeContextMenuAndShiftKeysExpandAndCollapse()
        {
            using (var w = new MainWindow())
            {
                w.Open(TestUtil.Dump("passes.txt"));
                TreeView tree = w.Tree(1);
                // FindPath goes down by node texts, one level for each text.
                TreeNode groups = TestUtil.FindPath(tree.Nodes, "Fehlermeldungen", "Nach Funktionsgruppen");

                // Collapse acts on the whole tree: no branch at any level stays expanded.
                w.ContextMenu(tree, groups, "_treeView1ToolStripMenuItemCollapse");
                Assert.DoesNotContain(Branches(tree), n => n.IsExpanded);

                // a node without axis: its own branch, all levels
                w.ContextMenu(tree, groups, "_treeView1ToolStripMenuItemExpand");
                Assert.True(groups.IsExpanded);
                Assert.All(groups.Nodes.Cast<TreeNode>().Where(n => n.Nodes.Count > 0), n => Assert.True(n.IsExpanded));
                // A sibling branch under the same parent stays closed, so expand acted only on the
                // chosen node's own branch.
                Assert.False(TestUtil.FindPath(tree.Nodes, "Fehlermeldungen", "Nach Ausgabeort").IsExpanded);

                // Shift plus the numeric-pad plus key expands every branch of the navigation tree.
                w.Do("keyDown", tree, new KeyEventArgs(Keys.Shift | Keys.Add));
                Assert.All(Branches(tree), n => Assert.True(n.IsExpanded));
                // the keys act on the tree of the selected tab (tab 3 is the Analyse tab)
                w.Get<TabControl>("_TabControl").SelectedIndex = 3;
                // Selecting an Analyse root expands it, so the collapse below has something to act
                // on.
                w.Tree(3).SelectedNode = w.Tree(3).Nodes[2];
                Assert.True(w.Tree(3).Nodes[2].IsExpanded);
                w.Do("keyDown", w.Tree(3), new KeyEventArgs(Keys.Shift | Keys.Subtract));
                Assert.DoesNotContain(Branches(w.Tree(3)), n => n.IsExpanded);
                // The navigation tree keeps every branch open, since the key acted only on the
                // Analyse tab's tree.
                Assert.All(Branches(tree), n => Assert.True(n.IsExpanded));

                // With the first tab selected again, the same keys now act on the navigation tree.
                w.Get<TabControl>("_TabControl").SelectedIndex = 0;
                w.Do("keyDown", tree, new KeyEventArgs(Keys.Shift | Keys.Subtract));
                Assert.DoesNotContain(Branches(tree), n => n.IsExpanded);
            }
        }

        [Fact]
        public void CopyNodeTextPutsTheNodeOfTheShownTreeOnTheClipboard()
        {
            using (var w = new MainWindow())
            {
                w.Open(TestUtil.Dump("passes.txt"));
                TreeNode node = TestUtil.FindPath(w.Tree(1).Nodes, "LR", "Achsspez. Diagnosedaten", "Log. Achse2");

                // The clipboard gets the node's own text, not its path.
                w.ContextMenu(w.Tree(1), node, "_copyNodeTextToolStripMenuItem");
                Assert.Equal("Log. Achse2", Clipboard.GetText());

                // the Analyse tab's tree has its own menu
                w.Get<TabControl>("_TabControl").SelectedIndex = 3;
                // Root index 4 of the Analyse tree is "Fehlerkontext", as the root list in the
                // start test shows.
                w.ContextMenu(w.Tree(3), w.Tree(3).Nodes[4], "_treeView3ToolStripMenuItemCopyNodeText");
                Assert.Equal("Fehlerkontext", Clipboard.GetText());
            }
        }

        [Fact]
        public void FindAllListsOneNodePerHit()
        {
            using (var w = new MainWindow())
            {
                w.Open(TestUtil.Dump("basic.txt"));
                w.Get<ComboBox>("_FindField").Text = "Version";

                // Return in the find field starts Find All, as the find button does.
                w.Do("findKeyDown", w.Get<ComboBox>("_FindField"), new KeyEventArgs(Keys.Return));

                TreeView hits = w.Tree(2);
                // One node for each line that holds the word, each node showing that line's text,
                // in text order.
                Assert.Equal(new[] { "Version CNC  : V3.1.3081.00", "Version AHMI : V3.1.3081.00" }, Texts(hits.Nodes));
                // a hit shows its place in the text
                hits.SelectedNode = hits.Nodes[1];
                // The second hit lies on the line with index 3; selecting it marks the found word
                // itself, starting where that line starts.
                Assert.Equal(w.Text.GetFirstCharIndexFromLine(3), w.Text.SelectionStart);
                Assert.Equal("Version", w.Text.SelectedText);
            }
        }

        [Fact]
        public void AnEmptyFindAllReturnsWithoutAHit()
        {
            using (var w = new MainWindow())
            {
                w.Open(TestUtil.Dump("basic.txt"));
                w.Get<ComboBox>("_FindField").Text = "";

                // With an empty search string the handler returns before any hit is listed.
                w.Click("findOK");

                Assert.Empty(w.Tree(2).Nodes);
            }
        }

        [Fact]
        public void FindAllHonoursCaseAndWholeWordAndKeepsAHistory()
        {
            using (var w = new MainWindow())
            {
                w.Open(TestUtil.Dump("basic.txt"));
                var field = w.Get<ComboBox>("_FindField");
                Func<string, int> find = s =>
                {
                    field.Text = s;
                    w.Click("findOK");
                    return w.Tree(2).Nodes.Count;
                };

                // Without case matching "cnc" finds three hits; with it, zero, while "Vers" then
                // still matches both "Version" lines, and with whole-word matching, none, since
                // "Vers" is only part of a word.
                Assert.Equal(3, find("cnc"));
                // a click on the check box (Mono raises CheckStateChanged, which the form handles, only there)
                TestUtil.Call(w.Get<CheckBox>("_FindSensitiv"), "OnClick", EventArgs.Empty);
                Assert.Equal(0, find("cnc"));
                Assert.Equal(2, find("Vers"));
                TestUtil.Call(w.Get<CheckBox>("_FindWord"), "OnClick", EventArgs.Empty);
                Assert.Equal(0, find("Vers"));

                // newest last, each string once
                Assert.Equal(new[] { "cnc", "Vers" }, field.Items.Cast<string>());
            }
        }

        [Fact]
        public void BookmarksAreSetMovedRenamedDeletedAndComeBackWithTheDump()
        {
            string dump = Copy("basic.txt");
            using (var w = new MainWindow())
            {
                w.Open(dump);
                TreeView tags = w.Tree(4);
                // The text of this box names the group that the next bookmarks go into, here the
                // first group node.
                w.Get<TextBox>("_Tagname").Text = "Versionen";
                // Insert key and the text view's context menu
                w.Caret(2);
                w.Do("keyDown", w.Text, new KeyEventArgs(Keys.Insert));
                w.Caret(3);
                // Item index 3 of the text view's menu is used to set the second bookmark.
                w.ContextMenu(w.Text, w.Text.ContextMenuStrip.Items[3]); // "Set bookmark"
                // a caret at the start of the text sets none
                w.Text.Select(0, 0);
                w.Do("keyDown", w.Text, new KeyEventArgs(Keys.Insert));
                // Two bookmarks in one group, each labelled with its line's text, in the order
                // they were set.
                Assert.Equal(new[] { "Version CNC  : V3.1.3081.00", "Version AHMI : V3.1.3081.00" }, Texts(tags.Nodes[0].Nodes));

                // Up moves the second bookmark above the first.
                w.ContextMenu(tags, tags.Nodes[0].Nodes[1], "_treeView4ToolStripMenuItemUp");
                w.ContextMenu(tags, tags.Nodes[0].Nodes[0], "_treeView4ToolStripMenuItemModify");
                // Modify starts a label edit; the edit box is a TextBox child of the tree, and
                // EndEdit(false) commits its text instead of cancelling.
                tags.Controls.OfType<TextBox>().Single().Text = "HMI";
                tags.Nodes[0].Nodes[0].EndEdit(false);
                w.Get<TextBox>("_Tagname").Text = "Weg";
                w.Caret(4);
                w.Do("keyDown", w.Text, new KeyEventArgs(Keys.Insert));
                // A new group is made with one bookmark, then the whole group node is deleted with
                // it, leaving only the first group.
                w.ContextMenu(tags, tags.Nodes[1], "_treeView4ToolStripMenuItemDel");
                Assert.Equal(new[] { "Versionen" }, Texts(tags.Nodes));
                Assert.Equal(new[] { "HMI", "Version CNC  : V3.1.3081.00" }, Texts(tags.Nodes[0].Nodes));

                // opening another dump keeps them in <dump>.tag; they are back with the dump
                w.Open(Copy("passes.txt"));
                Assert.Empty(tags.Nodes);
                w.Open(dump);

                Assert.Equal(new[] { "Versionen" }, Texts(tags.Nodes));
                Assert.Equal(new[] { "HMI", "Version CNC  : V3.1.3081.00" }, Texts(tags.Nodes[0].Nodes));
                // The restored node still points at the start of the line with index 3, and the
                // text there is shown in red.
                var hmi = (IndexTreeNode)tags.Nodes[0].Nodes[0];
                Assert.Equal(w.Text.GetFirstCharIndexFromLine(3), hmi.Position);
                w.Text.Select(hmi.Position, hmi.SearchString.Length);
                Assert.Equal(Color.Red.ToArgb(), w.Text.SelectionColor.ToArgb());
            }
        }

        [Fact]
        public void InsertOnTheTextsLastLineAddsItsBookmark()
        {
            string dump = Copy("basic.txt");
            // TrimEnd drops the final line break, so the caret at TextLength stands at the end of
            // a line that has no break after it.
            File.WriteAllText(dump, File.ReadAllText(dump).TrimEnd());
            using (var w = new MainWindow())
            {
                w.Open(dump);
                // Ctrl+End
                w.Text.Select(w.Text.TextLength, 0);

                w.Do("keyDown", w.Text, new KeyEventArgs(Keys.Insert));

                // The bookmark takes the last line's text, placed in the first group.
                Assert.Equal(new[] { "End of protocol: 14.12.2026 10:20:31" }, Texts(w.Tree(4).Nodes[0].Nodes));
            }
        }

        [Fact]
        public void DeletingTheLastBookmarkRemovesTheTagFileOnClose()
        {
            string dump = Copy("basic.txt");
            // A hand-written tag file: Name gives the group node and Label the text of the
            // bookmark under it.
            File.WriteAllText(dump + ".tag",
                "<Taglist Version=\"1.0\"><Tag Name=\"A\" Label=\"CNC\" SearchString=\"Version CNC  : V3.1.3081.00\" Position=\"47\" /></Taglist>");
            using (var w = new MainWindow())
            {
                w.Open(dump);
                Assert.Equal(new[] { "CNC" }, Texts(w.Tree(4).Nodes[0].Nodes));

                // Deleting the group node removes its only bookmark, leaving no bookmark at all.
                w.ContextMenu(w.Tree(4), w.Tree(4).Nodes[0], "_treeView4ToolStripMenuItemDel");
                w.Click("CloseFile");

                // Close then removes the tag file rather than writing an empty list.
                Assert.False(File.Exists(dump + ".tag"));
            }
        }

        [Fact]
        public void AnUnreadableTagFileLeavesTheDumpWithoutBookmarks()
        {
            string dump = Copy("basic.txt");
            // The XML stops in the middle of an attribute and cannot be read.
            File.WriteAllText(dump + ".tag", "<Taglist Version=\"1.0\"><Tag Name=");
            using (var w = new MainWindow())
            {
                w.Open(dump);

                Assert.Empty(w.Tree(4).Nodes);
                // The dump itself is still read and shown.
                Assert.Equal("Version - V3.1.3081.00", w.Tree(1).Nodes[0].Text);
            }
        }

        [Fact]
        public void AboutShowsTheAssemblysVersionCompanyAndCopyright()
        {
            var labels = new List<string>();
            using (var w = new MainWindow())
            {
                TestUtil.Answering(f =>
                {
                    // The three labels are read by field name from the About dialog, then okButton
                    // closes it.
                    labels.AddRange(new[] { "labelVersion", "labelCompanyName", "labelCopyright" }.Select(l => TestUtil.Get<Label>(f, l).Text));
                    TestUtil.Get<Button>(f, "okButton").PerformClick();
                }, () => w.Click("About"));
            }
            // The expected version comes from the form's assembly attribute, so the test follows
            // the version that is built.
            Assembly program = typeof(Diagdata).Assembly;
            Assert.Equal(new[]
            {
                "Version " + program.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion,
                "GALVOTIX", "Copyright © GALVOTIX"
            }, labels);
        }

        [Fact]
        public void SelectionHistoryGoesBackForwardAndToAnEntryOfItsList()
        {
            using (var w = new MainWindow())
            {
                w.Open(TestUtil.Dump("passes.txt"));
                TreeView tree = w.Tree(1);
                TreeNode[] axes = TestUtil.FindPath(tree.Nodes, "LR", "Achsspez. Diagnosedaten").Nodes.Cast<TreeNode>().ToArray();
                // Each selection is added to the history; three axes give three entries, as the
                // list check below shows.
                foreach (TreeNode axis in axes)
                    tree.SelectedNode = axis;
                var back = w.Get<ToolStripItem>("_ToolStripSelBackward");
                var forward = w.Get<ToolStripItem>("_ToolStripSelForward");

                // Two steps back from the third axis lead to the first, the oldest entry, so back
                // is disabled there.
                w.Click("NodeSelectionBackward");
                w.Click("NodeSelectionBackward");
                Assert.Same(axes[0], tree.SelectedNode);
                Assert.Equal(((IndexTreeNode)axes[0]).Position, w.Text.SelectionStart);
                Assert.False(back.Enabled);
                // One step forward reaches the second axis; the third still lies ahead, so forward
                // stays enabled.
                w.Click("NodeSelectionForward");
                Assert.Same(axes[1], tree.SelectedNode);
                Assert.True(forward.Enabled);

                var listed = new List<string>();
                // The list shows each entry as its path joined with ">"; choosing index 2 selects
                // the third axis even though the dialog is then left with _Cancel.
                TestUtil.Answering(f =>
                {
                    var list = TestUtil.Get<ListBox>(f, "_ListBox");
                    listed.AddRange(list.Items.Cast<string>());
                    list.SelectedIndex = 2;
                    TestUtil.Get<Button>(f, "_Cancel").PerformClick();
                }, () => w.Click("NodeSelectionDialog"));

                Assert.Equal(axes.Select(a => "LR>Achsspez. Diagnosedaten>" + a.Text), listed);
                Assert.Same(axes[2], tree.SelectedNode);
                // The third axis is the newest entry, so nothing lies ahead of it.
                Assert.False(forward.Enabled);
            }
        }

        [Fact]
        public void BackAfterAClickOnABranchsPlusReturnsToTheSelectedNode()
        {
            using (var w = new MainWindow())
            {
                w.Open(TestUtil.Dump("passes.txt"));
                TreeView tree = w.Tree(1);
                var axis = (IndexTreeNode)TestUtil.FindPath(tree.Nodes, "LR", "Achsspez. Diagnosedaten", "Log. Achse1");
                tree.SelectedNode = axis;
                // a click on the [+] of another branch shows its text but leaves the selection
                TreeNode branch = TestUtil.FindPath(tree.Nodes, "Fehlermeldungen", "Nach Funktionsgruppen");
                // A click on another branch's [+] is raised directly on the tree: the text view
                // moves, the selected node does not.
                TestUtil.Call(tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(branch, MouseButtons.Left, 1, 0, 0));
                Assert.NotEqual(axis.Position, w.Text.SelectionStart);

                // Back returns to the still selected axis, so its place is shown again.
                w.Click("NodeSelectionBackward");

                Assert.Equal(axis.Position, w.Text.SelectionStart);
            }
        }

        [Fact]
        public void ANewSelectionDropsTheForwardEntriesAndAReloadKeepsTheHistory()
        {
            using (var w = new MainWindow())
            {
                w.Open(Copy("passes.txt"));
                TreeView tree = w.Tree(1);
                TreeNode[] axes = TestUtil.FindPath(tree.Nodes, "LR", "Achsspez. Diagnosedaten").Nodes.Cast<TreeNode>().ToArray();
                // Trace: first and second axis selected, back to the first, then the third
                // selected; the entry for the second axis is dropped, so forward is disabled.
                tree.SelectedNode = axes[0];
                tree.SelectedNode = axes[1];
                w.Click("NodeSelectionBackward");
                tree.SelectedNode = axes[2];
                Assert.False(w.Get<ToolStripItem>("_ToolStripSelForward").Enabled);

                w.Click("ReloadFile");

                // the same entries, now nodes of the rebuilt tree
                w.Click("NodeSelectionBackward");
                TreeNode selected = tree.SelectedNode;
                Assert.Equal("Log. Achse1", selected.Text);
                Assert.NotSame(axes[0], selected);
                Assert.Same(tree, selected.TreeView);
                Assert.False(w.Get<ToolStripItem>("_ToolStripSelBackward").Enabled);
            }
        }

        /// <summary>the trees draw their nodes themselves (OnDrawTreeNodeColoredAddonText), here the highlighted selection</summary>
        [Fact]
        public void ASelectedNodeIsDrawnInTheShownWindow()
        {
            var errors = new List<Exception>();
            // Exceptions thrown on the form's thread while painting are passed to
            // Application.ThreadException; this handler collects them.
            ThreadExceptionEventHandler paintErrors = (s, e) => errors.Add(e.Exception);
            Application.ThreadException += paintErrors;
            try
            {
                using (var w = new MainWindow())
                {
                    // Show creates the window, so the trees really draw their nodes.
                    w.Form.Show();
                    w.Open(TestUtil.Dump("basic.txt"));
                    // the selected node gets its own back colour
                    w.Tree(1).SelectedNode = w.Tree(1).Nodes[1];
                    // About 0.5 s of message loop, so the paint messages are handled before the
                    // window is disposed.
                    for (int i = 0; i < 50; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                }
            }
            finally
            {
                // Removed even when the test throws, so no later test sees this handler.
                Application.ThreadException -= paintErrors;
            }
            // Comparing messages rather than exception objects puts each error's text into the
            // failure report.
            Assert.Empty(errors.Select(e => e.Message));
        }

        [Fact]
        public void EnglishRelabelsTheMainWindowTheAnalyseRootsAndTheDumpsTree()
        {
            using (var w = new MainWindow())
            {
                w.Open(TestUtil.Dump("basic.txt"));

                // The switch relabels the open window at run time: tabs, menus, the Analyse roots,
                // the dump's navigation tree and the title.
                w.Click("OnMenueLanguageEnglish");

                Assert.Equal(new[] { "Navigation", "Search", "Bookmarks", "Analysis" },
                    w.Get<TabControl>("_TabControl").TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal("File", w.Get<ToolStripItem>("_MenuFile").Text);
                Assert.Equal(new[] { "Status", "Program sequence", "Axis configuration", "Time stamps", "Error context", "Global V.E. variables", "Axis usage" },
                    Texts(w.Tree(3).Nodes));
                Assert.Contains("Error messages", Texts(w.Tree(1).Nodes));
                Assert.Equal("DiagData Analysis [basic.txt -- 14.12.2026 10:20:30]", w.Form.Text);
            }
        }
    }
}
