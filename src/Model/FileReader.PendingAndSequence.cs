/*
 * Builds diagnostic tree views from the loaded diagnostic text held in _sTextEdit. AnalysePending
 * cuts each channel's BFStatus section into prefixed lines and turns each '/'-separated status
 * token into a node, and STATE or STOP tokens record unresolved problem flags on that node.
 * ResolvePending walks a tree of such nodes and, for every recorded flag, copies matching solver
 * nodes from a second tree view under the problem node. AnalyseSequence fills _BlockNestingList
 * and the time-sorted _BlockCountTraceList with decoder, IPO path and spindle entries, numbers
 * their programs, and then renders them per channel. The mUsed flag on each entry makes the
 * rendering methods consume each entry once, so they must run in the order ShowAnalyseSequence
 * calls them.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Collections;
using System.Xml.Serialization;
using System.Text;
using System.Drawing;
using System.Text.RegularExpressions;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;

namespace Diagdata.Model
{
    public partial class FileReader
    {
        /// <summary>
        /// Maps BF state flags to the Filter rule that ResolvePending hands to
        /// GetProblemsolverNodes. Flags not listed here get Filter.NONE from getFilterRule. Calling
        /// this again replaces the whole dictionary.
        /// </summary>
        private void initBFStatusSolverFilterRules()
        {
            _SolverFilterRules = new Dictionary<BFStateFlag, Filter>()
            {
                { BFStateFlag.WARTE_AUF_ACHSE_DEC,      Filter.TYPE_AND_ID_EQU_ONLY_LAST },
                { BFStateFlag.WARTE_AUF_ACHSE_IPO,      Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.WARTE_AUF_ACHSE_BAVO,     Filter.TYPE_AND_ID_EQU_ONLY_LAST },
                { BFStateFlag.WARTE_AUF_ACHSE_SPDL,     Filter.TYPE_AND_ID_EQU_ONLY_LAST },
                { BFStateFlag.CHANNEL_BF_ERROR,     Filter.TYPE_AND_ID_EQU_ONLY_LAST },
                { BFStateFlag.WAIT_ERR_CONTINUE,    Filter.TYPE_AND_ID_EQU_ONLY_LAST },
                { BFStateFlag.WAIT_SUSPEND_AXIS_OUTPUT,    Filter.ID_EQU_ONLY_LAST },
                { BFStateFlag.WAIT_FOR_SOLLW,       Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.WAIT_FOR_FLUSH_SYNC,  Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.WAIT_FOR_SYNC,        Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.WAIT_FOR_SIGNAL,      Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.BIT_MCM_AUTOMATIC,        Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.BIT_MCM_MDI,              Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.BIT_MCM_MANUAL,           Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.BIT_MCM_REFERENCE,        Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.BIT_MCM_BATCH,            Filter.TYPE_AND_ID_EQU },
                { BFStateFlag.BIT_MCM_INACTIVE,        Filter.TYPE_AND_ID_EQU_ONLY_LAST }

            };
        }

        /// <summary>
        /// Fills a lookup from status string to status entry. The key is the German string when
        /// _bDeutsch is set and the English one otherwise, so that keys match the language of the
        /// diagnostic text. A dictionary that already has entries is left as it is, so repeated
        /// AnalysePending calls reuse the first fill and its language. Dictionary.Add throws on a
        /// duplicate key, so the strings of each array must be distinct in the chosen language.
        /// </summary>
        private void InitializeStatusDict(ref Dictionary<string, BFStatus> dict, ref BFStatus[] bfStatus)
        {
            if (dict.Count() == 0)
            {
                if (_bDeutsch)
                {
                    for (int i = 0; i < bfStatus.Count(); i++)
                    {
                        dict.Add(bfStatus[i].bfStatusStringD, bfStatus[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < bfStatus.Count(); i++)
                    {
                        dict.Add(bfStatus[i].bfStatusStringE, bfStatus[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the next line starting with BFstring at or after indexOffset. It splits the rest
        /// of that line at '/' and adds a child under treeNode for every token found in
        /// BFstatusDict. It returns true if any token is a STATE or STOP entry. On success,
        /// indexOffset moves to that line's newline, so a later call sharing the same ref variable
        /// searches only the text after it. If BFstring is absent, it returns false and leaves
        /// indexOffset unchanged. Any exception ends decoding, and the warning flag gathered so far
        /// is returned.
        /// </summary>
        private bool DecodeBFWaitStatus(string TextField, string BFstring, int textBaseOffset,
            IndexTreeNode treeNode, Dictionary<string, BFStatus> BFstatusDict, ref int indexOffset, 
            ResolveNodeType nodeType, int nodId)
        {
            int sublen, nIndex, tBOffset;
            string[] substrings;
            IndexTreeNode newNode;
            bool bDisplayWarning = false;

            try
            {
                tBOffset = TextField.IndexOf(BFstring, indexOffset);
                if (tBOffset == -1) { return false; }
                // Only the first successful call for a group node sets its position. A group fed
                // by several prefixes, such as BF_DEC: followed by BF_DEC_ADD_1:, therefore points
                // at the first line found. Adding textBaseOffset turns the offset inside TextField
                // into an offset in the whole text.
                if (treeNode.Position == -1) 
                {
                    treeNode.Position = textBaseOffset + tBOffset;
                    treeNode.SearchString = BFstring;
                }
                // Worked example: the prefix at 100 and the newline at 160 give sublen 160-100-29
                // = 31, and the tokens are read from offset 129. If no newline follows, IndexOf
                // gives -1, sublen turns negative, Substring throws, and the catch below ends the
                // call.
                indexOffset = TextField.IndexOf("\n", tBOffset);
                sublen = indexOffset - tBOffset - 29;
                // remove prefix "BF_CHANNEL:                " which is always 29 chars long
                string subTField = TextField.Substring(tBOffset + 29, sublen);
                
                // RemoveEmptyEntries drops the empty pieces that a doubled slash or a slash at
                // either end would produce.
                substrings =  subTField.Split(new Char [] {'/'} , StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < substrings.Count(); i++)
                {
                    // WAIT ... is splitted by "/" in the middle
                    if (_bDeutsch && (i < substrings.Count() - 1))
                    {
                        // In German text, a token followed by a lone "WAIT" token is rejoined as
                        // "token/WAIT". The WAIT slot is set to a blank, which matches no key and
                        // is skipped on the next pass. The i < Count-1 test keeps i+1 in range.
                        if (substrings[i+1] == "WAIT")
                        {
                            substrings[i] += "/WAIT";
                            substrings[i + 1] = " ";
                        }
                    }

                    // A token that differs from a key in any character, such as an extra space,
                    // produces no node.
                    if(BFstatusDict.ContainsKey(substrings[i]))
                    {
                        // The node text follows the current UI culture, while the lookup key
                        // followed _bDeutsch. Both strings come from the same status entry.
                        if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de") 
                        {
                            newNode = new IndexTreeNode(BFstatusDict[substrings[i]].bfStatusStringD);
                        }
                        else
                        {
                            newNode = new IndexTreeNode(BFstatusDict[substrings[i]].bfStatusStringE);
                        }

                        // The search starts at the line's prefix, so the position is the first
                        // occurrence of the token text on or after that line. For a merged token,
                        // the search text includes the "/WAIT" part, which matches the original
                        // slash-separated text.
                        nIndex = TextField.IndexOf(substrings[i], tBOffset);
                        newNode.Position = nIndex + textBaseOffset;
                        newNode.SearchString = substrings[i];
                        // Dependency type and id record which channel, axis or other unit the node
                        // belongs to. ResolvePending passes them to GetProblemsolverNodes.
                        newNode.DependencyType = nodeType;
                        newNode.DependencyId = nodId;

                        // STATE entries record their own flag plus BIT_MCM_INACTIVE as unresolved
                        // problems and are shown green. STOP entries record only their own flag
                        // and are shown red. Both make the method return true. Any other entry
                        // becomes a green node with no problem recorded.
                        switch(BFstatusDict[substrings[i]].bfWait)
                        {
                            case Flg.STATE:
                                newNode.AddUnsolvedProblem = BFstatusDict[substrings[i]].bfFlag;
                                newNode.AddUnsolvedProblem = BFStateFlag.BIT_MCM_INACTIVE;
                                newNode.ForeColor = System.Drawing.Color.Green;
                                bDisplayWarning = true;
                                break;
                            case Flg.STOP:
                                newNode.AddUnsolvedProblem = BFstatusDict[substrings[i]].bfFlag;
                                newNode.ForeColor = System.Drawing.Color.Red;
                                bDisplayWarning = true;
                                break;
                            default:
                                newNode.ForeColor = System.Drawing.Color.Green;
                                break;
                        }
                        newNode.AddDependencyListFor(BFstatusDict[substrings[i]].bfHasDependencyFor);
                        treeNode.Nodes.Add(newNode);
                    }
                }
            }
            catch  { }

            return bDisplayWarning;
        }

        /// <summary>
        /// Adds a startup-error node first, then one node per configured channel, with group
        /// children decoded from that channel's BFStatus section. Nothing is added when NoData
        /// reports no data.
        /// </summary>
        public void AnalysePending(TreeNodeCollection treeNodes)
        {
            IndexTreeNode subtNode, mainSubtNode;
            bool bDisplayWarning;
            int textOffset, indexRef, achsenNr;

            if (NoData(treeNodes))
            {
                return;
            }

            mainSubtNode = new IndexTreeNode(GetTranslatedString("Hochlauffehler"));
            TreeNodeCollection subNode = treeNodes.addTreeNode(mainSubtNode);
            // The startup node is expanded only if ShowErrorInfoOfStartup added entries under it.
            ShowErrorInfoOfStartup(subNode);

            if (subNode.Count > 0)
            {
                mainSubtNode.ExpandAll();
            }

            textOffset = 0;
            // These calls fill the lookup dictionaries on the first run only; later runs find them
            // filled and skip the work.
            InitializeStatusDict(ref _DecoderStatusDict, ref _DecoderStatus);
            InitializeStatusDict(ref _BahnStatusDict, ref _BahnStatus);
            InitializeStatusDict(ref _BAVOStatusDict, ref _BAVOStatus);
            InitializeStatusDict(ref _WRKStatusDict, ref _WRKStatus);
            InitializeStatusDict(ref _KOMMUStatusDict, ref _KOMMUStatus);
            InitializeStatusDict(ref _ChannelStatusDict, ref _ChannelStatus);
            InitializeStatusDict(ref _SpindelStatusDict, ref _SpindelStatus);

            // The loop index runs from 1 to _iKanaele and goes through mChannelIndexTable. The
            // resulting channel number, used in tag names and labels, can differ from the index.
            for (achsenNr = 1; achsenNr <= _iKanaele; achsenNr++)
            {
                int kanalnr = mChannelIndexTable[achsenNr];
                mainSubtNode = new IndexTreeNode(GetTranslatedString("Kanal") + kanalnr);
                // Set when the channel, decoder, WRK, BAVO or BAHN group reports a warning.
                // Spindle and KOMMU warnings only expand their own node.
                bool bChanWarning = false;

                // For the old format, a single message node is added and the method returns, so no
                // channel is decoded. The startup node added above stays in place.
                if (!_newFormat)
                {
                    mainSubtNode.Text = "Old diag_data format is not supported for this analysis";
                    treeNodes.Add(mainSubtNode);
                    return;
                }

                int ptrToNext = 0;
                // findIndexInTagList returns the section start, or -1, and sets ptrToNext to the
                // section end. Both values are needed to cut the section below.
                int BFStatusKanal = findIndexInTagList("BFStatus#B#" + kanalnr, ref ptrToNext);
                if(BFStatusKanal != -1 && ptrToNext != -1)
                {
                    mainSubtNode.SearchString = "";
                    mainSubtNode.Position = BFStatusKanal;
                    // BFStatus holds only this channel's section. BFStatusKanal is passed as
                    // textBaseOffset so that node positions map back to _sTextEdit.
                    string BFStatus = _sTextEdit.Substring(BFStatusKanal, ptrToNext-BFStatusKanal);
                    subtNode = new IndexTreeNode(GetTranslatedString("CHANNEL"));
                    textOffset = 0;

                    if (DecodeBFWaitStatus(BFStatus, "BF_CHANNEL:", BFStatusKanal, subtNode, _ChannelStatusDict, 
                        ref textOffset, ResolveNodeType.RNTYPE_CHANNEL, kanalnr))
                    {
                        subtNode.ExpandAll();
                        bChanWarning = true;
                    }
                    mainSubtNode.Nodes.Add(subtNode);

                    subtNode = new IndexTreeNode(GetTranslatedString("Decoder"));

                    textOffset = 0;
                    // The non-short-circuit | makes both calls run even when the first returns
                    // true. Because textOffset is shared, BF_DEC_ADD_1: is searched after the
                    // BF_DEC: line when that line was found. "BF_DEC:" cannot match inside
                    // "BF_DEC_ADD_1:" because the colon differs.
                    bDisplayWarning = (
                        DecodeBFWaitStatus(BFStatus, "BF_DEC:", BFStatusKanal, subtNode, _DecoderStatusDict, ref textOffset,
                                            ResolveNodeType.RNTYPE_CHANNEL,kanalnr) |
                        DecodeBFWaitStatus(BFStatus, "BF_DEC_ADD_1:", BFStatusKanal, subtNode, _DecoderStatusDict, ref textOffset,
                                            ResolveNodeType.RNTYPE_CHANNEL, kanalnr)
                        );        // BF_DEC_ADD_1 (only used in new format)
                    mainSubtNode.Nodes.Add(subtNode);
                    if (bDisplayWarning)
                    {
                        subtNode.ExpandAll();
                        bChanWarning = true;
                    }

                    subtNode = new IndexTreeNode(GetTranslatedString("BF WRK"));

                    textOffset = 0;
                    bDisplayWarning = DecodeBFWaitStatus(BFStatus, "BF_WRK:", BFStatusKanal, subtNode, _WRKStatusDict, ref textOffset,
                        ResolveNodeType.RNTYPE_CHANNEL, kanalnr);
                    mainSubtNode.Nodes.Add(subtNode);
                    if (bDisplayWarning)
                    {
                        subtNode.ExpandAll();
                        bChanWarning = true;
                    }

                    subtNode = new IndexTreeNode(GetTranslatedString("BAVO"));

                    textOffset = 0;
                    bDisplayWarning = DecodeBFWaitStatus(BFStatus, "BF_BAVO:", BFStatusKanal, subtNode, _BAVOStatusDict, ref textOffset,
                        ResolveNodeType.RNTYPE_CHANNEL, kanalnr);
                    mainSubtNode.Nodes.Add(subtNode);
                    if (bDisplayWarning)
                    {
                        subtNode.ExpandAll();
                        bChanWarning = true;
                    }

                    subtNode = new IndexTreeNode(GetTranslatedString("BAHN"));

                    textOffset = 0;
                    // The four BAHN prefixes are read in this order through one shared textOffset.
                    // Each found line moves the search start past itself, and a missing prefix
                    // leaves the start where it was.
                    bDisplayWarning = DecodeBFWaitStatus(BFStatus, "BF_BAHN:", BFStatusKanal, subtNode, _BahnStatusDict, ref textOffset,
                        ResolveNodeType.RNTYPE_CHANNEL, kanalnr) |
                        DecodeBFWaitStatus(BFStatus, "BF_BAHN_ADD:", BFStatusKanal, subtNode, _BahnStatusDict, ref textOffset,
                        ResolveNodeType.RNTYPE_CHANNEL, kanalnr) |
                        DecodeBFWaitStatus(BFStatus, "BF_BAHN_ADD_1:", BFStatusKanal, subtNode, _BahnStatusDict, ref textOffset,
                        ResolveNodeType.RNTYPE_CHANNEL, kanalnr) |
                        DecodeBFWaitStatus(BFStatus, "BF_BAHN_ADD_2:", BFStatusKanal, subtNode, _BahnStatusDict, ref textOffset,
                        ResolveNodeType.RNTYPE_CHANNEL, kanalnr);

                    mainSubtNode.Nodes.Add(subtNode);
                    if (bDisplayWarning)
                    {
                        subtNode.ExpandAll();
                        bChanWarning = true;
                    }

                    // textOffset is reset once for all spindles, not once per spindle. Spindle 1
                    // takes the first BF_SPDL: line and the next BF_SPDL_1: line, and spindle 2
                    // continues after those. A spindle whose lines are missing gets an empty node.
                    // Spindle nodes use RNTYPE_AXIS with the spindle number as id.
                    textOffset = 0;
                    for (indexRef = 1; indexRef <= _iSpindeln; indexRef++)
                    {
                        subtNode = new IndexTreeNode(GetTranslatedString("BF SPINDEL") + indexRef);
                        bDisplayWarning =
                            DecodeBFWaitStatus(BFStatus, "BF_SPDL:", BFStatusKanal, subtNode, _SpindelStatusDict, ref textOffset,
                            ResolveNodeType.RNTYPE_AXIS, indexRef) |
                            DecodeBFWaitStatus(BFStatus, "BF_SPDL_1:", BFStatusKanal, subtNode, _SpindelStatusDict, ref textOffset,
                            ResolveNodeType.RNTYPE_AXIS, indexRef);

                        mainSubtNode.Nodes.Add(subtNode);
                        if (bDisplayWarning)
                        {
                            subtNode.ExpandAll();
                        }
                    }

                    subtNode = new IndexTreeNode(GetTranslatedString("BF KOMMU"));

                    textOffset = 0;
                    // KOMMU entries are tied to RNTYPE_OTHER with id 0 instead of the channel.
                    bDisplayWarning = DecodeBFWaitStatus(BFStatus, "BF_KOMMU:", BFStatusKanal, subtNode, _KOMMUStatusDict, ref textOffset,
                        ResolveNodeType.RNTYPE_OTHER,0);
                    mainSubtNode.Nodes.Add(subtNode);
                    if (bDisplayWarning)
                    {
                        subtNode.ExpandAll();
                    }

                    // Once a section is found, the group nodes added above make this count
                    // non-zero, so the channel node is attached. It is expanded only when
                    // bChanWarning was set.
                    if (mainSubtNode.Nodes.Count != 0)
                    {
                        treeNodes.Add(mainSubtNode);
                        if (bChanWarning)
                        {
                            mainSubtNode.Expand();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlisted flags return Filter.NONE, so every recorded flag still gets a solver lookup.
        /// </summary>
        private Filter getFilterRule(BFStateFlag flag)
        {
            if(_SolverFilterRules.ContainsKey(flag))
                return _SolverFilterRules[flag];
            return Filter.NONE;
        }

        /// <summary>
        /// Walks every node reachable through NextTreeNode from statusRootTreeNode. For each
        /// problem flag, it asks the first root node of findInTreeView for solver nodes, using the
        /// flag's filter rule and the node's dependency type and id. Matches are copied under the
        /// problem node. Nothing happens if that first root is not an IndexTreeNode.
        /// </summary>
        public void ResolvePending(TreeNode statusRootTreeNode, TreeView findInTreeView)
        {

            if (NoData(statusRootTreeNode.Nodes) || NoData(findInTreeView))
            {
                return;
            }
            IndexTreeNode rootNode = findInTreeView.Nodes[0] as IndexTreeNode;
            if (rootNode == null)
                return;

            for(TreeNode unsolvedStatusNode = statusRootTreeNode; unsolvedStatusNode != null; unsolvedStatusNode = unsolvedStatusNode.NextTreeNode())
            {
                IndexTreeNode unsolvedNode = unsolvedStatusNode as IndexTreeNode;
                // Plain TreeNodes and nodes without a problem list are skipped.
                if (unsolvedNode == null || unsolvedNode.Problems == null)
                    continue;

                for (int i = 0; i < unsolvedNode.Problems.Count; i++)
                {
                    BFStateFlag flag = unsolvedNode.Problems[i];
                    Filter rule = getFilterRule(flag);
                    ArrayList StatusProblemNode = rootNode.GetProblemsolverNodes(flag, rule, unsolvedNode.DependencyType, unsolvedNode.DependencyId);
                    if (StatusProblemNode != null)
                    {
                        for (int k = 0; k < StatusProblemNode.Count; k++)
                        {
                            IndexTreeNode duplNode = new IndexTreeNode(StatusProblemNode[k] as IndexTreeNode, false);
                            // The copy shows the text it was found by, when it has one, instead of
                            // its label.
                            if (!string.IsNullOrEmpty(duplNode.SearchString)) duplNode.Text = duplNode.SearchString;
                            duplNode.ForeColor = Color.Blue;
                            unsolvedNode.Nodes.Add(duplNode);
                            // Only problem nodes with at least one solver match turn red. The
                            // others keep the color set during decoding.
                            unsolvedNode.ForeColor = Color.Red;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs nothing for old-format data. The steps run in order: nesting positions, decoder
        /// block counts, IPO and spindle entries, program numbers, and finally display.
        /// </summary>
        public void AnalyseSequence(TreeNodeCollection treeNodes)
        {
            if (NoData(treeNodes))
            {
                return;
            }

            if (!_newFormat) return;

            // This must come first, because AnalyseBlockCountTrace reads nesting levels through
            // GetBlockNestingLevel.
            AnalyseSequenceNesting();
            AnalyseBlockCountTrace();

            // GEO and SPDL entries are keyed by their function block's own time. AddProgCountInfo
            // drops an entry whose index, type and channel already exist at the same time.
            foreach (IPOChannelFunctionBlock fktBlock in _IPOBahnFktBlockTrace)
            {
                BlockCountTrace cycle = new BlockCountTrace(fktBlock, BlockCountTrace.BlockCountEnum.GEO);
                AddProgCountInfo(_BlockCountTraceList, fktBlock.Time, cycle);
            }

            foreach (IPOSpindleFunctionBlock fktBlock in _IPOSpindelFktBlockTrace)
            {
                BlockCountTrace cycle = new BlockCountTrace(fktBlock, BlockCountTrace.BlockCountEnum.SPDL);
                AddProgCountInfo(_BlockCountTraceList, fktBlock.Time, cycle);
            }


            // Runs after all three kinds are in the list, because it aligns GEO and SPDL program
            // numbers with the decoder numbers.
            CalculateProgNumber();

            ShowAnalyseSequence(treeNodes);
        }

        /// <summary>
        /// Collects the text positions of OPEN:, CLOSE: and "Close all open prog" in the whole
        /// text, sorts them with BlockNesting's own ordering, and then computes nesting levels
        /// inside each channel's DecoderTrace section. textOffset receives the section end from
        /// findIndexInTagList.
        /// </summary>
        public void AnalyseSequenceNesting()
        {
            int kanalnr, HFIndex, textOffset;

            textOffset = -1;
            _BlockNestingList.Clear();

            FillBlockNestingList("OPEN:", BlockNesting.BlockNestingEnum.OPEN);
            FillBlockNestingList("CLOSE:", BlockNesting.BlockNestingEnum.CLOSE);
            FillBlockNestingList("Close all open prog", BlockNesting.BlockNestingEnum.CLOSEALL);
            _BlockNestingList.Sort();

            for (int achsenNr = 1; achsenNr <= _iKanaele; achsenNr++)
            {
                kanalnr = mChannelIndexTable[achsenNr];
                HFIndex = findIndexInTagList("DecoderTrace#B#" + kanalnr, ref textOffset);
                if (HFIndex != -1)
                {
                    CalculateBlockNestingLevel(kanalnr, HFIndex, textOffset);
                }
            }
        }

        /// <summary>
        /// Rebuilds _BlockCountTraceList with one DEC entry for each block-count stamp found inside
        /// a channel's DecoderTrace section. Each entry carries its program number, block count,
        /// time, text position, nesting level and line text.
        /// </summary>
        public void AnalyseBlockCountTrace()
        {
            string[] substrings;
            MatchCollection myMatches;
            bool noProgNr = false;
            int HFIndex;
            int blockCount;
            int textOffset;
            CaptureCollection capture;
            char[] delimiters = new char[3] { ' ', ':', '/' };

            _BlockCountTraceList.Clear();
            // Worked split: "J:2/BC:15/T:300" becomes six pieces ["J","2","BC","15","T","300"],
            // giving program 2, block 15 and time 300.
            Regex te_J = new Regex("J:[0-9]+/BC:[0-9]+/T:[0-9]+");
            myMatches = te_J.Matches(_sTextEdit);

            if (myMatches.Count == 0)       // alte 611 UHL-Sequenz Anzeige??
            {
                // This form is used only when no J: stamp exists anywhere in the text. Its entries
                // get program number 0, and CalculateProgNumber numbers them later.
                Regex str = new Regex("BC:[0-9]+/T:[0-9]+");
                myMatches = str.Matches(_sTextEdit);
                noProgNr = true;
            }

            textOffset = -1;
            for (int achsenNr = 1; achsenNr <= _iKanaele; achsenNr++)
            {
                int kanalnr = mChannelIndexTable[achsenNr];
                HFIndex = findIndexInTagList("DecoderTrace#B#" + kanalnr, ref textOffset);
                // The matches cover the whole text, so each channel keeps only those whose index
                // lies between HFIndex and textOffset, the bounds of its DecoderTrace section.
                if (HFIndex == -1) continue;
                for (int j = 0; j < myMatches.Count; j++)
                {
                    Match match = myMatches[j];
                    // The patterns have no capture groups. Group 0 is the whole match, and group 1
                    // is unsuccessful with an empty value, so this loop runs once per match.
                    for (int k = 0; !string.IsNullOrEmpty(match.Groups[k].Value); k++)
                    {
                        capture = match.Groups[k].Captures;
                        for (int i = 0; i < capture.Count; i++)
                        {
                            int level;
                            int progCount;
                            long blockCountTimeStamp;
                            string text;
                            int nextLineOffset = 0;

                            Capture subString = capture[i];
                            if ((HFIndex <= subString.Index) && (subString.Index <= textOffset))
                            {
                                substrings = subString.ToString().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                if (noProgNr)            //alte UHL-Sequenz Anzeige??
                                {
                                    // Worked: "BC:15/T:300" splits into ["BC","15","T","300"],
                                    // giving block 15 and time 300. Matches with any other piece
                                    // count are ignored.
                                    if (substrings.GetLength(0) == 4)
                                    {
                                        level = GetBlockNestingLevel(kanalnr, subString.Index);
                                        blockCountTimeStamp = Convert.ToInt64(substrings[3]);
                                        blockCount = Convert.ToInt32(substrings[1]);
                                        text = ReadLine(subString.Index, -1, out nextLineOffset);
                                        AddProgCountInfo(kanalnr, 0, blockCount, blockCountTimeStamp, subString.Index, level, text, BlockCountTrace.BlockCountEnum.DEC);
                                    }
                                }
                                else if (substrings.GetLength(0) == 6)
                                {
                                    level = GetBlockNestingLevel(kanalnr, subString.Index);
                                    blockCountTimeStamp = Convert.ToInt64(substrings[5]);
                                    blockCount = Convert.ToInt32(substrings[3]);
                                    progCount = Convert.ToInt32(substrings[1]);
                                    text = ReadLine(subString.Index, -1, out nextLineOffset);
                                    AddProgCountInfo(kanalnr, progCount, blockCount, blockCountTimeStamp, subString.Index, level, text, BlockCountTrace.BlockCountEnum.DEC);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Numbers the programs of each channel's entries. Program numbers of 0 on DEC entries are
        /// filled by counting restarts of the block count. GEO and SPDL entries then all receive
        /// the channel's last DEC program number.
        /// </summary>
        private void CalculateProgNumber()
        {
            int kanalnr, oldProgCount, progCount, spdlProgCount, geoProgCount;

            for (int achsenNr = 1; achsenNr <= _iKanaele; achsenNr++)
            {
                kanalnr = mChannelIndexTable[achsenNr];
                progCount = 1;
                geoProgCount = 1;
                spdlProgCount = 1;
                oldProgCount = 0;
                // _BlockCountTraceList is a SortedDictionary, so entries are visited in ascending
                // time and the numbering follows time order.
                foreach (long time in _BlockCountTraceList.Keys)
                {
                    foreach (BlockCountTrace Cycle in _BlockCountTraceList[time])
                    {
                        if (Cycle.Channel == kanalnr)
                        {
                            if (Cycle.mType == BlockCountTrace.BlockCountEnum.DEC)
                            {
                                // Worked: block counts 0,1,2,0,1 get programs 1,1,1,2,2. A block
                                // count of 0 increments the counter only when the previous block
                                // count was above 0.
                                if (Cycle.mProgCount == 0)
                                {
                                    if ((Cycle.mBlockCount == 0) && (oldProgCount > 0)) progCount++;
                                    oldProgCount = Cycle.mBlockCount;
                                    Cycle.mProgCount = progCount;
                                }
                                else { progCount = Cycle.mProgCount; }
                            }
                            else if (Cycle.mType == BlockCountTrace.BlockCountEnum.GEO)
                            {
                                // geoProgCount and spdlProgCount stay at 1 in this method. The
                                // adjustment below adds progCount-1, so a final DEC program of 3
                                // gives each GEO and SPDL entry of the channel 1+2 = 3.
                                Cycle.mProgCount = geoProgCount;
                            }
                            else if (Cycle.mType == BlockCountTrace.BlockCountEnum.SPDL)
                            {
                                Cycle.mProgCount = spdlProgCount;
                            }
                        }
                    }
                }

                // hier Abgleich Prognr Geoblöcke
                if (progCount != geoProgCount)
                {
                    foreach (long time in _BlockCountTraceList.Keys)
                    {
                        foreach (BlockCountTrace Cycle in _BlockCountTraceList[time])
                        {
                            if (Cycle.Channel == kanalnr)
                            {
                                if (Cycle.mType == BlockCountTrace.BlockCountEnum.GEO)
                                {
                                    Cycle.mProgCount = Cycle.mProgCount + (progCount - geoProgCount);
                                }
                            }
                        }
                    }
                }

                // hier Abgleich Prognr Spindelblöcke
                if (progCount != spdlProgCount)
                {
                    foreach (long time in _BlockCountTraceList.Keys)
                    {
                        foreach (BlockCountTrace Cycle in _BlockCountTraceList[time])
                        {
                            if (Cycle.Channel == kanalnr)
                            {
                                if (Cycle.mType == BlockCountTrace.BlockCountEnum.SPDL)
                                {
                                    Cycle.mProgCount = Cycle.mProgCount + (progCount - spdlProgCount);
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// For each channel, adds a channel node and collects that channel's DEC entries in time
        /// order. It then lists the decoder lines with their IPO and spindle entries, followed by
        /// the GEO and SPDL entries that were left over.
        /// </summary>
        private void ShowAnalyseSequence(TreeNodeCollection treeView)
        {
            int kanalnr;
            for (int achsenNr = 1; achsenNr <= _iKanaele; achsenNr++)
            {
                kanalnr = mChannelIndexTable[achsenNr];
                TreeNodeCollection newTreeView = treeView.addTreeNode("Kanal", kanalnr);
                SortedDictionary<long, List<BlockCountTrace>> decBlockCountTime = new SortedDictionary<long, List<BlockCountTrace>>();

                foreach (long time in _BlockCountTraceList.Keys)
                {
                    foreach (BlockCountTrace Cycle in _BlockCountTraceList[time])
                    {
                        if ((Cycle.mType == BlockCountTrace.BlockCountEnum.DEC) && (Cycle.Channel == kanalnr))
                        {
                            AddProgCountInfo(decBlockCountTime, Cycle.Time, Cycle);
                        }
                    }
                }
                // ListUsedBlocks must run first. It sets mUsed on every entry it shows, and
                // ListUnUsedBlocks then lists only the GEO and SPDL entries still unused.
                ListUsedBlocks(kanalnr, newTreeView);
                ListUnUsedBlocks(decBlockCountTime, kanalnr, newTreeView);


            }
        }


        /// <summary>
        /// Lists unused GEO and SPDL entries whose pair of block count and program number matches
        /// no DEC entry in timeList. Each time key gets a header node labelled with the block count
        /// of its first such entry, and later entries of that key go under the header.
        /// </summary>
        private void ListUnUsedBlocks(SortedDictionary<long, List<BlockCountTrace>> timeList, int i_kanal, TreeNodeCollection treeView)
        {
            IndexTreeNode subtNode;
            TreeNodeCollection tu = treeView;
            bool found, isFirstElement;
            int nextIndex = 0;

            foreach (long time in _BlockCountTraceList.Keys)
            {
                isFirstElement = true;
                foreach (BlockCountTrace Cycle in _BlockCountTraceList[time])                    // bring unused SPDL and GEO blocks to the top
                {
                    if ((Cycle.Channel == i_kanal) && (Cycle.mUsed == false))
                    {
                        if ((Cycle.mType == BlockCountTrace.BlockCountEnum.GEO) || (Cycle.mType == BlockCountTrace.BlockCountEnum.SPDL))
                        {
                            found = false;
                            foreach (long time2 in timeList.Keys)
                            {
                                foreach (BlockCountTrace cycle2 in timeList[time2])
                                {
                                    // break leaves only the inner loop. The outer loop keeps
                                    // scanning, but found stays true.
                                    if ((Cycle.mBlockCount == cycle2.mBlockCount) && (Cycle.mProgCount == cycle2.mProgCount))
                                    {
                                        found = true;
                                        break;
                                    }

                                }
                            }
                            if (!found)
                            {
                                if (isFirstElement)
                                {
                                    subtNode = new IndexTreeNode(Cycle.mBlockCount.ToString());
                                    subtNode.EditNr = 2;
                                    // nextIndex grows across time keys, so headers stack at the
                                    // top of the channel node in ascending time, above the nodes
                                    // ListUsedBlocks added.
                                    treeView.Insert(nextIndex, subtNode);
                                    tu = treeView[nextIndex].Nodes;
                                    nextIndex++;
                                    isFirstElement = false;
                                }

                                if (Cycle.mType == BlockCountTrace.BlockCountEnum.GEO)
                                {
                                    subtNode = new IndexTreeNode(Cycle.mProgCount.ToString() +
                                        " IPO: " + TimeBase.Singleton.asTimeStamp(Cycle.Time) + " " + Cycle.mFktBlockRef.Text);
                                    subtNode.EditNr = 2;
                                    subtNode.Position = Cycle.Index;
                                    subtNode.selectLine = true;
                                    subtNode.visibleLines = 12;
                                    subtNode.ForeColor = Cycle.mFktBlockRef.mFbcColor;
                                    tu.Add(subtNode);
                                }
                                else if (Cycle.mType == BlockCountTrace.BlockCountEnum.SPDL)
                                {
                                    subtNode = new IndexTreeNode(Cycle.mProgCount.ToString() +
                                        " SPDL: " + TimeBase.Singleton.asTimeStamp(Cycle.Time) + " " + readSatzTypOfFktSatz(Cycle.Index));
                                    subtNode.EditNr = 2;
                                    subtNode.Position = Cycle.Index;
                                    subtNode.selectLine = true;
                                    subtNode.visibleLines = 12;
                                    tu.Add(subtNode);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the GEO and SPDL entries that belong to one decoder line under that line's node. An
        /// entry belongs when it has the same channel and block count, is unused, is at or after
        /// the decoder time, and has a program number at least as large.
        /// </summary>
        private void ListDependentIPOBlocks(long[] reverseGeoTimeStamps, int i_kanal, int BlockNumber, int decProgCount,
                                            long decTime, TreeNodeCollection treeView)
        {
            IndexTreeNode subtNode;
            foreach (long geoTime in reverseGeoTimeStamps)
            {
                // Keys arrive newest first, and nextIndex restarts at 0 for each key. Each older
                // key's entries are therefore inserted above the newer ones, so the children end
                // up in ascending time order.
                int nextIndex = 0;
                foreach (BlockCountTrace Cycle in _BlockCountTraceList[geoTime])
                {
                    if ((Cycle.Channel == i_kanal)
                        && (Cycle.mBlockCount == BlockNumber)
                        && (Cycle.mUsed == false)
                        && (Cycle.Time >= decTime)
                        && (Cycle.mProgCount >= decProgCount))      // ProgCount abgleichen wg. 2. Sequenz USB!!
                    {
                        string s1 = "";
                        // "?? " marks an IPO or spindle entry whose program number is higher than
                        // the decoder line's.
                        if (Cycle.mProgCount != decProgCount) { s1 = "?? "; }

                        if (Cycle.mType == BlockCountTrace.BlockCountEnum.GEO)
                        {
                            subtNode = new IndexTreeNode(s1 + "   IPO: " + Cycle.mFktBlockRef.DefaultText);
                            subtNode.EditNr = 2;
                            subtNode.Position = Cycle.Index;
                            subtNode.selectLine = true;
                            subtNode.visibleLines = 12;
                            subtNode.ForeColor = Cycle.mFktBlockRef.mFbcColor;
                            treeView.Insert(nextIndex, subtNode);
                            nextIndex++;
                            // Marking the entry used attaches it to one decoder line only and
                            // removes it from later passes and from ListUnUsedBlocks.
                            Cycle.mUsed = true;
                        }
                        else if (Cycle.mType == BlockCountTrace.BlockCountEnum.SPDL)
                        {
                            IPOSpindleFunctionBlock mSpindelFunctionBlock = (IPOSpindleFunctionBlock)Cycle.mFktBlockRef;
                            subtNode = new IndexTreeNode(s1 + "SPDL: " + mSpindelFunctionBlock.DefaultText);
                            subtNode.EditNr = 2;
                            subtNode.Position = Cycle.Index;
                            subtNode.selectLine = true;
                            subtNode.visibleLines = 12;
                            treeView.Insert(nextIndex, subtNode);
                            nextIndex++;
                            Cycle.mUsed = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the channel's entries into a DEC list and a GEO/SPDL list, both time-sorted.
        /// Starting from the newest unused GEO or SPDL entry, it pulls in the older decoder lines
        /// up to it. It ends with a pass that lists all remaining decoder lines.
        /// </summary>
        private void ListUsedBlocks(int i_kanal, TreeNodeCollection treeView)
        {
            SortedDictionary<long, List<BlockCountTrace>> decTimeList = new SortedDictionary<long, List<BlockCountTrace>>();
            SortedDictionary<long, List<BlockCountTrace>> geoTimeList = new SortedDictionary<long, List<BlockCountTrace>>();

            foreach (long time in _BlockCountTraceList.Keys)
            {
                foreach (BlockCountTrace Cycle in _BlockCountTraceList[time])
                {
                    if (Cycle.Channel == i_kanal)
                    {
                        if (Cycle.mType == BlockCountTrace.BlockCountEnum.DEC) { AddProgCountInfo(decTimeList, Cycle.Time, Cycle); }
                        else if ((Cycle.mType == BlockCountTrace.BlockCountEnum.GEO) || (Cycle.mType == BlockCountTrace.BlockCountEnum.SPDL)) { AddProgCountInfo(geoTimeList, Cycle.Time, Cycle); }
                    }
                }
            }

            // The copied key arrays are reversed so that the later passes walk from newest to
            // oldest.
            long[] reverseGeoTimeStamps = new long[geoTimeList.Count];
            geoTimeList.Keys.CopyTo(reverseGeoTimeStamps, 0);
            Array.Reverse(reverseGeoTimeStamps);

            long[] reverseDecTimeStamps = new long[decTimeList.Count];
            decTimeList.Keys.CopyTo(reverseDecTimeStamps, 0);
            Array.Reverse(reverseDecTimeStamps);


            foreach (long geoTime in reverseGeoTimeStamps)
            {
                foreach (BlockCountTrace Cycle in geoTimeList[geoTime])
                {
                    if (!Cycle.mUsed)
                    {
                         // Each unused GEO or SPDL entry asks for the DEC entries older than its
                         // time with a block count at least its own. Entries attached during
                         // earlier iterations are already used and are skipped.
                         ListDecFktBlocks(decTimeList, geoTimeList, reverseDecTimeStamps, reverseGeoTimeStamps, Cycle.mBlockCount, geoTime, treeView);
                    }
                }
            }
            // Block 0 with Int32.MaxValue as the time limit lists the remaining unused DEC
            // entries. They are labelled "(init)".
            ListDecFktBlocks(decTimeList, geoTimeList, reverseDecTimeStamps, reverseGeoTimeStamps, 0, Int32.MaxValue, treeView);
        }

        /// <summary>
        /// Walks the DEC entries from newest to oldest and shows each unused one whose block count
        /// is at least blockNr and whose time is before fkBlockTimeStamp. Each shown line gets its
        /// dependent IPO and spindle entries as children.
        /// </summary>
        private void ListDecFktBlocks(SortedDictionary<long, List<BlockCountTrace>> DecTimeList, SortedDictionary<long, List<BlockCountTrace>> GeoTimeList, long[] reverseDecTimeStamps, long[] reverseGeoTimeStamps, int blockNr, long fkBlockTimeStamp, TreeNodeCollection treeView)
        {
            IndexTreeNode subtNode;
            string s1, s2;

            foreach (long decTime in reverseDecTimeStamps)
            {
                int nextIndex = 0;
                foreach (BlockCountTrace Cycle in DecTimeList[decTime])
                {
                    if (!Cycle.mUsed)
                    {
                        // The first unused entry that fails the test ends the whole call, older
                        // keys included. Worked: a GEO entry at time 500 with block 12 shows a DEC
                        // entry at 480 with block 12, then stops at a DEC entry at 470 with block
                        // 11. An unused DEC entry newer than 500 stops the call at once.
                        if ((Cycle.mBlockCount >= blockNr) && (decTime < fkBlockTimeStamp))
                        {
                            // Worked: program 2 at nesting level 3 gives the prefix "2:3: "
                            // followed by six spaces of indentation.
                            s1 = Cycle.mProgCount.ToString() + ":" + Cycle.mNestingLevel.ToString() + ": " + new string(' ', Cycle.mNestingLevel * 2);
                            s2 = ReadLine(Cycle.Index, -1, out _);
                            if (blockNr == 0)
                            {
                                subtNode = new IndexTreeNode(s1 + "(init)  " + s2);
                            }
                            else { subtNode = new IndexTreeNode(s1 + s2); }
                            // These checks are case-sensitive, and a later match overwrites an
                            // earlier color.
                            if (s2.IndexOf("Close all open prog") != -1) { subtNode.ForeColor = Color.Red; }
                            if (s2.IndexOf("CLOSE") != -1) { subtNode.ForeColor = Color.DarkBlue; }
                            if (s2.IndexOf("OPEN") != -1) { subtNode.ForeColor = Color.DarkBlue; }

                            subtNode.Position = Cycle.Index;
                            subtNode.EditNr = 1;
                            subtNode.selectLine = true;
                            subtNode.visibleLines = 12;
                            // Insertion starts at index 0 for each time key, so older keys land
                            // above newer ones and the lines read in ascending time.
                            // treeView[nextIndex] is the node just inserted, and its dependent
                            // entries go beneath it.
                            treeView.Insert(nextIndex, subtNode);
                            Cycle.mUsed = true;

                            ListDependentIPOBlocks(reverseGeoTimeStamps, Cycle.Channel, Cycle.mBlockCount, Cycle.mProgCount, decTime, treeView[nextIndex].Nodes);

                            nextIndex++;
                        }
                        else { return; }
                    }
                }
            }
        }

        /// <summary>
        /// Adds cycle under its time key. If an entry with the same index, type and channel is
        /// already stored at that time, the new cycle is dropped. A new time key gets a fresh list.
        /// </summary>
        private void AddProgCountInfo(SortedDictionary<long, List<BlockCountTrace>> dictionary, long time, BlockCountTrace cycle)
        {

            List<BlockCountTrace> blockList;
            if (dictionary.Keys.Contains(time))
            {
                blockList = dictionary[time];
                foreach (BlockCountTrace tCycle in blockList)
                {
                    if ((tCycle.Index == cycle.Index)
                        && (tCycle.mType == cycle.mType)
                        && (tCycle.Channel == cycle.Channel))
                        return;
                }

                blockList.Add(cycle);
                return;
            }

            blockList = new List<BlockCountTrace>() { cycle };
            dictionary.Add(time, blockList);
        }


        /// <summary>
        /// Wraps the values in a BlockCountTrace and stores it in _BlockCountTraceList under its
        /// time.
        /// </summary>
        private void AddProgCountInfo(int channel, int progCount, int blockCount, long time, int position, int level, string text, BlockCountTrace.BlockCountEnum type)
        {
            BlockCountTrace cycle = new BlockCountTrace(text, channel, blockCount, time, position, level, type, progCount);
            AddProgCountInfo(_BlockCountTraceList, time, cycle);
        }

        /// <summary>
        /// searchPattern is used as a regular expression over the whole text. Each match adds one
        /// BlockNesting entry with its start index and the given type.
        /// </summary>
        private void FillBlockNestingList(string searchPattern, BlockNesting.BlockNestingEnum type)
        {
            CaptureCollection capture;
            Regex OpenReg = new Regex(searchPattern);
            MatchCollection OpenMatches = OpenReg.Matches(_sTextEdit);
            foreach (Match match in OpenMatches)
            {
                for (int k = 0; !string.IsNullOrEmpty(match.Groups[k].Value); k++)
                {
                    capture = match.Groups[k].Captures;
                    for (int i = 0; i < capture.Count; i++)
                    {
                        BlockNesting blockNesting = new BlockNesting(capture[i].Index, type);
                        _BlockNestingList.Add(blockNesting);
                    }
                }
            }
        }
    }
}
