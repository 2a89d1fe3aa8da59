/*
 * Lets the user pick one channel file and optionally a profile name, then starts an external
 * program with them as command-line arguments and closes. Each channel file is listed as the
 * number taken from its file name, at the same index as in mChannelFileList, so the selected index
 * addresses the file directly. Texts are translated through a resource manager created by the
 * constructor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Diagdata.Dialoge
{
    public class PlotProfilDialog : Form
    {
        #region members
        private string mDisplayR3ProgPath;
        #endregion

        #region ressources

        protected static ResourceManager _resMgr;

        /// <summary>
        /// An empty key gives an empty string, and a key with no resource entry is returned
        /// unchanged. _resMgr is static and set by each constructor, so it is shared by all
        /// instances.
        /// </summary>
        static string GetTranslatedString(string text)
        {
            if (text == "")
                return "";
            string rstr = _resMgr.GetString(text);
            if (rstr == null)
                return text;
            return rstr;
        }
        #endregion

        #region ctor
        /// <summary>
        /// The number is the last dot-separated part of the name without extension: "cycle.12.dat"
        /// gives "cycle.12" and then 12. A non-numeric part makes int.Parse throw, and selecting
        /// index 0 needs at least one channel file.
        /// </summary>
        public PlotProfilDialog(bool isChannel, string displayR3ProgPath, List<string> channelFileList, List<string> profileList)
        {
            InitializeComponent();

            _resMgr = new ResourceManager("Diagdata.Res.Translate", Assembly.GetExecutingAssembly());

            if (isChannel == false)
                label1.Text = GetTranslatedString("für Spindel:");

            mDisplayR3ProgPath = displayR3ProgPath;
            mChannelFileList = channelFileList;
            foreach (var channelPath in mChannelFileList)
            {
                var fileNameParts = Path.GetFileNameWithoutExtension(channelPath).Split('.');
                var spindleNumber = int.Parse(fileNameParts[fileNameParts.Count() - 1]);
                _listBoxChannel.Items.Add(spindleNumber.ToString());
            }
            _listBoxChannel.SelectedIndex = 0;

            foreach (var profileName in profileList)
            {
                _listBoxProfile.Items.Add(profileName);
            }
        }
        #endregion

        #region ROutine
        /// <summary>
        /// Both buttons start the program and then close the dialog; only the open button also
        /// carries DialogResult OK.
        /// </summary>
        private void OnOpenDisplayR3(object sender, System.EventArgs e)
        {
            OnOpenDisplayR3(false);
            Close();
        }
        private void OnOpenDisplayR3Plot(object sender, System.EventArgs e)
        {
            OnOpenDisplayR3(true);
            Close();
        }
        /// <summary>
        /// Builds arguments such as /f "C:\data\x.1.dat" /p "Std" /plot. The profile part is left
        /// out when no profile is selected, and nothing starts without a selected channel.
        /// UseShellExecute false runs the path directly as an executable.
        /// </summary>
        private void OnOpenDisplayR3(bool openPlot)
        {
            string profileName = "";
            if (_listBoxProfile.SelectedIndex != -1)
            {
                profileName = _listBoxProfile.SelectedItem.ToString();
            }
            if (_listBoxChannel.SelectedIndex == -1)
                return;

            var selectedChanel = _listBoxChannel.SelectedIndex;
            string startPara = "/f " + QuoteArgument(mChannelFileList[selectedChanel]);
            if (profileName != "")
                startPara = startPara + " /p " + QuoteArgument(profileName);
            if (openPlot)
                startPara = startPara + " /plot";

            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = mDisplayR3ProgPath,
                Arguments = startPara,
                UseShellExecute = false
            };
            Process myProcess = new Process { StartInfo = startInfo };
            myProcess.Start();
        }

        /// <summary>
        /// Quotes for the usual Windows command-line parsing. Backslashes before a quote are
        /// doubled and the quote is escaped, so a"b becomes "a\"b". Trailing backslashes are
        /// doubled so the closing quote stays a quote: C:\dir\ becomes "C:\dir\\". Null gives an
        /// empty quoted argument.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            string escaped = Regex.Replace(value ?? "", @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }
        #endregion

        #region ressources
        /// <summary>
        /// Verwendete Ressourcen
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region members
        private List<string> mChannelFileList = new List<string>();
        private IContainer components;
        private Label label1;
        private ListBox _listBoxChannel;
        private Label label2;
        private ListBox _listBoxProfile;
        private Button _buttonAbort;
        private Button _buttonOpen;
        private Button _buttonOpenPlot;
        #endregion

        #region Designer
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PlotProfilDialog));
            this.label1 = new Label();
            this._listBoxChannel = new ListBox();
            this.label2 = new Label();
            this._listBoxProfile = new ListBox();
            this._buttonAbort = new Button();
            this._buttonOpen = new Button();
            this._buttonOpenPlot = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _listBoxChannel
            // 
            resources.ApplyResources(this._listBoxChannel, "_listBoxChannel");
            this._listBoxChannel.FormattingEnabled = true;
            this._listBoxChannel.Name = "_listBoxChannel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _listBoxProfile
            // 
            resources.ApplyResources(this._listBoxProfile, "_listBoxProfile");
            this._listBoxProfile.FormattingEnabled = true;
            this._listBoxProfile.Name = "_listBoxProfile";
            // 
            // _buttonAbort
            // 
            resources.ApplyResources(this._buttonAbort, "_buttonAbort");
            this._buttonAbort.DialogResult = DialogResult.Cancel;
            this._buttonAbort.Name = "_buttonAbort";
            this._buttonAbort.UseVisualStyleBackColor = true;
            // 
            // _buttonOpen
            // 
            resources.ApplyResources(this._buttonOpen, "_buttonOpen");
            this._buttonOpen.DialogResult = DialogResult.OK;
            this._buttonOpen.Name = "_buttonOpen";
            this._buttonOpen.UseVisualStyleBackColor = true;
            this._buttonOpen.Click += new System.EventHandler(OnOpenDisplayR3);
            // 
            // _buttonOpenPlot
            // 
            resources.ApplyResources(this._buttonOpenPlot, "_buttonOpenPlot");
            this._buttonOpenPlot.Name = "_buttonOpenPlot";
            this._buttonOpenPlot.UseVisualStyleBackColor = true;
            this._buttonOpenPlot.Click += new System.EventHandler(OnOpenDisplayR3Plot);
            // 
            // PlotProfilDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._buttonOpenPlot);
            this.Controls.Add(this._buttonOpen);
            this.Controls.Add(this._buttonAbort);
            this.Controls.Add(this._listBoxProfile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._listBoxChannel);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlotProfilDialog";
            this.ShowIcon = false;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
