/*
 * Presents a find dialog whose controls hold the search state: the caller sets the text, history
 * and option flags through the public properties, shows the form, then reads the same properties
 * back after it closes. Find, Cancel and Enter all just close the form, but Cancel first empties
 * the search text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Diagdata
{
    public class FindDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _Hinweis;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.CheckBox _FindSensitiv;
        private System.Windows.Forms.CheckBox _FindWord;
        private System.Windows.Forms.CheckBox _FindUpwards;
        private System.Windows.Forms.ComboBox _Textbox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox _SearchSource;
        private CheckBox _FindRegularExpressions;

        public FindDialog(Point location)
        {
            // InitializeComponent must run first, since it creates the controls and fills the two
            // search-source items that FindInText selects below; selecting index 0 in an empty
            // list would throw.
            InitializeComponent();
            // Manual start position makes the form use the Location passed in by the caller.
            StartPosition = FormStartPosition.Manual;
            Location = location;
            _Textbox.SelectAll();
            FindInText = true;
        }

        public void CenterForm(Form parent)
        {
            // Aligns the dialog's top-left corner with the parent's top-left corner.
            StartPosition = FormStartPosition.Manual;

            Location = parent.Location;
        }

        public string TextBox
        {
            get { return _Textbox.Text; }
            set
            {
                _Textbox.Text = value;
                // Selecting the whole text lets the user overwrite a prefilled search term by
                // typing.
                _Textbox.SelectAll();
            }
        }

        public bool FindInText
        {
            // Only index 0 counts as true, so index 1 or no selection (-1) yields false.
            get { return _SearchSource.SelectedIndex == 0; }
            set
            {
                if (value)
                    _SearchSource.SelectedIndex = 0;
                else _SearchSource.SelectedIndex = 1;
            }
        }
        public object[] FindHistory
        {
            set
            {
                // Replaces the drop-down list of earlier search terms instead of appending to it.
                _Textbox.Items.Clear();
                _Textbox.Items.AddRange(value);
            }
        }

        public bool FindSensitiv
        {
            get { return _FindSensitiv.Checked; }
            set { _FindSensitiv.Checked = value; }
        }

        public bool FindWord
        {
            get { return _FindWord.Checked; }
            set { _FindWord.Checked = value; }
        }

        public bool FindUpwards
        {
            get { return _FindUpwards.Checked; }
            set { _FindUpwards.Checked = value; }
        }

        public bool FindRegularExpressions
        {
            get { return _FindRegularExpressions.Checked; }
            set { _FindRegularExpressions.Checked = value; }
        }

        private void cancel(object sender, EventArgs e)
        {
            // An empty text is how a caller reading TextBox after close can tell the search was
            // cancelled.
            _Textbox.Text = "";
            Close();
        }

        private void find(object sender, EventArgs e)
        {
            Close();
        }

        private void findKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in either combo box closes the dialog and keeps the typed text.
            if (e.KeyCode == Keys.Return)
                Close();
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

        #region Vom Windows Form Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindDialog));
            this._Hinweis = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this._FindSensitiv = new System.Windows.Forms.CheckBox();
            this._FindWord = new System.Windows.Forms.CheckBox();
            this._FindUpwards = new System.Windows.Forms.CheckBox();
            this._Textbox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this._SearchSource = new System.Windows.Forms.ComboBox();
            this._FindRegularExpressions = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _Hinweis
            // 
            resources.ApplyResources(this._Hinweis, "_Hinweis");
            this._Hinweis.Name = "_Hinweis";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.cancel);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.find);
            // 
            // _FindSensitiv
            // 
            resources.ApplyResources(this._FindSensitiv, "_FindSensitiv");
            this._FindSensitiv.Name = "_FindSensitiv";
            this._FindSensitiv.UseVisualStyleBackColor = true;
            // 
            // _FindWord
            // 
            resources.ApplyResources(this._FindWord, "_FindWord");
            this._FindWord.Name = "_FindWord";
            this._FindWord.UseVisualStyleBackColor = true;
            // 
            // _FindUpwards
            // 
            resources.ApplyResources(this._FindUpwards, "_FindUpwards");
            this._FindUpwards.Name = "_FindUpwards";
            this._FindUpwards.UseVisualStyleBackColor = true;
            // 
            // _Textbox
            // 
            resources.ApplyResources(this._Textbox, "_Textbox");
            this._Textbox.FormattingEnabled = true;
            this._Textbox.Name = "_Textbox";
            this._Textbox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.findKeyDown);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _SearchSource
            // 
            resources.ApplyResources(this._SearchSource, "_SearchSource");
            this._SearchSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._SearchSource.FormattingEnabled = true;
            this._SearchSource.Items.AddRange(new object[] {
            resources.GetString("_SearchSource.Items"),
            resources.GetString("_SearchSource.Items1")});
            this._SearchSource.Name = "_SearchSource";
            this._SearchSource.KeyDown += new System.Windows.Forms.KeyEventHandler(this.findKeyDown);
            // 
            // _FindRegularExpressions
            // 
            resources.ApplyResources(this._FindRegularExpressions, "_FindRegularExpressions");
            this._FindRegularExpressions.Name = "_FindRegularExpressions";
            this._FindRegularExpressions.UseVisualStyleBackColor = true;
            // 
            // FindDialog
            // 
            this.AcceptButton = this.button2;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.Controls.Add(this._FindRegularExpressions);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._SearchSource);
            this.Controls.Add(this._Textbox);
            this.Controls.Add(this._FindWord);
            this.Controls.Add(this._FindUpwards);
            this.Controls.Add(this._FindSensitiv);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this._Hinweis);
            this.Name = "FindDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
