/*
 * Finds tagged sections in the loaded text and turns the loaded trace data into timestamp trees.
 * Every tag search scans the ordered Capture list _TagList: a pattern is put into "##" form,
 * matched case-insensitively, and the hit's position is recorded in _Err. Position lookups walk
 * the same list to find the tag that brackets a given text offset. AnalyseTimestamps first clears
 * and refills _TimeStampList and then builds one tree branch per axis from it. In the new format
 * it also builds a data-source filter tree. GetTimeStampsUntil and TimeStampContext merge every
 * trace collection in time order and cut a window around one record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;
using Diagdata.Properties;

namespace Diagdata.Model
{
    public partial class FileReader
    {
        /// <summary>
        /// Scans the tags from last to first and returns the text position of the tag that follows
        /// the last matching tag, not of the match itself. A match on the final tag has no
        /// successor, so it is passed over and the backward scan continues. Returns -1 when no
        /// earlier tag matches.
        /// </summary>
        private int findNextIndexInTagListStartingFromEnd(string pattern)
        {
            // The pattern is recorded before the "##" prefix is added, so the searched-tags list
            // holds it as the caller wrote it.
            addPatternToSearchedtags(pattern);
            // The pattern must not be empty, because its first character is read without a check.
            // For example, "XY" becomes "##XY", while a pattern that already starts with '#' is
            // used as given.
            if (pattern[0] != '#')
            {
                pattern = "##" + pattern;
            }
            for (int j = _TagList.Count - 1; j >= 0; j--)
            {
                object o = _TagList[j];
                // Uses an ordinal, case-insensitive substring test. The second condition keeps j +
                // 1 inside the list for the lookup below.
                if (o.ToString().IndexOf(pattern, StringComparison.OrdinalIgnoreCase) != -1 && j < _TagList.Count - 1)
                {
                    Capture capture = (Capture)_TagList[j + 1];
                    // The hit is recorded in _Err, so a later reader of LastSearchedTagIndex sees
                    // the successor tag's position, not the matched tag's position.
                    _Err.LastSearchedTagIndex = capture.Index;
                    return capture.Index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Resetting tagRef to -1 makes the forward search begin at list index 0. Callers can then
        /// pass the same tagRef to findNextIndexInTagList to step through further matches.
        /// </summary>
        private int findFirstIndexInTagList(string pattern, ref int tagRef, ref TagInfo retVal)
        {
            tagRef = -1;
            return findNextIndexInTagList(pattern, ref tagRef, ref retVal);
        }

        /// <summary>
        /// Overload for callers that do not need the raw tag text; it discards that text.
        /// </summary>
        private int findNextIndexInTagList(string pattern, ref int tagRef, ref TagInfo retVal, ref int endIndex)
        {
            string s = "";
            return findNextIndexInTagList(pattern, ref tagRef, ref retVal, ref endIndex, ref s);
        }
        /// <summary>
        /// Forward search that starts just after list index tagRef and stops at the first tag
        /// containing the pattern. On a hit it updates tagRef, the parsed tokens, the raw tag text
        /// and endIndex, and returns the tag's character position in the text. On a miss it sets
        /// endIndex to -1, returns -1 and leaves tagRef, retVal and retTagString unchanged.
        /// </summary>
        private int findNextIndexInTagList(string pattern, ref int tagRef, ref TagInfo retVal, ref int endIndex, ref string retTagString)
        {
            addPatternToSearchedtags(pattern);
            if (pattern[0] != '#')
            {
                pattern = "##" + pattern;
            }
            // Starting at tagRef + 1 means a caller who passes back the returned tagRef gets the
            // next match, never the same one again.
            for (int j = tagRef + 1; j < _TagList.Count; j++)
            {
                if (_TagList[j].ToString().IndexOf(pattern, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    Capture capture = (Capture)_TagList[j];
                    retTagString = capture.ToString();
                    retVal = getTagTokens(retTagString);
                    tagRef = j;
                    // The end of the section comes from nextTagPosition and is stored in _Err
                    // together with the start, so both searched bounds stay available.
                    endIndex = nextTagPosition(j, pattern);
                    _Err.LastSearchedTagIndex = capture.Index;
                    _Err.LastSearchedTagEnd = endIndex;
                    return capture.Index;
                }
            }
            endIndex = -1;
            return -1;
        }

        /// <summary>
        /// Overload that gives the parsed tokens as strings. On a miss, ti keeps its freshly
        /// constructed values and is still converted, so retVal is always overwritten.
        /// </summary>
        private int findNextIndexInTagList(string pattern, ref int tagRef, ref TagInfoString retVal, ref int endIndex)
        {
            TagInfo ti = new TagInfo();
            int ret = findNextIndexInTagList(pattern, ref tagRef, ref ti, ref endIndex);
            retVal = getTagTokensAsString(ti);
            return ret;
        }

        /// <summary>
        /// Overload for callers that only need the start position; the end index is computed but
        /// thrown away.
        /// </summary>
        private int findNextIndexInTagList(string pattern, ref int tagRef, ref TagInfo retVal)
        {
            int ix = 0;
            return findNextIndexInTagList(pattern, ref tagRef, ref retVal, ref ix);
        }

        /// <summary>
        /// Returns the last tag that is not a "#F" tag and starts at or before index, provided a
        /// later non-"#F" tag exists. Example: with such tags at 0, 100 and 250, index 120 gives
        /// the tag at 100, while index 300 gives null because no later tag closes the section. An
        /// index before the first tag also gives null.
        /// </summary>
        public Capture findTagForPosition(int index)
        {
            Capture lastElem = null;
            foreach (Capture tag in _TagList)
            {
                // Tags containing "#F" never bound a section here. This check uses the
                // culture-sensitive IndexOf, unlike the ordinal searches above.
                if (-1 == tag.ToString().IndexOf("#F"))
                {
                    if (tag.Index > index)
                    {
                        if (null == lastElem)
                        {
                            return null;
                        }
                        // If the preceding tag contains "#E#", the position lies after an end
                        // marker and so belongs to no section.
                        if (-1 != lastElem.ToString().IndexOf("#E#"))
                        {
                            return null;
                        }
                        return lastElem;
                    }
                    lastElem = tag;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the element that directly follows lastTag in _TagList, found by reference
        /// comparison. Unlike findTagForPosition, "#F" tags are included here. Returns null when
        /// lastTag is the final element, is not in the list, or is null.
        /// </summary>
        public Capture findNextTag(Capture lastTag)
        {
            bool marker = false;
            foreach (Capture tag in _TagList)
            {
                if (!marker)
                {
                    if (tag == lastTag)
                    {
                        marker = true;
                        continue;
                    }
                }
                else
                { 
                    return tag;
                }
            }
            return null;
        }

        /// <summary>
        /// The start comes from findIndexInTagList, and the end is the start of the tag after the
        /// one that contains that start. If no such tag is found, the end falls back to the text
        /// length. This also covers the case where findTagForPosition yields null, because
        /// findNextTag(null) returns null.
        /// </summary>
        private bool findStartAndEndIndex(string searchString, ref int startIndex, ref int endIndex)
        {
            endIndex = -1;
            startIndex = findIndexInTagList(searchString);
            if (startIndex == -1)
            {
                return false;
            }
            Capture startTag = findTagForPosition(startIndex);
            startTag = findNextTag(startTag);
            if (startTag == null)
            {
                // A missing successor means the section runs to the end of the edited text.
                endIndex = _sTextEdit.Length;
            }
            else
            {
                endIndex = startTag.Index;
            }
            return true;
        }

        /// <summary>
        /// Both bounds come from two independent tag searches. endIndex is the position of the end
        /// tag exactly as found, and false is returned if either tag is absent.
        /// </summary>
        private bool findStartAndEndIndex(string searchStringBegin, string searchStringEnd, ref int startIndex, ref int endIndex)
        {
            endIndex = -1;
            startIndex = findIndexInTagList(searchStringBegin);
            if (startIndex == -1)
            {
                return false;
            }
            endIndex = findIndexInTagList(searchStringEnd);
            if (endIndex == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the section around position by taking the enclosing tag's first three characters
        /// as a key and walking forward to the next tag that contains the key. The tag text must be
        /// at least three characters long for Substring to succeed. Returns false when there is no
        /// enclosing tag or no later matching tag, in which case firstPos and lastPos are left
        /// untouched.
        /// </summary>
        public bool findStartAndEndIndexAtPos(int position, ref int firstPos, ref int lastPos)
        {
            Capture startTag = findTagForPosition(position);
            if (startTag == null)
            {
                return false;
            }
            string matching = startTag.ToString().Substring(0, 3);
            Capture nextTag = findNextTag(startTag);
            if (nextTag == null)
            {
                return false;
            }
            // Tags whose text lacks the key are skipped one at a time through findNextTag, until a
            // matching tag or the end of the list is reached.
            while (-1 == nextTag.ToString().IndexOf(matching))
            {
                nextTag = findNextTag(nextTag);
                if (nextTag == null)
                {
                    return false;
                }
            }
            // The +1 skips the tag text and its line end, so firstPos points at the first character
            // of the line after the tag.
            firstPos = startTag.Index + startTag.ToString().Length + 1;
            // lastPos is the start of the matching tag, so the range ends just before that tag's
            // text.
            lastPos = nextTag.Index;
            return true;
        }

        /// <summary>
        /// Splits the tag on SEP_Tag, dropping empty pieces. An optional leading "F" token is moved
        /// into BT, and the number of tokens left decides which fields are filled. Example: tokens
        /// "F", "N", "B", "12" give ptr 1 and three remaining tokens, so Name is "N", BE is "B", P1
        /// is 12 and length is 1. A non-numeric parameter token makes int.Parse throw
        /// FormatException.
        /// </summary>
        public TagInfo getTagTokens(string tag)
        {
            TagInfo t = default(TagInfo);
            string[] tokens = tag.Split(SEP_Tag, StringSplitOptions.RemoveEmptyEntries);
            // An empty or separator-only tag returns the default value with no fields set.
            if (tokens.Length == 0)
            {
                return t;
            }
            int ptr;
            if (tokens[0] == "F")
            {
                t.BT = "F";
                ptr = 1;
            }
            else
            {
                t.BT = string.Empty;
                ptr = 0;
            }
            // length counts the parameter slots present after Name and BE: 0 for two tokens, up to
            // 3 for five tokens. One remaining token, or more than five, falls to the default
            // case, which clears every field. Language is assigned only in the five-token and
            // default cases.
            switch (tokens.Length - ptr)
            {
                case 2:
                    t.Name = tokens[0 + ptr];
                    t.BE = tokens[1 + ptr];
                    t.P1 = -1;
                    t.P2 = -1;
                    t.P3 = -1;
                    t.length = 0;
                    break;
                case 3:
                    t.Name = tokens[0 + ptr];
                    t.BE = tokens[1 + ptr];
                    t.P1 = int.Parse(tokens[2 + ptr]);
                    t.P2 = -1;
                    t.P3 = -1;
                    t.length = 1;
                    break;
                case 4:
                    t.Name = tokens[0 + ptr];
                    t.BE = tokens[1 + ptr];
                    t.P1 = int.Parse(tokens[2 + ptr]);
                    t.P2 = int.Parse(tokens[3 + ptr]);
                    t.P3 = -1;
                    t.length = 2;
                    break;
                case 5:
                    t.Name = tokens[0 + ptr];
                    t.BE = tokens[1 + ptr];
                    t.P1 = int.Parse(tokens[2 + ptr]);
                    t.P2 = int.Parse(tokens[3 + ptr]);
                    string str3 = tokens[4 + ptr];
                    // In the five-token form, the last token is either a language marker ("D" or
                    // "E") or a third number, never both. So P3 stays -1 whenever Language is set.
                    if (str3 == "D" || str3 == "E")
                    {
                        t.Language = str3;
                        t.P3 = -1;
                    }
                    else
                    {
                        t.Language = string.Empty;
                        t.P3 = int.Parse(tokens[4 + ptr]);
                    }
                    t.length = 3;
                    break;
                default:
                    t.Name = string.Empty;
                    t.BE = string.Empty;
                    t.P1 = -1;
                    t.P2 = -1;
                    t.P3 = -1;
                    t.Language = string.Empty;
                    t.length = 0;
                    break;
            }
            return t;
        }

        /// <summary>
        /// Converts the numeric parameters to text. The -1 "absent" value becomes an empty string,
        /// so the string form never shows -1.
        /// </summary>
        private TagInfoString getTagTokensAsString(TagInfo tagInfo)
        {
            TagInfoString retVal = new TagInfoString
            {
                Name = tagInfo.Name,
                BT = tagInfo.BT,
                BE = tagInfo.BE,
                Language = tagInfo.Language,
                P1 = "",
                P2 = "",
                P3 = "",
            };
            if (tagInfo.P1 != -1)
            {
                retVal.P1 = tagInfo.P1.ToString();
            }
            if (tagInfo.P2 != -1)
            {
                retVal.P2 = tagInfo.P2.ToString();
            }
            if (tagInfo.P3 != -1)
            {
                retVal.P3 = tagInfo.P3.ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Returns "--" when the position has no enclosing tag, for example before the first tag or
        /// after an "#E#" tag.
        /// </summary>
        private string GetTagName(int pos)
        {
            Capture ti = findTagForPosition(pos);
            if (ti != null)
            {
                return getTagTokens(ti.ToString()).Name;
            }
            return "--";
        }

        /// <summary>
        /// Registers one filter node per trace type, each with its display caption, a flag and a
        /// colour. AllTimeStamps later looks these nodes up by type. BlockCountTrace and
        /// SpindleBufferInfo are registered here but not added to the tree there.
        /// </summary>
        private void initTimeStampTreeNodeFilter()
        {
            _TreeNodeFilter.Add(typeof(BFErrorAttribute), new FilterTreeNode("Fehler", typeof(BFErrorAttribute), true, Color.Red));
            _TreeNodeFilter.Add(typeof(AXV_PDU_Trace), new FilterTreeNode("AXV Trace", typeof(AXV_PDU_Trace), false, Color.Black));
            _TreeNodeFilter.Add(typeof(BFHistory), new FilterTreeNode("BF Log", typeof(BFHistory), true, Color.Green));
            _TreeNodeFilter.Add(typeof(BahnTrace), new FilterTreeNode("Bahnzustand", typeof(BahnTrace), true, Color.Black));
            _TreeNodeFilter.Add(typeof(RTCyclesTrace), new FilterTreeNode("RT Zyklen", typeof(RTCyclesTrace), false, Color.Black));
            _TreeNodeFilter.Add(typeof(MCMHistory), new FilterTreeNode("MCM Trace", typeof(MCMHistory), true, Color.Green));
            _TreeNodeFilter.Add(typeof(Hb_PDU_Trace), new FilterTreeNode("Handbetrieb Trace", typeof(Hb_PDU_Trace), true, Color.Black));
            _TreeNodeFilter.Add(typeof(PLCopenP1Attribute), new FilterTreeNode("PLCopen Part1", typeof(PLCopenP1Attribute), true, Color.Navy));
            _TreeNodeFilter.Add(typeof(PLCopenP4Attribute), new FilterTreeNode("PLCopen Part4", typeof(PLCopenP4Attribute), true, Color.Navy));
            _TreeNodeFilter.Add(typeof(AxisLinkInfo), new FilterTreeNode("Achslink Information", typeof(AxisLinkInfo), true, Color.DeepPink));
            _TreeNodeFilter.Add(typeof(LRTimeStamp), new FilterTreeNode("LR Zeitstempel", typeof(LRTimeStamp), true, Color.DeepPink));
            _TreeNodeFilter.Add(typeof(TasksTimeStamp), new FilterTreeNode("Scheduler Zeitstempel", typeof(TasksTimeStamp), true, Color.Blue));
            _TreeNodeFilter.Add(typeof(PLCopenSpindelTrace), new FilterTreeNode("PLCopen Part1 Spindel Trace", typeof(PLCopenSpindelTrace), false, Color.Brown));
            _TreeNodeFilter.Add(typeof(IPOChannelFunctionBlock), new FilterTreeNode("Funktionssaetze Kanal", typeof(IPOChannelFunctionBlock), false, Color.Brown));
            _TreeNodeFilter.Add(typeof(IPOChannelEndFunctionBlock), new FilterTreeNode("Funktionssatzende Kanal", typeof(IPOChannelEndFunctionBlock), false, Color.Black));
            _TreeNodeFilter.Add(typeof(IPOSpindleFunctionBlock), new FilterTreeNode("Funktionssaetze Spindel", typeof(IPOSpindleFunctionBlock), false, Color.BlueViolet));
            _TreeNodeFilter.Add(typeof(IPOSpindleEndFunctionBlock), new FilterTreeNode("Funktionssatzende Spindel", typeof(IPOSpindleEndFunctionBlock), false, Color.Black));
            _TreeNodeFilter.Add(typeof(MHFunctionTrace), new FilterTreeNode("M/H-Funktion Rückmeldung", typeof(MHFunctionTrace), false, Color.Black));
            _TreeNodeFilter.Add(typeof(BlockCountTrace), new FilterTreeNode("DecoderTrace", typeof(BlockCountTrace), false, Color.Black));
            _TreeNodeFilter.Add(typeof(SpindleBufferInfo), new FilterTreeNode("Spindelbuffer", typeof(SpindleBufferInfo), false, Color.BlueViolet));
            _TreeNodeFilter.Add(typeof(MSG_Trace), new FilterTreeNode("Message", typeof(MSG_Trace), true, Color.Black));
        }

        /// <summary>
        /// Rebuilds the timestamp data and the tree from scratch. _TimeStampList is replaced before
        /// the NoData check, so it is left empty even when the method returns early. The list is
        /// filled and then sorted with the elements' own comparison. After the state lists are
        /// filled, LR stamps are grouped per axis under the first root node.
        /// </summary>
        public void AnalyseTimestamps(TreeNodeCollection treeNodes, ref Settings settings)
        {
            _TimeStampList = new ArrayList();
            if (NoData(treeNodes))
            {
                return;
            }
            add_LR_TimeStampsToTimeStampList();
            _TimeStampList.Sort();
            // Only a list of ten or more entries gets its earliest entry flagged as the first
            // timestamp. A shorter list leaves every flag as it is.
            if (_TimeStampList.Count > 9)
            {
                (_TimeStampList[0] as TimeAndIndex).FirstTimeStamp = true;
            }
            FillStateList("system_error_id:", LRTimeStamp.TimeStampEnum.LR_system_err_id);
            FillStateList(" lr_fehler:", LRTimeStamp.TimeStampEnum.LR_fehler);
            FillStateList("fehler_spez:", LRTimeStamp.TimeStampEnum.LR_fehler_spez);
            FillStateList("fehler_spez2:", LRTimeStamp.TimeStampEnum.LR_fehler_spez2);
            FillStateList("fehler_spez3:", LRTimeStamp.TimeStampEnum.LR_fehler_spez3);
            // The first root node is created as "LR" on the first run. On later runs it is reused
            // and its children are cleared, so axis branches are not duplicated.
            TreeNodeCollection Nodes;
            if (treeNodes.Count == 0)
            {
                Nodes = treeNodes.addTreeNode("LR");
            }
            else
            {
                Nodes = treeNodes[0].Nodes;
                Nodes.Clear();
            }
            ArrayList LR_TimeStamps = new ArrayList();
            for (int i = 0; i < _TimeStampList.Count; i++)
            {
                if (_TimeStampList[i] is LRTimeStamp)
                {
                    LR_TimeStamps.Add(_TimeStampList[i]);
                }
            }
            // Groups LR stamps by axis number in ascending order, so each axis becomes one branch
            // sorted by its key.
            var LR_GroupedAxes = from LR_trace in LR_TimeStamps.Cast<LRTimeStamp>()
                                 group LR_trace
                                 by LR_trace.mAxis into LR_GrouppedTraces
                                 orderby LR_GrouppedTraces.Key
                                 select LR_GrouppedTraces;

            // Because this is a deferred query, _AXVPDUTrace is regrouped on every pass of the
            // axis loop below. Only the group whose key equals the LR axis key is used.
            var AXV_GroupedAxes = from trace in _AXVPDUTrace
                                  group trace
                                  by trace.mLogAxisNo into LR_GrouppedTraces
                                  orderby LR_GrouppedTraces.Key
                                  select LR_GrouppedTraces;
            foreach (var LR_trace in LR_GroupedAxes)
            {
                TreeNodeCollection axisTree = Nodes.addTreeNode(AxisOrSpindleName(LR_trace.Key));
                // Each branch starts from that axis's LR stamps. AXV records that report
                // usedForLREvents are then appended, so both kinds can be shown in one time order.
                List<TimeAndIndex> timeListCopy = new List<TimeAndIndex>();
                foreach (var trace in LR_trace)
                {
                    timeListCopy.Add(trace);
                }

                foreach (var axv_trace in AXV_GroupedAxes)
                {
                    if (axv_trace.Key == LR_trace.Key)
                    {
                        foreach (var trace in axv_trace)
                        {
                            if (trace.usedForLREvents())
                            { timeListCopy.Add(trace); }
                        }
                    }
                }

                // Grouping by Time and ordering by key interleaves the two kinds chronologically.
                // Within one timestamp, the grouping keeps insertion order, so LR stamps come
                // before AXV records.
                var LR_TimestampsToSort = from trace in timeListCopy
                                          group trace by trace.Time into GrouppedTraces
                                          orderby GrouppedTraces.Key
                                          select GrouppedTraces;
                foreach (var tempTimestamp in LR_TimestampsToSort)
                {
                    foreach (TimeAndIndex trace in tempTimestamp)
                    {
                        IndexTreeNode nodeToAdd;
                        AXV_PDU_Trace axv_trace = trace as AXV_PDU_Trace;
                        // AXV records are shown in blue using their LR-style text, and the node's
                        // Position links it back to the record's text location.
                        if (axv_trace != null)
                        {
                            nodeToAdd = new IndexTreeNode(axv_trace.asLRTimestamp(), true);
                            nodeToAdd.Position = axv_trace.Index;
                            nodeToAdd.ForeColor = Color.Blue;
                            axisTree.Add(nodeToAdd);
                        }
                        else
                        {
                            LRTimeStamp stamp = trace as LRTimeStamp;
                            if (stamp != null)
                            {
                                nodeToAdd = new IndexTreeNode(stamp.ToString, true);
                                nodeToAdd.Position = stamp.Index;
                                // Colours mark error states. LR_error is always red. The system
                                // error id is red unless it is "0", and the four fehler kinds are
                                // red unless they are "0x0". Reset end is dark magenta, refpos is
                                // green, and every other type keeps the default colour.
                                switch (stamp.mType)
                                {
                                    case LRTimeStamp.TimeStampEnum.LR_error:
                                        nodeToAdd.ForeColor = Color.Red;
                                        break;
                                    case LRTimeStamp.TimeStampEnum.LR_system_err_id:
                                        if (stamp.mString != "0")
                                        {
                                            nodeToAdd.ForeColor = Color.Red;

                                        }
                                        break;

                                    case LRTimeStamp.TimeStampEnum.LR_fehler:
                                    case LRTimeStamp.TimeStampEnum.LR_fehler_spez:
                                    case LRTimeStamp.TimeStampEnum.LR_fehler_spez2:
                                    case LRTimeStamp.TimeStampEnum.LR_fehler_spez3:
                                        if (stamp.mString != "0x0")
                                        {
                                            nodeToAdd.ForeColor = Color.Red;
                                        }
                                        break;
                                    case LRTimeStamp.TimeStampEnum.LR_reset_end_time:
                                        nodeToAdd.ForeColor = Color.DarkMagenta;
                                        break;
                                    case LRTimeStamp.TimeStampEnum.LR_refpos_time:
                                        nodeToAdd.ForeColor = Color.Green;
                                        break;
                                    case LRTimeStamp.TimeStampEnum.LR_dist_ctrl:
                                    case LRTimeStamp.TimeStampEnum.LR_gear_change_time:
                                    case LRTimeStamp.TimeStampEnum.LR_unhome_time:
                                        // don't change anything
                                        break;

                                }

                                axisTree.Add(nodeToAdd);
                            }
                        }
                    }
                }
            }
            // Only the new format gets a second root of real-time events. It is created when just
            // the LR root exists; otherwise the existing second root is reused.
            if (_newFormat)
            {
                if (treeNodes.Count == 1)
                {
                    IndexTreeNode Node = new IndexTreeNode(GetTranslatedString("Echtzeitereignisse"));
                    Node.EntryType = IndexTreeNode.NodeEntry.TimeEventNode;
                    Nodes = treeNodes.addTreeNode(Node);
                }
                else
                {
                    Nodes = treeNodes[1].Nodes;
                }
                AllTimeStamps(Nodes, ref settings);
            }
        }

        /// <summary>
        /// Pulls every LR timestamp field into _TimeStampList. The call order matters little,
        /// because AnalyseTimestamps sorts the list afterwards.
        /// </summary>
        private void add_LR_TimeStampsToTimeStampList()
        {
            FillTimeList("axis_coupling_activation", LRTimeStamp.TimeStampEnum.LR_axis_coupling_activation);
            FillTimeList("profidrive_abs_pos_read_time", LRTimeStamp.TimeStampEnum.LR_profidrive_abs_pos_read_time);
            FillTimeList("mds_update_time", LRTimeStamp.TimeStampEnum.LR_mds_update_time);
            FillTimeList("async_para_read_time_stamp", LRTimeStamp.TimeStampEnum.LR_async_para_read_time_stamp);
            FillTimeList("cmd_pos_req_time", LRTimeStamp.TimeStampEnum.LR_cmd_pos_req_time);
            FillTimeList("set_refpos_time", LRTimeStamp.TimeStampEnum.LR_refpos_time);
            FillTimeList("reset_end_time", LRTimeStamp.TimeStampEnum.LR_reset_end_time);
            FillTimeList("kw_update_time", LRTimeStamp.TimeStampEnum.LR_kw_update_time);
            FillTimeList("temp_comp_param_update_time", LRTimeStamp.TimeStampEnum.LR_temp_comp_param_update_time);
            FillTimeList("nfb_start_time", LRTimeStamp.TimeStampEnum.LR_nfb_start_time);
            FillTimeList("nfb_end_time", LRTimeStamp.TimeStampEnum.LR_nfb_end_time);
            FillTimeList("gear_change_time", LRTimeStamp.TimeStampEnum.LR_gear_change_time);
            FillTimeList("unhome_time", LRTimeStamp.TimeStampEnum.LR_unhome_time);
            FillTimeList("axis_check_ready_time", LRTimeStamp.TimeStampEnum.LR_axis_check_ready_time);
            FillTimeList("write_refpos_start_timestamp", LRTimeStamp.TimeStampEnum.LR_write_refpos_start_timestamp);
            FillTimeList("write_refpos_end_timestamp", LRTimeStamp.TimeStampEnum.LR_write_refpos_end_timestamp);
            // Eight suspend slots, indexed 0 to 7, are read. Each slot's index is passed along
            // with the timestamp.
            for (int i = 0; i < 8; i++)
            {
                FillTimeList("suspend_axis_data[" + i.ToString() + "].time", LRTimeStamp.TimeStampEnum.LR_suspend_axis_data, i);
            }
            // The eight cmd_pos_req slots, indexed 0 to 7, are read through their own filler
            // rather than FillTimeList.
            for (int j = 0; j < 8; j++)
            {
                FillTimeList_cmd_pos("cmd_pos_req[" + j.ToString() + "].time", j);
            }
            FillTimeList_last_logged_data("last_logged_data", LRTimeStamp.TimeStampEnum.LR_last_logged_data);
            // Both "last_logged_data_error" and "last_logged_data_err" map to the same enum value,
            // so either field name yields an error entry.
            FillTimeList_last_logged_data("last_logged_data_error", LRTimeStamp.TimeStampEnum.LR_last_logged_data_err);
            FillTimeList_last_logged_data("last_logged_data_err", LRTimeStamp.TimeStampEnum.LR_last_logged_data_err);
            FillTimeList_DriveControlWord("control", LRTimeStamp.TimeStampEnum.LR_drive_control_word);
            FillTimeList_DriveControlWord("status", LRTimeStamp.TimeStampEnum.LR_drive_status_word);
            FillTimeList_bus_data_event();
            FillTimeList_axisErrors();
            FillTimeList_GEO_SDA_MaxTime("    Maximal:", TasksTimeStamp.TimeStampEnum.TASK_Maximal_time);
            AnalyseDistanceControl();
        }

        /// <summary>
        /// On the first call, builds the "Datenquellen" node with one filter child per source type.
        /// RT cycles, manual mode, PLCopen Part1 and Part4 are added only when their data is
        /// non-empty. On later calls, only the first node is kept and the rest are cleared before
        /// filtering again. Both paths read TreeView.Font, so the collection must already belong to
        /// a TreeView control.
        /// </summary>
        private void AllTimeStamps(TreeNodeCollection nodecollTV_2, ref Settings settings)
        {
            TreeNodeCollection nodecoll;
            IndexTreeNode node;
            int addedIndex;
            if (nodecollTV_2.Count == 0)
            {
                node = new IndexTreeNode(GetTranslatedString("Datenquellen"));
                node.EntryType = IndexTreeNode.NodeEntry.TimeEventNode;
                addedIndex = nodecollTV_2.Add(node);
                nodecoll = nodecollTV_2[addedIndex].Nodes;
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(BFErrorAttribute)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(AXV_PDU_Trace)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(BFHistory)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(BahnTrace)]);
                if (_RTCyclesTrace.Count > 0)
                {
                    nodecoll.addTreeNode(_TreeNodeFilter[typeof(RTCyclesTrace)]);
                }
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(MCMHistory)]);
                if (_HbPDUTrace.Count > 0)
                {
                    nodecoll.addTreeNode(_TreeNodeFilter[typeof(Hb_PDU_Trace)]);
                }
                if (_PLCopenPart1SortedJobLists.Keys.Count > 0)
                {
                    nodecoll.addTreeNode(_TreeNodeFilter[typeof(PLCopenP1Attribute)]);
                }
                if (_PLCopenPart4SortedJobLists.Keys.Count > 0)
                {
                    nodecoll.addTreeNode(_TreeNodeFilter[typeof(PLCopenP4Attribute)]);
                }
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(AxisLinkInfo)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(LRTimeStamp)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(TasksTimeStamp)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(PLCopenSpindelTrace)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(IPOChannelFunctionBlock)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(IPOChannelEndFunctionBlock)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(IPOSpindleFunctionBlock)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(IPOSpindleEndFunctionBlock)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(MHFunctionTrace)]);
                nodecoll.addTreeNode(_TreeNodeFilter[typeof(MSG_Trace)]);
                nodecollTV_2[addedIndex].ExpandAll();
                // FilterAllTimeStamps receives the whole collection, which now starts with the
                // data-source node. The returned early exit keeps the rebuild branch below from
                // running as well.
                FilterAllTimeStamps(nodecollTV_2, nodecoll[0].TreeView.Font, ref settings);
                return;
            }
            // The first node holds the data-source filters. It is detached and re-added so that
            // the user's filter choices survive while the event nodes are cleared.
            TreeNode excludeNode = nodecollTV_2[0];
            nodecollTV_2.Clear();
            nodecollTV_2.Add(excludeNode);
            FilterAllTimeStamps(nodecollTV_2, excludeNode.TreeView.Font, ref settings);
        }

        /// <summary>
        /// Merges records from every trace source and flattens them in ascending time order. It
        /// then returns everything up to and including context plus elemLater further records.
        /// Example: if context is the sixth record (index 5) and elemLater is 2, indices 0 to 7 are
        /// returned. If context is never found, every record is returned.
        /// </summary>
        private ArrayList GetTimeStampsUntil(TimeAndIndex context, int elemLater)
        {
            List<TimeAndIndex> helpList = new List<TimeAndIndex>();
            foreach (long key2 in _BlockCountTraceList.Keys)
            {
                foreach (BlockCountTrace tempTrace2 in _BlockCountTraceList[key2])
                {
                    // Only decoder records whose text contains "Decoder abort start" are taken
                    // from the block-count traces.
                    if (tempTrace2.mType == BlockCountTrace.BlockCountEnum.DEC && -1 != tempTrace2.DefaultText.IndexOf("Decoder abort start"))
                    {
                        helpList.Add(tempTrace2);
                    }
                }
            }
            foreach (MCMHistory tempTrace3 in _MCMTrace)
            {
                helpList.Add(tempTrace3);
            }
            foreach (AXV_PDU_Trace tempTrace4 in _AXVPDUTrace)
            {
                // AXV records with empty mMdData are left out of the context list.
                if (tempTrace4.mMdData != "")
                {
                    helpList.Add(tempTrace4);
                }
            }
            foreach (Hb_PDU_Trace tempTrace5 in _HbPDUTrace)
            {
                helpList.Add(tempTrace5);
            }
            foreach (long errKey in _ErrorTimestampLists.Keys)
            {
                foreach (BFErrorAttribute tempTrace6 in _ErrorTimestampLists[errKey])
                {
                    helpList.Add(tempTrace6);
                }
            }
            foreach (int PLCopenP1key in _PLCopenPart1SortedJobLists.Keys)
            {
                foreach (PLCopenP1Attribute tempTrace7 in _PLCopenPart1SortedJobLists[PLCopenP1key])
                {
                    helpList.Add(tempTrace7);
                }
            }
            foreach (PLCopenSpindelTrace tempTrace8 in _PLCopenSpindleCmdTrace)
            {
                helpList.Add(tempTrace8);
            }
            foreach (int PLCopenP4key in _PLCopenPart4SortedJobLists.Keys)
            {
                foreach (PLCopenP4Attribute tempTrace9 in _PLCopenPart4SortedJobLists[PLCopenP4key])
                {
                    helpList.Add(tempTrace9);
                }
            }
            foreach (IPOChannelFunctionBlock tempTrace10 in _IPOBahnFktBlockTrace)
            {
                helpList.Add(tempTrace10);
            }
            foreach (IPOSpindleFunctionBlock tempTrace11 in _IPOSpindelFktBlockTrace)
            {
                helpList.Add(tempTrace11);
            }
            foreach (SpindleBufferInfo tempTrace12 in _IPOSpindleBufferList)
            {
                helpList.Add(tempTrace12);
            }
            // _TimeStampList is scanned twice, taking the entries that TimestampToTimeList accepts
            // first for the LR type and then for the tasks type.
            foreach (EventTimeStamp tempTrace13 in _TimeStampList)
            {
                if (tempTrace13.TimestampToTimeList(typeof(LRTimeStamp)))
                {
                    helpList.Add(tempTrace13);
                }
            }
            foreach (EventTimeStamp tempTrace14 in _TimeStampList)
            {
                if (tempTrace14.TimestampToTimeList(typeof(TasksTimeStamp)))
                {
                    helpList.Add(tempTrace14);
                }
            }
            // Axis link records come from each axis's linkedTo list rather than from a separate
            // trace list.
            foreach (int key5 in _iAchsNrArray.Keys)
            {
                AxisAttributes temp = _iAchsNrArray[key5];
                foreach (AxisLinkInfo t in temp.linkedTo)
                {
                    helpList.Add(t);
                }
            }
            foreach (MHFunctionTrace tempTrace15 in _MHFunctionTrace)
            {
                helpList.Add(tempTrace15);
            }
            foreach (BahnTrace tempTrace16 in _BahnTrace)
            {
                helpList.Add(tempTrace16);
            }
            foreach (RTCyclesTrace tempTrace17 in _RTCyclesTrace)
            {
                helpList.Add(tempTrace17);
            }
            foreach (BFHistory tempTrace18 in _BFHistoryTrace)
            {
                helpList.Add(tempTrace18);
            }
            foreach (MSG_Trace tempTrace19 in _MsgTrace)
            {
                helpList.Add(tempTrace19);
            }
            var GroupedTraces = from trace in helpList
                                group trace
                                by trace.Time into GrouppedTraces
                                orderby GrouppedTraces.Key
                                select GrouppedTraces;

            ArrayList retVal = new ArrayList();
            bool found = false;
            foreach (var group in GroupedTraces)
            {
                foreach (TimeAndIndex record in group)
                {
                    retVal.Add(record);
                    // Comparison is by reference, so context must be the very record instance held
                    // in one of the source collections.
                    if (record == context)
                    {
                        found = true;
                    }
                    if (found)
                    {
                        // After context is reached, each record counts down elemLater, and the
                        // record that finds it at zero ends the list.
                        if (elemLater > 0)
                        {
                            --elemLater;
                        }
                        else
                        {
                            return retVal;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns fromMinus records before context, context itself, and up to ToPlus records after
        /// it. Continuing the example above (eight records, ToPlus 2, fromMinus 3), the start is 8
        /// - 2 - 3 - 1 = 2, giving indices 2 to 7.
        /// </summary>
        private ArrayList TimeStampContext(TimeAndIndex context, int fromMinus, int ToPlus)
        {
            ArrayList rawTimes = GetTimeStampsUntil(context, ToPlus);
            ArrayList retVal = new ArrayList();
            // The start is measured back from the end of the list. If fewer than ToPlus records
            // follow context, the window shifts earlier rather than shrinking. Example: with
            // context as the last of eight records and ToPlus 2, indices 2 to 7 are returned,
            // which is five records before context and none after.
            for (int i = Math.Max(rawTimes.Count - ToPlus - fromMinus - 1, 0); i < rawTimes.Count; i++)
            {
                retVal.Add(rawTimes[i]);
            }
            return retVal;
        }
    }
}
