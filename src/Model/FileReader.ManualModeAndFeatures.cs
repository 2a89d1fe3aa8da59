/*
 * Parses the diagnostic text in _sTextEdit through the tag-list search helpers to build
 * manual-mode PDU trace entries, axis lists, real-time cycle trees and external-function nodes,
 * and to detect file features and language. AnalyseHbPDUList fills _HbPDUTrace, which
 * ShowHbPDUList later turns into tree nodes, so analysis has to run before display. getFeatures
 * sets _bDeutsch, which the PDU parsing reads to pick German or English field labels, so it must
 * run before AnalyseHbPDUList. The list builders pass the same ref position variables into
 * findNextIndexInTagList on every call and stop when it returns -1.
 */
using System;
using System.IO.Compression ;
using System.Linq;
using System.Windows.Forms;

namespace Diagdata.Model
{
    public partial class FileReader
    {
        #region Diagdata 1.0 (für das Analysieren der Datei verwendete und zugehörige Funktionen)

        #region Hand-/Bediengerät/PDU

        /// <summary>
        /// Builds one Hb_PDU_Trace per ManualModePDUData tag and appends it to _HbPDUTrace; the
        /// tag's P1 code decides which fields are read and which label text is built.
        /// </summary>
        private void AnalyseHbPDUList()
        {
            int startIndex;
            var index = -1;
            var pattern = "ManualModePDUData#B#";
            var tagInfo = new TagInfo();
            var endPos = 0;

            #region Prüfung, ob Kriterien ausreichen, Liste zu generieren

            // endPos receives the end of the matched block here and is updated by every later
            // search, so the loop below can check whether values read lie inside the current
            // entry.
            startIndex = findIndexInTagList(pattern, ref endPos);
            if (startIndex == -1)
                return;

            // When the first match is also the last one, the method returns without building a
            // list.
            if (startIndex == findLastIndexInTagList(pattern))
                return;

            #endregion

            // Separators used to cut the COM_CNC_ text into parts; both ')' and '_' count as
            // boundaries.
            var sep = new[] { ')', '_' };
            var bFirstRead = true;
            while (true)
            {
                // bFirstRead is passed by ref, so its value carries over from one entry's
                // constructor call to the next.
                var hbPDUTrace = new Hb_PDU_Trace(ref bFirstRead)
                {
                    Index = findNextIndexInTagList(pattern, ref index, ref tagInfo, ref endPos),
                    EndIndex = endPos
                };
                if (hbPDUTrace.Index == -1)
                    break;
                // The time stamp is read from the start of this entry and later formatted by
                // ShowHbPDUList.
                hbPDUTrace.Time = readNumberInt64("time :", hbPDUTrace.Index);

                string strText;
                int index0;
                strText = readStringBehindOfUntilEOL("COM_CNC_", hbPDUTrace.Index, 80, out index0);
                hbPDUTrace.Text = "";
                // The COM_CNC_ text is only used when it was found before this entry's end, so a
                // match from a later block is not attached to this one.
                if (index0 < endPos)
                {
                    // Texts containing HAND are left out. Others have the part between the first
                    // ')' or '_' and the next one appended; texts without any separator add
                    // nothing.
                    if (strText.IndexOf("HAND") == -1 && strText.IndexOfAny(sep) != -1)
                    {
                        // Example: "X)ABC_def" splits into "X", "ABC", "def"; part 1 gives the
                        // prefix "_ABC ".
                        strText = strText.Split(sep)[1];
                        hbPDUTrace.Text = "_" + strText + " ";
                    }
                }

                // P1 is the numeric event code of the tag; each case appends a label to the
                // optional COM_CNC_ prefix.
                switch (tagInfo.P1)
                {
                    case -1:
                        hbPDUTrace.Text += "HeadOfList";
                        break;
                    case 0:
                        hbPDUTrace.Text += "UNKNOWN";
                        break;
                    case 1:
                    case 2:   //Jog und Tipp geben gleiche Parameter aus
                        // If any readNumberOf call throws, the catch still writes the plain TIPP
                        // or JOG label, without key and axis numbers.
                        try
                        {
                            int nNrOfKey = 0;
                            int nNrOfAchse = 0;
                            int nIsActive = 0;
                            if (_bDeutsch)
                            {
                                nNrOfKey = readNumberOf("TastenNr.:", hbPDUTrace.Index, out index0);
                                nNrOfAchse = readNumberOf("AchsNr.:", hbPDUTrace.Index, out index0);
                                nIsActive = readNumberOf("Aktiv:", hbPDUTrace.Index, out index0);

                            }
                            else
                            {
                                nNrOfKey = readNumberOf("key nr.:", hbPDUTrace.Index, out index0);
                                nNrOfAchse = readNumberOf("axis number.:", hbPDUTrace.Index, out index0);
                                nIsActive = readNumberOf("activ:", hbPDUTrace.Index, out index0);
                            }
                            // index0 is reused here to hold the event code; its earlier value from
                            // readNumberOf is not needed anymore.
                            index0 = tagInfo.P1;
                            switch (index0)
                            {
                                case 1:
                                    if (nIsActive == 1)
                                    {
                                        hbPDUTrace.Text += "TIPP_ACTIV";
                                    }
                                    else
                                    {
                                        hbPDUTrace.Text += "TIPP_INACTIV";
                                    }
                                    break;
                                case 2:
                                    if (nIsActive == 1)
                                    {
                                        hbPDUTrace.Text += "JOG_ACTIV";
                                    }
                                    else
                                    {
                                        hbPDUTrace.Text += "JOG_INACTIV";
                                    }
                                    break;
                            }
                            // Example: code 1, active 1, key 3, axis 2 gives "TIPP_ACTIV #3 (2)".
                            hbPDUTrace.Text = hbPDUTrace.Text + " #" + nNrOfKey + " (" + nNrOfAchse + ")";
                        }
                        catch
                        {
                            switch (tagInfo.P1)
                            {
                                case 1:
                                    hbPDUTrace.Text += "TIPP";
                                    break;
                                case 2:
                                    hbPDUTrace.Text += "JOG";
                                    break;
                            }
                        }
                        break;
                    case 3:
                        hbPDUTrace.Text += "HANDWHEEL_ACTIV";
                        break;
                    case 4:
                        int nKeyNr;
                        if (_bDeutsch)
                        {
                            nKeyNr = readNumberOf("Tastennummer:", hbPDUTrace.Index, out index0);
                        }
                        else
                        {
                            nKeyNr = readNumberOf("keynumber:", hbPDUTrace.Index, out index0);
                        }
                        int nKeyStatus;
                        if (_bDeutsch)
                        {
                            nKeyStatus = readNumberOf("Richtung:", hbPDUTrace.Index, out index0);
                        }
                        else
                        {
                            nKeyStatus = readNumberOf("direction:", hbPDUTrace.Index, out index0);
                        }
                        // Direction 1 and -1 are key presses with a sign; 0 is a release. Any
                        // other value, e.g. 5 for key 4, gives "KEY_??? #4 -5-".
                        switch (nKeyStatus)
                        {
                            case 1:
                                hbPDUTrace.Text = hbPDUTrace.Text + "KEY_PRESSED #" + nKeyNr + " +";
                                break;
                            case 0:
                                hbPDUTrace.Text = hbPDUTrace.Text + "KEY_RELEASED #" + nKeyNr;
                                break;
                            case -1:
                                hbPDUTrace.Text = hbPDUTrace.Text + "KEY_PRESSED #" + nKeyNr + " -";
                                break;
                            default:
                                hbPDUTrace.Text = hbPDUTrace.Text + "KEY_??? #" + nKeyNr + " -" + nKeyStatus + "-";
                                break;
                        }
                        break;
                    case 5:
                        int nNrOfKey1;
                        if (_bDeutsch)
                        {
                            nNrOfKey1 = readNumberOf("Tastennummer:", hbPDUTrace.Index, out index0);
                        }
                        else
                        {
                            nNrOfKey1 = readNumberOf("keynumber:", hbPDUTrace.Index, out index0);
                        }
                        int nAchtivFlag;
                        if (_bDeutsch)
                        {
                            nAchtivFlag = readNumberOf("Taste gedrueckt:", hbPDUTrace.Index, out index0);
                        }
                        else
                        {
                            nAchtivFlag = readNumberOf("key pressed:", hbPDUTrace.Index, out index0);
                        }
                        // Any flag value other than 1 is reported as released.
                        if (nAchtivFlag == 1)
                        {
                            hbPDUTrace.Text += "RAPID_KEY_PRESSED";
                        }
                        else
                        {
                            hbPDUTrace.Text += "RAPID_KEY_RELEASED";
                        }
                        hbPDUTrace.Text = hbPDUTrace.Text + " #" + nNrOfKey1;
                        break;
                    case 6:
                        try
                        {
                            int nNrOfAchse = 0;
                            if (_bDeutsch)
                            {
                                nNrOfAchse = readNumberOf("AchsNr.:", hbPDUTrace.Index, out index0);
                            }
                            else
                            {
                                nNrOfAchse = readNumberOf("AxisNo.:", hbPDUTrace.Index, out index0);
                            }
                            // Example: axis 2 gives "TIPP_PARAM (2)"; on a read error the catch
                            // writes only "TIPP_PARAM".
                            hbPDUTrace.Text = hbPDUTrace.Text + "TIPP_PARAM (" + nNrOfAchse + ")";
                        }
                        catch
                        {
                            hbPDUTrace.Text += "TIPP_PARAM";
                        }
                        break;
                    case 7:
                        hbPDUTrace.Text += "JOG_PARAM";
                        break;
                    case 8:
                        hbPDUTrace.Text += "HANDWHEEL_PARAM";
                        break;
                    case 9:
                        int nIndex;
                        int tipstate;
                        if (_bDeutsch)
                        {
                            tipstate = readNumberOf("aktivieren:", hbPDUTrace.Index, out nIndex);
                        }
                        else
                        {
                            tipstate = readNumberOf("activate:", hbPDUTrace.Index, out nIndex);
                        }

                        // The activate label is only trusted when found before this entry's end;
                        // otherwise just "MANUAL_MODE" is written without a state.
                        if (nIndex < endPos)
                        {
                            if (tipstate == 1)
                            {
                                hbPDUTrace.Text += "MANUAL_MODE - activated";
                            }
                            else
                            {
                                hbPDUTrace.Text += "MANUAL_MODE - deactivated";
                            }
                        }
                        else
                        {
                            hbPDUTrace.Text += "MANUAL_MODE";
                        }
                        break;
                    default:
                        // Unknown codes replace the whole text with the number, dropping any
                        // COM_CNC_ prefix set above.
                        hbPDUTrace.Text = tagInfo.P1.ToString();
                        break;
                }
                _HbPDUTrace.Add(hbPDUTrace);
            }
        }

