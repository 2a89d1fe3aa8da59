/*
 * Turns the tagged function-block sections of the loaded log text in _sTextEdit into tree nodes,
 * trace entries and per-channel export files, and computes nesting depths for block markers. The
 * two list builders take hits from findNextIndexInTagList one at a time and parse each block's
 * substring for time stamps, block numbers and type. Each block gets an IndexTreeNode under a new
 * heading node and entries in _IPOBahnFktBlockTrace, _IPOSpindelFktBlockTrace or
 * _PLCopenSpindleCmdTrace. GetBlockNestingLevel reads the channel and level that
 * CalculateBlockNestingLevel writes into _BlockNestingList entries, so the latter must run first
 * for a channel.
 */
using Diagdata.Dialoge;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Diagdata.Model
{
    public partial class FileReader
    {


        /// <summary>
        /// Assigns a level to every OPEN and CLOSE entry of _BlockNestingList whose indexPos lies
        /// in indexStart..indexEnd and tags those entries with channel i_kanal. A level is the
        /// running depth after the entry, shifted so the lowest depth reached within a
        /// CLOSEALL-delimited segment becomes 0. CLOSEALL entries get level 0 and start a new
        /// segment; entries of other types are collected but neither counted nor given a level.
        /// </summary>
        private void CalculateBlockNestingLevel(int i_kanal, int indexStart, int indexEnd)
        {
            // Holds the matching entries in _BlockNestingList order; they are the same objects, so
            // levels and channels written through this list are visible in _BlockNestingList.
            ArrayList tmpBlockNestList = new ArrayList();
            // actualValue is the running depth within the current segment; minimumValue is the
            // lowest depth seen so far, starting at 0 so the depth before the first entry also
            // counts.
            int minimumValue, actualValue;

            //find all Index-Entries of the given Channel
            foreach (BlockNesting b in _BlockNestingList)
            {
                // Both range bounds are inclusive; the channel is overwritten, so a later call
                // with an overlapping range reassigns these entries.
                if ((b.indexPos >= indexStart) && (b.indexPos <= indexEnd))
                {
                    b.channel = i_kanal;
                    tmpBlockNestList.Add(b);
                }
            }

            // The forward pass only measures depths; levels are written by the backward walks.
            minimumValue = actualValue = 0;
            //run through all Index of the current Channel
            for (int i = 0; i < tmpBlockNestList.Count; i++)
            {
                // CLOSE lowers the depth and OPEN raises it, so the depth goes negative when a
                // segment starts with closes.
                if (((BlockNesting)tmpBlockNestList[i]).type == BlockNesting.BlockNestingEnum.CLOSE)
                {
                    actualValue--;
                }
                else if (((BlockNesting)tmpBlockNestList[i]).type == BlockNesting.BlockNestingEnum.OPEN)
                    actualValue++;
                else if (((BlockNesting)tmpBlockNestList[i]).type == BlockNesting.BlockNestingEnum.CLOSEALL)
                {
                    ((BlockNesting)tmpBlockNestList[i]).level = 0;
                    // Shifting by -minimumValue turns the end depth of the finished segment into a
                    // level measured from its lowest point. Example: OPEN, OPEN, CLOSE, CLOSEALL
                    // gives depths 1, 2, 1 with minimum 0, so the walk starts at 1.
                    actualValue = (-minimumValue) + actualValue;

                    // Walks back to the previous CLOSEALL, undoing each step: an entry takes the
                    // current value as its level, then a CLOSE adds one and an OPEN subtracts one
                    // to give the depth before it. In the example the CLOSE gets 1, the second
                    // OPEN 2 and the first OPEN 1.
                    for (int x = i - 1; x >= 0; x--)
                    {
                        if (((BlockNesting)tmpBlockNestList[x]).type == BlockNesting.BlockNestingEnum.CLOSE)
                        {
                            ((BlockNesting)tmpBlockNestList[x]).level = actualValue;
                            actualValue++;
                        }
                        else if (((BlockNesting)tmpBlockNestList[x]).type == BlockNesting.BlockNestingEnum.OPEN)
                        {
                            ((BlockNesting)tmpBlockNestList[x]).level = actualValue;
                            actualValue--;
                        }
                        else if (((BlockNesting)tmpBlockNestList[x]).type == BlockNesting.BlockNestingEnum.CLOSEALL)
                            break;
                    }
                    // The next segment is measured from depth 0 again, independent of the one just
                    // closed.
                    actualValue = 0;
                    minimumValue = 0;
                }
                // Runs for every entry, including a CLOSEALL right after the reset, which leaves
                // the new segment's minimum at 0.
                minimumValue = Math.Min(actualValue, minimumValue);
            }

            // Applies the same shift and backward walk to the entries after the last CLOSEALL, or
            // to all entries when there is none. Example: CLOSE, OPEN gives depths -1, 0 and
            // minimum -1, so the walk starts at 1, the OPEN gets 1 and the CLOSE 0.
            actualValue = (-minimumValue) + actualValue;
            for (int i = tmpBlockNestList.Count - 1; i >= 0; i--)
            {
                if (((BlockNesting)tmpBlockNestList[i]).type == BlockNesting.BlockNestingEnum.CLOSE)
                {
                    ((BlockNesting)tmpBlockNestList[i]).level = actualValue;
                    actualValue++;
                }
                else if (((BlockNesting)tmpBlockNestList[i]).type == BlockNesting.BlockNestingEnum.OPEN)
                {
                    ((BlockNesting)tmpBlockNestList[i]).level = actualValue;
                    actualValue--;
                }
                else if (((BlockNesting)tmpBlockNestList[i]).type == BlockNesting.BlockNestingEnum.CLOSEALL)
                    break;
            }
        }


        /// <summary>
        /// Returns the nesting depth at text position index for channel i_kanal from the levels set
        /// by CalculateBlockNestingLevel. It scans the list in order, remembers the level of the
        /// last entry of the channel at or before index, and decides at the first entry of the
        /// channel that lies after index. Returns 0 when the channel has no entries.
        /// </summary>
        private int GetBlockNestingLevel(int i_kanal, int index)
        {
            int retValue = 0;
            for (int i = 0; i < _BlockNestingList.Count; i++)
            {

                // Only entries whose channel equals i_kanal are considered; entries never passed
                // through CalculateBlockNestingLevel keep whatever channel value they had.
                if (((BlockNesting)_BlockNestingList[i]).channel == i_kanal)
                {
                    // The first later entry decides: a level is the depth after its entry, so the
                    // depth before a CLOSE is one more and before an OPEN one less. Example: a
                    // next OPEN with level 2 means the position is at depth 1. At a CLOSEALL the
                    // last earlier level, or 0, is returned; later entries of other types are
                    // skipped.
                    if (index < ((BlockNesting)_BlockNestingList[i]).indexPos)
                    {
                        if (((BlockNesting)_BlockNestingList[i]).type == BlockNesting.BlockNestingEnum.CLOSE)
                        {
                            retValue = ((BlockNesting)_BlockNestingList[i]).level;
                            return (retValue + 1);
                        }
                        else if (((BlockNesting)_BlockNestingList[i]).type == BlockNesting.BlockNestingEnum.OPEN)
                        {
                            retValue = ((BlockNesting)_BlockNestingList[i]).level;
                            return (retValue - 1);
                        }
                        else if (((BlockNesting)_BlockNestingList[i]).type == BlockNesting.BlockNestingEnum.CLOSEALL)
                            return retValue;
                    }
                    else
                        retValue = ((BlockNesting)_BlockNestingList[i]).level;
                }


            }
            // Reached when no entry of the channel lies after index: the level of the last earlier
            // entry, or 0.
            return retValue;
        }


        /// <summary>
        /// Adds one heading node and one node per block found for pattern, parsing each block's
        /// text into a tree label and trace entries. The six channel table types feed
        /// _IPOBahnFktBlockTrace; every other type is handled as a spindle block for
        /// _IPOSpindelFktBlockTrace and, when the source is PLC, _PLCopenSpindleCmdTrace. A failed
        /// field read only sets _sReturnErrorString, so blocks with missing fields are still
        /// listed. settings is only read here.
        /// </summary>
        private void addFunctionBlockList(string treeText, string pattern, System.Windows.Forms.TreeNodeCollection nodesTV1, IndexTreeNode.NodeEntry nodeEntry, ref Settings settings)
        {
            System.Windows.Forms.TreeNodeCollection NodesTreeView1;
            // lastFoundPos and lastTagInfo carry the search state of findNextIndexInTagList
            // between passes; P1, P2 and P3 of the current hit are read throughout the loop body.
            int lastFoundPos = -1, ix;
            TagInfo lastTagInfo = new TagInfo();
            IndexTreeNode actualNode;            
            // actualTime keeps the previous block's time so a block with a zero time stamp in P3
            // cases 1 to 6 can inherit it.
            long time, actualTime = 0, end_time;
            int block_count = 0, block_no = 0;
            // Captured once per call: a failed read of the end time stamp turns it off for the
            // rest of this call without touching _bFctBlockTimeStamp.
            bool time_stamp_end = _bFctBlockTimeStamp;
            // first_time is shared by reference across every start entry and PLCopen entry created
            // in this call, last_first_time across the end entries; both start true on each call.
            bool first_time = true, last_first_time = true;
            bool hole_achsen;
            string original_filename = "";
            string subString, add_string, print_string;
            bool IsOriginalFile = false;
            // Numbers PLCopen commands with P3 == -1 from 1 within this call.
            int plc_block_no = 1;

            // Only these table types count as channel blocks; they get a base file name and
            // channel dependencies.
            if (nodeEntry == IndexTreeNode.NodeEntry.BahnFktBlockTable ||
           nodeEntry == IndexTreeNode.NodeEntry.DecFktBlockTable ||
           nodeEntry == IndexTreeNode.NodeEntry.BavFktBlockTable ||
           nodeEntry == IndexTreeNode.NodeEntry.FwdFktBlockTable ||
           nodeEntry == IndexTreeNode.NodeEntry.BwdFktBlockTable ||
           nodeEntry == IndexTreeNode.NodeEntry.IpoFktBlockTable)
            {
                original_filename = getOriginalFileName(pattern);
                IsOriginalFile = true;
            }

            actualNode = new IndexTreeNode(GetTranslatedString(treeText))
            {
                EntryType = nodeEntry,
                BaseFileName = original_filename
            };
            // Block nodes are added to the collection returned here, not to nodesTV1.
            NodesTreeView1 = nodesTV1.addTreeNode(actualNode);


            // One pass per hit; the loop ends when findNextIndexInTagList returns -1.
            while (true)
            {

                //find all IndexBlocks for the given command
                string bitList;
                string tmp;
                string str;
                bool fast_mode = false;
                bool plc = false;

                int endIndex = 0;
                // endIndex receives the end of the block's text, so subString spans exactly one
                // block.
                int index = findNextIndexInTagList(pattern, ref lastFoundPos, ref lastTagInfo,ref endIndex);

                if (index == -1)
                    break;

                // The label starts empty and is set to add_string once all extra text is known.
                actualNode = new IndexTreeNode ("", true)
                {
                    EntryType = nodeEntry,
                    Position = index,
                    EndPosition = endIndex
                };

                // The field reads below search only this block's text, except the channel number
                // of spindle blocks, which is read by position in the full text.
                subString = _sTextEdit.Substring(actualNode.Position, endIndex - actualNode.Position);
                tmp = "";

                // Only an exact "PLC" source marks the block as PLC, which also skips the
                // Satznummer read.
                string block_source = readStringOfUntilEOL("Satz_quelle", ref subString);
                if (block_source == "PLC")
                    plc = true;

                //interogation of time stamp and extra infos
                try
                {
                    // The trailing spaces in "Time Stamp        " keep it from matching "Time
                    // Stamp IPO in" or "Time Stamp IPO end". The IPO-in value is only a fallback
                    // and, like a missing stamp, sets fast_mode.
                    if (_bFctBlockTimeStamp)
                    {
                        if (-1 != subString.IndexOf("Time Stamp        "))
                        {
                            time = readNumberInt64("Time Stamp        ", ref subString);
                        }
                        else
                        {
                            if (-1 != subString.IndexOf("Time Stamp IPO in"))
                            {
                                time = readNumberInt64("Time Stamp IPO in", ref subString);
                            }
                            else
                            {
                                time = 0x7FFFFFFF;
                            }
                            fast_mode = true;
                        }
                    }
                    else
                    {
                        // With time stamps switched off, time is 0x7FFFFFFF and fast_mode is set.
                        time = 0x7FFFFFFF;
                        fast_mode = true;
                    }
                }
                catch
                {
                    // A failing read gives time 0x7FFFFFFF without setting fast_mode, and clears
                    // the field _bFctBlockTimeStamp, so later blocks and later calls skip the time
                    // stamp read.
                    time = 0x7FFFFFFF;
                    _sReturnErrorString = "No FunctionBlock Time Stamp";
                    _bFctBlockTimeStamp = false;
                }
                try
                {
                    // block_count and block_no are declared outside the loop, so a failed read
                    // keeps the previous block's value.
                    block_count = readNumberOf("Programmzeile", ref subString);
                }
                catch
                {
                    _sReturnErrorString = "No FunctionBlock count";
                }
                try
                {
                    // PLC blocks skip this read and reuse block_no from the previous block, or 0
                    // for the first.
                    if (!plc)
                        block_no = readNumberOf("Satznummer", ref subString);
                }
                catch
                {
                    _sReturnErrorString = "No FunctionBlock Block No";
                }

                // Set only by P3 cases 5 and 6.
                IPOFunctionBlock.FBCOriginal fbc_ev = IPOFunctionBlock.FBCOriginal.None;
                // P3 of the tag selects the label prefix; in cases 1 to 6 a time of 0 is replaced
                // by the previous block's time and flagged through fast_mode. -1, 0 and other
                // values add no prefix and keep the time as read.
                switch (lastTagInfo.P3)
                {
                    case 1: //Sollimpuls am Satzende
                        tmp = GetTranslatedString("AktSatz") + " ";
                        if (time == 0)
                        {
                            fast_mode = true;
                            time = actualTime;
                        }
                        break;

                    case 2: //Folgesatzsollimpuls
                        tmp = GetTranslatedString("NextSatz") + " ";
                        if (time == 0)
                        {
                            fast_mode = true;
                            time = actualTime;
                        }
                        break;

                    case 3:
                        tmp = GetTranslatedString("SatzRetten") + " ";
                        if (time == 0)
                        {
                            fast_mode = true;
                            time = actualTime;
                        }
                        break;
                    case 4:
                        tmp = GetTranslatedString("TechnoSatzRetten") + " ";
                        if (time == 0)
                        {
                            fast_mode = true;
                            time = actualTime;
                        }
                        break;

                    case 5: // ORG-Sollimpuls am Satzende
                        tmp = GetTranslatedString("OrgAktSatz") + " ";
                        fbc_ev = IPOFunctionBlock.FBCOriginal.Org;
                        if (time == 0)
                        {
                            fast_mode = true;
                            time = actualTime;
                        }
                        break;

                    case 6: // ORG-Folgesatzsollimpuls
                        tmp = GetTranslatedString("OrgNextSatz") + " ";
                        fbc_ev = IPOFunctionBlock.FBCOriginal.Org;
                        if (time == 0)
                        {
                            fast_mode = true;
                            time = actualTime;
                        }
                        break;


                    case -1:
                    case 0:
                    default:
                        break;

                }

                // str is the block type; it appears in brackets in the label and selects the
                // extra-information case below.
                str = readSatzTypOfFktSatz_B(ref subString, 0, 500);
                //satztyp of "if else" and others
                tmp = tmp + "[" + str + "]";
                IPOFunctionBlock.FBCType fbct_ev = IPOFunctionBlock.FBCType.None;
                // Direction sets prefix and color: plain backward or forward gives B or F, red or
                // blue and an FBCType; with block search active it gives BS or FS in slate blue
                // and keeps FBCType.None; block search alone gives S in slate gray. The marker
                // goes in front, e.g. " F " + label + "[" + str + "]".
                System.Drawing.Color fbclr_ev = System.Drawing.Color.Black;
                //is there a direction entry
                if (subString.IndexOf("Backward direction") != -1)
                {
                    if (subString.IndexOf("BlockSearch active") != -1)
                    {
                        tmp = " BS " + tmp;
                        fbclr_ev = System.Drawing.Color.SlateBlue;
                    }
                    else
                    {
                        tmp = " B " + tmp;
                        fbct_ev = IPOFunctionBlock.FBCType.Backward;
                        fbclr_ev = System.Drawing.Color.Red;
                    }

                }
                else if (subString.IndexOf("Forward direction") != -1)
                {
                    if (subString.IndexOf("BlockSearch active") != -1)
                    {
                        tmp = " FS " + tmp;
                        fbclr_ev = System.Drawing.Color.SlateBlue;
                    }
                    else
                    {
                        tmp = " F " + tmp;
                        fbct_ev = IPOFunctionBlock.FBCType.Forward;
                        fbclr_ev = System.Drawing.Color.Blue;
                    }
                }
                else if (subString.IndexOf("BlockSearch active") != -1)
                {
                    tmp = " S " + tmp;
                    fbclr_ev = System.Drawing.Color.SlateGray;
                }

                // Add extra filter here
                if (settings.FctBFilterEnabled)
                {
                    // Each configured filter may add child nodes in dark magenta that point at the
                    // block's position. With FixPrint the PrintText is used as is; otherwise it is
                    // a format string whose {0} receives the value found.
                    foreach (Settings.EnhFctBlockFilter.FctBFilter fctBFilter in settings.FunctionBlockFilter.Filters)
                    {

                        // Errors are swallowed per filter, so a failing filter stops neither the
                        // other filters nor the block.
                        try
                        {

                            switch (fctBFilter.SearchType)
                            {
                                case Settings.EnhFctBlockFilter.FctBFilter.Search.NEXT:
                                    // NEXT adds one child whenever the read returns, even for an
                                    // empty value.
                                    bitList = readEntryNextLine(fctBFilter.SearchEntry1, ref subString);
                                    if (fctBFilter.FixPrint)
                                        bitList = fctBFilter.PrintText;
                                    else
                                        bitList = String.Format(fctBFilter.PrintText, bitList);
                                    IndexTreeNode actualNode_next = new IndexTreeNode(bitList)
                                    {
                                        ForeColor = System.Drawing.Color.DarkMagenta,
                                        Position = actualNode.Position
                                    };
                                    actualNode.Nodes.Add(actualNode_next);
                                    break;

                                case Settings.EnhFctBlockFilter.FctBFilter.Search.LIST:
                                    bitList = readBitList(fctBFilter.SearchEntry1, ref subString);
                                    char[] delimiterChars = { '\'' };
                                    // The list is split at apostrophes with empty pieces dropped,
                                    // and pieces that are exactly one space are skipped. Example:
                                    // 'A' 'B' splits into A, a single space and B, giving two
                                    // children.
                                    string[] BitNameArr = bitList.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string bitname in BitNameArr)
                                    {
                                        if (bitname != " ")
                                        {
                                            if (fctBFilter.FixPrint)
                                                bitList = fctBFilter.PrintText;
                                            else
                                                bitList = String.Format(fctBFilter.PrintText, bitname);
                                            IndexTreeNode actualNode_list = new IndexTreeNode(bitList)
                                            {
                                                ForeColor = System.Drawing.Color.DarkMagenta,
                                                Position = actualNode.Position
                                            };
                                            actualNode.Nodes.Add(actualNode_list);
                                        }
                                    }
                                    break;

                                case Settings.EnhFctBlockFilter.FctBFilter.Search.LISTITEM:
                                    bitList = readBitList (fctBFilter.SearchEntry1, ref subString);
                                    // At most one child, added when SearchEntry2 occurs as a
                                    // substring of the list text, so it also matches inside a
                                    // longer name.
                                    if (-1 != bitList.IndexOf(fctBFilter.SearchEntry2))
                                    {
                                        if (fctBFilter.FixPrint)
                                            bitList = fctBFilter.PrintText;
                                        else
                                            bitList = String.Format(fctBFilter.PrintText, fctBFilter.SearchEntry2);
                                        IndexTreeNode actualNode_listitem = new IndexTreeNode(bitList)
                                        {
                                            ForeColor = System.Drawing.Color.DarkMagenta,
                                            Position = actualNode.Position
                                        };
                                        actualNode.Nodes.Add(actualNode_listitem);
                                    }
                                    break;

                                case Settings.EnhFctBlockFilter.FctBFilter.Search.DEFAULT:
                                    bitList = readStringOfUntilEOL(fctBFilter.SearchEntry1, ref subString);
                                    // DEFAULT adds a child only for a non-empty value.
                                    if (bitList != "")
                                    {
                                        if (fctBFilter.FixPrint)
                                            bitList = fctBFilter.PrintText;
                                        else
                                            bitList = String.Format(fctBFilter.PrintText, bitList);
                                        IndexTreeNode actualNode_default = new IndexTreeNode(bitList)
                                        {
                                            ForeColor = System.Drawing.Color.DarkMagenta,
                                            Position = actualNode.Position
                                        };
                                        actualNode.Nodes.Add(actualNode_default);
                                    }
                                    break;
                            }

                        }
                        catch
                        { }
                    }
                }

                // add_string becomes the tree label and tmp the trace text; the cases below append
                // the same extra text to both.
                add_string = lastTagInfo.P2.ToString() + "  " + tmp;
                actualNode.ForeColor = fbclr_ev;
                actualNode.DependencyId = lastTagInfo.P1;
                // Both dependency kinds use P1 as id; NC_KANAL_CTRL and NC_ACHSTAUSCH can switch a
                // block to a channel dependency below.
                if (IsOriginalFile)
                    actualNode.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
                else
                    actualNode.DependencyType = ResolveNodeType.RNTYPE_AXIS;

                // Set only for NC_ACHSTAUSCH with P3 == -1 in a channel table, and passed to the
                // channel trace entry.
                hole_achsen = false;

                //add extra inforamation
                switch (str)
                {
                    case "NC_PDU":
                        // Tries the key without, then with, spaces around the hyphen.
                        print_string = readStringOfUntilEOL("PDU-TYP", ref subString);
                        if (print_string.Length == 0)
                            print_string = readStringOfUntilEOL("PDU - TYP", ref subString);
                        // The flush-wait dependency needs a positive P3; otherwise a Meldungstyp
                        // entry anywhere in the block gives the message dependency.
                        if (print_string == "PDU_FLUSH_WAIT" && lastTagInfo.P3 > 0)
                            actualNode.AddDependencyFor = BFStateFlag.WAIT_FOR_FLUSH_SYNC;
                        else if (-1 != subString.IndexOf("Meldungstyp"))
                            actualNode.AddDependencyFor = BFStateFlag.MSG_PROZ_AKTIV;
                       
                        // The PDU type is appended even when both reads came back empty.
                        add_string = add_string + "         >> " + print_string;
                        tmp = tmp + "         >> " + print_string;
                        break;

                    case "NC_IPO_CTRL":
                        // A P3 of -1 excludes the set-point wait dependency.
                        if ((lastTagInfo.P3 != -1) && (-1 != subString.IndexOf("Achspositionen senden")))
                            actualNode.AddDependencyFor = BFStateFlag.WAIT_FOR_SOLLW;
                        break;

                    case "NC_KANAL_CTRL":
                        // With P3 == -1 only a channel error that mentions BAVO adds a dependency,
                        // always to channel P1, even in spindle lists; with any other P3 the block
                        // waits for flush sync unless it mentions Buffer ausraeumen.
                        if (lastTagInfo.P3 == -1)
                        {
                            if (-1 != subString.IndexOf("Channel error") && -1 != subString.IndexOf("BAVO"))
                            {
                                actualNode.AddDependencyFor = BFStateFlag.CHANNEL_BF_ERROR;
                                actualNode.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
                                actualNode.DependencyId = lastTagInfo.P1;
                            }
                        }
                        else
                        {
                            if (-1 == subString.IndexOf("Buffer ausraeumen"))
                                actualNode.AddDependencyFor = BFStateFlag.WAIT_FOR_FLUSH_SYNC;
                        }
                        break;

                    case "NC_ACHSTAUSCH":
                        // A P3 other than -1 waits for the axis on channel P1; with -1 only
                        // channel tables mark the block through hole_achsen.
                        if (lastTagInfo.P3 != -1)
                        {
                            actualNode.AddDependencyFor = BFStateFlag.WARTE_AUF_ACHSE_IPO;
                            actualNode.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
                            actualNode.DependencyId = lastTagInfo.P1;
                        }
                        else
                        {
                            if (IsOriginalFile)
                                hole_achsen = true;
                        }
                        break;


                    case "NC_SPINDLE":
                        // Any failure outside the slave read drops the spindle extra text for this
                        // block but keeps the block.
                        try
                        {
                            int axis0, axis1;
                            string satz_quelle = readEntryNextLine("Satz_quelle", ref subString);
                            satz_quelle = satz_quelle.Trim();

                            // axis1 is filled by the master-axis read and passed on as second
                            // argument to the slave and type reads; a missing slave number leaves
                            // axis2 at -1.
                            axis0 = readNumberOf("Logische Achsnummer", 0, out axis1, ref subString);
                            int axis2 = -1;
                            try
                            {
                                axis2 = readNumberOf("Logische Achsnummer Slave", axis1, out axis1, ref subString);
                            }
                            catch { }

                            string str1 = readSatzTypOfFktSatz_B(ref subString, axis1, 100);

                            // With source S, type T and axes 3 and 4 the text is "S: [T] (3,4)",
                            // without a slave "S: [T] (3)"; an empty source drops the "S: " part.
                            if (satz_quelle != "")
                            {
                                if (axis2 != -1)
                                    print_string = $"{satz_quelle}: [{str1}] ({axis0},{axis2})";
                                else
                                    print_string = $"{satz_quelle}: [{str1}] ({axis0})";
                            }
                            else
                            {
                                if (axis2 != -1)
                                    print_string = $"[{str1}] ({axis0},{axis2})";
                                else
                                    print_string = $"[{str1}] ({axis0})";
                            }
                            add_string = add_string + " >> " + print_string;
                            tmp = tmp + " >> " + print_string;
                        }
                        catch { }
                        break;

                    case "NC_TECHNO":
                        try
                        {
                            print_string = "";
                            int V_E_Anz = 0;
                            // M_H-Anzahl sets how many M/H entries are read; each is addressed by
                            // i in the key names.
                            int M_H_Count = readNumberOf("M_H-Anzahl", ref subString);
                            for (int i = 0; i < M_H_Count; i++)
                            {
                                string hmF = "";
                                string numberFil;
                                int additivNummer = 0;
                                string suchen;
                                // Checks the second character after the first "M_H-Nr[": a '0'
                                // there means indices are written two wide, so {0,2} turns i = 3
                                // into "M_H-Nr[ 3]"; otherwise the key is "M_H-Nr[3]".
                                int tmp_index = subString.IndexOf("M_H-Nr[") + "M_H-Nr[".Length;
                                if (Char.IsDigit(subString[tmp_index + 1]) && (subString[tmp_index + 1] == '0'))
                                    suchen = "[{0,2}]";
                                else
                                    suchen = "[{0}]";

                                try
                                {
                                    // M_FKT gives M and H_FKT gives H; if the list only mentions
                                    // M_H-Id[ it is read again with the extra argument 1 and
                                    // checked the same way; anything else gives M/H.
                                    bitList = readBitList((String.Format("M_H-Ctrl" + suchen, i)), ref subString);
                                    if (-1 != bitList.IndexOf("M_FKT"))
                                        numberFil = "M";
                                    else if (-1 != bitList.IndexOf("H_FKT"))
                                        numberFil = "H";
                                    else if (-1 != bitList.IndexOf("M_H-Id["))
                                    {
                                        bitList = readBitList((String.Format("M_H-Ctrl" + suchen, i)), ref subString, 1);
                                        if (-1 != bitList.IndexOf("M_FKT"))
                                            numberFil = "M";
                                        else if (-1 != bitList.IndexOf("H_FKT"))
                                            numberFil = "H";
                                        else
                                            numberFil = "M/H";

                                    }
                                    else
                                        numberFil = "M/H";

                                    // Appends letter and number, e.g. "M3 ". A failure before this
                                    // append leaves the entry empty, a failure at the additive
                                    // read keeps "M3 "; additivNummer stays 0 in both cases.
                                    hmF += numberFil + readNumberOf((String.Format("M_H-Nr" + suchen, i)), ref subString) + " ";
                                    additivNummer = readNumberOf((String.Format("Additive M_H-Nr" + suchen, i)), ref subString);
                                }
                                catch
                                {
                                }
                                // A non-zero additive number follows the main one, e.g. "M3 5 ".
                                if (additivNummer != 0)
                                    hmF += additivNummer + " ";

                                print_string += hmF;
                            }
                            // A V_E count is read only when its key exists and is shown after the
                            // M/H entries, e.g. "M3 H5 VE(2)".
                            if (-1 != subString.IndexOf("V_E-Anzahl"))
                                V_E_Anz = readNumberOf("V_E-Anzahl", ref subString);
                            if (V_E_Anz > 0)
                                print_string = print_string + "VE(" + V_E_Anz + ")";

                            if (print_string.Length != 0)
                            {
                                add_string = add_string + " >> " + print_string;
                                tmp += " >> " + print_string;
                            }
                        }
                        catch
                        {
                        }
                        break;
                }

                // Expands the block node and its filter children.
                if (settings.FctBFilterInChannelVisible)
                    actualNode.ExpandAll();

                actualNode.Text = add_string;

                //add channel FunctionBlock list
                NodesTreeView1.Add(actualNode);


                // The next block inherits this block's time after any substitution above.
                actualTime = time;
                end_time = time;

                // end_time equals time unless the IPO end stamp is read; its first failure
                // disables the read for the rest of this call.
                if (time_stamp_end)
                {
                    try
                    {
                        end_time = readNumberInt64("Time Stamp IPO end ", 0, out ix, ref subString);
                    }
                    catch
                    {
                        time_stamp_end = false;
                    }

                }


                // Channel blocks get a start entry and, when a different positive end time was
                // read, an end entry carrying the same node, text and block data.
                if (IsOriginalFile)
                {
                    IPOChannelFunctionBlock ipoChFB = new IPOChannelFunctionBlock(time, actualNode, ref first_time)
                    {
                        EndIndex = actualNode.EndPosition,
                        Channel = lastTagInfo.P1,
                        Text = tmp,
                        mFbcType = fbct_ev,
                        mFBcOrg = fbc_ev,
                        mFbcColor = fbclr_ev,
                        mBlockNumber = block_no,
                        mBlockCount = block_count,
                        mHoleAchsen = hole_achsen,
                        TimeStampModified = fast_mode
                    };
                    _IPOBahnFktBlockTrace.Add(ipoChFB);
                    if ((end_time != time) && (end_time > 0))
                    {
                        ipoChFB = new IPOChannelEndFunctionBlock(end_time, actualNode, ref last_first_time)
                        {
                            EndIndex = actualNode.EndPosition,
                            Channel = lastTagInfo.P1,
                            Text = tmp,
                            mFbcType = fbct_ev,
                            mFbcColor = fbclr_ev,
                            mBlockNumber = block_no,
                            mBlockCount = block_count,
                            TimeStampModified = fast_mode
                        };
                        _IPOBahnFktBlockTrace.Add(ipoChFB);
                    }
                }
                else
                {
                    // Stays 0 when the block has no Kanalnummer.
                    int i_kanal = 0;
                    try
                    {
                        i_kanal = readNumberOf("Kanalnummer", actualNode.Position);
                    }
                    catch
                    {
                    }
                    // P1 is used 1-based here: P1 = 1 reads _iLogSpdlNrArray[0].
                    IPOSpindleFunctionBlock ipoChFB = new IPOSpindleFunctionBlock(time, actualNode, ref first_time)
                    {
                        EndIndex = actualNode.EndPosition,
                        Channel = i_kanal,
                        logAxisNo = _iLogSpdlNrArray[lastTagInfo.P1 - 1],
                        Text = tmp,
                        mFbcType = fbct_ev,
                        mFbcColor = fbclr_ev,
                        mBlockNumber = block_no,
                        mBlockCount = block_count,
                        TimeStampModified = fast_mode
                    };
                    _IPOSpindelFktBlockTrace.Add(ipoChFB);


                    if ((end_time != time) && end_time > 0)
                    {
                        IPOSpindleEndFunctionBlock EipoChFB = new IPOSpindleEndFunctionBlock(end_time, actualNode, ref last_first_time)
                        {
                            EndIndex = actualNode.EndPosition,
                            Channel = i_kanal,
                            logAxisNo = _iLogSpdlNrArray[lastTagInfo.P1 - 1],
                            Text = tmp,
                            mFbcType = fbct_ev,
                            mFbcColor = fbclr_ev,
                            mBlockNumber = block_no,
                            mBlockCount = block_count,
                            TimeStampModified = fast_mode
                        };
                        _IPOSpindelFktBlockTrace.Add(EipoChFB);
                    }
                    //PLC-Open
                    if (plc)
                    {
                        // The PLCopen spindle is P1 as is, or the mapped logical number when
                        // _bSpindelAbsolut is set.
                        int axisNo = lastTagInfo.P1;
                        if (_bSpindelAbsolut)
                            axisNo = _iLogSpdlNrArray[lastTagInfo.P1 - 1];
                        PLCopenSpindelTrace plc_open = new PLCopenSpindelTrace(ref first_time)
                        {
                            mJobId = -1,
                            mSatzNr = -1,
                            Index = actualNode.Position,
                            mSpindel = axisNo,
                            mInput = true,
                            Time = time,
                            mSource = block_source,
                            mSatztyp = str,
                            mDecorator = "-> "
                        };
                        // Only P3 == -1 commands get a sequence number; others keep -1, as does
                        // the job id when no Job-Nr. entry exists.
                        if (lastTagInfo.P3 == -1)
                            plc_open.mSatzNr = plc_block_no++;

                        if (-1 != subString.IndexOf("Job-Nr. "))
                            plc_open.mJobId = readNumberOf("Job-Nr. ", ref subString);
                        _PLCopenSpindleCmdTrace.Add(plc_open);
                    }
                }
            }
        }

        //--------------------------------------------------------------------------
        // Add BlockNumber
        // Searches for Strings like
        //   PLCOPEN-Job-Info
        //   Ackn. Job Nr. : 965   Status : ERROR  0801 104D  DRIVE  Wait period, passing target position 
        // and add them to function block string
        //--------------------------------------------------------------------------
        private void addFunctionBlockResponseList(string treeText, string pattern, System.Windows.Forms.TreeNodeCollection nodesTV1)
        {
            // Works like addFunctionBlockList for reply blocks: each hit becomes a node labelled
            // P2 plus block type and acknowledgement, a spindle trace entry, and for PLC sources a
            // PLCopen entry.
            System.Windows.Forms.TreeNodeCollection NodesTreeView1;
            int lastFoundPos = -1;
            TagInfo lastTagInfo = new TagInfo();
            IndexTreeNode actualNode;           
            long time;
            // Declared outside the loop, so PLC replies, which skip the read, keep the previous
            // reply's block_count.
            int block_count = 0;
            bool first_time = true;
            // plc is declared outside the loop and reset for every reply.
            bool plc = false;
            // Numbers PLCopen replies with P3 == -1 from 1 within this call.
            int satzNr = 1;
            string source;

            actualNode = new IndexTreeNode(GetTranslatedString(treeText));
            NodesTreeView1 = nodesTV1.addTreeNode(actualNode);

            while (true)
            {
                //find all IndexBlocks for the given command
                string subString;
                string tmp;
                string pSatztyp;
                bool fast_mode = false;
                plc = false;

                int last = -1;
                int index = findNextIndexInTagList(pattern, ref lastFoundPos, ref lastTagInfo, ref last);

                if (index == -1)
                    break;

                actualNode = new IndexTreeNode("", true)
                {
                    Position = index,
                    EndPosition = last
                };

                subString = _sTextEdit.Substring(actualNode.Position, last - actualNode.Position);
                tmp = "";

                //Interogation Time Stamp and extra infos
                try
                {
                    // Only the padded key is tried here; unlike the command list, a failed read
                    // neither sets fast_mode nor clears _bFctBlockTimeStamp.
                    if (_bFctBlockTimeStamp)
                        time = readNumberInt64("Time Stamp        ", ref subString);
                    else
                    {
                        time = 0x7FFFFFFF;
                        fast_mode = true;
                    }
                }
                catch
                {
                    time = 0x7FFFFFFF;
                    _sReturnErrorString = "No FunctionBlock Time Stamp";
                }
                source = readStringOfUntilEOL("Satz_quelle", ref subString);
                if (source == "PLC")
                {
                    plc = true;
                }
                else
                {
                    try
                    {
                        block_count = readNumberOf("Programmzeile", ref subString);
                    }
                    catch
                    {
                        _sReturnErrorString = "No FunctionBlock Block No";
                    }
                }
                // Uses readSatzTypOfFktSatz, not the _B variant of the command list.
                pSatztyp = readSatzTypOfFktSatz(ref subString);
                tmp = tmp + "[" + pSatztyp + "]";
                int i_kanal = 0;
                try
                { 
                    // Read from this block's text; stays 0 when missing.
                    i_kanal = readNumberOf("Kanalnummer", ref subString);
                }
                catch
                {
                }

                // Both spellings of the acknowledge key are tried; the text is appended only when
                // non-empty.
                string ackValue = readStringOf("Acknowledge ", ref subString);
                if (ackValue == "")
                    ackValue = readStringOf("Acknoledge ", ref subString);
                if (ackValue != "")
                    tmp = tmp + " >> " + ackValue;

                actualNode.Text = lastTagInfo.P2.ToString() + "  " + tmp;
                //add channel FunctionBlock list
                NodesTreeView1.Add(actualNode);


                // Replies always go to the spindle trace, with logAxisNo taken straight from P1
                // and no block number, type or color set here.
                IPOSpindleFunctionBlock ipoChFB = new IPOSpindleFunctionBlock(time, actualNode, ref first_time)
                {
                    EndIndex = actualNode.EndPosition,
                    Channel = i_kanal,
                    logAxisNo = lastTagInfo.P1,
                    Text = tmp,
                    mBlockCount = block_count,
                    TimeStampModified = fast_mode
                };

                _IPOSpindelFktBlockTrace.Add(ipoChFB);

                //PLC-Open
                if (plc)
                {
                    // Reply entries are marked mInput false with decorator "<- ", and mSatztyp
                    // holds the acknowledgement text instead of the block type.
                    PLCopenSpindelTrace plc_open = new PLCopenSpindelTrace(ref first_time)
                    {
                        mJobId = -1,
                        mSatzNr = -1,
                        Index = index,
                        mSpindel = lastTagInfo.P1,
                        mInput = false,
                        Time = time,
                        mSource = source
                    };
                    if (lastTagInfo.P3 == -1)
                        plc_open.mSatzNr = satzNr++;
                    // The job id stays -1 unless an Ackn. Job Nr. entry exists.
                    if (-1 != subString.IndexOf("Ackn. Job Nr."))
                        plc_open.mJobId = readNumberOf("Ackn. Job Nr.", ref subString);
                    plc_open.mSatztyp = ackValue;
                    plc_open.mDecorator = "<- ";
                    _PLCopenSpindleCmdTrace.Add(plc_open);
                }
            }
        }

        //--------------------------------------------------------------------------
        // Export Function Entries
        // exports Strings like
        //  Hex:21 0005 003B
        //  Hex:21 0005 003B
        //  BOF-Log-Info: 06345915 CHNO: 1 5.0               (0-100%)  0 O0
        //  Path-Log-Info: 06455251  -1.0     2.0    2.0    2.0    2.0 (0-100%)  0  1649,4  1649,4 
        //--------------------------------------------------------------------------
        public void ExportFunctionBlockEntries(string fileName, List<ExportDialog.ExportEntry> list)
        {

            // Writes one tab-separated file per channel, 1 to _iKanaele, for the blocks of tag
            // list "BAHNFunctionBlockList#B#" plus the channel index. Columns are Satznummer,
            // Programmzeile and each requested pattern, which becomes one column per array index
            // when it appears with brackets. A file error shows a message, and the next channel is
            // still written.
            int ichkI;

            for (ichkI = 1; ichkI <= _iKanaele; ichkI++)
            {
                // mChannelIndexTable maps the loop number to the index used in tag names and file
                // names.
                int channelIndex = mChannelIndexTable[ichkI];
                List<ExportDialog.ExportEntry> newList = new List<ExportDialog.ExportEntry>();
                ExportDialog.ExportEntry actualEntry;

                // Spalte für die Satznummer einfügen
                actualEntry = new ExportDialog.ExportEntry
                {
                    Pattern = "Satznummer",
                    ConvEnum = ExportDialog.ExportEntry.ExportType.AsInt
                };
                newList.Add(actualEntry);

                // ... und für die Programmzeile
                actualEntry = new ExportDialog.ExportEntry
                {
                    Pattern = "Programmzeile",
                    ConvEnum = ExportDialog.ExportEntry.ExportType.AsInt
                };
                newList.Add(actualEntry);
                // First pass per pattern scans every block of the channel for the highest
                // bracketed index, so the columns of this channel cover the largest array seen.
                for (int i = 0; i < list.Count(); i++)
                {
                    //search for max Array count
                    int axisCount = 1;
                    int lastFoundPos = -1;
                    TagInfo lastTagInfo = new TagInfo();
                    int last = 0;

                    while (true)
                    {
                        // Stops when no hit is found or the end position comes back as -1.
                        int index = findNextIndexInTagList("BAHNFunctionBlockList#B#" + channelIndex.ToString(), ref lastFoundPos, ref lastTagInfo, ref last);
                        if ((index == -1) || (last == -1))
                            break;
                        try
                        {
                            while (true)
                            {
                                // Ordinal search from the block start; a hit past the block end
                                // ends the scan of this block.
                                index = HelperClass.IndexOfString(_sTextEdit, list[i].Pattern, index, StringComparison.Ordinal, false, false, false);
                                if (index == -1 || index > last)
                                    break;
                                string subString2;
                                int lin = 0;
                                subString2 = ReadLine(index, -1, out lin);

                                // Only the first '[' and ']' of the line count. The number between
                                // them, leading blanks allowed by Int32.Parse, raises axisCount to
                                // index + 1, so "[ 5]" gives 6 columns; a parse failure ends this
                                // block's scan through the catch.
                                int arrayIndex = subString2.IndexOf('[');
                                if (arrayIndex != -1)
                                {
                                    int end = subString2.IndexOf(']');
                                    arrayIndex = Int32.Parse(_sTextEdit.Substring(index + arrayIndex + 1, end - arrayIndex - 1));
                                    if (arrayIndex + 1 > axisCount)
                                        axisCount = arrayIndex + 1;
                                }
                                // Moves one past the hit so the next search finds the following
                                // occurrence.
                                index++;
                            }
                        }
                        catch { }
                    }

                    // Array column names carry a two-wide index, e.g. pattern P with j = 3 becomes
                    // "P[ 3]"; IsArray lets a missing value be written instead of dropping the
                    // row.
                    if (axisCount > 1)
                    {
                        for (int j = 0; j < axisCount; j++)
                        {
                            actualEntry = new ExportDialog.ExportEntry
                            {
                                IsArray = true,
                                Pattern = String.Format("{0}[{1,2:d}]", list[i].Pattern, j),
                                ConvEnum = list[i].ConvEnum
                            };
                            newList.Add(actualEntry);
                        }
                    }
                    else
                    {
                        actualEntry = new ExportDialog.ExportEntry
                        {
                            Pattern = list[i].Pattern,
                            ConvEnum = list[i].ConvEnum
                        };
                        newList.Add(actualEntry);
                    }
                }


                //save actual loaded logfile under new name
                string file = Path.GetFileNameWithoutExtension(fileName);
                string fileExt = Path.GetExtension(fileName);
                string path = Path.GetDirectoryName(fileName);
                // The file sits next to fileName with the channel index before the extension, e.g.
                // export.txt becomes export.2.txt for index 2; an existing file is overwritten.
                string fileString = path + "\\" + file + "." + channelIndex.ToString() + fileExt;
                try
                {
                    using (var sw = new StreamWriter(fileString, false))
                    {
                        //write columns entries
                        string columnString = "";
                        int ii;
                        // Every column name is followed by a tab, because ii < Count always holds
                        // inside the loop; the rows use the same layout.
                        for (ii = 0; ii < newList.Count(); ii++)
                        {
                            columnString += newList[ii].Pattern;
                            if (ii < newList.Count())
                                columnString += "\t";
                        }
                        sw.Write(columnString);
                        sw.WriteLine();

                        int linesWritten = 0;
                        //write content
                        int lastFoundPos = -1;
                        TagInfo lastTagInfo = new TagInfo();
                        int last = 0;

                        // Second pass: one row per block of the channel, each value from the first
                        // hit of its column pattern inside the block.
                        while (true)
                        {
                            columnString = "";
                            int index = findNextIndexInTagList("BAHNFunctionBlockList#B#" + channelIndex.ToString(), ref lastFoundPos, ref lastTagInfo, ref last);
                            if (index == -1 || last == -1)
                                break;

                            //byte count column break signal
                            bool noSignalData = false;
                            for (ii = 0; ii < newList.Count(); ii++)
                            {
                                var index2 = HelperClass.IndexOfString(_sTextEdit, newList[ii].Pattern, index, StringComparison.Ordinal, false, false, false);
                                // A missing array column is written as -0, but a missing plain
                                // column drops the whole row, so a block without Satznummer or
                                // Programmzeile is not exported.
                                if (index2 == -1 || index2 > last)
                                {
                                    if (newList[ii].IsArray)
                                        columnString += "-0";
                                    else
                                        noSignalData = true;
                                }
                                else
                                {
                                    // AsFloatGerman swaps the decimal point for a comma, e.g. 1.5
                                    // becomes 1,5; other types write the text as read.
                                    string valueString = readStringOf(newList[ii].Pattern, index2);
                                    if (newList[ii].ConvEnum == ExportDialog.ExportEntry.ExportType.AsFloatGerman)
                                        valueString = valueString.Replace('.', ',');
                                    columnString += valueString;
                                }
                                if (ii < newList.Count())
                                    columnString += "\t";
                            }
                            if (!noSignalData)
                            {
                                sw.Write(columnString);
                                sw.WriteLine();
                            }

                            // Each channel fills a share of 100/_iKanaele (integer division) plus
                            // linesWritten/100/_iKanaele; with 2 channels and linesWritten 400 in
                            // the second channel this reports 50 + 2 = 52. linesWritten counts
                            // blocks, skipped rows included.
                            var percent = (Convert.ToDouble(linesWritten) / (100)) / _iKanaele;
                            OnProgressUpdate(this, new EventArgInt((ichkI - 1) * (100 / _iKanaele) + Convert.ToInt32(percent)));
                            linesWritten++;
                        }
                    }
                }
                catch (DirectoryNotFoundException)
                {
                    // DirectoryNotFoundException derives from IOException, so it must be caught
                    // first; after either message the loop goes on with the next channel.
                    _Err.MessageBox(GetTranslatedString("MSG8"), GetTranslatedString("MSGHeader6"), MessageBoxButtons.OK);
                }
                catch (IOException)
                {
                    _Err.MessageBox(GetTranslatedString("MSG9"), GetTranslatedString("MSGHeader6"), MessageBoxButtons.OK);
                }
            }
        }

       

    }
}
