/*
 * Turns sections of the loaded diagnostic text in _sTextEdit into trace objects and TreeView
 * nodes. The Analyse methods locate tagged blocks and fill shared lists (_AXVPDUTrace,
 * _MHFunctionTrace, _BFHistoryTrace, _BahnTrace, _MCMTrace, _TimeStampList), and the matching Show
 * methods read those lists, so a Show call only finds entries once its Analyse has run.
 * ShowCNCMessages, ShowVIEntries and ShowOpenLateSyncMFunctions parse and build nodes in a single
 * pass. Line-oriented blocks go through scanBlockLines and scanTraceLines, which hand each line
 * and its text position to a callback. Every node keeps a Position into the text so it can lead
 * back to its source line, and the TreeAttrib helpers and the two nested classes carry display and
 * dependency settings for nodes and status descriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Dynamic;
using System.Linq;
using System.Windows.Forms;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

using System.Diagnostics;
using Diagdata;

namespace Diagdata.Model
{
    /// <summary>
    /// Reference to TreeView Nodes
    /// </summary>
    public partial class FileReader
    {
        #region »defines« ===========================================================

        /// <summary>
        /// Separator sets passed to String.Split and similar calls across the FileReader partial
        /// class; as static readonly fields they are created once for the type rather than on each
        /// split.
        /// </summary>
        static readonly char[] SEP_GCMStream                 = new char[] { '[', ']', ':', ' ', '/', '\t' };

        static readonly char[] SEP_Comma                     = new char[] { ',' };
        static readonly char[] SEP_Equal                     = new char[] { '=' };
        static readonly char[] SEP_Doublepoint               = new char[] { ':' };
        static readonly char[] SEP_P4Token                   = new char[] { ' ', '/', ':', '=' };
        static readonly char[] SEP_Tag                       = new char[] { '#', '[', ']' };

        /// <summary>
        /// Ends a word at whitespace and also at brackets, comma, semicolon, dot and '&lt;', so a
        /// token written directly before such a character is cut off cleanly.
        /// </summary>
        static readonly char[] SEP_WhiteSpacePattern         = new char[] { '\t', ' ', '\n', '\r', '[', ']', ',', ';', '.', '<' };
        /// <summary>
        /// Holds the minus sign and the ten decimal digits, which are all the characters that can
        /// begin a signed decimal integer.
        /// </summary>
        static readonly char[] SEP_DigitPattern              = new char[] { '-', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        /// <summary>
        /// Splits on '\n' only, so with CRLF text each line keeps a trailing '\r'; callers that
        /// Trim the line or its words remove it.
        /// </summary>
        static readonly char[] SEP_Ln                        = new char[] { '\n' };
        static readonly char[] SEP_Blank                     = new char[] { ' ' };
        static readonly char[] SEP_DoubleCross               = new char[] { '#' };

        #endregion

        #region »private functions« =================================================

        /// <summary>
        /// Identifiziert die PDUs zu den Kanälen und Achsen
        /// </summary>
        private void AnalysePDUAXVHistory()
        {
            // Receive the start and end positions of the AxisPDULog block in _sTextEdit from
            // findStartAndEndIndex; every capture kept below must lie inside this range.
            int iGCMDecoderStart = 0, iGCMDecoderEnd = 0;
            // Splitting at blanks, colons, parentheses and commas turns a PDU line into bare
            // words, so a value written as "(4)" or "4," arrives as "4".
            char[] szSepB1 = { ' ', ':', '(', ')', ',' };

            //log_achs_nr:           4,14
            //log_achs_nr.:          4,14
            //log_achs_nr[0]:        4

            //log_spdl_nr:                 16
            //log_spdl_nr.:                16
            //log_spdl_nr[0]:               1

            if (findStartAndEndIndex("AxisPDULog#B#", ref iGCMDecoderStart, ref iGCMDecoderEnd) == false)
                return;

            // Shared by every AXV_PDU_Trace built in this run and passed by ref, so each
            // constructor sees, and may change, the value left by the previous one.
            var firstTime = true;
            List<Capture> CaptureList = new List<Capture>();
            // Matches "t_" followed by two or three letters from the set i, n, o, u, t and a
            // colon, which covers the "t_in:" and "t_out:" headers; each match starts one PDU
            // record.
            Regex regex = new Regex(@"t_[inout]{2,3}:");

            // Matches begins at the block start but runs to the end of the text, which is why the
            // inner loop keeps only captures before iGCMDecoderEnd.
            foreach (Match match in regex.Matches(_sTextEdit, iGCMDecoderStart))
            {
                // The pattern has no groups, so only group 0 exists; asking GroupCollection for a
                // missing group number returns an unsuccessful group with an empty Value, which
                // ends this loop after group 0.
                for (int i = 0; !string.IsNullOrEmpty(match.Groups[i].Value); i++)
                {
                    var Captures = match.Groups[i].Captures;
                    for (int j = 0; j < Captures.Count; j++)
                    {
                        var capture = Captures[j];
                        // Matches arrive in text order, so CaptureList stays sorted by Index,
                        // which the record boundaries below rely on.
                        if (capture.Index >= iGCMDecoderStart && capture.Index < iGCMDecoderEnd)
                        {
                            CaptureList.Add(capture);
                        }
                    }
                }
            }

            // Each record runs from its own header to the next header, and the last one runs to
            // the block end.
            for (int index = 0; index < CaptureList.Count; index++)
            {
                int linesEndPos;
                var capture = CaptureList[index];
                // Holds up to 64 logical axis numbers for the record; init(-1) is called on it,
                // and -1 is the end marker at which every later loop over the array stops.
                int[] achsnr = new int[64];
                achsnr.init(-1);
                // Example: headers at 100 and 250 give records [100,250) and [250,iGCMDecoderEnd).
                if (index < CaptureList.Count - 1)
                {
                    linesEndPos = CaptureList[index + 1].Index;
                }
                else
                {
                    linesEndPos = iGCMDecoderEnd;
                }
                try
                {
                    { //Achsnummer
                        int loopIndex = 0;
                        bool isArray = false;
                        string searchstring = "";

                        // German dumps spell the key log_achs_nr and others log_axis_nr; the
                        // choice follows _bDeutsch only.
                        string log_achs_nr_word = "log_axis_nr";
                        if (_bDeutsch)
                        {
                            log_achs_nr_word = "log_achs_nr";
                        }

                        try
                        {
                            // The count argument limits each search to the current record. The
                            // three spellings shown in the comments above are tried in order:
                            // "word:", then "word.:", then the indexed array form "word[".
                            if (_sTextEdit.IndexOf(log_achs_nr_word + ":", capture.Index, linesEndPos - capture.Index) != -1)
                            {
                                searchstring = log_achs_nr_word + ":";
                            }
                            else if (_sTextEdit.IndexOf(log_achs_nr_word + ".:", capture.Index, linesEndPos - capture.Index) != -1)
                            {
                                searchstring = log_achs_nr_word + ".:";
                            }
                            else if (_sTextEdit.IndexOf(log_achs_nr_word + "[", capture.Index, linesEndPos - capture.Index) != -1)
                            {
                                searchstring = log_achs_nr_word + "[";
                                isArray = true;
                            }

                            // Defaults the first slot to 0, so a record with no axis key, or one
                            // whose read throws, still yields exactly one trace with axis 0, which
                            // the by-axis view later leaves out.
                            achsnr[0] = 0;

                            if (searchstring != "")
                            {
                                if (!isArray)
                                {
                                    // A single value is read after the key, starting from the
                                    // record header; loopIndex gets a position that only the array
                                    // branch checks.
                                    achsnr[0] = readNumberOf(searchstring, capture.Index, out loopIndex);
                                }
                                else
                                {
                                    // Reads "word[0]:", "word[1]:" and so on. It stops when the
                                    // position found passes the record end or the value is 0, and
                                    // marks that slot -1. Example: [0]:4 and [1]:14, with the next
                                    // [2] lying in a later record, gives {4, 14, -1, ...}.
                                    for (int i = 0; i < 64; i++)
                                    {
                                        achsnr[i] = readNumberOf(searchstring + i + "]:", capture.Index, out loopIndex);
                                        if (loopIndex > linesEndPos || achsnr[i] == 0)
                                        {
                                            achsnr[i] = -1;
                                            break;
                                        };
                                    }
                                }
                            }

                        }
                        catch
                        {
                        }
                    }

                    bool inDirection;
                    long time;
                    int senderNo, receiverNo;
                    string sender, receiver, text, bfClass, mdData;
                    try
                    { //Decodierte Daten
                        // Only the exact header "t_in:" counts as incoming; every other header is
                        // treated as outgoing.
                        inDirection = capture.ToString() == "t_in:";
                        time = readNumberInt64(capture.ToString(), capture.Index);

                        String[] lines = _sTextEdit.Substring(capture.Index, linesEndPos - capture.Index).
                                                                Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);
                        if (lines.Length < 4)
                        {
                            continue;
                        }

                        String[] senderWords = lines[0].Split(szSepB1, StringSplitOptions.RemoveEmptyEntries);
                        String[] receiverWords = lines[1].Split(szSepB1, StringSplitOptions.RemoveEmptyEntries);
                        String[] textWords = lines[3].Split(szSepB1, StringSplitOptions.RemoveEmptyEntries);

                        // A failed int.Parse or a missing word throws into the catch below. That
                        // catch resets every field, so the record still becomes traces with empty
                        // texts and -1 numbers instead of being dropped.
                        senderNo = int.Parse(senderWords[3]);
                        sender = senderWords[4].Substring("_", 0, 2);
                        receiverNo = int.Parse(receiverWords[1]);
                        receiver = receiverWords[2].Substring("_", 0, 2);
                        text = textWords[0].Substring("_", 0, 1);

                        if (textWords.Length >= 3)
                        {
                            bfClass = textWords[2];
                        }
                        else
                        {
                            bfClass = "";
                        }

                        if (text == "SEND_MD_DATA" && lines.Length >= 6)
                        {
                            mdData = lines[5].Trim().Replace("Data: ", "");
                        }
                        else if (text == "INTPR_ACHS_MDS" && lines.Length >= 7)
                        {
                            mdData = lines[6].Trim().Replace("filename: ", "");
                        }
                        else if (text == "INTPR_ACHS_KW" && lines.Length >= 6)
                        {
                            mdData = lines[5].Trim().Replace("filename: ", "");
                        }
                        else
                        {
                            mdData = "";
                        }
                    }
                    catch
                    {
                        // Fallback values for a record whose decoding failed; inDirection true
                        // makes the channel lookup below use the empty sender.
                        inDirection = true;
                        time = 0;
                        senderNo = -1;
                        sender = "";
                        receiverNo = -1;
                        receiver = "";
                        text = "";
                        bfClass = "";
                        mdData = "";
                    }

                    int channel;
                    string sPath = "";

                    try
                    {
                        // The channel comes from the partner on the local side: the sender for
                        // incoming PDUs and the receiver for outgoing ones, each cut with the
                        // Substring extension taking "_".
                        if (inDirection)
                        {
                            sPath = sender.Substring("_", 0, 1);
                        }
                        else
                        {
                            sPath = receiver.Substring("_", 0, 1);
                        }

                        // Only a part that starts with a digit is parsed. Anything else gives
                        // channel 0, and so does a part such as "3x", where int.Parse throws into
                        // the catch.
                        if (!string.IsNullOrEmpty(sPath) && sPath.Length > 0 && char.IsDigit(sPath[0]))
                        {
                            channel = int.Parse(sPath);
                        }
                        else
                        {
                            channel = 0;
                        }
                    }
                    catch
                    {
                        channel = 0;
                    }

                    // Builds the axis list shown on the first trace. Example: {4, 14, -1} gives "
                    // (" then " (4" then " (4,14" then " (4,14)". Zero entries are left out.
                    var sArray = " (";
                    for (int i = 0; i < 64; i++)
                    {
                        if (achsnr[i] == -1)
                        {
                            break;
                        }
                        if (achsnr[i] != 0)
                        {
                            if (i == 0)
                                sArray += achsnr[i].ToString();
                            else
                                sArray += "," + achsnr[i].ToString();
                        }
                    }
                    sArray += ")";
                    // A length of 3 means nothing was added to " ()", so a record without axis
                    // numbers shows no list at all.
                    if (sArray.Length == 3)
                    {
                        sArray = "";
                    }

                    // Creates one trace per axis number up to the -1 marker. The first trace
                    // carries the axis list, and the others are flagged mFollowAxis so the time
                    // and channel views can show the record only once.
                    for (int i = 0; i < 64; i++)
                    {
                        if (achsnr[i] == -1)
                        {
                            break;
                        }
                        // capture.Index is stored as the trace position, so every trace of a
                        // record points at the same header in the text.
                        AXV_PDU_Trace trace = new AXV_PDU_Trace(time, capture.Index, ref firstTime);
                        if (i == 0)
                        {
                            trace.mAxisList = sArray;
                        }
                        else
                        {
                            trace.mFollowAxis = true;
                        }

                        trace.InDirection = inDirection;
                        trace.mLogAxisNo = achsnr[i];

                        trace.mSenderNo = senderNo;
                        trace.mSender = sender;

                        trace.mReceiverNo = receiverNo;
                        trace.mReceiver = receiver;

                        trace.Text = text;
                        trace.mBFClass = bfClass;

                        trace.Channel = channel;
                        trace.mMdData = mdData;
                        // Traces are appended in record order, which is the text order that
                        // ShowPDUAXVHistory lists them in.
                        _AXVPDUTrace.Add(trace);
                    }
                }
                catch { continue; }
            }
        }


        /// <summary>
        /// Zeigt die PDUs zu den Kanälen und Achsen an
        /// </summary>
        /// <param name="nodecollTV_1"></param>
        private void ShowPDUAXVHistory(TreeNodeCollection nodecollTV_1)
        {
            // Lists the leading traces in the order they were read from the text; follow-axis
            // duplicates are left out.
            TreeNodeCollection tempNodes = nodecollTV_1.addTreeNode(new IndexTreeNode(GetTranslatedString("Sortiert nach Zeitpunkt")));
            foreach (var PDUtrace in _AXVPDUTrace)
            {
                // Einträge ohne Folgeachsen
                if (!PDUtrace.mFollowAxis)
                {
                    IndexTreeNode node = new IndexTreeNode(PDUtrace.DefaultText, true)
                    {
                        Position = PDUtrace.Index,
                    };

                    // Only the first matching Hole* check applies (Dec, then BAVO, then IPO). The
                    // node then depends on that wait flag, resolved against the trace's channel.
                    if (PDUtrace.HoleDecAchsen())
                    {
                        node.AddDependencyFor = BFStateFlag.WARTE_AUF_ACHSE_DEC;
                        node.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
                        node.DependencyId = PDUtrace.Channel;
                    }
                    else
                    if (PDUtrace.HoleBAVOAchsen())
                    {
                        node.AddDependencyFor = BFStateFlag.WARTE_AUF_ACHSE_BAVO;
                        node.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
                        node.DependencyId = PDUtrace.Channel;
                    }
                    else
                    if (PDUtrace.HoleIPOAchsen())
                    {
                        node.AddDependencyFor = BFStateFlag.WARTE_AUF_ACHSE_IPO;
                        node.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
                        node.DependencyId = PDUtrace.Channel;
                    }
                    tempNodes.Add(node);
                }
            }

            // Neuen Block anlegen
            var groupbyAxis = _AXVPDUTrace.Cast<AXV_PDU_Trace>()
                .GroupBy(trace => trace.mLogAxisNo)
                .OrderBy(axisNo => axisNo.Key);

            // Groups all traces, follow-axis ones included, by logical axis number in ascending
            // order; GroupBy keeps read order inside each group. Each axis therefore lists every
            // PDU that names it.
            tempNodes = nodecollTV_1.addTreeNode(new IndexTreeNode(GetTranslatedString("Sortiert nach Achsen")));

            TreeNodeCollection axesOrSpindlesNodes;

            foreach (IGrouping<int, AXV_PDU_Trace> logaxis in groupbyAxis)
            {
                // Key 0 collects the records without an axis number and gets no folder.
                if (logaxis.Key != 0)
                {
                    axesOrSpindlesNodes = tempNodes.addTreeNode(AxisOrSpindleName(logaxis.Key));

                    foreach (var PDUtrace in logaxis)
                    {
                        // The axis number is left out of the text because the folder already names
                        // the axis.
                        IndexTreeNode node = new IndexTreeNode(PDUtrace.asDefaultTextNoAxisNumber(), true)
                        {
                            Position = PDUtrace.Index,
                        };
                        axesOrSpindlesNodes.Add(node);
                    }
                }
            }


            // Groups by channel in ascending order, including channel 0 for records whose channel
            // could not be read.
            var groupbyChannel = _AXVPDUTrace.Cast<AXV_PDU_Trace>()
                .GroupBy(trace => trace.Channel)
                .OrderBy(channelNo => channelNo.Key);

            tempNodes = nodecollTV_1.addTreeNode(new IndexTreeNode(GetTranslatedString("Sortiert nach Kanälen")));

            foreach (IGrouping<int, AXV_PDU_Trace> channel in groupbyChannel)
            {
                axesOrSpindlesNodes = tempNodes.addTreeNode("Kanal", channel.Key);

                foreach (var PDUtrace in channel)
                {
                    // As in the time view, only the first trace of each record is listed, so a
                    // multi-axis PDU appears once per channel.
                    if (!PDUtrace.mFollowAxis)
                    {
                        IndexTreeNode node = new IndexTreeNode(PDUtrace.DefaultText, true)
                        {
                            Position = PDUtrace.Index,
                        };
                        axesOrSpindlesNodes.Add(node);
                    }
                }
            }
        }




        /// <summary>
        /// Identifiziert die Meldungen der Sachbearbeiter
        /// </summary>
        private void AnalyseMFunctionHistory()
        {
            // Collects M/H function entries for channels 1 to _iKanaele, using the number mapped
            // by mChannelIndexTable as the tag number, and then for axis indexes 0 to _iAchsen-1.
            List<MHFunctionTrace> MHfunctionList = new List<MHFunctionTrace>();
            for (int i_kanal = 1; i_kanal <= _iKanaele; ++i_kanal)
            {
                var HLIdx = mChannelIndexTable[i_kanal];
                MHfunctionList.AddRange(scanCommandedMHFunctions("HLICommandedChannelMHs", HLIdx, true));
            }

            for (int i_achs = 0; i_achs < _iAchsen; ++i_achs)
            {
                MHfunctionList.AddRange(scanCommandedMHFunctions("HLICommandedAxisMHs", i_achs, false));
            }

            // Grouping by Time in ascending key order and flattening is a stable sort by time.
            // Entries with equal time keep their collection order: channels before axes, then read
            // order.
            var bytimerelation = MHfunctionList.Cast<MHFunctionTrace>()
                .GroupBy(trace => trace.Time)
                .OrderBy(time => time.Key);

            foreach (IGrouping<long, MHFunctionTrace> timegroup in bytimerelation)
            {
                foreach (var MH in timegroup)
                {
                    _MHFunctionTrace.Add(MH);
                }
            }
        }

        /// <summary>
        /// Findet die Überschriften für die CU's im HLI-Bereich in der gzip datei
        /// </summary>
        private bool o_findStartAndEnd_AchsIndex(string tagString, int extNumber, ref int startIndex, ref int endIndex) // Hilfsfunktion
        {
            // Fallback used when no numbered block exists. It takes the unnumbered "tag#B##" block
            // and narrows start and end to the section of one axis heading.
            if (findStartAndEndIndex(tagString + "#B##", ref startIndex, ref endIndex) == false)
            {
                return false;
            }
            else
            {
                // The block is copied and uppercased for matching; indexes found in the copy are
                // added to startIndex to turn them back into positions in _sTextEdit.
                string HLIContent = _sTextEdit.Substring(startIndex, endIndex - startIndex);
                HLIContent = HLIContent.ToUpper();
                // Matches "ACHS-INDEX", an optional blank or dot, ": " and up to eight digits.
                // Each match is one section heading.
                Regex regex = new Regex(@"ACHS\-INDEX[ \.]{0,1}\: [0-9]{0,8}");

                MatchCollection matchcol = regex.Matches(HLIContent);
                ArrayList CaptureList = new ArrayList();

                foreach (Match match in matchcol)
                {
                    for (int i = 0; !string.IsNullOrEmpty(match.Groups[i].Value); i++)
                    {
                        var Captures = match.Groups[i].Captures;
                        for (int j = 0; j < Captures.Count; j++)
                        {
                            var capture = Captures[j];
                            CaptureList.Add(capture);
                        }
                    }
                }
                // A heading is picked when its text contains the decimal digits of extNumber; the
                // first such heading in text order wins.
                var searchIndex = extNumber.ToString();

                for (int i = 0; i < CaptureList.Count; i++)
                {
                    if (CaptureList[i].ToString().IndexOf(searchIndex) != -1)
                    {
                        if (i + 1 < CaptureList.Count)
                        {
                            // endIndex must be set before startIndex changes, since both are
                            // computed from the block's start. For the last heading the end stays
                            // at the block end.
                            endIndex   = startIndex + ((Capture)CaptureList[i + 1]).Index;
                        }
                        startIndex = startIndex + ((Capture)CaptureList[i]).Index;
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Parses one HLI table of commanded M/H functions for a channel or axis into a list of
        /// entries. Not finding the block, a -1 bound or any exception all return what was gathered
        /// so far, often an empty list.
        /// </summary>
        private List<MHFunctionTrace> scanCommandedMHFunctions(string tagString, int extNumber, bool isChannel)
        {
            Int32 lineStartIndex = 0, lineEndIndex = 0;

            String o_tagString = tagString;
            // Begin and end tags are built with the number, for example "tag#B#3#" and "tag#E#3#".
            string bigString = o_tagString + "#B#" + extNumber.ToString() + "#";
            string smallString = o_tagString + "#E#" + extNumber.ToString() + "#";

            int logAxisNr;
            var Result = new List<MHFunctionTrace>();
            bool found = true;
            try
            {
                // Channels have no fallback. Axes try the ACHS-INDEX section inside the unnumbered
                // block.
                if (findStartAndEndIndex(bigString, smallString, ref lineStartIndex, ref lineEndIndex) == false)
                {
                    if (isChannel)
                    {
                        return Result;
                    }
                    else
                    if (o_findStartAndEnd_AchsIndex(o_tagString, extNumber, ref lineStartIndex, ref lineEndIndex) == false)
                    {
                        return Result;
                    }
                }

                if (lineStartIndex == -1 || lineEndIndex == -1)
                    return Result;

                // Channel entries keep the tag number; axis entries get the logical axis number,
                // which is 0 when no mapping exists.
                if (isChannel)
                {
                    logAxisNr = extNumber;
                }
                else
                {
                    logAxisNr = logAxisNumber(extNumber);
                }

                var lines = _sTextEdit.Substring(lineStartIndex, lineEndIndex - lineStartIndex).Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);

                lineStartIndex += bigString.Length + 5;

                for (int i = 0; i < lines.Length; i++)
                {
                    var words = lines[i].Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
                    int MHoffset = 0;   // Gibt die index Nummer der Mz in der Zeile an
                    int responsedix = -1; // Liefert die deliveredzeit
                    int delayedix = -1; // responsetime

                    // The word count selects the layout. With 7 or 8 words, word 1 is the delay,
                    // word 2 the response and word 4 the function name. With 3 to 6 words, only
                    // the name at word 2 is used. Any other count leaves MHoffset at 0 and the
                    // line is skipped.
                    if (words.Where(x => x != null).Count() >= 7 && words.Where(x => x != null).Count() <= 8)
                    {
                        MHoffset = 4;
                        responsedix = 2;
                        delayedix = 1;
                    }
                    else if (words.Where(x => x != null).Count() >= 3 && words.Where(x => x != null).Count() < 8)
                    {
                        MHoffset = 2;
                    }

                    // Only lines whose first word starts with a digit are entries, so headings are
                    // passed over. words[0] exists because at least three words were counted.
                    if (MHoffset != 0 && char.IsDigit(words[0][0]))
                    {
                        try
                        {
                            // Example: delay 20 and response 50 at commanded time 1000 give a
                            // commanded entry at 1020, a delivered_late entry at 1000 and a
                            // responsed entry at 1050. Without a delay column the single entry is
                            // marked delivered.
                            var commandedTime = long.Parse(words[0]);
                            try
                            {
                                MHFunctionTrace currentMH;
                                MHFunctionTrace.CmdTime timeFlag = MHFunctionTrace.CmdTime.delivered;
                                if (delayedix != -1)
                                {
                                    var delay = long.Parse(words[delayedix]);
                                    if (delay != 0)
                                    {
                                        currentMH = new MHFunctionTrace(commandedTime + delay, lineStartIndex, ref found, MHFunctionTrace.CmdTime.commanded, isChannel)
                                        {
                                            mText = words[MHoffset],
                                            mNumber = logAxisNr
                                        };
                                        Result.Add(currentMH);
                                        timeFlag = MHFunctionTrace.CmdTime.delivered_late;
                                    }
                                    else
                                    {
                                        // A zero delay folds both events into one
                                        // commanded_and_delivered entry.
                                        timeFlag = MHFunctionTrace.CmdTime.commanded_and_delivered;
                                    }
                                }
                                currentMH = new MHFunctionTrace(commandedTime, lineStartIndex, ref found, timeFlag, isChannel)
                                {
                                    mText = words[MHoffset],
                                    mNumber = logAxisNr
                                };
                                Result.Add(currentMH);
                                if (responsedix != -1)
                                {
                                    var response = long.Parse(words[responsedix]);
                                    // A response of 0 or -1 adds no responsed entry.
                                    if (response != 0 && response != -1)
                                    {
                                        currentMH = new MHFunctionTrace(commandedTime + response, lineStartIndex, ref found, MHFunctionTrace.CmdTime.responsed, isChannel)
                                        {
                                            mText = words[MHoffset],
                                            mNumber = logAxisNr
                                        };
                                        Result.Add(currentMH);
                                    }
                                }
                            }
                            catch { } //parse error
                        }
                        catch { } // only parse error
                    }
                    // Adds the line length plus one for the '\n' removed by Split, so
                    // lineStartIndex moves on to the start of the next kept line.
                    lineStartIndex += lines[i].Length + 1;
                }
                return Result;
            }
            catch { }
            return Result;
        }

        /// <summary>
        /// Bestimmt die startIndex der Tabellenposition
        /// </summary>
        private void commandedMHFunctionsPos(string tagString, int extNumber, out Int32 startIndex)
        {
            // Finds only the start position of a block, with the same ACHS-INDEX fallback as the
            // scan. When neither lookup succeeds, or one throws, startIndex keeps what the lookups
            // left in it, starting from 0.
            Int32 lineEndIndex = 0;
            String o_tagString = tagString;

            string bigString = o_tagString + "#B#" + extNumber.ToString() + "#";

            startIndex = 0;
            try
            {
                if (findStartAndEndIndex(bigString, ref startIndex, ref lineEndIndex) == false)
                {
                    o_findStartAndEnd_AchsIndex(o_tagString, extNumber, ref startIndex, ref lineEndIndex);
                };
            }
            catch { }
        }


        /// <summary>
        /// Interpretiert einen listeintrag der openMHFunctions aus dem opentrace-Tag
        /// </summary>
        private string listOpenMHFunctions(string[] lines, int minLineCount, int startLine, bool isChannel)
        {
            // Formats one open-function entry from its block lines. Returns "" when nothing is
            // open, "-err-" when the layout is too short, and otherwise "(open:n) " followed by
            // the open function and thread names.
            string entryResult = "";

            if (lines.Where(x => x != null).Count() < minLineCount)
                return "-err-";

            // The header line at startLine needs at least nine words. Words 1 and 2 are added to
            // give the open count, and words from 3 on are per-column masks.
            var words = lines[startLine].Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries); //start_indizes       

            if (words.Where(x => x != null).Count() < 9)
                return "-err-";
            else
            {
                int openThreadCount = int.Parse(words[1]) + int.Parse(words[2]);

                if (openThreadCount != 0)
                {
                    entryResult += "(open:" + openThreadCount.ToString() + ") ";
                    // The two lines after the next one give the function names and the thread
                    // names, one per column.
                    var funcLine = lines[startLine + 2].Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
                    var threadLine = lines[startLine + 3].Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);


                    // The column count is limited by both name lines and by the mask words. Words
                    // 3 onward are masks, so the count is the word count minus 4.
                    int countArray = Math.Min(Math.Min(funcLine.Where(x => x != null).Count(), threadLine.Where(x => x != null).Count()), words.Where(x => x != null).Count() - 4);
                    for (int i = 0; i < countArray; ++i)
                    {
                        // Mask 1 lists the function, and 2 or more lists the function and its
                        // thread. Example: masks "0 2" with names f0 f1 and t0 t1 append " +f1
                        // +t1".
                        int threadmask = int.Parse(words[i + 3]);

                        if (threadmask >= 1)
                        {
                            entryResult += " +" + funcLine[i];
                        }

                        if (threadmask >= 2)
                        {
                            entryResult += " +" + threadLine[i];
                        }
                    }
                }
            }
            return entryResult;
        }

        /// <summary>
        /// Zeigt die Open MH Functions von einem Opentrace-Tag an
        /// </summary>
        private string listOpenMHFunctions(string tagString, int extNumber, bool isChannel, out int startIndex)
        {
            // Finds the opentrace block for a channel or axis and formats it; startIndex returns
            // where the block begins. A missing block or any exception returns "".
            Int32 lineEndIndex = 0;
            String o_tagString = tagString;

            string bigString = o_tagString + "#B#" + extNumber.ToString() + "#";

            startIndex = 0;
            try
            {
                if (findStartAndEndIndex(bigString, ref startIndex, ref lineEndIndex) == false)
                {
                    if (isChannel)
                    {
                        return "";
                    }
                    else
                    if (o_findStartAndEnd_AchsIndex(o_tagString, extNumber, ref startIndex, ref lineEndIndex) == false)
                    {
                        return "";
                    }
                }

                if (startIndex == -1 || lineEndIndex == -1)
                    return "";

                var lines = _sTextEdit.Substring(startIndex, lineEndIndex - startIndex).
                                    Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);

                if (isChannel)
                {
                    return listOpenMHFunctions(lines, 9, 5, isChannel); // The subfunction returns "-err-" on error
                }
                return listOpenMHFunctions(lines, 6, 2, isChannel);
            }
            catch { }
            return "";
        }
        
        

        /// <summary>
        /// Shows the pending late-sync M functions of one spindle under a node for its logical
        /// spindle. Any failure along the way ends the method quietly, possibly after some nodes
        /// were added.
        /// </summary>
        private void ShowOpenLateSyncMFunctions(TreeNodeCollection nodecollTV_2, Int32 iSpindle)
        {
            try
            {
                // Matches one late-sync list entry. Split at blanks, word 9 is the M function
                // number that follows "M-Fkt.:".
                Regex regex = new Regex(@" late sync list pos +[0-9]+ :  Id: +[0-9]+ M-Fkt.: +[0-9]+ int_quit:   [0,1] ext_quit   [0,1]");
                CaptureCollection captures;
                Boolean bFirst = true;
                TreeNodeCollection SpindleNode = null;
                // Maps the spindle index to the logical spindle number used in the node text and
                // the interface tag.
                var spindleNumber = _iLogSpdlNrArray[iSpindle];
                Int32 iGCMDecoderEnd = -1;
                // Gives the start of the spindle's data block and fills its end. The regex matches
                // below run over this block, so node positions add iParentIndex.
                var iParentIndex = findIndexInTagList("SpindleData#B#" + iSpindle.ToString(), ref iGCMDecoderEnd);
                if (iParentIndex == -1 || iGCMDecoderEnd == -1)
                {
                    return;
                }
                var t = _sTextEdit.Substring(iParentIndex,iGCMDecoderEnd - iParentIndex);
                var ind = t.IndexOf("channel_idx");
                var tempIndex = -1;
                // The second word on the channel_idx line is the channel index; the
                // SpindleInterface tag below uses it plus one.
                var channelIndex = int.Parse(ReadLine(ind + iParentIndex, -1, out tempIndex).Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries)[1]);
                Int32 iGCMDecoderEnd2 = -1;
                var ind0 = findIndexInTagList("##SpindleInterface#B#" + spindleNumber.ToString() + "#" + (channelIndex+1).ToString() + "#", ref iGCMDecoderEnd2);
                if (iParentIndex == -1 || iGCMDecoderEnd2 == -1)
                {
                    return;
                }
                var t0 = _sTextEdit.Substring(ind0,iGCMDecoderEnd2 - ind0);

                // Reads the channel number shown in the node text from the interface block.
                var ch_nr = readNumberOf("channel_nr",ind0);

                foreach (Match match in regex.Matches(t))
                {
                    for (int i = 0; !string.IsNullOrEmpty(match.Groups[i].Value); i++)
                    {
                        captures = match.Groups[i].Captures;

                        for (int j = 0; j < captures.Count; j++)
                        {
                            var capture = captures[j];
                            // The spindle folder is created on the first match only, so spindles
                            // without late-sync entries get no node.
                            if (bFirst)
                            {
                                IndexTreeNode outerTvNode1 = new IndexTreeNode(GetTranslatedString("Log. Spindel") + spindleNumber.ToString(), true);
                                outerTvNode1.Position = iParentIndex + capture.Index;
                                SpindleNode = nodecollTV_2.addTreeNode(outerTvNode1);
                                bFirst = false;
                            }

                            String[] words = capture.ToString().Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
                            // Entries whose M function number is "0" are not shown.
                            if (words[9] != "0")
                            {
                                IndexTreeNode SpindleFunctionNode = new IndexTreeNode("M" + words[9] + " - " + GetTranslatedString("Kanal") + ch_nr, true);
                                SpindleFunctionNode.Position = iParentIndex + capture.Index;

                                // Three wait flags are assigned in turn through AddDependencyFor;
                                // the dependency resolves against the spindle index as an axis.
                                SpindleFunctionNode.AddDependencyFor = BFStateFlag.TECHNO_PROZ_AKTIV;
                                SpindleFunctionNode.AddDependencyFor = BFStateFlag.WAIT_TECHNO;
                                SpindleFunctionNode.AddDependencyFor = BFStateFlag.TRANSMIT_TO_PLC_NOT_POSSIBLE;
                                SpindleFunctionNode.DependencyType = ResolveNodeType.RNTYPE_AXIS;
                                SpindleFunctionNode.DependencyId = iSpindle;
                                SpindleNode.addTreeNode(SpindleFunctionNode);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Searches _iAchsNrArray linearly for the entry whose axisIndex equals the given index and
        /// returns its key, the logical axis number. Returns 0 when no entry matches.
        /// </summary>
        private Int32 logAxisNumber(Int32 axisIndex)
        {
            foreach (var item in _iAchsNrArray.Keys.ToArray())
            {
                if (_iAchsNrArray[item].axisIndex == axisIndex)
                {
                    return item;
                }
            }
            return 0;
        }

        /// <summary>
        /// Channel entries store the number from mChannelIndexTable, so i_kanal must be given in
        /// that numbering for entries to match.
        /// </summary>
        private void ShowChannelMHFunctions(TreeNodeCollection nodecollTV_1, Int32 i_kanal)
        {
            foreach (var trace in _MHFunctionTrace)
            {
                if (trace.mIsChannel && trace.mNumber == i_kanal)
                {
                    var temp = new IndexTreeNode(trace.LocalDefaultText, true)
                    {
                        Position = trace.Index
                    };
                    nodecollTV_1.addTreeNode(temp);
                }
            }
        }

        private void ShowAxisMHFunctions(TreeNodeCollection nodecollTV_1, Int32 i_axis)
        {
            // 0 means the index has no logical axis. Nothing is shown then, and entries stored
            // with number 0 are never shown.
            int logAxisNr = logAxisNumber(i_axis);
            if (logAxisNr == 0) return;

            foreach (var trace in _MHFunctionTrace)
            {
                if (!trace.mIsChannel && trace.mNumber == logAxisNr)
                {
                    var temp = new IndexTreeNode(trace.LocalDefaultText, true)
                    {
                        Position = trace.Index
                    };
                    nodecollTV_1.addTreeNode(temp);
                }
            }
        }

        /// <summary>
        /// Geht die Zeilen aller Blöcke eines Tags durch: je Zeile ein Aufruf mit Tag, Zeilenanfang und
        /// Zeile; eine Zeile, die nicht gelesen werden kann, wird übersprungen
        /// </summary>
        private void scanBlockLines(string tagPattern, Action<TagInfo, int, string> addLine)
        {
            // tagRef, tagInfo and endIndex are the search cursor. findNextIndexInTagList updates
            // them by ref, so each call continues after the previous block until it returns -1.
            var tagRef = -1;
            var tagInfo = new TagInfo();
            var endIndex = -1;
            int startIndex;
            while ((startIndex = findNextIndexInTagList(tagPattern, ref tagRef, ref tagInfo, ref endIndex)) != -1)
            {
                // The last block of the dump has no following tag and runs to the end of the text,
                // as in findStartAndEndIndex.
                if (endIndex == -1)
                    endIndex = _sTextEdit.Length;
                // p follows the start of each line in the dump text, so each entry points back to
                // its line. Empty lines are kept by the split, so p stays in step with the text.
                var p = startIndex;
                // Lines keep their '\r' here; the callback decides how to trim.
                foreach (var line in _sTextEdit.Substring(startIndex, endIndex - startIndex).Split(SEP_Ln))
                {
                    try
                    {
                        addLine(tagInfo, p, line);
                    }
                    catch { } // parse error: only this line is skipped
                    p += line.Length + 1;
                }
            }
        }

        /// <summary>
        /// Liest die Trace-Zeilen aller Blöcke eines Tags: je Zeile ein Eintrag mit Tick und Text
        /// </summary>
        private void scanTraceLines(string tagPattern, Action<int, long, string> addEntry)
        {
            // Splitting with a count of 2 keeps the rest of the line whole. Example: "  1234 BF
            // started" gives tick 1234 and text "BF started". A first word such as "12ab" makes
            // long.Parse throw, and scanBlockLines skips that line.
            scanBlockLines(tagPattern, (tagInfo, position, line) =>
            {
                // The tick is the first word, the rest of the line is the text.
                var words = line.Trim().Split(SEP_Blank, 2, StringSplitOptions.RemoveEmptyEntries);
                // Only lines that start with a digit are entries; the tag line and headings are
                // skipped.
                if (words.Length != 0 && char.IsDigit(words[0][0]))
                {
                    addEntry(position, long.Parse(words[0]), words.Length > 1 ? words[1].Trim() : "");
                }
            });
        }

        /// <summary>
        /// Liest die LogHistory eines BF (Decoder, BAVO, BAHN, CHANNEL, AXV, LR)
        /// </summary>
        private void AnalyseLogHistory(string tagPattern, string bfClassName, int channel)
        {
            // One first flag is shared by every block of the tag, so it is set only once for the
            // whole history.
            var first = true;
            scanTraceLines(tagPattern, (position, time, text) =>
            {
                // Channel entries get their own type: AnalyseAxesUsage reads SUSPEND and
                // UNSUSPEND from them.
                if (bfClassName == "CHANNEL")
                {
                    _BFHistoryTrace.Add(new BFChannelHistory(time, position, ref first, channel, text, bfClassName));
                }
                else
                {
                    _BFHistoryTrace.Add(new BFHistory(time, position, ref first, channel, text, bfClassName));
                }
            });
        }

        /// <summary>
        /// Liest die BAHN LogHistory der Kanäle
        /// </summary>
        private void AnalyseBahnHistory()
        {
            // Each channel gets its own first flag and stores the mapped channel number, which
            // ShowBahnTrace compares against.
            for (int i_kanal = 1; i_kanal <= _iKanaele; ++i_kanal)
            {
                var channelNr = mChannelIndexTable[i_kanal];
                var first = true;
                scanTraceLines("BAHNLogging#B#" + channelNr + "#", (position, time, text) =>
                    _BahnTrace.Add(new BahnTrace(BahnTrace.BahnTraceType.LogHistory, time, position, ref first, channelNr, text)));
            }
        }

        /// <summary>
        /// Liest die Sync+Lift Änderungen der Kanäle
        /// </summary>
        private void AnalyseLiftProtocol()
        {
            // Same scan as the BAHN history, but entries are typed LiftSync so both kinds can
            // share _BahnTrace.
            for (int i_kanal = 1; i_kanal <= _iKanaele; ++i_kanal)
            {
                var channelNr = mChannelIndexTable[i_kanal];
                var first = true;
                scanTraceLines("BAHNSyncChange#B#" + channelNr + "#", (position, time, text) =>
                    _BahnTrace.Add(new BahnTrace(BahnTrace.BahnTraceType.LiftSync, time, position, ref first, channelNr, text)));
            }
        }

        /// <summary>
        /// Channel is the number mapped by mChannelIndexTable, so i_kanal must use that numbering.
        /// </summary>
        private void ShowBahnTrace(TreeNodeCollection nodecollTV_1, Int32 i_kanal)
        {
            // Log entries and lift changes of the channel are listed together in time order;
            // entries with equal time keep the order in which they were read.
            foreach (var trace in _BahnTrace.Where(trace => trace.Channel == i_kanal).OrderBy(trace => trace.Time))
            {
                var temp = new IndexTreeNode(trace.LocalDefaultText, true)
                {
                    Position = trace.Index
                };
                nodecollTV_1.addTreeNode(temp);
            }
        }

        /// <summary>
        /// Liest die MCM Transitionen der Kanäle
        /// </summary>
        private void AnalyseMCMEntries()
        {
            // One entry per MCM transition line, per channel, each channel with its own first
            // flag.
            for (int i_kanal = 1; i_kanal <= _iKanaele; ++i_kanal)
            {
                var channelNr = mChannelIndexTable[i_kanal];
                var first = true;
                scanTraceLines("MCMHistory#B#" + channelNr + "#", (position, time, text) =>
                {
                    // Active mode and state, then the new mode and state; the rest of the line is
                    // the parameter, empty when the line has none. A line with fewer than four
                    // words throws here and is skipped.
                    var words = text.Split(SEP_Blank, 5, StringSplitOptions.RemoveEmptyEntries);
                    // Example: "AUTO RUN MAN STOP p1 p2" gives active AUTO/RUN, new MAN/STOP and
                    // parameter "p1 p2".
                    var activeMode = words[0];
                    var activeState = words[1];
                    var mode = words[2];
                    var state = words[3];
                    _MCMTrace.Add(new MCMHistory(time, position, ref first)
                    {
                        mChannel = channelNr,
                        mActiveMode = activeMode,
                        mActiveState = activeState,
                        mMode = mode,
                        mState = state,
                        mParameter = words.Length > 4 ? words[4].Trim() : ""
                    });
                });
            }
        }

        /// <summary>
        /// Lists the transitions in read order, filtered by the mapped channel number.
        /// </summary>
        private void ShowMCMEntries(TreeNodeCollection nodecollTV_1, Int32 i_kanal)
        {
            foreach (var trace in _MCMTrace)
            {
                if (trace.mChannel == i_kanal)
                {
                    var temp = new IndexTreeNode(trace.LocalDefaultText, true)
                    {
                        Position = trace.Index
                    };
                    nodecollTV_1.addTreeNode(temp);
                }
            }
        }

        /// <summary>
        /// Liest den Meldungspuffer der CNC und zeigt die Meldungen an
        /// </summary>
        private void ShowCNCMessages(TreeNodeCollection nodecollTV_1)
        {
            // Parses and shows in one pass. Each message is stored in _MsgTrace and also added as
            // a node.
            var first = true;
            scanTraceLines("MsgBuffer#B#", (position, time, text) =>
            {
                // Channel, syn flag (1 synchronous, 0 from the SDA), message number, then the
                // message text.
                var words = text.Split(SEP_Blank, 4, StringSplitOptions.RemoveEmptyEntries);
                // Example: "2 1 17 Some text" gives channel 2, synchronous, number 17, message
                // "Some text". Fewer than three words or a non-numeric field throws, and the line
                // is skipped.
                var channel = int.Parse(words[0]);
                var syn = int.Parse(words[1]) != 0;
                var number = int.Parse(words[2]);
                var msg = new MSG_Trace(time, position, ref first)
                {
                    channel = channel,
                    syn = syn,
                    number = number,
                    message = words.Length > 3 ? words[3].Trim() : ""
                };
                _MsgTrace.Add(msg);
                var temp = new IndexTreeNode(msg.DefaultText, true)
                {
                    Position = msg.Index
                };
                nodecollTV_1.addTreeNode(temp);
            });
        }

        /// <summary>
        /// Zeigt den Trace der VI Variablen an
        /// </summary>
        private void ShowVIEntries(TreeNodeCollection nodecollTV_1)
        {
            // Nothing is stored. Each node shows the formatted time stamp followed by the rest of
            // the line and points at that line.
            scanTraceLines("VIVariableTrace#B#", (position, time, text) =>
            {
                var temp = new IndexTreeNode(TimeBase.Singleton.asTimeStamp(time) + " " + text, true)
                {
                    Position = position
                };
                nodecollTV_1.addTreeNode(temp);
            });
        }

        /// <summary>
        /// Zeitstempel der Abstandsregelung
        /// </summary>
        private void AnalyseDistanceControl()
        {
            // One event per line that starts with a tick.
            MatchInTag("(?m)^ *[0-9][^\n]*", "BahnDistCtrl#B#", new MatchFunctionWithTagInfo(scanMatch_DistanceControl), LRTimeStamp.TimeStampEnum.LR_dist_ctrl);
        }

        /// <summary>
        /// Called for each line match in the BahnDistCtrl block. Any exception, such as a
        /// non-numeric tick, drops that line only.
        /// </summary>
        private void scanMatch_DistanceControl(string matchString, int captureIndex, LRTimeStamp.TimeStampEnum eventType, TagInfo retVal)
        {
            try
            {
                var words = matchString.Trim().Split(SEP_Blank, 2, StringSplitOptions.RemoveEmptyEntries);
                var time = long.Parse(words[0]);
                // A zero time is treated as not recorded and skipped.
                if (time == 0)
                    return;
                // The tag carries the channel in P1 and the logical axis in P2, as the BAHN axis
                // offsets do.
                _TimeStampList.Add(new LRTimeStamp(captureIndex, retVal.P2, time, eventType, words.Length > 1 ? words[1].Trim() : ""));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Entfernt von unten her alle Knoten ohne Textposition und ohne Unterknoten
        /// </summary>
        private void RemoveAllEmptyTreeNodes(TreeNodeCollection nodecollTV_1)
        {
            // Backwards, so removing a node does not shift the ones still to be visited; the
            // children go first, so a folder that becomes empty is removed as well.
            for (int i = nodecollTV_1.Count - 1; i >= 0; i--)
            {
                // A node whose children were all removed has zero children after this call, so it
                // can be removed in the same pass.
                RemoveAllEmptyTreeNodes(nodecollTV_1[i].Nodes);
                // Nodes that are not IndexTreeNode are never removed. Position -1 marks a node
                // without a text position.
                var node = nodecollTV_1[i] as IndexTreeNode;
                if (node != null && node.Position == -1 && node.Nodes.Count == 0)
                {
                    nodecollTV_1.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Klappt die Knoten bis zur Ebene level auf
        /// </summary>
        private void ExpandNodesToLevel(TreeNodeCollection nodecollTV_1, int level)
        {
            // Level 1 expands only the nodes of this collection. A negative level never reaches 0,
            // so it expands the whole subtree.
            if (level == 0)
                return;
            foreach (TreeNode node in nodecollTV_1)
            {
                node.Expand();
                ExpandNodesToLevel(node.Nodes, level - 1);
            }
        }


        /// <summary>
        /// The TreeAttrib helpers share one signature, taking the node and a parameter array. Most
        /// of them ignore the parameters and only set display or dependency fields.
        /// </summary>
        private void TreeAttrib_BAHNDiagData(IndexTreeNode treeNode, object[] parameter)
        {
            treeNode.AddDependencyFor = BFStateFlag.WAIT_BEWEG_FORTS;
        }

        private void TreeAttrib_DecoderTrace_B(IndexTreeNode treeNode, object[] parameter)
        {
            // Zero visible lines for a begin node of the decoder trace.
            treeNode.visibleLines = 0;
        }

        private void TreeAttrib_DecoderTrace_E(IndexTreeNode treeNode, object[] parameter)
        {
            // End nodes search for the translated word "Trace", select the line and show 25 lines.
            treeNode.SearchString = GetTranslatedString("Trace");
            treeNode.selectLine = true;
            treeNode.visibleLines = 25;

            treeNode.AddDependencyFor = BFStateFlag.WAIT_FOR_SYNC;
            treeNode.AddDependencyFor = BFStateFlag.WAIT_FOR_FLUSH_SYNC;
            treeNode.AddDependencyFor = BFStateFlag.WAIT_FOR_SIGNAL;
            treeNode.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
            // parameter[0] must hold a boxed Int32 channel number; any other type makes the cast
            // throw.
            treeNode.DependencyId = (Int32)parameter[0];
        }

        private void TreeAttrib_PosCtrlAxisData(IndexTreeNode treeNode, object[] parameter)
        {
            // Marks the node for the position-control table view; the retain variant below uses
            // the retain table.
            treeNode.EntryType = IndexTreeNode.NodeEntry.LRTable;
        }

        private void TreeAttrib_PosCtrlAxisRetainData(IndexTreeNode treeNode, object[] parameter)
        {
            treeNode.EntryType = IndexTreeNode.NodeEntry.LRRetainTable;
        }

        private void TreeAttrib_HLIChannelCUs(IndexTreeNode treeNode, object[] parameter)
        {
            // Registers the node for two wait flags; the shorter variant below registers only the
            // first.
            treeNode.AddDependencyFor = BFStateFlag.WAITING_FOR_ALL_MICRO_BLOCKS_WRITEABLE;
            treeNode.AddDependencyFor = BFStateFlag.WAIT_SUSPEND_AXIS_OUTPUT;
        }

        private void TreeAttrib_HLIChCUs(IndexTreeNode treeNode, object[] parameter)
        {
            treeNode.AddDependencyFor = BFStateFlag.WAITING_FOR_ALL_MICRO_BLOCKS_WRITEABLE;
        }

        // Fixiert die Zeilenweise Auflistung von Zeitstempeln als WindowsForm-Tabelle
        private void TreeAttrib_SpindleCycleProtocol(IndexTreeNode treeNode, object[] parameter)
        {
            // The five CycleTable helpers are identical and differ only in the tag they are
            // attached to.
            treeNode.EntryType = IndexTreeNode.NodeEntry.CycleTable;
        }

        // Fixiert die Zeilenweise Auflistung von Zeitstempeln als WindowsForm-Tabelle
        private void TreeAttrib_BAHNCycleProtocol(IndexTreeNode treeNode, object[] parameter)
        {
            treeNode.EntryType = IndexTreeNode.NodeEntry.CycleTable;
        }

        // Fixiert die Zeilenweise Auflistung von Zeitstempeln als WindowsForm-Tabelle
        private void TreeAttrib_BAHNSyncConditions(IndexTreeNode treeNode, object[] parameter)
        {
            treeNode.EntryType = IndexTreeNode.NodeEntry.CycleTable;
        }

        // Fixiert die Zeilenweise Auflistung von Zeitstempeln als WindowsForm-Tabelle
        private void TreeAttrib_BAHNEdmDiag(IndexTreeNode treeNode, object[] parameter)
        {
            treeNode.EntryType = IndexTreeNode.NodeEntry.CycleTable;
        }

        // Fixiert die Zeilenweise Auflistung von Zeitstempeln als WindowsForm-Tabelle
        private void TreeAttrib_ConveyorProtocol(IndexTreeNode treeNode, object[] parameter)
        {
            treeNode.EntryType = IndexTreeNode.NodeEntry.CycleTable;
        }

        #endregion

        #region »private subclass« ==================================================

        /// <summary>
        /// Describes one BF state flag: whether it waits, its English and German texts and an
        /// optional list of flags it depends on.
        /// </summary>
        private class BFStatus
        {
            public BFStateFlag bfFlag;
            /// <summary>
            /// Stays null unless a constructor with depForList is used.
            /// </summary>
            public ArrayList bfHasDependencyFor;
            public Flg bfWait;
            public string bfStatusStringE;
            public string bfStatusStringD;

            public BFStatus(BFStateFlag flag, Flg bWait, String statusStringE, String statusStringD)
            {
                bfFlag = flag;
                bfWait = bWait;
                bfStatusStringE = statusStringE;
                bfStatusStringD = statusStringD;
            }

            public BFStatus(BFStateFlag flag, Flg bWait, String statusStringE, String statusStringD, ArrayList depForList) :
                this(flag, bWait, statusStringE, statusStringD)
            {
                bfHasDependencyFor = depForList;
            }

            /// <summary>
            /// With one text, both the English and the German string get the same value.
            /// </summary>
            public BFStatus(BFStateFlag flag, Flg bWait, String statusStringE) :
                this(flag, bWait, statusStringE, statusStringE)
            {
            }

            public BFStatus(BFStateFlag flag, Flg bWait, String statusStringE, ArrayList depForList) :
                this(flag, bWait, statusStringE, statusStringE)
            {
                bfHasDependencyFor = depForList;
            }

        }

        private partial class HLI_Ctrl_Unit
        {
            /// <summary>
            /// Describes one HLI control unit by id, type, readable name, tooltip, interface list
            /// and optional dependency list.
            /// </summary>
            public String hliName;                                // Controll-Unit in lesbar
            public String TooltipText;
            public Int32 hliID;
            public HLI_CU_Type hliCUType;
            /// <summary>
            /// Static, so each constructor call overwrites the single value shared by all
            /// instances.
            /// </summary>
            static HLI_STOP_IF hliWaitIf0;
            public System.Collections.ArrayList hliInterfaceList;
            /// <summary>
            /// Set only by the constructors that take depForList; otherwise it stays null.
            /// </summary>
            public System.Collections.ArrayList bfHasDependencyFor;

            public HLI_Ctrl_Unit(Int32 id, HLI_CU_Type CUType, string name,
                                 HLI_STOP_IF bWaitIfX,
                                 System.Collections.ArrayList interfaceList)
            {
                hliName = name;
                hliID = id;
                hliCUType = CUType;
                hliWaitIf0 = bWaitIfX;
                hliInterfaceList = interfaceList;
                // The tooltip defaults to "" and is replaced only by the constructors that take
                // hooverText.
                TooltipText = "";
            }

            public HLI_Ctrl_Unit(Int32 hliId, HLI_CU_Type CUType, string name,
                                 HLI_STOP_IF bWaitIfX,
                                 System.Collections.ArrayList interfaceList,
                                 System.Collections.ArrayList depForList) :
                this(hliId, CUType, name, bWaitIfX, interfaceList)
            {
                bfHasDependencyFor = depForList;
            }

            public HLI_Ctrl_Unit(Int32 hliId, HLI_CU_Type CUType, string name, string hooverText,
                                 HLI_STOP_IF bWaitIfX,
                                 System.Collections.ArrayList interfaceList) :
                this(hliId, CUType, name, bWaitIfX, interfaceList)
            {
                TooltipText = hooverText;
            }

            public HLI_Ctrl_Unit(Int32 hliId, HLI_CU_Type CUType,string name, string hooverText,
                                 HLI_STOP_IF bWaitIfX,
                                 System.Collections.ArrayList interfaceList,
                                 System.Collections.ArrayList depForList) :
                this(hliId, CUType, name, bWaitIfX, interfaceList, depForList)
            {
                TooltipText = hooverText;
            }
        }
        #endregion

    }

}
