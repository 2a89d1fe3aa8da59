/*
 * Shows a two-pane overview of variables from a VeData check result. The top grid lists one row
 * per name key or per address, with a status column, per-channel address or name and access-right
 * columns, and a merged type/sync column. The bottom grid shows the error and warning texts for
 * the selected rows. InitDialog must run first; an OnProgressUpdate handler must be attached
 * before it, because that event is raised without a null check. Filling runs in this order: a
 * Fill…TableArray method builds the flat string list _dataTableTop, FillTableTop cuts it into
 * rows, and FormatTableTop colours the rows and snapshots them for the check-box filters.
 * _nameKeysInRow stays index-aligned with the grid rows so that a selection can be traced back to
 * name keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Diagdata.Model;
using static Diagdata.Model.FileReader;

namespace Diagdata.Gui
{

    public partial class VEVarOverviewDialog : Form
    {

        /// <summary>
        /// Owner window, told through ChildWindowIsClosed when this form closes.
        /// </summary>
        private Diagdata _main;
        /// <summary>
        /// Set by the table-array builders when any row has an error type; InitButtons and
        /// FillDetailTableBottom read it, and InitTop resets it.
        /// </summary>
        public bool _containsErrors;
        /// <summary>
        /// Same as _containsErrors, but for warning-type rows.
        /// </summary>
        public bool _containsWarnings;
        /// <summary>
        /// Translated error label. It is written into the status column and into detail headings,
        /// and the filters and colouring find rows by matching it with Contains.
        /// </summary>
        private string _errStr;
        /// <summary>
        /// Translated warning label, used the same way as _errStr for matching and headings.
        /// </summary>
        private string _warnStr;
        /// <summary>
        /// Check result that supplies name, address, storage layout, attribute dictionaries and
        /// error information for both tables.
        /// </summary>
        private VeData _veCheck;
        /// <summary>
        /// Looks up display texts by their German key in the Diagdata.Res.Translate resources;
        /// GetTranslatedString wraps it with a fallback.
        /// </summary>
        protected static ResourceManager _resMgr = new ResourceManager("Diagdata.Res.Translate", System.Reflection.Assembly.GetExecutingAssembly());
        /// <summary>
        /// Separator line placed above and below each heading block in the detail table.
        /// </summary>
        private static string _hyphen = "================================================================================";
        public ArrayList _channelNumbers = new ArrayList();
        //Alle Einträge der 1. Tabelle in einem Array speichern
        private ArrayList _dataTableTop = new ArrayList();
        /// <summary>
        /// One string per detail-grid row. FillTableForError appends to it and
        /// FillDetailTableBottom turns it into rows.
        /// </summary>
        private ArrayList _dataForTableBottom = new ArrayList();
        /// <summary>
        /// Top-grid row indices of error and warning rows, in ascending order because
        /// FormatTableTop adds them in row order; the previous/next buttons scan it in that order.
        /// </summary>
        public ArrayList _rowsWithWarningsAndErrors = new ArrayList(); //Zeilenindices
        /// <summary>
        /// Formatted rows of the full, unfiltered top table; the check-box handlers rebuild the
        /// visible grid from it.
        /// </summary>
        private ArrayList _gridViewTopRowsCopy = new ArrayList();
        /// <summary>
        /// For each visible top-grid row, at the same index, the List&lt;long&gt; of name keys
        /// behind that row; FillDetailTableBottom reads it by the selected cells' RowIndex.
        /// </summary>
        private ArrayList _nameKeysInRow = new ArrayList();
        /// <summary>
        /// Name-key lists parallel to _gridViewTopRowsCopy, so a filter can copy a row's keys along
        /// with the row.
        /// </summary>
        private ArrayList _nameKeysInRowCopy = new ArrayList();
        /// <summary>
        /// Name key -&gt; (channel index -&gt; smallest address), built by
        /// NameKeyToChannelAndAddress; its keys define the rows of the name-sorted table.
        /// </summary>
        private Dictionary<long, Dictionary<int, ulong>> _nameKeyToAddress;
        /// <summary>
        /// Channel number -&gt; channel index. Its keys set the column order, and its values are
        /// the indices used for storage lookups and shown in the headers.
        /// </summary>
        private Dictionary<int, int> _channelIndexTable;

        /// <summary>
        /// Signature for progress notifications carrying an integer percentage.
        /// </summary>
        public delegate void UpdateProgressbar(object sender, EventArgInt e);
        /// <summary>
        /// Raised once per table entry while the top table is built. The value is
        /// counter/maxCount*100 before the increment, so it runs from 0 up to below 100; for
        /// example, entry 50 of 200 reports 25.
        /// </summary>
        public event UpdateProgressbar OnProgressUpdate;
    

        /// <summary>
        /// Builds one context menu shared by both grids, with a plain copy item and a
        /// copy-with-header item.
        /// </summary>
        public VEVarOverviewDialog()
        {
            // Must run first, because the menu below is attached to grids created here.
            InitializeComponent();

            //ContextMenuStrip to copy selection from grid to clipboard
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            //Normal copy -> no header
            ToolStripMenuItem copyEnglish = new ToolStripMenuItem("Copy", null, (sender, e) => CopyToClipBoard(sender, e), Keys.C | Keys.Control);
            // German UI cultures get a German caption; every other culture keeps the English one.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                copyEnglish.Text = "Kopieren";
            }
            // The shortcut passed in the constructor shows on the item; the item handler finds the
            // grid through the menu's SourceControl.
            contextMenuStrip.Items.Add(copyEnglish);

            // Runs each time the menu opens, and shows the plain copy item only when the grid that
            // opened the menu has at least one selected cell.
            contextMenuStrip.Opening += (sender, e) =>
            {
                DataGridView tmpDataGridView = GetContextMenuStripOwner(sender);

                // GetCellCount with the Selected filter counts selected cells; zero hides and
                // disables the item.
                bool tmpVisible = tmpDataGridView.GetCellCount(DataGridViewElementStates.Selected) > 0;
                copyEnglish.Enabled = tmpVisible;
                copyEnglish.Visible = tmpVisible;
            };

            //Copy including header
            ToolStripMenuItem copyCSV = new ToolStripMenuItem("Copy with header", null, (sender, e) => CopyToClipBoardWithHeader(sender, e), Keys.C | Keys.Shift | Keys.Control);
            // German caption for the header copy, chosen by the same culture test as above.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                copyCSV.Text = "Kopieren mit Spaltenbezeichnung";
            }
            contextMenuStrip.Items.Add(copyCSV);
            // A second Opening handler for the header item. It appears only on the top grid and
            // only when cells are selected, so the detail grid never offers it.
            contextMenuStrip.Opening += (sender, e) =>
            {
                DataGridView tmpDataGridView = GetContextMenuStripOwner(sender);
                // The reference comparison with DataGridViewTop decides which grid opened the
                // shared menu.
                bool tmpVisible = (tmpDataGridView == DataGridViewTop) && (tmpDataGridView.GetCellCount(DataGridViewElementStates.Selected) > 0);
                copyCSV.Enabled = tmpVisible;
                copyCSV.Visible = tmpVisible;
            };

            // One menu instance serves both grids; SourceControl tells the handlers which grid to
            // act on.
            DataGridViewTop.ContextMenuStrip = contextMenuStrip;
            DataGridViewDetail.ContextMenuStrip = contextMenuStrip;
        }

        /// <summary>
        /// Stores the inputs, builds the name-key map, then fills both tables. The map must exist
        /// before FillNameTableTop, which iterates it; vECheck is passed by ref but only read here.
        /// </summary>
        public void InitDialog(Diagdata main, ref VeData vECheck, Dictionary<int, int> channelIndexTable)
        {
            _main = main;
            _veCheck = vECheck;

            // "Fehler1" and "Warnung" are resource keys; when a key is missing, the key text
            // itself is used.
            _errStr = GetTranslatedString("Fehler1");
            _warnStr = GetTranslatedString("Warnung");

            _channelIndexTable = channelIndexTable;
            // Built once per InitDialog call and reused by every later name-sorted refill from the
            // sort button.
            _nameKeyToAddress = NameKeyToChannelAndAddress(_veCheck.storageLayout);

            // Wait cursor while both tables are built; it is reset after the detail pane is
            // filled.
            Cursor = Cursors.WaitCursor;

            //eine Tabelle mit Namen als Erstes anzeigen
            DataGridViewTop.SuspendLayout();
            // The name-sorted view is shown first, which matches the sort button starting in its
            // "sort by address" state.
            FillNameTableTop();
            // Fills or collapses the detail pane from the current top-grid selection and the error
            // flags set while the top table was built.
            FillDetailTableBottom();
            DataGridViewTop.ResumeLayout();

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Returns "" for empty input, the resource text when one exists, and otherwise the input
        /// itself; for example, a key with no resource entry is shown as the German key text.
        /// </summary>
        private static string GetTranslatedString(string text)
        {
            if (text == "") return "";

            string txt = _resMgr.GetString(text);
            // GetString yields null for an unknown key; that null is turned into the key text.
            if (txt == null) return text;

            return txt;
        }

        /// <summary>
        /// Clears the grid, both name-key lists and both error flags, so a rebuilt table and
        /// InitButtons reflect only the new data.
        /// </summary>
        public void InitTop()
        {
            _dataTableTop.Clear();
            _nameKeysInRow.Clear();
            _nameKeysInRowCopy.Clear();
            DataGridViewTop.Columns.Clear();
            DataGridViewTop.Rows.Clear();
            _containsErrors = false;
            _containsWarnings = false;
        }

        // Button "Schließen"
        private void OnButton_Close_Click(object sender, EventArgs e) { Close(); }

        // Button "Sortieren nach"
        private void OnButton_SortBy_Click(object sender, EventArgs e)
        {
            // Switches between the address and name views by comparing the button caption with
            // four fixed German and English strings. A caption matching none of them leaves the
            // table unchanged.
            Cursor = Cursors.WaitCursor;
            //Checkboxen deaktivieren, falls vorher gesucht wurde.
            CheckBoxOnlyErrors.CheckState = CheckState.Unchecked;
            // Unchecking the boxes fires their CheckedChanged handlers, which restore all rows
            // from the old snapshot before the table is rebuilt, so no filter state survives the
            // view change.
            CheckBoxOnlyWarning.CheckState = CheckState.Unchecked;
            // Each branch rebuilds the table and then sets the caption to offer the other view.
            if (ButtonSortBy.Text == "Nach Adresse sortieren")
            {
                FillAdrTableTop();
                ButtonSortBy.Text = "Nach Name sortieren";
            }
            else if (ButtonSortBy.Text == "Nach Name sortieren")
            {
                FillNameTableTop();
                ButtonSortBy.Text = "Nach Adresse sortieren";
            }
            else if (ButtonSortBy.Text == "Sort by address")
            {
                FillAdrTableTop();
                ButtonSortBy.Text = "Sort by name";
            }
            else if (ButtonSortBy.Text == "Sort by name")
            {
                FillNameTableTop();
                ButtonSortBy.Text = "Sort by address";
            }
            Cursor = Cursors.Default;
        }

        // Button "Vorherige Warnung/Fehler"
        private void OnButton_PrevError_Click(object sender, EventArgs e)
        {
            // With a filter on, every visible row is an error or warning row, so stepping one row
            // is enough. Without a filter, the recorded index list is used instead.
            bool bChecked = (CheckBoxOnlyWarning.CheckState == CheckState.Checked || CheckBoxOnlyErrors.CheckState == CheckState.Checked);
            // Defaults to the first row when no earlier target exists.
            int pos = 0;
            try
            {
                // Deselects the current row so that only the target row stays highlighted; the
                // catch covers a missing current cell.
                DataGridViewTop.Rows[DataGridViewTop.CurrentCell.RowIndex].Selected = false;
            }
            catch { }
            if (bChecked)
            {
                // Moves up one row and stays at row 0 when already at the top.
                if (DataGridViewTop.CurrentCell.RowIndex != 0) pos = DataGridViewTop.CurrentCell.RowIndex - 1;
            }
            else
            {
                // Keeps the last recorded index below the current row. Example: indices [3,8,15]
                // with current row 10 give 8; current row 3 gives no match, so pos stays 0.
                for (int i = 0; i < _rowsWithWarningsAndErrors.Count; i++)
                {
                    // The list is ascending, so the scan stops at the first index that is not
                    // below the current row.
                    if ((int)_rowsWithWarningsAndErrors[i] >= DataGridViewTop.CurrentCell.RowIndex) break;
                    pos = (int)_rowsWithWarningsAndErrors[i];
                }
            }
            try
            {
                // Setting CurrentCell moves focus and scrolls to the row; the catch ignores an
                // index outside the grid.
                DataGridViewTop.CurrentCell = DataGridViewTop.Rows[(int)pos].Cells[0];
                DataGridViewTop.Rows[(int)pos].Selected = true;
            }
            catch { }
            // Refreshes the details for the newly selected row.
            FillDetailTableBottom();
        }

        // Button "Nächste Warnung/Fehler"
        private void OnButton_NextError_Click(object sender, EventArgs e)
        {
            // Same filter test as the previous button. A filter leaves only error and warning
            // rows, so the next row is the target.
            bool bChecked = (CheckBoxOnlyWarning.CheckState == CheckState.Checked || CheckBoxOnlyErrors.CheckState == CheckState.Checked);
            // Stays 0 when the index list is empty and no filter is on.
            int pos = 0;
            try
            {
                // Drops the old row's highlight before selecting the target row.
                DataGridViewTop.Rows[DataGridViewTop.CurrentCell.RowIndex].Selected = false;
            }
            catch { }
            if (bChecked)
            {
                // Moves down one row, or stays on the last row when there is no next one.
                if (DataGridViewTop.CurrentCell.RowIndex + 1 < DataGridViewTop.RowCount) pos = DataGridViewTop.CurrentCell.RowIndex + 1;
                else pos = DataGridViewTop.CurrentCell.RowIndex;
            }
            else
            {
                // Takes the first recorded index after the current row, or the last recorded index
                // when none follows. Example: [3,8,15] with current row 8 gives 15; with current
                // row 20 it gives 15.
                for (int i = 0; i < _rowsWithWarningsAndErrors.Count; i++)
                {
                    // Strictly greater, so pressing the button again on an error row moves past
                    // it.
                    if ((int)_rowsWithWarningsAndErrors[i] > DataGridViewTop.CurrentCell.RowIndex)
                    {
                        pos = (int)_rowsWithWarningsAndErrors[i];
                        break;
                    }
                    else if (i == _rowsWithWarningsAndErrors.Count - 1) pos = (int)_rowsWithWarningsAndErrors[i];
                }
            }
            try
            {
                // Same selection step as the previous button, with the same tolerant catch.
                DataGridViewTop.CurrentCell = DataGridViewTop.Rows[(int)pos].Cells[0];
                DataGridViewTop.Rows[(int)pos].Selected = true;
            }
            catch { }
            // Updates the detail pane for the new position.
            FillDetailTableBottom();
        }

        //Checkbox "Nur Warnungen" angeklickt...
        private void OnCheckBox_OnlyWarning_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the visible rows from the snapshot according to both check boxes, copying
            // name-key lists at the same index so the two lists stay aligned.
            Cursor = Cursors.WaitCursor;

            // The grid and the key list are emptied together so that row i always matches
            // _nameKeysInRow[i].
            DataGridViewTop.Rows.Clear();
            _nameKeysInRow.Clear();
            // Both boxes are checked: keep rows whose status text contains either label.
            if (CheckBoxOnlyWarning.CheckState == CheckState.Checked && CheckBoxOnlyErrors.CheckState == CheckState.Checked)
            {
                for (int i = 0; i < _gridViewTopRowsCopy.Count; i++)
                {
                    DataGridViewRow tmpRow = (DataGridViewRow)_gridViewTopRowsCopy[i];
                    string tmpString = tmpRow.Cells[0].Value.ToString();
                    // Matching is a substring test on the status cell, which holds either a label
                    // or "".
                    if (tmpString.Contains(_warnStr) || tmpString.Contains(_errStr))
                    {
                        DataGridViewTop.Rows.Add(tmpRow);
                        _nameKeysInRow.Add(_nameKeysInRowCopy[i]);
                    }
                }
            }
            else if (CheckBoxOnlyWarning.CheckState == CheckState.Unchecked && CheckBoxOnlyErrors.CheckState == CheckState.Checked)
            {
                for (int i = 0; i < _gridViewTopRowsCopy.Count; i++)
                {
                    DataGridViewRow tmpRow = (DataGridViewRow)_gridViewTopRowsCopy[i];
                    if (tmpRow.Cells[0].Value.ToString().Contains(_errStr))
                    {
                        DataGridViewTop.Rows.Add(tmpRow);
                        _nameKeysInRow.Add(_nameKeysInRowCopy[i]);
                    }
                }
            }
            else if (CheckBoxOnlyWarning.CheckState == CheckState.Checked)
            {
                for (int i = 0; i < _gridViewTopRowsCopy.Count; i++)
                {
                    DataGridViewRow tmpRow = (DataGridViewRow)_gridViewTopRowsCopy[i];
                    if (tmpRow.Cells[0].Value.ToString().Contains(_warnStr))
                    {
                        DataGridViewTop.Rows.Add(tmpRow);
                        _nameKeysInRow.Add(_nameKeysInRowCopy[i]);
                    }
                }
            }
            else if (CheckBoxOnlyWarning.CheckState == CheckState.Unchecked)
            {
                for (int i = 0; i < _gridViewTopRowsCopy.Count; i++)
                {
                    // The snapshot rows keep the colours FormatTableTop gave them.
                    DataGridViewTop.Rows.Add((DataGridViewRow)_gridViewTopRowsCopy[i]);
                    _nameKeysInRow.Add(_nameKeysInRowCopy[i]);
                }
            }
            // Selects the first row so that the detail pane shows something.
            DataGridViewTop.Rows[0].Selected = true;

            // Refreshes the details for the new selection.
            FillDetailTableBottom();
            Cursor = Cursors.Default;
        }

        //Checkbox "Nur Fehler" angeklickt...
        private void OnCheckBox_OnlyErrors_CheckedChange(object sender, EventArgs e)
        {
            // Mirror of the warning handler, with the cases ordered from the error box's side; the
            // resulting row sets are the same for each pair of box states.
            Cursor = Cursors.WaitCursor;

            DataGridViewTop.Rows.Clear();
            _nameKeysInRow.Clear();
            // Both boxes are checked: keep error or warning rows.
            if (CheckBoxOnlyWarning.CheckState == CheckState.Checked && CheckBoxOnlyErrors.CheckState == CheckState.Checked)
            {
                for (int i = 0; i < _gridViewTopRowsCopy.Count; i++)
                {
                    DataGridViewRow tmpRow = (DataGridViewRow)_gridViewTopRowsCopy[i];
                    string tmpString = tmpRow.Cells[0].Value.ToString();
                    if (tmpString.Contains(_warnStr) || tmpString.Contains(_errStr))
                    {
                        DataGridViewTop.Rows.Add(tmpRow);
                        _nameKeysInRow.Add(_nameKeysInRowCopy[i]);
                    }
                }
            }
            else if (CheckBoxOnlyWarning.CheckState == CheckState.Checked && CheckBoxOnlyErrors.CheckState == CheckState.Unchecked)
            {
                for (int i = 0; i < _gridViewTopRowsCopy.Count; i++)
                {
                    DataGridViewRow tmpRow = (DataGridViewRow)_gridViewTopRowsCopy[i];
                    if (tmpRow.Cells[0].Value.ToString().Contains(_warnStr))
                    {
                        DataGridViewTop.Rows.Add(tmpRow);
                        _nameKeysInRow.Add(_nameKeysInRowCopy[i]);
                    }
                }
            }
            else if (CheckBoxOnlyErrors.CheckState == CheckState.Checked)
            {
                for (int i = 0; i < _gridViewTopRowsCopy.Count; i++)
                {
                    DataGridViewRow tmpRow = (DataGridViewRow)_gridViewTopRowsCopy[i];
                    if (tmpRow.Cells[0].Value.ToString().Contains(_errStr))
                    {
                        DataGridViewTop.Rows.Add(tmpRow);
                        _nameKeysInRow.Add(_nameKeysInRowCopy[i]);
                    }
                }
            }
            else if (CheckBoxOnlyErrors.CheckState == CheckState.Unchecked)
            {
                for (int i = 0; i < _gridViewTopRowsCopy.Count; i++)
                {
                    DataGridViewTop.Rows.Add((DataGridViewRow)_gridViewTopRowsCopy[i]);
                    _nameKeysInRow.Add(_nameKeysInRowCopy[i]);
                }
            }
            // The first row becomes the selection, the same as in the warning handler.
            DataGridViewTop.Rows[0].Selected = true;

            // Refreshes the detail pane after filtering.
            FillDetailTableBottom();

            // Restores the normal cursor after the rebuild.
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Disables everything first, then enables each filter only for a status that occurs. The
        /// navigation buttons come on if either status occurs.
        /// </summary>
        private void InitButtons()
        {
            CheckBoxOnlyErrors.Enabled = false;
            CheckBoxOnlyWarning.Enabled = false;
            ButtonNextError.Enabled = false;
            ButtonPrevError.Enabled = false;

            // An error row enables the error filter and both navigation buttons.
            if (_containsErrors)
            {
                CheckBoxOnlyErrors.Enabled = true;
                ButtonNextError.Enabled = true;
                ButtonPrevError.Enabled = true;
            }
            // A warning row enables the warning filter and the navigation buttons.
            if (_containsWarnings)
            {
                CheckBoxOnlyWarning.Enabled = true;
                ButtonNextError.Enabled = true;
                ButtonPrevError.Enabled = true;
            }

            // Hides the search suggestions after a table rebuild.
            ListBox.Visible = false;
        }

        //erste Tabelle formatieren (bzw. nach Fehlern und Warnungen markieren)
        private void FormatTableTop()
        {
            // Both lists are rebuilt from the current rows, so they are cleared first.
            _rowsWithWarningsAndErrors.Clear();
            _gridViewTopRowsCopy.Clear();

            // Every status cell gets the same tooltip text.
            string toolTipText = GetTranslatedString("TooltipVEStatus");

            // Hides each data column whose cells are all empty, such as a channel with no entries.
            // The status column is skipped by its German or English header text.
            foreach (DataGridViewColumn c in DataGridViewTop.Columns)
            {
                if (c.HeaderText != "Fehler/Warnung" && c.HeaderText != "Error/Warning")
                {
                    // A single non-empty cell keeps the column visible.
                    bool allColumnCellsEmpty = true;
                    foreach (DataGridViewRow dataGridViewRow in DataGridViewTop.Rows)
                    {
                        if (!String.IsNullOrEmpty(dataGridViewRow.Cells[c.Index].Value.ToString()))
                        {
                            allColumnCellsEmpty = false;
                        }
                    }
                    if (allColumnCellsEmpty) c.Visible = false;
                }
            }

            // Colours error rows pink with a red header and warning rows light yellow with a
            // yellow header, and records their indices. Rows without a status get only the
            // tooltip.
            foreach (DataGridViewRow dataGridViewRow in (IEnumerable)DataGridViewTop.Rows)
            {
                // Disables header visual styles so that the header cell colours set below are
                // actually shown.
                DataGridViewTop.EnableHeadersVisualStyles = false;

                // The error check comes first, so a status cell is coloured as an error whenever
                // it contains the error label.
                if (dataGridViewRow.Cells[0].Value.ToString().Contains(_errStr))
                {
                    dataGridViewRow.Cells[0].ToolTipText = toolTipText;
                    foreach (DataGridViewCell cell in DataGridViewTop.Rows[dataGridViewRow.Index].Cells)
                    {
                        cell.Style.BackColor = Color.LightPink;
                    }
                    // A narrow row header leaves just a coloured marker strip.
                    DataGridViewTop.RowHeadersWidth = 10;
                    dataGridViewRow.HeaderCell.Style.BackColor = Color.Red;
                    // Added in row order, so the list stays ascending for the navigation buttons.
                    _rowsWithWarningsAndErrors.Add(dataGridViewRow.Cells[0].RowIndex);
                }
                else if (dataGridViewRow.Cells[0].Value.ToString().Contains(_warnStr))
                {
                    dataGridViewRow.Cells[0].ToolTipText = toolTipText;
                    foreach (DataGridViewCell cell in DataGridViewTop.Rows[dataGridViewRow.Index].Cells)
                    {
                        cell.Style.BackColor = Color.LightYellow;
                    }
                    DataGridViewTop.RowHeadersWidth = 10;
                    dataGridViewRow.HeaderCell.Style.BackColor = Color.Yellow;
                    // Warning rows join the same index list, so navigation visits errors and
                    // warnings in row order.
                    _rowsWithWarningsAndErrors.Add(dataGridViewRow.Cells[0].RowIndex);
                }
                else
                {
                    dataGridViewRow.Cells[0].ToolTipText = toolTipText;
                }
            }

            // Snapshot taken after colouring, so rows restored by the filters keep their
            // formatting.
            _gridViewTopRowsCopy.AddRange(DataGridViewTop.Rows);
        }

        //sortiert nach Namen
        public void FillNameTableTop()
        {
            // Resets the grid, both key lists and the status flags before rebuilding.
            InitTop();

            // Fills _dataTableTop and both key lists and sets the error and warning flags.
            FillNameTableArray();
            // Runs after the array is built, because it reads the flags set there.
            InitButtons();

            // The table is display-only.
            DataGridViewTop.ReadOnly = true;

            // Translated texts that the width loop below matches against the column headers.
            string channelStr = GetTranslatedString("Kanal");
            string rwStr = GetTranslatedString("Rechte");

            // Column layout: status, name, a pair of columns per channel, then attributes, which
            // is 2*channels+3 columns in total and matches the chunk size in FillTableTop.
            DataGridViewTop.Columns.Add("Error", GetTranslatedString("Fehler/Warnung"));
            DataGridViewTop.Columns["Error"].Width = 100;

            // Name column autosizes to its cells but ignores its header.
            DataGridViewTop.Columns.Add("Name", "Name");
            DataGridViewTop.Columns["Name"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;

            // Adds an address column and a rights column per channel, in key order. The header
            // shows the channel index value.
            foreach (int chNumber in _channelIndexTable.Keys)
            {
                // Header is the translated prefix plus the channel index; the width loop later
                // finds this column by the prefix.
                DataGridViewTop.Columns.Add("Channel" + chNumber, GetTranslatedString("Kanal Nr.") + _channelIndexTable[chNumber]);
                DataGridViewTop.Columns.Add("RW" + chNumber, rwStr);
            }

            // Sets widths by header text and turns off column sorting for every column added so
            // far. Sorting would reorder rows away from _nameKeysInRow.
            foreach (DataGridViewColumn column in DataGridViewTop.Columns)
            {
                // Headers containing the translated channel text get 75 px.
                if (column.HeaderCell.Value.ToString().Contains(channelStr))
                {
                    column.Width = 75;
                }
                else if (column.HeaderCell.Value.ToString().Contains(rwStr))
                {
                    column.Width = 50;
                }
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            
            // Added after the loop, so it keeps its own width and is not touched by the loop's
            // settings.
            DataGridViewTop.Columns.Add("Attributes", GetTranslatedString("Attribute"));
            DataGridViewTop.Columns["Attributes"].Width = 250;

            // Turns the flat array into grid rows.
            FillTableTop();

            // Hides empty columns, colours status rows and takes the snapshot.
            FormatTableTop();
        }
        /// <summary>
        /// Appends exactly 2*channels+3 strings per name key: status, name, one address/rights pair
        /// per channel, and the merged attributes. Each key also gets a one-element key list in
        /// both parallel lists.
        /// </summary>
        private void FillNameTableArray()
        {
            // Flat row data, one column value after another; FillTableTop splits it back into
            // rows.
            ArrayList rowArray = new ArrayList();
            // Sync attributes of the current row, gathered across its channels and cleared after
            // each row.
            ArrayList attrArrays = new ArrayList();
            // Type attributes of the current row, cleared after each row.
            ArrayList typeArrays = new ArrayList();

            int counter = 0;
            // Total used for the progress percentage.
            int maxCount = _nameKeyToAddress.Count;
            
            // Row order is the key order of _nameKeyToAddress, where keys were added while walking
            // addresses in ascending order.
            foreach (long lKey in _nameKeyToAddress.Keys)
            {
                // Reports progress before handling the entry; for example, 0 of 10 reports 0 and 9
                // of 10 reports 90.
                OnProgressUpdate(this, new EventArgInt(Convert.ToInt32((float)counter / (float)maxCount * 100f)));
                counter++;

                // The same list instance goes into both lists; the rows share it and do not change
                // it.
                List<long> tmpList = new List<long>() { lKey };
                _nameKeysInRow.Add(tmpList);
                _nameKeysInRowCopy.Add(tmpList);
                
                string str, str2;
                // Error and warning types set the matching label and flag; every other type leaves
                // the status cell empty.
                switch (_veCheck.getErrTypeOfNameKey(lKey))
                {
                    case VeData.ErrorData.ErrType.Error:
                        str = _errStr;
                        _containsErrors = true;
                        break;
                    case VeData.ErrorData.ErrType.Warning:
                        str = _warnStr;
                        _containsWarnings = true;
                        break;
                    default:
                        str = "";
                        break;
                }
                rowArray.Add(str);//erste Spalte hinzufügen mit Warnung/Fehler

                // A key missing from nameDict leaves str2 as null, and null is added as the name.
                _veCheck.nameDict.TryGetValue(lKey, out str2);
                rowArray.Add(str2);//zweite Spalte hinzufügen mit Namen (aus nameDict)

                Dictionary<int, ulong> adressesForChannel = _nameKeyToAddress[lKey];

                // One address/rights pair per channel; a channel without this key gets two empty
                // strings, which keeps every row the same width.
                foreach (int tmpChNr in _channelIndexTable.Keys)
                {
                    int channelIndex = _channelIndexTable[tmpChNr];
                    if (adressesForChannel.ContainsKey(channelIndex))
                    {
                        ulong adress = adressesForChannel[channelIndex];
                        // Hex text without padding; for example, address 4096 becomes "0x1000".
                        rowArray.Add(string.Format("0x{0:X}", adress));
                        
                        // Access right for this key at this address and channel, shortened to RW,
                        // R or W; any other value passes through unchanged.
                        string attribute = GetAttribute(_veCheck.storageAccess, adress, channelIndex, lKey, _veCheck.rwDict);
                        if (attribute == "READ_WRITE") attribute = "RW";
                        else if (attribute == "READ_ONLY") attribute = "R";
                        else if (attribute == "WRITE_ONLY") attribute = "W";
                        rowArray.Add(attribute);//für jeden Channel Rechte hinzufügen (Access rights)

                        // Type and sync values are collected per channel and merged for the
                        // attributes column.
                        typeArrays.Add(GetAttribute(_veCheck.storageType, adress, channelIndex, lKey, _veCheck.typeDict));
                        attrArrays.Add(GetAttribute(_veCheck.storageSync, adress, channelIndex, lKey, _veCheck.syncDict));
                    }
                    else
                    {
                        rowArray.Add("");
                        rowArray.Add("");
                    }

                }
                // Merged text such as "t1 || s1/s2": types are joined with "-", syncs with "/",
                // and repeats are removed by FormatAttribute.
                rowArray.Add(FormatAttribute(typeArrays, "-") + " || " + FormatAttribute(attrArrays, "/"));
                typeArrays.Clear();
                attrArrays.Clear();
            }
            // Replaces the previous flat array with the new rows.
            _dataTableTop = rowArray;
        }

        /// <summary>
        /// Joins the parts with addSign, skipping any part already found as a substring of the text
        /// built so far. For example, ["AB","B","C"] with "/" gives "AB/C".
        /// </summary>
        private string FormatAttribute(ArrayList stringArray, string addSign)
        {
            string ret = "";

            foreach (string stringPart in stringArray)
            {
                // An empty part is always "contained", so empty attributes never add a separator.
                if (!ret.Contains(stringPart))
                {
                    // The first kept part takes no separator.
                    if (ret == "")
                    {
                        ret = stringPart;
                    }
                    else
                    {
                        ret += addSign + stringPart;
                    }
                }
            }
            return ret;
        }

        //anders herum: NameKey auf Adresse und Channel mapping.
        private Dictionary<long, Dictionary<int, ulong>> NameKeyToChannelAndAddress(Dictionary<ulong, Dictionary<int, ArrayList>> _storageLayout)
        {
            ArrayList keyList = new ArrayList();
            // Dictionary keys have no defined order, so they are copied and sorted.
            keyList.AddRange(_storageLayout.Keys); /* unsorted keys */
            keyList.Sort();     /* sorted keys */

            Dictionary<long, Dictionary<int, ulong>> nameKeyToAddress = new Dictionary<long, Dictionary<int, ulong>>();

            for (int i = 0; i < keyList.Count; i++)
            {
                ulong address = (ulong)keyList[i];
                foreach (KeyValuePair<int, ArrayList> entry in _storageLayout[address])
                {
                    int channel = entry.Key;
                    ArrayList storedData = entry.Value;

                    for (int ii = 0; ii < storedData.Count; ii++)
                    {
                        KeyAttr storedDescr = (KeyAttr)storedData[ii];
                        // A known key gets only channels it does not yet have; an existing channel
                        // keeps its smaller, earlier address.
                        if (nameKeyToAddress.ContainsKey(storedDescr.keOfName))
                        {
                            Dictionary<int, ulong> dict;
                            dict = nameKeyToAddress[storedDescr.keOfName];
                            if (!dict.ContainsKey(channel)) dict.Add(channel, address);
                        }
                        else
                        {
                            // The first time a key appears, it gets a new channel map with this
                            // one entry.
                            Dictionary<int, ulong> dict = new Dictionary<int, ulong>() { { channel, address } };
                            nameKeyToAddress.Add(storedDescr.keOfName, dict);
                        }
                    }
                }
            }
            // Returned map; the name-sorted table creates one row per key in it.
            return nameKeyToAddress;
        }

        //Alle Namen, die unter einer Adresse gemappet werden
        private Dictionary<int, long[]> NameKeysForAddress(Dictionary<ulong, Dictionary<int, ArrayList>> _storageLayout, ulong address)
        {
            Dictionary<int, long[]> keysForChannel = new Dictionary<int, long[]>();

            if (_storageLayout.ContainsKey(address))
            {
                foreach (KeyValuePair<int, ArrayList> entry in _storageLayout[address])
                {
                    int channel = (int)entry.Key;
                    ArrayList storedData = (ArrayList)entry.Value;

                    // One array slot per stored entry, so repeated keys stay in the array.
                    long[] keyArray = new long[storedData.Count];

                    for (int i = 0; i < storedData.Count; i++)
                    {
                        KeyAttr storedDescr = (KeyAttr)storedData[i];
                        keyArray[i] = storedDescr.keOfName;
                    }
                    // Channels come from one inner dictionary, so each channel is added once.
                    keysForChannel.Add(channel, keyArray);
                }
            }
            // Empty when the address is not in the layout.
            return keysForChannel;
        }

        /// <summary>
        /// Flattens the per-channel arrays into one list; a key on several channels appears once
        /// per channel.
        /// </summary>
        private List<long> NameKeys(Dictionary<int, long[]> nameKeysForAddress)
        {
            List<long> nameKeys = new List<long>();
            foreach (long[] nameKeyArray in nameKeysForAddress.Values)
                nameKeys.AddRange(nameKeyArray);

            return nameKeys;
        }

        /// <summary>
        /// Looks up the first KeyAttr at the address and channel whose keOfName matches, then maps
        /// its key through the given dictionary. It returns "" when the address, channel or name
        /// key is not found.
        /// </summary>
        private string GetAttribute(Dictionary<ulong, Dictionary<int, ArrayList>> _storageLayout, ulong address, int channel, long keyOfName, Dictionary<long, string> key2StringDict)
        {
            string retVal = "";

            // Both lookup levels are checked first, so a missing address or channel yields ""
            // without an exception.
            if (_storageLayout.ContainsKey(address))
            {
                if (_storageLayout[address].ContainsKey(channel))
                {
                    ArrayList storedData = (ArrayList)_storageLayout[address][channel];
                    for (int i = 0; i < storedData.Count; i++)
                    {
                        KeyAttr storedDescr = (KeyAttr)storedData[i];
                        if (storedDescr.keOfName == keyOfName)
                        {
                            // When the attribute key is absent from the dictionary, TryGetValue
                            // sets retVal to null and null is returned.
                            key2StringDict.TryGetValue(storedDescr.key, out retVal);
                            return retVal;
                        }
                    }
                }
            }
            return retVal;
        }

        //_dataTableTop mit der Tabelle als Parameter füllen
        public void FillTableTop()
        {
            //Anzahl an Spalten festlegen: Anzahl der Channel x2 (Name und Adresse) + 3 (Fehler/Warnung, Name, Attribute).
            int lenOfColumn = (_channelIndexTable.Count) * 2 + 3;
            //Array mit der Länge die in der ersten Tabelle erstellt werden muss
            string[] tmpString = new string[lenOfColumn];

            // Cursor within the current row. Example: 2 channels give 7 values per row, so 14
            // strings become 2 rows, and a trailing partial row is never added.
            int position = 0;

            // Values are copied in order; the same buffer is reused for every row because Rows.Add
            // copies the values into new cells.
            foreach (string tmpStr in _dataTableTop)
            {
                tmpString[position++] = tmpStr;

                // A full row has been collected: add it and start the next one.
                if (position == lenOfColumn)
                {
                    DataGridViewTop.Rows.Add(tmpString);
                    position = 0;
                }
            }
        }

        //sortiert nach Adressen
        private void FillAdrTableTop()
        {
            // Same reset as the name view, because both views share the grid and the key lists.
            InitTop();

            // Builds the address-sorted data and the flags before the buttons are updated.
            FillAddressTableArray();
            // Enables the filters and navigation that match the new data.
            InitButtons();

            // The address table is display-only as well.
            DataGridViewTop.ReadOnly = true;

            // Texts used to recognise channel and rights headers in the loop below.
            string channelStr = GetTranslatedString("Kanal");
            string rwStr = GetTranslatedString("Rechte");

            // Same column count as the name view, with the second column holding the address
            // instead of the name.
            DataGridViewTop.Columns.Add("Error", GetTranslatedString("Fehler/Warnung"));
            DataGridViewTop.Columns["Error"].Width = 120;

            // Address column sizes itself to its cells.
            DataGridViewTop.Columns.Add("Addr", GetTranslatedString("Adresse"));
            DataGridViewTop.Columns["Addr"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;

            // Header and column name both use the channel index value.
            foreach (int chName in _channelIndexTable.Keys)
            {
                int chNumber = _channelIndexTable[chName];
                // Each channel gets a name column and a rights column.
                DataGridViewTop.Columns.Add("Channel" + chNumber, GetTranslatedString("Kanal Nr.") + chNumber);
                DataGridViewTop.Columns.Add("RW" + chNumber, rwStr);
            }

            // Channel columns autosize to the joined names they hold, and rights columns get 50
            // px. Sort modes are left at their defaults here.
            foreach (DataGridViewColumn column in DataGridViewTop.Columns)
            {
                if (column.HeaderCell.Value.ToString().Contains(channelStr))
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                }
                else if (column.HeaderCell.Value.ToString().Contains(rwStr))
                {
                    column.Width = 50;
                }
            }

            // Attributes column is added last, so the width loop above does not touch it.
            DataGridViewTop.Columns.Add("Attributes", GetTranslatedString("Attribute"));
            DataGridViewTop.Columns["Attributes"].Width = 250;

            // Splits the flat array into rows of 2*channels+3.
            FillTableTop();

            // Colours rows, hides empty columns and snapshots the result.
            FormatTableTop();
        }

        private void FillAddressTableArray()
        {
            // Flat row data for the address view, with the same layout as the name view.
            ArrayList rowArrayList = new ArrayList();
            // Per-row sync attributes, cleared after each row.
            ArrayList attrArrayList = new ArrayList();
            // Per-row type attributes, cleared after each row.
            ArrayList typeArrayList = new ArrayList();

            // Rows come from the values of addressDict, sorted ascending; each value gives one
            // row, including repeated values.
            ArrayList arrayList = new ArrayList();
            foreach (long key in _veCheck.addressDict.Keys)
            {
                arrayList.Add(_veCheck.addressDict[key]);
            }
            arrayList.Sort();

            int counter = 0;
            // Progress total, one step per address row.
            int maxCount = arrayList.Count;
            foreach (ulong address in arrayList)
            {
                // Same progress formula as the name view.
                OnProgressUpdate(this, new EventArgInt(Convert.ToInt32((float)counter / (float)maxCount * 100f)));
                counter++;

                // Name keys at this address, per channel; they give both the row's key list and
                // the name columns.
                Dictionary<int, long[]> nameKeysForChannel = NameKeysForAddress(_veCheck.storageLayout, address);
                List<long> nameKeys = NameKeys(nameKeysForChannel);

                // The row's key list holds every name key on every channel at this address, so
                // selecting the row shows details for all of them.
                _nameKeysInRow.Add(nameKeys);
                _nameKeysInRowCopy.Add(nameKeys);

                string str;
                // Status for the address comes from the list overload, which takes all of its name
                // keys.
                switch (_veCheck.getErrTypeOfNameKey(nameKeys))
                {
                    case VeData.ErrorData.ErrType.Error:
                        str = _errStr;
                        _containsErrors = true;
                        break;
                    case VeData.ErrorData.ErrType.Warning:
                        str = _warnStr;
                        _containsWarnings = true;
                        break;
                    default:
                        str = "";
                        break;
                }
                rowArrayList.Add(str);//erste Spalte hinzufügen mit Warnung/Fehler

                // Second column holds the address in unpadded hex.
                rowArrayList.Add(string.Format("0x{0:X}", address));
                foreach (int chNumber in _channelIndexTable.Keys)
                {
                    int channelIndex = _channelIndexTable[chNumber];
                    // A channel with entries at this address gets joined names, rights and
                    // attributes; otherwise it gets two empty cells.
                    if (nameKeysForChannel.ContainsKey(channelIndex))
                    {
                        string nameRowString = "";
                        // Names are joined with " && "; for example, keys named a and b give "a &&
                        // b".
                        for (int i = 0; i < nameKeysForChannel[channelIndex].Count(); i ++ )
                        {
                            string tmpString;
                            _veCheck.nameDict.TryGetValue(nameKeysForChannel[channelIndex][i], out tmpString);
                            if ( i > 0)
                            {
                                nameRowString += " && " + tmpString;
                            }
                            else
                            {
                                nameRowString += tmpString;
                            }

                        }

                        // Joined names of every key on this channel at this address.
                        rowArrayList.Add(nameRowString);//für jeden Channel Namen hinzufügen (aus storageLayout) Dictionary in Dictionary

                        // Rights, type and sync come only from the first name key on the channel.
                        string attribute = GetAttribute(_veCheck.storageAccess, (ulong)address, channelIndex, nameKeysForChannel[channelIndex][0], _veCheck.rwDict);
                        if (attribute == "READ_WRITE") attribute = "RW";
                        else if (attribute == "READ_ONLY") attribute = "R";
                        else if (attribute == "WRITE_ONLY") attribute = "W";
                        rowArrayList.Add(attribute);//für jeden Channel Rechte hinzufügen (Access rights)

                        // Collected per channel for the merged attributes column.
                        typeArrayList.Add(GetAttribute(_veCheck.storageType, (ulong)address, channelIndex, nameKeysForChannel[channelIndex][0], _veCheck.typeDict));
                        attrArrayList.Add(GetAttribute(_veCheck.storageSync, (ulong)address, channelIndex, nameKeysForChannel[channelIndex][0], _veCheck.syncDict));
                    }
                    else
                    {
                        rowArrayList.Add("");
                        rowArrayList.Add("");
                    }
                }
                // Merge uses the same separators and repeat rule as the name view.
                rowArrayList.Add(FormatAttribute(typeArrayList, "-") + " || " + FormatAttribute(attrArrayList, "/"));
                typeArrayList.Clear();
                attrArrayList.Clear();
            }
            // Replaces the previous flat array.
            _dataTableTop = rowArrayList;
        }

        /***************************************************************************************************/
        //Suchfunktion
        private void OnFindBox_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke rebuilds the suggestion list from columns 1 and 2 of the visible rows
            // with a case-sensitive substring match. Column 1 is the name or address, column 2 the
            // first channel's data.
            ListBox.Visible = true;
            ListBox.Items.Clear();//Liste zur Aktualisierung leeren

            foreach (DataGridViewRow _row in DataGridViewTop.Rows)
            {
                // A row matching in both columns adds two suggestions.
                if (_row.Cells[1].Value.ToString().Contains(TextBox.Text))
                {
                    ListBox.Items.Add(_row.Cells[1].Value.ToString());
                }
                if (_row.Cells[2].Value.ToString().Contains(TextBox.Text))
                {
                    ListBox.Items.Add(_row.Cells[2].Value.ToString());
                }
            }
            // Hidden when only one suggestion remains and it equals the ListBox text.
            if (ListBox.Items.Count == 1 && (ListBox.Text == TextBox.Text))
            {
                ListBox.Visible = false;
            }
            // Empty search text hides the list; every row contains "", so the list is still
            // filled.
            if (TextBox.Text == "")
            {
                ListBox.Visible = false;
            }

            // Grows 20 px per item while the height is at most 108. From 0 this stops at 120, so
            // about six items are shown without scrolling.
            ListBox.Height = 0;
            for (int i = 0; i < ListBox.Items.Count; i++)
            {
                if (ListBox.Height <= 108)
                {
                    ListBox.Height += 20;
                }
            }
        }

        /// <summary>
        /// Picking a suggestion copies it into the search box, then selects the first row whose
        /// column 1, and then column 2, equals that text exactly.
        /// </summary>
        private void OnListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ListBox.SelectedItem != null)
            {
                // Setting the text fires OnFindBox_TextChanged, which shows the list again, so
                // hiding must come after this line.
                TextBox.Text = ListBox.SelectedItem.ToString();

                ListBox.Visible = false;//ListBox wieder verschwinden lassen auf true setzen, wenn in Suchleiste was eingegeben wird.
            }

            // Column 1 is searched first; a later exact match in column 2 then becomes the current
            // cell. The detail pane is not refreshed here.
            foreach (DataGridViewRow _row in DataGridViewTop.Rows)
            {
                if (_row.Cells[1].Value.ToString() == TextBox.Text)
                {
                    DataGridViewTop.CurrentCell = _row.Cells[1];
                    _row.Selected = true; //die jeweilige Zeile markieren
                    break;
                }
            }
            // Second pass over column 2, such as the first channel's address in the name view or
            // the joined names in the address view.
            foreach (DataGridViewRow _row in DataGridViewTop.Rows)
            {
                if (_row.Cells[2].Value.ToString() == TextBox.Text)
                {
                    DataGridViewTop.CurrentCell = _row.Cells[2];
                    _row.Selected = true; //die jeweilige Zeile markieren
                    break;
                }
            }
        }

        /// <summary>
        /// Fires on FormClosed, however the form was closed, and tells the owner that this child
        /// window is gone.
        /// </summary>
        private void OnButton_Close(object sender, FormClosedEventArgs e) { _main.ChildWindowIsClosed(this); }

        //Methode für zweite Tabelle
        private void FillDetailTableBottom()
        {
            // Rebuilds the detail grid from scratch: columns, rows and the collected texts.
            DataGridViewDetail.Columns.Clear();
            DataGridViewDetail.Rows.Clear();
            DataGridViewDetail.ReadOnly = true;
            _dataForTableBottom.Clear();

            // With no errors or warnings in the table, the lower pane is collapsed and nothing is
            // filled.
            if (!_containsErrors && !_containsWarnings)
            {
                SplitContainer.Panel2Collapsed = true;
                return;
            }
            SplitContainer.Panel2Collapsed = false;
            Color c;

            // No selection: list every error class and then every warning class; -1 means no
            // name-key filter.
            if (DataGridViewTop.SelectedCells.Count == 0)
            {
                FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrOverride, VeData.ErrorData.ErrType.Error, -1);
                FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrNamedTwice, VeData.ErrorData.ErrType.Error, -1);
                FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Error, -1);
                FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrValue, VeData.ErrorData.ErrType.Error, -1);

                FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrOverride, VeData.ErrorData.ErrType.Warning, -1);
                FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrNamedTwice, VeData.ErrorData.ErrType.Warning, -1);
                FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Warning, -1);
                FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrValue, VeData.ErrorData.ErrType.Warning, -1);
            }
            else
            {
                // Hands each selected cell's row key list to nameKeySet, then enumerates its items
                // as name keys. Rows are read through the index-aligned _nameKeysInRow.
                Set nameKeySet = new Set();
                foreach (DataGridViewCell cell in DataGridViewTop.SelectedCells)
                {
                    List<long> nameKeyList = (List<long>)_nameKeysInRow[cell.RowIndex];
                    nameKeySet.Add(nameKeyList);
                }
                // Errors for all selected keys are listed first; -1 entries are skipped.
                foreach (long key in nameKeySet)
                {
                    if (key != -1)
                    {
                        FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrOverride, VeData.ErrorData.ErrType.Error, key);
                        FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrNamedTwice, VeData.ErrorData.ErrType.Error, key);
                        FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Error, key);
                        FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrValue, VeData.ErrorData.ErrType.Error, key);
                    }
                }
                // Warnings follow in a second pass, so every error block comes before every
                // warning block.
                foreach (long key in nameKeySet)
                {
                    if (key != -1)
                    {
                        FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrOverride, VeData.ErrorData.ErrType.Warning, key);
                        FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrNamedTwice, VeData.ErrorData.ErrType.Warning, key);
                        FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Warning, key);
                        FillTableForError(_veCheck.ErrInfo, VeData.ErrorData.ErrClass.ErrValue, VeData.ErrorData.ErrType.Warning, key);
                    }
                }
            }

            // Column is created after the texts are collected; one row per text follows.
            DataGridViewDetail.Columns.Add("Details", GetTranslatedString("Details zu Fehlern/Warnungen"));
            DataGridViewDetail.Columns["Details"].Width = 770;
            // Wrapping lets the multi-line headings and texts show in full.
            DataGridViewDetail.DefaultCellStyle.WrapMode = DataGridViewTriState.True;

            foreach (string tmp in _dataForTableBottom)
            {
                DataGridViewDetail.Rows.Add(new object[] { tmp });
            }

            foreach (DataGridViewColumn column in DataGridViewDetail.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // Starts with the empty colour, so header cells before the first heading keep the
            // default. Afterwards c carries the last heading's colour onto the text rows below it.
            c = default(Color);//Leere Farbe benutzen, um vor jeder Zeile die Grundfarbe zu haben --> Hintergrundfarbe unverändert lassen

            foreach (DataGridViewRow row in DataGridViewDetail.Rows)
            {
                // Header colours only show with visual styles off.
                DataGridViewDetail.EnableHeadersVisualStyles = false;
                DataGridViewDetail.RowHeadersWidth = 10;
                DataGridViewDetail.BorderStyle = BorderStyle.Fixed3D;

                // Heading rows are recognised by the error label, get the red marker and pink
                // cell, and are 100 px high.
                if (row.Cells[0].Value != null && row.Cells[0].Value.ToString().Contains(_errStr))
                {
                    c = Color.Red;
                    row.HeaderCell.Style.BackColor = c;
                    row.Cells[0].Style.BackColor = Color.LightPink;
                    row.Height = 100;
                }
                // Warning headings get yellow and 100 px. Rows without the warning label take the
                // else branch and inherit colour c.
                if (row.Cells[0].Value != null && row.Cells[0].Value.ToString().Contains(_warnStr))
                {
                    c = Color.Yellow;
                    row.HeaderCell.Style.BackColor = c;
                    row.Cells[0].Style.BackColor = Color.LightYellow;
                    row.Height = 100;
                }
                else
                {
                    // Text rows size to their content and keep the current heading's colour in the
                    // header cell.
                    DataGridViewDetail.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                    row.HeaderCell.Style.BackColor = c;
                }
            }
            // Lets the single details column fill the grid's width.
            DataGridViewDetail.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// Scans an error dictionary: any Error entry sets bErr, and every other type sets bWarn.
        /// </summary>
        private void GetErrWarnState(Dictionary<long, VeData.ErrorData> errDict, out bool bErr, out bool bWarn)
        {
            bErr = false;
            bWarn = false;
            foreach (KeyValuePair<long, VeData.ErrorData> pair in errDict)
            {
                if (pair.Value.errType == VeData.ErrorData.ErrType.Error) { bErr = true; }//Error
                else { bWarn = true; }//Warning ist true, wenn nicht mit Fehler
            }
        }

        //Für die jeweiligen Fehler/Warning die Überschrift und den Inhalt mit AttrString-String in Liste (dataPart1) schreiben
        private void FillTableForError(List<VeData.ErrorData> errList, VeData.ErrorData.ErrClass errClass, VeData.ErrorData.ErrType errType, long nameKey)
        {
            // Resource key of the heading for this error class.
            string section;
            // First pass only checks for a match, so a heading is written only when at least one
            // entry follows it.
            bool errFound = false;
            foreach (VeData.ErrorData errDat in errList)
            {
                if (errDat.errType == errType && errDat.errClass == errClass)
                {
                    // nameKey -1 accepts every entry; otherwise the entry must list the key in
                    // depNameKey.
                    if (nameKey == -1 || (errDat.depNameKey.Contains(nameKey)))
                    {
                        errFound = true;
                    }
                }
            }
            if (errFound)
            {
                // Maps the class to the resource key of its heading; an unknown class uses the
                // literal "internal error", which GetTranslatedString returns unchanged when no
                // resource exists.
                switch (errClass)
                {
                    case VeData.ErrorData.ErrClass.ErrAttrib: section = "VEVarStatusDlgErrAttribute"; break;
                    case VeData.ErrorData.ErrClass.ErrOverride: section = "VEVarStatusDlgErrSpeicherMehrfachnutzung"; break;
                    case VeData.ErrorData.ErrClass.ErrNamedTwice: section = "VEVarStatusDlgErrMehrfachnennung"; break;
                    case VeData.ErrorData.ErrClass.ErrValue: section = "VEVarStatusDlgErrDatenUnterschiedlich"; break;
                    default: section = "internal error"; break;
                }
                // Heading block: separator, the error or warning label, the translated section
                // title, separator. FillDetailTableBottom recognises it by the label.
                if (errType == VeData.ErrorData.ErrType.Error) { _dataForTableBottom.Add(_hyphen + Environment.NewLine + _errStr + Environment.NewLine + GetTranslatedString(section) + Environment.NewLine + _hyphen); }
                else { _dataForTableBottom.Add(_hyphen + Environment.NewLine + _warnStr + Environment.NewLine + GetTranslatedString(section) + Environment.NewLine + _hyphen); }

                // Second pass uses the same filter and appends each matching entry's text as its
                // own detail row, in list order.
                foreach (VeData.ErrorData errDat in errList)
                {
                    if (errDat.errType == errType && errDat.errClass == errClass)
                    {
                        if (nameKey == -1 || (errDat.depNameKey.Contains(nameKey)))
                        {
                            _dataForTableBottom.Add(errDat.attrString);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any cell click refreshes the details for the new selection.
        /// </summary>
        private void OnDataGridView_CellClick(object sender, DataGridViewCellEventArgs e) { FillDetailTableBottom(); }
        /// <summary>
        /// Key release also refreshes the details, so moving the selection by keyboard updates them
        /// too.
        /// </summary>
        private void OnDataGridView_KeyUp(object sender, KeyEventArgs e) { FillDetailTableBottom(); }

        //Methoden zum kopieren aus den Grids
        private DataGridView GetContextMenuStripOwner(object sender)
        {
            // Returns the grid that opened the menu, or null when the sender is not a
            // ContextMenuStrip or its source is not a DataGridView.
            if (sender == null)
            {
                return null;
            }
            ContextMenuStrip tmpContextMenuStrip = sender as ContextMenuStrip;
            if (tmpContextMenuStrip == null)
            {
                return null;
            }

            return tmpContextMenuStrip.SourceControl as DataGridView;
        }

        /// <summary>
        /// Goes from the clicked menu item to its owning strip and then to the source grid.
        /// </summary>
        private DataGridView GetToolStripItemOwner(object sender)
        {
            ToolStripItem tmpToolStripItem = sender as ToolStripItem;
            if (tmpToolStripItem == null)
            {
                return null;
            }
            return GetContextMenuStripOwner(tmpToolStripItem.Owner);
        }

        /// <summary>
        /// Copies the selected cells without headers. It does nothing when no grid is found or no
        /// cell is selected.
        /// </summary>
        private void CopyToClipBoard(object sender, EventArgs e)
        {
            DataGridView tmpDataGridView = GetToolStripItemOwner(sender);
            if (tmpDataGridView == null)
            {
                return;
            }
            //Check to see if any cells are selected
            if (tmpDataGridView.GetCellCount(DataGridViewElementStates.Selected) == 0)
            {
                return;
            }

            // Copy mode is set each time, because the header copy changes the same grid property.
            tmpDataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            Cursor = Cursors.WaitCursor;
            // GetClipboardContent builds the data object from the current selection and
            // ClipboardCopyMode.
            DataObject dataObj = tmpDataGridView.GetClipboardContent();
            if (dataObj != null)
            {
                Clipboard.SetDataObject(dataObj);
                // Reads back the text form and stores only that, so the clipboard ends up holding
                // plain text rather than the grid's other formats.
                Clipboard.SetText(Clipboard.GetText());
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Same as CopyToClipBoard but includes column headers; the menu offers it only on the top
        /// grid.
        /// </summary>
        private void CopyToClipBoardWithHeader(object sender, EventArgs e)
        {
            DataGridView tmpDataGridView = GetToolStripItemOwner(sender);

            if (tmpDataGridView == null)
            {
                return;
            }
            //Check to see if any cells are selected
            if (tmpDataGridView.GetCellCount(DataGridViewElementStates.Selected) == 0)
            {
                return;
            }

            // Header text is always included in the copied block.
            tmpDataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            Cursor = Cursors.WaitCursor;

            DataObject dataObj = tmpDataGridView.GetClipboardContent();
            if (dataObj != null)
            {
                Clipboard.SetDataObject(dataObj);
                // Keeps only the text form, the same as the plain copy.
                Clipboard.SetText(Clipboard.GetText());
            }

            Cursor = Cursors.Default;
        }

    }//class
}//namespace
