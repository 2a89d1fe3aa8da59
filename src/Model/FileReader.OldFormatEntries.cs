/*
 * Builds the navigation tree for an old-format diagnostic text dump held in _sTextEdit. It first
 * reads the channel, axis-list and spindle counts from header lines and allocates the tables sized
 * by them, then runs several scan passes, and only then adds IndexTreeNode entries. Each entry
 * stores a search string and the character offset where IndexOf found it, or -1 when it is absent.
 * Top-level groups are added in a fixed order: version, configuration, grouped error messages,
 * axes, spindles, LR, Handbetrieb, HLI, PLCopen Part1, then one subtree per channel. German or
 * English heading text is chosen once through _bDeutsch, and most text walks sit in empty catch
 * blocks, so a malformed block leaves its subtree partly filled instead of stopping the build.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Diagdata.Model
{
    /// <summary>
    /// fileview file reader
    /// </summary>
    public partial class FileReader
    {
        /// <summary>
        /// Appends every node to treeView and never clears it. The order of the steps matters. The
        /// counts are read first. The axis table and the spindle array are then allocated from
        /// those counts. The language is detected next, and the scan passes run before any node is
        /// built. Later sections read _iAchsNrArray, _iLogSpdlNrArray, _PLCopenSpindleCmdTrace and
        /// _PLCopenPart1SortedJobLists, and nothing in this method fills them. The settings
        /// parameter is not read here.
        /// </summary>
        private void o_detectEntries(/*in*/ref TreeView treeView, ref Settings settings)
        {
            // Set before any parsing, so the flag is already false when the scan calls below run.
            _newFormat = false;

            // Reset before the try block, so a failed read cannot leave the count from an earlier
            // file in place.
            _iKanaele = 0;
            try
            {
                // Reads the channel count from the header field, starting at offset 0. Each
                // channel number is then mapped to itself in mChannelIndexTable, so 3 channels
                // give the entries 1→1, 2→2 and 3→3. If the read throws, the catch falls back to
                // one channel but adds no table entry. Both channel loops below also require
                // mChannelIndexTable.Count > 0, so if nothing else filled the table, no channel
                // subtree is built.
                _iKanaele = readNumberOf("Anzahl Kanaele         =", 0);
                for (int actChannel = 1; actChannel <= _iKanaele; actChannel++)
                    mChannelIndexTable.Add(actChannel, actChannel);
            }
            catch { _iKanaele = 1; }

            try
            {
                // Any failure is swallowed and leaves _iAchsen at its previous value. The field is
                // not read again in this method.
                _iAchsen = readNumberOf("Anzahl Achs-MDS-Listen =", 0);
            }
            catch { }

            try
            {
                // If this read fails, _iSpindeln keeps its previous value. That value sizes
                // _iLogSpdlNrArray and bounds every spindle loop below, so the array and the loops
                // always agree on the spindle count.
                _iSpindeln = readNumberOf("Anzahl Spindeln        =", 0);
            }
            catch { }

            // Called once all three counts are known, and before the tables that depend on them
            // are allocated.
            checkVersionInconsistence();

            // SortedDictionary enumerates its keys in ascending order. Every loop over the logical
            // axis numbers below therefore adds axis nodes sorted by logical number, whatever
            // order they were found in.
            _iAchsNrArray = new SortedDictionary<int, AxisAttributes>();
            // One slot per spindle. The loops below index the array from 0 to _iSpindeln - 1 and
            // read the logical spindle number from each slot.
            _iLogSpdlNrArray = new int[_iSpindeln];

            // Decided once. Every later German/English branch uses this value, so a wrong guess
            // switches all heading searches at the same time.
            _bDeutsch = o_detectDeutsch();


            // *** globale Attribute holen

            ShowReadingStatus("Fehlermeldungen");

            // The three ShowReadingStatus messages only report progress. The scans must stay ahead
            // of the tree building below, because the sections that follow read the shared tables
            // these passes run against.
            o_scanErrorInfo();

            ShowReadingStatus("Spindeln");

            o_scanSpindelInfo();

            // This pass runs without a status message of its own, between the spindle scan and the
            // PLCopen Part1 analysis.
            o_scanAxisStructure();

            ShowReadingStatus("PLCopen Part1");

            o_AnalysePLCopenPart1Info();

            // *** Versionsdaten

            IndexTreeNode treeNode = new IndexTreeNode(GetTranslatedString("Version"));
            // Both languages use the same heading text here, so the branch does not change the
            // search string.
            if (_bDeutsch)
            {
                treeNode.SearchString = "VERSION AHMI";
            }
            else
            {
                treeNode.SearchString = "VERSION AHMI";
            }
            // Position is the first occurrence in the whole text, or -1. The node is added in both
            // cases, so a missing heading still shows up as an entry.
            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            treeView.Nodes.addTreeNode(treeNode);

            try
            {
                int index;


                // Splits the line at the version heading on SEP_Blank and drops empty tokens. If
                // the tokens are t0 to t5, the timestamp becomes "t4 t5" and the node text gets "
                // - t3" appended.
                string[] substrings = ReadLine(treeNode.Position, -1, out index).Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);


                // With fewer than six tokens, the timestamp is left as it was. The next statement
                // still reads the fourth token, so with fewer than four tokens it throws, the
                // empty catch absorbs it, and the node keeps its plain label.
                if (substrings.Length >= 6)
                    _fileTimeStamp = substrings[4] + " " + substrings[5];

                treeNode.Text = treeNode.Text + " - " + substrings[3];
            }
            catch
            {
            }

            // *** Konfigurationsdaten

            treeNode = new IndexTreeNode(GetTranslatedString("Konfig"));
            if (_bDeutsch)
            {
                treeNode.SearchString = "KONFIGURATIONSDATEN";
            }
            else
            {
                // Only the heading text differs between languages. Like the version node, this one
                // is added even when its Position is -1.
                treeNode.SearchString = "CONFIGURATION DATA";
            }
            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            treeView.Nodes.addTreeNode(treeNode);


            // *** Fehlerinformation nach Log Dateien
            // *** durchsuchen Datalog der HS-Anteil
            // *** un nach Kanaelen
            string sSearchStr;
            // iPos is reused as a running search offset across several later sections. Each
            // section resets it before using it.
            int iPos;
            // newNode holds the child collection of the current top-level group. tmpTreeNode holds
            // the child collection of the current second-level node. The value that addTreeNode
            // returns is used as the collection the next children go into.
            TreeNodeCollection newNode;
            TreeNodeCollection tmpTreeNode;

            treeNode = new IndexTreeNode(GetTranslatedString("Fehlermeldungen"));

            if (_bDeutsch)
            {
                // No channel number is appended, so IndexOf finds the first old-error heading in
                // the text, whichever channel it belongs to.
                sSearchStr = "ALTE FEHLERMELDUNGEN  KANAL-NR.:  ";
            }
            else
            {
                sSearchStr = "OLD ERROR-MESSAGES  CHANNEL-NO.:  ";
            }

            // This single offset is shared by the group node and all five region child nodes, so
            // each of them jumps to the same place.
            iPos = _sTextEdit.IndexOf(sSearchStr);

            treeNode.SearchString = sSearchStr;
            treeNode.Position = iPos;
            newNode = treeView.Nodes.addTreeNode(treeNode);

            treeNode = new IndexTreeNode(GetTranslatedString("Spindeln"));
            treeNode.SearchString = sSearchStr;
            treeNode.Position = iPos;
            tmpTreeNode = newNode.addTreeNode(treeNode);

            // The range 60000 to 69999 goes with the Spindeln child here, and the same range is
            // passed again for the Spindeln section further down. The two calls must be changed
            // together.
            ShowErrorInfoOfErrRegion(tmpTreeNode, 60000, 69999);

            treeNode = new IndexTreeNode(GetTranslatedString("Achsverwaltung"));
            treeNode.SearchString = sSearchStr;
            treeNode.Position = iPos;
            tmpTreeNode = newNode.addTreeNode(treeNode);

            // The range 110000 to 119999 is the one that is repeated under the Achsen section.
            ShowErrorInfoOfErrRegion(tmpTreeNode, 110000, 119999);

            treeNode = new IndexTreeNode(GetTranslatedString("LR"));
            treeNode.SearchString = sSearchStr;
            treeNode.Position = iPos;
            tmpTreeNode = newNode.addTreeNode(treeNode);

            // The range 70000 to 79999 is the one that is repeated under the LR section.
            ShowErrorInfoOfErrRegion(tmpTreeNode, 70000, 79999);

            treeNode = new IndexTreeNode(GetTranslatedString("Handbetrieb"));
            treeNode.SearchString = sSearchStr;
            treeNode.Position = iPos;
            tmpTreeNode = newNode.addTreeNode(treeNode);

            // The range 150000 to 159999 is the one that is repeated under the Handbetrieb
            // section.
            ShowErrorInfoOfErrRegion(tmpTreeNode, 150000, 159999);

            treeNode = new IndexTreeNode(GetTranslatedString("PLCopen Part1"));
            treeNode.SearchString = sSearchStr;
            treeNode.Position = iPos;
            tmpTreeNode = newNode.addTreeNode(treeNode);

            // Unlike the four range calls above, this child is filled by
            // ShowErrorInfoOfSysChannels. The same call is repeated under the PLCopen Part1
            // top-level node, but only when job lists exist there.
            ShowErrorInfoOfSysChannels(tmpTreeNode);

            // Runs from 1 to _iKanaele, and only while the table has entries. Each channel gets
            // its own child under the error group, labelled with the mapped channel index.
            for (int actChannel = 1; (actChannel <= _iKanaele) && (mChannelIndexTable.Count > 0); actChannel++)
            {
                int iChannelIndex = mChannelIndexTable[actChannel];

                treeNode = new IndexTreeNode(GetTranslatedString("Kanal") + iChannelIndex.ToString());

                if (_bDeutsch)
                {
                    // The channel number is appended directly. The heading for channel 1 is
                    // therefore also a prefix of the heading for channel 10, and IndexOf returns
                    // whichever of the two occurs first.
                    treeNode.SearchString = "ALTE FEHLERMELDUNGEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "OLD ERROR-MESSAGES  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode = newNode.addTreeNode(treeNode);

                ShowErrorInfoOfChannel(tmpTreeNode, iChannelIndex);
            }

            // *** Mds nach Achsseinträgen durchsuchen

            ShowReadingStatus("Achsen");

            // The group label is passed as-is, not through GetTranslatedString. The same is true
            // of the Spindeln, LR, Handbetrieb and HLI groups.
            newNode = treeView.Nodes.addTreeNode("Achsen");

            treeNode = new IndexTreeNode(GetTranslatedString("Fehlermeldungen"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "ALTE FEHLERMELDUNGEN  KANAL-NR.:  ";
            }
            else
            {
                treeNode.SearchString = "OLD ERROR-MESSAGES  CHANNEL-NO.:  ";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);

            // Same range as the Achsverwaltung child of the error group above.
            ShowErrorInfoOfErrRegion(tmpTreeNode, 110000, 119999);

            // *** Achsen - Diagnosedaten

            treeNode = new IndexTreeNode(GetTranslatedString("Diagnosedaten"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "ACHSE : DIAGNOSE-DATEN";
            }
            else
            {
                treeNode.SearchString = "AXIS : DIAGNOSIS-DATA";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);

            try
            {
                // Each axis search starts at the diagnosis heading. If the heading is missing,
                // iPos is -1 and String.IndexOf throws ArgumentOutOfRangeException. The empty
                // catch then skips all axis entries, leaving the Diagnosedaten node with no
                // children.
                iPos = treeNode.Position;
                // The keys come in ascending logical order. iPos is not advanced, so each axis is
                // searched independently from the section start and may be found in any order.
                foreach (int keyLogAchsNr in _iAchsNrArray.Keys)
                {
                    int iPhysAchsNr = _iAchsNrArray[keyLogAchsNr].axisIndex;

                    treeNode = new IndexTreeNode();

                    if (_bDeutsch)
                    {
                        treeNode.SearchString = "Logische Achs-Nr.     : " + keyLogAchsNr.ToString();
                    }
                    else
                    {
                        treeNode.SearchString = "Logical axis-no.     : " + keyLogAchsNr.ToString();
                    }

                    // The node text comes from AxisOrSpindleName. The number in SearchString is
                    // the logical axis number, not the physical one.
                    treeNode.Text = AxisOrSpindleName(keyLogAchsNr);

                    treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString, iPos);

                    // Axes without a matching line are skipped silently, so the child count can be
                    // smaller than the number of axes in the table.
                    if (treeNode.Position != -1)
                    {
                        treeNode.selectLine = true;
                        tmpTreeNode.Add(treeNode);
                    }
                }
            }
            catch { }

            // *** Achsen PDU-Log

            treeNode = new IndexTreeNode(GetTranslatedString("AXV PDU Log"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "ACHSE : PDU_LOG";
            }
            else
            {
                treeNode.SearchString = "AXIS : PDU LOG";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            // Added as a leaf directly under Achsen, with no child collection.
            newNode.Add(treeNode);


            // *** Spindeln durchsuchen

            ShowReadingStatus("Spindeln");

            newNode = treeView.Nodes.addTreeNode("Spindeln");

            treeNode = new IndexTreeNode(GetTranslatedString("Fehlermeldungen"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "ALTE FEHLERMELDUNGEN  KANAL-NR.:  ";
            }
            else
            {
                treeNode.SearchString = "OLD ERROR-MESSAGES  CHANNEL-NO.:  ";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);

            // Same range as the Spindeln child of the error group.
            ShowErrorInfoOfErrRegion(tmpTreeNode, 60000, 69999);

            // *** Spindel - Anzeigedaten

            treeNode = new IndexTreeNode(GetTranslatedString("Anzeigedaten"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "SPINDEL : ANZEIGEDATEN";
            }
            else
            {
                treeNode.SearchString = "SPINDLE : DISPLAY-DATA";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);

            try
            {
                // This walk is sequential. Each index is searched only after the previous match,
                // so the entries must appear as 0, 1, 2 and so on. With 3 spindles and no
                // "SPINDEL-INDEX : 1" in the text, only node "0" is added and the loop stops.
                iPos = treeNode.Position;
                for (int i = 0; i < _iSpindeln; i++)
                {
                    treeNode = new IndexTreeNode(i.ToString());

                    if (_bDeutsch)
                    {
                        treeNode.SearchString = "SPINDEL-INDEX : " + i.ToString();
                    }
                    else
                    {
                        treeNode.SearchString = "SPINDEL-INDEX : " + i.ToString();
                    }

                    // Needed because IndexOf with a start of -1 throws. This break also covers the
                    // case where the section heading is missing.
                    if (iPos == -1)
                        break;

                    treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString, iPos);

                    if (treeNode.Position == -1)
                        break;

                    // Moves past the matched text, so the next index cannot match the same spot
                    // again.
                    iPos = treeNode.Position + treeNode.SearchString.Length;

                    tmpTreeNode.Add(treeNode);
                }
            }
            catch { }

            // *** Spindel - Interface

            treeNode = new IndexTreeNode(GetTranslatedString("Interface"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "SPINDEL-INTERFACE";
            }
            else
            {
                treeNode.SearchString = "SPINDLE-INTERFACE";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);

            try
            {
                // Same sequential walk as the display data. It starts at the interface heading and
                // stops at the first index not found.
                iPos = treeNode.Position;
                for (int i = 0; i < _iSpindeln; i++)
                {
                    treeNode = new IndexTreeNode(i.ToString());

                    if (_bDeutsch)
                    {
                        treeNode.SearchString = "SPINDEL-INTERFACE : " + i.ToString();
                    }
                    else
                    {
                        treeNode.SearchString = "SPINDEL-INTERFACE : " + i.ToString();
                    }

                    // Guards against a -1 start offset, for the same reason as in the display-data
                    // walk.
                    if (iPos == -1)
                        break;

                    treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString, iPos);

                    if (treeNode.Position == -1)
                        break;

                    // Advances past the match, so the interface entries must also appear in
                    // ascending index order.
                    iPos = treeNode.Position + treeNode.SearchString.Length;

                    tmpTreeNode.Add(treeNode);
                }
            }
            catch { }

            // *** Spindel - Funktionssaetze

            ShowReadingStatus("Spindel Funktionssaetze");

            treeNode = new IndexTreeNode(GetTranslatedString("Funktionssaetze"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "SPINDEL : FUNKTIONSSAETZE";
            }
            else
            {
                treeNode.SearchString = "SPINDLE : CHANNEL-BLOCK";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);

            try
            {
                // The block layout is chosen by o_detectSpindelType, which looks from the
                // Funktionssaetze heading. When it returns true, the block is walked as
                // "Spindel-Nr: " entries. Otherwise the spindle nodes are built from NC/PLC
                // command headers and _PLCopenSpindleCmdTrace.
                iPos = treeNode.Position;

                if (o_detectSpindelType("Spindel-Nr: ", "Spindel-Nr: ", iPos))
                {
                    try
                    {
                        // Datalog
                        for (int i = 0; i < _iSpindeln; i++)
                        {
                            // The spindle is taken by its position in the array, but the label and
                            // the search use its logical number.
                            int iLogSpindle = _iLogSpdlNrArray[i];
                            treeNode = new IndexTreeNode(GetTranslatedString("Log. Spindel") + iLogSpindle.ToString());
                            treeNode.SearchString = "Spindel-Nr: " + iLogSpindle.ToString();
                            // iPos carries forward, so spindles must appear in array order. If one
                            // is not found, its node is skipped and iPos becomes -1. The next
                            // spindle's IndexOf then throws, and the catch marked "Datalog end"
                            // ends the whole loop.
                            iPos = _sTextEdit.IndexOf(treeNode.SearchString, iPos);
                            treeNode.Position = iPos;

                            if (treeNode.Position != -1)
                            {
                                TreeNodeCollection spindleFktBlkTree = tmpTreeNode.addTreeNode(treeNode);

                                // Skips the matched header, so the end-of-block search and the
                                // Satz search start inside this spindle's entry.
                                iPos = iPos + treeNode.SearchString.Length;

                                // The returned offset is used as the upper limit for this
                                // spindle's Satz, akt_satz and satz_retten matches. Matches found
                                // beyond it are treated as belonging to later text.
                                int iEndPos = o_detectEndOfBlock(
                                    "Spindel-Nr: ",
                                    "Spindel-Nr: ",
                                    "HANDBETRIEB : DIAGNOSE-DATEN",
                                    "MANUAL-MODE : DIAGNOSIS-DATA",
                                    iPos);

                                try
                                {
                                    // die Info für die Fktsaetze (bzw. act und next satz)
                                    int index = readNumberOf("Satz: ", iPos);
                                    string sSatz;
                                    int altpos;

                                    // Suppose the first number is 3, and "Satz: 3" and "Satz: 4"
                                    // lie inside the block but "Satz: 5" lies past iEndPos. Then
                                    // nodes 3 and 4 are added, and iPos is restored to just after
                                    // "Satz: 4".
                                    while (true)
                                    {
                                        treeNode = new IndexTreeNode(index.ToString());

                                        sSatz = "Satz: " + index.ToString();

                                        treeNode.SearchString = sSatz;
                                        altpos = iPos;
                                        iPos = _sTextEdit.IndexOf(sSatz, iPos);

                                        // On a miss or an out-of-block hit, iPos is rolled back.
                                        // This keeps -1 or an offset past the block from feeding
                                        // the akt_satz search.
                                        if (iPos > iEndPos || iPos == -1)
                                        {
                                            iPos = altpos;
                                            break;
                                        }

                                        // The label is the number followed by the block type that
                                        // readSatzTypOfFktSatz reads at the match offset, as in "4
                                        // [type]".
                                        treeNode.Text = index.ToString() + " [" + readSatzTypOfFktSatz(iPos) + "]";

                                        treeNode.Position = iPos;
                                        iPos = iPos + sSatz.Length;

                                        spindleFktBlkTree.Add(treeNode);
                                        index++;
                                    }
                                    altpos = iPos;
                                    // akt_satz is looked for only after the last accepted Satz.
                                    // satz_retten is looked for only after akt_satz.
                                    iPos = _sTextEdit.IndexOf("akt_satz:", iPos);

                                    if (iPos < iEndPos && iPos != -1)
                                    {
                                        treeNode = new IndexTreeNode("akt_satz [" + readSatzTypOfFktSatz(iPos) + "]");
                                        // sSatz still holds the last Satz text tried, the one that
                                        // ended the loop, so that becomes this node's search
                                        // string.
                                        treeNode.SearchString = sSatz;
                                        treeNode.selectLine = true;
                                        treeNode.Position = iPos;
                                        treeNode.selectLine = true;
                                        spindleFktBlkTree.Add(treeNode);

                                        iPos = _sTextEdit.IndexOf(
                                            "satz_retten:",
                                            iPos + "akt_satz:".Length);

                                        if (iPos < iEndPos && iPos != -1)
                                        {
                                            treeNode = new IndexTreeNode("satz_retten [" + readSatzTypOfFktSatz(iPos) + "]");
                                            treeNode.SearchString = sSatz;
                                            treeNode.selectLine = true;
                                            treeNode.Position = iPos;
                                            treeNode.selectLine = true;
                                            spindleFktBlkTree.Add(treeNode);
                                        }
                                        else
                                        {
                                            // Restores iPos so the next spindle's header search
                                            // resumes from inside this block, not past it.
                                            iPos = altpos;
                                        }
                                    }
                                    else
                                    {
                                        // Same rollback when akt_satz is missing or lies beyond
                                        // the block end.
                                        iPos = altpos;
                                    }
                                }
                                catch { }
                            }

                        }
                    }
                    catch
                    {
                        // Datalog end
                    }
                }
                else
                {
                    if (_bDeutsch)
                    {
                        // Same text in both languages. It is the prefix of the per-spindle command
                        // header.
                        sSearchStr = "NC/PLC-Commands Axis No.";
                    }
                    else
                    {
                        sSearchStr = "NC/PLC-Commands Axis No.";
                    }

                    try
                    {
                        for (int i = 0; i < _iSpindeln; i++)
                        {
                            int iLogSpindle = _iLogSpdlNrArray[i];

                            // Skips the prefix length before every search, including the first
                            // one. On the first pass this moves past the Funktionssaetze heading
                            // offset.
                            iPos += sSearchStr.Length;

                            // The logical spindle number is right-aligned in a field 7 characters
                            // wide. For spindle 3, for example, six spaces and then 3 follow the
                            // prefix.
                            string toFind = sSearchStr + string.Format("{0,7:d}", iLogSpindle);

                            int foundInd = _sTextEdit.IndexOf(toFind, iPos);

                            // The next search starts right after this header. The node is added
                            // with foundInd even when that is -1.
                            iPos = foundInd + toFind.Length;

                            treeNode = new IndexTreeNode(GetTranslatedString("Log. Spindel") + iLogSpindle.ToString());

                            treeNode.SearchString = toFind;

                            treeNode.Position = foundInd;
                            TreeNodeCollection spindleCmdTree = tmpTreeNode.addTreeNode(treeNode);


                            // Each trace entry whose mSpindel equals this logical spindle becomes
                            // a child, in trace order. Its position comes from the trace's own
                            // Index, not from the header match.
                            foreach (PLCopenSpindelTrace spl in _PLCopenSpindleCmdTrace)
                            {
                                if (spl.mSpindel == iLogSpindle)
                                {
                                    treeNode = new IndexTreeNode();
                                    treeNode.Text = spl.FormatAsSpindleFktBlock();
                                    treeNode.SearchString = spl.mSearchstring;
                                    treeNode.Position = spl.Index;
                                    spindleCmdTree.Add(treeNode);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // PLCopen Part1 end
                    }
                }
            }
            catch { }

            // *** Spindel - Cyclen-Protokoll

            tmpTreeNode = newNode.addTreeNode("CYCLE Protokoll");

            // Added under a plain-labelled "CYCLE Protokoll" node. Each spindle is searched from
            // the start of the text, and the node is added even when it is not found.
            for (int i = 0; i < _iSpindeln; i++)
            {
                treeNode = new IndexTreeNode(GetTranslatedString("Log. Spindel") + _iLogSpdlNrArray[i].ToString());

                if (_bDeutsch)
                {
                    // Same text in both languages. The logical spindle number is appended after
                    // the two spaces.
                    treeNode.SearchString = "SPDL : CYCLE PROTOCOLL AXIS-NR.:  " + _iLogSpdlNrArray[i].ToString();
                }
                else
                {
                    treeNode.SearchString = "SPDL : CYCLE PROTOCOLL AXIS-NR.:  " + _iLogSpdlNrArray[i].ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);
            }

            // *** LR

            ShowReadingStatus("LR");

            // The LR top-level group starts here. Its error child reuses the 70000 to 79999 range.
            newNode = treeView.Nodes.addTreeNode("LR");

            treeNode = new IndexTreeNode(GetTranslatedString("Fehlermeldungen"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "ALTE FEHLERMELDUNGEN  KANAL-NR.:  ";
            }
            else
            {
                treeNode.SearchString = "OLD ERROR-MESSAGES  CHANNEL-NO.:  ";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);

            // Same range as the LR child of the error group.
            ShowErrorInfoOfErrRegion(tmpTreeNode, 70000, 79999);

            treeNode = new IndexTreeNode(GetTranslatedString("Anzeigedaten"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "LR : ANZEIGEDATEN";
            }
            else
            {
                treeNode.SearchString = "LR : DISPLAY-DATA";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            // This node and the next two are leaves directly under LR, each searched from the
            // start of the text.
            newNode.Add(treeNode);

            treeNode = new IndexTreeNode(GetTranslatedString("Achsspez. Schnittstellen"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "LR : ACHSSPEZIFISCHE SCHNITTSTELLEN";
            }
            else
            {
                treeNode.SearchString = "LR : AXIS SPEC. INTERFACE";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            newNode.Add(treeNode);

            treeNode = new IndexTreeNode(GetTranslatedString("Allg. Diagnosedaten"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "LR : ALLGEMEINE DIAGNOSEDATEN";
            }
            else
            {
                treeNode.SearchString = "LR : GENERAL DIAGNOSIS DATA";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            newNode.Add(treeNode);

            treeNode = new IndexTreeNode(GetTranslatedString("Achsspez. Diagnosedaten"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "LR : ACHSSPEZ. DIAGNOSEDATEN";
            }
            else
            {
                treeNode.SearchString = "LR : AXIS SPEC. DIAGNOSES DATA";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);
            try
            {
                // The axis entries are searched from the diagnosis heading. If the heading is
                // missing, what happens depends on o_extIndexOf with a -1 start, and any exception
                // it raises is swallowed here.
                iPos = treeNode.Position;

                foreach (int keyLogAchsNr in _iAchsNrArray.Keys)
                {
                    int iPhysAchsNr = _iAchsNrArray[keyLogAchsNr].axisIndex;

                    // A table entry is labelled as a spindle when its physical axis number equals
                    // one of the logical spindle numbers in _iLogSpdlNrArray.
                    if (Array.Exists(_iLogSpdlNrArray, x => x == iPhysAchsNr))
                    {
                        // The physical number is padded to width 3. Physical 5 with logical 2
                        // gives "  5 - " followed by the spindle or axis label and 2.
                        treeNode = new IndexTreeNode(string.Format("{0,3:D}", iPhysAchsNr) + " - " + GetTranslatedString("Log. Spindel") + keyLogAchsNr.ToString());
                    }
                    else
                    {
                        treeNode = new IndexTreeNode(string.Format("{0,3:D}", iPhysAchsNr) + " - " + GetTranslatedString("Log. Achse") + keyLogAchsNr.ToString());
                    }

                    if (_bDeutsch)
                    {
                        treeNode.SearchString = "axis index:";
                    }
                    else
                    {
                        treeNode.SearchString = "axis index:";
                    }

                    int iFoundEnd;
                    // Looks for "axis index:" paired with the physical number, always from the
                    // section start. Entries can therefore be found in any order, and only those
                    // found are added.
                    treeNode.Position = o_extIndexOf("axis index:", iPhysAchsNr.ToString(), iPos, out iFoundEnd);

                    if (treeNode.Position != -1)
                    {
                        treeNode.selectLine = true;
                        tmpTreeNode.Add(treeNode);
                    }
                }
            }
            catch { }

            treeNode = new IndexTreeNode(GetTranslatedString("Achsspez. Retain Daten"));

            if (_bDeutsch) { treeNode.SearchString = "LR : ACHSSPEZ. RETAIN DIAGNOSEDATEN"; }
            else { treeNode.SearchString = "LR : AXIS SPEC. RETAIN DIAGNOSES DATA"; }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);
            try
            {
                // This block has the same structure as the diagnosis block above. The differences
                // are that it matches on the logical axis number and that it keeps the offset.
                iPos = treeNode.Position;

                foreach (int keyLogAchsNr in _iAchsNrArray.Keys)
                {
                    AxisAttributes curAtt = _iAchsNrArray[keyLogAchsNr];
                    int iPhysAchsNr = curAtt.axisIndex;

                    if (Array.Exists(_iLogSpdlNrArray, x => x == iPhysAchsNr))
                    {
                        treeNode = new IndexTreeNode(GetTranslatedString("Log. Spindel") + keyLogAchsNr.ToString());
                    }
                    else
                    {
                        treeNode = new IndexTreeNode(GetTranslatedString("Log. Achse") + keyLogAchsNr.ToString());
                    }

                    if (_bDeutsch)
                    {
                        treeNode.SearchString = "log. axis nr:";
                    }
                    else
                    {
                        treeNode.SearchString = "log. axis nr:";
                    }

                    int iFoundEnd;
                    // Here the match uses the logical axis number, not the physical one as in the
                    // diagnosis block above.
                    treeNode.Position = o_extIndexOf("log. axis nr:", keyLogAchsNr.ToString(), iPos, out iFoundEnd);

                    // Assigned before the found check, so a missing retain header is recorded as
                    // -1 on curAtt as well.
                    curAtt.legacyRetainHeaderFileIndex = treeNode.Position;


                    if (treeNode.Position != -1)
                    {
                        treeNode.selectLine = true;
                        tmpTreeNode.Add(treeNode);
                    }

                }
            }
            catch { }
            // Handbetrieb group. Its error child reuses the 150000 to 159999 range.
            newNode = treeView.Nodes.addTreeNode("Handbetrieb");

            treeNode = new IndexTreeNode(GetTranslatedString("Fehlermeldungen"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "ALTE FEHLERMELDUNGEN  KANAL-NR.:  ";
            }
            else
            {
                treeNode.SearchString = "OLD ERROR-MESSAGES  CHANNEL-NO.:  ";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);

            // Same range as the Handbetrieb child of the error group.
            ShowErrorInfoOfErrRegion(tmpTreeNode, 150000, 159999);

            treeNode = new IndexTreeNode(GetTranslatedString("Diagnosedaten"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "HANDBETRIEB : DIAGNOSE-DATEN";
            }
            else
            {
                treeNode.SearchString = "MANUAL-MODE : DIAGNOSIS-DATA";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            tmpTreeNode = newNode.addTreeNode(treeNode);

            try
            {
                iPos = treeNode.Position;
                foreach (int keyLogAchsNr in _iAchsNrArray.Keys)
                {

                    string sTmp;
                    int iPhysAchsNr = _iAchsNrArray[keyLogAchsNr].axisIndex;

                    if (Array.Exists(_iLogSpdlNrArray, x => x == iPhysAchsNr))
                    {
                        // Spindle entries are labelled with the physical axis number. Axis entries
                        // are labelled with the logical number.
                        treeNode = new IndexTreeNode(GetTranslatedString("Log. Spindel") + iPhysAchsNr.ToString());
                    }
                    else
                    {
                        treeNode = new IndexTreeNode(GetTranslatedString("Log. Achse") + keyLogAchsNr.ToString());
                    }

                    if (_bDeutsch)
                    {
                        treeNode.SearchString = "Logische Achsnummer  : ";
                    }
                    else
                    {
                        treeNode.SearchString = "Logische Achsnummer  : ";
                    }

                    // Appending "\n" makes the match end at the line break. Logical number 1
                    // therefore does not match a line for 12, unlike the prefix searches
                    // elsewhere.
                    sTmp = treeNode.SearchString + keyLogAchsNr.ToString() + "\n";

                    // Searched from the diagnosis heading every time, so entries may appear in any
                    // order.
                    treeNode.Position = _sTextEdit.IndexOf(sTmp, iPos);

                    if (treeNode.Position != -1)
                    {
                        treeNode.selectLine = true;
                        tmpTreeNode.Add(treeNode);
                    }
                }
            }
            catch { }

            // *** Handbetrieb PDU-Log

            treeNode = new IndexTreeNode(GetTranslatedString("PDU Log"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "HANDBETRIEB : DIAG PDU LOG";
            }
            else
            {
                treeNode.SearchString = "MANUAL-MODE : DIAG PDU LOG";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            // Leaf directly under Handbetrieb.
            newNode.Add(treeNode);


            // *** HLI

            newNode = treeView.Nodes.addTreeNode("HLI");

            treeNode = new IndexTreeNode(GetTranslatedString("Offene achsspez. M/H Funktionen"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "HLI : OFFENE ACHSSPEZIFISCHE M/H FUNKTIONEN";
            }
            else
            {
                treeNode.SearchString = "HLI : OPEN AXIS SPEC. M/H FUNCTIONS";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            // The five HLI nodes are leaves searched from the start of the text. The
            // channel-specific HLI data is added per channel further down.
            newNode.Add(treeNode);

            treeNode = new IndexTreeNode(GetTranslatedString("Kanalspez. Control-Units"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "HLI : KANALSPEZIFISCHE CONTROL-UNITS:";
            }
            else
            {
                treeNode.SearchString = "HLI : CHANNEL SPEC. CONTROL-UNITS";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            newNode.Add(treeNode);

            treeNode = new IndexTreeNode(GetTranslatedString("Empf. M/H Funktionen achsspez"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "HLI : VON NC EMPFANGENE M/H FUNKTIONEN  ACHSSPEZIFISCH";
            }
            else
            {
                treeNode.SearchString = "HLI : RECEIPT M/H FUNCTIONS AXIS SPEC.";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            newNode.Add(treeNode);

            treeNode = new IndexTreeNode(GetTranslatedString("Achsspez. Control-Units (IPO)"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "HLI : ACHSSPEZIFISCHE CONTROL-UNITS ( ZUM INTERPOLATOR )";
            }
            else
            {
                treeNode.SearchString = "HLI : AXIS SPEC. CONTROL-UNITS ( TO INTERPOLATOR )";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            newNode.Add(treeNode);

            treeNode = new IndexTreeNode(GetTranslatedString("Achsspez. Control-Units (LR)"));

            if (_bDeutsch)
            {
                treeNode.SearchString = "HLI : ACHSSPEZIFISCHE CONTROL-UNITS ( ZUM LAGEREGLER )";
            }
            else
            {
                treeNode.SearchString = "HLI : AXIS SPEC. CONTROL-UNITS ( TO POSITON CONTROLLER )";
            }

            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            newNode.Add(treeNode);

            treeNode = new IndexTreeNode(GetTranslatedString("PLCopen Part1"));

            treeNode.SearchString = "Job Commands       PLC --> HLDX";


            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
            // The PLCopen Part1 node is always added. newNode then points to its children for the
            // block that follows.
            newNode = treeView.Nodes.addTreeNode(treeNode);
            // The error messages and the job details are added only when
            // _PLCopenPart1SortedJobLists has entries. Otherwise the node stays a leaf.
            if (_PLCopenPart1SortedJobLists.Count != 0)
            {
                treeNode = new IndexTreeNode(GetTranslatedString("Fehlermeldungen"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "ALTE FEHLERMELDUNGEN  KANAL-NR.:  ";
                }
                else
                {
                    treeNode.SearchString = "OLD ERROR-MESSAGES  CHANNEL-NO.:  ";
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode = newNode.addTreeNode(treeNode);

                // The same call is used for the PLCopen Part1 child of the grouped error messages.
                ShowErrorInfoOfSysChannels(tmpTreeNode);

                ShowPLCopenPart1Info(newNode);
            }
            // *** Kanaele

            for (int actChannel = 1; (actChannel <= _iKanaele) && (mChannelIndexTable.Count > 0); actChannel++)
            {
                // The channel number comes from mChannelIndexTable. With the identity mapping
                // built at the top, channel 2 maps to 2.
                int iChannelIndex = mChannelIndexTable[actChannel];

                // Reports progress as channel index out of the channel count.
                ShowReadingStatus("Kanal", iChannelIndex, _iKanaele);

                newNode = treeView.Nodes.addTreeNode("Kanal", iChannelIndex);

                // *** BF-Status

                treeNode = new IndexTreeNode(GetTranslatedString("BF Status"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "STATUS ALLER BFs  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "STATUS OF ALL BFs  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                newNode.Add(treeNode);

                // *** Fehlerinfo

                treeNode = new IndexTreeNode(GetTranslatedString("Fehlermeldungen"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "ALTE FEHLERMELDUNGEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "OLD ERROR-MESSAGES  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode = newNode.addTreeNode(treeNode);

                // The same helper fills the per-channel child of the grouped error messages.
                ShowErrorInfoOfChannel(tmpTreeNode, iChannelIndex);

                // *** Decoder-Diagnosedaten

                tmpTreeNode = newNode.addTreeNode("Decoder");
                // Keeps the Decoder collection, because tmpTreeNode is pointed into the Trace node
                // below. Prog. Start still has to land under Decoder.
                TreeNodeCollection decoderTree = tmpTreeNode;

                treeNode = new IndexTreeNode(GetTranslatedString("Diagnosedaten"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "DECODER : DIAGNOSEDATEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "DECODER : DIAGNOSIS DATA  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Decoder-Achstausch

                treeNode = new IndexTreeNode(GetTranslatedString("Achstausch"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "DECODER : ACHSTAUSCH  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "DECODER : AXIS CHANGE  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // Decoder Trace

                treeNode = new IndexTreeNode(GetTranslatedString("Trace"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "DECODER : TRACE DATEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "DECODER : TRACE DATA  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                // The trace node opens with no extra visible lines. Its Ende child, added below,
                // shows 25 lines.
                treeNode.visibleLines = 0;
                tmpTreeNode = tmpTreeNode.addTreeNode(treeNode);
                {
                    // suche Positionen
                    int end_pos = o_detectEndOfBlock("DECODER : TRACE DATEN  KANAL-NR.:",
                        "DECODER : TRACE DATA  CHANNEL-NO.",
                        "DECODER : PROG. START DIAGNOSE DATEN  KANAL-NR.",
                        "DECODER : PROG. START DIAG. DATA  CHANNEL-NO.",
                        treeNode.Position + 1);

                    treeNode = new IndexTreeNode(GetTranslatedString("Ende"));
                    // LastIndexOf searches backward from end_pos, so Ende points at the last "BC:"
                    // entry before the block end.
                    treeNode.Position = _sTextEdit.LastIndexOf("BC:", end_pos);

                    treeNode.selectLine = true;
                    treeNode.visibleLines = 25;
                    tmpTreeNode.Add(treeNode);
                } // Decoder Trace

                // *** Programstart

                treeNode = new IndexTreeNode(GetTranslatedString("Prog. Start"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "DECODER : PROG. START DIAGNOSE DATEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "DECODER : PROG. START DIAG. DATA  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                // Added to decoderTree, not tmpTreeNode, which now holds the Trace node's
                // children.
                decoderTree.Add(treeNode);

                // *** Bavo-Anzeigedaten

                tmpTreeNode = newNode.addTreeNode("BAVO");

                treeNode = new IndexTreeNode(GetTranslatedString("Anzeigedaten"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "BAVO : ANZEIGEDATEN   KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "BAVO : DISPLAY-DATA  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bavo-Achstausch

                treeNode = new IndexTreeNode(GetTranslatedString("Achstausch"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "BAVO : ACHSTAUSCH  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "BAVO : AXIS CHANGE  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bavo-Arbeitsraum

                treeNode = new IndexTreeNode(GetTranslatedString("Arbeitsraum"));

                if (_bDeutsch)
                {
                    // No channel number is appended, so every channel's Arbeitsraum node points at
                    // the same first occurrence.
                    treeNode.SearchString = "BAVO : ARBEITSRAUM DIAGNOSE";
                }
                else
                {
                    treeNode.SearchString = "BAVO : WORKSPACE DIAGNOSIS";
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bahn-Anzeigedaten

                tmpTreeNode = newNode.addTreeNode("BAHN");

                treeNode = new IndexTreeNode(GetTranslatedString("Anzeigedaten"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "BAHN : ANZEIGEDATEN KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "BAHN : DISPLAY-DATA  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bahn-Achspositionen

                treeNode = new IndexTreeNode(GetTranslatedString("Achspositionen"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "BAHN : ACHSPOSITIONEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "BAHN : AXIS-POSITION  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bahn-Achsspezifische-Schnittstellen

                treeNode = new IndexTreeNode(GetTranslatedString("Achsspez. Schnittstellen"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "BAHN : ACHSSPEZIFISCHE SCHNITTSTELLEN KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "BAHN : AXIS SPEC. INTERFACE  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bahn-Diagnosedaten

                treeNode = new IndexTreeNode(GetTranslatedString("Diagnosedaten"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "BAHN : DIAGNOSEDATEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "BAHN : DIAGNOSIS DATA  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bahn-Letzte positionen

                treeNode = new IndexTreeNode(GetTranslatedString("Letzte Positionen"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "BAHN : LETZTE POSITION DER ACHSEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "BAHN : AXIS LAST POSITION  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bahn-Achstausch

                treeNode = new IndexTreeNode(GetTranslatedString("Achstausch"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "BAHN : ACHSTAUSCH  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "BAHN : AXIS CHANGE  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bahn-Koordinatensystem

                treeNode = new IndexTreeNode(GetTranslatedString("Koordinatensystem"));

                if (_bDeutsch) { treeNode.SearchString = "BAHN : KOORDINATEN SYSTEM  KANAL-NR.:  " + iChannelIndex.ToString(); }
                else { treeNode.SearchString = "BAHN : COORDINATS SYSTEM  CHANNEL-NO.:  " + iChannelIndex.ToString(); }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Bahn-Funktionssaetze

                treeNode = new IndexTreeNode(GetTranslatedString("Funktionssaetze"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "BAHN : FUNKTIONSSAETZE  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "BAHN : CHANNEL BLOCK TYPE  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                // The Funktionssaetze node is added before the walk. If its heading is missing,
                // the -1 offset makes IndexOf throw, the catch ends the walk, and the node stays
                // without children.
                try
                {
                    int treePosition = treeNode.Position;
                    // index tracks where the next search starts. It begins at the block heading
                    // and moves to each accepted Satz match.
                    int index = treePosition;
                    TreeNodeCollection fktBlkTree = tmpTreeNode.addTreeNode(treeNode);
                    {
                        // suche Positionen
                        int end_pos = o_detectEndOfBlock("BAHN : FUNKTIONSSAETZE  KANAL-NR.:",
                            "BAHN : CHANNEL BLOCK TYPE  CHANNEL-NO.:  ",
                            "ALTE FEHLERMELDUNGEN  KANAL-NR.:",
                            "OLD ERROR-MESSAGES  CHANNEL-NO.:  ",
                            treeNode.Position + 1);


                        // Numbering always starts at 1. If "Satz: 1" through "Satz: 4" lie before
                        // end_pos but "Satz: 5" does not, nodes 1 to 4 are added and the loop
                        // stops.
                        int iSatzNr = 1;
                        while (true)
                        {
                            treeNode = new IndexTreeNode(iSatzNr.ToString());

                            if (_bDeutsch)
                            {
                                treeNode.SearchString = "Satz: " + iSatzNr.ToString();
                            }
                            else
                            {
                                treeNode.SearchString = "Satz: " + iSatzNr.ToString();
                            }

                            // "Satz: 1" is also a prefix of "Satz: 10". Each search starts at the
                            // previous match, so entries are expected in ascending order.
                            treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString, index);

                            if (treeNode.Position == -1 || treeNode.Position > end_pos)
                                break;

                            treeNode.Text = treeNode.Text + " [" + readSatzTypOfFktSatz(treeNode.Position) + "]";

                            fktBlkTree.Add(treeNode);
                            // Set to the start of the match, not its end. The following searches
                            // begin at the last accepted Satz.
                            index = treeNode.Position;

                            iSatzNr++;
                        }

                        //AktSatz
                        treeNode = new IndexTreeNode(GetTranslatedString("AktSatz"));

                        if (_bDeutsch)
                        {
                            treeNode.SearchString = "akt_satz: ";
                        }
                        else
                        {
                            treeNode.SearchString = "akt_satz: ";
                        }

                        // Searched from the last accepted Satz. A hit past end_pos belongs to
                        // later text and is treated as not found.
                        treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString, index);

                        if (treeNode.Position == -1 || treeNode.Position > end_pos) treeNode.Position = -1;
                        else treeNode.Text = treeNode.Text + " [" + readSatzTypOfFktSatz(treeNode.Position) + "]";

                        // Added even when not found, with Position -1 and no type suffix. The same
                        // applies to the NextSatz and SatzRetten nodes.
                        fktBlkTree.Add(treeNode);

                        //NextSatz
                        treeNode = new IndexTreeNode(GetTranslatedString("NextSatz"));
                        if (_bDeutsch)
                        {
                            treeNode.SearchString = "next_satz: ";
                        }
                        else
                        {
                            treeNode.SearchString = "next_satz: ";
                        }

                        treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString, index);

                        // Same rule as akt_satz: any hit beyond end_pos is discarded.
                        if (treeNode.Position == -1 || treeNode.Position > end_pos) treeNode.Position = -1;
                        else treeNode.Text = treeNode.Text + " [" + readSatzTypOfFktSatz(treeNode.Position) + "]";

                        fktBlkTree.Add(treeNode);

                        //satz_retten
                        treeNode = new IndexTreeNode(GetTranslatedString("SatzRetten"));
                        if (_bDeutsch)
                        {
                            treeNode.SearchString = "satz_retten: ";
                        }
                        else
                        {
                            treeNode.SearchString = "satz_retten: ";
                        }

                        treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString, index);

                        // Same rule for satz_retten, searched from the same starting offset.
                        if (treeNode.Position == -1 || treeNode.Position > end_pos) treeNode.Position = -1;
                        else treeNode.Text = treeNode.Text + " [" + readSatzTypOfFktSatz(treeNode.Position) + "]";

                        fktBlkTree.Add(treeNode);


                    } // Bahn Funktionssaetze
                }
                catch { }

                // *** Bahn-Cyclen-Protokoll

                treeNode = new IndexTreeNode(GetTranslatedString("CYCLE Protokoll"));

                treeNode.SearchString = "BAHN : CYCLE PROTOKOLL KANAL-NR.:  " + iChannelIndex.ToString();

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);

                // Tries a second spelling when the first is missing. If both miss, the node is
                // still added with Position -1 and the second spelling as its search string.
                if (treeNode.Position == -1) // alternative Schreibweise
                {
                    treeNode.SearchString = "BAHN : CYCLE PROTOCOLL KANAL-NR.:  " + iChannelIndex.ToString();

                    treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                }

                tmpTreeNode.Add(treeNode);

                // *** HLI

                tmpTreeNode = newNode.addTreeNode("HLI");

                // *** HLI-Offene Kanalspez. M/H-Funktionen

                treeNode = new IndexTreeNode(GetTranslatedString("Offene M/H Funktionen"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "HLI : OFFENE KANALSPEZIFISCHE M/H FUNKTIONEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "HLI : OPEN CHANNEL SPEC. M/H FUNCTIONS  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                try
                {
                    treeNode = new IndexTreeNode(GetTranslatedString("Empfangene M/H Funktionen"));

                    // The search string is the channel marker, not the section heading. The
                    // heading only gives the offset the marker is searched from.
                    treeNode.SearchString = "Kanal: " + iChannelIndex.ToString();

                    if (_bDeutsch)
                    {
                        treeNode.Position = _sTextEdit.IndexOf("HLI : VON NC EMPFANGENE M/H FUNKTIONEN  KANALSPEZIFISCH");
                    }
                    else
                    {
                        treeNode.Position = _sTextEdit.IndexOf("HLI : RECEIPT M/H FUNCTIONS CHANNEL SPEC. ");
                    }

                    // Throwing here skips adding the node when the received-functions section is
                    // missing, instead of searching the marker from -1.
                    if (treeNode.Position == -1)
                        throw new ArgumentOutOfRangeException();

                    // The node points at the first "Kanal: n" after the heading. "Kanal: 1" is
                    // also a prefix of "Kanal: 10".
                    treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString, treeNode.Position);
                    tmpTreeNode.Add(treeNode);
                }
                catch { }

                // *** HLI-Kanalspez. Control-Units

                treeNode = new IndexTreeNode(GetTranslatedString("Kanalspez. Control-Units"));

                if (_bDeutsch)
                {
                    // No channel number is appended, so each channel's node points at the same
                    // first occurrence.
                    treeNode.SearchString = "HLI : KANALSPEZIFISCHE CONTROL-UNITS:";
                }
                else
                {
                    treeNode.SearchString = "HLI : CHANNEL SPEC. CONTROL-UNITS:";
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Channel-Batchdaten

                treeNode = new IndexTreeNode(GetTranslatedString("CHANNEL"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "CHANNEL : BATCH-DATEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "CHANNEL : BATCH-DATA  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                // Leaf directly under the channel node.
                newNode.Add(treeNode);

                // *** Signal-Wait

                tmpTreeNode = newNode.addTreeNode("SIGNAL-WAIT");

                treeNode = new IndexTreeNode(GetTranslatedString("Global"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "SIGNAL & WAIT : GLOBAL  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "SIGNAL & WAIT : GLOBAL  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Signal-Wait

                treeNode = new IndexTreeNode(GetTranslatedString("kanalspezifisch"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "SIGNAL & WAIT : KANAL SPEZIFISCH  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "SIGNAL & WAIT : CHANNEL SPEC.  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Kommunikation-Daten

                tmpTreeNode = newNode.addTreeNode("Kommunikation");

                // *** Kommunikation-Daten SDA

                treeNode = new IndexTreeNode(GetTranslatedString("SDA"));

                if (_bDeutsch)
                {
                    // Both languages use "CHANNEL-NO." in these communication headings. Only the
                    // leading words differ.
                    treeNode.SearchString = "KOMMUNIKATION DIAGNOSE DATEN SDA CHANNEL-NO.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "COMMUNICATION DIAGNOSIS DATA SDA CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Kommunikation-Daten Geo

                treeNode = new IndexTreeNode(GetTranslatedString("GEO"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "KOMMUNIKATION DIAGNOSE DATEN GEO CHANNEL-NO.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "COMMUNICATION DIAGNOSIS DATA GEO CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** Kommunikation-Daten COM

                treeNode = new IndexTreeNode(GetTranslatedString("COM"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "KOMMUNIKATION DIAGNOSE DATEN COM CHANNEL-NO.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "COMMUNICATION DIAGNOSIS DATA COM CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode.Add(treeNode);

                // *** P-Parameter

                treeNode = new IndexTreeNode(GetTranslatedString("P-Parameter"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "P-PARAMETER KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "P-PARAMETER  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                // The P-Parameter, AEP, VE-list and MCM nodes are leaves directly under the
                // channel, each searched from the start of the text.
                newNode.Add(treeNode);

                // *** AEP-Parameter

                treeNode = new IndexTreeNode(GetTranslatedString("AEP-Parameter"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "AEP-P-PARAMETER KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "AEP-P-PARAMETER  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                newNode.Add(treeNode);

                // *** VE-Liste

                treeNode = new IndexTreeNode(GetTranslatedString("VE Liste"));


                if (_bDeutsch)
                {
                    treeNode.SearchString = "EXTERNE VARIABLEN LISTE KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "EXTERNAL VARIABLES LIST CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                newNode.Add(treeNode);

                // *** MCM-Transitionen

                treeNode = new IndexTreeNode(GetTranslatedString("MCM Transitionen"));

                if (_bDeutsch)
                {
                    treeNode.SearchString = "ALTE MCM TRANSITIONEN  KANAL-NR.:  " + iChannelIndex.ToString();
                }
                else
                {
                    treeNode.SearchString = "OLD MCM TRANSITIONS  CHANNEL-NO.:  " + iChannelIndex.ToString();
                }

                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                newNode.Add(treeNode);

                // *** PLCopen Part4

                treeNode = new IndexTreeNode(GetTranslatedString("PLCopen Part4"));

                // Same heading text in both languages. Its child collection is passed on to
                // ShowPLCopenPart4Info.
                treeNode.SearchString = "PLCopen Jobs  KANAL-NR.:  " + iChannelIndex.ToString();


                treeNode.Position = _sTextEdit.IndexOf(treeNode.SearchString);
                tmpTreeNode = newNode.addTreeNode(treeNode);

                // Fills the PLCopen Part4 node for this channel index. This is the last subtree
                // added for each channel.
                ShowPLCopenPart4Info(iChannelIndex, tmpTreeNode);

            }

        } // o_detectEntries
    }// class

} // namespace
