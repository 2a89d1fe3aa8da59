/*
 * Drives the find, go-to-line and function-block filter dialogs through the main window's keyDown
 * handler, then checks where the caret, the tree selection, the error level and the saved filters
 * end up. Each test opens a dump with openFile. KeysWithDialog registers a modal answer with
 * TestUtil.OnNextModal before calling keyDown, because the dialog blocks inside that call. The
 * constructor switches the UI culture to German and Dispose puts it back, so the dialog texts
 * compare against the neutral strings. The filter-dialog test builds its own Settings and shows
 * that dialog without a modal loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Diagdata.Dialoge;
using Xunit;

namespace Diagdata.Tests
{
    /// <summary>
    /// The find, go-to-line and function-block filter dialogs, opened and answered the way the
    /// main window and the settings dialog do, with the German (neutral) texts.
    /// </summary>
    public class FindGoToAndFilterDialogTests : IDisposable
    {
        /// <summary>
        /// The thread's UI culture from before the test, so that later tests on the same thread get
        /// theirs back.
        /// </summary>
        readonly CultureInfo _uiCulture = Thread.CurrentThread.CurrentUICulture;

        public FindGoToAndFilterDialogTests()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }

        /// <summary>
        /// Presses the keys on the main window's text box while a timer, ticking inside the modal
        /// loop, answers the dialog the keys open.
        /// </summary>
        static void KeysWithDialog<T>(Diagdata form, Keys keys, Action<T> answer) where T : Form
        {
            // The answer has to be registered first: the dialog runs modally inside keyDown, so
            // code placed after the call would only run once the dialog is already closed.
            TestUtil.OnNextModal(f => f is T, f => answer((T)f));
            TestUtil.Call(form, "keyDown", TestUtil.Get<RichTextBox>(form, "_TextEdit"), new KeyEventArgs(keys));
        }

        /// <summary>Ctrl+F with "Suchen in: Baum", answered with Suchen</summary>
        static void FindInTree(Diagdata form, string text) => KeysWithDialog<FindDialog>(form, Keys.Control | Keys.F, dlg =>
        {
            dlg.TextBox = text;
            // Index 1 of _SearchSource is "Baum", the tree, as the item list read in the first
            // test shows.
            TestUtil.Get<ComboBox>(dlg, "_SearchSource").SelectedIndex = 1;
            dlg.AcceptButton.PerformClick();
        });

        static Diagdata OpenForm(string dump)
        {
            var form = new Diagdata();
            // Message boxes stay on in this helper; the MSG10 test switches them off itself before
            // reading the dump.
            TestUtil.Call(form, "openFile", TestUtil.Dump(dump), true);
            return form;
        }

        [Fact]
        public void FindDialogFindsTheNextHitInTheTextAndF3TheOneAfter()
        {
            using (Diagdata form = OpenForm("basic.txt"))
            {
                var text = TestUtil.Get<RichTextBox>(form, "_TextEdit");
                int first = text.Text.IndexOf("V3.1");
                // Starting one past the first hit keeps IndexOf from returning the same position
                // again.
                int second = text.Text.IndexOf("V3.1", first + 1);
                // Puts the caret at the top, so the first search lands on the first occurrence.
                text.Select(0, 0);
                string[] sources = null;

                KeysWithDialog<FindDialog>(form, Keys.Control | Keys.F, dlg =>
                {
                    sources = TestUtil.Get<ComboBox>(dlg, "_SearchSource").Items.Cast<string>().ToArray();
                    dlg.TextBox = "V3.1";
                    dlg.AcceptButton.PerformClick();
                });
                // index 0 is the text, and the form starts with it
                Assert.Equal(new[] { "Text", "Baum" }, sources);
                Assert.Equal(first, text.SelectionStart);
                // 4 is the length of "V3.1", so the whole hit is selected.
                Assert.Equal(4, text.SelectionLength);

                // F3 repeats the last search from the current selection, which moves it on to the
                // second hit.
                TestUtil.Call(form, "keyDown", text, new KeyEventArgs(Keys.F3));
                Assert.Equal(second, text.SelectionStart);

                // a text that is no regular expression finds nothing: the caret stays
                KeysWithDialog<FindDialog>(form, Keys.Control | Keys.F, dlg =>
                {
                    // "(" opens a group that is never closed, so it does not parse once regular
                    // expressions are switched on.
                    dlg.TextBox = "(";
                    dlg.FindRegularExpressions = true;
                    dlg.AcceptButton.PerformClick();
                });
                Assert.Equal(second, text.SelectionStart);
            }
        }

        [Fact]
        public void FindDialogSetToTheTreeSelectsTheNextMatchingNode()
        {
            using (Diagdata form = OpenForm("basic.txt"))
            {
                var tree = TestUtil.Get<TreeView>(form, "_TreeView1");
                FindInTree(form, "BF Status");
                // The ?. turns a missing selection into a failed equality instead of a
                // NullReferenceException.
                Assert.Equal("BF Status", tree.SelectedNode?.Text);
            }
        }

        [Fact]
        public void F3AtTheTreesLastNodeGoesOnFromItsStartAndFindsNothingInAnEmptyTree()
        {
            using (Diagdata form = OpenForm("basic.txt"))
            {
                var tree = TestUtil.Get<TreeView>(form, "_TreeView1");
                FindInTree(form, "Version");
                // Selects the last node in the order Flatten lists them, so the next F3 has to
                // wrap around.
                tree.SelectedNode = TestUtil.Flatten(tree.Nodes).Last();

                TestUtil.Call(form, "keyDown", tree, new KeyEventArgs(Keys.F3));
                // Searching on from the last node wraps to the first root node.
                Assert.Same(tree.Nodes[0], tree.SelectedNode);
                // the bookmark tree (Lesezeichen tab) is empty
                TestUtil.Get<TabControl>(form, "_TabControl").SelectedIndex = 2;
                // Tab 2 is the empty bookmark tree; this step only requires that F3 returns
                // without throwing.
                TestUtil.Call(form, "keyDown", tree, new KeyEventArgs(Keys.F3));
            }
        }

        [Fact]
        public void GoToLineMovesTheCaretToTheStartOfThatLine()
        {
            using (Diagdata form = OpenForm("basic.txt"))
            {
                var text = TestUtil.Get<RichTextBox>(form, "_TextEdit");
                text.Select(0, 0);
                string shown = null;
                KeysWithDialog<GoToDialog>(form, Keys.Control | Keys.G, dlg =>
                {
                    shown = dlg.TextBox;
                    dlg.TextBox = "10";
                    TestUtil.Get<Button>(dlg, "Ok").PerformClick();
                });
                Assert.Equal("1", shown);
                Assert.Equal(text.GetFirstCharIndexFromLine(9), text.SelectionStart);
                Assert.StartsWith("[##BFStatus", text.Text.Substring(text.SelectionStart));
            }
        }

        [Fact]
        public void GoToAndFindDialogsOpenWithTheFocusInTheirInputBox()
        {
            using (Diagdata form = OpenForm("basic.txt"))
            {
                string[] focused = new string[2];
                KeysWithDialog<GoToDialog>(form, Keys.Control | Keys.G, dlg =>
                {
                    // The ?. keeps a dialog with no focused control from throwing; the entry then
                    // stays null and the assertion fails.
                    focused[0] = dlg.ActiveControl?.Name;
                    // Closing ends the modal loop, so the next KeysWithDialog call can open the
                    // other dialog.
                    dlg.Close();
                });
                KeysWithDialog<FindDialog>(form, Keys.Control | Keys.F, dlg =>
                {
                    focused[1] = dlg.ActiveControl?.Name;
                    dlg.Close();
                });
                // The two names differ in case because each one is the control's own name in its
                // dialog.
                Assert.Equal(new[] { "_TextBox", "_Textbox" }, focused);
            }
        }

        [Fact]
        public void GoToLineWithoutANumberReportsMSG10AndLeavesTheCaret()
        {
            var form = new Diagdata();
            using (form)
            {
                // what /nodialog sets before the file is read (Diagdata.cs OnLoad)
                TestUtil.Get<Settings>(form, "mSettings").mDialogBoxVisible = false;
                TestUtil.Call(form, "openFile", TestUtil.Dump("basic.txt"), true);
                var err = TestUtil.Get<ErrorHandler>(form, "_Err");
                var text = TestUtil.Get<RichTextBox>(form, "_TextEdit");
                // A caret away from 0 shows that a rejected entry leaves it where it was.
                text.Select(5, 0);
                Assert.Equal(0, err.ErrorLevel);

                KeysWithDialog<GoToDialog>(form, Keys.Control | Keys.G, dlg =>
                {
                    // "x3" does not parse as a line number.
                    dlg.TextBox = "x3";
                    TestUtil.Get<Button>(dlg, "Ok").PerformClick();
                });
                // with dialogs off the message box is not shown and the error level goes to 1
                Assert.Equal(1, err.ErrorLevel);
                Assert.Equal(5, text.SelectionStart);
            }
        }

        [Fact]
        public void FunctionBlockFilterDialogTakesTheInsertedExampleAndPointsAtASyntaxError()
        {
            var settings = new Settings();
            // An empty filter string starts Filters empty, so the failed save can be checked to
            // store nothing.
            settings.FunctionBlockFilter.FctBFilterString = "";
            using (var dlg = new FunctionBlockFilterDialog(settings))
            {
                var filterText = TestUtil.Get<TextBox>(dlg, "_mFilterText");
                var syntaxError = TestUtil.Get<Label>(dlg, "_mSyntaxError");
                // Show instead of ShowDialog keeps the test in control, so it can click buttons
                // and read Visible afterwards.
                dlg.Show();

                // a LIST mode with nothing after its colon
                filterText.Text = "Fahrweg|-|# = {0}\nAchsen|LIST:|{0}";
                TestUtil.Get<Button>(dlg, "_buttonSaveClose").PerformClick();
                Assert.True(syntaxError.Visible);
                // The error is placed at the colon of "LIST:". The first line contains no ':', so
                // IndexOf finds exactly that one.
                Assert.Equal(filterText.Text.IndexOf(':'), filterText.SelectionStart);
                // A save with a syntax error stores no filter.
                Assert.Empty(settings.FunctionBlockFilter.Filters);

                filterText.Text = "";
                // Fills the emptied box with the dialog's example, which the following save
                // accepts as one filter.
                TestUtil.Get<Button>(dlg, "_buttonCopyComment").PerformClick();
                TestUtil.Get<Button>(dlg, "_buttonSaveClose").PerformClick();
                // A valid save hides the dialog.
                Assert.False(dlg.Visible);
                Settings.EnhFctBlockFilter.FctBFilter filter = Assert.Single(settings.FunctionBlockFilter.Filters);
                Assert.Equal("Fahrweg", filter.SearchEntry1);
                Assert.Equal("Fahrweg = {0}", filter.PrintText);
            }
        }
    }
}