        /// <summary>
        /// Adds one tree node per collected PDU entry, labelled with the formatted time stamp and
        /// text; Position and EndPosition tie the node to the entry's range in the text.
        /// </summary>
        private void ShowHbPDUList(TreeNodeCollection nodesTV2)
        {
            foreach (var hbPDUTrace in _HbPDUTrace)
            {
                var node = new IndexTreeNode(TimeBase.Singleton.asTimeStamp(hbPDUTrace.Time) + " " + hbPDUTrace.Text, true)
                {
                    Position = hbPDUTrace.Index,
                    EndPosition = hbPDUTrace.EndIndex
                };

                nodesTV2.Add(node);
            }
        }

        /// <summary>
        /// Same as the full overload, with NodeEntry.None as the node's entry type.
        /// </summary>
        private void addAxisList(string description, string description2, string pattern, bool showIndex0,
                                 TreeNodeCollection nodesTV1)
        {
            addAxisList(description, description2, pattern, showIndex0, nodesTV1, IndexTreeNode.NodeEntry.None);
        }

        /// <summary>
        /// Adds one node per match of pattern; the label comes from the translated descriptions and
        /// tag parameters, or from the axis or spindle name when description is empty.
        /// </summary>
        private void addAxisList(string description, string description2, string pattern, bool showIndex0,
                                 TreeNodeCollection nodesTV1, IndexTreeNode.NodeEntry tableEntry)
        {
            var EndPosition = -1;
            var ti = new TagInfo();
            var index = 0;

            while (true)
            {
                IndexTreeNode n;
                var endp = 0;
                var startp = findNextIndexInTagList(pattern, ref EndPosition, ref ti, ref endp);
                if (startp == -1)
                    break;
                if (description.Length > 0)
                {
                    // With one parameter the label is description plus P1; otherwise P2 is added,
                    // e.g. P1 3 and P2 1 give "<description>3 - <description2>1".
                    if (1 == ti.length)
                        n = new IndexTreeNode(GetTranslatedString(description) + ti.P1, true);
                    else
                        n = new IndexTreeNode(GetTranslatedString(description) + ti.P1 + " - " + GetTranslatedString(description2) +
                                              ti.P2, true);
                }
                else
                    n = new IndexTreeNode(AxisOrSpindleName(ti.P1), true);

                // The running counter only grows when showIndex0 is set, so labels read "[0] ...",
                // "[1] ..." in match order.
                if (showIndex0)
                {
                    n.Text = "[" + index + "] " + n.Text;
                    index++;
                }
                n.DependencyType = ResolveNodeType.RNTYPE_AXIS;
                n.Position = startp;
                n.EndPosition = endp;
                // Errors while reading the buffer count are ignored so the node is still added
                // without dependencies.
                try
                {
                    int i;
                    // The search is limited to this node's block; i is relative to startp, so
                    // startp + i gives the absolute position for readNumberOf. Zero free input
                    // buffers marks the node as a dependency for the six wait and transfer states
                    // below.
                    if ((-1 != (i = _sTextEdit.Substring(startp, endp - startp).IndexOf("free input buffers:"))) &&
                        0 == readNumberOf("free input buffers:", startp + i))
                    {
                        n.AddDependencyFor = BFStateFlag.WAIT_FOR_SYNC;
                        n.AddDependencyFor = BFStateFlag.WAIT_FOR_FLUSH_SYNC;
                        n.AddDependencyFor = BFStateFlag.WAIT_FOR_SIGNAL;
                        n.AddDependencyFor = BFStateFlag.TECHNO_PROZ_AKTIV;
                        n.AddDependencyFor = BFStateFlag.WAIT_TECHNO;
                        n.AddDependencyFor = BFStateFlag.TRANSMIT_TO_PLC_NOT_POSSIBLE;
                    }
                }
                catch
                {
                }
                n.EntryType = tableEntry;
                nodesTV1.Add(n);
            }
        }

