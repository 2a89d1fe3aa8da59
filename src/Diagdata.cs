/*
 * Main window of a viewer for diagnostic text files. FileReader analyses an opened file into the
 * index tree, two read-only text panes and lazily built analysis trees, and this class routes
 * selections, searches, bookmarks and table requests between those controls and child dialogs.
 * Bookmarks go through XMLFilemanager, file changes come from FileWatcher, and options and the
 * recent-file list live in the current user's registry hive. Child windows are tracked in
 * mChildWindows so that background workers can close them or bring them forward on the UI thread.
 * currentTextEdit names the text pane that searches, bookmarks and position display act on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Diagdata.Dialoge;
using Diagdata.Gui;
using Diagdata.Model;
using System.Collections;
using System.IO;
using System.Resources;
using System.Globalization;
using Microsoft.Win32;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Text.RegularExpressions;
using HiddenCbTreeView;
using System.Collections.Generic;
using Diagdata.Utils;
using System.Linq;
using System.ComponentModel;
using System.Data;

namespace Diagdata
{
    public partial class Diagdata : Form
    {
        /// <summary>
        /// IntPtr is 8 bytes only in a 64-bit process, so this is true exactly when the process
        /// runs as 64-bit; the value is also passed to the FileReader constructor.
        /// </summary>
        private static bool mIs64BitProcess = IntPtr.Size == 8;
        /// <summary>
        /// Derived once at type load: a 64-bit process implies a 64-bit OS, and otherwise
        /// InternalCheckIsWow64 decides.
        /// </summary>
        private static bool mIs64BitOperatingSystem = mIs64BitProcess || InternalCheckIsWow64();

        /// <summary>
        /// P/Invoke declarations for user32.dll. They exist only on Windows, which is why
        /// showSelectedText checks the platform before calling them.
        /// </summary>
        internal static class NativeMethods
        {
            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetScrollPos")]
            internal static extern int SetScrollPos(IntPtr hWnd, int msg, int nPos, bool bRedraw);
            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lparam);
            internal const int WM_VSCROLL = 0x0115, SB_LINEUP = 0, SB_LINEDOWN = 1;
        }

        /// <summary>
        /// Operations offered by the bookmark tree's context menu and dispatched by the two
        /// TagModify overloads.
        /// </summary>
        private enum tagAction
        {
            up,
            down,
            delete,
            modify
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true on any 5.x version with minor
        /// number 1 or higher, whatever the bitness, or on version 6 and later only when the
        /// process itself is 64-bit.
        /// </summary>
        private static bool InternalCheckIsWow64()
        {
            return ((Environment.OSVersion.Version.Major == 5) &&
                   (Environment.OSVersion.Version.Minor >= 1)) || (Environment.OSVersion.Version.Major >= 6)
                   && Environment.Is64BitProcess;
        }

        #region standard functions
        /// <summary>
        /// Raised by OnFileChanged through Invoke, so that its handler, updater_OnReloadChanged,
        /// always runs on the UI thread.
        /// </summary>
        public event ReloadEvent OnReload;
        public delegate void ReloadEvent(object sender, FileSystemEventArgs e);

        /// <summary>
        /// Delegates that take a window argument; the background workers pass them to Invoke so
        /// that Close and BringToFront run on the thread that owns the form.
        /// </summary>
        public delegate void CloseChildWindow(object sender, EventArgWindow e);
        public delegate void ShowChildWindow(object sender, EventArgWindow e);

        /// <summary>
        /// Wired in AdditionalBaseInit to onCloseCallBack and onBringToFrontCallBack; they are
        /// raised only through Invoke calls made from the background workers.
        /// </summary>
        public event CloseChildWindow OnCloseEvent;
        public event ShowChildWindow OnBringToFrontEvent;

        /// <summary>
        /// Holds the analysed file text (_sTextEdit) and does every parse and table build; created
        /// in AdditionalBaseInit, so it is null during InitializeComponent.
        /// </summary>
        private FileReader mFileReader;
        /// <summary>
        /// Search state shared by the find dialog, the find tab, F3 and the tree search; an empty
        /// mFindString makes F3 and openFindDialog do nothing.
        /// </summary>
        public string mFindString = "";
        /// <summary>
        /// Only Ordinal and OrdinalIgnoreCase are ever assigned; the CaseSensitive property maps a
        /// bool onto these two values.
        /// </summary>
        public StringComparison mFindCaseSensitiv = StringComparison.OrdinalIgnoreCase;
        public bool mFindWord;
        /// <summary>
        /// True routes a search to the text pane (findNext), false to the active tree
        /// (findNextInTree); the find dialog sets it.
        /// </summary>
        public bool mFindInText = true;
        public bool mFindUpwards;
        public bool mFindRegularExpression;
        /// <summary>
        /// Settings are read from the registry at startup and written back after the settings
        /// dialog; ChangeSettings replaces this object and disposes the old one.
        /// </summary>
        private Settings mSettings = new Settings();
        private XMLFilemanager mTagManager;
        /// <summary>
        /// Lookup for translated message texts used by GetTranslatedString; other methods build
        /// their own instance from the same resource name.
        /// </summary>
        protected static ResourceManager _resMgr = new ResourceManager("Diagdata.Res.Translate", Assembly.GetExecutingAssembly());
        private System.ComponentModel.ComponentResourceManager mRes;
        /// <summary>
        /// mReadMode is the mode requested on the command line (default or tag inspection);
        /// mActReadMode records the mode chosen from the extension of the last opened file, which
        /// reloadFile and the context menu consult.
        /// </summary>
        private FileReader.ReadMode mReadMode = FileReader.ReadMode.DEFAULT;
        private FileReader.ReadMode mActReadMode = FileReader.ReadMode.DEFAULT;

        /// <summary>
        /// Set by the -close or /c argument; openFile returns right after the analysis and OnLoad
        /// then closes the window.
        /// </summary>
        private bool mClose;

        /// <summary>
        /// Matches node text that contains "&gt;&gt;" with a character other than '-' right before
        /// it; such nodes are drawn in two colours by OnDrawTreeNodeColoredAddonText.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex _TreeAttributesRegExp = new System.Text.RegularExpressions.Regex("^.*[^\\-]\\>\\>.*", System.Text.RegularExpressions.RegexOptions.Compiled);
        private const string mRegExAdditionalTreeViewAttributes = "^.*[^\\-]\\>\\>.*";
        private static readonly char[] SEP_Greater = { '>' };
        /// <summary>
        /// Mirrors the Shift key from the last key event; while set, a tree selection jumps to the
        /// node's EndPosition instead of its Position.
        /// </summary>
        private bool mEndSelectKey;
        /// <summary>
        /// Index into mSelectedNodeList of the entry currently shown; the back and forward buttons
        /// move it, and a new selection truncates everything after it.
        /// </summary>
        private int mSelectedNode;
        private ArrayList mSelectedNodeList = new ArrayList();
        /// <summary>
        /// Most recent search strings, oldest first, at most 20 entries; AddFindStringToHistory
        /// keeps the order and the limit.
        /// </summary>
        public ArrayList mFindHistory = new ArrayList();
        /// <summary>
        /// Set by JumpToNode while it selects a node from the history, so that the jump is not
        /// logged as a new entry.
        /// </summary>
        private bool mDisableNodeLog;
        /// <summary>
        /// The pane that has focus, either _TextEdit or _TextEdit2; falls back to _TextEdit when
        /// the split pane closes.
        /// </summary>
        private RichTextBox currentTextEdit;
        /// <summary>
        /// Remembered between openings of the selection-history dialog so that it reopens at the
        /// size the user left it.
        /// </summary>
        private Size mSelectionWindowSize;

        /// <summary>
        /// Watches the opened files; its events arrive on a worker thread and are marshalled by
        /// OnFileChanged.
        /// </summary>
        private readonly FileWatcher mWatcher = new FileWatcher();
        private ErrorHandler _Err = new ErrorHandler();

        // R3 Display
        private string mDisplayR3ProgPath = "";
        /// <summary>
        /// Profile files (*.r3pl) offered to the plot dialog, gathered once at startup from the
        /// program folder and up to four registry folders.
        /// </summary>
        private List<string> mDisplayR3ProfileList = new List<string>();

        // child windows
        private List<Form> mChildWindows = new List<Form>();
        /// <summary>
        /// Workers that close child windows or bring the variable overview to the front off the UI
        /// thread, calling back through Invoke.
        /// </summary>
        private BackgroundWorker mBackgroundCloseChild = new BackgroundWorker();
        private BackgroundWorker mBackgroundChildToFront = new BackgroundWorker();

        //File menu
        private ArrayList mLastOpendFiles = new ArrayList();

        // Remember selected node
        private TreeNode _LastSelectedTreeNode1;
        /// <summary>
        /// Last highlighted node per tree, so that the highlight can be removed from exactly that
        /// node when another is selected or focus leaves.
        /// </summary>
        private TreeNode _LastSelectedTreeNode2;
        private TreeNode _LastSelectedTreeNode3;
        private TreeNode _LastSelectedTreeNode4;

        /// <summary>
        /// Order matters: the registry read sets mDisplayR3ProgPath, which
        /// AdditionalContextMenusInit uses to decide the visibility of the plot menu entry, and
        /// AdditionalBaseInit must create the tree roots before the node log is reset.
        /// </summary>
        public Diagdata()
        {
            InitializeComponent();
            AdditionalRegistrySettings(true);
            AdditionalExternalProgramSettings();
            AdditionalFileList();
            AdditionalContextMenusInit();
            AdditionalBaseInit();
            InitializeNodeLog();
        }


        #region additional init methods


        /// <summary>
        /// Reads a folder path from the registry value and lists its *.r3pl files. The program's
        /// own folder is skipped because getR3SystemProfileList already lists it, which keeps
        /// duplicates out of the profile list. Any failure, including a missing value, yields an
        /// empty array.
        /// </summary>
        private string [] getRegistryProfileListForFolder(string Folder, string Value)
        {
            try
            {
                string profileFolder;
                profileFolder = (string) Microsoft.Win32.Registry.GetValue(Folder, Value, "");
                // A null or missing folder makes Directory.Exists false, so nothing is listed for
                // it.
                if (Directory.Exists(profileFolder) && Path.GetDirectoryName(mDisplayR3ProgPath) != profileFolder)
                {
                    return Directory.GetFiles(profileFolder, "*.r3pl");
                }
            }
            catch
            {
            }
            return new string[0];
        }

        /// <summary>
        /// Lists profile files beside the plot program. The path is empty until
        /// AdditionalRegistrySettings has found the program, and any exception yields an empty
        /// array.
        /// </summary>
        private string [] getR3SystemProfileList()
        {
            string profileFolder = Path.GetDirectoryName(mDisplayR3ProgPath);
            try
            {
                return Directory.GetFiles(profileFolder, "*.r3pl");
            }
            catch
            {
            }
            return new string[0];
        }


        /// <summary>
        /// read = true loads each option from HKEY_CURRENT_USER, falling back to a safe default per
        /// value when a read throws; read = false writes all options back in one try block.
        /// </summary>
        private void AdditionalRegistrySettings(bool read)
        {
            if (read)
            {
                string regValue;
                try
                {
                    // The compare program is accepted only if the file exists. A missing key
                    // returns null, and the later IndexOf then throws into the catch, which clears
                    // both compare settings.
                    regValue = (string) Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Compare", "", "");
                    if (File.Exists(regValue))
                    {
                        mSettings.CompareProgram = regValue;
                    }
                    regValue = (string) Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Compare", "CommandLine", "");
                    // The command line must contain both placeholders, %1 and %2, which the
                    // compare code replaces with the left and right file names.
                    if (regValue.IndexOf("%1") != -1 && regValue.IndexOf("%2") != -1)
                    {
                        mSettings.CompareCmdLine = regValue;
                    }
                    // The program and the command line are kept only as a pair; if either is
                    // missing, both are cleared, so ExportAndDiff sees one consistent state.
                    if(String.IsNullOrEmpty(mSettings.CompareProgram) || String.IsNullOrEmpty(mSettings.CompareCmdLine))
                    {
                        mSettings.CompareProgram = "";
                        mSettings.CompareCmdLine = "";
                    }
                }
                catch
                {
                    mSettings.CompareProgram = "";
                    mSettings.CompareCmdLine = "";
                }

                try
                {
                    regValue = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "CheckVE", "");
                    // Boolean options are stored as strings; only the exact text "True" enables
                    // them, and anything else, null included, reads as false.
                    mSettings.VECheckEnabled = (regValue == "True") ? true : false;
                }
                catch
                {
                    mSettings.VECheckEnabled = false;
                }

                try
                {
                    regValue = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "FctBFilterEnabled", "");
                    mSettings.FctBFilterEnabled = (regValue == "True") ? true : false;
                }
                catch
                {
                    mSettings.FctBFilterEnabled = false;
                }

                try
                {
                    regValue = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "FctBFilterInChannelVisible", "");
                    mSettings.FctBFilterInChannelVisible = (regValue == "True") ? true : false;
                }
                catch
                {
                    mSettings.FctBFilterInChannelVisible = false;
                }

                try
                {
                    regValue = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "FctBFilterInTimestampVisible", "");
                    mSettings.FctBFilterInTimestampVisible = (regValue == "True") ? true : false;
                }
                catch
                {
                    mSettings.FctBFilterInTimestampVisible = false;
                }

                try
                {
                    regValue = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "FctBFilterString", "");
                    mSettings.FunctionBlockFilter.FctBFilterString = regValue;
                }
                catch
                {
                    mSettings.FunctionBlockFilter.FctBFilterString = "";
                }
                
                try
                {
                    mDisplayR3ProfileList.Clear();
                    // The plot program's path enables the plot menu; profiles are collected only
                    // when that file exists, the program folder first and then registry folders 1
                    // to 4.
                    regValue = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\DisplayR3", "", "");
                    if (File.Exists(regValue))
                    {
                        mDisplayR3ProgPath = regValue;
                        mDisplayR3ProfileList.AddRange(getR3SystemProfileList());
                        mDisplayR3ProfileList.AddRange(getRegistryProfileListForFolder(@"HKEY_CURRENT_USER\Software\GALVOTIX\DisplayR3\ProfileFolder", "1"));
                        mDisplayR3ProfileList.AddRange(getRegistryProfileListForFolder(@"HKEY_CURRENT_USER\Software\GALVOTIX\DisplayR3\ProfileFolder", "2"));
                        mDisplayR3ProfileList.AddRange(getRegistryProfileListForFolder(@"HKEY_CURRENT_USER\Software\GALVOTIX\DisplayR3\ProfileFolder", "3"));
                        mDisplayR3ProfileList.AddRange(getRegistryProfileListForFolder(@"HKEY_CURRENT_USER\Software\GALVOTIX\DisplayR3\ProfileFolder", "4"));
                   }
                }
                catch
                {
                }

                try
                {
                    regValue = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "KernelTickToTime", "");
                    mSettings.TickToTimeEnabled = (regValue == "True") ? true : false;
                }
                catch
                {
                    mSettings.TickToTimeEnabled = false;
                }
                try
                {
                    regValue = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "KernelTickToDate", "");
                    mSettings.TickToDateEnabled = (regValue == "True") ? true : false;
                }
                catch
                {
                    mSettings.TickToDateEnabled = false;
                }
            }
            else
            {
                //write to registry
                try
                {
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Compare", "", mSettings.CompareProgram);
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Compare", "CommandLine", mSettings.CompareCmdLine);
                    // Registry.SetValue stores a bool as its string form, "True" or "False", which
                    // is what the read branch compares against.
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "CheckVE", mSettings.VECheckEnabled);
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "FctBFilterEnabled", mSettings.FctBFilterEnabled);
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "FctBFilterInChannelVisible", mSettings.FctBFilterInChannelVisible);
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "FctBFilterInTimestampVisible", mSettings.FctBFilterInTimestampVisible);
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "FctBFilterString", mSettings.FunctionBlockFilter.FctBFilterString);
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "KernelTickToTime", mSettings.TickToTimeEnabled);
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata", "KernelTickToDate", mSettings.TickToDateEnabled);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Finds 7z.exe from the registry's install path (Path, then Path64), adding a backslash
        /// only when the path lacks one. The result is stored in quotes so that a path with spaces
        /// survives use on a command line, and it stays empty when nothing is found.
        /// </summary>
        private void AdditionalExternalProgramSettings()
        {
            mSettings.M7zExe = "";
            try
            {
                string value = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\7-Zip", "Path", "");
                if (string.IsNullOrEmpty(value))
                {
                    value = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\7-Zip", "Path64", "");
                }
                if (string.IsNullOrEmpty(value)) return;
                string file;
                if (value[value.Length - 1] == '\\')
                {
                    file = value + "7z.exe";
                }
                else
                {
                    file = value + "\\7z.exe";
                }
                if (File.Exists(file))
                {
                    mSettings.M7zExe = '\"' + file + '\"';
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads up to five recent files from values "1" to "5". Files that no longer exist are
        /// skipped, so the list can be shorter and later entries move up.
        /// </summary>
        private void AdditionalFileList()
        {
            mLastOpendFiles.Clear();
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    string filename = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Files", (i + 1).ToString(), "");
                    if (File.Exists(filename))
                    {
                        mLastOpendFiles.Add(filename);
                    }

                }
                catch 
                {
                }
            }
        }

        /// <summary>
        /// Sets up everything the designer cannot: the split pane starts collapsed with _TextEdit
        /// active, three trees switch to owner drawing, and FileReader, tag manager, error handler
        /// and workers get their event handlers. Each DrawNode handler is attached only when the
        /// draw mode is not yet set, so a second run would not attach it twice.
        /// </summary>
        private void AdditionalBaseInit()
        {
            mRes = new System.ComponentModel.ComponentResourceManager(typeof(Diagdata));
            _TextEdit.BackColor = Color.White;
            _TextEdit2.BackColor = Color.White;
            _TextSplitContainer.Panel2Collapsed = true;
            _Splitbutton.Enabled = true;
            _Splitbutton.Visible = true;
            _Splitbutton.BringToFront();
            currentTextEdit = _TextEdit;
            _Zeile.Text = mRes.GetString("_Zeile.Text") + "1";
            _Spalte.Text = mRes.GetString("_Spalte.Text") + "1";
            if (_TreeView1.DrawMode != TreeViewDrawMode.OwnerDrawText)
            {
                _TreeView1.DrawMode = TreeViewDrawMode.OwnerDrawText;
                _TreeView1.DrawNode += OnDrawTreeNodeColoredAddonText;
            }
            if (_TreeView2.DrawMode != TreeViewDrawMode.OwnerDrawText)
            {
                _TreeView2.DrawMode = TreeViewDrawMode.OwnerDrawText;
                _TreeView2.DrawNode += OnDrawTreeNodeColoredAddonText;
            }
            if(_TreeView3.DrawMode != TreeViewDrawMode.OwnerDrawText)
            {
                _TreeView3.DrawMode = TreeViewDrawMode.OwnerDrawText;
                _TreeView3.DrawNode += OnDrawTreeNodeColoredAddonText;
            }

            mWatcher.OnReload += OnFileChanged;
            mFileReader = new FileReader(mIs64BitProcess);
            mFileReader.OnLabelUpdate += updater_OnLabelUpdate;
            mFileReader.OnProgressUpdate += updater_ProgressBar;
            mFileReader.OnReloadUpdate += updater_ReloadMenu;
            mTagManager = new XMLFilemanager();
            mTagManager.OnProgressUpdate += updater_ProgressBar;
            mTagManager.OnTagUpdate += updater_TaggedLine;

            _Err.OnJumpToText += OnJumpToText;
            OnReload += updater_OnReloadChanged;

            mBackgroundCloseChild.DoWork += onBackgroundCloseChildWindows;
            OnCloseEvent += onCloseCallBack;

            mBackgroundChildToFront.DoWork += background_BringWindowToFront;
            OnBringToFrontEvent += onBringToFrontCallBack;

            ResourceManager resMgr = new ResourceManager("Diagdata.Res.Translate", Assembly.GetExecutingAssembly());
            _ContextLabel.Text = "";
            try
            {
                // A recognised network domain switches the settings to the full-access account and
                // makes hidden entries visible; any lookup failure leaves the defaults.
                string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                if (domain == "galvotix.example" || domain == "galvotix-hq.example" || domain == "nt_galvotix")
                {
                    mSettings.GALVOTIXDomain = true;
                    mSettings.UserAccount = Settings.Account.GALVOTIX;
                    mSettings.Visibilty = Settings.Visibility.ShowAll;
                    mSettings.UseGALVOTIXEncrytionPW = true;
                }
            }
            catch
            {
            }

            // The seven root nodes of the analysis tree. Other methods address them by index (0
            // status through 6 axis usage), so this order must not change.
            _TreeView3.Nodes.Add(new IndexTreeNode(resMgr.GetString("Status")));
            _TreeView3.Nodes.Add(new IndexTreeNode(resMgr.GetString("Programmsequenz")));
            _TreeView3.Nodes.Add(new IndexTreeNode(resMgr.GetString("Achskonfiguration")));
            _TreeView3.Nodes.Add(new IndexTreeNode(resMgr.GetString("Zeitstempel")));
            _TreeView3.Nodes.Add(new IndexTreeNode(resMgr.GetString("Fehlerkontext")));
            _TreeView3.Nodes.Add(new IndexTreeNode(resMgr.GetString("Globale V.E.-Variablen")));
            _TreeView3.Nodes.Add(new IndexTreeNode(resMgr.GetString("Achsnutzung")));

            modifyMenueView();
        }

        /// <summary>
        /// Maps a clicked menu item to the tree that opened its context menu. This matters because
        /// _ContextMenuTreeView1 is shared by _TreeView1 and _TreeView2.
        /// </summary>
        private TreeView getToolStripItemOwner(object sender)
        {
            var item = sender as ToolStripItem;
            if (item == null) return null;
            return getContextMenuStripOwner(item.Owner);
        }

        /// <summary>
        /// SourceControl is the control the context menu was opened over; the result is null if the
        /// sender is not a ContextMenuStrip or that control is not a TreeView.
        /// </summary>
        private TreeView getContextMenuStripOwner(object sender)
        {
            if (sender == null) return null;
            var owner = sender as ContextMenuStrip;
            if (owner == null) return null;
            var parent = owner.SourceControl;
            return parent as TreeView;
        }

        /// <summary>
        /// Builds one context menu shared by both text panes; every action works on
        /// currentTextEdit, so it follows whichever pane has focus. English captions are replaced
        /// when the UI culture is German.
        /// </summary>
        private void ContextMenuTextEdit()
        {
            ContextMenuStrip contextMenuTextEdit = new ContextMenuStrip();
            var colorSyntaxItem1 = new ToolStripMenuItem(
                   "Copy",
                   null,
                   delegate { currentTextEdit.Copy(); },
                   (Keys)(Keys.C | Keys.Control));
            var colorSyntaxItem2 = new ToolStripMenuItem(
                   "Search for ...",
                   null,
                   delegate { openFindDialog();},
                   (Keys)(Keys.F | Keys.Control));
            var colorSyntaxItem4 = new ToolStripMenuItem(
                   "Goto line ...",
                   null,
                   delegate { openGotoDialog(); },
                   (Keys)(Keys.G | Keys.Control));
            // The fourth argument of this constructor overload is the item name, not a shortcut;
            // Compare has no key binding.
            var colorSyntaxItem3 = new ToolStripMenuItem(
                    "Compare",
                    null,
                    delegate { DiffInSplitPane(); },
                    "Comp");
            var colorSyntaxItem5 = new ToolStripMenuItem(
                   "Set bookmark",
                   null,
                   delegate { AddTagLabel(); },
                   (Keys)(Keys.Insert | Keys.Control));
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                colorSyntaxItem1.Text = "Kopieren";
                colorSyntaxItem2.Text = "Suchen nach ...";
                colorSyntaxItem3.Text = "Vergleichen";
                colorSyntaxItem4.Text = "Gehe zu Zeile ...";
                colorSyntaxItem5.Text = "Setzen Lesezeichen";
            }
            contextMenuTextEdit.Items.Add(colorSyntaxItem1);
            contextMenuTextEdit.Items.Add(colorSyntaxItem2);
            contextMenuTextEdit.Items.Add(colorSyntaxItem4);
            contextMenuTextEdit.Items.Add(colorSyntaxItem5);
            contextMenuTextEdit.Items.Add(colorSyntaxItem3);
            // Enabled states are recomputed on each opening: Copy needs a selection, Compare also
            // needs the split pane open, and search, goto and bookmark need a non-empty pane.
            contextMenuTextEdit.Opening += delegate(object sender, CancelEventArgs e)
            {
                colorSyntaxItem1.Enabled = !String.IsNullOrEmpty(currentTextEdit.SelectedText);
                colorSyntaxItem3.Enabled = !_TextSplitContainer.Panel2Collapsed && colorSyntaxItem1.Enabled;
                colorSyntaxItem2.Enabled = currentTextEdit.TextLength != 0;
                colorSyntaxItem5.Enabled = colorSyntaxItem2.Enabled;
                colorSyntaxItem4.Enabled = colorSyntaxItem2.Enabled;
                e.Cancel = false;
            }; 

            _TextEdit.ContextMenuStrip = contextMenuTextEdit;
            _TextEdit2.ContextMenuStrip = contextMenuTextEdit;
        }

        /// <summary>
        /// Runs at startup and after a language change; hides all five recent-file entries until
        /// OpenFileXCheck fills them and disables Reload until a file is loaded.
        /// </summary>
        private void AdditionalContextMenusInit()
        {
            ContextMenuTextEdit();

            _MenuReloadItem.Enabled = false;
            _MenuDisplayR3Item.Visible = (mDisplayR3ProgPath != "");
            _MenuReOpenFile1Item.Visible = false;
            _MenuReOpenFile2Item.Visible = false;
            _MenuReOpenFile3Item.Visible = false;
            _MenuReOpenFile4Item.Visible = false;
            _MenuReOpenFile5Item.Visible = false;
        }

        /// <summary>
        /// Reapplies localized resources by item name and descends only into
        /// ToolStripDropDownButton children; drop-downs nested under ToolStripMenuItem entries are
        /// not walked here.
        /// </summary>
        private void ReInitializeToolStripItems(System.ComponentModel.ComponentResourceManager resources, ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                resources.ApplyResources(item, item.Name);
                if (item.GetType() == typeof(ToolStripDropDownButton))
                {
                    var control = (ToolStripDropDownButton)item;
                    ReInitializeToolStripItems(resources, control.DropDownItems);
                }
            }
        }

        /// <summary>
        /// Reapplies resources after a culture change. Applying resources also restores designer
        /// sizes and splitter positions, so the current container sizes, the collapsed state and
        /// the splitter distance are saved first and put back at the end. The seven analysis-tree
        /// root captions are reset by index in the order AdditionalBaseInit created them.
        /// </summary>
        private void ReInitializeComponent()
        {
            Size storedWindowSize = _SplitContainer.Size;
            Size storedTextContainerSize = _TextSplitContainer.Size;
            bool storedTextContainerPanel2Collapsed = _TextSplitContainer.Panel2Collapsed;
            int storedSplitterDistance = _TextSplitContainer.SplitterDistance;

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
            foreach (Control control in this.Controls)
            {
                resources.ApplyResources(control, control.Name);
                if (control.GetType() == typeof(ToolStrip))
                {
                    var control1 = (ToolStrip)control;
                    ReInitializeToolStripItems(resources, control1.Items);
                }
            }

            foreach (TabPage control in this._TabControl.Controls)
            {
                resources.ApplyResources(control, control.Name);
                foreach (Control control2 in control.Controls)
                {
                    resources.ApplyResources(control2, control2.Name);
                    if (control2.GetType() == typeof(ToolStrip))
                    {
                        var control1 = (ToolStrip)control2;
                        ReInitializeToolStripItems(resources, control1.Items);
                    }
                }
            }

            ReInitializeToolStripItems(resources, _ContextMenuTreeView1.Items);
            ReInitializeToolStripItems(resources, _ContextMenuTreeView3.Items);
            ReInitializeToolStripItems(resources, _ContextMenuTreeView4.Items);

            //static tree3
            ResourceManager resMgr = new ResourceManager("Diagdata.Res.Translate", Assembly.GetExecutingAssembly());
            _TreeView3.Nodes[0].Text = resMgr.GetString("Status");
            _TreeView3.Nodes[1].Text = resMgr.GetString("Programmsequenz");
            _TreeView3.Nodes[2].Text = resMgr.GetString("Achskonfiguration");
            _TreeView3.Nodes[3].Text = resMgr.GetString("Zeitstempel");
            _TreeView3.Nodes[4].Text = resMgr.GetString("Fehlerkontext");
            _TreeView3.Nodes[5].Text = resMgr.GetString("Globale V.E.-Variablen");
            _TreeView3.Nodes[6].Text = resMgr.GetString("Achsnutzung");


            _SplitContainer.Size = storedWindowSize;
            _TextSplitContainer.Size = storedTextContainerSize;
            _TextSplitContainer.Panel2Collapsed = storedTextContainerPanel2Collapsed;
            _TextSplitContainer.SplitterDistance = storedSplitterDistance;
            _TreeView1.ShowNodeToolTips = true;
        }

        /// <summary>
        /// Turns on the non-public DoubleBuffered property by reflection. Skipped in remote desktop
        /// sessions, where double buffering is usually counterproductive.
        /// </summary>
        public static void SetDoubleBuffered(System.Windows.Forms.Control c)
        {
            if (SystemInformation.TerminalServerSession)
                return;

            System.Reflection.PropertyInfo aProp =
                  typeof(System.Windows.Forms.Control).GetProperty(
                        "DoubleBuffered",
                        System.Reflection.BindingFlags.NonPublic |
                        System.Reflection.BindingFlags.Instance);

            aProp.SetValue(c, true, null);
        }
        #endregion

        #region Thread events
        /// <summary>
        /// Runs on the UI thread for a watched file change. Events are paused first; if the file is
        /// still locked, the handler waits two seconds, resumes watching and returns without
        /// asking. Otherwise the user is asked whether to reload.
        /// </summary>
        private void updater_OnReloadChanged(object sender, FileSystemEventArgs e)
        {
            try
            {
                mWatcher.EnableRaisingEvents = false;
                if (FileWatcher.FileUsed(e.FullPath))
                {
                    Thread.Sleep(2000);
                    mWatcher.EnableRaisingEvents = true;
                    return;
                }
                if (_Err.MessageBox(GetTranslatedString("MSG1"), GetTranslatedString("MSGHeader1"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    reloadFile(true);
                }
            }
            catch { }
        }

        /// <summary>
        /// FileSystemWatcher events arrive on a pool thread; Invoke raises OnReload on the UI
        /// thread and blocks until the handler returns.
        /// </summary>
        private void OnFileChanged(object source, FileSystemEventArgs e)
        {
            this.Invoke(OnReload, new object[] { this, e });
        }

        private void onCloseCallBack(object sender, EventArgWindow e)
        {
            e.Form.Close();
        }

        /// <summary>
        /// Closes child windows until mChildWindows is empty. Window[0] is closed each time, so the
        /// loop relies on ChildWindowIsClosed removing that entry; windows owned by the UI thread
        /// are closed through Invoke.
        /// </summary>
        private void onBackgroundCloseChildWindows(object sender, DoWorkEventArgs e)
        {
            while (mChildWindows.Count != 0)
            {
                Form Window = mChildWindows[0];
                if (Window.InvokeRequired)
                {
                    this.Invoke(this.OnCloseEvent, new object[] { this, new EventArgWindow(Window) });
                }
                else
                {
                    Window.Close();
                }
            }
            e.Result = 0;
        }

        private void onBringToFrontCallBack(object sender, EventArgWindow e)
        {
            e.Form.BringToFront();
        }

        /// <summary>
        /// Finds the first open variable overview and brings it to the front, through Invoke when
        /// it lives on another thread.
        /// </summary>
        private void background_BringWindowToFront(object sender, DoWorkEventArgs e)
        {
            VEVarOverviewDialog targetWindow = null;
            for (int i = 0; i < mChildWindows.Count; i++)
            {
                VEVarOverviewDialog test = mChildWindows[i] as VEVarOverviewDialog;
                if (test != null)
                {
                    targetWindow = test;
                    break;
                }

            }
            if (targetWindow != null)
            {
                Form Window = targetWindow;
                if (Window.InvokeRequired)
                {
                    this.Invoke(OnBringToFrontEvent, new object[] { this, new EventArgWindow(Window) });
                }
                else
                {
                    Window.BringToFront();
                }
            }
            e.Result = 0;
        }

        private void updater_OnLabelUpdate(object sender, EventArgString e)
        {
            this.Text = e.Text;
        }

        /// <summary>
        /// Called by the tag manager for each loaded bookmark. Bookmarks are grouped under one root
        /// node per tag name, which is created on first use, and the bookmarked text is coloured
        /// red in both panes and in the index tree.
        /// </summary>
        private void updater_TaggedLine(object sender, EventArgTaggedLine e)
        {
            IndexTreeNode xml = new IndexTreeNode(e.Tag);
            bool found = false;
            
            foreach (IndexTreeNode node in _TreeView4.Nodes)
            {
                if (node.Text == e.Tag)
                {
                    xml = node;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                _TreeView4.Nodes.Add(xml);
            }

            IndexTreeNode elem = new IndexTreeNode(e.Name);
            elem.SearchString = e.SearchString;
            elem.Position = e.Position;
            xml.Nodes.Add(elem);

            colorTaggedLine(e.Position, e.SearchString.Length, Color.Red);

        }


            /// <summary>
            /// FileReader, the tag manager and the variable dialog report progress here as an
            /// absolute value that must lie within the bar's range.
            /// </summary>
            private void updater_ProgressBar(object sender, EventArgInt e)
        {
            _ProgressBar.Value =  e.Val;
        }

        private void updater_ReloadMenu(object sender, EventArgBool e)
        {
            _MenuReloadItem.Enabled = e.Val;
        }



        /// <summary>
        /// Advances the bar by one and wraps to 0 at Maximum, for endless progress while the bar is
        /// visible.
        /// </summary>
        private void IncreaseProgressBar(object sender, EventArgs e)
        {
            if (_ProgressBar.Visible)
            {
                _ProgressBar.Increment(1);
                if (_ProgressBar.Value >= _ProgressBar.Maximum)
                {
                    _ProgressBar.Value = 0;
                }
            }
        }

        #endregion

        #region File Menu

        /// <summary>
        /// Converts between the StringComparison field and the case check box and dialog flag.
        /// Example: true stores Ordinal, so "Axis" does not match "axis"; false stores
        /// OrdinalIgnoreCase.
        /// </summary>
        public bool CaseSensitive
        {
            get { return mFindCaseSensitiv == StringComparison.Ordinal; }
            set
            {
                if (value)
                {
                    mFindCaseSensitiv = StringComparison.Ordinal;
                }
                else
                {
                    mFindCaseSensitiv = StringComparison.OrdinalIgnoreCase;
                }
            }
        }

        private void OpenFile(object sender, EventArgs e)
        {
            if (_OpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                openFile(_OpenFileDialog.FileName, true);
            }
        }

        /// <summary>
        /// Maps each of the five recent-file entries to the same index in mLastOpendFiles;
        /// OpenFileXCheck shows only as many entries as the list holds.
        /// </summary>
        private void OpenFileX(object sender, EventArgs e)
        {
            var item1 =  sender as ToolStripItem;
            if (item1 == _MenuReOpenFile1Item) { openFile((string)mLastOpendFiles[0], true); }
            else if (item1 == _MenuReOpenFile2Item) { openFile((string)mLastOpendFiles[1], true); }
            else if (item1 == _MenuReOpenFile3Item) { openFile((string)mLastOpendFiles[2], true); }
            else if (item1 == _MenuReOpenFile4Item) { openFile((string)mLastOpendFiles[3], true); }
            else if (item1 == _MenuReOpenFile5Item) { openFile((string)mLastOpendFiles[4], true); }
        }

        private void ReloadFile(object sender, EventArgs e)
        {
            reloadFile(true);
        }

        /// <summary>
        /// Tags are saved before _TreeView4 is cleared, since the save reads that tree. Root 5 of
        /// the analysis tree keeps its children, and the history and find state are reset.
        /// </summary>
        private void CloseFile(object sender, EventArgs e)
        {
            mTagManager.SaveTagsToFile(_TreeView4);
            mWatcher.EnableRaisingEvents = false;
            _TreeView1.Nodes.Clear();
            _TreeView2.Nodes.Clear();
            _TreeView3.Nodes[0].Nodes.Clear();
            _TreeView3.Nodes[1].Nodes.Clear();
            _TreeView3.Nodes[2].Nodes.Clear();
            _TreeView3.Nodes[3].Nodes.Clear();
            _TreeView3.Nodes[4].Nodes.Clear();
            if (_TreeView3.Nodes.Count == 7)
            {
                _TreeView3.Nodes[6].Nodes.Clear();
            }
            _TreeView4.Nodes.Clear();
            _TextEdit.Clear();
            _TextEdit2.Clear();
            mFileReader.Filename = "";
            _MenuReloadItem.Enabled = false;
            mFindHistory = new ArrayList();
            InitializeNodeLog();
        }

        /// <summary>
        /// Close raises FormClosing, whose Exit overload saves tags and reports the error level;
        /// the workers are disposed first.
        /// </summary>
        private void Exit(object sender, EventArgs e)
        {
            mBackgroundCloseChild.Dispose();
            mBackgroundChildToFront.Dispose();
            Close();
        }

        #endregion

        #region File menu closing

        /// <summary>
        /// Also releases the settings, the file watcher and the close worker along with the
        /// designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            mSettings.Dispose();
            mWatcher.Dispose();
            mBackgroundCloseChild.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Menu Help

        private void About(object sender, EventArgs e)
        {
            AboutBox dlg = new AboutBox();
            dlg.ShowDialog();
        }

        #endregion

        #region child window thread references

        /// <summary>
        /// Child dialogs are tracked here so that opening a new file can close them and the
        /// variable overview can be found again.
        /// </summary>
        public void ChildWindowIsClosed(Form aWindow)
        {
            mChildWindows.Remove(aWindow);
        }
        public void ChildWindowIsOpened(Form aWindow)
        {
            mChildWindows.Add(aWindow);
        }

        #endregion

        #region Opening windows

        /// <summary>
        /// Returns true when a table cannot be built: no text is loaded, nothing is selected, or
        /// the node carries no text position (it is not an IndexTreeNode).
        /// </summary>
        private bool PreCheckIncorrectParameter(TreeNode selNode)
        {
            if (mFileReader._sTextEdit == null || mFileReader._sTextEdit.Length == 0)
            {
                return true;
            }
            if (selNode == null)
            {
                return true;
            }
            if ((selNode as IndexTreeNode) == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens a table for the block around the selected node's text position. The window is
        /// shown before filling, with its layout suspended, and the status label gives way to the
        /// progress bar for the duration.
        /// </summary>
        private void OpenCycleTable(TreeNode selTNode)
        {
            int startPosition = 0;
            int endPosition = 0;
            if (PreCheckIncorrectParameter(selTNode)) return;
            IndexTreeNode selNode = selTNode as IndexTreeNode;
            if (!mFileReader.findStartAndEndIndexAtPos(selNode.Position, ref startPosition, ref endPosition)) return;

            DataGridDialog Window = new DataGridDialog(this, DataGridDialog.TableType.CYCLE_TABLE);
            // The window title is the index tree path two characters past the block start, inside
            // the block itself.
            Window.Text = mFileReader.getTreeTextAtPosition(startPosition + 2, _TreeView1);
            ChildWindowIsOpened(Window);

            this.Cursor = Cursors.WaitCursor;
            _ContextLabel.Visible = false;
            _ProgressBar.Visible = true;

            RowDictionary RowDict = new RowDictionary();
            int numberOfChannels = 0;
            string[] header = mFileReader.prepareCycleTable(ref RowDict, ref numberOfChannels, startPosition, endPosition);

            System.Data.DataTable table = new System.Data.DataTable();

            Window.Table = table;
            Window.DataGridLength = RowDict.Count;

            Window.Show();
            Window.SuspendLayout();

            mFileReader.fillAutoTestFktTable(ref table, RowDict, ref header, numberOfChannels);

            Window.ResumeLayout();
            Window.BringToFront();
            _ProgressBar.Visible = false;
            _ContextLabel.Visible = true;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The table covers the tag that owns the node's position; it is built only when a
        /// following tag also exists. The title is read two characters further than the computed
        /// start.
        /// </summary>
        private void OpenCUTable(TreeNode selTNode)
        {
            if (PreCheckIncorrectParameter(selTNode)) return;
            IndexTreeNode selNode = selTNode as IndexTreeNode;
            Capture tag = mFileReader.findTagForPosition(selNode.Position);
            if (tag == null)
            {
                return;
            }
            Capture tagEnd = mFileReader.findNextTag(tag);
            if (tagEnd == null)
            {
                return;
            }

            int startPosition = tag.Index + tag.ToString().Length + 2;

            DataGridDialog Window = new DataGridDialog(this, DataGridDialog.TableType.CU_TABLE);
            Window.Text = mFileReader.getTreeTextAtPosition(startPosition + 2, _TreeView1);
            ChildWindowIsOpened(Window);
            
            this.Cursor = Cursors.WaitCursor;
            _ContextLabel.Visible = false;
            _ProgressBar.Visible = true;

            RowDictionary RowDict = new RowDictionary();
            GridColorDictionary ColorDictionary = new GridColorDictionary();
            mFileReader.prepareCUTable(ref RowDict, ref ColorDictionary, selNode.EntryType);

            System.Data.DataTable table = new System.Data.DataTable();

            Window.Table = table;
            Window.DataGridLength = RowDict.Count;
            Window.Show();
            Window.DataGridColor = ColorDictionary;

            Window.SuspendLayout();
            mFileReader.fillCUTable(ref table, ref RowDict);
            Window.ResumeLayout();

            Window.BringToFront();
            _ProgressBar.Visible = false;
            _ContextLabel.Visible = true;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The title depends on the node's entry type: axis diagnostic data, retain data, or a
        /// generic name for any other type.
        /// </summary>
        private void OpenLRTable(TreeNode selTNode)
        {
            if (PreCheckIncorrectParameter(selTNode)) return;
            IndexTreeNode selNode = selTNode as IndexTreeNode;

            DataGridDialog Window = new DataGridDialog(this, DataGridDialog.TableType.LR_TABLE);
            Window.OnJumpToText += OnJumpToText;
            ChildWindowIsOpened(Window);
            switch (selNode.EntryType)
            {
                case IndexTreeNode.NodeEntry.LRTable:
                    Window.Text = GetTranslatedString("LR") + " " + GetTranslatedString("Achsspez. Diagnosedaten");
                    break;
                case IndexTreeNode.NodeEntry.LRRetainTable:
                    Window.Text = GetTranslatedString("LR") + " " + GetTranslatedString("Achsspez. Retain Daten");
                    break;
                default:
                    Window.Text = GetTranslatedString("LR") + " Table";
                    break;
            }

            this.Cursor = Cursors.WaitCursor;
            _ContextLabel.Visible = false;
            _ProgressBar.Visible = true;

            RowDictionary RowDict = new RowDictionary();
            int numberOfAxes = 0;
            string[] header = mFileReader.prepareLRTable(ref RowDict, ref numberOfAxes, selNode.EntryType);

            System.Data.DataTable table = new System.Data.DataTable();

            Window.Table = table;
            Window.DataGridLength = RowDict.Count;
            Window.Show();
            Window.SuspendLayout();
            mFileReader.fillAxisTable(ref table, RowDict, ref header, numberOfAxes);
            Window.ResumeLayout();
            Window.BringToFront();
            _ProgressBar.Visible = false;
            _ContextLabel.Visible = true;
            this.Cursor = Cursors.Default;
        }

        private void OpenSpindleTable(TreeNode selTNode)
        {
            if (PreCheckIncorrectParameter(selTNode)) return;
            IndexTreeNode selNode = selTNode as IndexTreeNode;

            DataGridDialog Window = new DataGridDialog(this, DataGridDialog.TableType.LR_TABLE);
            Window.Text = GetTranslatedString("Spindeldiagnosedaten");
            Window.OnJumpToText += OnJumpToText;
            ChildWindowIsOpened(Window);

            this.Cursor = Cursors.WaitCursor;
            _ContextLabel.Visible = false;
            _ProgressBar.Visible = true;

            RowDictionary RowDict = new RowDictionary();
            int numberOfSpindles = 0;
            string[] header = mFileReader.prepareSpindleTable(ref RowDict, ref numberOfSpindles, selNode.EntryType);

            System.Data.DataTable table = new System.Data.DataTable();

            Window.Table = table;
            Window.DataGridLength = RowDict.Count;
            Window.Show();
            Window.SuspendLayout();
            mFileReader.fillAxisTable(ref table, RowDict, ref header, numberOfSpindles);
            Window.ResumeLayout();
            Window.BringToFront();
            _ProgressBar.Visible = false;
            _ContextLabel.Visible = true;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The diff table's dialog can also jump back to text and to index-tree nodes, so both
        /// events are connected before it fills.
        /// </summary>
        private void OpenAutotestFktBlockTable(TreeNode selTNode)
        {
            if (PreCheckIncorrectParameter(selTNode)) return;
            IndexTreeNode selNode = selTNode as IndexTreeNode;

            DataGridDialog Window = new DataGridDialog(this, DataGridDialog.TableType.FKTBLOCK_DIFF_TABLE);
            Window.OnJumpToText += OnJumpToText;
            Window.Text = GetTranslatedString("Funktionssatzvergleich");

            ChildWindowIsOpened(Window);

            this.Cursor = Cursors.WaitCursor;
            _ContextLabel.Visible = false;
            _ProgressBar.Visible = true;

            RowDictionary RowDict = new RowDictionary();
            int numberOfColumns = 0;
            GridColorDictionary ColorDictionary = new GridColorDictionary();
            Window.OnJumpToTreeNode += OnJumpToTreeNode;
            string [] header = mFileReader.prepareAutoTestFktTable(ref RowDict, ref ColorDictionary, ref numberOfColumns, selNode);

            System.Data.DataTable table = new System.Data.DataTable();

            Window.Table = table;
            Window.DataGridLength = RowDict.Count;
            Window.Show();
            Window.DataGridColor = ColorDictionary;

            Window.SuspendLayout();
            mFileReader.fillAutoTestFktTable(ref table, RowDict, ref header, numberOfColumns);
            Window.ResumeLayout();
            Window.BringToFront();
            _ProgressBar.Visible = false;
            _ContextLabel.Visible = true;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Child dialogs report a text range here; it is always shown in the left pane with two
        /// lines of context, and the position display is updated.
        /// </summary>
        void OnJumpToText(object sender, EventArgPosLength e)
        {
            showSelectedText(_TextEdit, false, 2, e.Position, e.Length);
            showLineColPosition(e.Position);
        }

        #region Function blocks

        void OnJumpToTreeNode(object sender, EventArgIndexTreeNode e)
        {
            var node = e.TreeNode;
            SelectTreeView1Node(node);
        }

        /// <summary>
        /// A node with Position -1 is a heading without its own text position, so its first child
        /// provides the position. The table kind is still chosen from the original node's entry
        /// type; types not listed open nothing.
        /// </summary>
        private void OpenFktBlockTable(TreeNode selNode, bool allFktBlocks)
        {
            if (mFileReader._sTextEdit == null || mFileReader._sTextEdit.Length == 0)
            {
                return;
            }
            if (selNode == null)
            {
                return;
            }
            IndexTreeNode indexSelNode = selNode as IndexTreeNode;
            if (indexSelNode == null)
            {
                return;
            }
            if (indexSelNode.Position == -1)
            {
                indexSelNode = indexSelNode.Nodes[0] as IndexTreeNode;
            }
            if (indexSelNode == null)
            {
                return;
            }
            switch ((selNode as IndexTreeNode).EntryType)
            {
                case IndexTreeNode.NodeEntry.BahnFktBlockTable:
                case IndexTreeNode.NodeEntry.IpoFktBlockTable:
                case IndexTreeNode.NodeEntry.DecFktBlockTable:
                case IndexTreeNode.NodeEntry.BavFktBlockTable:
                case IndexTreeNode.NodeEntry.FwdFktBlockTable:
                case IndexTreeNode.NodeEntry.BwdFktBlockTable:
                    OpenBahnFktBlockTable(indexSelNode, allFktBlocks, (selNode as IndexTreeNode).EntryType);
                    break;
                case IndexTreeNode.NodeEntry.SpindleFktBlockTable:
                    OpenSpindleFktBlockTable(indexSelNode, allFktBlocks);
                    break;
            }
        }

        /// <summary>
        /// The reader reports the channel number through the ref parameter, and the title is built
        /// from it. Types other than plain path blocks get a suffix naming their kind.
        /// </summary>
        private void OpenBahnFktBlockTable(IndexTreeNode selNode, bool allFktBlocks, IndexTreeNode.NodeEntry fktBlockType)
        {
            int channel = 0;
            DataGridDialog Window = new DataGridDialog(this, DataGridDialog.TableType.FKTBLOCK_TABLE);

            ChildWindowIsOpened(Window);

            this.Cursor = Cursors.WaitCursor;
            _ContextLabel.Visible = false;
            _ProgressBar.Visible = true;

            RowDictionary RowDict = new RowDictionary();
            int numberOfColumns = 0;
            GridColorDictionary ColorDictionary = new GridColorDictionary();
            Window.OnJumpToTreeNode += OnJumpToTreeNode;
            string[] header = mFileReader.prepareBahnFktBlockTable(ref RowDict, ref ColorDictionary, ref numberOfColumns, ref channel, selNode, allFktBlocks);
            if (allFktBlocks)
            {
                Window.Text = "Funktionsblöcke Kanal " + channel.ToString(); 
            }
            else
            {
                Window.Text = "Bewegungsfunktionsblöcke Kanal " + channel.ToString();
            }
            switch (fktBlockType)
            {
                case IndexTreeNode.NodeEntry.IpoFktBlockTable:
                    Window.Text += " (IPO)";
                    break;
                case IndexTreeNode.NodeEntry.DecFktBlockTable:
                    Window.Text += " (DEC)";
                    break;
                case IndexTreeNode.NodeEntry.BavFktBlockTable:
                    Window.Text += " (BAVO)";
                    break;
                case IndexTreeNode.NodeEntry.FwdFktBlockTable:
                    Window.Text += " (FWD)";
                    break;
                case IndexTreeNode.NodeEntry.BwdFktBlockTable:
                    Window.Text += " (BWD)";
                    break;
            }

            System.Data.DataTable table = new System.Data.DataTable();

            Window.Table = table;
            Window.DataGridLength = RowDict.Count;
            Window.Show();
            Window.DataGridColor = ColorDictionary;

            Window.SuspendLayout();
            mFileReader.fillFktBlockTable(ref table, RowDict, ref header, numberOfColumns);
            Window.ResumeLayout();
            Window.BringToFront();
            _ProgressBar.Visible = false;
            _ContextLabel.Visible = true;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Same flow as OpenBahnFktBlockTable, with a spindle number in place of the channel and no
        /// type suffix.
        /// </summary>
        private void OpenSpindleFktBlockTable(IndexTreeNode selNode, bool allFktBlocks)
        {
            int spindle = 0;
            DataGridDialog Window = new DataGridDialog(this, DataGridDialog.TableType.FKTBLOCK_TABLE);

            ChildWindowIsOpened(Window);

            this.Cursor = Cursors.WaitCursor;
            _ContextLabel.Visible = false;
            _ProgressBar.Visible = true;

            RowDictionary RowDict = new RowDictionary();
            int numberOfColumns = 0;
            GridColorDictionary ColorDictionary = new GridColorDictionary();
            Window.OnJumpToTreeNode += OnJumpToTreeNode;
            string[] header = mFileReader.prepareSpindleFktBlockTable(ref RowDict, ref ColorDictionary, ref numberOfColumns, ref spindle, selNode, allFktBlocks);
            if (allFktBlocks)
            {
                Window.Text = "Funktionsblöcke Spindel " + spindle.ToString();
            }
            else
            {
                Window.Text = "Bewegungsfunktionsblöcke Spindel " + spindle.ToString();
            }

            System.Data.DataTable table = new System.Data.DataTable();

            Window.Table = table;
            Window.DataGridLength = RowDict.Count;
            Window.Show();
            Window.DataGridColor = ColorDictionary;

            Window.SuspendLayout();
            mFileReader.fillFktBlockTable(ref table, RowDict, ref header, numberOfColumns);
            Window.ResumeLayout();
            Window.BringToFront();
            _ProgressBar.Visible = false;
            _ContextLabel.Visible = true;
            this.Cursor = Cursors.Default;
        }
        #endregion

        #endregion

        #region export

        /// <summary>
        /// Tab index to tree: the designer adds the tab pages in the order 1, 2, 4, 3, so index 2
        /// is _TreeView4 and index 3 is _TreeView3.
        /// </summary>
        private TreeView _ActTreeView
        {
            get
            {
                switch (_TabControl.SelectedIndex)
                {
                    case 0:
                        return _TreeView1;
                    case 1:
                        return _TreeView2;
                    case 2:
                        return _TreeView4;
                    case 3:
                        return _TreeView3;
                    default:
                        return null;
                }
            }
        }

        private void OnExportDisplayR2(object sender, EventArgs e)
        {
            ExportFile(true,0);
        }

        private void OnOpenDisplayR3(object sender, EventArgs e)
        {
            openDisplay_R3(true,0);
        }

        /// <summary>
        /// Works from the index tree's selected node. A tag name containing "Spindle" selects
        /// spindle mode; for a channel, the channel table is searched for the entry whose value
        /// equals the tag's P1 number, and that entry's key is used. P1 of -1 means no number was
        /// found, and nothing opens.
        /// </summary>
        private void OnOpenDisplayR3()
        {
            bool isChannel = true;

            if (mFileReader._sTextEdit == null || mFileReader._sTextEdit.Length == 0)
            {
                return;
            }
            IndexTreeNode selNode = (IndexTreeNode)_TreeView1.SelectedNode;
            if (selNode == null)
            {
                return;
            }
            Capture tag = mFileReader.findTagForPosition(selNode.Position);
            if (tag == null)
            {
                return;
            }

            if (-1 != tag.ToString().IndexOf("Spindle"))
            {
                isChannel = false;
            }
            TagInfo tagInfo = mFileReader.getTagTokens(tag.ToString());
            if (tagInfo.P1 != -1)
            {
                openDisplay_R3(isChannel, isChannel ? mFileReader.mChannelIndexTable.FirstOrDefault(x => x.Value == tagInfo.P1).Key : tagInfo.P1);
            }
        }

        /// <summary>
        /// Exports for the plot program after a save dialog that starts in the opened file's folder
        /// with its base name. Returns null when the pane is empty or the dialog is cancelled,
        /// otherwise the list of written files.
        /// </summary>
        private List<string> ExportFile(bool isChannel, int channel)
        {
            if (currentTextEdit.TextLength != 0)
            {
                string Filename = mFileReader.Filename;
                _SaveFileDialog.InitialDirectory = Path.GetDirectoryName(Filename);
                _SaveFileDialog.FileName = Path.GetFileNameWithoutExtension(Filename);
                if (_SaveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    this.Cursor = Cursors.WaitCursor;
                    _ContextLabel.Visible = false;
                    _ProgressBar.Visible = true;
                    List<string> fileNamelist = mFileReader.ExportDisplayR2(_SaveFileDialog.FileName, isChannel, channel);
                    _ProgressBar.Visible = false;
                    _ContextLabel.Visible = true;
                    this.Cursor = Cursors.Default;
                    return fileNamelist;
                }
            }
            return null;
        }

        /// <summary>
        /// Needs the plot program path from the registry. An empty export list opens no dialog;
        /// otherwise the program path, files and collected profiles go to the plot dialog.
        /// </summary>
        private void openDisplay_R3(bool isChannel, int number)
        {
            if (mDisplayR3ProgPath == "")
            {
                return;
            }
            List<string> fileNamelist = ExportFile(isChannel,number);
            if (fileNamelist == null)
            {
                return;
            }
            if (fileNamelist.Count() != 0)
            {
                PlotProfilDialog plotDialog = new PlotProfilDialog(isChannel, mDisplayR3ProgPath, fileNamelist, mDisplayR3ProfileList);
                plotDialog.ShowDialog();
            }
        }

        #endregion

        #region Compare

        /// <summary>
        /// Compares the selections of the two panes; both must be non-empty and the split pane
        /// open, otherwise a message names the missing side.
        /// </summary>
        private void DiffInSplitPane()
        {
            String sText;
            String sText2;
            sText = _TextEdit.SelectedText;
            sText2 = _TextEdit2.SelectedText;
            if (_TextSplitContainer.Panel2Collapsed)
            {
                return;
            }
            if (sText.Length == 0)
            {
                _Err.MessageBox(GetTranslatedString("MSG2"), GetTranslatedString("MSGHeader23"), MessageBoxButtons.OK);
                return;
            }
            if (sText2.Length == 0)
            {
                _Err.MessageBox(GetTranslatedString("MSG3"), GetTranslatedString("MSGHeader23"), MessageBoxButtons.OK);
                return;
            }
            ExportAndDiff(sText, sText2);
        }

        /// <summary>
        /// Two modes: a node with BaseFileName compares whole files with the external program,
        /// while a node without one uses its index-tree path as a name and compares text blocks
        /// from the loaded file. A block that cannot be found falls back to the single line at that
        /// position.
        /// </summary>
        private void DiffInTreeView(TreeView treeView)
        {
            bool withoutTagName;
            String fileNameL;
            var node = treeView.SelectedNode as IndexTreeNode;
            if (node == null) return;

            if(node.BaseFileName != "")
            {
                fileNameL = node.BaseFileName;
                withoutTagName = false;
            }
            else // assume diagdata file?
            {
                fileNameL = mFileReader.getTreeTextAtPosition(node.Position, _TreeView1);
                withoutTagName = true;
            }
            if (fileNameL == "")
            {
                _Err.MessageBox(GetTranslatedString("MSG4"), GetTranslatedString("MSGHeader4"), MessageBoxButtons.OK);
                return;
            }
            CompareDialog dlg = new CompareDialog(fileNameL, treeView, node);

            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            if (withoutTagName)
            {
                String [] path = dlg.SelectedNodePath;
                int index = dlg.SelectedNodeIndex;

                // The dialog reports no target when both the path is null and the index is -1.
                if (path == null && index == -1)
                {
                    _Err.MessageBox(GetTranslatedString("MSG42"), GetTranslatedString("MSGHeader4"), MessageBoxButtons.OK);
                    return;
                }
                String textL = GetTagTextBlock(node.Position);
                String textR = GetTagTextBlock(index);
                if(String.IsNullOrEmpty(textL)) textL = getLineTextForIndex(node.Position);
                if(String.IsNullOrEmpty(textR)) textR = getLineTextForIndex(index);
                if (String.IsNullOrEmpty(textL) || String.IsNullOrEmpty(textR)) return;
                ExportAndDiff(textL, textR);
            }
            else
            {
                if (dlg.SelectedNode == null)
                {
                    return;
                }
                if (dlg.SelectedNode.BaseFileName == "")
                {
                    _Err.MessageBox(GetTranslatedString("MSG42"), GetTranslatedString("MSGHeader4"), MessageBoxButtons.OK);
                    return;
                }

                try
                {
                    // Both paths are quoted before they replace %1 and %2, so paths with spaces
                    // stay single arguments.
                    string diffArgs = mSettings.CompareCmdLine.Replace("%1", "\"" + node.BaseFileName + "\"");
                    diffArgs = diffArgs.Replace("%2", "\"" + dlg.SelectedNode.BaseFileName + "\"");
                    Process diffProcess = new Process();
                    diffProcess.StartInfo.FileName = mSettings.CompareProgram;
                    diffProcess.StartInfo.Arguments = diffArgs;
                    diffProcess.StartInfo.UseShellExecute = false;
                    diffProcess.Start();
                }
                catch
                {
                    _Err.MessageBox(GetTranslatedString("MSG7") + mSettings.CompareProgram + "\"", GetTranslatedString("MSGHeader7"), MessageBoxButtons.OK);
                }
            }
        }
        #endregion

        #region CopyName
        /// <summary>
        /// Copies the text of the active tab's selected node to the clipboard.
        /// </summary>
        private void CopyTreeNodeName()
        {
            Clipboard.SetDataObject(_ActTreeView.SelectedNode.Text);
        }
        #endregion


        /// <summary>
        /// Wired to mouse down, move and up on both panes; only the active pane updates the line
        /// and column display, using the selection's end.
        /// </summary>
        private void mouseDown(object sender, MouseEventArgs e)
        {
            if (sender == currentTextEdit)
            {
                showLineColPosition(currentTextEdit.SelectionStart + currentTextEdit.SelectionLength);
            }
        }

        #region treeNode selection
        /// <summary>
        /// After a selection in trees 1, 2 and 4, the text is shown in the active pane, the
        /// highlight moves from the previous node of this tree to the new one, and the selection is
        /// logged.
        /// </summary>
        private void treeNodeSelected(object sender, TreeViewEventArgs e)
        {
            var node = e.Node as IndexTreeNode;
            if (node == null) return;
            selectNodeInView(currentTextEdit, node);
            TreeView treeView = _ActTreeView;
            treeNodeSelectionColoringRemove(treeView);
            treeNodeSelectionColoringSet(treeView, node);
        }

        /// <summary>
        /// AfterSelect handler for the analysis tree. Roots 0 to 2 are rebuilt on every selection,
        /// 3 and 4 are re-analysed into their existing nodes, 5 opens the variable overview, and 6
        /// recomputes axis usage. Deeper nodes either show their text or, as filter nodes, re-run
        /// the timestamp analysis three levels up.
        /// </summary>
        private void treeNode3Selected(object sender, TreeViewEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            TreeNode node = e.Node;
            switch (node.TreeView.Nodes.IndexOf(node))
            {
                case 0:
                    node.Nodes.Clear();
                    mFileReader.AnalysePending(node.Nodes);
                    node.Expand();
                    mFileReader.ResolvePending(node, _TreeView1);
                    mFileReader.ResolvePending(node, _TreeView3);
                    break;
                case 1:
                    node.Nodes.Clear();
                    mFileReader.AnalyseSequence(node.Nodes);
                    node.Expand();
                    break;
                case 2:
                    node.Nodes.Clear();
                    mFileReader.AnalyseAxisConfig(node.Nodes);
                    node.Expand();
                    break;
                case 3:
                    mFileReader.AnalyseTimestamps(node.Nodes, ref mSettings);
                    node.Expand();
                    break;
                case 4:
                    mFileReader.AnalyseErrors(node.Nodes);
                    node.Expand();
                    break;
                case 5:
                    // The global variables are analysed only once, while the name dictionary is
                    // empty. The window title is saved and restored because the analysis may
                    // rewrite it through the label update event.
                    if (mFileReader.mVEData.nameDict.Count == 0)
                    {
                        // store main title
                        string tmpTitle = this.Text;
                        mFileReader.AnalyseGlobalVeVariables();
                        this.Text = tmpTitle;
                    }
                    OpenVEVariableDialog();
                    break;
                case 6:
                    mFileReader.AnalyseAxesUsage(node.Nodes);
                    break;
                default:
                    var indexNodeSub = node as IndexTreeNode;
                    if (indexNodeSub != null)
                    {
                        selectNodeInView(indexNodeSub);
                    }
                    else if (node as FilterTreeNode != null)
                    {
                        mFileReader.AnalyseTimestamps(node.Parent.Parent.Parent.Nodes, ref mSettings);
                    }
                    break;
            }
            this.Cursor = Cursors.Default;
            var treeView = _ActTreeView;
            treeNodeSelectionColoringRemove(treeView);
            treeNodeSelectionColoringSet(treeView, node);
        }


        /// <summary>
        /// The click handler only shows text; highlighting and logging stay with the AfterSelect
        /// overload, so clicking the already selected node still moves the view.
        /// </summary>
        private void treeNodeSelected(object sender, TreeNodeMouseClickEventArgs e)
        {
            var node = e.Node as IndexTreeNode;
            if (node == null) return;
            selectNodeInView(currentTextEdit, node);
        }

        /// <summary>
        /// Click counterpart to the AfterSelect handler. Roots 0 to 2 are analysed only while they
        /// have no children, so a plain click keeps existing results.
        /// </summary>
        private void treeNode3Selected(object sender, TreeNodeMouseClickEventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            TreeNode node = e.Node;
            switch (node.TreeView.Nodes.IndexOf(node))
            {
                case 0:
                    if (node.Nodes.Count == 0)
                    {
                        mFileReader.AnalysePending(node.Nodes);
                        node.Expand();
                        mFileReader.ResolvePending(node, _TreeView1);
                        mFileReader.ResolvePending(node, _TreeView3);
                    }
                    break;
                case 1:
                    if (node.Nodes.Count == 0)
                    {
                        mFileReader.AnalyseSequence(node.Nodes);
                        node.Expand();
                    }
                    break;
                case 2:
                    if (node.Nodes.Count == 0)
                    {
                        mFileReader.AnalyseAxisConfig(node.Nodes);
                        node.Expand();
                    }
                    break;
                case 3:
                    mFileReader.AnalyseTimestamps(node.Nodes, ref mSettings);
                    node.Expand();
                    break;
                case 4:
                    mFileReader.AnalyseErrors(node.Nodes);
                    node.Expand();
                    break;
                case 5:
                    if (mFileReader.mVEData.nameDict.Count == 0)
                    {
                        // store main title
                        string tmpTitle = this.Text;
                        mFileReader.AnalyseGlobalVeVariables();
                        this.Text = tmpTitle;
                    }
                    OpenVEVariableDialog();
                    break;
                case 6:
                    mFileReader.AnalyseAxesUsage(node.Nodes);
                    break;
                default:
                    var indexNodeSub = node as IndexTreeNode;
                    if (indexNodeSub != null)
                    {
                        selectNodeInView(indexNodeSub);
                    }
                    else if (node as FilterTreeNode != null)
                    {
                        mFileReader.AnalyseTimestamps(node.Parent.Parent.Parent.Nodes, ref mSettings);
                    }
                    break;
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Tracks Shift on release as well, so mEndSelectKey clears once Shift is let go.
        /// </summary>
        private void keyUp(object sender, KeyEventArgs e)
        {
            if (sender == currentTextEdit)
            {
                showLineColPosition(currentTextEdit.SelectionStart + currentTextEdit.SelectionLength);
            }
            mEndSelectKey = e.Shift;
        }

        /// <summary>
        /// Shortcuts shared by trees and panes: Ctrl+F find, Ctrl+G goto line, F3 repeat the last
        /// search (text or tree), Insert bookmark the caret line, Shift with numpad plus or minus
        /// to expand or collapse the active tab's whole tree.
        /// </summary>
        private void keyDown(object sender, KeyEventArgs e)
        {
            if (sender == _TabControl) return;
            if (e.Control && (e.KeyCode == Keys.F))
            {
                openFindDialog();
            }
            else if (e.Control && (e.KeyCode == Keys.G))
            {
                openGotoDialog();
            }
            else if (e.KeyCode == Keys.F3)
            {
                if (mFindString == "")
                {
                    return;
                }
                if (mFindInText)
                {
                    findNext();
                }
                else
                {
                    findNextInTree();
                }
            }
            else if (e.KeyCode == Keys.Insert && sender != _TabControl)
            {
                AddTagLabel();
            }
            else
            {
                mEndSelectKey = e.Shift;
                if ((e.Shift) && (e.KeyCode == Keys.Add))
                {
                    switch (_TabControl.SelectedIndex)
                    {
                        case 0:
                            _TreeView1.ExpandAll();
                            break;
                        case 1:
                            _TreeView2.ExpandAll();
                            break;
                        case 2:
                            _TreeView4.ExpandAll();
                            break;
                        case 3:
                            _TreeView3.ExpandAll();
                            break;
                    }
                    return;
                }

                if ((e.Shift) && (e.KeyCode == Keys.Subtract))
                {
                    switch (_TabControl.SelectedIndex)
                    {
                        case 0:
                            _TreeView1.CollapseAll();
                            break;
                        case 1:
                            _TreeView2.CollapseAll();
                            break;
                        case 2:
                            _TreeView4.CollapseAll();
                            break;
                        case 3:
                            _TreeView3.CollapseAll();
                            break;
                    }
                    return;
                }
            }
        }
        #endregion treeNode selection

        #region find

        /// <summary>
        /// Both the OK button and Return in the find field run findAll for the field's text.
        /// </summary>
        private void findOK(object sender, EventArgs e)
        {
            findAll();
        }

        private void findKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                findAll();
            }
        }

        #endregion find

        #region drag and drop

        /// <summary>
        /// Check boxes on the find tab update the shared search flags directly.
        /// </summary>
        private void CheckedChangedIgnore(object sender, EventArgs e)
        {
            CaseSensitive = _FindSensitiv.Checked;
        }

        private void CheckedChangedRegularExpresion(object sender, EventArgs e)
        {
            mFindRegularExpression = _FindRegularEpression.Checked;
        }

        private void CheckedChangedWord(object sender, EventArgs e)
        {
            mFindWord = _FindWord.Checked;
        }

        // Mono never delivers a Link drop (a file dropped under X11 comes as Copy), so Link is
        // kept for Windows only.
        private static readonly DragDropEffects mDropEffect = Environment.OSVersion.Platform == PlatformID.Win32NT ? DragDropEffects.Link : DragDropEffects.Copy;

        /// <summary>
        /// Only file drops are accepted; the effect offered here must equal mDropEffect for
        /// Form_DragDrop to accept the drop.
        /// </summary>
        private void Form_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = mDropEffect;
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Only a drop of exactly one file is opened; several files are ignored.
        /// </summary>
        private void Form_DragDrop(object sender, DragEventArgs e)
        {
            if ((e.Effect == mDropEffect) &&
                 e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                String[] sFileNames = (String[])e.Data.GetData(DataFormats.FileDrop);
                if (sFileNames.Length.Equals(1)) // only 1 at a time
                    openFile(sFileNames[0], true);
            }
        }

        #endregion drag and drop

        /// <summary>
        /// Entering the find tab puts the keyboard on the search field.
        /// </summary>
        private void findTabEnter(object sender, EventArgs e)
        {
            _FindField.Focus();
            _FindField.Select();
        }

        #region tags
        private void AddTagLabel(object sender, MouseEventArgs e)
        {
            AddTagLabel();
        }

        /// <summary>
        /// A null label (edit cancelled) or an empty one leaves editing switched on; otherwise
        /// editing ends and LabelEdit is turned off again, since TagModify enables it only for one
        /// rename.
        /// </summary>
        private void tagAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // end editing
            if ((e.Label != null) && (e.Label.Length > 0))
            {
                e.Node.EndEdit(false);
                _TreeView4.LabelEdit = false;
            }
        }

        #endregion

        /// <summary>
        /// FormClosing handler: stops watching, saves the bookmarks and hands the error level to
        /// Program.ExitDiagData.
        /// </summary>
        private void Exit(object sender, FormClosingEventArgs e)
        {
            mWatcher.EnableRaisingEvents = false;
            mTagManager.SaveTagsToFile(_TreeView4);
            Program.ExitDiagData(_Err.ErrorLevel);
        }


        /// <summary>
        /// Joins several files into one temporary file whose name is the base name plus each file's
        /// extension. Example: base "prog" with prog.bav and prog.ipo gives "prog.bav.ipo.txt" in
        /// the temp folder. Each file is read as code page 437 and framed by numbered marker lines
        /// between a start and an end marker.
        /// </summary>
        private String AppendAllFilesToOne(String baseName, String[] fileList)
        {
            StreamWriter writer;
            foreach (String fileName in fileList)
            {
                baseName += Path.GetExtension(fileName);
            }
            baseName = Path.GetTempPath() + baseName + ".txt";
            writer = new StreamWriter(baseName, false);
            writer.WriteLine("[##AutoTest#B#1##]");
            int count = 1;
            foreach (String fileName in fileList)
            {
                writer.WriteLine("[##File#B#" + count++ + "##]");
                writer.WriteLine("FileName:                      " + fileName);
                writer.WriteLine();
                StreamReader reader = null;
                try
                {
                    // FileShare.ReadWrite allows reading a file another process still has open for
                    // writing.
                    reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), System.Text.Encoding.GetEncoding(437));
                    writer.Write(reader.ReadToEnd());
                    writer.WriteLine();
                }
                finally
                {
                    if (reader != null)
                        reader.Dispose();
                }
            }
            writer.WriteLine("[##END#E#1##]");
            writer.Close();
            return baseName;
        }

        /// <summary>
        /// Owner-draw handler for the trees. Nodes with zero height use default drawing; the others
        /// are filled with their back colour and drawn with ellipsis on a single line.
        /// </summary>
        private void OnDrawTreeNodeColoredAddonText(object sender, DrawTreeNodeEventArgs e)
        {
            if(e.Bounds.Height == 0)
            {
                e.DrawDefault = true;
                return;
            }
            TreeNode node = e.Node;
            Font fnt = node.TreeView.Font; 
            // A node without a colour of its own is drawn in the tree's colour (Mono draws Color.Empty invisibly).
            Color foreColor = node.ForeColor.IsEmpty ? node.TreeView.ForeColor : node.ForeColor;
            string toDrawText = null;
            string toDrawAppendix = null;

            // Example: "Axis 1 >> active" splits on '>' with empty parts removed into "Axis 1 "
            // and " active"; the first is drawn in the node colour and ">> active" in blue right
            // after its measured width. Only the first two parts are drawn.
            if(_TreeAttributesRegExp.IsMatch(node.Text))
            {
                var arr = node.Text.Split(SEP_Greater, StringSplitOptions.RemoveEmptyEntries);
                if(arr.Length > 1)
                {
                    toDrawText = arr[0];
                    toDrawAppendix = ">>" + arr[1];
                }
            }

            if(toDrawAppendix != null)
            {
                e.Graphics.FillRectangle(new SolidBrush(e.Node.BackColor), e.Bounds);
                Size sz2 = TextRenderer.MeasureText(toDrawText, fnt);
                TextRenderer.DrawText(e.Graphics, toDrawText, fnt, e.Bounds, foreColor,
                                      TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                //Here determine a location for the 2nd text just after the width of the first one so they don't overlap!
                TextRenderer.DrawText(e.Graphics, toDrawAppendix, fnt, new Point(sz2.Width + e.Bounds.Left, e.Bounds.Top), Color.Blue,
                                  TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }
            else
            {
                e.Graphics.FillRectangle(new SolidBrush(node.BackColor), e.Bounds);
                TextRenderer.DrawText(e.Graphics, node.Text, node.NodeFont ?? fnt, e.Bounds, foreColor,
                                      TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);

            }

        }


        /// <summary>
        /// Opens a file and rebuilds every view. The extension picks the read mode: .fkt and the
        /// five block extensions join sibling files into a temporary file, and all others are read
        /// directly. Old child windows are closed in the background, current bookmarks are saved,
        /// and all trees and panes are cleared before FileReader analyses the file into them.
        /// initialize = false keeps the search and selection history.
        /// </summary>
        private void openFile(string selFileName, bool initialize)
        {
            if(string.IsNullOrEmpty(selFileName))
            {
                return;
            }

            if(!System.IO.File.Exists(selFileName))
            {
                return;
            }


            string stExtension;
            string readFileName;
            string fileName = Path.GetFileNameWithoutExtension(selFileName);
            String[] includedFileNames = new String[0];
            FileReader.ReadMode readMode = mReadMode;
            switch ((stExtension = Path.GetExtension(selFileName).ToUpper()))
            {
                case ".FKT":
                    readMode = FileReader.ReadMode.FKT_EXTENSION;
                    mActReadMode = readMode;
                    // The last two characters of the name select the sibling set. Example:
                    // "run01.fkt" gives "01", and every "*01.fkt" in the folder is joined.
                    String pathPart = fileName.Substring(fileName.Length - 2);
                    includedFileNames = Directory.GetFiles(Path.GetDirectoryName(selFileName), "*" + pathPart + ".fkt");
                    readFileName = AppendAllFilesToOne(fileName, includedFileNames);
                    break;
                case ".BAV":
                case ".BWD":
                case ".DEC":
                case ".FWD":
                case ".IPO":
                    readMode = FileReader.ReadMode.AUTOTEST_EXTENSION;
                    mActReadMode = readMode;
                        // Every file in the folder with the same base name and any extension goes
                        // into the combined file.
                        includedFileNames = Directory.GetFiles(Path.GetDirectoryName(selFileName), Path.GetFileNameWithoutExtension(selFileName) + ".*");
                        readFileName = AppendAllFilesToOne(fileName, includedFileNames);
                    break;
                default:
                    mActReadMode = FileReader.ReadMode.DEFAULT;
                    includedFileNames = includedFileNames.Append(selFileName);
                    readFileName = selFileName;
                    break;
            }

            mBackgroundCloseChild.RunWorkerAsync(0);
            this.Cursor = Cursors.WaitCursor;
            _ContextLabel.Visible = false;
            _ProgressBar.Visible = true;
            mWatcher.EnableRaisingEvents = false;
            mTagManager.SaveTagsToFile(_TreeView4);
            _TreeView1.Nodes.Clear();
            _TreeView2.Nodes.Clear();
            _TreeView3.Nodes[0].Nodes.Clear();
            _TreeView3.Nodes[1].Nodes.Clear();
            _TreeView3.Nodes[2].Nodes.Clear();
            _TreeView3.Nodes[3].Nodes.Clear();
            _TreeView3.Nodes[4].Nodes.Clear();
            if (_TreeView3.Nodes.Count == 7)
            {
                _TreeView3.Nodes[6].Nodes.Clear();
            }
            _TreeView4.Nodes.Clear();
            _TextEdit.Clear();
            _TextEdit2.Clear();

            // The path the user chose is recorded, not the temporary combined file.
            LastOpenedFileList_Set(selFileName);


            string message = "";

            _TreeView1.BeginUpdate();
            // BeginUpdate and EndUpdate around the analysis stop the index tree from repainting
            // for each added node.
            message = mFileReader.analyseFile(ref _TextEdit, ref _TextEdit2, ref _TreeView1, ref readFileName, readMode, ref mSettings, ref _Err);
            _TreeView1.EndUpdate();
            // With -close the UI is left as it is, since OnLoad closes the window right after this
            // returns.
            if (mClose)
            {
                return;
            }
            _ContextLabel.Visible = true;
            _ProgressBar.Visible = false;
            this.Cursor = Cursors.Default;
            showLineColPosition(0);
            if (message != "")
            {
                _ContextLabel.Text = message;
                _ContextLabel.ForeColor = Color.Red;
                _ContextLabel.Invalidate();
             }

            // Bookmarks are loaded only in default mode, using the name of the file actually read.
            if(readMode == FileReader.ReadMode.DEFAULT)
            {
            _TreeView4.BeginUpdate();
            mTagManager.LoadTagsFromFile(readFileName);
            _TreeView4.EndUpdate();
            _TreeView4.ExpandAll();
            }

            if(readMode != FileReader.ReadMode.INSPECT_TAGS)
            {
                this.Text = mRes.GetString("$this.Text") + " [" + Path.GetFileName(readFileName) + " -- " + mFileReader.FileTimeStamp + "]";
            }
            else
            {
                this.Text = mRes.GetString("$this.Text") + " /TAG [" + Path.GetFileName(readFileName) + "]"; ;
            }
            if(message != "")
            {
                this.Text += " #" + message;
            }
            if(initialize)
            {
                mFindHistory = new ArrayList();
                InitializeNodeLog();
            }
            try
            {
                // The watcher gets the original files, not the combined temp file, so edits to any
                // part trigger the reload prompt.
                mWatcher.WatchFiles(this, includedFileNames);
            }
            catch { }
            // force that columns are displayed
            this.Invalidate();
        }

        /// <summary>
        /// Reopens the current file while keeping the selection history and, for a non-initialising
        /// reload, the right pane's caret position. History entries are turned into path strings
        /// first, because the nodes are replaced on reload, and are resolved again afterwards.
        /// </summary>
        private void reloadFile(bool reInit)
        {
            int storedPosition = -1;
            int storedListSelectionIndex = 0;
            ArrayList nodeSelectionText = NodeSelectionTextList();
            if(nodeSelectionText.Count != 0)
            {
                storedListSelectionIndex = mSelectedNode;
            }
            // The left pane is made active before reopening so that the position display and
            // restored selection refer to it.
            SwitchActivePane(_TextEdit);
            if(!reInit && !_TextSplitContainer.Panel2Collapsed)
            {
                storedPosition = _TextEdit2.SelectionStart;
            }
            // A combined set is joined again from the file the user chose (the newest recent file).
            openFile(mActReadMode != FileReader.ReadMode.DEFAULT ? (string)mLastOpendFiles[0] : mFileReader.Filename, reInit);
            // With reInit, openFile has just reset the history, so the list holds only the
            // restored nodes; ChangeLanguage clears it itself before a reload without reInit.
            mSelectedNodeList.AddRange(NodeSelectionList(nodeSelectionText));
            mSelectedNode = storedListSelectionIndex;
            NodeSelectionUpdateButtons();
            JumpToNode();
            if (!_TextSplitContainer.Panel2Collapsed && storedPosition != -1)
            {
                showSelectedText(_TextEdit2, true, 2, storedPosition, 0);
            }
        }

        #region windows events

        /// <summary>
        /// Selected text in the active pane seeds the search string when searching in text. The
        /// dialog is centred on the form, and on OK its options are copied back; the find tab field
        /// is filled only if it is still empty.
        /// </summary>
        private void openFindDialog()
        {
            FindDialog findDialog = new FindDialog(new Point(Location.X + Width / 2, Location.Y + Height / 2));
            if (mFindInText && !String.IsNullOrEmpty(currentTextEdit.SelectedText))
            {
                mFindString = currentTextEdit.SelectedText;
                AddFindStringToHistory();
            }
            findDialog.TextBox = mFindString;
            findDialog.FindSensitiv = CaseSensitive;
            findDialog.FindWord = mFindWord;
            findDialog.FindUpwards = mFindUpwards;
            findDialog.FindRegularExpressions = mFindRegularExpression;
            findDialog.FindHistory = mFindHistory.ToArray();
            findDialog.FindInText = mFindInText;
            if (findDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            mFindString = findDialog.TextBox;
            CaseSensitive = findDialog.FindSensitiv;
            mFindWord = findDialog.FindWord;
            mFindUpwards = findDialog.FindUpwards;
            mFindRegularExpression = findDialog.FindRegularExpressions;
            AddFindStringToHistory();
            mFindInText = findDialog.FindInText;

            if (_FindField.Text == "")
            {
                _FindField.Text = mFindString;
                _FindSensitiv.Checked = CaseSensitive;
                _FindWord.Checked = mFindWord;
                _FindField.Items.AddRange(mFindHistory.ToArray());
            }
            // Call find for selected window
            if (mFindString == "")
            {
                return;
            }
            if (mFindInText)
            {
                findNext();
            }
            else
            {
                findNextInTree();
            }
        }
        
        /// <summary>
        /// Lines are shown and entered 1-based. A non-number, or a line past the end (which gives
        /// index -1 and makes the SelectionStart assignment throw), ends in the error message.
        /// </summary>
        private void openGotoDialog()
        {
            GoToDialog dlg = new GoToDialog();
            int pos = currentTextEdit.SelectionStart;
            int line = currentTextEdit.GetLineFromCharIndex(pos) + 1;
            dlg.TextBox = line.ToString();
            dlg.ShowDialog();
            String gotoLine = dlg.TextBox;

            if (gotoLine != "")
            {
                try
                {
                    line = int.Parse(gotoLine);
                    pos = currentTextEdit.GetFirstCharIndexFromLine(line - 1);
                    currentTextEdit.SelectionStart = pos;
                }
                catch
                {
                    _Err.MessageBox(GetTranslatedString("MSG10") + ": " + gotoLine, GetTranslatedString("MSGHeader10"), MessageBoxButtons.OKCancel);
                }
            }
        }
        #endregion

        #region textedit methods

        /// <summary>
        /// With one pane the left pane is used; with both, the node's EditNr chooses the pane (1
        /// left, 2 right), and any other value uses the active pane.
        /// </summary>
        private void selectNodeInView(IndexTreeNode node)
        {
            if (_TextSplitContainer.Panel2Collapsed)
            {
                selectNodeInView(_TextEdit, node);
            }
            else
            {
                switch (node.EditNr)
                {
                    case 1:
                        selectNodeInView(_TextEdit, node);
                        break;
                    case 2:
                        selectNodeInView(_TextEdit2, node);
                        break;
                    default:
                        selectNodeInView(currentTextEdit, node);
                        break;
                }
            }
        }

        /// <summary>
        /// Nodes without a usable position are headings, so the loop descends through first
        /// children until it finds one with a position. A leaf without a position resets the pane
        /// to the start; a child that is not an IndexTreeNode stops without moving. The
        /// global-variable node opens the overview instead of showing text.
        /// </summary>
        private void selectNodeInView(RichTextBox textEdit, IndexTreeNode node)
        {
            while ((node.EndPosition <= 0 && mEndSelectKey) || node.Position <= 0)
            {
                if (node.Nodes.Count == 0)
                {
                    textEdit.DeselectAll();
                    textEdit.SelectionStart = 0;
                    showLineColPosition(0);
                    return;
                }

                if (node.Nodes[0] is IndexTreeNode)
                {
                    node = node.Nodes[0] as IndexTreeNode;
                }
                else
                {
                return;
            }
            }

            if (node.isGLobaleVEVarNode)
            {
                OpenVEVariableDialog();
                return;
            }
            showSelectedText(textEdit, node);

            if (!mDisableNodeLog)
            {
                logNodeSelection(node);
            }
        }

        /// <summary>
        /// Called from dialogs to reveal a node: brings this window forward, switches to the index
        /// tab and selects the node, which raises AfterSelect.
        /// </summary>
        public void SelectTreeView1Node(TreeNode treeNode)
        {
            if (treeNode == null) return;
            this.BringToFront();
            _TabControl.SelectTab(_TabPage1);
            _TreeView1.SelectedNode = treeNode;
        }

        /// <summary>
        /// With Shift held, the node's end is shown as a whole line with 15 lines of context;
        /// otherwise the node decides, and a search-string match is highlighted for at most 71
        /// characters.
        /// </summary>
        private void showSelectedText(RichTextBox textEdit, IndexTreeNode node)
        {
            int pos;
            bool selectLine;
            int visibleLines;
            int len = 0;

            if (mEndSelectKey)
            {
                pos = node.EndPosition;
                selectLine = true;
                visibleLines = 15;
            }
            else
            {
                pos = node.Position;
                selectLine = node.selectLine;
                visibleLines = node.visibleLines;
                if (node.SearchString != null)
                {
                    len = node.SearchString.Length;
                }
                if (len > 71)
                {
                    len = 71;
                }
            }
            showSelectedText(textEdit, selectLine, visibleLines, pos, len);
            showLineColPosition(pos);
        }

        public void showSelectedText(RichTextBox textEdit, bool selectLine, int visibleLines, int pos, int len)
        {
            int firstCharIndex;
            int charNewPosition;
            int line = textEdit.GetLineFromCharIndex(pos);
            // Near the top no scrolling is needed, so the caret goes to index 1.
            if (line <= visibleLines)
            {
                firstCharIndex = 1;
            }
            else
            {
                firstCharIndex = textEdit.GetFirstCharIndexFromLine(line - visibleLines);
            }

            this.SuspendLayout();
            textEdit.Select(int.MaxValue, 0);
            textEdit.Select(firstCharIndex, 0);
            if (selectLine)
            {
                firstCharIndex = textEdit.GetFirstCharIndexFromLine(line);
                // The line end is one before the next line's start. On the last line that start is
                // -1, giving -2, and one character is selected. Longer lines are capped at 71
                // characters.
                charNewPosition = textEdit.GetFirstCharIndexFromLine(line + 1) - 1;
                if (charNewPosition == -2)
                {
                    charNewPosition = firstCharIndex + 1;
                }
                if (charNewPosition > 71 + firstCharIndex)
                {
                    charNewPosition = 71 + firstCharIndex;
                }
                textEdit.Select(firstCharIndex, charNewPosition - firstCharIndex);
            }
            else
            {
                textEdit.Select(pos, len);
            }

            // scroll to left (user32.dll, Windows only)
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && 0 != NativeMethods.SetScrollPos(textEdit.Handle, 0, 0, false))
            {
                NativeMethods.SendMessage(textEdit.Handle, 0x0114, (IntPtr)4, IntPtr.Zero);
            }
            this.ResumeLayout();

            // refresh marker
            if(textEdit == _TextEdit)
            {
                EditMarkerLeft(true);
            }
            else
            {
                EditMarkerLeft(false);
            }
        }

        /// <summary>
        /// Returns the text of the active pane's line that contains index, without the line break;
        /// on the last line only one character is returned.
        /// </summary>
        public string getLineTextForIndex(int index)
        {
            int line = currentTextEdit.GetLineFromCharIndex(index);
            int firstCharIndex = currentTextEdit.GetFirstCharIndexFromLine(line);
            int charNewPosition = currentTextEdit.GetFirstCharIndexFromLine(line + 1) - 1;
            if (charNewPosition == -2)
            {
                charNewPosition = firstCharIndex + 1;
            }
            return currentTextEdit.Text.Substring(firstCharIndex, charNewPosition - firstCharIndex);
        }

        /// <summary>
        /// Searches the active tab's tree from the node after or before the selection; an empty
        /// selection starts at the first root. With no match, the search wraps to the tree's start
        /// or end.
        /// </summary>
        private void findNextInTree()
        {
            TreeView actTreeView = null;
            switch (_TabControl.SelectedIndex)
            {
                case 0:
                    actTreeView = _TreeView1;
                    break;
                case 1:
                    actTreeView = _TreeView2;
                    break;
                case 2:
                    actTreeView = _TreeView4;
                    break;
                case 3:
                    actTreeView = _TreeView3;
                    break;
            }
            TreeNode selectedNode = actTreeView.SelectedNode;
            if (selectedNode == null)
            {
                selectedNode = actTreeView.Nodes.Count > 0 ? actTreeView.Nodes[0] : null;
            }
            if (selectedNode == null)
            {
                return;
            }
            if (mFindUpwards)
            {
                selectedNode = selectedNode.PrevTreeNode();
            }
            else
            {
                selectedNode = selectedNode.NextTreeNode();
            }
            selectedNode = selectedNode == null ? null : HelperClass.NodeOfString(actTreeView, selectedNode, mFindString, mFindCaseSensitiv, mFindWord, mFindUpwards, mFindRegularExpression);
            if (selectedNode != null)
            {
                actTreeView.SelectedNode = selectedNode;
                actTreeView.Focus();
                return;
            }
            if (mFindUpwards)
            {
                findInTreeFromEnd(actTreeView);
            }
            else
            {
                findInTreeFromStart(actTreeView);
            }
        }

        /// <summary>
        /// Searches the reader's copy of the text, starting one character after or before the
        /// caret, and wraps to the other end when nothing is found. An upward search needs the
        /// caret past index 2.
        /// </summary>
        private void findNext()
        {
            var findBeg = -1;
            if (mFindUpwards)
            {
                if (currentTextEdit.SelectionStart > 2)
                {
                    findBeg = HelperClass.IndexOfString(mFileReader._sTextEdit, mFindString, currentTextEdit.SelectionStart - 1, mFindCaseSensitiv, mFindWord, true, mFindRegularExpression);
                }
            }
            else if (currentTextEdit.SelectionStart < currentTextEdit.TextLength)
            {
                findBeg = HelperClass.IndexOfString(mFileReader._sTextEdit, mFindString, currentTextEdit.SelectionStart + 1, mFindCaseSensitiv, mFindWord, false, mFindRegularExpression);
            }
            if (findBeg != -1)
            {
                currentTextEdit.Focus();
                showSelectedText(currentTextEdit, false, 2, findBeg, mFindString.Length);
                return;
            }

            if (mFindUpwards)
            {
                findFromEnd();
            }
            else
            {
                findFromStart();
            }
        }

        private void findFromStart()
        {
            var findBeg = HelperClass.IndexOfString(mFileReader._sTextEdit, mFindString, 0, mFindCaseSensitiv, mFindWord, false,
                                                         mFindRegularExpression);
            if (findBeg != -1)
            {
                showSelectedText(currentTextEdit, false, 2, findBeg, mFindString.Length);
            }
        }

        private void findFromEnd()
        {
            var findBeg = HelperClass.IndexOfString(mFileReader._sTextEdit, mFindString, currentTextEdit.TextLength, mFindCaseSensitiv, mFindWord, true,
                                                         mFindRegularExpression);
            if (findBeg != -1)
            {
                showSelectedText(currentTextEdit, false, 2, findBeg, mFindString.Length);
            }
        }

        /// <summary>
        /// Wrap-around search from the first root node downwards.
        /// </summary>
        private void findInTreeFromStart(TreeView actTreeView)
        {
            TreeNode selectedNode = actTreeView.Nodes[0];
            selectedNode = HelperClass.NodeOfString(actTreeView, selectedNode, mFindString, mFindCaseSensitiv, mFindWord, false, mFindRegularExpression);
            if (selectedNode != null)
            {
                actTreeView.SelectedNode = selectedNode;
            }
        }

        /// <summary>
        /// The downward-most last leaf is the start point for an upward wrap-around search.
        /// </summary>
        private void findInTreeFromEnd(TreeView actTreeView)
        {
            TreeNode selectedNode = actTreeView.Nodes[actTreeView.Nodes.Count - 1];
            while (selectedNode.Nodes.Count > 0)
            {
                selectedNode = selectedNode.Nodes[selectedNode.Nodes.Count - 1];
            }
            selectedNode = HelperClass.NodeOfString(actTreeView, selectedNode, mFindString, mFindCaseSensitiv, mFindWord, true, mFindRegularExpression);
            if (selectedNode != null)
            {
                actTreeView.SelectedNode = selectedNode;
            }
        }

        /// <summary>
        /// Lists every match of the find field's text as nodes in _TreeView2, replacing the
        /// previous results.
        /// </summary>
        private void findAll()
        {
            _TreeView2.Nodes.Clear();
            mFindString = _FindField.Text;
            AddFindStringToHistory();
            mFileReader.findAllEntries(ref _TreeView2, mFindString, mFindCaseSensitiv, mFindWord, mFindRegularExpression);
            _FindField.SelectAll();
        }
        #endregion

        #region line col position

        /// <summary>
        /// Line and column are shown 1-based with group separators. The context label shows the
        /// index tree path at the position and keeps its previous text when the path is empty.
        /// </summary>
        private void showLineColPosition(int position)
        {
            int line = currentTextEdit.GetLineFromCharIndex(position);
            int firstCharIndex = currentTextEdit.GetFirstCharIndexFromLine(line);
            int col = position - firstCharIndex + 1;
            _Zeile.Text = mRes.GetString("_Zeile.Text") + string.Format("{0:n0}", line + 1);
            _Spalte.Text = mRes.GetString("_Spalte.Text") + string.Format("{0:n0}", col);
            var buildString = mFileReader.getTreeTextAtPosition(position, _TreeView1);
            if (buildString != "")
            {
                _ContextLabel.Text = buildString;
                _ContextLabel.ForeColor = Color.Black;
            }
        }
        #endregion

        #region tags
        /// <summary>
        /// Bookmarks the whole line under the caret into the group named by the tag name box,
        /// creating the group on first use. A caret at index 0 sets no bookmark. Indexes from the
        /// pane are used on the reader's text, so both must hold the same characters.
        /// </summary>
        private void AddTagLabel()
        {
            int startPosition = currentTextEdit.SelectionStart;
            if (startPosition == 0)
            {
                return;
            }
            int line = currentTextEdit.GetLineFromCharIndex(startPosition);
            int firstCharIndex = currentTextEdit.GetFirstCharIndexFromLine(line);
            int charNewPosition = currentTextEdit.GetFirstCharIndexFromLine(line + 1) - 1;
            // On the last line the next line's start is -1: the line ends at the text's end.
            if (charNewPosition == -2)
            {
                charNewPosition = currentTextEdit.TextLength;
            }
            String searchString = mFileReader._sTextEdit.Substring(firstCharIndex, charNewPosition - firstCharIndex);
            String name = _Tagname.Text;

            colorTaggedLine(firstCharIndex, charNewPosition - firstCharIndex, Color.Red);

            int foundIndex = -1;
            int pos = 0;
            foreach (TreeNode node in _TreeView4.Nodes)
            {
                if (node.Text == name)
                {
                    foundIndex = pos;
                    break;
                }
                pos++;
            }
            if (foundIndex < 0)
            {
                IndexTreeNode node = new IndexTreeNode(name);
                foundIndex = _TreeView4.Nodes.Add(node);
            }
            IndexTreeNode elem = new IndexTreeNode(searchString);
            elem.SearchString = searchString;
            elem.Position = firstCharIndex;
            _TreeView4.Nodes[foundIndex].Nodes.Add(elem);
            _TreeView4.Nodes[foundIndex].Expand();
        }

        /// <summary>
        /// A root node's FullPath equals its own text, which tells a group from an entry: groups
        /// move within the root collection, entries within their group. Modify switches label
        /// editing on before BeginEdit is called.
        /// </summary>
        private void TagModify(Diagdata.tagAction type)
        {
            IndexTreeNode selNode = _TreeView4.SelectedNode as IndexTreeNode;
            if (selNode == null)
            {
                return;
            }
            int index = selNode.Index;
            string text = selNode.FullPath;
            if (index == -1)
            {
                return;
            }
            if(type == tagAction.modify)
            {
                _TreeView4.LabelEdit = true;
            }
            if (selNode.Text == text)
            {
                TagModify(_TreeView4.Nodes, index, type, true);
            }
            else
            {
                TagModify(selNode.Parent.Nodes, index, type, false);
            }
            _TreeView4.SelectedNode = selNode;
        }

        /// <summary>
        /// Deleting a group (loop true) first recolours all of its entries black; the node itself
        /// is recoloured if it carries text. Up and down swap with the neighbour by remove and
        /// insert and do nothing at either end.
        /// </summary>
        private void TagModify(TreeNodeCollection nodes, int index, tagAction type, bool loop)
        {
            switch (type)
            {
                case tagAction.delete:
                    IndexTreeNode node = nodes[index] as IndexTreeNode;
                    if (node == null)
                    {
                        return;
                    }
                    if(loop)
                    {
                        foreach(IndexTreeNode childNode in node.Nodes)
                        {
                            if(childNode.SearchString != null && childNode.Position > 0)
                            {
                                colorTaggedLine(childNode.Position, childNode.SearchString.Length, Color.Black);
                            }
                            
                        }
                    }
                    if(node.SearchString != null && node.Position > 0)
                {
                    colorTaggedLine(node.Position, node.SearchString.Length, Color.Black);
                }
                    nodes.RemoveAt(index);
                    break;
                case tagAction.up:
                    if (index > 0)
                    {
                        IndexTreeNode node1 = nodes[index] as IndexTreeNode;
                        if (node1 == null)
                        {
                            return;
                        }
                        nodes.RemoveAt(index);
                        nodes.Insert(index - 1, node1);
                    }
                    break;
                case tagAction.down:
                    if (index < nodes.Count - 1 && index != -1)
                    {
                        IndexTreeNode node2 = nodes[index] as IndexTreeNode;
                        if (node2 == null)
                        {
                            return;
                        }
                        nodes.RemoveAt(index);
                        nodes.Insert(index + 1, node2);
                    }
                    break;
                case tagAction.modify:
                    IndexTreeNode node3 = nodes[index] as IndexTreeNode;
                    if (node3 == null)
                    {
                        return;
                    }
                    nodes[index].BeginEdit();
                    break;
            }
        }

        /// <summary>
        /// Colours a text range in both panes and restores each pane's selection afterwards, then
        /// marks the index tree node for that position red; the path is split on '&gt;' and
        /// followed from the roots.
        /// </summary>
        private void colorTaggedLine(int firstIndex, int length, Color color)
        {
            int actPos = _TextEdit.SelectionStart;
            int actLen = _TextEdit.SelectionLength;
            _TextEdit.SelectionStart = firstIndex;
            _TextEdit.SelectionLength = length;
            _TextEdit.SelectionColor = color;
            _TextEdit.SelectionStart = actPos;
            _TextEdit.SelectionLength = actLen;

            actPos = _TextEdit2.SelectionStart;
            actLen = _TextEdit2.SelectionLength;
            _TextEdit2.SelectionStart = firstIndex;
            _TextEdit2.SelectionLength = length;
            _TextEdit2.SelectionColor = color;
            _TextEdit2.SelectionStart = actPos;
            _TextEdit2.SelectionLength = actLen;

            String searchPath = mFileReader.getTreeTextAtPosition(firstIndex, _TreeView1);
            if (searchPath == "")
            {
                return;
            }
            String[] nodePathList = searchPath.Split('>');
            IndexTreeNode node = GetNodeForNodePathList(nodePathList, _TreeView1.Nodes);
            if (node != null)
            {
                node.ForeColor = Color.Red;
            }
        }
        #endregion

        #region Menues

        private void OnMenueLanguageGerman(object sender, EventArgs e)
        {
            ChangeLanguage("de");
        }

        private void OnMenueLanguageEnglish(object sender, EventArgs e)
        {
            ChangeLanguage("en");
        }

        /// <summary>
        /// Subscribed to Resize in the designer; it does nothing.
        /// </summary>
        void OnResizeEnd(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Switches the UI culture, rebuilds the resource manager and reapplies all resources, then
        /// reloads without re-initialising so that the split pane position survives. The history is
        /// cleared because it would be rebuilt from translated paths.
        /// </summary>
        private void ChangeLanguage(String language)
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(language);
            mRes = new System.ComponentModel.ComponentResourceManager(typeof(Diagdata));
            if (language != "de")
            {
                this.Text = "DiagData Analysis";
            }
            else
            {
                this.Text = "DiagData Analyse";
            }
            ReInitializeComponent();
            AdditionalContextMenusInit();
            mSelectedNodeList.Clear();
            reloadFile(false);
        }

        #region settings dialog
        /// <summary>
        /// Function-block export and the plot export are shown and enabled only when the settings
        /// show hidden entries.
        /// </summary>
        private void modifyMenueView()
        {
            bool showHidden = mSettings.IsVisibilityShowAll;
            _MenuDisplayFunctionBlocks.Visible = showHidden;
            _MenuDisplayFunctionBlocks.Enabled = showHidden;
            _MenuDisplayR2Item.Visible = showHidden;
            _MenuDisplayR2Item.Enabled = showHidden;
        }

        /// <summary>
        /// The dialog edits a copy, including its own copy of the token list, so cancelling leaves
        /// mSettings untouched. On OK the old settings are disposed and replaced, the menu is
        /// updated, the file is reloaded and the registry is written.
        /// </summary>
        private void ChangeSettings(object sender, EventArgs e)
        {
            EnhSettingsDialog dlg = new EnhSettingsDialog(new Settings(mSettings) { PwTokens = new List<Settings.PwToken>(mSettings.PwTokens) });
            if (DialogResult.OK == dlg.ShowDialog())
            {
                mSettings.Dispose();
                mSettings = dlg.GetSettings();
                modifyMenueView();
                reloadFile(true);
                AdditionalRegistrySettings(false);
            }
        }
        #endregion settings dialog

        /// <summary>
        /// Empty history with both navigation buttons off; called after opening with initialize and
        /// after closing a file.
        /// </summary>
        private void InitializeNodeLog()
        {
            mSelectedNodeList = new ArrayList();
            mSelectedNode = 0;
            mDisableNodeLog = false;
            _ToolStripSelBackward.Enabled = false;
            _ToolStripSelForward.Enabled = false;
        }

        /// <summary>
        /// Records a new selection like a browser history. Results and bookmark nodes are not
        /// logged, and reselecting the last entry adds nothing. Example: with [A, B, C] and index 0
        /// after going back twice, selecting D drops B and C, giving [A, D] with index 1.
        /// </summary>
        private void logNodeSelection(TreeNode newNode)
        {
            // disable node log for those
            if (newNode.TreeView == _TreeView2 || newNode.TreeView == _TreeView4)
            {
                return;
            }
            if (mSelectedNodeList.Count > 0 && newNode == (TreeNode)mSelectedNodeList[mSelectedNodeList.Count - 1])
            {
                return;
            }

            int i = mSelectedNode + 1;
            while (i < mSelectedNodeList.Count)
            {
                mSelectedNodeList.RemoveAt(i);
            }
            mSelectedNode = mSelectedNodeList.Add(newNode);
            _ToolStripSelBackward.Enabled = true;
            _ToolStripSelForward.Enabled = false;
        }

        /// <summary>
        /// Back and forward clamp the index to the list range and then show the node.
        /// </summary>
        private void NodeSelectionBackward(object sender, EventArgs e)
        {
            mSelectedNode--;
            if (mSelectedNode < 0)
            {
                mSelectedNode = 0;
            }
            NodeSelectionUpdateButtons();
            JumpToNode();
        }

        private void NodeSelectionForward(object sender, EventArgs e)
        {
            int maximum = mSelectedNodeList.Count - 1;
            mSelectedNode++;
            if (mSelectedNode > maximum)
            {
                mSelectedNode = maximum;
            }
            NodeSelectionUpdateButtons();
            JumpToNode();
        }

        /// <summary>
        /// The dialog may edit the list and index, so both are read back before the buttons are
        /// updated.
        /// </summary>
        private void NodeSelectionDialog(object sender, EventArgs e)
        {
            LogSelectionDialog dlg = new LogSelectionDialog();
            dlg.NodeList = mSelectedNodeList;
            dlg.SelectedNode = mSelectedNode;
            dlg.WindowSize = mSelectionWindowSize;
            dlg.ShowDialog();
            mSelectedNodeList = dlg.NodeList;
            mSelectedNode = dlg.SelectedNode;
            mSelectionWindowSize = dlg.WindowSize;
            NodeSelectionUpdateButtons();
            JumpToNode();
        }

        /// <summary>
        /// Back is enabled above index 0, and forward below the last index; an empty list forces
        /// the index to 0.
        /// </summary>
        private void NodeSelectionUpdateButtons()
        {
            if (mSelectedNodeList.Count == 0)
            {
                mSelectedNode = 0;
            }
            if (mSelectedNode == 0)
            {
                _ToolStripSelBackward.Enabled = false;
            }
            else
            {
                _ToolStripSelBackward.Enabled = true;
            }
            if (mSelectedNode >= mSelectedNodeList.Count - 1)
            {
                _ToolStripSelForward.Enabled = false;
            }
            else
            {
                _ToolStripSelForward.Enabled = true;
            }
        }

        /// <summary>
        /// Turns each history node into "n&gt;path", where n is the tree number (1 to 4) followed
        /// by the node path as given by getTreeText. Nodes removed from their tree are skipped.
        /// </summary>
        private ArrayList NodeSelectionTextList()
        {
            ArrayList textList = new ArrayList();
            string textStack = "";

            foreach (TreeNode node in mSelectedNodeList)
            {
                if(node == null || node.TreeView == null)
                {
                    continue;
                }

                ((IndexTreeNode)node).getTreeText(node.TreeView.Nodes, ref textStack);
                if (node.TreeView == _TreeView1)
                {
                    textStack = "1>" + textStack;
                }
                else if (node.TreeView == _TreeView2)
                {
                    textStack = "2>" + textStack;
                }
                else if (node.TreeView == _TreeView3)
                {
                    textStack = "3>" + textStack;
                }
                else if (node.TreeView == _TreeView4)
                {
                    textStack = "4>" + textStack;
                }
                textList.Add(textStack);
            }
            return textList;
        }

        /// <summary>
        /// Resolves the strings from NodeSelectionTextList back into nodes. Analysis tree roots are
        /// built lazily, so an empty root named in the path is analysed first. The path is then
        /// followed by text from the roots; an unmatched step keeps the last node found.
        /// </summary>
        private ArrayList NodeSelectionList(ArrayList Textlist)
        {
            TreeNode node = null;
            TreeView treeView = null;
            ArrayList nodeList = new ArrayList();

            foreach (String text in Textlist)
            {
                String[] path = text.Split(new char[] { '>' });
                switch (path[0])
                {
                    case "1":
                        treeView = _TreeView1;
                        break;
                    case "2":
                        treeView = _TreeView2;
                        break;
                    case "3":
                        treeView = _TreeView3;
                        break;
                    case "4":
                        treeView = _TreeView4;
                        break;
                }
                if (treeView == _TreeView3 && path.Length > 1)
                {
                    for (int i = 0; i < treeView.Nodes.Count; i++)
                    {
                        TreeNode tnode = treeView.Nodes[i];
                        if (tnode.Text == path[1] && tnode.Nodes.Count == 0)
                        {
                            switch (i)
                            {
                                case 0:
                                    mFileReader.AnalysePending(treeView.Nodes[0].Nodes);
                                    mFileReader.ResolvePending(treeView.Nodes[0], _TreeView1);
                                    mFileReader.ResolvePending(treeView.Nodes[0], _TreeView3);
                                    break;
                                case 1:
                                    mFileReader.AnalyseSequence(treeView.Nodes[1].Nodes);
                                    break;
                                case 2:
                                    mFileReader.AnalyseAxisConfig(treeView.Nodes[2].Nodes);
                                    break;
                                case 3:
                                    mFileReader.AnalyseTimestamps(treeView.Nodes[3].Nodes, ref mSettings);
                                    break;
                                case 4:
                                    mFileReader.AnalyseErrors(treeView.Nodes[4].Nodes);
                                    break;
                                case 6:
                                    mFileReader.AnalyseAxesUsage(treeView.Nodes[6].Nodes);
                                    break;
                            }
                        }
                    }
                }
                TreeNodeCollection nodes = treeView.Nodes;
                for (int i = 1; i < path.Length; i++)
                {
                    foreach (TreeNode tnode in nodes)
                    {
                        if (tnode.Text == path[i])
                        {
                            nodes = tnode.Nodes;
                            node = tnode;
                            break;
                        }
                    }
                }
                try
                {
                    nodeList.Add(node as IndexTreeNode);
                }
                catch
                {
                }
            }
            return nodeList;
        }

        /// <summary>
        /// Selects the history entry at mSelectedNode in its tree, switching tabs first, with
        /// logging switched off so the jump itself is not recorded.
        /// </summary>
        private void JumpToNode()
        {
            if (mSelectedNodeList.Count == 0 || mSelectedNodeList.Count <= mSelectedNode)
            {
                return;
            }
            if (mSelectedNodeList[mSelectedNode] == null)
            {
                return;
            }
            TreeView treeView = ((TreeNode)mSelectedNodeList[mSelectedNode]).TreeView;
            if (treeView == null)
            {
                return;
            }
            mDisableNodeLog = true;
            if (treeView == _TreeView1)
            {
                _TabControl.SelectedIndex = 0;
            }
            else if (treeView == _TreeView2)
            {
                _TabControl.SelectedIndex = 1;
            }
            else if (treeView == _TreeView3)
            {
                _TabControl.SelectedIndex = 3;
            }
            else if (treeView == _TreeView4)
            {
                _TabControl.SelectedIndex = 4;
            }
            try
            {
                // A node that is selected already raises no AfterSelect (e.g. after a click on
                // another node's [+]), so its text is shown here.
                if (treeView.SelectedNode == mSelectedNodeList[mSelectedNode])
                {
                    selectNodeInView((IndexTreeNode)mSelectedNodeList[mSelectedNode]);
                }
                treeView.SelectedNode = (TreeNode)mSelectedNodeList[mSelectedNode];
            }
            catch { }
            mDisableNodeLog = false;
        }

        /// <summary>
        /// Moves the current string to the end of the history, removing duplicates and dropping the
        /// oldest so that at most 20 remain, then refreshes the find field's list.
        /// </summary>
        public void AddFindStringToHistory()
        {
            while (mFindHistory.Contains(mFindString))
            {
                mFindHistory.Remove(mFindString);
            }
            while (mFindHistory.Count >= 20)
            {
                mFindHistory.RemoveAt(0);
            }
            mFindHistory.Add(mFindString);
            _FindField.Items.Clear();
            _FindField.Items.AddRange(mFindHistory.ToArray());
       }
        #endregion
        #region Split window
        /// <summary>
        /// Dragging the splitter within 50 pixels of the right edge closes the second pane.
        /// </summary>
        void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            SplitContainer splitContainer = (SplitContainer)sender;
            if (e.X > splitContainer.Width - 50)
            {
                splitWindow(false);
            }
        }

        void OnSplitButtonClick(object sender, EventArgs e)
        {
            splitWindow(true);
        }

        void OnEnterPane(object sender, EventArgs e)
        {
            RichTextBox enteredPane = (RichTextBox)sender;
            SwitchActivePane(enteredPane);
        }

        /// <summary>
        /// Sets the "Split" tooltip on each hover.
        /// </summary>
        void OnSplitButtonHoover(object sender, EventArgs e)
        {
            System.Windows.Forms.Button splitButton = (System.Windows.Forms.Button)sender;

            System.Windows.Forms.ToolTip toolTip1 = new System.Windows.Forms.ToolTip();
            toolTip1.SetToolTip(splitButton, "Split");  
        }

        /// <summary>
        /// Changing the active pane also moves the grey marker to the pane that now has focus.
        /// </summary>
        private void SwitchActivePane(RichTextBox enteredPane)
        {
            if (enteredPane != currentTextEdit)
            {
                currentTextEdit = enteredPane;
                if (currentTextEdit == _TextEdit)
                {
                    EditMarkerLeft(true);
                }
                else
                {
                    EditMarkerLeft(false);
                }
            }
        }

        /// <summary>
        /// Opening splits the area in half, hides the split button and shows the markers; closing
        /// restores the button and makes the left pane active, since the right one is no longer
        /// visible.
        /// </summary>
        private void splitWindow(bool enable)
        {
            if (enable)
            {
                _TextSplitContainer.SplitterDistance = _TextSplitContainer.Width / 2;
                _TextSplitContainer.Panel2Collapsed = false;
                _Splitbutton.Enabled = false; 
                _Splitbutton.Visible = false;
                _EditMarker.Visible = true;
                _EditMarker2.Visible = true;
            }
            else
            {
                _TextSplitContainer.Panel2Collapsed = true;
                _Splitbutton.Enabled = true;
                _Splitbutton.Visible = true;
                _Splitbutton.BringToFront();
                _EditMarker.Visible = false;
                _EditMarker2.Visible = false;
                currentTextEdit = _TextEdit;
            }
        }

        /// <summary>
        /// Only shown while split: grey marks the active pane and white the other.
        /// </summary>
        private void EditMarkerLeft(bool left)
        {
            if (!_TextSplitContainer.Panel2Collapsed)
            {
                if (left)
                {
                    _EditMarker.BackColor = Color.Gray;
                    _EditMarker2.BackColor = Color.White;
                }
                else
                {
                    _EditMarker.BackColor = Color.White;
                    _EditMarker2.BackColor = Color.Gray;

                }
            }
        }

        void MenuSplitWindow(object sender, EventArgs e)
        {
            splitWindow(_TextSplitContainer.Panel2Collapsed);
        }

        /// <summary>
        /// Writes both texts with a trailing newline to files beside the opened file and starts the
        /// compare program with %1 and %2 replaced by their quoted paths. Example: "run.txt" gives
        /// "run.txt.cL.txt" and "run.txt.cR.txt". Without a configured program only a message is
        /// shown.
        /// </summary>
        private void ExportAndDiff(string selText1, string selText2)
        {
            if (String.IsNullOrEmpty(mSettings.CompareProgram) || String.IsNullOrEmpty(mSettings.CompareCmdLine)) // No compare program defined.
            {
                _Err.MessageBox(GetTranslatedString("MSG5"), GetTranslatedString("MSGHeader5"), MessageBoxButtons.OK);
                return;
            }

            selText1 = selText1 + "\n";
            selText2 = selText2 + "\n";

            try
            {
                StreamWriter leftFile;
                StreamWriter rightFile;
                leftFile = new StreamWriter(mFileReader.Filename + ".cL.txt", false);
                leftFile.Write(selText1);
                leftFile.Close();
                rightFile = new StreamWriter(mFileReader.Filename + ".cR.txt", false);
                rightFile.Write(selText2);
                rightFile.Close();
            }
            catch
            {
                _Err.MessageBox(GetTranslatedString("MSG6"), GetTranslatedString("MSGHeader6"), MessageBoxButtons.OK);
                return;
            }
            try
            {
                string diffArgs = mSettings.CompareCmdLine.Replace("%1", "\"" + mFileReader.Filename + ".cL.txt\"");
                diffArgs = diffArgs.Replace("%2", "\"" + mFileReader.Filename + ".cR.txt\"");
                Process diffProcess = new Process();
                diffProcess.StartInfo.FileName = mSettings.CompareProgram;
                diffProcess.StartInfo.Arguments = diffArgs;
                diffProcess.StartInfo.UseShellExecute = false;
                diffProcess.Start();
            }
            catch
            {
                _Err.MessageBox(GetTranslatedString("MSG7") + mSettings.CompareProgram + "\"", GetTranslatedString("MSGHeader7"), MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Returns the text of the block around a position by selecting it in the left pane and
        /// reading SelectedText; the caret is left at the block start. Positions of 0 or below and
        /// positions outside any block give "".
        /// </summary>
        private string GetTagTextBlock(int position)
        {
            int end = 0;
            if(position <= 0)
            {
                return "";
            }
            if(!mFileReader.findStartAndEndIndexAtPos(position, ref position, ref end))
            {
                return "";
            }
            _TextEdit.Select(position, end - position);
            string result = _TextEdit.SelectedText;
            _TextEdit.Select(position, 0);
            return result;
        }


        /// <summary>
        /// Follows a path of node texts from nodeList, expanding each matched node on the way. The
        /// last step returns null for a node with Position -1, since it has no text position.
        /// </summary>
        private IndexTreeNode GetNodeForNodePathList(String[] pathlist, TreeNodeCollection nodeList)
        {
            if (pathlist.Length == 0)
            {
                return null;
            }
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].Text == pathlist[0])
                {
                    nodeList[i].Expand();
                    if (pathlist.Length == 1)
                    {
                        if ((nodeList[i] as IndexTreeNode).Position == -1)
                        {
                            return null;  // search for line not matching defined rules
                        }
                        return nodeList[i] as IndexTreeNode;
                    }
                    else
                    {
                        String[] tmpPathlist = new String[pathlist.Length - 1];
                        for (int pos = 1; pos < pathlist.Length; pos++)
                        {
                            tmpPathlist[pos - 1] = pathlist[pos];
                        }
                        return GetNodeForNodePathList(tmpPathlist, nodeList[i].Nodes);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up a translation and returns the key itself when none exists, so a missing
        /// resource shows the key instead of nothing.
        /// </summary>
        public string GetTranslatedString(String text)
        {
            if(text == "")
            {
                return "";
            }
            String trans = _resMgr.GetString(text);
            if (trans == null)
            {
                return text;
            }
            else
            {
                return trans;
            }
        }



        /// <summary>
        /// Asks which entries to export, then for a target file, and lets the reader write them;
        /// nothing happens while the pane is empty.
        /// </summary>
        private void ExportFunctionBlockData(object sender, EventArgs e)
        {

            if (currentTextEdit.TextLength != 0)
            {
                ExportDialog dlg = new ExportDialog();
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    List<ExportDialog.ExportEntry> exportEntryList = dlg.ExportParameter();
                    if (_SaveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        this.Cursor = Cursors.WaitCursor;
                        _ContextLabel.Visible = false;
                        _ProgressBar.Visible = true;
                        mFileReader.ExportFunctionBlockEntries(_SaveFileDialog.FileName, exportEntryList);
                        _ProgressBar.Visible = false;
                        _ContextLabel.Visible = true;
                        this.Cursor = Cursors.Default;
                    }
                }
            }
        }
        #endregion Split Window
        
        #region Lastfileopened

        /// <summary>
        /// Moves the file to the front of the recent list, dropping its old entry and trimming to
        /// five. Example: [a, b, c, d, e] opening c gives [c, a, b, d, e]. The list is then written
        /// to registry values "1" to "5".
        /// </summary>
        private void LastOpenedFileList_Set(string Filename)
        {
            for (int i = 0; i < mLastOpendFiles.Count; i++)
            {
                if ((string)mLastOpendFiles[i] == Filename)
                {
                    mLastOpendFiles.RemoveAt(i);
                    break;
                }
            }
            while (mLastOpendFiles.Count >= 5)
            {
                mLastOpendFiles.RemoveAt(4);
            }
            mLastOpendFiles.Insert(0, Filename);
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    if (mLastOpendFiles.Count > i)
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\GALVOTIX\Diagdata\Files", (i + 1).ToString(), (string)mLastOpendFiles[i]);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Remember selcted tree view node behaviour

        /// <summary>
        /// Removes the selection highlight; nodes that carry their own colour get it back, all
        /// others return to the window colour.
        /// </summary>
        private void treeNodeSelectionColoringRemove(TreeNode node)
        {
            if (node != null)
            {
                var indexNode = node as IndexTreeNode;
                if (indexNode != null && indexNode.RestoreBackColor)
                {
                    indexNode.BackColor = indexNode.StoredBackColor;
                }
                else
                {
                    node.BackColor = SystemColors.Window;
                }
            }
        }

        private void treeNodeSelectionColoringRemove(TreeView treeView)
        {
            if (treeView == this._TreeView1)
                treeNodeSelectionColoringRemove(_LastSelectedTreeNode1);
            else if (treeView == this._TreeView2)
                treeNodeSelectionColoringRemove(_LastSelectedTreeNode2);
            else if (treeView == this._TreeView3)
                treeNodeSelectionColoringRemove(_LastSelectedTreeNode3);
            else if (treeView == this._TreeView4)
                treeNodeSelectionColoringRemove(_LastSelectedTreeNode4);
        }
        /// <summary>
        /// Remembers the node as this tree's highlighted one and colours it.
        /// </summary>
        private void treeNodeSelectionColoringSet(TreeView treeView, TreeNode node)
        {
            if (treeView == this._TreeView1)
                _LastSelectedTreeNode1 = node;
            else if (treeView == this._TreeView2)
                _LastSelectedTreeNode2 = node;
            else if (treeView == this._TreeView3)
                _LastSelectedTreeNode3 = node;
            else if (treeView == this._TreeView4)
                _LastSelectedTreeNode4 = node;
            if (node != null)
            {
                node.BackColor = SystemColors.MenuHighlight;
            }
        }

  

        /// <summary>
        /// Repaints the highlight on the tree's current selection when focus leaves, so the
        /// selected node stays marked.
        /// </summary>
        private void onTreeView_Leave(object sender, EventArgs e)
        {
            TreeView treeView = sender as TreeView;
            TreeNode selectedTreeNode = treeView.SelectedNode;
            treeNodeSelectionColoringRemove(treeView);
            treeNodeSelectionColoringSet(treeView, selectedTreeNode);
        }

       
    #endregion

        /// <summary>
        /// Parses command-line switches in either - or / form; -tagexport consumes the next
        /// argument as its export string. Any other argument is taken as the file to open.
        /// </summary>
        void OnLoad(object sender, EventArgs e)
        {
            string[] args = System.Environment.GetCommandLineArgs();
            string fileName = "";
            for (int i = 1; i < args.Count(); i++)
            {
                string par = args[i].ToLower();
                switch (par)
                {
                    case "-tag":
                    case "/tag":
                        mReadMode = FileReader.ReadMode.INSPECT_TAGS;
                        break;
                    case "-tagexport":
                    case "/tagexport":
                        if (i + 1 < args.Count())
                        {
                            mReadMode = FileReader.ReadMode.INSPECT_TAGS;
                            mSettings.ExportTagString = args[i + 1];
                            i++;
                        }
                        break;
                    case "-close":
                    case "/close":
                    case "-c":
                    case "/c":
                        mClose = true;
                        break;
                    case "-nodialog":
                    case "/nodialog":
                        mSettings.mDialogBoxVisible = false;
                        break;
                    default:
                        // Any other argument is taken as the file name, as given. With
                        // several, the last one wins.
                        fileName = args[i];
                        break;
                }
            }
            if (fileName != "")
            {
                if (File.Exists(fileName))
                {
                    openFile(fileName, true);
                }
            }
            // With -close the window closes straight after the optional open.
            if (mClose)
            {
                Close();
            }
        }

   /// <summary>
   /// Shows only the entries that fit the selected node's kind; LR, spindle and function-block
   /// tables also need hidden entries to be visible, and the combined table needs a file opened in
   /// a joining mode. Without an IndexTreeNode selection, opening is cancelled.
   /// </summary>
   private void OnOpenContextMenuStripTree(object sender, CancelEventArgs e)
   {
       TreeView treeView = getContextMenuStripOwner(sender);
       if(treeView != null)
       {
           var selNode = treeView.SelectedNode;
           if(selNode != null)
           {
                var indexNode = selNode as IndexTreeNode;
                if(indexNode != null)
                {
                    // hidden entries ?
                    var showHidden = mSettings.IsVisibilityShowAll;

                    // menü a
                    var contextItem = indexNode.isCycleTableNode;
                    _openTableToolStripMenuItem.Enabled = contextItem;
                    _openTableToolStripMenuItem.Visible = contextItem;
                    var contextItem2 = contextItem && (mDisplayR3ProgPath != "");
                    _openDisplayR3ToolStripMenuItem.Enabled = contextItem2;
                    _openDisplayR3ToolStripMenuItem.Visible = contextItem2;

                    // menü b
                    contextItem = indexNode.isCUNode;
                    _openCUTableToolStripMenuItem.Enabled = contextItem;
                    _openCUTableToolStripMenuItem.Visible = contextItem;

                    // menü c
                    contextItem = indexNode.isLRNode && showHidden;
                    _openLRTableToolStripMenuItem.Enabled = contextItem;
                    _openLRTableToolStripMenuItem.Visible = contextItem;

                    // menü d
                    contextItem = indexNode.isSpindleNode && showHidden;
                    _openSpindleTableToolStripMenuItem.Enabled = contextItem;
                    _openSpindleTableToolStripMenuItem.Visible = contextItem;

                    // menü e
                    contextItem = indexNode.isFktBlockNode && showHidden;
                    _openFktBlockTableToolStripMenuItem.Enabled = contextItem;
                    _openFktBlockTableToolStripMenuItem.Visible = contextItem;
                    _openFktBlockMoveTableToolStripMenuItem.Enabled = contextItem;
                    _openFktBlockMoveTableToolStripMenuItem.Visible = contextItem;
                    _openCompAllFktBlocksTable.Enabled = contextItem && mActReadMode != FileReader.ReadMode.DEFAULT;
                    _openCompAllFktBlocksTable.Visible = contextItem && mActReadMode != FileReader.ReadMode.DEFAULT;

                    // menü f
                    _compToolStripMenuItem.Enabled = (indexNode.Position != -1 || indexNode.BaseFileName != "");
                    _compToolStripMenuItem.Visible = true;

                    // menü g
                    _copyNodeTextToolStripMenuItem.Enabled = true;
                    _copyNodeTextToolStripMenuItem.Visible = true;

                    // The first separator shows only for cycle-table or CU nodes, the second only
                    // when the plot entry is shown.
                    _stripMenuSep1.Visible = indexNode.isCycleTableNode | indexNode.isCUNode;
                    _stripMenuSep2.Visible = contextItem2;
                    _stripMenuSep3.Visible = true;

                    e.Cancel = false;
                    return;
                }
           }
           
       }
                // menü a
                _openTableToolStripMenuItem.Enabled = false;
                _openTableToolStripMenuItem.Visible = true;
                _openDisplayR3ToolStripMenuItem.Enabled = false;
                _openDisplayR3ToolStripMenuItem.Visible = true;

                // menü b
                _openCUTableToolStripMenuItem.Enabled = false;
                _openCUTableToolStripMenuItem.Visible = true;

                // menü c
                _openLRTableToolStripMenuItem.Enabled = false;
                _openLRTableToolStripMenuItem.Visible = false;

                // menü d
                _openSpindleTableToolStripMenuItem.Enabled = false;
                _openSpindleTableToolStripMenuItem.Visible = false;

                // menü e
                _openFktBlockTableToolStripMenuItem.Enabled = false;
                _openFktBlockTableToolStripMenuItem.Visible = false;
                _openFktBlockMoveTableToolStripMenuItem.Enabled = false;
                _openFktBlockMoveTableToolStripMenuItem.Visible = false;
                _openCompAllFktBlocksTable.Enabled = false;
                _openCompAllFktBlocksTable.Visible = false;

                // menü f
                _compToolStripMenuItem.Enabled = false;
                _compToolStripMenuItem.Visible = true;

                // menü g
                _copyNodeTextToolStripMenuItem.Enabled = false;
                _copyNodeTextToolStripMenuItem.Visible = true;

                _stripMenuSep1.Visible = false;
                _stripMenuSep2.Visible = false;
                _stripMenuSep3.Visible = false;

                e.Cancel = true;
   }

   /// <summary>
   /// Shows a fixed German status message.
   /// </summary>
   private void OnClickToolstripMenuNoErrorGloablVEVars(object sender, EventArgs e)
   {
       _Err.MessageBox("Alle Variablen mit dem selben Namen sind identisch!",  "Status", MessageBoxButtons.OK);
   }

   /// <summary>
   /// Each handler finds the tree that opened the menu and acts on that tree's selected node.
   /// </summary>
   private void OnClickToolStripMenuItemOpenCycleTable(object sender, EventArgs e)
   {
       TreeView treeView = getToolStripItemOwner(sender);
       if(treeView != null)
       OpenCycleTable(treeView.SelectedNode);
   }

   private void OnClickToolStripMenuItemOpenCUTable(object sender, EventArgs e)
   {
       TreeView treeView = getToolStripItemOwner(sender);
       if (treeView != null)
       OpenCUTable(treeView.SelectedNode);
   }

   private void OnClickToolStripMenuItemOpenLRTable(object sender, EventArgs e)
   {
       TreeView treeView = getToolStripItemOwner(sender);
       if (treeView != null)
       OpenLRTable(treeView.SelectedNode);
   }

   private void OnClickToolStripMenuItemOpenSpindleTable(object sender, EventArgs e)
   {
       TreeView treeView = getToolStripItemOwner(sender);
       if (treeView != null)
       OpenSpindleTable(treeView.SelectedNode);
   }

        private void OnClickToolStripMenuItemOpenFktBlockTable(object sender, EventArgs e)
        {
            TreeView treeView = getToolStripItemOwner(sender);
            if (treeView != null)
            OpenFktBlockTable(treeView.SelectedNode, true);
        }

        private void OnClickToolStripMenuItemOpenFktMoveBlockTable(object sender, EventArgs e)
        {
            TreeView treeView = getToolStripItemOwner(sender);
            if (treeView != null)
            OpenFktBlockTable(treeView.SelectedNode, false);
        }

        private void OnClickToolStripMenuItemOpenDisplayR3(object sender, EventArgs e)
        {
            OnOpenDisplayR3();
        }

        private void OnClickToolStripMenuItemDiff(object sender, EventArgs e)
        {
            TreeView treeView = getToolStripItemOwner(sender);
            if (treeView != null)
            DiffInTreeView(treeView);
        }

        private void OnClickToolStripMenuItemCopyName(object sender, EventArgs e)
        {
            CopyTreeNodeName();
        }

        private void OnClickToolStripMenuItemFind(object sender, EventArgs e)
        {
            openFindDialog();
        }
        private void OnClickToolStripMenuItemOpenAllFktBlockTable(object sender, EventArgs e)
        {
            TreeView treeView = getToolStripItemOwner(sender);
            if (treeView != null)
                OpenAutotestFktBlockTable(treeView.SelectedNode);
        }

        /// <summary>
        /// In the index tree, a node with no dependency or an axis dependency expands its parent's
        /// whole subtree, any other node its own; every other case expands the whole tree.
        /// </summary>
        private void OnClickToolstripMenuItemTreeExpand(object sender, EventArgs e)
        {
            TreeView treeView = getToolStripItemOwner(sender);
            if(treeView != null)
            {
                bool expandFinished = false;
                if(treeView == _TreeView1)
                {
                    IndexTreeNode indexNode = treeView.SelectedNode as IndexTreeNode;
                    if(indexNode != null)
                    {
                        if(indexNode.DependencyType == FileReader.ResolveNodeType.RNTYPE_NONE || indexNode.DependencyType == FileReader.ResolveNodeType.RNTYPE_AXIS)
                        {
                            indexNode.Parent.ExpandAll();
                            expandFinished = true;
                        }
                        else
                        {
                            indexNode.ExpandAll();
                            expandFinished = true;
                        }
                    }
                }
                if(!expandFinished)
                {
                    treeView.ExpandAll();
                }
            }


        }

        private void OnClickToolstripMenuItemTreeCollapse(object sender, EventArgs e)
        {
            TreeView treeView = getToolStripItemOwner(sender);
            if (treeView != null)
            treeView.CollapseAll();
        }

        private void OnClickToolStripMenuItemUp(object sender, EventArgs e)
        {
            TagModify(tagAction.up);
        }

        private void OnClickToolStripMenuItemDown(object sender, EventArgs e)
        {
            TagModify(tagAction.down);
        }

        private void OnClickToolStripMenuItemDelete(object sender, EventArgs e)
        {
            TagModify(tagAction.delete);
        }

        private void OnClickToolStripMenuItemModify(object sender, EventArgs e)
        {
            TagModify(tagAction.modify);
        }

        /// <summary>
        /// Shows one reopen entry per stored file, each captioned with its path, and hides the
        /// rest.
        /// </summary>
        private void OpenFileXCheck(object sender, EventArgs e)
        {
            switch (mLastOpendFiles.Count)
            {
                case 0:
                    _MenuReOpenFile1Item.Visible = false;
                    _MenuReOpenFile2Item.Visible = false;
                    _MenuReOpenFile3Item.Visible = false;
                    _MenuReOpenFile4Item.Visible = false;
                    _MenuReOpenFile5Item.Visible = false;
                    break;
                case 1:
                    _MenuReOpenFile1Item.Visible = true;
                    _MenuReOpenFile1Item.Text = (string)mLastOpendFiles[0];
                    _MenuReOpenFile2Item.Visible = false;
                    _MenuReOpenFile3Item.Visible = false;
                    _MenuReOpenFile4Item.Visible = false;
                    _MenuReOpenFile5Item.Visible = false;
                    break;
                case 2:
                    _MenuReOpenFile1Item.Visible = true;
                    _MenuReOpenFile1Item.Text = (string)mLastOpendFiles[0];
                    _MenuReOpenFile2Item.Visible = true;
                    _MenuReOpenFile2Item.Text = (string)mLastOpendFiles[1];
                    _MenuReOpenFile3Item.Visible = false;
                    _MenuReOpenFile4Item.Visible = false;
                    _MenuReOpenFile5Item.Visible = false;
                    break;
                case 3:
                    _MenuReOpenFile1Item.Visible = true;
                    _MenuReOpenFile1Item.Text = (string)mLastOpendFiles[0];
                    _MenuReOpenFile2Item.Visible = true;
                    _MenuReOpenFile2Item.Text = (string)mLastOpendFiles[1];
                    _MenuReOpenFile3Item.Visible = true;
                    _MenuReOpenFile3Item.Text = (string)mLastOpendFiles[2];
                    _MenuReOpenFile4Item.Visible = false;
                    _MenuReOpenFile5Item.Visible = false;
                    break;
                case 4:
                    _MenuReOpenFile1Item.Visible = true;
                    _MenuReOpenFile1Item.Text = (string)mLastOpendFiles[0];
                    _MenuReOpenFile2Item.Visible = true;
                    _MenuReOpenFile2Item.Text = (string)mLastOpendFiles[1];
                    _MenuReOpenFile3Item.Visible = true;
                    _MenuReOpenFile3Item.Text = (string)mLastOpendFiles[2];
                    _MenuReOpenFile4Item.Visible = true;
                    _MenuReOpenFile4Item.Text = (string)mLastOpendFiles[3];
                    _MenuReOpenFile5Item.Visible = false;
                    break;
                case 5:
                    _MenuReOpenFile1Item.Visible = true;
                    _MenuReOpenFile1Item.Text = (string)mLastOpendFiles[0];
                    _MenuReOpenFile2Item.Visible = true;
                    _MenuReOpenFile2Item.Text = (string)mLastOpendFiles[1];
                    _MenuReOpenFile3Item.Visible = true;
                    _MenuReOpenFile3Item.Text = (string)mLastOpendFiles[2];
                    _MenuReOpenFile4Item.Visible = true;
                    _MenuReOpenFile4Item.Text = (string)mLastOpendFiles[3];
                    _MenuReOpenFile5Item.Visible = true;
                    _MenuReOpenFile5Item.Text = (string)mLastOpendFiles[4];
                    break;
            }
        }

        /// <summary>
        /// Only one variable overview exists at a time: an open one is brought forward by the
        /// background worker, otherwise a new one is filled from the reader's variable data and
        /// registered as a child window.
        /// </summary>
        private void OpenVEVariableDialog()
        {
            VEVarOverviewDialog vessFound = null;
            for (int i = 0; i < mChildWindows.Count; i++)
            {
                VEVarOverviewDialog test = mChildWindows[i] as VEVarOverviewDialog;
                if (test != null)
                {
                    vessFound = test;
                    break;
                }
            }
            if (vessFound != null)
            {
                try
                {
                    // RunWorkerAsync throws while the worker is still busy; the catch ignores that
                    // call.
                    mBackgroundChildToFront.RunWorkerAsync(0);
                }
                catch
                {
                }
            }
            else
            {
                vessFound = new VEVarOverviewDialog();
                vessFound.OnProgressUpdate += updater_ProgressBar;
                _ContextLabel.Visible = false;
                _ProgressBar.Visible = true;
                vessFound.InitDialog(this, ref mFileReader.mVEData, mFileReader.mChannelIndexTable);
                try
                {
                    vessFound.Show();
                    ChildWindowIsOpened(vessFound);
                }
                catch
                {
                }
                _ProgressBar.Visible = false;
                _ContextLabel.Visible = true;
            }
        }

        /// <summary>
        /// The select and deselect entries appear only for time-event nodes; otherwise the menu
        /// does not open.
        /// </summary>
        private void _ContextMenuTreeView3_Opening(object sender, CancelEventArgs e)
        {
            TreeView treeView = getContextMenuStripOwner(sender);
            if (treeView != null)
            {
                var selNode = treeView.SelectedNode;
                if (selNode != null)
                {
                    var indexNode = selNode as IndexTreeNode;
                    if (indexNode != null)
                    {

                        var contextItem = indexNode.isTimeEventNode;
                        toolStripSeparator6.Visible = contextItem;
                        _treeView3SelectAllNodes.Enabled = contextItem;
                        _treeView3SelectAllNodes.Visible = contextItem;
                        _treeView3DeselectAllNodes.Enabled = contextItem;
                        _treeView3DeselectAllNodes.Visible = contextItem;
                        e.Cancel = false;
                        return;
                    }
                }

            }

            _treeView3SelectAllNodes.Enabled = false;
            _treeView3SelectAllNodes.Visible = false;
            _treeView3DeselectAllNodes.Enabled = false;
            _treeView3SelectAllNodes.Visible = false;
            e.Cancel = true;

        }

        private void OnClickToolStripMenuItemSelectAllEventTypes(object sender, EventArgs e)
        {
            SelectAllTimeEventTypes(sender, true);
        }

        private void OnClickToolStripMenuItemDeselectAllEventTypes(object sender, EventArgs e)
        {
            SelectAllTimeEventTypes(sender, false);
        }

        /// <summary>
        /// Works on a node whose children, or whose first child's children, are filter nodes. All
        /// of them are checked or unchecked, the parent collection is reduced to that filter
        /// group's parent alone, and the timestamps are filtered again into it before the group is
        /// reselected.
        /// </summary>
        private void SelectAllTimeEventTypes(object sender, bool enable)
        {
            bool allFilterTyp = false;
            TreeView treeView = getToolStripItemOwner(sender);
            TreeNode selNode = treeView.SelectedNode;
            TreeNodeCollection nodes = null;
            TreeNode parentNode = null;
            if(selNode == null)
            {
                return;
            }
            if(selNode.Parent == null)
            {
                return;
            }
            if(selNode.Nodes.Count == 0)
            {
                return;
            }
            if(selNode.Nodes[0] as FilterTreeNode != null)
            {
                allFilterTyp = true;
                nodes = selNode.Nodes;
                parentNode = selNode;
            }
            else if(selNode.Nodes[0].Nodes.Count > 0 && selNode.Nodes[0].Nodes[0] as FilterTreeNode != null)
            {
                allFilterTyp = true;
                nodes = selNode.Nodes[0].Nodes;
                parentNode = selNode.Nodes[0];
            }
            if (allFilterTyp)
            {
                foreach (TreeNode node in nodes)
                {
                    FilterTreeNode node1 = node as FilterTreeNode;
                    if(node1 != null)
                    {
                        node1.Checked = enable;
                    }
                }
                TreeNode aktNode = parentNode;
                TreeNodeCollection aktNodes = parentNode.Parent.Nodes;
                aktNodes.Clear();
                aktNodes.Add(aktNode);
                mFileReader.FilterAllTimeStamps(aktNodes, selNode.TreeView.Font, ref mSettings);
                treeView.SelectedNode = aktNode;
            }
        }

        #endregion
    }
}
