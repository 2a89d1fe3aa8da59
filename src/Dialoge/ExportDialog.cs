/*
 * Lets the user build a list of search patterns, each paired with an export format picked in a
 * combo column, and hands that list to the caller through ExportParameter. The grid is the only
 * live state: the constructor seeds it, the load button appends rows read from an XML file, the
 * clear button empties it, and the store button writes ExportParameter's result to XML.
 * StorableData and ExportEntry give the XML shape, and ExportEntry converts between the combo text
 * held in ConvText and the ExportType stored in the file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Diagdata.Dialoge
{
    public class ExportDialog : Form
    {
        /// <summary>
        /// Data serilization class, which holds a list of <see cref="ExportEntry"/>
        /// </summary>
        [Serializable]
        public class StorableData
        {
            public StorableData(List<ExportEntry> exportList)
            {
                ExportList = exportList;
            }

            /// <summary>
            /// XmlSerializer needs a public parameterless constructor to create the object when
            /// reading a file.
            /// </summary>
            public StorableData() { }

            [XmlElement("ExportList")] public List<ExportEntry> ExportList { get; set; }
        }

        [Serializable]
        public class ExportEntry
        {
            /// <summary>
            /// Available export data formats for the user.
            /// </summary>
            public enum ExportType
            {
                /// <summary>
                /// Numbering starts at 1, but XmlSerializer writes enum member names, so the file
                /// holds names such as AsFloatGerman rather than these numbers.
                /// </summary>
                AsString = 1,
                AsInt = 2,
                AsFloatGerman = 3,
                AsFloatAmerican = 4
            }

            public ExportEntry()
            {
                IsArray = false;
                ConvEnum = ExportType.AsString;
                Pattern = "";
            }

            /// <summary>
            /// Data element for serilization - pattern
            /// </summary>
            [XmlElement("Pattern")]
            public string Pattern { get; set; }

            /// <summary>
            /// Data element for serilization - conversion type
            /// </summary>
            [XmlElement("Conversion")]
            public ExportType ConvEnum { get; set; }

            /// <summary>
            /// Holds the combo text of the grid's second column; XmlIgnore keeps it out of the
            /// file, so only ConvEnum is stored and ConvAsText rebuilds the text on load.
            /// </summary>
            [XmlIgnore] public string ConvText { get; set; }

            /// <summary>
            /// Written to XML as its own element because it is a public read/write property, but
            /// the grid has no column for it, so entries built from the grid keep false.
            /// </summary>
            public bool IsArray { get; set; }

            /// <summary>
            /// Convert from DataGridViewTextBox to Enum-Type.
            /// </summary>
            /// <returns><see cref="ExportType"/> </returns>
            public ExportType ConvAsEnum()
            {
                // The four case strings must match the ExportType column items in
                // InitializeComponent exactly; any other text, including a null ConvText, falls to
                // AsString.
                switch (ConvText)
                {
                    case "Text":
                        return ExportType.AsString;
                    case "Integer":
                        return ExportType.AsInt;
                    case "Real \"comma\"":
                        return ExportType.AsFloatGerman;
                    case "Real \"full stop\"":
                        return ExportType.AsFloatAmerican;
                    default:
                        return ExportType.AsString;
                }
            }

            /// <summary>
            /// Convert from Enum-Type to string.
            /// </summary>
            /// <returns>Text-buffer</returns>
            public string ConvAsText()
            {
                // Inverse of ConvAsEnum, e.g. AsFloatGerman gives "Real \"comma\"", which is a
                // combo item, so loaded rows show the matching choice; undefined enum values fall
                // back to "Text".
                switch (ConvEnum)
                {
                    case ExportType.AsString:
                        return "Text";
                    case ExportType.AsInt:
                        return "Integer";
                    case ExportType.AsFloatGerman:
                        return "Real \"comma\"";
                    case ExportType.AsFloatAmerican:
                        return "Real \"full stop\"";
                    default:
                        return "Text";
                }
            }
        }

        private IContainer components;
        private DataGridView _ExportStrings;
        private Button _ButtonOK;
        private Button _ButtonLoad;
        private Label label1;
        private Button _ButtonStore;
        private Button _ButtonAbort;
        private Label label2;
        private Label label3;
        private SaveFileDialog _SaveFileDialog;
        private OpenFileDialog _OpenFileDialog;
        private Button button1;
        private DataGridViewTextBoxColumn SearchString;
        private DataGridViewComboBoxColumn ExportType;

        public ExportDialog()
        {
            InitializeComponent();

            // Each array fills one row in column order, pattern then format text, and the format
            // text must be one of the combo items.
            var startup1 = new[]
            {
                "Fahrweg",
                "Real \"comma\""
            };
            var startup2 = new[]
            {
                "Vorschub Satzende",
                "Real \"comma\""
            };
            _ExportStrings.Rows.Add(startup1);
            _ExportStrings.Rows.Add(startup2);
        }

        /// <summary>
        /// Constructs the export parameter list defined in the gui.
        /// </summary>
        /// <returns> List of exporting parameters <see cref="List{T}"/> where T is <see cref="ExportEntry"/></returns>
        public List<ExportEntry> ExportParameter()
        {
            var list = new List<ExportEntry>();

            // Rows whose pattern or format cell is empty or not a string get null from the as
            // casts and are skipped rather than exported.
            for (var i = 0; i < _ExportStrings.RowCount; i++)
            {
                var entry = new ExportEntry();
                var dgvRow = _ExportStrings.Rows[i];
                entry.Pattern = dgvRow.Cells[0].Value as string;

                if (entry.Pattern == null) continue;

                var conv = dgvRow.Cells[1].Value as string;

                if (conv == null) continue;

                entry.ConvText = conv;
                // ConvText is set first because ConvAsEnum reads it.
                entry.ConvEnum = entry.ConvAsEnum();
                list.Add(entry);
            }

            return list;
        }

        private void Serialize(string filename)
        {
            var serializer = new XmlSerializer(typeof(StorableData));
            var data = new StorableData(ExportParameter());
            TextWriter writer = null;
            try
            {
                writer = new StreamWriter(filename);
                serializer.Serialize(writer, data);
                // Close flushes the XML to disk; nulling writer afterwards stops the finally block
                // from disposing it again, so finally only disposes when Serialize or Close threw.
                writer.Close();
                writer = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                writer?.Dispose();
            }
        }

        private void Deserialize(string filename)
        {
            try
            {
                var deserializer = new XmlSerializer(typeof(StorableData));
                TextReader reader = new StreamReader(filename);
                var data = deserializer.Deserialize(reader) as StorableData;
                // Loaded entries are appended after the rows already in the grid; nothing is
                // cleared first, so the clear button must be used beforehand to replace the list.
                for (var i = 0; i < data.ExportList.Count; i++)
                {
                    // Only Pattern and ConvEnum are taken over; ConvAsText then gives the combo
                    // text for the second column.
                    var entry = new ExportEntry
                    {
                        Pattern = data.ExportList[i].Pattern,
                        ConvEnum = data.ExportList[i].ConvEnum
                    };
                    var convText = new[]
                    {
                        entry.Pattern,
                        entry.ConvAsText()
                    };
                    _ExportStrings.Rows.Add(convText);
                }

                reader.Close();
            }
            catch
            {
                /* ignored */
            }
        }

        private void onButtonWrite_MouseClick(object sender, MouseEventArgs e)
        {
            if (_SaveFileDialog.ShowDialog() == DialogResult.OK)
                Serialize(_SaveFileDialog.FileName);
        }

        private void onButtonRead_MouseClick(object sender, MouseEventArgs e)
        {
            if (_OpenFileDialog.ShowDialog() == DialogResult.OK)
                Deserialize(_OpenFileDialog.FileName);
        }

        /// <summary>
        /// Removes every row, including the two presets added by the constructor.
        /// </summary>
        private void onButtonDelete_MouseClick(object sender, MouseEventArgs e)
        {
            _ExportStrings.Rows.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the GUI components.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportDialog));
            this._ExportStrings = new System.Windows.Forms.DataGridView();
            this.SearchString = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExportType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this._ButtonOK = new System.Windows.Forms.Button();
            this._ButtonLoad = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._ButtonStore = new System.Windows.Forms.Button();
            this._ButtonAbort = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._ExportStrings)).BeginInit();
            this.SuspendLayout();
            // 
            // _ExportStrings
            // 
            this._ExportStrings.AccessibleDescription = null;
            this._ExportStrings.AccessibleName = null;
            resources.ApplyResources(this._ExportStrings, "_ExportStrings");
            this._ExportStrings.BackgroundImage = null;
            this._ExportStrings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._ExportStrings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SearchString,
            this.ExportType});
            this._ExportStrings.Font = null;
            this._ExportStrings.Name = "_ExportStrings";
            // 
            // SearchString
            // 
            resources.ApplyResources(this.SearchString, "SearchString");
            this.SearchString.Name = "SearchString";
            this.SearchString.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ExportType
            // 
            resources.ApplyResources(this.ExportType, "ExportType");
            this.ExportType.Items.AddRange(new object[] {
            "Text",
            "Integer",
            "Real \"comma\"",
            "Real \"full stop\""});
            this.ExportType.Name = "ExportType";
            // 
            // _ButtonOK
            // 
            this._ButtonOK.AccessibleDescription = null;
            this._ButtonOK.AccessibleName = null;
            resources.ApplyResources(this._ButtonOK, "_ButtonOK");
            this._ButtonOK.BackgroundImage = null;
            this._ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ButtonOK.Font = null;
            this._ButtonOK.Name = "_ButtonOK";
            this._ButtonOK.UseVisualStyleBackColor = true;
            // 
            // _ButtonLoad
            // 
            this._ButtonLoad.AccessibleDescription = null;
            this._ButtonLoad.AccessibleName = null;
            resources.ApplyResources(this._ButtonLoad, "_ButtonLoad");
            this._ButtonLoad.BackgroundImage = null;
            this._ButtonLoad.Font = null;
            this._ButtonLoad.Name = "_ButtonLoad";
            this._ButtonLoad.UseVisualStyleBackColor = true;
            this._ButtonLoad.MouseClick += new System.Windows.Forms.MouseEventHandler(this.onButtonRead_MouseClick);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // _ButtonStore
            // 
            this._ButtonStore.AccessibleDescription = null;
            this._ButtonStore.AccessibleName = null;
            resources.ApplyResources(this._ButtonStore, "_ButtonStore");
            this._ButtonStore.BackgroundImage = null;
            this._ButtonStore.Font = null;
            this._ButtonStore.Name = "_ButtonStore";
            this._ButtonStore.UseVisualStyleBackColor = true;
            this._ButtonStore.MouseClick += new System.Windows.Forms.MouseEventHandler(this.onButtonWrite_MouseClick);
            // 
            // _ButtonAbort
            // 
            this._ButtonAbort.AccessibleDescription = null;
            this._ButtonAbort.AccessibleName = null;
            resources.ApplyResources(this._ButtonAbort, "_ButtonAbort");
            this._ButtonAbort.BackgroundImage = null;
            this._ButtonAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._ButtonAbort.Font = null;
            this._ButtonAbort.Name = "_ButtonAbort";
            this._ButtonAbort.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _SaveFileDialog
            // 
            this._SaveFileDialog.DefaultExt = "xml";
            this._SaveFileDialog.FileName = "ExportTemplates";
            resources.ApplyResources(this._SaveFileDialog, "_SaveFileDialog");
            // 
            // _OpenFileDialog
            // 
            this._OpenFileDialog.DefaultExt = "xml";
            this._OpenFileDialog.FileName = "ExportTemplates";
            resources.ApplyResources(this._OpenFileDialog, "_OpenFileDialog");
            // 
            // button1
            // 
            this.button1.AccessibleDescription = null;
            this.button1.AccessibleName = null;
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackgroundImage = null;
            this.button1.Font = null;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.onButtonDelete_MouseClick);
            // 
            // ExportDialog
            // 
            this.AcceptButton = this._ButtonOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this._ButtonAbort;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._ButtonStore);
            this.Controls.Add(this.button1);
            this.Controls.Add(this._ButtonLoad);
            this.Controls.Add(this._ButtonAbort);
            this.Controls.Add(this._ButtonOK);
            this.Controls.Add(this._ExportStrings);
            this.Font = null;
            this.Icon = null;
            this.Name = "ExportDialog";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this._ExportStrings)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