        /// <summary>
        /// Adds a protocol node, parses its lines into _RTCyclesTrace, then adds a manager node
        /// with one cycle subtree per state tag of the given channel.
        /// </summary>
        private void addRTCycleList(TreeNodeCollection nodeTv, int channel)
        {
            if (nodeTv == null)
                return;

            var firstList = true;

            //AddProtocol
            var protoNode = newTreeNodeForPattern("Protokoll", "BAHNRTCyclesProtocol#B#" + channel + "#");
            // Without a protocol block nothing is added for the channel, not even the manager.
            if (protoNode.Position == -1)
                return;
            nodeTv.Add(protoNode);
            // p holds the absolute text position of the current line and is advanced after each
            // line by its length plus one.
            var p = protoNode.Position;
            var ss = _sTextEdit.Substring(protoNode.Position, protoNode.EndPosition - protoNode.Position);
            try
            {
                var s = ss.Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);
                for (var i = 0; i < s.Count(); i++)
                {
                    var s2 = s[i].Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
                    // Lines with at least three tokens are used: token 0 is the cycle count, token
                    // 1 the name, the rest the text. Example "120 ABC x y" gives count 120, name
                    // "ABC" and text "x y ".
                    if (s2.Count() > 2)
                    {
                        var sText = "";
                        // long.Parse throws on a non-numeric first token; the catch then ends
                        // protocol parsing, keeping entries already added, and the manager part
                        // still runs.
                        var iTact = long.Parse(s2[0]);
                        for (var j = 2; j < s2.Count(); j++)
                        {
                            sText = sText + s2[j] + " ";
                        }
                        var rt = new RTCyclesTrace(s2[1], iTact, p, ref firstList, channel, sText);
                        _RTCyclesTrace.Add(rt);
                    }
                    p += s[i].Length + 1;
                }
            }
            catch
            {
            }

