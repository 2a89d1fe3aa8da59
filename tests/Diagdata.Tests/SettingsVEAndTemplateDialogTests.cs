/*
 * Tests that drive the settings dialog, the V.E. overview and the column profile dialog with
 * German UI texts. The constructor switches the thread's UI culture to "de" and points the user
 * store at a new temporary registry folder, and Dispose undoes both. Private handlers are invoked
 * through TestUtil.Call. Answers for modal boxes and file dialogs are registered before the call
 * that opens them, because that call blocks until the box closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Diagdata.Dialoge;
using Diagdata.Gui;
using Xunit;

namespace Diagdata.Tests
{
    /// <summary>
    /// The settings dialog, the V.E. overview and the column template manager, each built and
    /// driven the way the main window and the table windows do, with the German (neutral) texts.
    /// </summary>
    public class SettingsVEAndTemplateDialogTests : IDisposable
    {
        /// <summary>
        /// Captured at field initialisation, before the constructor changes the culture, so Dispose
        /// can put back the runner's own culture.
        /// </summary>
        readonly CultureInfo _uiCulture = Thread.CurrentThread.CurrentUICulture;
        /// <summary>
        /// Whatever UserStore returned when the test folder was set; Dispose hands it back to
        /// UserStore.
        /// </summary>
        readonly string _userStore;

        public SettingsVEAndTemplateDialogTests()
        {
            // The asserted captions and button texts, such as "Falsche Programmparameter" and
            // "Nach Adresse sortieren", are the German ones.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de");
            // the main window's settings are written to a registry folder of the test's own
            _userStore = AnalysisJobsTests.UserStore(Path.Combine(TestUtil.TempDir(), "registry"));
        }

        public void Dispose()
        {
            AnalysisJobsTests.UserStore(_userStore);
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }

        /// <summary>Einstellungen in the main window, the settings dialog answered by answer</summary>
        static void ChangeSettings(Diagdata form, Action<Form> answer)
        {
            // Registered first because ChangeSettings shows the dialog modally and returns only
            // after it closes; the predicate gives the answer to the settings dialog alone.
            TestUtil.OnNextModal(f => f is EnhSettingsDialog, answer);
            // Called with a null sender and empty arguments, as the menu item's handler is.
            TestUtil.Call(form, "ChangeSettings", null, EventArgs.Empty);
        }



        [Fact]
        public void SettingsDialogReadsBackAnEditedPasswordRow()
        {
            var settings = new Settings();
            // the main window sets the filter text from the registry at start (Diagdata.cs:240)
            settings.FunctionBlockFilter.FctBFilterString = "";
            // One token gives the password grid exactly one row; Assert.Single later checks that
            // no row was added or lost.
            settings.PwTokens.Add(new Settings.PwToken { channel = 2, fileExtension = "ipo", passwordCustomer = "alt" });

            using (var dlg = new EnhSettingsDialog(settings))
            {
                DataGridView grid = TestUtil.Get<DataGridView>(dlg, "_tp2GridView");
                var table = (DataTable)grid.DataSource;
                Assert.Equal(new[] { "Kanal", "Dateiendung", "Passwort", "hiddenPublicKey1", "hiddenPublicKey2", "hiddenTraceCode" },
                    table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                // Only the first three columns are visible; the hidden key and trace columns still
                // exist in the bound table.
                Assert.Equal(new[] { true, true, true, false, false, false }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Visible));

                // The edit goes into the DataTable rather than a grid cell, so GetSettings has to
                // read its tokens back from the table.
                table.Rows[0]["Passwort"] = "neu";
                // a look at another page of the shown dialog keeps the edit
                dlg.Show();
                TestUtil.Get<TabControl>(dlg, "_tabControl").SelectedIndex = 1;
                Settings.PwToken token = Assert.Single(dlg.GetSettings().PwTokens);
                Assert.Equal(2, token.channel);
                Assert.Equal("ipo", token.fileExtension);
                Assert.Equal("neu", token.passwordCustomer);
            }
        }

        [Fact]
        public void SettingsDialogOkWithoutBothFileParametersAsksForThem()
        {
            using (var dlg = new EnhSettingsDialog(new Settings()))
            {
                // A command line holding only %1 lacks the second file parameter the dialog asks
                // for.
                dlg.CompareProgPath = "/usr/bin/diff";
                dlg.CompareCmdLine = "%1";
                string caption = null;
                // Matches whichever modal form opens next, records its caption and closes it so
                // the save handler can return.
                TestUtil.OnNextModal(f => true, box => { caption = box.Text; box.Close(); });
                dlg.Show();
                TestUtil.Call(dlg, "main_OnSaveClose", dlg, EventArgs.Empty);
                Assert.Equal("Falsche Programmparameter", caption);
                // Still visible after the message, so the handler did not close the dialog.
                Assert.True(dlg.Visible);
            }
        }

        [Fact]
        public void SettingsOkWithoutBothFileParametersKeepsTheDialogAndTheRegistry()
        {
            using (var form = new Diagdata())
            {
                string caption = null;
                ChangeSettings(form, dlg =>
                {
                    ((EnhSettingsDialog)dlg).CompareProgPath = "/usr/bin/diff";
                    ((EnhSettingsDialog)dlg).CompareCmdLine = "%1 only";
                    // Registered inside the answer so it catches the message box and not the
                    // settings dialog itself.
                    TestUtil.OnNextModal(f => !(f is EnhSettingsDialog), box => { caption = box.Text; box.Close(); });
                    ((Button)dlg.AcceptButton).PerformClick();
                    // still open: closing it now gives Cancel
                    dlg.Close();
                });
                Assert.Equal("Falsche Programmparameter", caption);
                // With the user store redirected to the test's own folder, a null value shows the
                // rejected command line was never written.
                Assert.Null(Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Compare", "CommandLine", null));
            }
        }

        [Fact]
        public void SettingsCancelKeepsTheOldTickToDate()
        {
            using (var form = new Diagdata())
            {
                ChangeSettings(form, dlg =>
                {
                    TestUtil.Get<CheckBox>(dlg, "_checkBoxTimeStamp").Checked = true;
                    TestUtil.Get<CheckBox>(dlg, "_checkBoxDateTime").Checked = true;
                    TestUtil.Get<Button>(dlg, "_buttonCancel").PerformClick();
                });
                // Cancel after ticking both boxes leaves the main window's setting false.
                Assert.False(TestUtil.Get<Settings>(form, "mSettings").TickToDateEnabled);
            }
        }

        [Fact]
        public void VEOverviewTogglesBetweenNameAndAddressOrder()
        {
            TestUtil.Opened o = TestUtil.Open(TestUtil.Dump("dlgF_ve.txt"));
            // The V.E. data must be analysed before InitDialog, which takes mVEData by reference.
            o.Reader.AnalyseGlobalVeVariables();

            using (var dlg = new VEVarOverviewDialog())
            {
                // A subscriber that ignores the dialog's progress events.
                dlg.OnProgressUpdate += (s, e) => { };
                dlg.InitDialog(null, ref o.Reader.mVEData, o.Reader.mChannelIndexTable);
                DataGridView top = TestUtil.Get<DataGridView>(dlg, "DataGridViewTop");
                Button sortBy = TestUtil.Get<Button>(dlg, "ButtonSortBy");
                // Column 1 of every row as text: names in name order, addresses in address order.
                Func<string[]> secondColumn = () => top.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()).ToArray();

                // The button names the order a click switches to, so it reads "by address" while
                // the rows are sorted by name.
                Assert.Equal("Nach Adresse sortieren", sortBy.Text);
                Assert.Equal(new[] { "V.E.A", "V.E.B" }, secondColumn());

                TestUtil.Call(dlg, "OnButton_SortBy_Click", sortBy, EventArgs.Empty);
                Assert.Equal("Nach Name sortieren", sortBy.Text);
                Assert.Equal(new[] { "0x10", "0x20" }, secondColumn());
                // In address order, the first row's Channel1 cell still shows V.E.A, the variable
                // at 0x10.
                Assert.Equal("V.E.A", top.Rows[0].Cells["Channel1"].Value);

                // A second click toggles back to name order and the original button text.
                TestUtil.Call(dlg, "OnButton_SortBy_Click", sortBy, EventArgs.Empty);
                Assert.Equal("Nach Adresse sortieren", sortBy.Text);
                Assert.Equal(new[] { "V.E.A", "V.E.B" }, secondColumn());
            }
        }

        [Fact]
        public void GridProfileSavedFromOneDialogLoadsIntoTheNext()
        {
            // the main window's reader sets the translation manager FileReader.GetTranslatedString reads
            new Model.FileReader(IntPtr.Size == 8);
            var table = new DataTable();
            table.Columns.Add("cycle");
            table.Columns.Add("time_stamp");
            table.Columns.Add("x");
            string plain = Path.Combine(TestUtil.TempDir(), "test");
            // For the cycle table, the plain name "test" is expected to be saved as
            // "test.cycle.grid.profile".
            string file = plain + ".cycle.grid.profile";

            using (var window = new DataGridDialog(null, DataGridDialog.TableType.CYCLE_TABLE) { Table = table })
            {
                DataGridViewColumnCollection columns = TestUtil.Get<DataGridView>(window, "_dataGridView").Columns;
                // The first dialog's selection list is not checked.
                var unused = new List<string>();
                using (var dlg = new GridProfilDialog(columns, ref unused, DataGridDialog.TableType.CYCLE_TABLE))
                {
                    TreeView set = TestUtil.Get<TreeView>(dlg, "_columnsTreeViewSet");
                    // Unchecks the second node; the assertion at the end expects only "cycle" and
                    // "x" back, so time_stamp is the column left out of the saved profile.
                    set.Nodes[1].Checked = false;
                    // saved under a plain name, it gets the filter's whole extension
                    TestUtil.AnswerFileDialog(plain, f => true);
                    // The file answer is queued first because the store handler opens the save
                    // dialog itself.
                    TestUtil.Call(dlg, "OnBtnClick_StoreProfile", dlg, EventArgs.Empty);
                }
                Assert.True(File.Exists(file));

                var selected = new List<string>();
                using (var dlg = new GridProfilDialog(columns, ref selected, DataGridDialog.TableType.CYCLE_TABLE))
                {
                    TestUtil.AnswerFileDialog(file, f => true);
                    TestUtil.Call(dlg, "OnBtnClick_OpenProfile", dlg, EventArgs.Empty);
                    TestUtil.Call(dlg, "OnBtnClick_CopyProfile", dlg, EventArgs.Empty);
                    TestUtil.Call(dlg, "OnBtnClick_CommitColumns", dlg, EventArgs.Empty);
                }
                // The list passed by reference to the second dialog holds the two columns that
                // stayed checked when the profile was saved.
                Assert.Equal(new[] { "cycle", "x" }, selected);
            }
        }
    }
}
