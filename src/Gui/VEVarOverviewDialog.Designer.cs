namespace Diagdata.Gui
{
    partial class VEVarOverviewDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VEVarOverviewDialog));
            this.SplitContainer = new System.Windows.Forms.SplitContainer();
            this.DataGridViewTop = new System.Windows.Forms.DataGridView();
            this.DataGridViewDetail = new System.Windows.Forms.DataGridView();
            this.ButtonClose = new System.Windows.Forms.Button();
            this.ButtonPrevError = new System.Windows.Forms.Button();
            this.ButtonNextError = new System.Windows.Forms.Button();
            this.CheckBoxOnlyErrors = new System.Windows.Forms.CheckBox();
            this.CheckBoxOnlyWarning = new System.Windows.Forms.CheckBox();
            this.ButtonSortBy = new System.Windows.Forms.Button();
            this.TextBox = new System.Windows.Forms.TextBox();
            this.ListBox = new System.Windows.Forms.ListBox();
            this.Label = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).BeginInit();
            this.SplitContainer.Panel1.SuspendLayout();
            this.SplitContainer.Panel2.SuspendLayout();
            this.SplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewDetail)).BeginInit();
            this.SuspendLayout();
            // 
            // SplitContainer
            // 
            resources.ApplyResources(this.SplitContainer, "SplitContainer");
            this.SplitContainer.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.SplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SplitContainer.Name = "SplitContainer";
            // 
            // SplitContainer.Panel1
            // 
            resources.ApplyResources(this.SplitContainer.Panel1, "SplitContainer.Panel1");
            this.SplitContainer.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.SplitContainer.Panel1.Controls.Add(this.DataGridViewTop);
            // 
            // SplitContainer.Panel2
            // 
            resources.ApplyResources(this.SplitContainer.Panel2, "SplitContainer.Panel2");
            this.SplitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.SplitContainer.Panel2.Controls.Add(this.DataGridViewDetail);
            this.SplitContainer.TabStop = false;
            // 
            // DataGridViewTop
            // 
            resources.ApplyResources(this.DataGridViewTop, "DataGridViewTop");
            this.DataGridViewTop.AllowUserToAddRows = false;
            this.DataGridViewTop.AllowUserToOrderColumns = true;
            this.DataGridViewTop.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridViewTop.Name = "DataGridViewTop";
            this.DataGridViewTop.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridView_CellClick);
            this.DataGridViewTop.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnDataGridView_KeyUp);
            // 
            // DataGridViewDetail
            // 
            resources.ApplyResources(this.DataGridViewDetail, "DataGridViewDetail");
            this.DataGridViewDetail.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.DataGridViewDetail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridViewDetail.Name = "DataGridViewDetail";
            // 
            // ButtonClose
            // 
            resources.ApplyResources(this.ButtonClose, "ButtonClose");
            this.ButtonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonClose.Name = "ButtonClose";
            this.ButtonClose.UseVisualStyleBackColor = true;
            this.ButtonClose.Click += new System.EventHandler(this.OnButton_Close_Click);
            // 
            // ButtonPrevError
            // 
            resources.ApplyResources(this.ButtonPrevError, "ButtonPrevError");
            this.ButtonPrevError.Name = "ButtonPrevError";
            this.ButtonPrevError.UseVisualStyleBackColor = true;
            this.ButtonPrevError.Click += new System.EventHandler(this.OnButton_PrevError_Click);
            // 
            // ButtonNextError
            // 
            resources.ApplyResources(this.ButtonNextError, "ButtonNextError");
            this.ButtonNextError.Name = "ButtonNextError";
            this.ButtonNextError.UseVisualStyleBackColor = true;
            this.ButtonNextError.Click += new System.EventHandler(this.OnButton_NextError_Click);
            // 
            // CheckBoxOnlyErrors
            // 
            resources.ApplyResources(this.CheckBoxOnlyErrors, "CheckBoxOnlyErrors");
            this.CheckBoxOnlyErrors.Name = "CheckBoxOnlyErrors";
            this.CheckBoxOnlyErrors.UseVisualStyleBackColor = true;
            this.CheckBoxOnlyErrors.CheckedChanged += new System.EventHandler(this.OnCheckBox_OnlyErrors_CheckedChange);
            // 
            // CheckBoxOnlyWarning
            // 
            resources.ApplyResources(this.CheckBoxOnlyWarning, "CheckBoxOnlyWarning");
            this.CheckBoxOnlyWarning.Name = "CheckBoxOnlyWarning";
            this.CheckBoxOnlyWarning.UseVisualStyleBackColor = true;
            this.CheckBoxOnlyWarning.CheckedChanged += new System.EventHandler(this.OnCheckBox_OnlyWarning_CheckedChanged);
            // 
            // ButtonSortBy
            // 
            resources.ApplyResources(this.ButtonSortBy, "ButtonSortBy");
            this.ButtonSortBy.Name = "ButtonSortBy";
            this.ButtonSortBy.UseVisualStyleBackColor = true;
            this.ButtonSortBy.Click += new System.EventHandler(this.OnButton_SortBy_Click);
            // 
            // TextBox
            // 
            resources.ApplyResources(this.TextBox, "TextBox");
            this.TextBox.Name = "TextBox";
            this.TextBox.TextChanged += new System.EventHandler(this.OnFindBox_TextChanged);
            // 
            // ListBox
            // 
            resources.ApplyResources(this.ListBox, "ListBox");
            this.ListBox.FormattingEnabled = true;
            this.ListBox.Name = "ListBox";
            this.ListBox.SelectedIndexChanged += new System.EventHandler(this.OnListBox_SelectedIndexChanged);
            // 
            // Label
            // 
            resources.ApplyResources(this.Label, "Label");
            this.Label.Name = "Label";
            // 
            // VEVarOverviewDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.CancelButton = this.ButtonClose;
            this.Controls.Add(this.ListBox);
            this.Controls.Add(this.SplitContainer);
            this.Controls.Add(this.Label);
            this.Controls.Add(this.TextBox);
            this.Controls.Add(this.ButtonSortBy);
            this.Controls.Add(this.CheckBoxOnlyWarning);
            this.Controls.Add(this.CheckBoxOnlyErrors);
            this.Controls.Add(this.ButtonNextError);
            this.Controls.Add(this.ButtonPrevError);
            this.Controls.Add(this.ButtonClose);
            this.Name = "VEVarOverviewDialog";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnButton_Close);
            this.SplitContainer.Panel1.ResumeLayout(false);
            this.SplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).EndInit();
            this.SplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewDetail)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button ButtonClose;
        private System.Windows.Forms.Button ButtonPrevError;
        private System.Windows.Forms.Button ButtonNextError;
        private System.Windows.Forms.CheckBox CheckBoxOnlyErrors;
        private System.Windows.Forms.DataGridView DataGridViewTop;
        private System.Windows.Forms.CheckBox CheckBoxOnlyWarning;
        private System.Windows.Forms.Button ButtonSortBy;
        private System.Windows.Forms.TextBox TextBox;
        private System.Windows.Forms.ListBox ListBox;
        private System.Windows.Forms.Label Label;
        private System.Windows.Forms.SplitContainer SplitContainer;
        private System.Windows.Forms.DataGridView DataGridViewDetail;
    }
}