            //AddManager
            var mgrNode = newTreeNodeForPattern("Manager", "BAHNRTCyclesMgr#B#" + channel + "#");
            // Without a manager block only the protocol node stays in the tree.
            if (mgrNode.Position == -1)
                return;
            var subNodes = nodeTv.addTreeNode(mgrNode);
            var EndPosition = -1;
            var ti = new TagInfo();
            var endp = 0;
            // Each state tag becomes a "Zyklus" node named by its P2, holding the state node and
            // the code node found with the same P2.
            while (true)
            {
                var stateNode = new IndexTreeNode("Zustand", true)
                {
                    Position = findNextIndexInTagList("BAHNRTCycleState#B#" + channel + "#", ref EndPosition, ref ti, ref endp),
                    EndPosition = endp
                };
                if (stateNode.Position == -1)
                    break;

                var cycleNode = new IndexTreeNode("Zyklus");
                cycleNode.Text += " " + ti.P2;
                var subsubNodes = subNodes.addTreeNode(cycleNode);
                subsubNodes.Add(stateNode);

                var codeNode = newTreeNodeForPattern("Code", "BAHNRTCycleCode#B#" + channel + "#" + ti.P2);
                subsubNodes.addTreeNode(codeNode);
            }
        }

        //Für ExternalFunctions. Die Listen für die State- Reason Files werden einheitlich bearbeitet. Bei einer Änderung der Ausgabe entsteht ein Fehler.
        private void addEFStateList(string pattern, TreeNodeCollection nodesTV1)
        {
            var EndPosition = -1;
            var ti = new TagInfo();

            while (true)
            {
                IndexTreeNode n;
                var endp = 0;
                var startp = findNextIndexInTagList(pattern, ref EndPosition, ref ti, ref endp);

                // The loop also ends when the block end is -1, since Substring below needs a valid
                // end.
                if (startp == -1 || endp == -1)
                    break;

                var EFText = _sTextEdit.Substring(startp, endp - startp);

                // The node text is the value behind "EFName:" inside the block only.
                n = new IndexTreeNode(readStringOf("EFName:", ref EFText), true);

                n.Position = startp;
                n.EndPosition = endp;

                nodesTV1.Add(n);
            }
        }

