/*
 * Loads a diagnosis file into the shared text buffer _sTextEdit and starts its analysis. The file
 * may be plain text, a zip archive or a 7z archive, and archives may be nested; the user picks an
 * entry in a ZipDialog at each level. analyseFile clears every per-file list and dictionary, reads
 * and normalises the text, and decrypts it when AnalyseEncryptionInDiagFile says so. It then shows
 * the text in both rich text boxes, sets up the time base and hands off to detectEntries.
 * detectEntries takes the tag-based path when scanAllTags finds tags and calls o_detectEntries
 * otherwise; markEOLChars, o_detectDeutsch and o_extIndexOf search the same buffer.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Diagdata.Dialoge;

namespace Diagdata.Model
{
    public partial class FileReader
    {
        /// <summary>
        /// Returns a short message when loading stops early (dialog cancelled, no 7z.exe,
        /// extraction failed); otherwise it returns the " ++ ..." notes gathered in
        /// _sReturnErrorString. Exceptions are reported through _Err and are never rethrown to the
        /// caller.
        /// </summary>
        public string analyseFile(ref RichTextBox textBox, ref RichTextBox textBox2, ref TreeView navigateTreeView,
                                  ref string filename, ReadMode fileOpenMode, ref Settings settings, ref ErrorHandler err)
        {
            _Err = err;
            _Err.DialogBoxVisible = settings.mDialogBoxVisible;

            _resMgr = new ResourceManager("Diagdata.Res.Translate", Assembly.GetExecutingAssembly());

            _pRitchTextBox = textBox;
            _pRitchTextBox2 = textBox2;
            // All result collections are cleared here so that a second file opened on the same
            // reader does not inherit entries from the previous analysis.
            _ErrorTimestampLists.Clear();

            _PLCopenSpindleCmdTrace.Clear();
            _PLCopenPart1SortedJobLists.Clear();
            _PLCopenPart4SortedJobLists.Clear();

            _BlockCountTraceList.Clear();
            _BlockNestingList.Clear();
            _GcmTraceList.Clear();

            _sTextEdit = "";
            _sReturnErrorString = "";
            _bFctBlockTimeStamp = true;

            _DecoderStatusDict.Clear();
            _BahnStatusDict.Clear();
            _BAVOStatusDict.Clear();
            _WRKStatusDict.Clear();
            _KOMMUStatusDict.Clear();
            _ChannelStatusDict.Clear();
            _SpindelStatusDict.Clear();
            mChannelIndexTable.Clear();

            _fileOpenMode = fileOpenMode;
            _exportTagFile = settings.ExportTagString;
            // Progress values climb from 2 to 13 as loading proceeds; callers receive them through
            // OnProgressUpdate.
            OnProgressUpdate(this, new EventArgInt(2));

            try
            {
                if (Path.GetExtension(filename).ToUpper() == ".ZIP")
                {
                    OnReloadUpdate(this, new EventArgBool(false));
                    string fn = filename;
                    // FileShare.ReadWrite lets the file be read even while another process still
                    // has it open for writing.
                    var archive = new ZipArchive(new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));

                    // Each pass shows the current archive's entries. If the chosen entry is itself
                    // a zip, its stream becomes the new archive and fn keeps the loop going; a
                    // non-zip entry ends the loop through the break.
                    while (Path.GetExtension(fn).ToUpper() == ".ZIP")
                    {
                        var zd = new ZipDialog(archive);
                        zd.ShowDialog();
                        if (zd.mSelectedNode != null)
                        {
                            var node = zd.mSelectedNode;
                            var zipArchiveEntry = archive.GetEntry(node);
                            Stream stream = zipArchiveEntry.Open();
                            // The output name grows with every entry picked, for example "log.zip"
                            // plus entry "dir/trace.txt" gives "log.zip.dir.trace.txt". The
                            // extracted text is written to that path and it becomes Filename.
                            filename += "." + zipArchiveEntry.FullName.Replace('/', '.').Replace('\\', '.');

                            if (Path.GetExtension(node).ToUpper() == ".ZIP")
                            {
                                fn = node;
                                archive = new ZipArchive(stream);
                            }
                            else
                            {
                                using (var sr = new StreamReader(stream, Encoding.GetEncoding(437)))
                                {
                                    _sTextEdit = sr.ReadToEnd();
                                    OnProgressUpdate(this, new EventArgInt(5));
                                }

                                using (var sw = new StreamWriter(filename, false, Encoding.GetEncoding(437)))
                                {
                                    sw.Write(_sTextEdit);
                                }

                                OnReloadUpdate(this, new EventArgBool(true));
                                Filename = filename;
                                break;

                            }
                        }
                        else
                            return "No Diagnosis file selected!";
                    }
                }
                else if (Path.GetExtension(filename).ToUpper() == ".7Z")
                {
                    // 7z archives are unpacked by the external program at settings.M7zExe, so
                    // without that path no 7z file can be opened.
                    if (String.IsNullOrEmpty(settings.M7zExe))
                    {
                        return "No 7z.exe found to uncompress Diagnosis file!";
                    }

                    OnReloadUpdate(this, new EventArgBool(false));

                    string fn = filename;

                    while (Path.GetExtension(fn).ToUpper() == ".7Z")
                    {

                        var zd = new ZipDialog(settings.M7zExe, fn);
                        zd.ShowDialog();
                        if (zd.mSelectedNode != null)
                        {
                            var node = zd.mSelectedNode;
                            // Unlike the zip branch, only '/' is replaced here, and this built
                            // name is not used for Filename; the path returned by extract7zFile is
                            // used instead.
                            filename += "." + node.Replace('/', '.');

                            string extractFile = extract7zFile(settings.M7zExe, fn, node);

                            // extract7zFile returns an empty result on failure, which aborts
                            // loading.
                            if (String.IsNullOrEmpty(extractFile))
                            {
                                return "Error while extracting 7z file!";
                            }

                            if (Path.GetExtension(extractFile).ToUpper() == ".7Z")
                            {
                                fn = extractFile;
                            }
                            else
                            {
                                using (var sr = new StreamReader(extractFile, Encoding.GetEncoding(437)))
                                {
                                    _sTextEdit = sr.ReadToEnd();
                                    OnProgressUpdate(this, new EventArgInt(5));
                                }

                                OnReloadUpdate(this, new EventArgBool(true));
                                Filename = extractFile;
                                break;
                            }
                        }
                        else
                            return "No Diagnosis file selected!";
                    }
                }
                else
                {
                    OnReloadUpdate(this, new EventArgBool(true));
                    using (StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.GetEncoding(437)))
                    {
                        _sTextEdit = sr.ReadToEnd();
                        OnProgressUpdate(this, new EventArgInt(5));
                    }
                    Filename = filename;
                }

                // A stray CR before CRLF is turned into a visible "<\r>" marker, so "abc\r\r\n"
                // becomes "abc<\r>\r\n". The caller learns of this through the returned notes.
                if (-1 != _sTextEdit.IndexOf("\r\r\n"))
                {
                    _sTextEdit = _sTextEdit.Replace("\r\r\n", "<\\r>\r\n");
                    _sReturnErrorString += " ++ \\r\\r\\n replaced by <\\r>\\r\\n";
                }
                OnProgressUpdate(this, new EventArgInt(6));

                // Tags are scanned on the raw, possibly encrypted text; detectEntries clears
                // _SearchedTags and scans again once the text has been decrypted and its line ends
                // normalised.
                scanAllTags();
                OnProgressUpdate(this, new EventArgInt(7));

                if (AnalyseEncryptionInDiagFile(ref settings) == true)
                {
                    OnProgressUpdate(this, new EventArgInt(8));
                    // The decryptor class is chosen by process bitness; both receive the same text
                    // and settings.
                    if (_is64BitProcess)
                    {
                        Encryption64 myEncryption = new Encryption64();
                        _sTextEdit = myEncryption.Decrypt(_sTextEdit, settings);
                    }
                    else
                    {
                        Encryption32 myEncryption = new Encryption32();
                        _sTextEdit = myEncryption.Decrypt(_sTextEdit, settings);
                    }
                    OnProgressUpdate(this, new EventArgInt(9));
                }
                OnProgressUpdate(this, new EventArgInt(10));

                // Offsets found in _sTextEdit from here on are meant to line up with character
                // indexes in the text box, so the box gets the text with one-character line ends.
                _sTextEdit = _sTextEdit.Replace("\r\n", "\n");
                _pRitchTextBox.Text = _sTextEdit;
                OnProgressUpdate(this, new EventArgInt(11));

                _pRitchTextBox2.Text = _sTextEdit;
                OnProgressUpdate(this, new EventArgInt(12));

                OnProgressUpdate(this, new EventArgInt(13));

                // With tick-to-time enabled the time base prints either dates or times, depending
                // on TickToDateEnabled; otherwise date printing is switched off.
                TimeBase timeBase = new TimeBase(this);

                if (settings.TickToTimeEnabled)
                {
                    if (settings.TickToDateEnabled)
                        timeBase.PrintAsDateTime = true;
                    else
                        timeBase.PrintAsTime = true;
                }
                else
                {
                    timeBase.PrintAsDateTime = false;
                }

                // Detection errors are reported here, so the loaded text stays in the boxes even
                // when the analysis fails.
                try
                {
                    detectEntries(ref navigateTreeView, ref settings);

                    // The text box was given the text with LF line ends, so both lengths match;
                    // a difference means control characters were dropped or changed by the
                    // control, and the analysis may be off.
                    if (_sTextEdit.Length != _pRitchTextBox.TextLength)
                    {
                        // The reported line is the one holding the second-to-last character the
                        // text box kept.
                        _Err.MessageBox("Diagnosis file with corrupted data!\nEscape/Control characters detected nearby line " +
                                    _pRitchTextBox.GetLineFromCharIndex(_pRitchTextBox.TextLength - 2).ToString());
                        _sReturnErrorString += " ++ Corrupted data!? Analysis possibly incorrect!";
                    }
                }
                catch (Exception ex)
                {
                    _Err.ErrorOut(ex, ref textBox);
                }
            }
            catch (IOException ex) { _Err.ErrorOut(ex, ref textBox); }
            catch (OutOfMemoryException)
            {
                // After running out of memory, both boxes and the buffer are emptied, so no partly
                // loaded text remains.
                _Err.MessageBox("OutOfMemory! Reading stopped - Please close other programs");
                this._pRitchTextBox.Text = "";
                this._pRitchTextBox2.Text = "";
                this._sTextEdit = "";
            }
            catch (Exception ex) { _Err.ErrorOut(ex, ref textBox); }

            return _sReturnErrorString;
        }

        /// <summary>
        /// Builds one regex from pattern followed by exklPattern and colours red every capture of
        /// every group in every match. Each coloured span is pattern.Length characters long, not
        /// the length of the match.
        /// </summary>
        private void markEOLChars(string pattern, string exklPattern)
        {
            if (_pRitchTextBox == null)
                return;

            var r = new Regex(pattern + exklPattern);

            foreach (Match match in r.Matches(_sTextEdit))
            {
                // The group loop stops at the first group whose value is empty; asking for a group
                // number past the last one also yields an empty value.
                for (int i = 0; !String.IsNullOrEmpty(match.Groups[i].Value); i++)
                {
                    CaptureCollection cc = match.Groups[i].Captures;
                    for (int j = 0; j < cc.Count; j++)
                    {
                        _pRitchTextBox.SelectionStart = cc[j].Index;
                        _pRitchTextBox.SelectionLength = pattern.Length;
                        _pRitchTextBox.SelectionColor = Color.Red;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the English heading appears and the German one does not; when
        /// both appear, or neither, the result is true.
        /// </summary>
        private bool o_detectDeutsch()
        {
            int indexOfDeutsch = _sTextEdit.IndexOf("KONFIGURATIONSDATEN");
            int indexOfEnglish = _sTextEdit.IndexOf("CONFIGURATION DATA");

            if ((indexOfDeutsch != -1) && (indexOfEnglish == -1))
                return true;

            if ((indexOfDeutsch == -1) && (indexOfEnglish != -1))
                return false;

            return true;
        }

        /// <summary>
        /// Scans forward from startIndex for string1 and, at each hit, compares the number
        /// readNumberOf yields there with string2 as text. The comparison is exact after ToString,
        /// so string2 "03" never matches a parsed 3. endPosition keeps the value from the last
        /// readNumberOf call, or -1 when string1 is never found.
        /// </summary>
        private int o_extIndexOf(string string1, string string2, int startIndex, out int endPosition)
        {
            int result = startIndex;
            endPosition = -1;

            while (result != -1)
            {
                result = _sTextEdit.IndexOf(string1, result);
                if (result == -1) return -1;

                try
                {
                    int parsed = readNumberOf(string1, result, out endPosition);
                    if (string2 == parsed.ToString())
                    {
                        // This search starts at result, so it returns the same index as the hit
                        // just checked.
                        return _sTextEdit.IndexOf(string1, result);
                    }
                }
                catch
                {
                    // Any exception from readNumberOf ends the search with -1 instead of trying
                    // later hits.
                    return -1;
                }

                // Moving one character past the hit keeps IndexOf from finding the same occurrence
                // again.
                result++;
            }
            return -1;
        }

        /// <summary>
        /// Rescans tags on the final text and resets the counters _iAchsen and _iSpindeln to zero.
        /// When tags are present, detectEntries_NEW and inspectTagList each run in their own try
        /// block, so a failure in the first does not skip the second. Only files without tags go to
        /// o_detectEntries.
        /// </summary>
        private void detectEntries(ref TreeView treeView, ref Settings settings)
        {
            _SearchedTags.Clear();
            scanAllTags();

            _iAchsen = 0;
            _iSpindeln = 0;

            if (_TagList.Count != 0)
            {
                try { _newFormat = true; detectEntries_NEW(ref treeView, ref settings); }
                catch (Exception ex) { _Err.ErrorOut(ex, ref _pRitchTextBox); }

                try { inspectTagList(ref treeView); }
                catch (Exception ex) { _Err.ErrorOut(ex, ref _pRitchTextBox); }
                return;
            }
            o_detectEntries(ref treeView, ref settings);
        }
    }
}
