using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Diagdata.Model;

namespace Diagdata.Dialoge
{
    /// <summary>
    /// Picks the node that a tree node is compared with. Shows copies of the tree's nodes; a node
    /// can be chosen when it points into the text or names a file (Position != -1 or BaseFileName
    /// set). It runs no compare program itself.
    /// </summary>
    public class CompareDialog : Form
    {
        private TreeView _treeView;
        private Label _nameLabel;
        // kept on selection: the tree may drop its selection when the dialog closes
        private IndexTreeNode _selectedNode;

        public CompareDialog(string name, TreeView treeView, IndexTreeNode node)
        {
            InitializeComponent();
            _nameLabel.Text = FileReader.GetTranslatedString("Vergleichen") + ": " + name;
            foreach (TreeNode n in treeView.Nodes)
            {
                _treeView.Nodes.Add((TreeNode)n.Clone());
            }
        }

        /// <summary>
        /// the chosen node, or null when none (or none that can be chosen) is selected
        /// </summary>
        public IndexTreeNode SelectedNode
        {
            get
            {
                IndexTreeNode node = _selectedNode;
                if (node != null && (node.Position != -1 || node.BaseFileName != ""))
                    return node;
                return null;
            }
        }

        /// <summary>
        /// texts of the nodes from the root down to the chosen node, or null
        /// </summary>
        public string[] SelectedNodePath
        {
            get
            {
                if (SelectedNode == null)
                    return null;
                List<string> path = new List<string>();
                for (TreeNode n = SelectedNode; n != null; n = n.Parent)
                    path.Insert(0, n.Text);
                return path.ToArray();
            }
        }

        /// <summary>
        /// text position of the chosen node, -1 when none is chosen
        /// </summary>
        public int SelectedNodeIndex
        {
            get
            {
                return SelectedNode == null ? -1 : SelectedNode.Position;
            }
        }

        private void InitializeComponent()
        {
            _nameLabel = new Label { Dock = DockStyle.Top, Height = 24, AutoEllipsis = true };
            _treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
            Button cancel = new Button { Text = FileReader.GetTranslatedString("Abbrechen"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(_treeView);
            Controls.Add(_nameLabel);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new System.Drawing.Size(450, 500);
            StartPosition = FormStartPosition.CenterParent;
            Text = FileReader.GetTranslatedString("Vergleichen");
            _treeView.AfterSelect += (s, e) => _selectedNode = e.Node as IndexTreeNode;
            _treeView.NodeMouseDoubleClick += (s, e) => { if (SelectedNode != null) DialogResult = DialogResult.OK; };
        }
    }
}
