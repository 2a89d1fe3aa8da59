/*
 * Shows tree nodes by their tree text and lets the user pick one, delete single entries or clear
 * them all. The node list passed in is kept by reference, so deleting and clearing change the
 * caller's list directly, removing the same index from list box and list. After the dialog closes,
 * the caller reads the chosen index from SelectedNode and the size the user resized to from
 * WindowSize.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Diagdata.Model;

namespace Diagdata.Dialoge
{
    /// <summary>
    /// Summary description for LogSelectionDialog.
    /// </summary>
    public class LogSelectionDialog : Form
    {
        /// <summary>
        /// Index into the node list; it keeps its previous value when the dialog closes with
        /// nothing highlighted.
        /// </summary>
        private int mSelectedNode = 0;
        private Size mWindowSize;
        private IContainer components;
        private ListBox _ListBox;
        private Button _ClearAll;
        private Button _Cancel;
        private Button _DelSelection;
        private ArrayList mSelectedTreeNodeList = new ArrayList();

        public LogSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting the list also fills the list box from it; the list box is not cleared first.
        /// </summary>
        public ArrayList NodeList
        {
            get
            {
                return mSelectedTreeNodeList;
            }
            set
            {
                mSelectedTreeNodeList = value;
                FillList();
            }
        }

        /// <summary>
        /// Out-of-range values highlight the last entry while the stored value stays as set: 5 with
        /// three items highlights index 2, yet SelectedNode still returns 5.
        /// </summary>
        public int SelectedNode
        {
            get
            {
                return mSelectedNode;
            }
            set
            {
                mSelectedNode = value;

                if (_ListBox.Items.Count > 0)
                {
                    if (_ListBox.Items.Count > mSelectedNode)
                    {
                        _ListBox.SelectedIndex = mSelectedNode;
                    }
                    else
                    {
                        _ListBox.SelectedIndex = _ListBox.Items.Count - 1;
                    }
                }
            }
        }

        public Size WindowSize
        {
            get
            {
                return mWindowSize;
            }
            set
            {
                // A zero width or height is ignored, so an unset size does not shrink the form.
                if (value.Height != 0 && value.Width != 0)
                {
                    mWindowSize = value;
                    Size = mWindowSize;
                }
            }
        }

        /// <summary>
        /// Each node's text comes from getTreeText through the reused name variable; a node that
        /// throws is skipped and gets no list entry.
        /// </summary>
        public void FillList()
        {
            string name = "", text;

            for (int i = 0; i < mSelectedTreeNodeList.Count; i++)
            {
                try
                {
                    ((IndexTreeNode) mSelectedTreeNodeList[i]).getTreeText(
                        ((TreeNode) mSelectedTreeNodeList[i]).TreeView.Nodes, ref name);
                    text = name;

                    _ListBox.Items.Add(text);
                }
                catch
                {
                }
            }
            if (mSelectedTreeNodeList.Count > 0)
            {
                if (mSelectedNode >= 0 && mSelectedNode < _ListBox.Items.Count)
                {
                    _ListBox.SelectedIndex = mSelectedNode;
                }
            }
        }
        private void close(object sender, EventArgs e)
        {
            if (_ListBox.SelectedIndex != -1)
            {
                mSelectedNode = _ListBox.SelectedIndex;
            }
            Close();
        }

        /// <summary>
        /// Also empties the caller's node list, since it is the same object, and resets the index
        /// to the first position.
        /// </summary>
        private void ClearAll(object sender, EventArgs e)
        {
            _ListBox.Items.Clear();
            mSelectedTreeNodeList.Clear();
            mSelectedNode = 0;
        }

        /// <summary>
        /// Double-click, Return and the close button all keep the highlighted index; Escape closes
        /// without changing it.
        /// </summary>
        private void SelectAndTerminate(object sender, EventArgs e)
        {
            if (_ListBox.SelectedIndex != -1)
            {
                mSelectedNode = _ListBox.SelectedIndex;
            }
            Close();
        }

        private void keyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
            else if (e.KeyCode == Keys.Return)
            {
                if (_ListBox.SelectedIndex != -1)
                {
                    mSelectedNode = _ListBox.SelectedIndex;
                }
                Close();
            }
        }

        /// <summary>
        /// After removing the entry, the index is clamped: deleting index 2 of three leaves
        /// SelectedNode 1, and deleting the only entry leaves -1.
        /// </summary>
        private void DeleteSelected(object sender, EventArgs e)
        {
            int tmpNode = _ListBox.SelectedIndex;
            if (tmpNode != -1)
            {
                _ListBox.Items.RemoveAt(tmpNode);
                mSelectedTreeNodeList.RemoveAt(tmpNode);
                if (tmpNode >= mSelectedTreeNodeList.Count)
                {
                    tmpNode = mSelectedTreeNodeList.Count - 1;
                }
                mSelectedNode = tmpNode;
            }
        }

        private void ResizeEnded(object sender, EventArgs e)
        {
            mWindowSize = Size;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof (LogSelectionDialog));
            this._ListBox = new ListBox();
            this._ClearAll = new Button();
            this._Cancel = new Button();
            this._DelSelection = new Button();
            this.SuspendLayout();
            // 
            // _ListBox
            // 
            resources.ApplyResources(this._ListBox, "_ListBox");
            this._ListBox.FormattingEnabled = true;
            this._ListBox.Name = "_ListBox";
            this._ListBox.DoubleClick += new EventHandler(SelectAndTerminate);
            this._ListBox.KeyDown += new KeyEventHandler(keyDown);
            // 
            // _ClearAll
            // 
            resources.ApplyResources(this._ClearAll, "_ClearAll");
            this._ClearAll.Name = "_ClearAll";
            this._ClearAll.UseVisualStyleBackColor = true;
            this._ClearAll.Click += new EventHandler(ClearAll);
            this._ClearAll.KeyDown += new KeyEventHandler(keyDown);
            // 
            // _Cancel
            // 
            resources.ApplyResources(this._Cancel, "_Cancel");
            this._Cancel.Name = "_Cancel";
            this._Cancel.UseVisualStyleBackColor = true;
            this._Cancel.Click += new EventHandler(close);
            this._Cancel.KeyDown += new KeyEventHandler(keyDown);
            // 
            // _DelSelection
            // 
            resources.ApplyResources(this._DelSelection, "_DelSelection");
            this._DelSelection.Name = "_DelSelection";
            this._DelSelection.UseVisualStyleBackColor = true;
            this._DelSelection.Click += new EventHandler(DeleteSelected);
            this._DelSelection.KeyDown += new KeyEventHandler(keyDown);
            // 
            // LogSelectionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this._DelSelection);
            this.Controls.Add(this._Cancel);
            this.Controls.Add(this._ClearAll);
            this.Controls.Add(this._ListBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.KeyDown += new KeyEventHandler(keyDown);
            this.ResizeEnd += new EventHandler(ResizeEnded);
            this.ResumeLayout(false);


        }
        #endregion
    }
}
