/*
 * Lets the user choose which grid columns are shown and in what order, and save or load that
 * choice as a profile file. Two checkbox trees hold the columns. The source tree
 * (_columnsTreeViewPreSet) is filled from the grid, from the unchanged grid columns, or from a
 * loaded profile. The working tree (_columnsTreeViewSet) is edited by dragging, replaced wholesale
 * by the copy button, and saved by the store button. Committing clears the caller's header list
 * and refills it with the checked working-tree entries, top to bottom.
 */
using System;
using NativeMethods = Diagdata.Diagdata.NativeMethods;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Diagdata.Model;

namespace Diagdata.Dialoge
{
    public class GridProfilDialog : Form
    {
        /// <summary>
        /// Columns whose header text begins with "OBJ" are left out of both trees. The source tree
        /// lists columns in collection order, with current visibility as the check state. The
        /// working tree lists them in on-screen display order.
        /// </summary>
        public GridProfilDialog(DataGridViewColumnCollection columns, ref List<string> orderedHeaderList, DataGridDialog.TableType tableType)
        {
            int[] indexList = new int[columns.Count];

            _orderedHeaderList = orderedHeaderList;
            _gridColumns = columns;
            // Each table type gets its own double-dotted extension, so the open and save dialogs
            // only offer profiles of the matching table; unknown types accept any file.
            switch (tableType)
            {
                case DataGridDialog.TableType.CYCLE_TABLE:
                    _fileFilter = "Profile|*.cycle.grid.profile";
                    break;
                case DataGridDialog.TableType.FKTBLOCK_TABLE:
                    _fileFilter = "Profile|*.fblock.grid.profile";
                    break;
                case DataGridDialog.TableType.CU_TABLE:
                    _fileFilter = "Profile|*.cu.grid.profile";
                    break;
                case DataGridDialog.TableType.LR_TABLE:
                    _fileFilter = "Profile|*.lr.grid.profile";
                    break;
                default:
                    _fileFilter = "Profile|*.*";
                    break;
            }
            InitializeComponent();
            _labelProfileText.Text = FileReader.GetTranslatedString("GridProfilText1");

            // Inverts DisplayIndex into a map from screen position to column index. Example:
            // DisplayIndex 2, 0, 1 for columns 0, 1, 2 gives indexList {1, 2, 0}, so the working
            // tree shows column 1, then 2, then 0.
            for (int i = 0; i < columns.Count; i++)
            {
                indexList[columns[i].DisplayIndex] = i;
            }
            for (int i = 0; i < columns.Count; i++)
            {

                if (columns[i].HeaderText.IndexOf("OBJ") != 0)
                {
                    FilterTreeNode node1 = new FilterTreeNode(columns[i].HeaderText, columns[i].Visible);
                    _columnsTreeViewPreSet.Nodes.Add(node1);
                }
            }
            for (int i = 0; i < columns.Count; i++)
            {
                if (columns[indexList[i]].HeaderText.IndexOf("OBJ") != 0)
                {
                    FilterTreeNode node1 = new FilterTreeNode(columns[indexList[i]].HeaderText, columns[indexList[i]].Visible);
                    _columnsTreeViewSet.Nodes.Add(node1);
                }
            }
        }

        /// <summary>
        /// Copies the parent's top-left corner rather than centering; the Manual start position is
        /// needed or Location is ignored when the form is shown.
        /// </summary>
        public void CenterForm(Form parent)
        {
            StartPosition = FormStartPosition.Manual;
            Location = parent.Location;
        }

