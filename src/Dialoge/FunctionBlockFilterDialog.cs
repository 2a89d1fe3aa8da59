/*
 * Edits the function-block filter string held in the Settings object passed in. The constructor
 * loads the current string, and the buttons insert an example, read or write the text from a file,
 * or hand it to the filter's syntax check. The form closes only when that check returns true;
 * otherwise the caret moves to the position the check reports and the red error label appears.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Diagdata.Dialoge
{
    public class FunctionBlockFilterDialog : Form
    {
        private readonly Settings settingsRef;
        private IContainer components;
        private Label labelFormat;
        private Label labelExample;
        private Label labelSyntax1;
        private TextBox labelSyntax3;
        private TextBox labelSyntax4;
        private TextBox textBoxComment3;
        private TextBox _mTextBoxExample;
        private TextBox textBoxComment5;
        private TextBox _mFilterText;
        private Button _buttonCopyComment;
        private Button _buttonCancel;
        private Button _buttonSaveClose;
        private Button _buttonFromFile;
        private Button _buttonToFile;
        private OpenFileDialog _openFileDialog;
        private SaveFileDialog _saveFileDialog;
        private Label _mSyntaxError;
        private Label labelSyntax2;
        private TextBox textBox1;
        private TextBox textBox2;
        private TextBox textBox3;

        public FunctionBlockFilterDialog(Settings setting)
        {
            InitializeComponent();

            settingsRef = setting;
            _mFilterText.Select();
            _mFilterText.Text = settingsRef.FunctionBlockFilter.FctBFilterString;
            // Puts the caret after the loaded text so typing or an inserted example lands at the
            // end.
            _mFilterText.SelectionStart = _mFilterText.Text.Length;
            _mSyntaxError.Visible = false;
        }

        private void OnBtnClick_OpenEnhancedFunctionBlockFilter(object sender, EventArgs e)
        {
            if (_openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            // Code page 437 is used for both reading and writing, so a saved file loads back with
            // the same characters; FileShare.ReadWrite lets the file open while another process
            // holds it open.
            using (var read = new StreamReader(new FileStream(_openFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.GetEncoding(437)))
                _mFilterText.Text = read.ReadToEnd();
        }

        private void OnBtnClick_SaveEnhancedFunctionBlockFilter(object sender, EventArgs e)
        {
            if (_saveFileDialog.ShowDialog() != DialogResult.OK)
                return;
            using (var write = new StreamWriter(new FileStream(_saveFileDialog.FileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite), Encoding.GetEncoding(437)))
                write.Write(_mFilterText.Text);
        }

        private void OnBtnClick_CopyExcampleClick(object sender, EventArgs e)
        {
            // Inserts the example at the caret without replacing any selection, then moves the
            // caret behind it, e.g. caret 5 and a 12-character example leave the caret at 17.
            var selectionStart = _mFilterText.SelectionStart;
            _mFilterText.Text = _mFilterText.Text.Insert(selectionStart, _mTextBoxExample.Text);
            _mFilterText.SelectionStart = selectionStart + _mTextBoxExample.Text.Length;
        }

        private void OnBtnClick_SaveClose(object sender, EventArgs e)
        {
            // Filled through ref with the error position when the check fails.
            var iPos = 0;
            if (settingsRef.FunctionBlockFilter.checkAndSetFilterStringSyntax(_mFilterText.Text, ref iPos))
            {
                Close();
            }
            else
            {
                _mFilterText.Select();
                // Clamped so the caret never goes past the end of the text.
                _mFilterText.SelectionStart = Math.Min(iPos, _mFilterText.Text.Length);
                _mSyntaxError.Visible = true;
            }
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionBlockFilterDialog));
            this.labelFormat = new System.Windows.Forms.Label();
            this.labelExample = new System.Windows.Forms.Label();
            this.labelSyntax1 = new System.Windows.Forms.Label();
            this.labelSyntax3 = new System.Windows.Forms.TextBox();
            this.labelSyntax4 = new System.Windows.Forms.TextBox();
            this.textBoxComment3 = new System.Windows.Forms.TextBox();
            this._mTextBoxExample = new System.Windows.Forms.TextBox();
            this.textBoxComment5 = new System.Windows.Forms.TextBox();
            this._mFilterText = new System.Windows.Forms.TextBox();
            this._buttonCopyComment = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._buttonSaveClose = new System.Windows.Forms.Button();
            this._buttonFromFile = new System.Windows.Forms.Button();
            this._buttonToFile = new System.Windows.Forms.Button();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._mSyntaxError = new System.Windows.Forms.Label();
            this.labelSyntax2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelFormat
            // 
            resources.ApplyResources(this.labelFormat, "labelFormat");
            this.labelFormat.Name = "labelFormat";
            // 
            // labelExample
            // 
            resources.ApplyResources(this.labelExample, "labelExample");
            this.labelExample.Name = "labelExample";
            // 
            // labelSyntax1
            // 
            resources.ApplyResources(this.labelSyntax1, "labelSyntax1");
            this.labelSyntax1.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelSyntax1.Name = "labelSyntax1";
            // 
            // labelSyntax3
            // 
            resources.ApplyResources(this.labelSyntax3, "labelSyntax3");
            this.labelSyntax3.BackColor = System.Drawing.SystemColors.Control;
            this.labelSyntax3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.labelSyntax3.Name = "labelSyntax3";
            // 
            // labelSyntax4
            // 
            resources.ApplyResources(this.labelSyntax4, "labelSyntax4");
            this.labelSyntax4.BackColor = System.Drawing.SystemColors.Control;
            this.labelSyntax4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.labelSyntax4.Name = "labelSyntax4";
            // 
            // textBoxComment3
            // 
            resources.ApplyResources(this.textBoxComment3, "textBoxComment3");
            this.textBoxComment3.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxComment3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxComment3.Name = "textBoxComment3";
            // 
            // _mTextBoxExample
            // 
            resources.ApplyResources(this._mTextBoxExample, "_mTextBoxExample");
            this._mTextBoxExample.BackColor = System.Drawing.SystemColors.Control;
            this._mTextBoxExample.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._mTextBoxExample.ForeColor = System.Drawing.SystemColors.Highlight;
            this._mTextBoxExample.Name = "_mTextBoxExample";
            // 
            // textBoxComment5
            // 
            resources.ApplyResources(this.textBoxComment5, "textBoxComment5");
            this.textBoxComment5.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxComment5.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxComment5.Name = "textBoxComment5";
            // 
            // _mFilterText
            // 
            resources.ApplyResources(this._mFilterText, "_mFilterText");
            this._mFilterText.Name = "_mFilterText";
            // 
            // _buttonCopyComment
            // 
            resources.ApplyResources(this._buttonCopyComment, "_buttonCopyComment");
            this._buttonCopyComment.Name = "_buttonCopyComment";
            this._buttonCopyComment.UseVisualStyleBackColor = true;
            this._buttonCopyComment.Click += new System.EventHandler(this.OnBtnClick_CopyExcampleClick);
            // 
            // _buttonCancel
            // 
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _buttonSaveClose
            // 
            resources.ApplyResources(this._buttonSaveClose, "_buttonSaveClose");
            this._buttonSaveClose.Name = "_buttonSaveClose";
            this._buttonSaveClose.UseVisualStyleBackColor = true;
            this._buttonSaveClose.Click += new System.EventHandler(this.OnBtnClick_SaveClose);
            // 
            // _buttonFromFile
            // 
            resources.ApplyResources(this._buttonFromFile, "_buttonFromFile");
            this._buttonFromFile.Name = "_buttonFromFile";
            this._buttonFromFile.UseVisualStyleBackColor = true;
            this._buttonFromFile.Click += new System.EventHandler(this.OnBtnClick_OpenEnhancedFunctionBlockFilter);
            // 
            // _buttonToFile
            // 
            resources.ApplyResources(this._buttonToFile, "_buttonToFile");
            this._buttonToFile.Name = "_buttonToFile";
            this._buttonToFile.UseVisualStyleBackColor = true;
            this._buttonToFile.Click += new System.EventHandler(this.OnBtnClick_SaveEnhancedFunctionBlockFilter);
            // 
            // _openFileDialog
            // 
            this._openFileDialog.FileName = "openFileDialog1";
            resources.ApplyResources(this._openFileDialog, "_openFileDialog");
            // 
            // _saveFileDialog
            // 
            resources.ApplyResources(this._saveFileDialog, "_saveFileDialog");
            // 
            // _mSyntaxError
            // 
            resources.ApplyResources(this._mSyntaxError, "_mSyntaxError");
            this._mSyntaxError.ForeColor = System.Drawing.Color.Red;
            this._mSyntaxError.Name = "_mSyntaxError";
            // 
            // labelSyntax2
            // 
            resources.ApplyResources(this.labelSyntax2, "labelSyntax2");
            this.labelSyntax2.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelSyntax2.Name = "labelSyntax2";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.BackColor = System.Drawing.SystemColors.Control;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.ForeColor = System.Drawing.SystemColors.Highlight;
            this.textBox1.Name = "textBox1";
            // 
            // textBox2
            // 
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.BackColor = System.Drawing.SystemColors.Control;
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox2.ForeColor = System.Drawing.SystemColors.Highlight;
            this.textBox2.Name = "textBox2";
            // 
            // textBox3
            // 
            resources.ApplyResources(this.textBox3, "textBox3");
            this.textBox3.BackColor = System.Drawing.SystemColors.Control;
            this.textBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox3.Name = "textBox3";
            // 
            // FunctionBlockFilterDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.labelSyntax4);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.labelSyntax3);
            this.Controls.Add(this._mSyntaxError);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._buttonSaveClose);
            this.Controls.Add(this._buttonToFile);
            this.Controls.Add(this._buttonFromFile);
            this.Controls.Add(this._buttonCopyComment);
            this.Controls.Add(this._mFilterText);
            this.Controls.Add(this.textBoxComment5);
            this.Controls.Add(this._mTextBoxExample);
            this.Controls.Add(this.textBoxComment3);
            this.Controls.Add(this.labelSyntax2);
            this.Controls.Add(this.labelSyntax1);
            this.Controls.Add(this.labelExample);
            this.Controls.Add(this.labelFormat);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FunctionBlockFilterDialog";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
