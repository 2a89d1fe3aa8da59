/*
 * Reads and writes two XML files. The first is the bookmark file, kept as "<data file>.tag". The
 * second is a grid column profile file at a path the caller gives. Each operation fills the shared
 * scratch list _pData and clears it again before it ends. Loaded bookmarks leave through the
 * OnTagUpdate event, one per entry, and loaded profile entries are appended to ProfileList.
 * LoadTagsFromFile sets the path that SaveTagsToFile writes to, and a save clears it. Bookmarks
 * can therefore be saved only after a load for the same data file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Diagnostics.Contracts;
using System.Collections;

namespace Diagdata.Model
{
    public class XMLFilemanager
    {
        #region Events
        public delegate void UpdateProgressbar(object sender, EventArgInt e);
        public event UpdateProgressbar OnProgressUpdate;

        public delegate void UpdateTaggedLine(object sender, EventArgTaggedLine e);
        public event UpdateTaggedLine OnTagUpdate;
        #endregion

        #region fields
        /// <summary>
        /// A scratch list holding Lesezeichen during bookmark work and GridColumnProfileEntry
        /// during profile work. It is empty between calls.
        /// </summary>
        private ArrayList _pData;

        /// <summary>
        /// It is only appended to, so loading profiles twice leaves both sets in it.
        /// </summary>
        public ArrayList ProfileList;

        /// <summary>
        /// Not reset before a load. A file without a Version attribute is decoded under the version
        /// read last.
        /// </summary>
        private string _sVersion; 
        private string _sAssocFileName; 
        private string _sAssocFileDate; 
        private string _sDateAndTime = "";
        /// <summary>
        /// The bookmark file target. Only LoadTagsFromFile sets it. An empty value makes
        /// SaveTagsToFile do nothing.
        /// </summary>
        private string _sPath = "";
        #endregion

        public XMLFilemanager()
        {
            _pData = new ArrayList();
            ProfileList = new ArrayList();
        }

        #region Lesezeichen
        public void LoadTagsFromFile(string path)
        {
            // Clearing comes first, so a null or empty path still leaves the list empty.
            _pData.Clear();

            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            // The data file's own name and write time are the defaults. The tag file's attributes
            // may override them below.
            _sAssocFileName = System.IO.Path.GetFileName(path);

            _sAssocFileDate = System.IO.File.GetLastWriteTime(path).ToString();

            _sDateAndTime = "";

            // For example, "run1.dat" maps to "run1.dat.tag".
            _sPath = path + ".tag";

            // _sPath is already set, so a later save can create the missing file.
            if (!File.Exists(_sPath))
            {
                return;
            }

            XmlDocument myXMLdocument = new XmlDocument();
            // No resolver means external entities and DTDs are not fetched while loading.
            myXMLdocument.XmlResolver = null;

            try
            {
                myXMLdocument.Load(_sPath);
            }
            catch
            {
                // An unreadable file reports no bookmarks. _sPath stays set, so the next save
                // overwrites that file.
                return;
            }

            // Any error in the attributes or the decoding is swallowed. Entries decoded before the
            // failure are still reported below.
            try
            {
                if (myXMLdocument.DocumentElement.Attributes["DateAndTime"] != null)
                {
                    _sDateAndTime = myXMLdocument.DocumentElement.Attributes["DateAndTime"].Value;
                }
                if (myXMLdocument.DocumentElement.Attributes["AssocFileName"] != null)
                {
                    _sAssocFileName = myXMLdocument.DocumentElement.Attributes["AssocFileName"].Value;
                }
                if (myXMLdocument.DocumentElement.Attributes["AssocFileDate"] != null)
                {
                    _sAssocFileDate = myXMLdocument.DocumentElement.Attributes["AssocFileDate"].Value;
                }
                if (myXMLdocument.DocumentElement.Attributes["Version"] != null)
                {
                    _sVersion = myXMLdocument.DocumentElement.Attributes["Version"].Value;
                }

                // Only version "1.0" is decoded. Any other version leaves _pData empty, so nothing
                // is reported.
                switch (_sVersion)
                {
                    case "1.0":
                        DecodeTagStorageVersion1(myXMLdocument);
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }

            foreach (Lesezeichen pLesezeichen in _pData)
            {
                // The event is raised without a null check, so a handler must be attached before
                // loading a file that yields entries.
                OnTagUpdate(this, new EventArgTaggedLine(pLesezeichen.Tag, pLesezeichen.Label, pLesezeichen.SearchString, pLesezeichen.Position));
            }

            _pData.Clear();
        }

        public void SaveTagsToFile(System.Windows.Forms.TreeView treeView)
        {
            // An empty _sPath means no LoadTagsFromFile ran since the last save.
            if (_sPath == "")
            { 
                return;
            }

            if (treeView == null)
            {
                return;
            }

            XmlDocument myXMLdocument = new XmlDocument();

            XmlElement pLesezeichenliste = myXMLdocument.CreateElement("Taglist");

            pLesezeichenliste.SetAttribute("DateAndTime", System.DateTime.Now.ToString("d.M.yyyy HH:mm:ss tt"));

            pLesezeichenliste.SetAttribute("AssocFileName", _sAssocFileName);

            pLesezeichenliste.SetAttribute("AssocFileDate", _sAssocFileDate);

            pLesezeichenliste.SetAttribute("Version", "1.0");

            _pData.Clear();
            // Top-level nodes are tag groups and their children are the bookmarks. A group without
            // children writes nothing, and deeper levels are ignored. Every node must be an
            // IndexTreeNode, or the foreach cast throws.
            foreach (IndexTreeNode node in treeView.Nodes)
            {
                String sTag = node.Text;
                foreach (IndexTreeNode lesezeichen in node.Nodes)
                {
                    Lesezeichen pLesezeichen = new Lesezeichen();
                    pLesezeichen.Tag = sTag;
                    pLesezeichen.Label = lesezeichen.Text;
                    pLesezeichen.Position = lesezeichen.Position;
                    pLesezeichen.SearchString = lesezeichen.SearchString;
                    _pData.Add(pLesezeichen);
                }
            }

            // With no bookmarks left, any old file is deleted, so stale bookmarks are not loaded
            // again. The path is then cleared.
            if (_pData.Count == 0)
            {
                if (File.Exists(_sPath))
                {
                    File.Delete(_sPath);
                }
                _sPath = "";
                return;
            }

            try
            {
                for (int i = 0; i < _pData.Count; i++)
                {
                    XmlElement currentXMLelement = myXMLdocument.CreateElement("Tag");

                    Lesezeichen pData = (Lesezeichen)_pData[i];

                    currentXMLelement.SetAttribute("Name", pData.Tag);
                        
                    currentXMLelement.SetAttribute("Label", pData.Label);

                    currentXMLelement.SetAttribute("SearchString", pData.SearchString);

                    currentXMLelement.SetAttribute("Position", pData.Position.ToString());

                    pLesezeichenliste.AppendChild(currentXMLelement);

                    OnProgressUpdate(this, new EventArgInt(i/_pData.Count));
                }            

                // The root is attached only after all children are built, so the document gets
                // exactly one element.
                myXMLdocument.AppendChild(pLesezeichenliste);

                // Save errors are reported to the user; the changes are not written.
                myXMLdocument.Save(_sPath);
            }
            catch (Exception ex)
            {
                // The file is not written and the bookmarks stay only in the tree.
                MessageBox.Show("Bookmarks could not be saved: " + ex.Message, "Bookmarks", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            _pData.Clear();
            // After any save attempt a new LoadTagsFromFile is needed before the next save.
            _sPath = "";
        }


        private void DecodeTagStorageVersion1(XmlDocument xmlDataset)
        {         
            // Each child node is cast to XmlElement. A comment or other non-element child throws,
            // and the caller swallows that error.
            int rct = xmlDataset.DocumentElement.ChildNodes.Count;           

            for (int i = 0; i < rct; i++)
            {
                Lesezeichen pLesezeichen = new Lesezeichen();

                XmlElement xmlRow = (XmlElement)xmlDataset.DocumentElement.ChildNodes.Item(i);
                if (xmlRow.Name == "Tag")
                {
                    foreach (XmlAttribute atr in xmlRow.Attributes)
                    {
                        switch (atr.Name)
                        {
                            case "Name":                             
                                pLesezeichen.Tag = atr.Value;
                                break;
                            case "Label": 
                                pLesezeichen.Label = atr.Value;
                                break;
                            case "SearchString": 
                                pLesezeichen.SearchString = atr.Value;
                            	break;
                            case "Position":
                                // A non-numeric Position throws here, which stops decoding.
                                // Entries added before that remain.
                                pLesezeichen.Position = int.Parse(atr.Value);
                            	break;
                        }
                    }
                }
                // This sits outside the "Tag" check, so any other element still adds an empty
                // bookmark.
                _pData.Add(pLesezeichen);
            }
        }

        #endregion

        #region GridColumnprofiles
        public void LoadProfileFromFile(string path)
        {
            // Unlike LoadTagsFromFile, this returns before clearing and before touching any state.
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            _pData.Clear();

            _sAssocFileName = Path.GetFileName(path);

            _sAssocFileDate = File.GetLastWriteTime(path).ToString();

            _sDateAndTime = "";

            XmlDocument myXMLdocument = new XmlDocument();
            myXMLdocument.XmlResolver = null;

            try
            {
                // Loads the given path itself, with no ".tag" suffix added.
                myXMLdocument.Load(path);
            }
            catch
            {
                return;
            }

            try
            {
                if (myXMLdocument.DocumentElement.Attributes["DateAndTime"] != null)
                {
                    _sDateAndTime = myXMLdocument.DocumentElement.Attributes["DateAndTime"].Value;
                }

                if (myXMLdocument.DocumentElement.Attributes["Version"] != null)
                {
                    _sVersion = myXMLdocument.DocumentElement.Attributes["Version"].Value;
                }

                switch (_sVersion)
                {
                    case "1.0":
                        DecodeProfileStorageVersion1(myXMLdocument);
                        break;
                    default:
                        break;
                }
            }
            catch
            { 
            }   
            // Whatever was decoded, even in part before an error, is added after any earlier
            // profiles.
            ProfileList.AddRange(_pData);
            _pData.Clear();
        }

        public void SaveProfileToFile(TreeView treeView, string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            XmlDocument myXMLdocument = new XmlDocument();

            XmlElement pGridProfil = myXMLdocument.CreateElement("GridProfileList");

            pGridProfil.SetAttribute("DateAndTime", System.DateTime.Now.ToString("d.M.yyyy HH:mm:ss tt"));

            pGridProfil.SetAttribute("Version", "1.0");

            _pData.Clear();
            // Each top-level node is one column. Its check state becomes Visible, and nested nodes
            // are ignored.
            foreach (TreeNode node in treeView.Nodes)
            {
                GridColumnProfileEntry pGridColumnProfileEntry = new GridColumnProfileEntry();
                pGridColumnProfileEntry.ColumnName = node.Text;
                pGridColumnProfileEntry.Visible = node.Checked;
                _pData.Add(pGridColumnProfileEntry);
            }

            // An empty tree leaves any existing profile file unchanged.
            if (_pData.Count == 0)
            {
                return;
            }

            // Save errors here are swallowed without any message, unlike the bookmark save.
            try
            {
                for (int i = 0; i < _pData.Count; i++)
                {
                    XmlElement currentXMLelement = myXMLdocument.CreateElement("Column");

                    GridColumnProfileEntry pData = (GridColumnProfileEntry)_pData[i];

                    currentXMLelement.SetAttribute("ColumnName", pData.ColumnName);

                    // bool.ToString writes "True" or "False", which bool.Parse reads back on load.
                    currentXMLelement.SetAttribute("Visible", pData.Visible.ToString());

                    pGridProfil.AppendChild(currentXMLelement);
                }

                myXMLdocument.AppendChild(pGridProfil);

                myXMLdocument.Save(path);
            }
            catch (Exception )
            {
            }
            _pData.Clear();
        }


        private void DecodeProfileStorageVersion1(XmlDocument xmlDataset)
        {
            int rct = xmlDataset.DocumentElement.ChildNodes.Count;

            for (int i = 0; i < rct; i++)
            {
                GridColumnProfileEntry pGridColumnProfileEntry = new GridColumnProfileEntry();

                // As with tags, a non-element child makes this cast throw.
                XmlElement xmlRow = (XmlElement)xmlDataset.DocumentElement.ChildNodes.Item(i);
                if (xmlRow.Name == "Column")
                {
                    foreach (XmlAttribute atr in xmlRow.Attributes)
                    {
                        switch (atr.Name)
                        {
                            case "ColumnName":
                                pGridColumnProfileEntry.ColumnName = atr.Value;
                                break;
                            case "Visible":
                                // bool.Parse ignores case. Any other text throws and ends the
                                // decoding.
                                pGridColumnProfileEntry.Visible = bool.Parse(atr.Value.ToString());
                                break;
                        }
                    }
                }
                // Added for every child, so an element that is not "Column" still yields an entry
                // with a null name and Visible false.
                _pData.Add(pGridColumnProfileEntry);
            }
        }

        #endregion
    }
}