        /// <summary>
        /// Only left-button drags start a move; the node itself is the drag payload, which DragDrop
        /// reads back as a FilterTreeNode.
        /// </summary>
        private void columnTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                DoDragDrop(e.Item, DragDropEffects.Move);
            }
        }

        private void columnTree_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.AllowedEffect;
        }

        /// <summary>
        /// Highlights the node under the pointer as the drop target and sends scroll messages so
        /// entries outside the visible area can be reached; within 20 pixels of the bottom edge it
        /// scrolls one line down.
        /// </summary>
        private void columnTree_DragOver(object sender, DragEventArgs e)
        {
            TreeView tView = (TreeView)sender;
            Point clientPoint = tView.PointToClient(new Point(e.X, e.Y));

            tView.SelectedNode = tView.GetNodeAt(clientPoint.X, clientPoint.Y);
            if (clientPoint.Y + 20 > tView.Height)
            {
                NativeMethods.SendMessage(tView.Handle, NativeMethods.WM_VSCROLL, (IntPtr)NativeMethods.SB_LINEDOWN, IntPtr.Zero);
            }
            else
            {
                if (clientPoint.Y < tView.TabIndex + 20)
                {
                    NativeMethods.SendMessage(tView.Handle, NativeMethods.WM_VSCROLL, (IntPtr)NativeMethods.SB_LINEUP, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Serves both trees, so a node can be reordered in place or moved across; dropping a node
        /// on itself or on one of its descendants does nothing.
        /// </summary>
        private void columnTree_DragDrop(object sender, DragEventArgs e)
        {
            TreeView tView = (TreeView)sender;
            Point clientPoint = tView.PointToClient(new Point(e.X, e.Y));
            FilterTreeNode targetNode = (FilterTreeNode)tView.GetNodeAt(clientPoint);
            FilterTreeNode draggedNode = (FilterTreeNode)e.Data.GetData(typeof(FilterTreeNode));

            // Übergabe des Objektes in TreeNodeCollection von tView 
            if (!draggedNode.Equals(targetNode))
            {
                if (!ContainsNode(draggedNode, targetNode))
                {
                    if (e.Effect == DragDropEffects.Move)
                    {
                        // Removes an entry with the same header text from the target tree first,
                        // so a column dragged in from the other tree replaces its old entry
                        // instead of appearing twice.
                        for (int i = 0; i < tView.Nodes.Count; i++)
                        {
                            if (tView.Nodes[i].Text == draggedNode.Text)
                            {
                                tView.Nodes[i].Remove();
                                break;
                            }
                        }

                        // A checked clone goes into the tree, so every dropped column ends up
                        // shown; with no node under the pointer it is appended at the end.
                        draggedNode.Remove();
                        FilterTreeNode fnode = (FilterTreeNode)draggedNode.Clone();
                        fnode.Checked = true;
                        if (targetNode != null)
                        {
                            tView.Nodes.Insert(targetNode.Index, fnode);
                        }
                        else
                        {
                            tView.Nodes.Add(fnode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when node1 is an ancestor of node2, found by walking node2's parents recursively; a
        /// null node2 or reaching a root gives false.
        /// </summary>
        private bool ContainsNode(FilterTreeNode node1, FilterTreeNode node2)
        {
            FilterTreeNode node = null;
            if (node2 == null)
            {
                return false;
            }
            if (node2.Parent == null)
            {
                return false;
            }

            node = (FilterTreeNode)node2.Parent;
            if (node.Equals(node1))
            {
                return true;
            }
            return ContainsNode(node1, node);
        }

        /// <summary>
        /// Unchecked entries drop out of the caller's list entirely, so an empty or all-unchecked
        /// working tree leaves it empty.
        /// </summary>
        private void OnBtnClick_CommitColumns(object sender, EventArgs e)
        {
            _orderedHeaderList.Clear();
            for (int i = 0; i < _columnsTreeViewSet.Nodes.Count; i++)
            {
                if (_columnsTreeViewSet.Nodes[i].Checked)
                {
                    _orderedHeaderList.Add(_columnsTreeViewSet.Nodes[i].Text);
                }
            }
        }

        /// <summary>
        /// Every column is checked here, ignoring current visibility and display order; the working
        /// tree changes only when the copy button is used.
        /// </summary>
        private void OnBtnClick_Original(object sender, EventArgs e)
        {
            _columnsTreeViewPreSet.Nodes.Clear();

            for (int i = 0; i < _gridColumns.Count; i++)
            {
                if (_gridColumns[i].HeaderText.IndexOf("OBJ") != 0)
                {
                    FilterTreeNode node1 = new FilterTreeNode(_gridColumns[i].HeaderText, true);
                    _columnsTreeViewPreSet.Nodes.Add(node1);
                }
            }
            _labelProfileText.Text = FileReader.GetTranslatedString("GridProfilText2");
        }

        private void OnBtnClick_Close(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Cancelling the file dialog leaves the source tree as it was; on OK the source tree takes
        /// the profile's entries in file order.
        /// </summary>
        private void OnBtnClick_OpenProfile(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();

            openDialog.AddExtension = true;
            openDialog.Filter = _fileFilter;

            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                _columnsTreeViewPreSet.Nodes.Clear();

                XMLFilemanager fm = new XMLFilemanager();
                fm.LoadProfileFromFile(openDialog.FileName);
                foreach (GridColumnProfileEntry item in fm.ProfileList)
                {
                    FilterTreeNode node1 = new FilterTreeNode(item.ColumnName, item.Visible);
                    _columnsTreeViewPreSet.Nodes.Add(node1);
                }
                _labelProfileText.Text = FileReader.GetTranslatedString("GridProfilText3") + " (" + Path.GetFileName(openDialog.FileName) + ")";
            }
        }

        /// <summary>
        /// Saves the working tree, so the stored profile matches what committing would apply.
        /// </summary>
        private void OnBtnClick_StoreProfile(object sender, EventArgs e)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();

            saveDialog.AddExtension = true;
            // a plain name gets the filter's whole extension (Mono's dialog adds only ".profile" without it)
            saveDialog.SupportMultiDottedExtensions = true;
            saveDialog.Filter = _fileFilter;

            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                XMLFilemanager fm = new XMLFilemanager();
                fm.SaveProfileToFile(_columnsTreeViewSet, saveDialog.FileName);
            }
        }

        /// <summary>
        /// New nodes are created instead of moving the source nodes, so the source tree keeps its
        /// entries and later edits in one tree do not touch the other.
        /// </summary>
        private void OnBtnClick_CopyProfile(object sender, EventArgs e)
        {
            _columnsTreeViewSet.Nodes.Clear();

            for (int i = 0; i < _columnsTreeViewPreSet.Nodes.Count; i++)
            {
                FilterTreeNode node = (FilterTreeNode)_columnsTreeViewPreSet.Nodes[i];
                FilterTreeNode node1 = new FilterTreeNode(node.Text, node.Checked);
                _columnsTreeViewSet.Nodes.Add(node1);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        private readonly List<string> _orderedHeaderList;
        private readonly DataGridViewColumnCollection _gridColumns;
        private readonly string _fileFilter;
        private IContainer components;
        private HiddenCbTreeView.MixedCheckBoxesTreeView _columnsTreeViewSet;
        private Button _buttonAbort;
        private Button _buttonChange;
        private HiddenCbTreeView.MixedCheckBoxesTreeView _columnsTreeViewPreSet;
        private GroupBox groupBox1;
        private Button _buttonFromFile;
        private Button _buttonFromOriginal;
        private Label label1;
        private GroupBox groupBox2;
        private Button _buttonMoveAll;
        private Label label2;
        private Label label3;
        private Button _buttonStoreProfile;
        private Label _labelProfileText;

        /// <summary>
        /// Both trees use the same four drag handlers, which lets nodes move between them; the
        /// change button is the accept button with an OK result.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GridProfilDialog));
            this._buttonAbort = new Button();
            this._buttonChange = new Button();
            this.groupBox1 = new GroupBox();
            this._buttonFromFile = new Button();
            this._buttonFromOriginal = new Button();
            this.label1 = new Label();
            this._labelProfileText = new Label();
            this._columnsTreeViewPreSet = new HiddenCbTreeView.MixedCheckBoxesTreeView();
            this.groupBox2 = new GroupBox();
            this._buttonStoreProfile = new Button();
            this._columnsTreeViewSet = new HiddenCbTreeView.MixedCheckBoxesTreeView();
            this.label3 = new Label();
            this._buttonMoveAll = new Button();
            this.label2 = new Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonAbort
            // 
            resources.ApplyResources(this._buttonAbort, "_buttonAbort");
            this._buttonAbort.DialogResult = DialogResult.Cancel;
            this._buttonAbort.Name = "_buttonAbort";
            this._buttonAbort.UseVisualStyleBackColor = true;
            this._buttonAbort.Click += new EventHandler(OnBtnClick_Close);
            // 
            // _buttonChange
            // 
            resources.ApplyResources(this._buttonChange, "_buttonChange");
            this._buttonChange.DialogResult = DialogResult.OK;
            this._buttonChange.Name = "_buttonChange";
            this._buttonChange.UseVisualStyleBackColor = true;
            this._buttonChange.Click += new EventHandler(OnBtnClick_CommitColumns);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._buttonFromFile);
            this.groupBox1.Controls.Add(this._buttonFromOriginal);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._labelProfileText);
            this.groupBox1.Controls.Add(this._columnsTreeViewPreSet);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _buttonFromFile
            // 
            resources.ApplyResources(this._buttonFromFile, "_buttonFromFile");
            this._buttonFromFile.Name = "_buttonFromFile";
            this._buttonFromFile.UseVisualStyleBackColor = true;
            this._buttonFromFile.Click += new EventHandler(OnBtnClick_OpenProfile);
            // 
            // _buttonFromOriginal
            // 
            resources.ApplyResources(this._buttonFromOriginal, "_buttonFromOriginal");
            this._buttonFromOriginal.Name = "_buttonFromOriginal";
            this._buttonFromOriginal.UseVisualStyleBackColor = true;
            this._buttonFromOriginal.Click += new EventHandler(OnBtnClick_Original);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _labelProfileText
            // 
            resources.ApplyResources(this._labelProfileText, "_labelProfileText");
            this._labelProfileText.Name = "_labelProfileText";
            // 
            // _columnsTreeViewPreSet
            // 
            resources.ApplyResources(this._columnsTreeViewPreSet, "_columnsTreeViewPreSet");
            this._columnsTreeViewPreSet.AllowDrop = true;
            this._columnsTreeViewPreSet.CheckBoxes = true;
            this._columnsTreeViewPreSet.Name = "_columnsTreeViewPreSet";
            this._columnsTreeViewPreSet.ItemDrag += new ItemDragEventHandler(columnTree_ItemDrag);
            this._columnsTreeViewPreSet.DragDrop += new DragEventHandler(columnTree_DragDrop);
            this._columnsTreeViewPreSet.DragEnter += new DragEventHandler(columnTree_DragEnter);
            this._columnsTreeViewPreSet.DragOver += new DragEventHandler(columnTree_DragOver);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackColor = Color.FromArgb(((Byte)(224)), ((Byte)(224)), ((Byte)(224)));
            this.groupBox2.Controls.Add(this._buttonStoreProfile);
            this.groupBox2.Controls.Add(this._columnsTreeViewSet);
            this.groupBox2.Controls.Add(this._buttonChange);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _buttonStoreProfile
            // 
            resources.ApplyResources(this._buttonStoreProfile, "_buttonStoreProfile");
            this._buttonStoreProfile.Name = "_buttonStoreProfile";
            this._buttonStoreProfile.UseVisualStyleBackColor = true;
            this._buttonStoreProfile.Click += new EventHandler(OnBtnClick_StoreProfile);
            // 
            // _columnsTreeViewSet
            // 
            resources.ApplyResources(this._columnsTreeViewSet, "_columnsTreeViewSet");
            this._columnsTreeViewSet.AllowDrop = true;
            this._columnsTreeViewSet.CheckBoxes = true;
            this._columnsTreeViewSet.Name = "_columnsTreeViewSet";
            this._columnsTreeViewSet.ItemDrag += new ItemDragEventHandler(columnTree_ItemDrag);
            this._columnsTreeViewSet.DragDrop += new DragEventHandler(columnTree_DragDrop);
            this._columnsTreeViewSet.DragEnter += new DragEventHandler(columnTree_DragEnter);
            this._columnsTreeViewSet.DragOver += new DragEventHandler(columnTree_DragOver);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _buttonMoveAll
            // 
            resources.ApplyResources(this._buttonMoveAll, "_buttonMoveAll");
            this._buttonMoveAll.Name = "_buttonMoveAll";
            this._buttonMoveAll.UseVisualStyleBackColor = true;
            this._buttonMoveAll.Click += new EventHandler(OnBtnClick_CopyProfile);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // GridProfilDialog
            // 
            this.AcceptButton = this._buttonChange;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._buttonAbort;
            this.Controls.Add(this._buttonMoveAll);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this._buttonAbort);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GridProfilDialog";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
