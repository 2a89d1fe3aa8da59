using System;
using System.Diagnostics;
using System.IO.Compression;
using System.Windows.Forms;
using Diagdata.Model;

namespace Diagdata.Dialoge
{
    /// <summary>
    /// Lets the user choose the file entry of a .zip or .7z archive that is to be opened.
    /// </summary>
    public class ZipDialog : Form
    {
        /// <summary>
        /// full path of the chosen entry, as ZipArchive.GetEntry and 7-Zip take it; null when cancelled
        /// </summary>
        public string mSelectedNode;

        private ListBox _entryList;

        /// <summary>
        /// Lists the file entries (no folders) of a zip archive.
        /// </summary>
        public ZipDialog(ZipArchive archive)
        {
            InitializeComponent();
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                if (!entry.FullName.EndsWith("/") && entry.Name != "")
                    _entryList.Items.Add(entry.FullName);
            }
            SelectFirstEntry();
        }

        /// <summary>
        /// Lists the file entries of a .7z archive by running 7-Zip ("l -slt").
        /// </summary>
        public ZipDialog(string sevenZipExe, string archive)
        {
            InitializeComponent();
            try
            {
                ProcessStartInfo p7zip = new ProcessStartInfo(sevenZipExe.Trim('"'), "l -slt \"" + archive + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (Process x = Process.Start(p7zip))
                {
                    string output = x.StandardOutput.ReadToEnd();
                    x.WaitForExit();
                    // The entries follow the line "----------"; each starts with "Path = " and a
                    // folder has the line "Folder = +" (.zip) or attributes starting with D (.7z).
                    int start = output.IndexOf("----------");
                    string entry = null;
                    foreach (string line in output.Substring(start < 0 ? 0 : start).Split('\n'))
                    {
                        string l = line.TrimEnd('\r');
                        if (l.StartsWith("Path = "))
                        {
                            AddEntry(entry);
                            entry = l.Substring(7);
                        }
                        else if (l == "Folder = +" || l.StartsWith("Attributes = D"))
                        {
                            entry = null;
                        }
                    }
                    AddEntry(entry);
                }
            }
            catch (Exception)
            {
                // 7-Zip could not be run: the list stays empty
            }
            SelectFirstEntry();
        }

        private void AddEntry(string entry)
        {
            if (!String.IsNullOrEmpty(entry))
                _entryList.Items.Add(entry.Replace('\\', '/'));
        }

        private void SelectFirstEntry()
        {
            if (_entryList.Items.Count > 0)
                _entryList.SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            _entryList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
            Button cancel = new Button { Text = FileReader.GetTranslatedString("Abbrechen"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(_entryList);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new System.Drawing.Size(420, 300);
            StartPosition = FormStartPosition.CenterParent;
            Text = FileReader.GetTranslatedString("Datei im Archiv auswählen");
            _entryList.DoubleClick += (s, e) => { if (_entryList.SelectedItem != null) { DialogResult = DialogResult.OK; } };
            FormClosing += (s, e) =>
            {
                mSelectedNode = (DialogResult == DialogResult.OK) ? _entryList.SelectedItem as string : null;
            };
        }
    }
}
