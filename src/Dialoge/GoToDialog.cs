/*
 * Small prompt: the caller sets Description and a preset TextBox value, shows the form and reads
 * TextBox back after it closes. Cancel empties the text so the caller gets an empty string, while
 * OK and the Return key close with the text kept.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Diagdata.Dialoge
{
    public class GoToDialog : Form
    {
        private IContainer components;
        private Label _Description;
        private TextBox _TextBox;
        private Button Ok;
        private Button Cancel;

        public GoToDialog()
        {
            InitializeComponent();
        }

        public string TextBox
        {
            get => _TextBox.Text;
            set
            {
                _TextBox.Text = value;
                // Selecting all lets the user overwrite the preset value just by typing.
                _TextBox.SelectAll();
            }
        }

        public string Description
        {
            get => _Description.Text;
            set => _Description.Text = value;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            _TextBox.Text = "";
            Close();
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void findKeyDown(object sender, KeyEventArgs e)
        {
            // Return closes the form straight from the text box without the OK button.
            if (e.KeyCode == Keys.Return)
                Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GoToDialog));
            this._Description = new System.Windows.Forms.Label();
            this._TextBox = new System.Windows.Forms.TextBox();
            this.Ok = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _Description
            // 
            resources.ApplyResources(this._Description, "_Description");
            this._Description.Name = "_Description";
            // 
            // _TextBox
            // 
            resources.ApplyResources(this._TextBox, "_TextBox");
            this._TextBox.Name = "_TextBox";
            this._TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.findKeyDown);
            // 
            // Ok
            // 
            this.Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.Ok, "Ok");
            this.Ok.Name = "Ok";
            this.Ok.UseVisualStyleBackColor = true;
            this.Ok.Click += new System.EventHandler(this.Ok_Click);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.Cancel, "Cancel");
            this.Cancel.Name = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // GoToDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Ok);
            this.Controls.Add(this._TextBox);
            this.Controls.Add(this._Description);
            this.Name = "GoToDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
