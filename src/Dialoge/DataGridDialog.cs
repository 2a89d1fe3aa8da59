/*
 * Shows a DataTable in a read-only grid inside a form. As the binding reports each added row, the
 * form formats that row; once the expected row count is reached, it fixes column widths, applies
 * cell colours and hides empty columns. The table type chosen at construction decides the context
 * menu entries, how row headers are filled and which columns are hidden. Whole-column selection by
 * header click is tracked in a bool array alongside the grid's own selection, using Ctrl and Shift
 * state recorded from key events. Searches use the owner's stored find settings and history,
 * scanning cells and then headers with wrap-around. Jump requests leave through two events, and
 * closing the form is reported back to the owner.
 */
using Diagdata.Model;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Diagdata.Dialoge
{
    /// <summary>
    /// Form that owns one grid and its context menu; all state below belongs to that single grid.
    /// </summary>
    public class DataGridDialog : Form
    {
        #region Variablen

        /// <summary>
        /// Kind of table shown; it picks the context menu entries, how row headers are filled and
        /// which columns are hidden or frozen.
        /// </summary>
        public enum TableType
        {
            DEFAULT_TABLE,
            CYCLE_TABLE,
            CU_TABLE,
            LR_TABLE,
            FKTBLOCK_TABLE,
            FKTBLOCK_DIFF_TABLE
        }

        /// <summary>
        /// The constructor always replaces this initial value with the type it is given, before the
        /// menu is built.
        /// </summary>
        readonly TableType _dataGridTableType = TableType.CYCLE_TABLE;
        /// <summary>
        /// Expected final row count. DataComplete runs its finishing step (widths, colours, frozen
        /// rows, column hiding) only once the grid holds at least this many rows. When the value is
        /// 0, that step never runs.
        /// </summary>
        int _dataGridLength;
        /// <summary>
        /// Colours keyed by source row and column index, applied in DataComplete's finishing step;
        /// null means no colouring.
        /// </summary>
        GridColorDictionary _dataGridColor;
        /// <summary>
        /// Modifier state set by KeyDownEvent and cleared by KeyUpEvent; ColumnHeaderClick reads it
        /// to choose toggle, range or single selection.
        /// </summary>
        bool _bCtrl, _bShift;
        /// <summary>
        /// One flag per grid column marking it as wholly selected. It starts with one entry and is
        /// resized by DataComplete and the Table setter. Every loop over it runs to ColumnCount, so
        /// it must be at least that long before a header or cell click arrives.
        /// </summary>
        bool[] _selectedColumns = new bool[1];
        /// <summary>
        /// Anchor column for Shift range selection; -1 means no anchor, and a Shift click then
        /// behaves like a plain click.
        /// </summary>
        int _lastSelectedColumn = -1;
        /// <summary>
        /// Index of the "time_stamp" column for CYCLE_TABLE, looked up on the first formatted row
        /// and reused for the following ones.
        /// </summary>
        int cycleTableTimeStampColindex = -1;
        /// <summary>
        /// Owner that stores the search string, options and history used by all find methods, and
        /// is told when this form closes.
        /// </summary>
        readonly Diagdata _main;

        private IContainer components = null;
        private DataGridView _dataGridView;

        #endregion

        /// <summary>
        /// Raised by GoToPosition with a position taken from a hidden offset column and the length
        /// of the row's first-column text.
        /// </summary>
        public event JumpToText OnJumpToText;

        public delegate void JumpToText(object sender, EventArgPosLength e);

        /// <summary>
        /// Raised by GoToFunktionBlock with the tree node of the function block stored in the
        /// selected row.
        /// </summary>
        public event JumpToTreeNode OnJumpToTreeNode;

        public delegate void JumpToTreeNode(object sender, EventArgIndexTreeNode e);

        #region Konstruktoren

        /// <summary>
        /// The table type is stored before the menu is built, because the switch below and the
        /// header-copy entries depend on it.
        /// </summary>
        public DataGridDialog(Diagdata main, TableType tableType)
        {
            InitializeComponent();
            this._main = main;
            this._dataGridTableType = tableType;

            // DoubleBuffered is not public on DataGridView, so it is set through reflection to cut
            // flicker while rows are added one by one.
            _dataGridView.GetType().GetProperty("DoubleBuffered",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(_dataGridView, true, null);   // DGV DoubleBuffered ON

            // The grid keeps its own rows from data binding, and column auto-sizing stays off here
            // so widths are not measured on every row; DataComplete sizes the columns once at the
            // end.
            _dataGridView.VirtualMode = false;
            _dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // This runs after InitializeComponent, so it overrides the centred row-header
            // alignment set there.
            _dataGridView.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            _dataGridView.RowHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

            ContextMenuStrip cMenu = new ContextMenuStrip();
            cMenu = new ContextMenuStrip();
            // Column selection entry with Ctrl+P, which opens GridProfilDialog through
            // SelectColumns. It is added for FKTBLOCK, LR, DEFAULT, CYCLE and CU tables but not
            // for FKTBLOCK_DIFF_TABLE.
            ToolStripMenuItem tmSelectColms = new ToolStripMenuItem("Template manager - manual row selection",
                null, new EventHandler((object sender, EventArgs e) => { SelectColumns(); }), Keys.Control | Keys.P);
            // Menu texts switch to German when the current UI culture is German; each item below
            // follows the same pattern.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                tmSelectColms.Text = "Vorlagenmanager - Manuelle Auswahl von Spalten";
            }

            switch (_dataGridTableType)
            {
                case TableType.FKTBLOCK_TABLE:
                    cMenu.Items.Add(tmSelectColms);
                    ToolStripMenuItem mIGoto = new ToolStripMenuItem("Goto FunctionBlock", null,
                        new EventHandler((object sender, EventArgs e) => { GoToFunktionBlock(); }), Keys.Control | Keys.G);
                    if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                    {
                        mIGoto.Text = "Springen zu FunktionsBlock";
                    }

                    cMenu.Items.Add(mIGoto);
                    // Runs each time the menu opens, so the jump entry is only shown and enabled
                    // while at least one cell is selected.
                    cMenu.Opening += new System.ComponentModel.CancelEventHandler((object sender, CancelEventArgs e) =>
                    {
                        bool bEnable = _dataGridView.GetCellCount(DataGridViewElementStates.Selected) > 0
                            ? true
                            : false;
                        mIGoto.Enabled = bEnable;
                        mIGoto.Visible = bEnable;
                    });
                    break;
                case TableType.LR_TABLE:
                    cMenu.Items.Add(tmSelectColms);
                    // In LR tables, Ctrl+G jumps to a text position through GoToPosition instead
                    // of to a tree node.
                    mIGoto = new ToolStripMenuItem("Goto Diagnosis Data", null,
                        new EventHandler((object sender, EventArgs e) => { GoToPosition(); }), Keys.Control | Keys.G);
                    if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                    {
                        mIGoto.Text = "Springen zu Diagnosedaten";
                    }

                    cMenu.Items.Add(mIGoto);
                    cMenu.Opening += new System.ComponentModel.CancelEventHandler((object sender, CancelEventArgs e) =>
                    {
                        bool bEnable = _dataGridView.GetCellCount(DataGridViewElementStates.Selected) > 0
                            ? true
                            : false;
                        mIGoto.Enabled = bEnable;
                        mIGoto.Visible = bEnable;
                    });
                    break;
                case TableType.DEFAULT_TABLE:
                case TableType.CYCLE_TABLE:     // benötigt in Unterroutine EQWorker.ToDateDetailsDataTable ContextMenuStrip
                case TableType.CU_TABLE:        // benötigt in Unterroutine EQWorker.ToDateDetailsDataTable ContextMenuStrip
                    cMenu.Items.Add(tmSelectColms);
                    break;
                case TableType.FKTBLOCK_DIFF_TABLE:
                    break;
                default:
                    break;
            }

            // Separator between the type-specific entries and the search entry; for
            // FKTBLOCK_DIFF_TABLE it is the first item.
            ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
            cMenu.Items.Add(toolStripSeparator1);

            ToolStripMenuItem mISearch = new ToolStripMenuItem("Search for ...", null,
                new EventHandler((object sender, EventArgs e) => { OpenFindDialog(); }), Keys.Control | Keys.F);
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                mISearch.Text = "Suchen nach ...";
            }

            cMenu.Items.Add(mISearch);

            toolStripSeparator1 = new ToolStripSeparator();
            cMenu.Items.Add(toolStripSeparator1);

            ToolStripMenuItem mICopy = new ToolStripMenuItem("Copy", null,
                new EventHandler((object sender, EventArgs e) => { CopyToClipBoard(); }), Keys.Control | Keys.C);
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                mICopy.Text = "Kopieren";
            }

            cMenu.Items.Add(mICopy);
            // Several Opening handlers are attached to the same menu; each one shows or hides only
            // its own item, based on the current selection count.
            cMenu.Opening += new System.ComponentModel.CancelEventHandler((object sender, CancelEventArgs e) =>
            {
                bool bEnable = _dataGridView.GetCellCount(DataGridViewElementStates.Selected) > 0 ? true : false;
                mICopy.Enabled = bEnable;
                mICopy.Visible = bEnable;
            });

            // The header-copy entries exist only for cycle, LR and function block tables.
            if (_dataGridTableType == TableType.CYCLE_TABLE ||
                _dataGridTableType == TableType.LR_TABLE ||
                _dataGridTableType == TableType.FKTBLOCK_TABLE)
            {
                ToolStripMenuItem mICopyCSV = new ToolStripMenuItem("Copy with header", null,
                    new EventHandler((object sender, EventArgs e) => { CopyToClipBoardWithHeader(); }), Keys.Control | Keys.Shift | Keys.C);
                if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                {
                    mICopyCSV.Text = "Kopieren mit Kopfzeilen";
                }

                cMenu.Items.Add(mICopyCSV);
                cMenu.Opening += new System.ComponentModel.CancelEventHandler((object sender, CancelEventArgs e) =>
                {
                    bool bEnable = _dataGridView.GetCellCount(DataGridViewElementStates.Selected) > 0 ? true : false;
                    mICopyCSV.Enabled = bEnable;
                    mICopyCSV.Visible = bEnable;
                });

                // This entry has no shortcut key; it can only be reached through the menu.
                ToolStripMenuItem mICopyCSVDot = new ToolStripMenuItem("Copy with header and convert '.' to ','",
                    null, new EventHandler((object sender, EventArgs e) => { CopyToClipBoardWithHeaderAndDotConvert(); }));
                if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                {
                    mICopyCSVDot.Text = "Kopieren mit Kopfzeilen und '.' Konvertierung";
                }

                cMenu.Items.Add(mICopyCSVDot);
                cMenu.Opening += new System.ComponentModel.CancelEventHandler((object sender, CancelEventArgs e) =>
                {
                    bool bEnable = _dataGridView.GetCellCount(DataGridViewElementStates.Selected) > 0
                        ? true
                        : false;
                    mICopyCSVDot.Enabled = bEnable;
                    mICopyCSVDot.Visible = bEnable;
                });
            }
            _dataGridView.ContextMenuStrip = cMenu;
        }

        #endregion   //  Konstruktoren

        #region Propertys

        /// <summary>
        /// Set by the caller before rows arrive, so that DataComplete knows when the last row is
        /// in.
        /// </summary>
        public int DataGridLength
        {
            get => this._dataGridLength;
            set => this._dataGridLength = value;
        }

        /// <summary>
        /// Set by the caller before the last row arrives, so the finishing step in DataComplete
        /// finds it.
        /// </summary>
        public GridColorDictionary DataGridColor
        {
            get => this._dataGridColor;
            set => this._dataGridColor = value;
        }

        /// <summary>
        /// Setting the table binds it to the grid, which raises DataBindingComplete and so drives
        /// DataComplete for each added row.
        /// </summary>
        public DataTable Table
        {
            set
            {
                _dataGridView.DataSource = value;
                // Mono's grid takes no columns that are added to the table after binding, so the
                // table is bound again when a row arrives while the grid lacks columns; the column
                // selection flags are sized then (Mono raises no DataComplete per row).
                value.RowChanged += (sender, e) =>
                {
                    // Rebinding happens only when the grid's column count differs from the
                    // table's; otherwise the row event leaves the grid alone.
                    if (_dataGridView.ColumnCount != value.Columns.Count)
                    {
                        _dataGridView.DataSource = null;
                        _dataGridView.DataSource = value;
                        _selectedColumns = new bool[value.Columns.Count];
                    }
                };
            }
        }

        #endregion  //  Propertys

        /// <summary>
        /// BindingComplete=Events für DataGridView
        /// Formatierung für DataGrid2.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DataComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Handles only ItemAdded notifications on a non-empty grid, and formats only the last
            // grid row each time, so rows are expected to be appended one at a time.
            DataGridView dgv = (DataGridView)sender;
            int iRowCount = dgv.RowCount;                       // Anzahl Rows

            if (iRowCount == 0 || e.ListChangedType != ListChangedType.ItemAdded)
            {
                return;
            }

            // The column selection flags follow the grid's columns from the first row on, so a
            // click before the last expected row finds a flag for each column.
            if (_selectedColumns.Length != dgv.ColumnCount)
            {
                _selectedColumns = new bool[dgv.ColumnCount];
            }

            // The newest row; the type-specific formatting below fills its header cell, which is
            // otherwise empty.
            DataGridViewRow curDgvRow = dgv.Rows[iRowCount - 1];
            switch (_dataGridTableType)
            {
                // The header shows column 1's text, and the hidden columns 0 and 1 keep the
                // function block object and its block number. Any exception, such as a null value
                // in column 1, falls back to the 1-based row number as the header.
                case TableType.FKTBLOCK_TABLE:
                    try
                    {
                        // Row(iRowCount - 1) sichtbarer Code = SG;  Code nblock;   ... (invisble vorher FunctionBlock)
                        curDgvRow.HeaderCell.Value = curDgvRow.Cells[1].Value.ToString();
                        dgv.Columns[0].Visible = false; // Code verstecken 
                        dgv.Columns[1].Visible = false; // nblock verstecken
                        curDgvRow.Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        dgv.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
                    }
                    catch
                    {
                        curDgvRow.HeaderCell.Value = iRowCount.ToString();
                    }

                    break;
                // The row header shows the time_stamp value parsed as a long and formatted by
                // TimeBase.Singleton.asTimeStamp. A missing column, a null value or text that is
                // not a whole number ends in the catch, and the header shows the row number
                // instead.
                case TableType.CYCLE_TABLE:
                    try
                    {
                        if (cycleTableTimeStampColindex == -1)
                        {
                            cycleTableTimeStampColindex = curDgvRow.Cells["time_stamp"].ColumnIndex;
                        }
                        long longTimeStamp;
                        if (cycleTableTimeStampColindex == -1)
                        {
                            longTimeStamp = long.Parse(curDgvRow.Cells["time_stamp"].Value.ToString());
                        }
                        else
                        {
                            longTimeStamp = long.Parse(curDgvRow.Cells[cycleTableTimeStampColindex].Value.ToString());
                        }
                        curDgvRow.HeaderCell.Value = TimeBase.Singleton.asTimeStamp(longTimeStamp);     // Workaround: http://msdn.microsoft.com/en-us/library/8b65fxzb%28v=vs.100%29.aspx
                    }
                    catch
                    {
                        curDgvRow.HeaderCell.Value = iRowCount.ToString();
                    }

                    break;
                // Rows are shaded alternately: the 1st, 3rd, 5th… rows get light grey, the others
                // the window colour. Columns from (ColumnCount-1)/2+1 on are hidden. For example,
                // with 7 columns, (7-1)/2+1 = 4, so columns 4–6 are hidden and name column 0 plus
                // value columns 1–3 stay visible. GoToPosition reads its positions from these
                // hidden columns.
                case TableType.LR_TABLE:
                    curDgvRow.HeaderCell.Value = iRowCount.ToString();
                    curDgvRow.Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    if ((iRowCount) % 2 == 1)
                    {
                        dgv.Rows[iRowCount - 1].DefaultCellStyle.BackColor = Color.FromArgb(240, 240, 240);
                    }
                    else
                    {
                        dgv.Rows[iRowCount - 1].DefaultCellStyle.BackColor = SystemColors.Window;
                    }

                    for (int iCell = (dgv.ColumnCount - 1) / 2 + 1; iCell < dgv.ColumnCount; iCell++)
                    {
                        dgv.Columns[iCell].Visible = false; // Offsets verstecken
                    }

                    break;
                // Hides column 0 and left-aligns cells 1 to 5, so this type needs at least six
                // columns; there is no fallback here.
                case TableType.FKTBLOCK_DIFF_TABLE:
                    curDgvRow.HeaderCell.Value = iRowCount.ToString();
                    dgv.Columns[0].Visible = false; // Code verstecken 
                    curDgvRow.Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    curDgvRow.Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    curDgvRow.Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    curDgvRow.Cells[4].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    curDgvRow.Cells[5].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    dgv.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
                    break;
                default:
                    curDgvRow.HeaderCell.Value = iRowCount.ToString();
                    break;
            }

            // Row heights are fixed once the row is formatted.
            curDgvRow.Resizable = DataGridViewTriState.False;

            // The finishing step below runs on each added row once RowCount has reached
            // DataGridLength, not only on the exact last row.
            if (_dataGridLength == 0 || iRowCount < _dataGridLength)
            {
                return;
            }

            // The column selection flags are sized to the real column count here (under Mono when
            // the Table setter binds the table again).
            _selectedColumns = new bool[_dataGridView.ColumnCount];

            // Sorting is switched off for every column, so rows keep the order in which headers
            // and colours were assigned.
            for (int i = dgv.ColumnCount - 1; i >= 0; i--)
            {
                dgv.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // Each column is first sized to fit all its cells; the loop below then keeps that
            // measured width and turns auto-sizing off again.
            for (int i = dgv.ColumnCount - 1; i >= 0; i--)
            {
                dgv.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }

            // Fix for Mono v4.xx
            for (int i = dgv.ColumnCount - 1; i >= 0; i--)
            {
                int ColumnWidth = dgv.Columns[i].Width;
                dgv.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                dgv.Columns[i].Width = ColumnWidth;
            }

            // CU tables hide column headers and freeze the first column and the first three rows,
            // so these stay visible while scrolling; this needs at least three rows.
            if (_dataGridTableType == TableType.CU_TABLE)
            {
                dgv.ColumnHeadersVisible = false; //Column-Header verstecken
                dgv.Columns[0].Frozen = true;
                dgv.Rows[0].Frozen = true;      //erste 3 Rows fixieren
                dgv.Rows[1].Frozen = true;
                dgv.Rows[2].Frozen = true;
            }
            else if (_dataGridTableType == TableType.CYCLE_TABLE)
            {
                // Widens the row headers to fit the timestamp texts written for cycle tables.
                dgv.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
            }

            // Dictionary keys are source row numbers from 0 to the largest key. Each key present
            // is mapped to the next grid row through iMask, so gaps in the keys are closed up. For
            // example, keys 0, 2 and 5 colour grid rows 0, 1 and 2. The fore colour is set only
            // where ForeColorUsed is true, and mapping stops once iMask runs past the grid's rows.
            if (_dataGridColor != null)
            {
                int iMax = _dataGridColor.Keys.Max();
                int iMask = 0;
                for (int iRow = 0; iRow <= iMax; iRow++)
                {
                    if (_dataGridColor.ContainsRow(iRow) && iMask < dgv.RowCount)
                    {
                        for (int iCell = 0; iCell < dgv.ColumnCount; iCell++)
                        {
                            if (_dataGridColor[iRow].ContainsKey(iCell))
                            {
                                dgv.Rows[iMask].Cells[iCell].Style.BackColor = _dataGridColor[iRow][iCell].BackColor;
                                if (_dataGridColor[iRow][iCell].ForeColorUsed)
                                {
                                    dgv.Rows[iMask].Cells[iCell].Style.ForeColor = _dataGridColor[iRow][iCell].ForeColor;
                                }
                            }
                        }

                        iMask++;
                    }
                }
            }
            // Sichtbarkeit der Spalten anpassen
            if (_dataGridTableType == TableType.FKTBLOCK_TABLE)
            {
                // From column 3 on, a visible column is hidden when every cell in it has empty
                // text; columns 0 to 2 are never hidden here.
                for (int i = 3; i < dgv.ColumnCount; i++)
                {
                    if (dgv.Columns[i].Visible)
                    {
                        bool bVisible = false;
                        for (int j = 0; j < dgv.RowCount; j++)
                        {
                            if (dgv.Rows[j].Cells[i].Value.ToString() != "")
                            {
                                bVisible = true;
                            }
                        }

                        if (bVisible == false)
                        {
                            dgv.Columns[i].Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Datagrid: FunctionBlock auswählen und Anzeigen
        /// </summary>
        void GoToFunktionBlock()
        {
            // Without a selection there is nothing to jump to; otherwise the row of the first
            // selected cell is used.
            if (_dataGridView.GetCellCount(DataGridViewElementStates.Selected) == 0)
            {
                return;
            }

            // Bereich entspricht nblock (=Index im EGPooldef==Mege)
            IPOFunctionBlock tFunctionBlockRef = (IPOFunctionBlock)_dataGridView.Rows[_dataGridView.SelectedCells[0].RowIndex].Cells[0].Value;
            // Column 0 of a function block row holds the function block object itself (hidden in
            // DataComplete); a null value raises no jump.
            if (tFunctionBlockRef != null)
            {
                OnJumpToTreeNode.Invoke(this, new EventArgIndexTreeNode(tFunctionBlockRef.mTreeNode));
            }
        }

        /// <summary>
        /// Datagrid suche nach Hexadezimalen Werten, gehe zur Hexansicht in Reiter 1, 2, 3
        /// </summary>
        void GoToPosition()
        {
            // Works from the first selected cell's row and column; selecting the name column 0
            // jumps nowhere.
            if (_dataGridView.GetCellCount(DataGridViewElementStates.Selected) == 0)
            {
                return;
            }

            int column = _dataGridView.SelectedCells[0].ColumnIndex;
            if (column == 0)
            {
                return;
            }

            int row = _dataGridView.SelectedCells[0].RowIndex;

            // Value column c maps to hidden offset column c + PreCol - 1. For example, with 7
            // cells, PreCol = (7+1)/2 = 4, so selected column 2 reads cell 5. This matches the
            // columns hidden in DataComplete's LR branch.
            int PreCol = (_dataGridView.Rows[row].Cells.Count + 1) / 2;
            string sSGName = (string)_dataGridView.Rows[row].Cells[0].Value;
            int iPos = (int)_dataGridView.Rows[row].Cells[column + PreCol - 1].Value;   //Position ist nblock
            // Only positive positions are sent; 0 or less means no place to jump to.
            if (iPos > 0)
            {
                OnJumpToText.Invoke(this, new EventArgPosLength(iPos, sSGName.Length));
            }
        }

        /// <summary>
        /// Datagrid Copy   -
        /// </summary>
        void CopyToClipBoard()
        {
            // Returns without touching the clipboard when nothing is selected.
            if (_dataGridView.GetCellCount(DataGridViewElementStates.Selected) == 0)
            {
                return;
            }

            // The copy mode is set on every call because the header variants change it to include
            // headers.
            _dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.Cursor = Cursors.WaitCursor;
            // GetClipboardContent gives null when there is nothing to copy; in that case the
            // clipboard keeps its old content.
            DataObject CopyData = _dataGridView.GetClipboardContent();
            if (CopyData != null)
            {
                Clipboard.SetDataObject(CopyData);
            }

            this.Cursor = Cursors.Default;
        }
    
        /// <summary>
        /// Datagrid Copy with header 
        /// </summary>
        void CopyToClipBoardWithHeader()
        {
            if (_dataGridView.GetCellCount(DataGridViewElementStates.Selected) == 0)
            {
                return;
            }

            // Same as CopyToClipBoard except that column header text is always included in the
            // copied data.
            _dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.Cursor = Cursors.WaitCursor;
            DataObject CopyData = _dataGridView.GetClipboardContent();
            if (CopyData != null)
            {
                Clipboard.SetDataObject(CopyData);
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Handler für Button Copy with CSV &amp; Convert Dot to Comma
        /// 
        /// </summary>
        void CopyToClipBoardWithHeaderAndDotConvert()
        {
            if (_dataGridView.GetCellCount(DataGridViewElementStates.Selected) == 0)
            {
                return;
            }

            _dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.Cursor = Cursors.WaitCursor;
            DataObject CopyData = _dataGridView.GetClipboardContent();
            if (CopyData != null)
            {
                Clipboard.SetDataObject(CopyData);
                // The text format is read back with every '.' turned into ',' and stored as plain
                // text, so the clipboard then holds only text; for example "1.5" becomes "1,5",
                // including dots in header names.
                Clipboard.SetText(Clipboard.GetText().Replace('.', ','));
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Datagrid suche nach ColumName, markiere Columne
        /// </summary>
        void FindColumn()
        {
            // The user's text is used as a case-insensitive regular expression. An invalid pattern
            // finds no column and leaves the selection as it was.
            FindDialog f = new FindDialog(new Point(this.Location.X + (this.Width / 2), this.Location.Y + (this.Height / 2))) { FindInText = true };
            // The find dialog is centred on this form: its location plus half its width and
            // height.
            if (f.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Empty text selects nothing and keeps the current selection.
            if (f.TextBox == "")
            {
                return;
            }
            try
            {
                // Builds the pattern once only to test it; a new Regex is built again for each
                // column and row below.
                new Regex(f.TextBox, RegexOptions.IgnoreCase);
            }
            catch (ArgumentException)
            {
                return;
            }

            ClearAllSelections();
            for (int i = 0; i < _dataGridView.ColumnCount; i++)
            {
                RegexOptions options = RegexOptions.IgnoreCase;
                Regex r = new Regex(f.TextBox, options);

                // A match anywhere in the header text selects every row of that column; other
                // columns stay cleared.
                if (r.Match(_dataGridView.Columns[i].HeaderText, 0).Success)
                {
                    for (int j = 0; j < _dataGridView.RowCount; j++)
                    {
                        _dataGridView.Rows[j].Cells[i].Selected = true;
                    }
                }
            }

            // In LR tables, rows whose first-cell text matches are also selected across all
            // columns.
            if (_dataGridTableType == TableType.LR_TABLE)
            {
                for (int i = 0; i < _dataGridView.RowCount; i++)
                {
                    RegexOptions options = RegexOptions.IgnoreCase;
                    Regex r = new Regex(f.TextBox, options);

                    if (r.Match(_dataGridView.Rows[i].Cells[0].Value.ToString(), 0).Success)
                    {
                        for (int j = 0; j < _dataGridView.ColumnCount; j++)
                        {
                            _dataGridView.Rows[i].Cells[j].Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Datagrid Reihenfolge der Columnen ändern.
        /// </summary>
        void SelectColumns()
        {
            List<string> selectedItems = new List<string>();

            // GridProfilDialog fills selectedItems with column names in the wanted display order;
            // cancelling leaves the columns unchanged.
            GridProfilDialog dlg = new GridProfilDialog(_dataGridView.Columns, ref selectedItems, _dataGridTableType);
            if (DialogResult.OK == dlg.ShowDialog())
            {
                // Every column is hidden first, so only the chosen columns end up visible.
                for (int i = 0; i < _dataGridView.ColumnCount; i++)
                {
                    _dataGridView.Columns[i].Visible = false;
                }

                for (int i = 0; i < selectedItems.Count; i++)
                {
                    // Names the grid does not have are skipped. Each remaining column gets its
                    // list position as DisplayIndex, since users may reorder columns.
                    if (_dataGridView.Columns.Contains(selectedItems[i]))
                    {
                        _dataGridView.Columns[selectedItems[i]].Visible = true;
                        _dataGridView.Columns[selectedItems[i]].DisplayIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Datagrid Shortcut
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void KeyDownEvent(object sender, KeyEventArgs e)
        {
            // Ctrl+F here runs FindColumn (header and LR row search), while the menu's Ctrl+F
            // entry opens the cell search; Ctrl+C copies with or without headers depending on
            // Shift.
            if (e.Control && e.KeyCode == Keys.F)
            {
                FindColumn();
            }
            else if (e.Control && !e.Shift && e.KeyCode == Keys.C)
            {
                CopyToClipBoard();
            }
            else if (e.Control && e.Shift && e.KeyCode == Keys.C)
            {
                CopyToClipBoardWithHeader();
            }

            // KeyData equal to ControlKey|Control means Ctrl pressed alone; the same holds for
            // Shift. This chain runs after the shortcut chain above, independently of it.
            if (e.KeyData == (Keys.ControlKey | Keys.Control))
            {
                _bCtrl = true;
            }
            else
            if (e.KeyData == (Keys.Shift | Keys.ShiftKey))
            {
                _bShift = true;
            }
            else
            if (e.KeyCode == Keys.F3)
            {
                // F3 repeats the owner's last search and does nothing while no search string is
                // stored.
                if (_main.mFindString == "")
                {
                    return;
                }

                FindNext();
            }
        }

        /// <summary>
        /// Datagrid Shortcut
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void KeyUpEvent(object sender, KeyEventArgs e)
        {
            // On release, KeyData is the bare key without its modifier flag, so only releasing
            // Ctrl or Shift alone clears the flag.
            if (e.KeyData == Keys.ControlKey)
            {
                _bCtrl = false;
            }
            else if (e.KeyData == Keys.ShiftKey)
            {
                _bShift = false;
            }
        }

        /// <summary>
        /// Datagrid Event ColumnHeaderClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ColumnHeaderClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only left clicks change the selection.
            int col = e.ColumnIndex;
            if (e.Button == MouseButtons.Left)
            {
                if (_bCtrl)
                {
                    // Ctrl toggles the clicked column. Selecting it makes it the anchor;
                    // deselecting it clears the anchor.
                    if (_selectedColumns[col])
                    {
                        SelectColumn(col, false);
                        _lastSelectedColumn = -1;
                    }
                    else
                    {
                        SelectColumn(col, true);
                        _lastSelectedColumn = col;
                    }
                }
                else if (_bShift && _lastSelectedColumn != -1)
                {
                    // Shift selects the inclusive range between the anchor and the clicked column
                    // in either direction, then moves the anchor. For example, anchor 2 and a
                    // click on 5 select columns 2 to 5.
                    ClearAllSelections();
                    if (col < _lastSelectedColumn)
                    {
                        for (int i = col; i <= _lastSelectedColumn; i++)
                        {
                            SelectColumn(i, true);
                        }
                    }
                    else
                    {
                        for (int i = _lastSelectedColumn; i <= col; i++)
                        {
                            SelectColumn(i, true);
                        }
                    }

                    _lastSelectedColumn = col;
                }
                else
                {
                    // A plain click selects only the clicked column. Clicking the anchor column
                    // again leaves nothing selected, so a second click deselects it.
                    ClearAllSelections();
                    if (_lastSelectedColumn != col)
                    {
                        _lastSelectedColumn = col;
                        SelectColumn(col, true);
                    }
                }

                // Once no column flag is set, the anchor is dropped, so the next Shift click acts
                // like a plain click.
                if (NoColumnSelected())
                {
                    _lastSelectedColumn = -1;
                }
            }
        }

        /// <summary>
        /// Datagrid Event ClearAllSelections
        /// </summary>
        void ClearAllSelections()
        {
            // Only the first ColumnCount flags are reset. The array must be at least that long,
            // which holds once DataComplete or the Table setter has resized it.
            for (int i = 0; i < _dataGridView.ColumnCount; i++)
            {
                _selectedColumns[i] = false;
            }

            _dataGridView.ClearSelection();
        }
        
        /// <summary>
        /// Datagrid Event SelectColumn
        /// </summary>
        /// <param name="column"></param>
        /// <param name="select"></param>
        void SelectColumn(int column, bool select)
        {
            // Sets the flag and every row's cell in that column; other columns are left as they
            // are.
            _selectedColumns[column] = select;
            for (int i = 0; i < _dataGridView.RowCount; i++)
            {
                _dataGridView.Rows[i].Cells[column].Selected = select;
            }
        }

        /// <summary>
        /// Datagrid NoColumnSelected
        /// </summary>
        /// <returns></returns>
        bool NoColumnSelected()
        {
            // Checks only the first ColumnCount flags.
            for (int i = 0; i < _dataGridView.ColumnCount; i++)
            {
                if (_selectedColumns[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Datagrid Event CellSelected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CellSelected(object sender, DataGridViewCellEventArgs e)
        {
            // Keeps the column flags in step with cell clicks. A plain cell click clears all
            // flags, while a Ctrl cell click keeps them for adding to the selection.
            DataGridView dgv = (DataGridView)sender;
            if (e.RowIndex != -1)
            {
                if (!_bCtrl)
                {
                    for (int iCell = 0; iCell < dgv.ColumnCount; iCell++)
                    {
                        _selectedColumns[iCell] = false;
                    }
                }
                return;
            }

            // A click on the top-left corner cell (row and column -1) marks every column as
            // selected; a column header click (row -1, column ≥ 0) changes nothing here.
            if (e.RowIndex == -1 && e.ColumnIndex == -1)
            {
                for (int iCell = 0; iCell < dgv.ColumnCount; iCell++)
                {
                    _selectedColumns[iCell] = true;
                }
            }
        }

        /// <summary>
        /// Event Close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnClose(object sender, FormClosedEventArgs e)
        {
            // Tells the owner this window closed.
            _main.ChildWindowIsClosed(this);
        }

        /// <summary>
        /// Datagrid Suchen
        /// </summary>
        void OpenFindDialog()
        {
            FindDialog f = new FindDialog(new Point(this.Location.X + (this.Width / 2), this.Location.Y + (this.Height / 2)));
            // The current cell's text is preloaded as the search string and added to history
            // before the dialog opens, when there is a current cell; its value must be non-null.
            if (_dataGridView.CurrentCell != null && !string.IsNullOrEmpty(_dataGridView.Rows[_dataGridView.CurrentCell.RowIndex]
                    .Cells[_dataGridView.CurrentCell.ColumnIndex].Value.ToString()))
            {
                _main.mFindString = _dataGridView.Rows[_dataGridView.CurrentCell.RowIndex]
                    .Cells[_dataGridView.CurrentCell.ColumnIndex].Value.ToString();
                _main.AddFindStringToHistory();
            }

            // The dialog is filled from the owner's stored search settings and history.
            f.TextBox = _main.mFindString;
            f.FindSensitiv = _main.CaseSensitive;
            f.FindWord = _main.mFindWord;
            f.FindUpwards = _main.mFindUpwards;
            f.FindRegularExpressions = _main.mFindRegularExpression;
            f.FindHistory = _main.mFindHistory.ToArray();
            f.FindInText = true;
            if (f.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // On OK, the dialog's choices are written back to the owner and the string is added to
            // the history before searching.
            _main.mFindString = f.TextBox;
            _main.CaseSensitive = f.FindSensitiv;
            _main.mFindWord = f.FindWord;
            _main.mFindUpwards = f.FindUpwards;
            _main.mFindRegularExpression = f.FindRegularExpressions;
            _main.AddFindStringToHistory();

            // An empty search string stops here without moving the selection.
            if (_main.mFindString == "")
            {
                return;
            }

            FindNext();
        }

        /// <summary>
        /// Datagrid Find
        /// </summary>
        void FindNext()
        {
            // The search starts next to the current cell in the chosen direction. It then checks
            // headers from the next column, then headers from the far end, and finally wraps
            // around to the start or end of the cells. Without a current cell (an empty table)
            // there is nothing to search.
            if (_dataGridView.CurrentCell == null)
            {
                return;
            }
            // Downwards from cell (r, c), the search scans cells from (r, c+1) to the end, then
            // headers from c+1, then headers from 0, and finally cells from (0, 0). If the current
            // cell is in the last column, c+1 is past the end, so the rest of row r is skipped and
            // the search goes on from the next row.
            int iFound;
            int iRow = _dataGridView.CurrentCell.RowIndex;
            int iCell = _dataGridView.CurrentCell.ColumnIndex;
            _dataGridView.ClearSelection();

            if (_main.mFindUpwards)
            {
                // Upwards, c-1 may be -1. Row r is then skipped, and headers are searched only
                // from the last column.
                iCell--;
                iFound = FindUpwards(iRow, iCell);
                if (iFound == -1)
                {
                    iFound = FindInHeaderUpwards(iCell);
                    if (iFound == -1)
                    {
                        iFound = FindInHeaderUpwards(_dataGridView.ColumnCount - 1);
                    }
                }
                // The result of the final wrap-around search is not used; if nothing matches, the
                // selection stays cleared.
                if (iFound == -1)
                {
                    FindUpwards(_dataGridView.RowCount - 1, _dataGridView.ColumnCount - 1);
                }
            }
            else
            {
                iCell++;
                iFound = FindDownwards(iRow, iCell);
                if (iFound == -1)
                {
                    iFound = FindInHeaderDownwards(iCell);
                    if (iFound == -1)
                    {
                        iFound = FindInHeaderDownwards(0);
                    }
                }
                if (iFound == -1)
                {
                    FindDownwards(0, 0);
                }
            }
        }

        /// <summary>
        /// Scans header texts from startColumn down to 0, skipping empty ones. It returns the match
        /// position within the header text (not the column), or -1.
        /// </summary>
        int FindInHeaderUpwards(int startColumn)
        {
            int iFound = -1;
            int iStart = 0;

            for (int j = startColumn; j >= 0; j--)
            {
                string sSource = _dataGridView.Columns[j].HeaderText;
                if (sSource.Length > 0)
                {
                    iFound = HelperClass.IndexOfString(sSource, _main.mFindString, 0,
                        _main.mFindCaseSensitiv, _main.mFindWord, false, _main.mFindRegularExpression);
                    if (iFound != -1)
                    {
                        iStart = j;
                        break;
                    }
                }
            }
            if (iFound != -1)
            {
                // A hit makes row 0 of that column current and selects the whole column, which
                // needs at least one row.
                _dataGridView.CurrentCell = _dataGridView[iStart, 0];
                for (int i = 0; i < _dataGridView.RowCount; i++)
                {
                    _dataGridView[iStart, i].Selected = true;
                }
            }

            return iFound;
        }

        /// <summary>
        /// Mirrors FindInHeaderUpwards, scanning from startColumn to the last column.
        /// </summary>
        int FindInHeaderDownwards(int startColumn)
        {
            int iFound = -1;
            int iStart = 0;

            for (int j = startColumn; j < _dataGridView.Columns.Count; j++)
            {
                string sSource = _dataGridView.Columns[j].HeaderText;
                if (sSource.Length > 0)
                {
                    iFound = HelperClass.IndexOfString(sSource, _main.mFindString, 0,
                        _main.mFindCaseSensitiv, _main.mFindWord, false, _main.mFindRegularExpression);
                    if (iFound != -1)
                    {
                        iStart = j;
                        break;
                    }
                }
            }

            if (iFound != -1)
            {
                _dataGridView.CurrentCell = _dataGridView[iStart, 0];
                for (int i = 0; i < _dataGridView.RowCount; i++)
                {
                    _dataGridView[iStart, i].Selected = true;
                }
            }

            return iFound;
        }

        /// <summary>
        /// Scans rows upwards. Only the first row starts at startColumn; later rows start at the
        /// last column. The breaks leave i and j on the hit.
        /// </summary>
        int FindUpwards(int startRow, int startColumn)
        {
            int j = startColumn;
            int iFound = -1;
            int i;


            for (i = startRow; i >= 0; i--)
            {
                for (j = startColumn; j >= 0; j--)
                {
                    string sSource = _dataGridView.Rows[i].Cells[j].Value.ToString();
                    if (sSource.Length > 0)
                    {
                        iFound = HelperClass.IndexOfString(sSource, _main.mFindString, 0, _main.mFindCaseSensitiv,
                            _main.mFindWord, false, _main.mFindRegularExpression);
                        if (iFound != -1)
                        {
                            break;
                        }
                    }
                }

                startColumn = _dataGridView.ColumnCount - 1;
                if (iFound != -1)
                {
                    break;
                }
            }

            if (iFound != -1)
            {
                _dataGridView.Rows[i].Cells[j].Selected = true;
                // The hit is both selected and made current, so the next FindNext continues from
                // it.
                _dataGridView.CurrentCell = _dataGridView[j, i];
            }

            // Returns the match position within the cell text, or -1 when no cell matches.
            return iFound;
        }

        /// <summary>
        /// Scans rows downwards. Only the first row starts at startColumn; later rows start at
        /// column 0, and the breaks leave i and j on the hit.
        /// </summary>
        int FindDownwards(int startRow, int startColumn)
        {
            int j = startColumn;

            int iFound = -1;
            int i;

            for (i = startRow; i < _dataGridView.RowCount; i++)
            {
                for (j = startColumn; j < _dataGridView.ColumnCount; j++)
                {
                    string sSource = _dataGridView.Rows[i].Cells[j].Value.ToString();
                    if (sSource.Length > 0)
                    {
                        iFound = HelperClass.IndexOfString(sSource, _main.mFindString, 0, _main.mFindCaseSensitiv,
                            _main.mFindWord, false, _main.mFindRegularExpression);
                        if (iFound != -1)
                        {
                            break;
                        }
                    }
                }
                if (iFound != -1)
                {
                    break;
                }

                startColumn = 0;
            }
            if (iFound != -1)
            {
                _dataGridView.Rows[i].Cells[j].Selected = true;
                _dataGridView.CurrentCell = _dataGridView[j, i];
            }

            return iFound;
        }

        /// <summary>
        /// Disposes designer components when they exist, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a read-only grid without user row adding or deleting, allows column reordering,
        /// and wires the five grid event handlers and the form's close handler used above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataGridDialog));
            DataGridViewCellStyle columnHeadersStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsStyle = new DataGridViewCellStyle();
            this._dataGridView = new DataGridView();
            ((ISupportInitialize)(this._dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // _dataGridView
            // 
            resources.ApplyResources(this._dataGridView, "_dataGridView");
            this._dataGridView.AllowUserToAddRows = false;
            this._dataGridView.AllowUserToDeleteRows = false;
            this._dataGridView.AllowUserToOrderColumns = true;
            this._dataGridView.BorderStyle = BorderStyle.None;
            this._dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this._dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            columnHeadersStyle.BackColor = SystemColors.Control;
            columnHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            columnHeadersStyle.ForeColor = SystemColors.WindowText;
            columnHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersStyle.WrapMode = DataGridViewTriState.False;
            this._dataGridView.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            this._dataGridView.Name = "_dataGridView";
            this._dataGridView.ReadOnly = true;
            rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            rowHeadersStyle.BackColor = SystemColors.Control;
            rowHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeadersStyle.ForeColor = SystemColors.WindowText;
            rowHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeadersStyle.WrapMode = DataGridViewTriState.False;
            this._dataGridView.RowHeadersDefaultCellStyle = rowHeadersStyle;
            this._dataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            rowsStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this._dataGridView.RowsDefaultCellStyle = rowsStyle;
            this._dataGridView.ShowCellErrors = false;
            this._dataGridView.ShowEditingIcon = false;
            this._dataGridView.ShowRowErrors = false;
            this._dataGridView.CellClick += new DataGridViewCellEventHandler(this.CellSelected);
            this._dataGridView.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.ColumnHeaderClick);
            this._dataGridView.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.DataComplete);
            this._dataGridView.KeyDown += new KeyEventHandler(this.KeyDownEvent);
            this._dataGridView.KeyUp += new KeyEventHandler(this.KeyUpEvent);
            // 
            // DataGridDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._dataGridView);
            this.Name = "DataGridDialog";
            this.FormClosed += new FormClosedEventHandler(this.OnClose);
            ((ISupportInitialize)(this._dataGridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
