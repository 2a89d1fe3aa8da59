namespace Diagdata
{
    partial class Diagdata
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label _LbSucheNach;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Diagdata));
            this._SplitContainer = new System.Windows.Forms.SplitContainer();
            this._TabControl = new System.Windows.Forms.TabControl();
            this._TabPage1 = new System.Windows.Forms.TabPage();
            this._TreeView1 = new System.Windows.Forms.TreeView();
            this._ContextMenuTreeView1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._openTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._openCUTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._openLRTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._openSpindleTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._openFktBlockTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._openFktBlockMoveTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._openCompAllFktBlocksTable = new System.Windows.Forms.ToolStripMenuItem();
            this._stripMenuSep1 = new System.Windows.Forms.ToolStripSeparator();
            this._openDisplayR3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._stripMenuSep2 = new System.Windows.Forms.ToolStripSeparator();
            this._copyNodeTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._stripMenuSep3 = new System.Windows.Forms.ToolStripSeparator();
            this._findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._compToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._treeView1ToolStripMenuItemExpand = new System.Windows.Forms.ToolStripMenuItem();
            this._treeView1ToolStripMenuItemCollapse = new System.Windows.Forms.ToolStripMenuItem();
            this._TabPage2 = new System.Windows.Forms.TabPage();
            this._FindField = new System.Windows.Forms.ComboBox();
            this._FindRegularEpression = new System.Windows.Forms.CheckBox();
            this._FindWord = new System.Windows.Forms.CheckBox();
            this._FindSensitiv = new System.Windows.Forms.CheckBox();
            this._OK = new System.Windows.Forms.Button();
            this._TreeView2 = new System.Windows.Forms.TreeView();
            this._TabPage4 = new System.Windows.Forms.TabPage();
            this._AddTag = new System.Windows.Forms.Button();
            this._Tagname = new System.Windows.Forms.TextBox();
            this._TreeView4 = new System.Windows.Forms.TreeView();
            this._ContextMenuTreeView4 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._treeView4ToolStripMenuItemUp = new System.Windows.Forms.ToolStripMenuItem();
            this._treeView4ToolStripMenuItemDown = new System.Windows.Forms.ToolStripMenuItem();
            this._treeView4ToolStripMenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            this._treeView4ToolStripMenuItemModify = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._treeView4ToolStripMenuItemExpand = new System.Windows.Forms.ToolStripMenuItem();
            this._treeView4ToolStripMenuItemCollapse = new System.Windows.Forms.ToolStripMenuItem();
            this._TabPage3 = new System.Windows.Forms.TabPage();
            this._TreeView3 = new HiddenCbTreeView.MixedCheckBoxesTreeView();
            this._ContextMenuTreeView3 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._treeView3ToolStripMenuItemCopyNodeText = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._treeView3ToolStripMenuItemSearch = new System.Windows.Forms.ToolStripMenuItem();
            this._treeView3ToolStripMenuItemCompare = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this._treeView3ToolStripMenuItemExpand = new System.Windows.Forms.ToolStripMenuItem();
            this._treeView3ToolStripMenuItemCollaps = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this._treeView3SelectAllNodes = new System.Windows.Forms.ToolStripMenuItem();
            this._treeView3DeselectAllNodes = new System.Windows.Forms.ToolStripMenuItem();
            this._TextSplitContainer = new System.Windows.Forms.SplitContainer();
            this._Splitbutton = new System.Windows.Forms.Button();
            this._EditMarker = new System.Windows.Forms.Panel();
            this._TextEdit = new System.Windows.Forms.RichTextBox();
            this._EditMarker2 = new System.Windows.Forms.Panel();
            this._TextEdit2 = new System.Windows.Forms.RichTextBox();
            this._ContextLabel = new System.Windows.Forms.Label();
            this._ProgressBar = new System.Windows.Forms.ProgressBar();
            this._Zeile = new System.Windows.Forms.Label();
            this._Spalte = new System.Windows.Forms.Label();
            this._OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._ToolStrip = new System.Windows.Forms.ToolStrip();
            this._MenuFile = new System.Windows.Forms.ToolStripDropDownButton();
            this._MenuOpenItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuReOpenItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuReOpenFile1Item = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuReOpenFile2Item = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuReOpenFile3Item = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuReOpenFile4Item = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuReOpenFile5Item = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuReloadItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuCloseItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuExitItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuExport = new System.Windows.Forms.ToolStripDropDownButton();
            this._MenuDisplayR2Item = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuDisplayR3Item = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuDisplayFunctionBlocks = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuSettings = new System.Windows.Forms.ToolStripDropDownButton();
            this._MenuLanguageItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuLangGermanItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuLangEnglItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuChangeSettings = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuSplitPaneItem = new System.Windows.Forms.ToolStripMenuItem();
            this._MenuAbout = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._ToolStripSelBackward = new System.Windows.Forms.ToolStripButton();
            this._ToolStripSel = new System.Windows.Forms.ToolStripButton();
            this._ToolStripSelForward = new System.Windows.Forms.ToolStripButton();
            _LbSucheNach = new System.Windows.Forms.Label();
            System.Windows.Forms.Label _LbCursorposition = new System.Windows.Forms.Label();
            System.Windows.Forms.Label _LbLesezeichenName = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._SplitContainer)).BeginInit();
            this._SplitContainer.Panel1.SuspendLayout();
            this._SplitContainer.Panel2.SuspendLayout();
            this._SplitContainer.SuspendLayout();
            this._TabControl.SuspendLayout();
            this._TabPage1.SuspendLayout();
            this._ContextMenuTreeView1.SuspendLayout();
            this._TabPage2.SuspendLayout();
            this._TabPage4.SuspendLayout();
            this._ContextMenuTreeView4.SuspendLayout();
            this._TabPage3.SuspendLayout();
            this._ContextMenuTreeView3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._TextSplitContainer)).BeginInit();
            this._TextSplitContainer.Panel1.SuspendLayout();
            this._TextSplitContainer.Panel2.SuspendLayout();
            this._TextSplitContainer.SuspendLayout();
            this._ToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _LbSucheNach
            // 
            resources.ApplyResources(_LbSucheNach, "_LbSucheNach");
            _LbSucheNach.Name = "_LbSucheNach";
            // 
            // _LbCursorposition
            // 
            resources.ApplyResources(_LbCursorposition, "_LbCursorposition");
            _LbCursorposition.Name = "_LbCursorposition";
            // 
            // _LbLesezeichenName
            // 
            resources.ApplyResources(_LbLesezeichenName, "_LbLesezeichenName");
            _LbLesezeichenName.Name = "_LbLesezeichenName";
            // 
            // _SplitContainer
            // 
            resources.ApplyResources(this._SplitContainer, "_SplitContainer");
            this._SplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._SplitContainer.Name = "_SplitContainer";
            // 
            // _SplitContainer.Panel1
            // 
            resources.ApplyResources(this._SplitContainer.Panel1, "_SplitContainer.Panel1");
            this._SplitContainer.Panel1.Controls.Add(this._TabControl);
            // 
            // _SplitContainer.Panel2
            // 
            resources.ApplyResources(this._SplitContainer.Panel2, "_SplitContainer.Panel2");
            this._SplitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this._SplitContainer.Panel2.Controls.Add(this._TextSplitContainer);
            this._SplitContainer.Panel2.Controls.Add(this._ContextLabel);
            this._SplitContainer.Panel2.Controls.Add(this._ProgressBar);
            this._SplitContainer.Panel2.Controls.Add(this._Zeile);
            this._SplitContainer.Panel2.Controls.Add(this._Spalte);
            // 
            // _TabControl
            // 
            resources.ApplyResources(this._TabControl, "_TabControl");
            this._TabControl.Controls.Add(this._TabPage1);
            this._TabControl.Controls.Add(this._TabPage2);
            this._TabControl.Controls.Add(this._TabPage4);
            this._TabControl.Controls.Add(this._TabPage3);
            this._TabControl.Multiline = true;
            this._TabControl.Name = "_TabControl";
            this._TabControl.SelectedIndex = 0;
            this._TabControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keyDown);
            // 
            // _TabPage1
            // 
            resources.ApplyResources(this._TabPage1, "_TabPage1");
            this._TabPage1.BackColor = System.Drawing.Color.White;
            this._TabPage1.Controls.Add(this._TreeView1);
            this._TabPage1.Name = "_TabPage1";
            // 
            // _TreeView1
            // 
            resources.ApplyResources(this._TreeView1, "_TreeView1");
            this._TreeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._TreeView1.ContextMenuStrip = this._ContextMenuTreeView1;
            this._TreeView1.Name = "_TreeView1";
            this._TreeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNodeSelected);
            this._TreeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeNodeSelected);
            this._TreeView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keyDown);
            this._TreeView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.keyUp);
            this._TreeView1.Leave += new System.EventHandler(this.onTreeView_Leave);
            // 
            // _ContextMenuTreeView1
            // 
            resources.ApplyResources(this._ContextMenuTreeView1, "_ContextMenuTreeView1");
            this._ContextMenuTreeView1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._openTableToolStripMenuItem,
            this._openCUTableToolStripMenuItem,
            this._openLRTableToolStripMenuItem,
            this._openSpindleTableToolStripMenuItem,
            this._openFktBlockTableToolStripMenuItem,
            this._openFktBlockMoveTableToolStripMenuItem,
            this._openCompAllFktBlocksTable,
            this._stripMenuSep1,
            this._openDisplayR3ToolStripMenuItem,
            this._stripMenuSep2,
            this._copyNodeTextToolStripMenuItem,
            this._stripMenuSep3,
            this._findToolStripMenuItem,
            this._compToolStripMenuItem,
            this.toolStripSeparator2,
            this._treeView1ToolStripMenuItemExpand,
            this._treeView1ToolStripMenuItemCollapse});
            this._ContextMenuTreeView1.Name = "_ContextMenuStripTreeView";
            this._ContextMenuTreeView1.Opening += new System.ComponentModel.CancelEventHandler(this.OnOpenContextMenuStripTree);
            // 
            // _openTableToolStripMenuItem
            // 
            resources.ApplyResources(this._openTableToolStripMenuItem, "_openTableToolStripMenuItem");
            this._openTableToolStripMenuItem.Name = "_openTableToolStripMenuItem";
            this._openTableToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemOpenCycleTable);
            // 
            // _openCUTableToolStripMenuItem
            // 
            resources.ApplyResources(this._openCUTableToolStripMenuItem, "_openCUTableToolStripMenuItem");
            this._openCUTableToolStripMenuItem.Name = "_openCUTableToolStripMenuItem";
            this._openCUTableToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemOpenCUTable);
            // 
            // _openLRTableToolStripMenuItem
            // 
            resources.ApplyResources(this._openLRTableToolStripMenuItem, "_openLRTableToolStripMenuItem");
            this._openLRTableToolStripMenuItem.Name = "_openLRTableToolStripMenuItem";
            this._openLRTableToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemOpenLRTable);
            // 
            // _openSpindleTableToolStripMenuItem
            // 
            resources.ApplyResources(this._openSpindleTableToolStripMenuItem, "_openSpindleTableToolStripMenuItem");
            this._openSpindleTableToolStripMenuItem.Name = "_openSpindleTableToolStripMenuItem";
            this._openSpindleTableToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemOpenSpindleTable);
            // 
            // _openFktBlockTableToolStripMenuItem
            // 
            resources.ApplyResources(this._openFktBlockTableToolStripMenuItem, "_openFktBlockTableToolStripMenuItem");
            this._openFktBlockTableToolStripMenuItem.Name = "_openFktBlockTableToolStripMenuItem";
            this._openFktBlockTableToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemOpenFktBlockTable);
            // 
            // _openFktBlockMoveTableToolStripMenuItem
            // 
            resources.ApplyResources(this._openFktBlockMoveTableToolStripMenuItem, "_openFktBlockMoveTableToolStripMenuItem");
            this._openFktBlockMoveTableToolStripMenuItem.Name = "_openFktBlockMoveTableToolStripMenuItem";
            this._openFktBlockMoveTableToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemOpenFktMoveBlockTable);
            // 
            // _openCompAllFktBlocksTable
            // 
            resources.ApplyResources(this._openCompAllFktBlocksTable, "_openCompAllFktBlocksTable");
            this._openCompAllFktBlocksTable.Name = "_openCompAllFktBlocksTable";
            this._openCompAllFktBlocksTable.Click += new System.EventHandler(this.OnClickToolStripMenuItemOpenAllFktBlockTable);
            // 
            // _stripMenuSep1
            // 
            resources.ApplyResources(this._stripMenuSep1, "_stripMenuSep1");
            this._stripMenuSep1.Name = "_stripMenuSep1";
            // 
            // _openDisplayR3ToolStripMenuItem
            // 
            resources.ApplyResources(this._openDisplayR3ToolStripMenuItem, "_openDisplayR3ToolStripMenuItem");
            this._openDisplayR3ToolStripMenuItem.Name = "_openDisplayR3ToolStripMenuItem";
            this._openDisplayR3ToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemOpenDisplayR3);
            // 
            // _stripMenuSep2
            // 
            resources.ApplyResources(this._stripMenuSep2, "_stripMenuSep2");
            this._stripMenuSep2.Name = "_stripMenuSep2";
            // 
            // _copyNodeTextToolStripMenuItem
            // 
            resources.ApplyResources(this._copyNodeTextToolStripMenuItem, "_copyNodeTextToolStripMenuItem");
            this._copyNodeTextToolStripMenuItem.Name = "_copyNodeTextToolStripMenuItem";
            this._copyNodeTextToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemCopyName);
            // 
            // _stripMenuSep3
            // 
            resources.ApplyResources(this._stripMenuSep3, "_stripMenuSep3");
            this._stripMenuSep3.Name = "_stripMenuSep3";
            // 
            // _findToolStripMenuItem
            // 
            resources.ApplyResources(this._findToolStripMenuItem, "_findToolStripMenuItem");
            this._findToolStripMenuItem.Name = "_findToolStripMenuItem";
            this._findToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemFind);
            // 
            // _compToolStripMenuItem
            // 
            resources.ApplyResources(this._compToolStripMenuItem, "_compToolStripMenuItem");
            this._compToolStripMenuItem.Name = "_compToolStripMenuItem";
            this._compToolStripMenuItem.Click += new System.EventHandler(this.OnClickToolStripMenuItemDiff);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // _treeView1ToolStripMenuItemExpand
            // 
            resources.ApplyResources(this._treeView1ToolStripMenuItemExpand, "_treeView1ToolStripMenuItemExpand");
            this._treeView1ToolStripMenuItemExpand.Name = "_treeView1ToolStripMenuItemExpand";
            this._treeView1ToolStripMenuItemExpand.Click += new System.EventHandler(this.OnClickToolstripMenuItemTreeExpand);
            // 
            // _treeView1ToolStripMenuItemCollapse
            // 
            resources.ApplyResources(this._treeView1ToolStripMenuItemCollapse, "_treeView1ToolStripMenuItemCollapse");
            this._treeView1ToolStripMenuItemCollapse.Name = "_treeView1ToolStripMenuItemCollapse";
            this._treeView1ToolStripMenuItemCollapse.Click += new System.EventHandler(this.OnClickToolstripMenuItemTreeCollapse);
            // 
            // _TabPage2
            // 
            resources.ApplyResources(this._TabPage2, "_TabPage2");
            this._TabPage2.BackColor = System.Drawing.Color.White;
            this._TabPage2.Controls.Add(this._FindField);
            this._TabPage2.Controls.Add(this._FindRegularEpression);
            this._TabPage2.Controls.Add(this._FindWord);
            this._TabPage2.Controls.Add(this._FindSensitiv);
            this._TabPage2.Controls.Add(this._OK);
            this._TabPage2.Controls.Add(_LbSucheNach);
            this._TabPage2.Controls.Add(this._TreeView2);
            this._TabPage2.Name = "_TabPage2";
            this._TabPage2.Enter += new System.EventHandler(this.findTabEnter);
            // 
            // _FindField
            // 
            resources.ApplyResources(this._FindField, "_FindField");
            this._FindField.FormattingEnabled = true;
            this._FindField.Name = "_FindField";
            this._FindField.KeyDown += new System.Windows.Forms.KeyEventHandler(this.findKeyDown);
            // 
            // _FindRegularEpression
            // 
            resources.ApplyResources(this._FindRegularEpression, "_FindRegularEpression");
            this._FindRegularEpression.Name = "_FindRegularEpression";
            this._FindRegularEpression.UseVisualStyleBackColor = true;
            this._FindRegularEpression.CheckStateChanged += new System.EventHandler(this.CheckedChangedRegularExpresion);
            // 
            // _FindWord
            // 
            resources.ApplyResources(this._FindWord, "_FindWord");
            this._FindWord.Name = "_FindWord";
            this._FindWord.UseVisualStyleBackColor = true;
            this._FindWord.CheckStateChanged += new System.EventHandler(this.CheckedChangedWord);
            // 
            // _FindSensitiv
            // 
            resources.ApplyResources(this._FindSensitiv, "_FindSensitiv");
            this._FindSensitiv.Name = "_FindSensitiv";
            this._FindSensitiv.UseVisualStyleBackColor = true;
            this._FindSensitiv.CheckStateChanged += new System.EventHandler(this.CheckedChangedIgnore);
            // 
            // _OK
            // 
            resources.ApplyResources(this._OK, "_OK");
            this._OK.CausesValidation = false;
            this._OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._OK.Name = "_OK";
            this._OK.UseVisualStyleBackColor = true;
            this._OK.Click += new System.EventHandler(this.findOK);
            // 
            // _TreeView2
            // 
            resources.ApplyResources(this._TreeView2, "_TreeView2");
            this._TreeView2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._TreeView2.ContextMenuStrip = this._ContextMenuTreeView1;
            this._TreeView2.Name = "_TreeView2";
            this._TreeView2.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNodeSelected);
            this._TreeView2.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeNodeSelected);
            this._TreeView2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keyDown);
            this._TreeView2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.keyUp);
            // 
            // _TabPage4
            // 
            resources.ApplyResources(this._TabPage4, "_TabPage4");
            this._TabPage4.BackColor = System.Drawing.Color.White;
            this._TabPage4.Controls.Add(this._AddTag);
            this._TabPage4.Controls.Add(_LbCursorposition);
            this._TabPage4.Controls.Add(_LbLesezeichenName);
            this._TabPage4.Controls.Add(this._Tagname);
            this._TabPage4.Controls.Add(this._TreeView4);
            this._TabPage4.Name = "_TabPage4";
            // 
            // _AddTag
            // 
            resources.ApplyResources(this._AddTag, "_AddTag");
            this._AddTag.CausesValidation = false;
            this._AddTag.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._AddTag.Name = "_AddTag";
            this._AddTag.UseVisualStyleBackColor = true;
            this._AddTag.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddTagLabel);
            // 
            // _Tagname
            // 
            this._Tagname.AcceptsReturn = true;
            resources.ApplyResources(this._Tagname, "_Tagname");
            this._Tagname.Name = "_Tagname";
            // 
            // _TreeView4
            // 
            resources.ApplyResources(this._TreeView4, "_TreeView4");
            this._TreeView4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._TreeView4.ContextMenuStrip = this._ContextMenuTreeView4;
            this._TreeView4.Name = "_TreeView4";
            this._TreeView4.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tagAfterLabelEdit);
            this._TreeView4.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNodeSelected);
            this._TreeView4.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeNodeSelected);
            this._TreeView4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keyDown);
            this._TreeView4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.keyUp);
            // 
            // _ContextMenuTreeView4
            // 
            resources.ApplyResources(this._ContextMenuTreeView4, "_ContextMenuTreeView4");
            this._ContextMenuTreeView4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._treeView4ToolStripMenuItemUp,
            this._treeView4ToolStripMenuItemDown,
            this._treeView4ToolStripMenuItemDel,
            this._treeView4ToolStripMenuItemModify,
            this.toolStripSeparator3,
            this._treeView4ToolStripMenuItemExpand,
            this._treeView4ToolStripMenuItemCollapse});
            this._ContextMenuTreeView4.Name = "_ContextMenuTreeView4";
            // 
            // _treeView4ToolStripMenuItemUp
            // 
            resources.ApplyResources(this._treeView4ToolStripMenuItemUp, "_treeView4ToolStripMenuItemUp");
            this._treeView4ToolStripMenuItemUp.Name = "_treeView4ToolStripMenuItemUp";
            this._treeView4ToolStripMenuItemUp.Click += new System.EventHandler(this.OnClickToolStripMenuItemUp);
            // 
            // _treeView4ToolStripMenuItemDown
            // 
            resources.ApplyResources(this._treeView4ToolStripMenuItemDown, "_treeView4ToolStripMenuItemDown");
            this._treeView4ToolStripMenuItemDown.Name = "_treeView4ToolStripMenuItemDown";
            this._treeView4ToolStripMenuItemDown.Click += new System.EventHandler(this.OnClickToolStripMenuItemDown);
            // 
            // _treeView4ToolStripMenuItemDel
            // 
            resources.ApplyResources(this._treeView4ToolStripMenuItemDel, "_treeView4ToolStripMenuItemDel");
            this._treeView4ToolStripMenuItemDel.Name = "_treeView4ToolStripMenuItemDel";
            this._treeView4ToolStripMenuItemDel.Click += new System.EventHandler(this.OnClickToolStripMenuItemDelete);
            // 
            // _treeView4ToolStripMenuItemModify
            // 
            resources.ApplyResources(this._treeView4ToolStripMenuItemModify, "_treeView4ToolStripMenuItemModify");
            this._treeView4ToolStripMenuItemModify.Name = "_treeView4ToolStripMenuItemModify";
            this._treeView4ToolStripMenuItemModify.Click += new System.EventHandler(this.OnClickToolStripMenuItemModify);
            // 
            // toolStripSeparator3
            // 
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // _treeView4ToolStripMenuItemExpand
            // 
            resources.ApplyResources(this._treeView4ToolStripMenuItemExpand, "_treeView4ToolStripMenuItemExpand");
            this._treeView4ToolStripMenuItemExpand.Name = "_treeView4ToolStripMenuItemExpand";
            this._treeView4ToolStripMenuItemExpand.Click += new System.EventHandler(this.OnClickToolstripMenuItemTreeExpand);
            // 
            // _treeView4ToolStripMenuItemCollapse
            // 
            resources.ApplyResources(this._treeView4ToolStripMenuItemCollapse, "_treeView4ToolStripMenuItemCollapse");
            this._treeView4ToolStripMenuItemCollapse.Name = "_treeView4ToolStripMenuItemCollapse";
            this._treeView4ToolStripMenuItemCollapse.Click += new System.EventHandler(this.OnClickToolstripMenuItemTreeCollapse);
            // 
            // _TabPage3
            // 
            resources.ApplyResources(this._TabPage3, "_TabPage3");
            this._TabPage3.BackColor = System.Drawing.Color.White;
            this._TabPage3.Controls.Add(this._TreeView3);
            this._TabPage3.Name = "_TabPage3";
            // 
            // _TreeView3
            // 
            resources.ApplyResources(this._TreeView3, "_TreeView3");
            this._TreeView3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._TreeView3.CheckBoxes = true;
            this._TreeView3.ContextMenuStrip = this._ContextMenuTreeView3;
            this._TreeView3.Name = "_TreeView3";
            this._TreeView3.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNode3Selected);
            this._TreeView3.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeNode3Selected);
            this._TreeView3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keyDown);
            this._TreeView3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.keyUp);
            // 
            // _ContextMenuTreeView3
            // 
            resources.ApplyResources(this._ContextMenuTreeView3, "_ContextMenuTreeView3");
            this._ContextMenuTreeView3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._treeView3ToolStripMenuItemCopyNodeText,
            this.toolStripSeparator4,
            this._treeView3ToolStripMenuItemSearch,
            this._treeView3ToolStripMenuItemCompare,
            this.toolStripSeparator5,
            this._treeView3ToolStripMenuItemExpand,
            this._treeView3ToolStripMenuItemCollaps,
            this.toolStripSeparator6,
            this._treeView3SelectAllNodes,
            this._treeView3DeselectAllNodes});
            this._ContextMenuTreeView3.Name = "_ContextMenuTreeView3";
            this._ContextMenuTreeView3.Opening += new System.ComponentModel.CancelEventHandler(this._ContextMenuTreeView3_Opening);
            // 
            // _treeView3ToolStripMenuItemCopyNodeText
            // 
            resources.ApplyResources(this._treeView3ToolStripMenuItemCopyNodeText, "_treeView3ToolStripMenuItemCopyNodeText");
            this._treeView3ToolStripMenuItemCopyNodeText.Name = "_treeView3ToolStripMenuItemCopyNodeText";
            this._treeView3ToolStripMenuItemCopyNodeText.Click += new System.EventHandler(this.OnClickToolStripMenuItemCopyName);
            // 
            // toolStripSeparator4
            // 
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // _treeView3ToolStripMenuItemSearch
            // 
            resources.ApplyResources(this._treeView3ToolStripMenuItemSearch, "_treeView3ToolStripMenuItemSearch");
            this._treeView3ToolStripMenuItemSearch.Name = "_treeView3ToolStripMenuItemSearch";
            this._treeView3ToolStripMenuItemSearch.Click += new System.EventHandler(this.OnClickToolStripMenuItemFind);
            // 
            // _treeView3ToolStripMenuItemCompare
            // 
            resources.ApplyResources(this._treeView3ToolStripMenuItemCompare, "_treeView3ToolStripMenuItemCompare");
            this._treeView3ToolStripMenuItemCompare.Name = "_treeView3ToolStripMenuItemCompare";
            this._treeView3ToolStripMenuItemCompare.Click += new System.EventHandler(this.OnClickToolStripMenuItemDiff);
            // 
            // toolStripSeparator5
            // 
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // _treeView3ToolStripMenuItemExpand
            // 
            resources.ApplyResources(this._treeView3ToolStripMenuItemExpand, "_treeView3ToolStripMenuItemExpand");
            this._treeView3ToolStripMenuItemExpand.Name = "_treeView3ToolStripMenuItemExpand";
            this._treeView3ToolStripMenuItemExpand.Click += new System.EventHandler(this.OnClickToolstripMenuItemTreeExpand);
            // 
            // _treeView3ToolStripMenuItemCollaps
            // 
            resources.ApplyResources(this._treeView3ToolStripMenuItemCollaps, "_treeView3ToolStripMenuItemCollaps");
            this._treeView3ToolStripMenuItemCollaps.Name = "_treeView3ToolStripMenuItemCollaps";
            this._treeView3ToolStripMenuItemCollaps.Click += new System.EventHandler(this.OnClickToolstripMenuItemTreeCollapse);
            // 
            // toolStripSeparator6
            // 
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // _treeView3SelectAllNodes
            // 
            resources.ApplyResources(this._treeView3SelectAllNodes, "_treeView3SelectAllNodes");
            this._treeView3SelectAllNodes.Name = "_treeView3SelectAllNodes";
            this._treeView3SelectAllNodes.Click += new System.EventHandler(this.OnClickToolStripMenuItemSelectAllEventTypes);
            // 
            // _treeView3DeselectAllNodes
            // 
            resources.ApplyResources(this._treeView3DeselectAllNodes, "_treeView3DeselectAllNodes");
            this._treeView3DeselectAllNodes.Name = "_treeView3DeselectAllNodes";
            this._treeView3DeselectAllNodes.Click += new System.EventHandler(this.OnClickToolStripMenuItemDeselectAllEventTypes);
            // 
            // _TextSplitContainer
            // 
            resources.ApplyResources(this._TextSplitContainer, "_TextSplitContainer");
            this._TextSplitContainer.BackColor = System.Drawing.SystemColors.Window;
            this._TextSplitContainer.Name = "_TextSplitContainer";
            // 
            // _TextSplitContainer.Panel1
            // 
            resources.ApplyResources(this._TextSplitContainer.Panel1, "_TextSplitContainer.Panel1");
            this._TextSplitContainer.Panel1.Controls.Add(this._Splitbutton);
            this._TextSplitContainer.Panel1.Controls.Add(this._EditMarker);
            this._TextSplitContainer.Panel1.Controls.Add(this._TextEdit);
            // 
            // _TextSplitContainer.Panel2
            // 
            resources.ApplyResources(this._TextSplitContainer.Panel2, "_TextSplitContainer.Panel2");
            this._TextSplitContainer.Panel2.Controls.Add(this._EditMarker2);
            this._TextSplitContainer.Panel2.Controls.Add(this._TextEdit2);
            this._TextSplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.OnSplitterMoved);
            // 
            // _Splitbutton
            // 
            resources.ApplyResources(this._Splitbutton, "_Splitbutton");
            this._Splitbutton.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this._Splitbutton.Name = "_Splitbutton";
            this._Splitbutton.Tag = "";
            this._Splitbutton.UseVisualStyleBackColor = false;
            this._Splitbutton.Click += new System.EventHandler(this.OnSplitButtonClick);
            this._Splitbutton.MouseEnter += new System.EventHandler(this.OnSplitButtonHoover);
            // 
            // _EditMarker
            // 
            resources.ApplyResources(this._EditMarker, "_EditMarker");
            this._EditMarker.Name = "_EditMarker";
            // 
            // _TextEdit
            // 
            resources.ApplyResources(this._TextEdit, "_TextEdit");
            this._TextEdit.DetectUrls = false;
            this._TextEdit.HideSelection = false;
            this._TextEdit.Name = "_TextEdit";
            this._TextEdit.ReadOnly = true;
            this._TextEdit.Enter += new System.EventHandler(this.OnEnterPane);
            this._TextEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keyDown);
            this._TextEdit.KeyUp += new System.Windows.Forms.KeyEventHandler(this.keyUp);
            this._TextEdit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mouseDown);
            this._TextEdit.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mouseDown);
            this._TextEdit.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mouseDown);
            // 
            // _EditMarker2
            // 
            resources.ApplyResources(this._EditMarker2, "_EditMarker2");
            this._EditMarker2.Name = "_EditMarker2";
            // 
            // _TextEdit2
            // 
            resources.ApplyResources(this._TextEdit2, "_TextEdit2");
            this._TextEdit2.DetectUrls = false;
            this._TextEdit2.HideSelection = false;
            this._TextEdit2.Name = "_TextEdit2";
            this._TextEdit2.ReadOnly = true;
            this._TextEdit2.Enter += new System.EventHandler(this.OnEnterPane);
            this._TextEdit2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keyDown);
            this._TextEdit2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.keyUp);
            this._TextEdit2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mouseDown);
            this._TextEdit2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mouseDown);
            this._TextEdit2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mouseDown);
            // 
            // _ContextLabel
            // 
            resources.ApplyResources(this._ContextLabel, "_ContextLabel");
            this._ContextLabel.AutoEllipsis = true;
            this._ContextLabel.Name = "_ContextLabel";
            // 
            // _ProgressBar
            // 
            resources.ApplyResources(this._ProgressBar, "_ProgressBar");
            this._ProgressBar.Name = "_ProgressBar";
            this._ProgressBar.Step = 5;
            this._ProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // _Zeile
            // 
            resources.ApplyResources(this._Zeile, "_Zeile");
            this._Zeile.Name = "_Zeile";
            // 
            // _Spalte
            // 
            resources.ApplyResources(this._Spalte, "_Spalte");
            this._Spalte.Name = "_Spalte";
            // 
            // _OpenFileDialog
            // 
            this._OpenFileDialog.DefaultExt = "txt";
            this._OpenFileDialog.FileName = "_diag_data.txt/.zip";
            resources.ApplyResources(this._OpenFileDialog, "_OpenFileDialog");
            // 
            // _SaveFileDialog
            // 
            this._SaveFileDialog.DefaultExt = "txt";
            resources.ApplyResources(this._SaveFileDialog, "_SaveFileDialog");
            this._SaveFileDialog.OverwritePrompt = false;
            // 
            // _ToolStrip
            // 
            resources.ApplyResources(this._ToolStrip, "_ToolStrip");
            this._ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._MenuFile,
            this._MenuExport,
            this._MenuSettings,
            this._MenuAbout,
            this.toolStripSeparator1,
            this._ToolStripSelBackward,
            this._ToolStripSel,
            this._ToolStripSelForward});
            this._ToolStrip.Name = "_ToolStrip";
            // 
            // _MenuFile
            // 
            resources.ApplyResources(this._MenuFile, "_MenuFile");
            this._MenuFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._MenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._MenuOpenItem,
            this._MenuReOpenItem,
            this._MenuReloadItem,
            this._MenuCloseItem,
            this._MenuExitItem});
            this._MenuFile.Name = "_MenuFile";
            // 
            // _MenuOpenItem
            // 
            resources.ApplyResources(this._MenuOpenItem, "_MenuOpenItem");
            this._MenuOpenItem.Name = "_MenuOpenItem";
            this._MenuOpenItem.Click += new System.EventHandler(this.OpenFile);
            // 
            // _MenuReOpenItem
            // 
            resources.ApplyResources(this._MenuReOpenItem, "_MenuReOpenItem");
            this._MenuReOpenItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._MenuReOpenFile1Item,
            this._MenuReOpenFile2Item,
            this._MenuReOpenFile3Item,
            this._MenuReOpenFile4Item,
            this._MenuReOpenFile5Item});
            this._MenuReOpenItem.Name = "_MenuReOpenItem";
            this._MenuReOpenItem.Click += new System.EventHandler(this.OpenFileXCheck);
            this._MenuReOpenItem.MouseHover += new System.EventHandler(this.OpenFileXCheck);
            // 
            // _MenuReOpenFile1Item
            // 
            resources.ApplyResources(this._MenuReOpenFile1Item, "_MenuReOpenFile1Item");
            this._MenuReOpenFile1Item.Name = "_MenuReOpenFile1Item";
            this._MenuReOpenFile1Item.Click += new System.EventHandler(this.OpenFileX);
            // 
            // _MenuReOpenFile2Item
            // 
            resources.ApplyResources(this._MenuReOpenFile2Item, "_MenuReOpenFile2Item");
            this._MenuReOpenFile2Item.Name = "_MenuReOpenFile2Item";
            this._MenuReOpenFile2Item.Click += new System.EventHandler(this.OpenFileX);
            // 
            // _MenuReOpenFile3Item
            // 
            resources.ApplyResources(this._MenuReOpenFile3Item, "_MenuReOpenFile3Item");
            this._MenuReOpenFile3Item.Name = "_MenuReOpenFile3Item";
            this._MenuReOpenFile3Item.Click += new System.EventHandler(this.OpenFileX);
            // 
            // _MenuReOpenFile4Item
            // 
            resources.ApplyResources(this._MenuReOpenFile4Item, "_MenuReOpenFile4Item");
            this._MenuReOpenFile4Item.Name = "_MenuReOpenFile4Item";
            this._MenuReOpenFile4Item.Click += new System.EventHandler(this.OpenFileX);
            // 
            // _MenuReOpenFile5Item
            // 
            resources.ApplyResources(this._MenuReOpenFile5Item, "_MenuReOpenFile5Item");
            this._MenuReOpenFile5Item.Name = "_MenuReOpenFile5Item";
            this._MenuReOpenFile5Item.Click += new System.EventHandler(this.OpenFileX);
            // 
            // _MenuReloadItem
            // 
            resources.ApplyResources(this._MenuReloadItem, "_MenuReloadItem");
            this._MenuReloadItem.Name = "_MenuReloadItem";
            this._MenuReloadItem.Click += new System.EventHandler(this.ReloadFile);
            // 
            // _MenuCloseItem
            // 
            resources.ApplyResources(this._MenuCloseItem, "_MenuCloseItem");
            this._MenuCloseItem.Name = "_MenuCloseItem";
            this._MenuCloseItem.Click += new System.EventHandler(this.CloseFile);
            // 
            // _MenuExitItem
            // 
            resources.ApplyResources(this._MenuExitItem, "_MenuExitItem");
            this._MenuExitItem.Name = "_MenuExitItem";
            this._MenuExitItem.Click += new System.EventHandler(this.Exit);
            // 
            // _MenuExport
            // 
            resources.ApplyResources(this._MenuExport, "_MenuExport");
            this._MenuExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._MenuExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._MenuDisplayR2Item,
            this._MenuDisplayR3Item,
            this._MenuDisplayFunctionBlocks});
            this._MenuExport.Name = "_MenuExport";
            // 
            // _MenuDisplayR2Item
            // 
            resources.ApplyResources(this._MenuDisplayR2Item, "_MenuDisplayR2Item");
            this._MenuDisplayR2Item.Name = "_MenuDisplayR2Item";
            this._MenuDisplayR2Item.Click += new System.EventHandler(this.OnExportDisplayR2);
            // 
            // _MenuDisplayR3Item
            // 
            resources.ApplyResources(this._MenuDisplayR3Item, "_MenuDisplayR3Item");
            this._MenuDisplayR3Item.Name = "_MenuDisplayR3Item";
            this._MenuDisplayR3Item.Click += new System.EventHandler(this.OnOpenDisplayR3);
            // 
            // _MenuDisplayFunctionBlocks
            // 
            resources.ApplyResources(this._MenuDisplayFunctionBlocks, "_MenuDisplayFunctionBlocks");
            this._MenuDisplayFunctionBlocks.Name = "_MenuDisplayFunctionBlocks";
            this._MenuDisplayFunctionBlocks.Click += new System.EventHandler(this.ExportFunctionBlockData);
            // 
            // _MenuSettings
            // 
            resources.ApplyResources(this._MenuSettings, "_MenuSettings");
            this._MenuSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._MenuSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._MenuLanguageItem,
            this._MenuChangeSettings,
            this._MenuSplitPaneItem});
            this._MenuSettings.Name = "_MenuSettings";
            // 
            // _MenuLanguageItem
            // 
            resources.ApplyResources(this._MenuLanguageItem, "_MenuLanguageItem");
            this._MenuLanguageItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._MenuLangGermanItem,
            this._MenuLangEnglItem});
            this._MenuLanguageItem.Name = "_MenuLanguageItem";
            // 
            // _MenuLangGermanItem
            // 
            resources.ApplyResources(this._MenuLangGermanItem, "_MenuLangGermanItem");
            this._MenuLangGermanItem.Name = "_MenuLangGermanItem";
            this._MenuLangGermanItem.Click += new System.EventHandler(this.OnMenueLanguageGerman);
            // 
            // _MenuLangEnglItem
            // 
            resources.ApplyResources(this._MenuLangEnglItem, "_MenuLangEnglItem");
            this._MenuLangEnglItem.Name = "_MenuLangEnglItem";
            this._MenuLangEnglItem.Click += new System.EventHandler(this.OnMenueLanguageEnglish);
            // 
            // _MenuChangeSettings
            // 
            resources.ApplyResources(this._MenuChangeSettings, "_MenuChangeSettings");
            this._MenuChangeSettings.Name = "_MenuChangeSettings";
            this._MenuChangeSettings.Click += new System.EventHandler(this.ChangeSettings);
            // 
            // _MenuSplitPaneItem
            // 
            resources.ApplyResources(this._MenuSplitPaneItem, "_MenuSplitPaneItem");
            this._MenuSplitPaneItem.Name = "_MenuSplitPaneItem";
            this._MenuSplitPaneItem.Click += new System.EventHandler(this.MenuSplitWindow);
            // 
            // _MenuAbout
            // 
            resources.ApplyResources(this._MenuAbout, "_MenuAbout");
            this._MenuAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._MenuAbout.Name = "_MenuAbout";
            this._MenuAbout.Click += new System.EventHandler(this.About);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // _ToolStripSelBackward
            // 
            resources.ApplyResources(this._ToolStripSelBackward, "_ToolStripSelBackward");
            this._ToolStripSelBackward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._ToolStripSelBackward.Name = "_ToolStripSelBackward";
            this._ToolStripSelBackward.Click += new System.EventHandler(this.NodeSelectionBackward);
            // 
            // _ToolStripSel
            // 
            resources.ApplyResources(this._ToolStripSel, "_ToolStripSel");
            this._ToolStripSel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._ToolStripSel.Name = "_ToolStripSel";
            this._ToolStripSel.Click += new System.EventHandler(this.NodeSelectionDialog);
            // 
            // _ToolStripSelForward
            // 
            resources.ApplyResources(this._ToolStripSelForward, "_ToolStripSelForward");
            this._ToolStripSelForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._ToolStripSelForward.Name = "_ToolStripSelForward";
            this._ToolStripSelForward.Click += new System.EventHandler(this.NodeSelectionForward);
            // 
            // Diagdata
            // 
            resources.ApplyResources(this, "$this");
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ToolStrip);
            this.Controls.Add(this._SplitContainer);
            this.Name = "Diagdata";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Exit);
            this.Load += new System.EventHandler(this.OnLoad);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.Form_DragOver);
            this.Resize += new System.EventHandler(this.OnResizeEnd);
            this._SplitContainer.Panel1.ResumeLayout(false);
            this._SplitContainer.Panel2.ResumeLayout(false);
            this._SplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._SplitContainer)).EndInit();
            this._SplitContainer.ResumeLayout(false);
            this._TabControl.ResumeLayout(false);
            this._TabPage1.ResumeLayout(false);
            this._ContextMenuTreeView1.ResumeLayout(false);
            this._TabPage2.ResumeLayout(false);
            this._TabPage2.PerformLayout();
            this._TabPage4.ResumeLayout(false);
            this._TabPage4.PerformLayout();
            this._ContextMenuTreeView4.ResumeLayout(false);
            this._TabPage3.ResumeLayout(false);
            this._ContextMenuTreeView3.ResumeLayout(false);
            this._TextSplitContainer.Panel1.ResumeLayout(false);
            this._TextSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._TextSplitContainer)).EndInit();
            this._TextSplitContainer.ResumeLayout(false);
            this._ToolStrip.ResumeLayout(false);
            this._ToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.SplitContainer _SplitContainer;
        private System.Windows.Forms.OpenFileDialog _OpenFileDialog;
        public System.Windows.Forms.RichTextBox _TextEdit;
        private System.Windows.Forms.TabControl _TabControl;
        private System.Windows.Forms.TabPage _TabPage1;
        public System.Windows.Forms.TreeView _TreeView1;
        private System.Windows.Forms.TabPage _TabPage2;
        public System.Windows.Forms.TreeView _TreeView2;
        private System.Windows.Forms.Button _OK;
        private System.Windows.Forms.CheckBox _FindSensitiv;
        private System.Windows.Forms.CheckBox _FindWord;
        private System.Windows.Forms.TabPage _TabPage3;
        private HiddenCbTreeView.MixedCheckBoxesTreeView _TreeView3;
        private System.Windows.Forms.Label _Spalte;
        private System.Windows.Forms.Label _Zeile;
        private System.Windows.Forms.SaveFileDialog _SaveFileDialog;
        private System.Windows.Forms.ProgressBar _ProgressBar;
        private System.Windows.Forms.TabPage _TabPage4;
        private System.Windows.Forms.Button _AddTag;
        private System.Windows.Forms.TextBox _Tagname;
        public System.Windows.Forms.TreeView _TreeView4;
        private System.Windows.Forms.Label _ContextLabel;
        private System.Windows.Forms.ToolStrip _ToolStrip;
        private System.Windows.Forms.ToolStripButton _MenuAbout;
        private System.Windows.Forms.ToolStripDropDownButton _MenuFile;
        private System.Windows.Forms.ToolStripMenuItem _MenuOpenItem;
        private System.Windows.Forms.ToolStripMenuItem _MenuCloseItem;
        private System.Windows.Forms.ToolStripMenuItem _MenuExitItem;
        private System.Windows.Forms.ToolStripDropDownButton _MenuExport;
        private System.Windows.Forms.ToolStripMenuItem _MenuDisplayR2Item;
        private System.Windows.Forms.ToolStripDropDownButton _MenuSettings;
        private System.Windows.Forms.ToolStripMenuItem _MenuLanguageItem;
        private System.Windows.Forms.ToolStripMenuItem _MenuLangGermanItem;
        private System.Windows.Forms.ToolStripMenuItem _MenuLangEnglItem;
        private System.Windows.Forms.ToolStripMenuItem _MenuChangeSettings;
        private System.Windows.Forms.ToolStripButton _ToolStripSelBackward;
        private System.Windows.Forms.ToolStripButton _ToolStripSelForward;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton _ToolStripSel;
        private System.Windows.Forms.ComboBox _FindField;
        private System.Windows.Forms.ToolStripMenuItem _MenuReloadItem;
        private System.Windows.Forms.SplitContainer _TextSplitContainer;
        public System.Windows.Forms.RichTextBox _TextEdit2;
        private System.Windows.Forms.Button _Splitbutton;
        private System.Windows.Forms.Panel _EditMarker;
        private System.Windows.Forms.Panel _EditMarker2;
        private System.Windows.Forms.ToolStripMenuItem _MenuSplitPaneItem;
        private System.Windows.Forms.ToolStripMenuItem _MenuDisplayFunctionBlocks;
        private System.Windows.Forms.ToolStripMenuItem _MenuDisplayR3Item;
        private System.Windows.Forms.ContextMenuStrip _ContextMenuTreeView1;
        private System.Windows.Forms.ToolStripMenuItem _compToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _openTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _openDisplayR3ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _copyNodeTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _openCUTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator _stripMenuSep1;
        private System.Windows.Forms.ToolStripSeparator _stripMenuSep2;
        private System.Windows.Forms.ToolStripSeparator _stripMenuSep3;
        private System.Windows.Forms.ToolStripMenuItem _findToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _openLRTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _openFktBlockTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _openFktBlockMoveTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _MenuReOpenItem;
        private System.Windows.Forms.ToolStripMenuItem _MenuReOpenFile1Item;
        private System.Windows.Forms.ToolStripMenuItem _MenuReOpenFile2Item;
        private System.Windows.Forms.ToolStripMenuItem _MenuReOpenFile3Item;
        private System.Windows.Forms.ToolStripMenuItem _MenuReOpenFile4Item;
        private System.Windows.Forms.ToolStripMenuItem _MenuReOpenFile5Item;
        private System.Windows.Forms.ToolStripMenuItem _openCompAllFktBlocksTable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem _treeView1ToolStripMenuItemExpand;
        private System.Windows.Forms.ToolStripMenuItem _treeView1ToolStripMenuItemCollapse;
        private System.Windows.Forms.ContextMenuStrip _ContextMenuTreeView3;
        private System.Windows.Forms.ContextMenuStrip _ContextMenuTreeView4;
        private System.Windows.Forms.ToolStripMenuItem _treeView3ToolStripMenuItemExpand;
        private System.Windows.Forms.ToolStripMenuItem _treeView3ToolStripMenuItemCollaps;
        private System.Windows.Forms.ToolStripMenuItem _treeView4ToolStripMenuItemExpand;
        private System.Windows.Forms.ToolStripMenuItem _treeView4ToolStripMenuItemCollapse;
        private System.Windows.Forms.ToolStripMenuItem _treeView4ToolStripMenuItemUp;
        private System.Windows.Forms.ToolStripMenuItem _treeView4ToolStripMenuItemDown;
        private System.Windows.Forms.ToolStripMenuItem _treeView4ToolStripMenuItemDel;
        private System.Windows.Forms.ToolStripMenuItem _treeView4ToolStripMenuItemModify;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem _treeView3ToolStripMenuItemCopyNodeText;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem _treeView3ToolStripMenuItemSearch;
        private System.Windows.Forms.ToolStripMenuItem _treeView3ToolStripMenuItemCompare;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.CheckBox _FindRegularEpression;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem _treeView3SelectAllNodes;
        private System.Windows.Forms.ToolStripMenuItem _treeView3DeselectAllNodes;
        private System.Windows.Forms.ToolStripMenuItem _openSpindleTableToolStripMenuItem;
    }
}