        /// <summary>
        /// Reads the first DiagData tag to set the EOT feature flag and the language flag
        /// _bDeutsch.
        /// </summary>
        private void getFeatures()
        {
            var EndPosition = -1;
            var index = 0;
            var ti = new TagInfoString();
            var nIndexDeutsch = -1;
            var nIndexEnglisch = -1;
            
            findNextIndexInTagList("DiagData#", ref EndPosition, ref ti, ref index);

            // EOT is only enabled when P1 is "1" and P2 is "2"; every other combination turns it
            // off.
            if (ti.P1 == "1")
            {
                switch(ti.P2)
                {
                    case "1":
                        _bFeatureEOT = false;
                        break;
                    case "2":
                        _bFeatureEOT = true;
                        break;
                    default:
                        _bFeatureEOT = false;
                        break;
                }
            }
            else
            {
                _bFeatureEOT = false;
            }
           
            // A language code in the tag decides directly; without one the file start is searched
            // for the German or English heading.
            if(ti.Language == "D")
            {
                nIndexDeutsch = 1;
            }
            else if(ti.Language == "E")
            {
                nIndexEnglisch = 1;
            }
            else
            {
                // Limits the search to the first 400 characters, or fewer when the text is
                // shorter, so IndexOf stays within range.
                var searchLength = Math.Min(400, _sTextEdit.Length);
                nIndexDeutsch = _sTextEdit.IndexOf("KONFIGURATIONSDATEN", 0, searchLength);
                nIndexEnglisch = _sTextEdit.IndexOf("CONFIGURATION DATA", 0, searchLength);
            }

            // Only English alone selects English; finding both headings or neither falls back to
            // German.
            if(nIndexDeutsch != -1 && nIndexEnglisch == -1)
            {
                _bDeutsch = true;
            }
            else if(nIndexDeutsch == -1 && nIndexEnglisch != -1)
            {
                _bDeutsch = false;
            }
            else
            {
                _bDeutsch = true;
            }
        }

        #endregion

        /// <summary>
        /// Maps progress of one channel into the 75 to 100 range split across _iKanaele channels,
        /// with integer division. Example with two channels: channel 1 at i 75 gives 75, channel 2
        /// at i 100 gives 75 + 50 / 2 = 100.
        /// </summary>
        private void OnProgressUpdateChannel(int kanalIndex, int i)
        {
            OnProgressUpdate(this, new EventArgInt((75 + ((kanalIndex - 1) * 25 + i - 75) / _iKanaele)));
        }
        #endregion
    }
}
