using System;
using System.Collections.Generic;

using System.Windows.Forms;

using System.IO;
using System.Text;

using System.Resources;
using System.Globalization;

using System.Data;

namespace Diagdata.Dialoge
{
    public class EnhSettingsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnhSettingsDialog));
            this._treeView = new System.Windows.Forms.TreeView();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabPage4 = new System.Windows.Forms.TabPage();
            this._checkBoxDateTime = new System.Windows.Forms.CheckBox();
            this._checkBoxTimeStamp = new System.Windows.Forms.CheckBox();
            this._lblLinkToFctBFilterDialog = new System.Windows.Forms.Label();
            this._checkBoxFctBFilterInTimestampVisible = new System.Windows.Forms.CheckBox();
            this._checkBoxFctBFilterInChannelVisible = new System.Windows.Forms.CheckBox();
            this._checkBoxFctBFilterEnabled = new System.Windows.Forms.CheckBox();
            this._checkBoxVECheck = new System.Windows.Forms.CheckBox();
            this._tabPage1 = new System.Windows.Forms.TabPage();
            this._tp1ErrorText = new System.Windows.Forms.Label();
            this._tp1ProgramParameter = new System.Windows.Forms.TextBox();
            this._tp1Label2 = new System.Windows.Forms.Label();
            this._tp1Label3 = new System.Windows.Forms.Label();
            this._tp1ProgrammPath = new System.Windows.Forms.TextBox();
            this._tp1Label4 = new System.Windows.Forms.Label();
            this._tp1Label1 = new System.Windows.Forms.Label();
            this._tabPage2 = new System.Windows.Forms.TabPage();
            this._tp2ShowPasswords = new System.Windows.Forms.CheckBox();
            this._tp2IsGALVOTIXUserChkBox = new System.Windows.Forms.CheckBox();
            this._tp2GridView = new System.Windows.Forms.DataGridView();
            this._tp2ColChannel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._tp2ColFileExt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._tp2ColPwd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._tp2ColPublicKey1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._tp2ColPublicKey2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._tp2ColTraceCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._tp2Label1 = new System.Windows.Forms.Label();
            this._tabPage3 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this._tp3IsSpecialistChkBox = new System.Windows.Forms.CheckBox();
            this._tp3UserPassword = new System.Windows.Forms.TextBox();
            this._tp3IsGALVOTIXUserRadioBtn = new System.Windows.Forms.RadioButton();
            this._tp3LowerDetails = new System.Windows.Forms.CheckBox();
            this._buttonOK = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._tabControl.SuspendLayout();
            this._tabPage4.SuspendLayout();
            this._tabPage1.SuspendLayout();
            this._tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tp2GridView)).BeginInit();
            this._tabPage3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this._treeView, "_treeView");
            this._treeView.Name = "_treeView";
            this._treeView.HideSelection = false;
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this._tabPage4);
            this._tabControl.Controls.Add(this._tabPage1);
            this._tabControl.Controls.Add(this._tabPage2);
            this._tabControl.Controls.Add(this._tabPage3);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabCtrlSelectedIndexChanged);
            // 
            // _tabPage4
            // 
            resources.ApplyResources(this._tabPage4, "_tabPage4");
            this._tabPage4.Controls.Add(this._checkBoxDateTime);
            this._tabPage4.Controls.Add(this._checkBoxTimeStamp);
            this._tabPage4.Controls.Add(this._lblLinkToFctBFilterDialog);
            this._tabPage4.Controls.Add(this._checkBoxFctBFilterInTimestampVisible);
            this._tabPage4.Controls.Add(this._checkBoxFctBFilterInChannelVisible);
            this._tabPage4.Controls.Add(this._checkBoxFctBFilterEnabled);
            this._tabPage4.Controls.Add(this._checkBoxVECheck);
            this._tabPage4.Name = "_tabPage4";
            this._tabPage4.UseVisualStyleBackColor = true;
            // 
            // _checkBoxDateTime
            // 
            resources.ApplyResources(this._checkBoxDateTime, "_checkBoxDateTime");
            this._checkBoxDateTime.Name = "_checkBoxDateTime";
            this._checkBoxDateTime.UseVisualStyleBackColor = true;
            this._checkBoxDateTime.CheckedChanged += new System.EventHandler(this.tp4_OnKernelTickTimeCheckedStateChanged);
            // 
            // _checkBoxTimeStamp
            // 
            resources.ApplyResources(this._checkBoxTimeStamp, "_checkBoxTimeStamp");
            this._checkBoxTimeStamp.Name = "_checkBoxTimeStamp";
            this._checkBoxTimeStamp.UseVisualStyleBackColor = true;
            this._checkBoxTimeStamp.CheckedChanged += new System.EventHandler(this.tp4_OnKernelTickCheckedStateChanged);
            // 
            // _lblLinkToFctBFilterDialog
            // 
            resources.ApplyResources(this._lblLinkToFctBFilterDialog, "_lblLinkToFctBFilterDialog");
            this._lblLinkToFctBFilterDialog.ForeColor = System.Drawing.SystemColors.Highlight;
            this._lblLinkToFctBFilterDialog.Name = "_lblLinkToFctBFilterDialog";
            this._lblLinkToFctBFilterDialog.Click += new System.EventHandler(this.tp4_OnLinkToFctBFilterDialogClick);
            // 
            // _checkBoxFctBFilterInTimestampVisible
            // 
            resources.ApplyResources(this._checkBoxFctBFilterInTimestampVisible, "_checkBoxFctBFilterInTimestampVisible");
            this._checkBoxFctBFilterInTimestampVisible.Name = "_checkBoxFctBFilterInTimestampVisible";
            this._checkBoxFctBFilterInTimestampVisible.UseVisualStyleBackColor = true;
            this._checkBoxFctBFilterInTimestampVisible.CheckedChanged += new System.EventHandler(this.tp4_OnFctBFilterInTimestampVisibleCheckedStateChanged);
            // 
            // _checkBoxFctBFilterInChannelVisible
            // 
            resources.ApplyResources(this._checkBoxFctBFilterInChannelVisible, "_checkBoxFctBFilterInChannelVisible");
            this._checkBoxFctBFilterInChannelVisible.Name = "_checkBoxFctBFilterInChannelVisible";
            this._checkBoxFctBFilterInChannelVisible.UseVisualStyleBackColor = true;
            this._checkBoxFctBFilterInChannelVisible.CheckedChanged += new System.EventHandler(this.tp4_OnFctBFilterInChannelVisibleCheckedStateChanged);
            // 
            // _checkBoxFctBFilterEnabled
            // 
            resources.ApplyResources(this._checkBoxFctBFilterEnabled, "_checkBoxFctBFilterEnabled");
            this._checkBoxFctBFilterEnabled.Name = "_checkBoxFctBFilterEnabled";
            this._checkBoxFctBFilterEnabled.UseVisualStyleBackColor = true;
            this._checkBoxFctBFilterEnabled.CheckedChanged += new System.EventHandler(this.tp4_OnFctBFilterEnabledCheckedStateChanged);
            // 
            // _checkBoxVECheck
            // 
            resources.ApplyResources(this._checkBoxVECheck, "_checkBoxVECheck");
            this._checkBoxVECheck.Name = "_checkBoxVECheck";
            this._checkBoxVECheck.UseVisualStyleBackColor = true;
            this._checkBoxVECheck.CheckedChanged += new System.EventHandler(this.tp4_OnVECheckCheckedStateChanged);
            // 
            // _tabPage1
            // 
            resources.ApplyResources(this._tabPage1, "_tabPage1");
            this._tabPage1.Controls.Add(_tp1ErrorText);
            this._tabPage1.Controls.Add(this._tp1ProgramParameter);
            this._tabPage1.Controls.Add(this._tp1Label2);
            this._tabPage1.Controls.Add(this._tp1Label3);
            this._tabPage1.Controls.Add(this._tp1ProgrammPath);
            this._tabPage1.Controls.Add(this._tp1Label4);
            this._tabPage1.Controls.Add(this._tp1Label1);
            this._tabPage1.Name = "_tabPage1";
            this._tabPage1.UseVisualStyleBackColor = true;
            // 
            // _tp1ErrorText
            // 
            resources.ApplyResources(this._tp1ErrorText, "_tp1ErrorText");
            this._tp1ErrorText.ForeColor = System.Drawing.Color.Red;
            this._tp1ErrorText.Name = "_tp1ErrorText";
            // 
            // _tp1ProgramParameter
            // 
            resources.ApplyResources(this._tp1ProgramParameter, "_tp1ProgramParameter");
            this._tp1ProgramParameter.Name = "_tp1ProgramParameter";
            // 
            // _tp1Label2
            // 
            resources.ApplyResources(this._tp1Label2, "_tp1Label2");
            this._tp1Label2.Name = "_tp1Label2";
            // 
            // _tp1Label3
            // 
            resources.ApplyResources(this._tp1Label3, "_tp1Label3");
            this._tp1Label3.Name = "_tp1Label3";
            // 
            // _tp1ProgrammPath
            // 
            resources.ApplyResources(this._tp1ProgrammPath, "_tp1ProgrammPath");
            this._tp1ProgrammPath.Name = "_tp1ProgrammPath";
            this._tp1ProgrammPath.TextChanged += new System.EventHandler(this.tp1_onTextChangedProgrammPath);
            // 
            // _tp1Label4
            // 
            resources.ApplyResources(this._tp1Label4, "_tp1Label4");
            this._tp1Label4.Name = "_tp1Label4";
            // 
            // _tp1Label1
            // 
            resources.ApplyResources(this._tp1Label1, "_tp1Label1");
            this._tp1Label1.Name = "_tp1Label1";
            // 
            // _tabPage2
            // 
            resources.ApplyResources(this._tabPage2, "_tabPage2");
            this._tabPage2.Controls.Add(this._tp2ShowPasswords);
            this._tabPage2.Controls.Add(this._tp2IsGALVOTIXUserChkBox);
            this._tabPage2.Controls.Add(this._tp2GridView);
            this._tabPage2.Controls.Add(this._tp2Label1);
            this._tabPage2.Name = "_tabPage2";
            this._tabPage2.UseVisualStyleBackColor = true;
            // 
            // _tp2ShowPasswords
            // 
            resources.ApplyResources(this._tp2ShowPasswords, "_tp2ShowPasswords");
            this._tp2ShowPasswords.Name = "_tp2ShowPasswords";
            this._tp2ShowPasswords.CheckedChanged += new System.EventHandler(this.tp2_onCheckChangedShowPasswords);
            this._tp2ShowPasswords.UseVisualStyleBackColor = true;
            // 
            // _tp2IsGALVOTIXUserChkBox
            // 
            resources.ApplyResources(this._tp2IsGALVOTIXUserChkBox, "_tp2IsGALVOTIXUserChkBox");
            this._tp2IsGALVOTIXUserChkBox.Name = "_tp2IsGALVOTIXUserChkBox";
            this._tp2IsGALVOTIXUserChkBox.UseVisualStyleBackColor = true;
            this._tp2IsGALVOTIXUserChkBox.CheckedChanged += new System.EventHandler(this.tp2_OnUserChkBoxChanged);
            // 
            // _tp2GridView
            // 
            resources.ApplyResources(this._tp2GridView, "_tp2GridView");
            this._tp2GridView.AllowUserToAddRows = false;
            this._tp2GridView.AllowUserToDeleteRows = false;
            this._tp2GridView.AllowUserToResizeRows = false;
            this._tp2GridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._tp2GridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._tp2ColChannel,
            this._tp2ColFileExt,
            this._tp2ColPwd,
            this._tp2ColPublicKey1,
            this._tp2ColPublicKey2,
            this._tp2ColTraceCode});
            this._tp2GridView.Name = "_tp2GridView";
            this._tp2GridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this._tp2GridView.RowHeadersVisible = false;
            this._tp2GridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.onCellFormatting);
            this._tp2GridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(onEditingControlShowing);
            this._tp2GridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tp2_GridViewOnKeyDown);
            // 
            // _tp2ColChannel
            // 
            resources.ApplyResources(this._tp2ColChannel, "_tp2ColChannel");
            this._tp2ColChannel.Name = "_tp2ColChannel";
            // 
            // _tp2ColFileExt
            // 
            resources.ApplyResources(this._tp2ColFileExt, "_tp2ColFileExt");
            this._tp2ColFileExt.Name = "_tp2ColFileExt";
            this._tp2ColFileExt.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this._tp2ColFileExt.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // _tp2ColPwd
            // 
            resources.ApplyResources(this._tp2ColPwd, "_tp2ColPwd");
            this._tp2ColPwd.Name = "_tp2ColPwd";
            this._tp2ColPwd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // _tp2ColPublicKey1
            // 
            resources.ApplyResources(this._tp2ColPublicKey1, "_tp2ColPublicKey1");
            this._tp2ColPublicKey1.Name = "_tp2ColPublicKey1";
            // 
            // _tp2ColPublicKey2
            // 
            resources.ApplyResources(this._tp2ColPublicKey2, "_tp2ColPublicKey2");
            this._tp2ColPublicKey2.Name = "_tp2ColPublicKey2";
            // 
            // _tp2ColTraceCode
            // 
            resources.ApplyResources(this._tp2ColTraceCode, "_tp2ColTraceCode");
            this._tp2ColTraceCode.Name = "_tp2ColTraceCode";
            // 
            // _tp2Label1
            // 
            resources.ApplyResources(this._tp2Label1, "_tp2Label1");
            this._tp2Label1.Name = "_tp2Label1";
            // 
            // _tabPage3
            // 
            resources.ApplyResources(this._tabPage3, "_tabPage3");
            this._tabPage3.Controls.Add(this.groupBox1);
            this._tabPage3.Controls.Add(this._tp3LowerDetails);
            this._tabPage3.Name = "_tabPage3";
            this._tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._tp3IsSpecialistChkBox);
            this.groupBox1.Controls.Add(this._tp3UserPassword);
            this.groupBox1.Controls.Add(this._tp3IsGALVOTIXUserRadioBtn);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tp3IsSpecialistChkBox
            // 
            resources.ApplyResources(this._tp3IsSpecialistChkBox, "_tp3IsSpecialistChkBox");
            this._tp3IsSpecialistChkBox.Name = "_tp3IsSpecialistChkBox";
            this._tp3IsSpecialistChkBox.UseVisualStyleBackColor = true;
            this._tp3IsSpecialistChkBox.CheckedChanged += new System.EventHandler(this.tp3_OnSpecialistChkBoxChanged);
            // 
            // _tp3UserPassword
            // 
            resources.ApplyResources(this._tp3UserPassword, "_tp3UserPassword");
            this._tp3UserPassword.Name = "_tp3UserPassword";
            this._tp3UserPassword.UseSystemPasswordChar = true;
            this._tp3UserPassword.TextChanged += new System.EventHandler(this.tp3_OnUserPasswordChanged);
            // 
            // _tp3IsGALVOTIXUserRadioBtn
            // 
            resources.ApplyResources(this._tp3IsGALVOTIXUserRadioBtn, "_tp3IsGALVOTIXUserRadioBtn");
            this._tp3IsGALVOTIXUserRadioBtn.Name = "_tp3IsGALVOTIXUserRadioBtn";
            this._tp3IsGALVOTIXUserRadioBtn.TabStop = true;
            this._tp3IsGALVOTIXUserRadioBtn.UseVisualStyleBackColor = true;
            // 
            // _tp3LowerDetails
            // 
            resources.ApplyResources(this._tp3LowerDetails, "_tp3LowerDetails");
            this._tp3LowerDetails.Name = "_tp3LowerDetails";
            this._tp3LowerDetails.UseVisualStyleBackColor = true;
            this._tp3LowerDetails.CheckedChanged += new System.EventHandler(this.tp3_OnLowerDetailsChkBoxChanged);
            // 
            // _buttonOK
            // 
            resources.ApplyResources(this._buttonOK, "_buttonOK");
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this.main_OnSaveClose);
            // 
            // _buttonCancel
            // 
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            this._buttonCancel.Click += new System.EventHandler(this.main_OnAbortClose);
            // 
            // EnhSettingsDialog
            // 
            this.AcceptButton = this._buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._treeView);
            this.Controls.Add(this._tabControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnhSettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._tabControl.ResumeLayout(false);
            this._tabPage4.ResumeLayout(false);
            this._tabPage4.PerformLayout();
            this._tabPage1.ResumeLayout(false);
            this._tabPage1.PerformLayout();
            this._tabPage2.ResumeLayout(false);
            this._tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tp2GridView)).EndInit();
            this._tabPage3.ResumeLayout(false);
            this._tabPage3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.TreeView _treeView;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tabPage1;
        private System.Windows.Forms.TextBox _tp1ProgramParameter;
        private System.Windows.Forms.Label _tp1Label2;
        private System.Windows.Forms.Label _tp1Label3;
        private System.Windows.Forms.TextBox _tp1ProgrammPath;
        private System.Windows.Forms.Label _tp1Label4;
        private System.Windows.Forms.Label _tp1Label1;
        private System.Windows.Forms.TabPage _tabPage2;
        private System.Windows.Forms.DataGridView _tp2GridView;
        private System.Windows.Forms.Label _tp2Label1;
        private System.Windows.Forms.TabPage _tabPage3;
        private System.Windows.Forms.RadioButton _tp3IsGALVOTIXUserRadioBtn;
        private System.Windows.Forms.TextBox _tp3UserPassword;
        private System.Windows.Forms.Button _buttonOK;
        private System.Windows.Forms.Button _buttonCancel;
        private System.Windows.Forms.CheckBox _tp3LowerDetails;
        private System.Windows.Forms.DataGridViewTextBoxColumn _tp2ColChannel;
        private System.Windows.Forms.DataGridViewTextBoxColumn _tp2ColFileExt;
        private System.Windows.Forms.DataGridViewTextBoxColumn _tp2ColPwd;
        private System.Windows.Forms.DataGridViewTextBoxColumn _tp2ColPublicKey1;
        private System.Windows.Forms.DataGridViewTextBoxColumn _tp2ColPublicKey2;
        private System.Windows.Forms.DataGridViewTextBoxColumn _tp2ColTraceCode;
        private System.Windows.Forms.CheckBox _tp2IsGALVOTIXUserChkBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox _tp3IsSpecialistChkBox;
        private System.Windows.Forms.CheckBox _tp2ShowPasswords;
        private System.Windows.Forms.Label _tp1ErrorText;
        private System.Windows.Forms.TabPage _tabPage4;
        private System.Windows.Forms.CheckBox _checkBoxVECheck;
        private System.Windows.Forms.Label _lblLinkToFctBFilterDialog;
        private System.Windows.Forms.CheckBox _checkBoxFctBFilterEnabled;
        private System.Windows.Forms.CheckBox _checkBoxFctBFilterInChannelVisible;
        private System.Windows.Forms.CheckBox _checkBoxFctBFilterInTimestampVisible;
        private System.Windows.Forms.CheckBox _checkBoxTimeStamp;
        private System.Windows.Forms.CheckBox _checkBoxDateTime;

        public EnhSettingsDialog(Settings settings)
        {
            InitializeComponent();
            mSettings = settings;

            _tabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            _tabControl.ItemSize = new System.Drawing.Size(0, 1);
            _tabControl.Appearance = System.Windows.Forms.TabAppearance.Buttons;

            for (int i = 0; i < _tabControl.TabPages.Count; i++)
            {
                System.Windows.Forms.TabPage tabPage = _tabControl.TabPages[i];
                if (tabPage != _tabPage2)
                {
                    _treeView.Nodes.Add(new TabTreeNode(tabPage));
                }
                else
                {
                    if ((mSettings.EncryptDll) && (mSettings.FileEncrypted))
                    {
                        _treeView.Nodes.Add(new TabTreeNode(tabPage));
                    }
                }
            }

            _treeView.AfterSelect += new TreeViewEventHandler(treeView_SelectedIndexChanged);
            _treeView.SelectedNode = _treeView.Nodes[0];

            CompareProgPath = settings.CompareProgram;
            CompareCmdLine = settings.CompareCmdLine;

            switch (settings.Visibilty)
            {
                case Settings.Visibility.ShowAll:
                    _tp3LowerDetails.CheckState = System.Windows.Forms.CheckState.Unchecked;
                    break;
                case Settings.Visibility.Fewer:
                    _tp3LowerDetails.CheckState = System.Windows.Forms.CheckState.Checked;
                    break;
            }

            tp2_UpdateViewElements();
            tp2_UpdatePasswordTable();
            tp3_UpdateViewElements();
            tp4_UpdateViewElement();
        }

        private void treeView_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.TreeView treeView = (System.Windows.Forms.TreeView)sender;
            if (treeView.SelectedNode == null)
            {
                return;
            }
            TabTreeNode tabTreeNode = (TabTreeNode)(treeView.SelectedNode);
            _tabControl.SelectedTab = tabTreeNode.TabPage;
            treeView.Focus();
        }

        public string CompareProgPath
        {
            get
            {
                return _tp1ProgrammPath.Text;
            }
            set
            {
                _tp1ProgrammPath.Text = value;
            }
        }

        public string CompareCmdLine
        {
            get
            {
                return _tp1ProgramParameter.Text;
            }
            set
            {
                _tp1ProgramParameter.Text = value;
            }
        }

        // update page 2 elements

        private void tp2_UpdateViewElements()
        {
            _tp2IsGALVOTIXUserChkBox.Visible = ((mSettings.UserAccount == Settings.Account.GALVOTIX) && !mSettings.mOldEncryptedStyle);

            if (mSettings.UseGALVOTIXEncrytionPW)
            {
                _tp2IsGALVOTIXUserChkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            }
            else
            {
                _tp2IsGALVOTIXUserChkBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }
        }

        // update page 3 elements

        private void tp3_UpdateViewElements()
        {
            if (mSettings.IsAdminUser())
            {
                _tp3IsSpecialistChkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            }
            else
            {
                _tp3IsSpecialistChkBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }

            bool isGALVOTIXUser = (mSettings.UserAccount == Settings.Account.GALVOTIX);

            _tp3IsGALVOTIXUserRadioBtn.Checked = isGALVOTIXUser;
            _tp3IsGALVOTIXUserRadioBtn.Visible = isGALVOTIXUser;

            _tp3LowerDetails.Visible = false;
            _tp3LowerDetails.Enabled = false;
        }

        // update page 4 elements

        private void tp4_UpdateViewElement()
        {
            if (mSettings.VECheckEnabled)
            {
                _checkBoxVECheck.CheckState = System.Windows.Forms.CheckState.Checked;
            }
            else
            {
                _checkBoxVECheck.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }

            if (mSettings.FctBFilterEnabled)
            {
                _lblLinkToFctBFilterDialog.Enabled = true;
                _checkBoxFctBFilterEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
                _checkBoxFctBFilterInChannelVisible.Enabled = true;
                _checkBoxFctBFilterInTimestampVisible.Enabled = true;
            }
            else
            {
                _lblLinkToFctBFilterDialog.Enabled = false;
                _checkBoxFctBFilterEnabled.CheckState = System.Windows.Forms.CheckState.Unchecked;
                _checkBoxFctBFilterInChannelVisible.Enabled = false;
                _checkBoxFctBFilterInTimestampVisible.Enabled = false;
            }

            if (mSettings.FctBFilterInChannelVisible)
            {
                _checkBoxFctBFilterInChannelVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            }
            else
            {
                _checkBoxFctBFilterInChannelVisible.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }

            if (mSettings.FctBFilterInTimestampVisible)
            {
                _checkBoxFctBFilterInTimestampVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            }
            else
            {
                _checkBoxFctBFilterInTimestampVisible.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }

            if (mSettings.TickToTimeEnabled)
            {
                _checkBoxTimeStamp.CheckState = System.Windows.Forms.CheckState.Checked;
                if (mSettings.TickToDateEnabled)
                {
                    _checkBoxDateTime.CheckState = System.Windows.Forms.CheckState.Checked;
                }
                else
                {
                    _checkBoxDateTime.CheckState = System.Windows.Forms.CheckState.Unchecked;
                }
            }
            else
            {
                _checkBoxTimeStamp.CheckState = System.Windows.Forms.CheckState.Unchecked;
                if (mSettings.TickToDateEnabled)
                {
                    _checkBoxDateTime.CheckState = System.Windows.Forms.CheckState.Checked;
                }
                else
                {
                    _checkBoxDateTime.CheckState = System.Windows.Forms.CheckState.Unchecked;
                }
                _checkBoxDateTime.Enabled = false;
            }

        }

        // util functions

        private static string GetTranslatedString(string text)
        {
            if (text == "")
            {
                return "";
            }

            string s = _resMgr.GetString(text);
            if (s == null)
            {
                return text;
            }

            return s;
        }

        protected static System.Resources.ResourceManager _resMgr = new System.Resources.ResourceManager("Diagdata.Res.Translate", System.Reflection.Assembly.GetExecutingAssembly());

        private readonly Settings mSettings;

        // helper functions:

        private void main_OnSaveClose(object sender, System.EventArgs e)
        {
            if (_tp1ProgrammPath.Text.Length > 0)
            {
                if ((_tp1ProgramParameter.Text.IndexOf("%1") == -1) || (_tp1ProgramParameter.Text.IndexOf("%2") == -1))
                {
                    if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                    {
                        MessageBox.Show("Parameter %1 und/oder %2 fehlen",
                            "Falsche Programmparameter", MessageBoxButtons.OK);
                    }
                    else
                    {
                        MessageBox.Show("Missing parameter %1 and/or %2",
                            "Wrong program parameter ", MessageBoxButtons.OK);
                    }
                    return;
                }
            }

            DialogResult = DialogResult.OK;
        }

        private void main_OnAbortClose(object sender, System.EventArgs e)
        {
            Close();
        }

        private void tp3_OnUserPasswordChanged(object sender, System.EventArgs e)
        {
            /* user is GALVOTIX?
             */
            if (mSettings.GALVOTIXDomain)
            {
                _tp3UserPassword.Text = "";
                return;
            }
            /* user is specialist? */
            if (mSettings.IsKnownUser(_tp3UserPassword.Text))
            {
                _tp3UserPassword.Text = "";
            }

            tp3_UpdateViewElements();
        }

        public Settings GetSettings()
        {
            return new Settings(mSettings)
            {
                PwTokens = tp2_MergeGridData(mSettings.PwTokens),
                CompareProgram = CompareProgPath,
                CompareCmdLine = CompareCmdLine
            };
        }

        private List<Settings.PwToken> tp2_MergeGridData(List<Settings.PwToken> oldList)
        {
            /* merge grid data to settings object ..
             */
            DataTable dt = (DataTable)_tp2GridView.DataSource;
            if (dt == null)
            {
                return oldList;
            }

            List<Settings.PwToken> pwTokens = new List<Settings.PwToken>();
            string galvotixPw = mSettings.GALVOTIXEncryptPW();

            for (int ro = 0; ro < dt.Rows.Count; ro++)
            {
                DataRow dtRow = dt.Rows[ro];
                Settings.PwToken pwToken = tp2_ReadGridRow(ro, ref dt, ref dtRow);

                if (mSettings.UseGALVOTIXEncrytionPW)
                {
                    galvotixPw = pwToken.passwordGALVOTIX;
                    for (int p = 0; p < oldList.Count; p++)
                    {
                        Settings.PwToken newPwToken = oldList[p];
                        newPwToken.passwordGALVOTIX = galvotixPw;
                        pwTokens.Add(newPwToken);
                    }
                    break;
                }
                else
                {
                    pwToken.passwordGALVOTIX = galvotixPw;
                    pwTokens.Add(pwToken);
                }
            }

            return pwTokens;
        }

        private Settings.PwToken tp2_ReadGridRow(int ro, ref DataTable dt, ref DataRow dtRow)
        {
            Settings.PwToken pwToken = new Settings.PwToken();

            for (int co = 0; co < dt.Columns.Count; co++)
            {
                switch (dt.Columns[co].ColumnName)
                {
                    case "Kanal":
                    case "Channel":
                        if (dtRow[co].ToString() == "")
                        {
                            pwToken.channel = -1;
                            break;
                        }
                        try
                        {
                            pwToken.channel = int.Parse(dtRow[co].ToString());
                        }
                        catch
                        {
                            MessageBox.Show(GetTranslatedString("MSG11")
                               + " " + ro.ToString() + " / " + dtRow[co].ToString()
                               + GetTranslatedString("MSG12"),
                               GetTranslatedString("MSGHeader8"),
                                MessageBoxButtons.OK);

                            pwToken.channel = -1;
                        }
                        break;
                    case "Dateiendung":
                    case "Fileextension":
                        pwToken.fileExtension = dtRow[co].ToString();
                        break;
                    case "Passwort":
                    case "Password":
                        if (mSettings.UseGALVOTIXEncrytionPW)
                        {
                            pwToken.passwordGALVOTIX = dtRow[co].ToString();
                        }
                        else
                        {
                            pwToken.passwordCustomer = dtRow[co].ToString();
                        }
                        break;
                    case "hiddenPublicKey1":
                        pwToken.publicKeyGALVOTIX = dtRow[co].ToString();
                        break;
                    case "hiddenPublicKey2":
                        pwToken.publicKeyCustomer = dtRow[co].ToString();
                        break;
                    case "hiddenTraceCode":
                        pwToken.encryptionTag = dtRow[co].ToString();
                        break;
                }
            }
            return pwToken;
        }

        private void tp2_RdTableAttributes(
            ref DataTable table, ref bool[] visible,
            ref int[] width, ref string[] toolTip
            )
        {
            for (int j = 0; j < (_tp2GridView.Columns.Count); j++)
            {
                visible[j] = _tp2GridView.Columns[j].Visible;
                width[j] = _tp2GridView.Columns[j].Width;
                toolTip[j] = _tp2GridView.Columns[j].ToolTipText;

                string headerCell = _tp2GridView.Columns[j].HeaderCell.Value.ToString();
                if ((headerCell == "Kanal") || (headerCell == "Channel"))
                {
                    table.Columns.Add(headerCell, typeof(int));
                }
                else
                {
                    table.Columns.Add(headerCell, typeof(string));
                }
            }
        }

        private void tp_WrTableAttributes(
            ref DataTable table, ref bool[] visible,
            ref int[] width, ref string[] toolTip
            )
        {

            _tp2GridView.Columns.Clear();
            _tp2GridView.DataSource = table;

            for (int j = 0; j < (_tp2GridView.Columns.Count); j++)
            {
                _tp2GridView.Columns[j].Visible = visible[j];
                _tp2GridView.Columns[j].Width = width[j];
                _tp2GridView.Columns[j].ToolTipText = toolTip[j];
            }
            _tp2GridView.Columns[0].ReadOnly = true;
            _tp2GridView.Columns[1].ReadOnly = true;
        }

        /***
         *       tp2 <- GALVOTIX 
         */
        private void tp2_FillTableGALVOTIX(
            ref DataTable table, ref bool[] visible
            )
        {
            string galvotixPw = "";

            /* use the first PwToken in list that has a password
             */
            for (int p = 0; p < mSettings.PwTokens.Count; p++)
            {
                Settings.PwToken pwToken = mSettings.PwTokens[p];
                if (pwToken.HasNoGALVOTIXPassword())
                {
                    continue;
                }
                /* use first password in list
                 */
                galvotixPw = pwToken.passwordGALVOTIX;
                break;
            }

            /* fill one row only ..
             */
            DataRow dtRow = table.NewRow();
            dtRow[0] = 1;             /* first column: channel */
            dtRow[1] = "-all-";       /* second column: file extension */
            dtRow[2] = galvotixPw;         /* third column: password */
            dtRow[3] = "";            /* fourth column: no public key */
            dtRow[4] = "";            /* fifth column: no public key */
            dtRow[5] = "/...:";       /* sixth column: encryption tag */
            table.Rows.Add(dtRow);

            visible[0] = false;
            visible[1] = true;

            table.Columns[0].ReadOnly = true;
            table.Columns[1].ReadOnly = true;
        }
        /***
         *       tp2 <- passwords
         */
        private void tp_FillTableCustomer(
            ref DataTable table, ref bool[] visible
            )
        {
            /* fill rows ..
             */
            for (int p = 0; p < mSettings.PwTokens.Count; p++)
            {
                Settings.PwToken pwToken = mSettings.PwTokens[p];

                DataRow dtRow = table.NewRow();
                dtRow[0] = pwToken.channel;         /* first column: channel */
                dtRow[1] = pwToken.fileExtension;   /* second column: file extension */
                dtRow[2] = pwToken.passwordCustomer; /* third column: password */
                dtRow[3] = pwToken.publicKeyGALVOTIX;    /* fourth column: public key */
                dtRow[4] = pwToken.publicKeyCustomer;    /* fifth column: public key */
                dtRow[5] = pwToken.encryptionTag;   /* sixth column: encryption tag */
                table.Rows.Add(dtRow);
            }

            visible[0] = true;
            visible[1] = true;

            table.Columns[0].ReadOnly = true;
            table.Columns[1].ReadOnly = true;
        }

        private void tp2_UpdatePasswordTable()
        {
            DataTable tbl = new DataTable();

            bool[] visible = new bool[(_tp2GridView.Columns.Count)];
            int[] width = new int[(_tp2GridView.Columns.Count)];
            string[] toolTip = new string[(_tp2GridView.Columns.Count)];

            tp2_RdTableAttributes(ref tbl, ref visible, ref width, ref toolTip);

            if (mSettings.UseGALVOTIXEncrytionPW || mSettings.mOldEncryptedStyle)
            {
                tp2_FillTableGALVOTIX(ref tbl, ref visible);
            }
            else
            {
                tp_FillTableCustomer(ref tbl, ref visible);
            }

            tp_WrTableAttributes(ref tbl, ref visible, ref width, ref toolTip);
        }

        private void tp2_OnUserChkBoxChanged(object sender, System.EventArgs e)
        {
            System.Windows.Forms.CheckBox checkBox = (System.Windows.Forms.CheckBox)sender;
            List<Settings.PwToken> tmpList = tp2_MergeGridData(mSettings.PwTokens);
            if (tmpList.Count == 0)
            {
                return;
            }

            mSettings.PwTokens = tmpList;
            mSettings.UseGALVOTIXEncrytionPW = false;

            if (checkBox.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                if (mSettings.GALVOTIXDomain)
                {
                    mSettings.UseGALVOTIXEncrytionPW = true;
                }
                if (mSettings.UserAccount == Settings.Account.GALVOTIX)
                {
                    mSettings.UseGALVOTIXEncrytionPW = true;
                }
            }

            tp2_UpdatePasswordTable();
        }

        private void tp3_OnLowerDetailsChkBoxChanged(object sender, System.EventArgs e)
        {
            System.Windows.Forms.CheckBox checkBox = (System.Windows.Forms.CheckBox)sender;
            if (checkBox.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                mSettings.Visibilty = Settings.Visibility.Fewer;
                return;
            }
            mSettings.Visibilty = Settings.Visibility.ShowAll;
        }

        private void tp3_OnSpecialistChkBoxChanged(object sender, System.EventArgs e)
        {
            tp3_UpdateViewElements();
        }

        private void OnTabCtrlSelectedIndexChanged(object sender, System.EventArgs e)
        {
            List<Settings.PwToken> tmpList = tp2_MergeGridData(mSettings.PwTokens);
            if (tmpList.Count > 0)
            {
                mSettings.PwTokens = tmpList;
            }

            tp2_UpdateViewElements();
            tp2_UpdatePasswordTable();
        }

        private void onCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (_tp2ShowPasswords.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                return;
            }

            if (e.ColumnIndex == 2 && e.Value != null)
            {
                DataGridView dgv = sender as DataGridView;
                dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag = e.Value;
                e.Value = new string('*', e.Value.ToString().Length);
            }
        }

        private void onEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (_tp2ShowPasswords.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                return;
            }

            if ((sender as DataGridView).CurrentCell.ColumnIndex == 2)
            {
                TextBox tb = e.Control as TextBox;
                if (tb != null)
                {
                    tb.UseSystemPasswordChar = true;
                }
            }
        }

        private void tp2_onCheckChangedShowPasswords(object sender, EventArgs e)
        {
            List<Settings.PwToken> tmpList = tp2_MergeGridData(mSettings.PwTokens);
            if (tmpList.Count > 0)
            {
                mSettings.PwTokens = tmpList;
            }

            tp2_UpdatePasswordTable();
        }

        private void tp2_GridViewOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                _buttonOK.PerformClick();
            }
        }

        private void tp1_onTextChangedProgrammPath(object sender, EventArgs e)
        {
            if (!File.Exists(CompareProgPath))
            {
                _tp1ErrorText.Visible = true;
            }
            else
            {
                _tp1ErrorText.Visible = false;
            }
        }

        private void tp4_OnVECheckCheckedStateChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkBox = (System.Windows.Forms.CheckBox)sender;
            if (checkBox.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                mSettings.VECheckEnabled = true;
                return;
            }
            mSettings.VECheckEnabled = false;
        }

        private void tp4_OnFctBFilterEnabledCheckedStateChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkBox = (System.Windows.Forms.CheckBox)sender;
            if (checkBox.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                mSettings.FctBFilterEnabled = true;
                _lblLinkToFctBFilterDialog.Enabled = true;
                _checkBoxFctBFilterInChannelVisible.Enabled = true;
                _checkBoxFctBFilterInTimestampVisible.Enabled = true;
                return;
            }
            mSettings.FctBFilterEnabled = false;
            _lblLinkToFctBFilterDialog.Enabled = false;
            _checkBoxFctBFilterInChannelVisible.Enabled = false;
            _checkBoxFctBFilterInTimestampVisible.Enabled = false;
        }

        private void tp4_OnFctBFilterInChannelVisibleCheckedStateChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkBox = (System.Windows.Forms.CheckBox)sender;
            if (checkBox.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                mSettings.FctBFilterInChannelVisible = true;
                return;
            }
            mSettings.FctBFilterInChannelVisible = false;
        }

        private void tp4_OnFctBFilterInTimestampVisibleCheckedStateChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkBox = (System.Windows.Forms.CheckBox)sender;
            if (checkBox.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                mSettings.FctBFilterInTimestampVisible = true;
                return;
            }
            mSettings.FctBFilterInTimestampVisible = false;
        }

        private void tp4_OnLinkToFctBFilterDialogClick(object sender, EventArgs e)
        {
            if (_lblLinkToFctBFilterDialog.Enabled)
            {
                FunctionBlockFilterDialog functionBlockFilterDialog = new FunctionBlockFilterDialog(mSettings);
                functionBlockFilterDialog.ShowDialog();
            }
        }

        private void tp4_OnKernelTickCheckedStateChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkBox = (System.Windows.Forms.CheckBox)sender;

            if (checkBox.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                mSettings.TickToTimeEnabled = true;
                _checkBoxDateTime.Enabled = true;
            }
            else
            {
                mSettings.TickToTimeEnabled = false;
                _checkBoxDateTime.Enabled = false;
            }
        }

        private void tp4_OnKernelTickTimeCheckedStateChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkBox = (System.Windows.Forms.CheckBox)sender;
            if (checkBox.CheckState == System.Windows.Forms.CheckState.Checked)
            {
                mSettings.TickToDateEnabled = true;
            }
            else
            {
                mSettings.TickToDateEnabled = false;
            }
        }
    }
}
