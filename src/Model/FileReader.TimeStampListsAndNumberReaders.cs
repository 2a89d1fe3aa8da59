/*
 * Builds the time-ordered list of trace entries shown in a tree view, and supplies the text
 * scanners that fill _TimeStampList from the loaded log text in _sTextEdit. Each Fill* method
 * pairs a regular expression with a scanMatch_* callback. Match and MatchInTag run the expression
 * and hand each capture's text and absolute position to the callback, which reads numbers or words
 * there and appends LRTimeStamp or TasksTimeStamp entries. FilterAllTimeStamps then gathers these
 * entries together with the other trace collections, keeps only the kinds whose filter is ticked,
 * sorts them by time and adds coloured IndexTreeNodes. The read* helpers search a string block,
 * _sTextEdit by default, and report failure either by throwing ArgumentOutOfRangeException
 * (numbers) or by returning an empty or single-space string (text).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Diagdata.Model
{
  public partial class FileReader
  {
    /// <summary>
    /// Builds one tree node for a trace entry in FilterAllTimeStamps. first_Info is shared by ref
    /// across the whole loop, so only the first AxisLinkInfo reached in time order gets the light
    /// blue background. Entries flagged FirstTimeStamp are marked light blue whatever their type.
    /// </summary>
    private IndexTreeNode createColoredTimeStampNodeWithFirstMarked(TimeAndIndex trace, ref bool first_Info)
    {
      IndexTreeNode node;
      if (trace is AxisLinkInfo)
      {
        node = new IndexTreeNode(trace.DefaultText);
        node.ForeColor = _TreeNodeFilter[trace._GetType()].Color;
        if (first_Info)
        {
          node.BackColor = Color.LightBlue;
          node.RestoreBackColor = true;
          node.StoredBackColor = Color.LightBlue;
          first_Info = false;
        }
      }
      else
      {
        AxesEvents_TimeIndex axesEvents_TimeIndex = trace as AxesEvents_TimeIndex;
        if (axesEvents_TimeIndex != null)
        {
          node = new IndexTreeNode(axesEvents_TimeIndex.DefaultText);
          // Axis events take their colour from the filter entry named by mirrorType rather than
          // from their own type.
          node.ForeColor = _TreeNodeFilter[axesEvents_TimeIndex.mirrorType].Color;
          if (trace.FirstTimeStamp)
          {
            node.BackColor = Color.LightBlue;
            node.RestoreBackColor = true;
            node.StoredBackColor = Color.LightBlue;
          }
        }
        else
        {
          node = new IndexTreeNode(trace.DefaultText);
          node.ForeColor = _TreeNodeFilter[trace._GetType()].Color;
        }
      }
      node.Position = trace.Index;
      node.EndPosition = trace.EndIndex;
      node.selectLine = true;
      if (trace.FirstTimeStamp)
      {
        node.BackColor = Color.LightBlue;
        node.RestoreBackColor = true;
        node.StoredBackColor = Color.LightBlue;
      }
      return node;
    }

    /// <summary>
    /// Labels the node with SDADefaultText and gives a yellow background only to the entry that is
    /// markedContext (compared with ==); every other node keeps the default background.
    /// </summary>
    private IndexTreeNode createColoredTimeStampNodeWithContextMarked(TimeAndIndex trace, TimeAndIndex markedContext)
    {
      IndexTreeNode node = new IndexTreeNode(trace.SDADefaultText)
      {
        ForeColor = _TreeNodeFilter[trace._GetType()].Color,
        Position = trace.Index,
        EndPosition = trace.EndIndex,
        selectLine = true
      };
      if (trace == markedContext)
      {
        node.BackColor = Color.Yellow;
        node.RestoreBackColor = true;
        node.StoredBackColor = Color.Yellow;
      }
      return node;
    }

    /// <summary>
    /// Rebuilds the timestamp list. Each source collection is added only if TimeStampEnabled finds
    /// its filter ticked, or finds no filter for it. The filters are read from nodecollTV_2[0]
    /// before any new node is appended to the same collection, so the filter group must already be
    /// the first node. settings is only read.
    /// </summary>
    public void FilterAllTimeStamps(
      TreeNodeCollection nodecollTV_2,
      Font font,
      ref Settings settings)
    {
      List<TimeAndIndex> traceList = new List<TimeAndIndex>();
      // Messages are listed while their "Message" filter node is ticked.
      if (TimeStampEnabled(typeof (MSG_Trace), nodecollTV_2))
      {
        foreach (MSG_Trace msg_Trace in _MsgTrace)
          traceList.Add((TimeAndIndex) msg_Trace);
      }
      if (TimeStampEnabled(typeof (MCMHistory), nodecollTV_2))
      {
        foreach (MCMHistory mcmHistory in _MCMTrace)
          traceList.Add((TimeAndIndex) mcmHistory);
      }
      if (TimeStampEnabled(typeof (AXV_PDU_Trace), nodecollTV_2))
      {
        foreach (AXV_PDU_Trace axv_PduTrace in _AXVPDUTrace)
        {
          // AXV PDU entries with mFollowAxis set are left out of this list.
          if (!axv_PduTrace.mFollowAxis)
            traceList.Add((TimeAndIndex) axv_PduTrace);
        }
      }
      if (TimeStampEnabled(typeof (Hb_PDU_Trace), nodecollTV_2))
      {
        foreach (Hb_PDU_Trace hbPduTrace in _HbPDUTrace)
          traceList.Add((TimeAndIndex) hbPduTrace);
      }
      if (TimeStampEnabled(typeof (BFErrorAttribute), nodecollTV_2))
      {
        foreach (long key in _ErrorTimestampLists.Keys)
        {
          foreach (BFErrorAttribute bfErrorAttribute in _ErrorTimestampLists[key])
            traceList.Add((TimeAndIndex) bfErrorAttribute);
        }
      }
      if (TimeStampEnabled(typeof (PLCopenP1Attribute), nodecollTV_2))
      {
        foreach (int key in _PLCopenPart1SortedJobLists.Keys)
        {
          foreach (PLCopenP1Attribute plCopenP1Attribute in _PLCopenPart1SortedJobLists[key])
            traceList.Add((TimeAndIndex) plCopenP1Attribute);
        }
      }
      if (TimeStampEnabled(typeof (PLCopenSpindelTrace), nodecollTV_2))
      {
        foreach (PLCopenSpindelTrace plCopenSpindelTrace in _PLCopenSpindleCmdTrace)
          traceList.Add((TimeAndIndex) plCopenSpindelTrace);
      }
      if (TimeStampEnabled(typeof (PLCopenP4Attribute), nodecollTV_2))
      {
        foreach (int key in _PLCopenPart4SortedJobLists.Keys)
        {
          foreach (PLCopenP4Attribute plCopenP4Attribute in _PLCopenPart4SortedJobLists[key])
            traceList.Add((TimeAndIndex) plCopenP4Attribute);
        }
      }
      // Channel function blocks are split by subtype under two separate filters. The first filter
      // adds every block that is not an IPOChannelEndFunctionBlock and the second adds only those
      // that are, so each block is added at most once.
      if (TimeStampEnabled(typeof (IPOChannelFunctionBlock), nodecollTV_2))
      {
        foreach (IPOChannelFunctionBlock pipoChannelFunctionBlock in _IPOBahnFktBlockTrace)
        {
          if (!(pipoChannelFunctionBlock is IPOChannelEndFunctionBlock))
            traceList.Add((TimeAndIndex) pipoChannelFunctionBlock);
        }
      }
      if (TimeStampEnabled(typeof (IPOChannelEndFunctionBlock), nodecollTV_2))
      {
        foreach (IPOChannelFunctionBlock pipoChannelFunctionBlock in _IPOBahnFktBlockTrace)
        {
          if (pipoChannelFunctionBlock is IPOChannelEndFunctionBlock)
            traceList.Add((TimeAndIndex) pipoChannelFunctionBlock);
        }
      }
      // The spindle filter also brings in the spindle buffer entries; end blocks are handled by
      // their own filter below.
      if (TimeStampEnabled(typeof (IPOSpindleFunctionBlock), nodecollTV_2))
      {
        foreach (IPOSpindleFunctionBlock ipoSpindleFunctionBlock in _IPOSpindelFktBlockTrace)
        {
          if (!(ipoSpindleFunctionBlock is IPOSpindleEndFunctionBlock))
            traceList.Add((TimeAndIndex) ipoSpindleFunctionBlock);
        }
        foreach (SpindleBufferInfo spindleBufferInfo in _IPOSpindleBufferList)
          traceList.Add((TimeAndIndex) spindleBufferInfo);
      }
      if (TimeStampEnabled(typeof (IPOSpindleEndFunctionBlock), nodecollTV_2))
      {
        foreach (IPOSpindleFunctionBlock ipoSpindleFunctionBlock in _IPOSpindelFktBlockTrace)
        {
          if (ipoSpindleFunctionBlock is IPOSpindleEndFunctionBlock)
            traceList.Add((TimeAndIndex) ipoSpindleFunctionBlock);
        }
      }
      // _TimeStampList mixes several event kinds. TimestampToTimeList selects those belonging to
      // the given class, and LR entries of type LR_cmd_pos_req are kept out of this list.
      if (TimeStampEnabled(typeof (LRTimeStamp), nodecollTV_2))
      {
        foreach (EventTimeStamp eventTimeStamp in _TimeStampList)
        {
          if (eventTimeStamp.TimestampToTimeList(typeof (LRTimeStamp)) && (eventTimeStamp as LRTimeStamp).mType != LRTimeStamp.TimeStampEnum.LR_cmd_pos_req)
            traceList.Add((TimeAndIndex) eventTimeStamp);
        }
      }
      if (TimeStampEnabled(typeof (TasksTimeStamp), nodecollTV_2))
      {
        foreach (EventTimeStamp eventTimeStamp in _TimeStampList)
        {
          if (eventTimeStamp.TimestampToTimeList(typeof (TasksTimeStamp)))
            traceList.Add((TimeAndIndex) eventTimeStamp);
        }
      }
      // Axis links come from the linkedTo list of every entry in _iAchsNrArray.
      if (TimeStampEnabled(typeof (AxisLinkInfo), nodecollTV_2))
      {
        foreach (int key in _iAchsNrArray.Keys)
        {
          foreach (AxisLinkInfo axisLinkInfo in _iAchsNrArray[key].linkedTo)
            traceList.Add((TimeAndIndex) axisLinkInfo);
        }
      }
      if (TimeStampEnabled(typeof (MHFunctionTrace), nodecollTV_2))
      {
        foreach (MHFunctionTrace mhFunctionTrace in _MHFunctionTrace)
          traceList.Add((TimeAndIndex) mhFunctionTrace);
      }
      if (TimeStampEnabled(typeof (BahnTrace), nodecollTV_2))
      {
        foreach (BahnTrace bahnTrace in _BahnTrace)
          traceList.Add((TimeAndIndex) bahnTrace);
      }
      if (TimeStampEnabled(typeof (RTCyclesTrace), nodecollTV_2))
      {
        foreach (RTCyclesTrace rtCyclesTrace in _RTCyclesTrace)
          traceList.Add((TimeAndIndex) rtCyclesTrace);
      }
      if (TimeStampEnabled(typeof (BFHistory), nodecollTV_2))
      {
        foreach (BFHistory bfHistory in _BFHistoryTrace)
          traceList.Add((TimeAndIndex) bfHistory);
      }
      // Groups entries by Time and orders the groups by ascending key. GroupBy keeps the order of
      // first appearance and OrderBy is stable, so entries with equal times stay in the order the
      // collections were added above. For example, a message and an MCM entry both at time 500
      // appear with the message first.
      var data = traceList.Cast<TimeAndIndex>().GroupBy<TimeAndIndex, long>((Func<TimeAndIndex, long>) (trace => trace.Time)).OrderBy(time => time.Key);
      // Cleared by the first AxisLinkInfo node; see createColoredTimeStampNodeWithFirstMarked.
      bool first_Info = true;
      new Font(font, FontStyle.Bold);
      foreach (var grouping in data)
      {
        foreach (TimeAndIndex traces in (IEnumerable<TimeAndIndex>) grouping)
        {
          IndexTreeNode node = createColoredTimeStampNodeWithFirstMarked(traces, ref first_Info);
          nodecollTV_2.Add((TreeNode) node);
          // Function blocks get DarkMagenta sub-nodes built as new IndexTreeNodes from the
          // children of their own mTreeNode. Adding the original children directly would fail,
          // because a TreeNode can belong to only one collection.
          if (traces is IPOFunctionBlock poFunctionBlock)
          {
            foreach (IndexTreeNode node1 in poFunctionBlock.mTreeNode.Nodes)
            {
              IndexTreeNode node2 = new IndexTreeNode(node1, false);
              node2.ForeColor = Color.DarkMagenta;
              node.Nodes.Add((TreeNode) node2);
            }
            // The sub-nodes are expanded only when FctBFilterInTimestampVisible is set; otherwise
            // they stay collapsed.
            if (settings.FctBFilterInTimestampVisible)
              node.ExpandAll();
          }
        }
      }
    }

    /// <summary>
    /// Looks through the children of the first node in filterList for a FilterTreeNode whose
    /// isClass is exactly aClass and returns its check state. The first match wins, and a type with
    /// no filter node counts as enabled. filterList must hold at least one node, or the indexer
    /// throws.
    /// </summary>
    private bool TimeStampEnabled(Type aClass, TreeNodeCollection filterList)
    {
      foreach (object node in filterList[0].Nodes)
      {
        if (node is FilterTreeNode filterTreeNode && aClass == filterTreeNode.isClass)
          return filterTreeNode.Checked;
      }
      return true;
    }

    /// <summary>
    /// Runs the expression over all of _sTextEdit and calls function once per capture, passing the
    /// captured text and its index in _sTextEdit. Groups are visited from group 0 (the whole match)
    /// upward, and the walk stops at the first group with an empty value. A pattern without groups
    /// therefore gives one call per match, and an unmatched group hides every group after it.
    /// </summary>
    private void Match(
      string regExprString,
      FileReader.MatchFunction function,
      LRTimeStamp.TimeStampEnum eventType,
      int arrayIndex)
    {
      Regex regex = new Regex(regExprString);
      CaptureCollection captures;
      foreach (Match match in regex.Matches(_sTextEdit))
      {
        for (int index1 = 0; !string.IsNullOrEmpty(match.Groups[index1].Value); ++index1)
        {
          captures = match.Groups[index1].Captures;
          for (int index2 = 0; index2 < captures.Count; ++index2)
          {
            Capture capture = captures[index2];
            function(capture.ToString(), capture.Index, eventType, arrayIndex);
          }
        }
      }
    }

    /// <summary>
    /// Works like Match but searches only inside the tag sections returned one by one by
    /// findNextIndexInTagList. The text from iStart up to endIndex is matched, and the tag info in
    /// retVal goes to each callback. endIndex is reset to -1 before every call, so the loop ends as
    /// soon as no section start or no section end is reported.
    /// </summary>
    private void MatchInTag(
      string regExprString,
      string tagString,
      FileReader.MatchFunctionWithTagInfo function,
      LRTimeStamp.TimeStampEnum eventType)
    {
      Regex regex = new Regex(regExprString);
      CaptureCollection captures;
      TagInfo retVal;
      retVal = new TagInfo();
      int startIndex = -1;
      while (true)
      {
        int endIndex = -1;
        int iStart;
        if ((iStart = findNextIndexInTagList(tagString, ref startIndex, ref retVal, ref endIndex)) != -1 && endIndex != -1)
        {
          string input = _sTextEdit.Substring(iStart, endIndex - iStart);
          foreach (Match match in regex.Matches(input))
          {
            for (int index1 = 0; !string.IsNullOrEmpty(match.Groups[index1].Value); ++index1)
            {
              captures = match.Groups[index1].Captures;
              for (int index2 = 0; index2 < captures.Count; ++index2)
              {
                Capture capture = captures[index2];
                // capture.Index is relative to the substring, so iStart is added back; for
                // example, a capture at 7 inside a section starting at 1200 is reported at 1207.
                function(capture.ToString(), capture.Index + iStart, eventType, retVal);
              }
            }
          }
        }
        else
          break;
      }
    }

    /// <summary>
    /// Same scan as the LR overload, used for task timestamps and MatchFunction2 callbacks.
    /// </summary>
    private void Match(
      string regExprString,
      FileReader.MatchFunction2 function,
      TasksTimeStamp.TimeStampEnum eventType,
      int arrayIndex)
    {
      Regex regex = new Regex(regExprString);
      CaptureCollection captures;
      foreach (Match match in regex.Matches(_sTextEdit))
      {
        for (int index1 = 0; !string.IsNullOrEmpty(match.Groups[index1].Value); ++index1)
        {
          captures = match.Groups[index1].Captures;
          for (int index2 = 0; index2 < captures.Count; ++index2)
          {
            Capture capture = captures[index2];
            function(capture.ToString(), capture.Index, eventType, arrayIndex);
          }
        }
      }
    }

    /// <summary>
    /// Callback for FillTimeList. readNumberInt64 looks for the matched text again from its own
    /// position and parses the value that starts at the next SEP_DigitPattern character, so the
    /// time is the number following the matched label. Entries with time 0 or no logical axis
    /// position (-1) are dropped. Any read failure is swallowed, so one bad line loses only its own
    /// entry.
    /// </summary>
    private void scanMatch_FillTimeList(
      string matchString,
      int captureIndex,
      LRTimeStamp.TimeStampEnum eventType,
      int arrayIndex)
    {
      try
      {
        long Time = readNumberInt64(matchString, captureIndex);
        if (Time == 0L)
          return;
        int logAxisNumberToPosition = GetLogAxisNumberToPosition(captureIndex);
        if (logAxisNumberToPosition == -1)
          return;
        _TimeStampList.Add(new LRTimeStamp(captureIndex, logAxisNumberToPosition, Time, eventType, arrayIndex));
      }
      catch
      {
      }
    }

    /// <summary>
    /// Overload without an array index; it passes -1.
    /// </summary>
    private void FillTimeList(string searchPattern, LRTimeStamp.TimeStampEnum type)
    {
      FillTimeList(searchPattern, type, -1);
    }

    private void FillTimeList(
      string searchPattern,
      LRTimeStamp.TimeStampEnum type,
      int iArrayIndex)
    {
      Match(searchPattern.AsExpressionString(), new FileReader.MatchFunction(scanMatch_FillTimeList), type, iArrayIndex);
    }

    private void scanMatch_FillTimeList_cmd_pos(
      string matchString,
      int captureIndex,
      LRTimeStamp.TimeStampEnum eventType,
      int arrayIndex)
    {
      try
      {
        long Time = readNumberInt64(matchString, captureIndex);
        if (Time == 0L)
          return;
        int logAxisNumberToPosition = GetLogAxisNumberToPosition(captureIndex);
        // The set value is read after the next "lr_sollwert" following the capture and stored as
        // extra text, so 250 becomes "- 250". If no such label follows, the read throws and the
        // entry is dropped.
        long num = readNumberInt64("lr_sollwert", captureIndex, out int _);
        if (logAxisNumberToPosition == -1)
          return;
        string strMatch = "- " + num.ToString();
        _TimeStampList.Add(new LRTimeStamp(captureIndex, logAxisNumberToPosition, Time, eventType, arrayIndex, strMatch));
      }
      catch
      {
      }
    }

    private void FillTimeList_cmd_pos(string searchPattern, int iArrayIndex)
    {
      Match(searchPattern.AsExpressionString(), new FileReader.MatchFunction(scanMatch_FillTimeList_cmd_pos), LRTimeStamp.TimeStampEnum.LR_cmd_pos_req, iArrayIndex);
    }

    /// <summary>
    /// Callback for the "[n].state" and "[n] =" patterns. Splitting on brackets and spaces must
    /// give exactly four tokens; "name[12].state: 0x1F" gives "name", "12", ".state:", "0x1F". The
    /// time value is then the bracketed 12 and the text is "0x1F". A pattern containing a space or
    /// bracket changes the count, and no entry is added.
    /// </summary>
    private void scanMatch_FillTimeList_4_Tokens(
      string matchString,
      int captureIndex,
      LRTimeStamp.TimeStampEnum eventType,
      int dummy)
    {
      string[] strArray = matchString.Split(new char[3]
      {
        '[',
        ']',
        ' '
      }, StringSplitOptions.RemoveEmptyEntries);
      if (strArray.GetLength(0) != 4)
        return;
      long Time = long.Parse(strArray[1]);
      if (Time == 0L)
        return;
      int logAxisNumberToPosition = GetLogAxisNumberToPosition(captureIndex);
      if (logAxisNumberToPosition == -1)
        return;
      _TimeStampList.Add(new LRTimeStamp(captureIndex, logAxisNumberToPosition, Time, eventType, strArray[3]));
    }

    private void FillTimeList_last_logged_data(
      string pattern,
      LRTimeStamp.TimeStampEnum type)
    {
      // The dot before "state" is not escaped, so it matches any single character.
      Match(pattern + "\\[[0-9]+\\].state: +0x[0-9A-Fa-f]+", new FileReader.MatchFunction(scanMatch_FillTimeList_4_Tokens), type, 0);
    }

    private void FillTimeList_DriveControlWord(
      string pattern,
      LRTimeStamp.TimeStampEnum type)
    {
      // For "name[5] = 0x0A" the four tokens are "name", "5", "=", "0x0A".
      Match(pattern + "\\[[0-9]+\\] = +0x[0-9A-Fa-f]+", new FileReader.MatchFunction(scanMatch_FillTimeList_4_Tokens), type, 0);
    }

    /// <summary>
    /// Callback for the cycle-time pattern. "X 1234 [0.1us] (cycle tick: 56)" splits into "X",
    /// "1234", "[0.1us]", "cycle", "tick:", "56", so timeLimit is 56 and the time is 1234. Exactly
    /// six tokens are required, so the pattern name must be a single token. A zero in either number
    /// drops the entry, and the tag name at the capture position is stored with it.
    /// </summary>
    private void scanMatch_FillTimeList_x_Tokens(
      string matchString,
      int captureIndex,
      TasksTimeStamp.TimeStampEnum eventType,
      int dummy)
    {
      string[] strArray = matchString.Split(new char[3]
      {
        '(',
        ')',
        ' '
      }, StringSplitOptions.RemoveEmptyEntries);
      if (strArray.GetLength(0) != 6)
        return;
      long timeLimit = long.Parse(strArray[5]);
      if (timeLimit == 0L)
        return;
      long Time = long.Parse(strArray[1]);
      if (Time == 0L)
        return;
      _TimeStampList.Add(new TasksTimeStamp(captureIndex, timeLimit, eventType, GetTagName(captureIndex), Time));
    }

    private void FillTimeList_GEO_SDA_MaxTime(
      string pattern,
      TasksTimeStamp.TimeStampEnum type)
    {
      Match(pattern + "[ ]+[0-9]+ \\[0.1us\\] \\(cycle tick: [0-9]+\\)", new FileReader.MatchFunction2(scanMatch_FillTimeList_x_Tokens), type, 0);
    }

    /// <summary>
    /// Callback for bus_data_event lines. "bus_data_event[2]: time: 1500 new data" splits into
    /// "bus_data_event", "2", ":", "time:", "1500", "new", "data". The time is token 4 (1500), the
    /// array index is token 1 (2), and up to two following words form "- new data ". At least five
    /// tokens are needed, and further words are ignored.
    /// </summary>
    private void scanMatch_FillTimeList_bus_data_event(
      string matchString,
      int captureIndex,
      LRTimeStamp.TimeStampEnum eventType,
      int dummy)
    {
      string[] strArray = matchString.Split(new char[3]
      {
        '[',
        ']',
        ' '
      }, StringSplitOptions.RemoveEmptyEntries);
      if (strArray.GetLength(0) < 5)
        return;
      long Time = long.Parse(strArray[4]);
      if (Time == 0L)
        return;
      int iArrayIndex = int.Parse(strArray[1]);
      string str = "- ";
      if (strArray.GetLength(0) >= 6)
        str = str + strArray[5] + " ";
      if (strArray.GetLength(0) >= 7)
        str = str + strArray[6] + " ";
      int logAxisNumberToPosition = GetLogAxisNumberToPosition(captureIndex);
      if (logAxisNumberToPosition == -1)
        return;
      _TimeStampList.Add(new LRTimeStamp(captureIndex, logAxisNumberToPosition, Time, eventType, iArrayIndex, str));
    }

    private void FillTimeList_bus_data_event()
    {
      Match("bus_data_event\\[[0-9]+\\]: +time: +[0-9]+ +[a-zA-Z ]+", new FileReader.MatchFunction(scanMatch_FillTimeList_bus_data_event), LRTimeStamp.TimeStampEnum.LR_bus_data_event, 0);
    }

    /// <summary>
    /// Callback for FillStateList. The axis position comes from P1 of the tag info found by
    /// MatchInTag, not from the text. The stored value is the word after the match, and the time
    /// field is set to int.MaxValue instead of a value read from the text. Read failures skip the
    /// entry.
    /// </summary>
    private void scanMatch_FillStateList(
      string matchString,
      int captureIndex,
      LRTimeStamp.TimeStampEnum eventType,
      TagInfo retVal)
    {
      int p1 = retVal.P1;
      try
      {
        string sMatch = readStringOf(matchString, captureIndex);
        _TimeStampList.Add(new LRTimeStamp(captureIndex, p1, 2147483647L, eventType, sMatch));
      }
      catch
      {
      }
    }

    private void FillStateList(string searchPattern, LRTimeStamp.TimeStampEnum type)
    {
      // Only sections tagged "PosCtrlAxisData#B#" are searched.
      MatchInTag(searchPattern.AsExpressionString(), "PosCtrlAxisData#B#", new FileReader.MatchFunctionWithTagInfo(scanMatch_FillStateList), type);
    }

    /// <summary>
    /// Turns each collected error into LR_error timestamps, one per logical axis number that is not
    /// -1, so an error tied to two axes appears under both.
    /// </summary>
    private void FillTimeList_axisErrors()
    {
      foreach (long key in _ErrorTimestampLists.Keys)
      {
        foreach (BFErrorAttribute bfErrorAttribute in _ErrorTimestampLists[key])
        {
          if (bfErrorAttribute.mLogAxisNo != -1)
            _TimeStampList.Add(new LRTimeStamp(bfErrorAttribute.Index, bfErrorAttribute.mLogAxisNo, bfErrorAttribute.Time, LRTimeStamp.TimeStampEnum.LR_error, bfErrorAttribute.Text));
          if (bfErrorAttribute.mLogAxisNo2 != -1)
            _TimeStampList.Add(new LRTimeStamp(bfErrorAttribute.Index, bfErrorAttribute.mLogAxisNo2, bfErrorAttribute.Time, LRTimeStamp.TimeStampEnum.LR_error, bfErrorAttribute.Text));
        }
      }
    }

    /// <summary>
    /// Core number reader. It finds searchString at or after startIndex; when
    /// terminationSearchString is given, it then finds that string from the same position. It
    /// parses the number that begins at the next SEP_DigitPattern character, looking at no more
    /// than 20 characters and converting their first whitespace-separated token in the given base.
    /// On success endPosition lies just after that token. Every failure, including startIndex -1, a
    /// missing string or an unparsable token, surfaces as ArgumentOutOfRangeException. StringBlock
    /// is only read.
    /// </summary>
    private long readNumberInt64_B(
      string searchString,
      string terminationSearchString,
      int startIndex,
      out int endPosition,
      int basis,
      ref string StringBlock)
    {
      long result;
      int num1 = StringBlock.Length;
      if (startIndex == -1)
        throw new ArgumentOutOfRangeException();
      int num2 = StringBlock.IndexOf(searchString, startIndex);
      if (num2 == -1)
        throw new ArgumentOutOfRangeException();
      int num3 = num2 + searchString.Length;
      if (terminationSearchString != null)
      {
        num2 = StringBlock.IndexOf(terminationSearchString, num2);
        if (num2 == -1)
          throw new ArgumentOutOfRangeException();
        num3 = num2 + terminationSearchString.Length;
      }
      endPosition = num2;
      try
      {
        int num5 = StringBlock.IndexOfAny(SEP_DigitPattern, num3);
        if (-1 == num5)
          throw new ArgumentOutOfRangeException();
        // The window is capped at the text left, so a number right at the end of the block is
        // still read.
        int num6 = Math.Min(20, num1 - num5);
        // For base 16 the two characters at the found position are skipped, as with a 0x prefix.
        // If the scan stops at the "0" of "0x1F", the token read is "1F", which gives 31.
        if (basis == 16)
        {
          num5 += 2;
          num6 -= 2;
        }
        string[] strArray = StringBlock.Substring(num5, num6).Split(SEP_WhiteSpacePattern);
        result = Convert.ToInt64(strArray[0], basis);
        endPosition = num5 + strArray[0].Length;
      }
      catch
      {
        throw new ArgumentOutOfRangeException();
      }
      return result;
    }

    /// <summary>
    /// The int overloads below narrow the parsed long with a cast; the ones without a block
    /// argument read _sTextEdit.
    /// </summary>
    private int readNumberOf(string searchString, int startIndex)
    {
      int endPosition;
      return (int) readNumberInt64_B(searchString, null, startIndex, out endPosition, 10, ref _sTextEdit);
    }

    private long readNumberInt64(string searchString, int startIndex)
    {
      int endPosition;
      return readNumberInt64_B(searchString, null, startIndex, out endPosition, 10, ref _sTextEdit);
    }

    private int readHexNumberOf(string searchString, int startIndex)
    {
      int endPosition;
      return (int) readNumberInt64_B(searchString, null, startIndex, out endPosition, 16, ref _sTextEdit);
    }

    private int readNumberOf(string searchString, int startIndex, out int endPosition)
    {
      return (int) readNumberInt64_B(searchString, null, startIndex, out endPosition, 10, ref _sTextEdit);
    }

    private int readNumberOf(
      string searchString,
      int startIndex,
      out int endPosition,
      ref string stringBlock)
    {
      return (int) readNumberInt64_B(searchString, null, startIndex, out endPosition, 10, ref stringBlock);
    }

    private long readNumberInt64(string searchString, int startIndex, out int endPosition)
    {
      return readNumberInt64_B(searchString, null, startIndex, out endPosition, 10, ref _sTextEdit);
    }

    private int readNumberInt64(
      string searchString,
      int startIndex,
      out int endPosition,
      ref string stringBlock)
    {
      return (int) readNumberInt64_B(searchString, null, startIndex, out endPosition, 10, ref stringBlock);
    }

    /// <summary>
    /// Starts at 0 and reads the number after the first terminationSearchString found at or after
    /// the first searchString.
    /// </summary>
    private int readNumberOf(
      string searchString,
      string terminationSearchString,
      out int endPosition,
      ref string stringBlock)
    {
      return (int) readNumberInt64_B(searchString, terminationSearchString, 0, out endPosition, 10, ref stringBlock);
    }

    private int readNumberOf(string searchString, ref string StringBlock)
    {
      int endPosition;
      return (int) readNumberInt64_B(searchString, null, 0, out endPosition, 10, ref StringBlock);
    }

    private long readNumberInt64(string searchString, ref string StringBlock)
    {
      int endPosition;
      return readNumberInt64_B(searchString, null, 0, out endPosition, 10, ref StringBlock);
    }

    private string readSatzTypOfFktSatz(ref string StringBlock)
    {
      return readSatzTypOfFktSatz_B(ref StringBlock, 0, StringBlock.Length);
    }

    /// <summary>
    /// Looks only at the 500 characters from index in _sTextEdit.
    /// </summary>
    private string readSatzTypOfFktSatz(int index)
    {
      return readSatzTypOfFktSatz_B(ref _sTextEdit, index, 500);
    }

    /// <summary>
    /// Searches for "Satztyp " first and then plain "Satztyp", within extCount characters from
    /// index. It skips the spaces and digits after the keyword and returns the next word, up to a
    /// space or control character; "Satztyp 12 G01\n" yields "G01". Returns "" when the keyword is
    /// absent or the scan runs off the block.
    /// </summary>
    private string readSatzTypOfFktSatz_B(ref string StringBlock, int index, int extCount)
    {
      int num1 = Math.Min(extCount, StringBlock.Length - index);
      try
      {
        string str = "";
        int startIndex = StringBlock.IndexOf("Satztyp ", index, num1);
        if (startIndex == -1) { startIndex = StringBlock.IndexOf("Satztyp", index, num1); }
        if (startIndex == -1)
          return str;
        int num2 = startIndex + "Satztyp".Length;
        char ch = StringBlock[num2];
        while (ch == ' ' || char.IsNumber(ch))
        {
          ch = StringBlock[++num2];
        }
        while (ch != ' ' && !char.IsControl(ch))
        {
          str += ch.ToString();
          ch = StringBlock[++num2];
        }
        return str;
      }
      catch
      {
        return "";
      }
    }

    private string readStringOf(string searchString, int startIndex)
    {
      return readStringOf(searchString, startIndex, int.MaxValue);
    }

    private string readStringOf(string searchString, int startIndex, int len)
    {
      return readStringOf_B(searchString, startIndex, len, ref _sTextEdit);
    }

    private string readStringOf(string searchString, ref string StringBlock)
    {
      return readStringOf_B(searchString, 0, int.MaxValue, ref StringBlock);
    }

    /// <summary>
    /// Returns the word after searchString, searched within len characters from startIndex; len is
    /// capped at the text left, so int.MaxValue means to the end. Leading whitespace is skipped and
    /// the word stops at a space or control character, so "mode:   ON\n" searched for "mode:" gives
    /// "ON". Not found, or running off the block, gives "".
    /// </summary>
    private string readStringOf_B(string searchString, int startIndex, int len, ref string StringBlock)
    {
      try
      {
        string str = "";

        int startIndex2 = StringBlock.IndexOf(searchString, startIndex, Math.Min(len, StringBlock.Length - startIndex));
        if (startIndex2 == -1)
        {
          return str;
        }

        startIndex2 += searchString.Length;

        while (char.IsWhiteSpace(StringBlock[startIndex2])) startIndex2++;

        char ch = StringBlock[startIndex2];
        while (ch != ' ' && !char.IsControl(ch))
        {
          str += ch.ToString();
          ch = StringBlock[++startIndex2];
        }
        return str;
      }
      catch
      {
        return "";
      }
    }

    /// <summary>
    /// Like readStringOf, but searches the whole block and keeps spaces, stopping only at a control
    /// character. Not found gives "", while a failure such as reaching the block end gives a single
    /// space.
    /// </summary>
    private string readStringOfUntilEOL(string searchString, ref string stringBlock)
    {
      try
      {
        string str = "";
        int startIndex = stringBlock.IndexOf(searchString);
        if (startIndex == -1)
          return str;
        int num = startIndex + searchString.Length;
        while (char.IsWhiteSpace(stringBlock[num])) num++;
        char ch = stringBlock[num];
        while (!char.IsControl(ch))
        {
          str += ch.ToString();
          ch = stringBlock[++num];
        }
        return str;
      }
      catch
      {
        return " ";
      }
    }

    private string readBitList(string searchString, ref string stringBlock)
    {
      return readBitList(searchString, ref stringBlock, 0);
    }

    /// <summary>
    /// Reads the hex mask after searchString and returns as many following lines as the mask has
    /// set bits, plus additiveRowsBehind, each trimmed and quoted. The next three lines are the
    /// standard parallel bit count. For example, mask 0x0B has three bits set, so the next three
    /// non-empty lines come back as "'a' 'b' 'c' ". A missing label or zero mask gives "", and a
    /// read failure gives a single space.
    /// </summary>
    private string readBitList(
      string searchString,
      ref string stringBlock,
      int additiveRowsBehind)
    {
      try
      {
        string str = "";
        if (stringBlock.IndexOf(searchString) == -1)
          return "";
        uint num1 = (uint) readNumberInt64_B(searchString, null, 0, out int endPosition, 16, ref stringBlock);
        if (num1 == 0U)
          return "";
        uint num2 = num1 - (num1 >> 1 & 1431655765U);
        uint num3 = (num2 & 858993459U) + (num2 >> 2 & 858993459U);
        uint num4 = (num3 + (num3 >> 4) & 252645135U) * 16843009U >> 24;
        // Lines start one character after the number's end and empty entries are dropped; if fewer
        // lines than bits exist, only those available are returned.
        string[] strArray = stringBlock.Substring(endPosition + 1).Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);
        for (int index1 = 0; index1 < Math.Min(num4 + additiveRowsBehind, strArray.Count<string>()); ++index1)
          str = str + "'" + strArray[index1].Trim() + "' ";
        return str;
      }
      catch
      {
        return " ";
      }
    }

    /// <summary>
    /// Returns the first non-empty line after the line holding searchString, trimmed; gives "" if
    /// the label is absent and a single space on failure.
    /// </summary>
    private string readEntryNextLine(string searchString, ref string stringBlock)
    {
      try
      {
        string str = "";
        int num = stringBlock.IndexOf(searchString);
        if (num == -1)
          return "";
        int startIndex = stringBlock.IndexOf("\n", num + searchString.Length);
        string[] strArray = stringBlock.Substring(startIndex + 1).Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);
        if (strArray.Count<string>() > 0)
          str = strArray[0].Trim();
        return str;
      }
      catch
      {
        return " ";
      }
    }

    /// <summary>
    /// Returns the line of _sTextEdit that contains startIndex, located through the rich text box's
    /// line positions, so the box must hold the same text as _sTextEdit. The result runs from the
    /// line's first character and excludes the last character before the next line starts; eolIndex
    /// receives that position. If endIndex is set and the line ends beyond it, "" is returned. Any
    /// failure gives "" with eolIndex 0.
    /// </summary>
    private string ReadLine(int startIndex, int endIndex, out int eolIndex)
    {
      try
      {
        int lineFromCharIndex = _pRitchTextBox.GetLineFromCharIndex(startIndex);
        int fromCharIndex1 = _pRitchTextBox.GetFirstCharIndexFromLine(lineFromCharIndex);
        int fromCharIndex2 = _pRitchTextBox.GetFirstCharIndexFromLine(lineFromCharIndex + 1) - 1;
        eolIndex = fromCharIndex2;
        return endIndex != -1 && fromCharIndex2 > endIndex ? "" : _sTextEdit.Substring(fromCharIndex1, fromCharIndex2 - fromCharIndex1);
      }
      catch
      {
        eolIndex = 0;
        return "";
      }
    }

    /// <summary>
    /// Returns the rest of the line after searchString, found within len characters from index, up
    /// to but excluding "\n"; any "\r" before it stays in the result. lastIndex is -1 when the
    /// search fails and otherwise ends on the "\n". If no "\n" follows, the scan throws and "" is
    /// returned.
    /// </summary>
    public string readStringBehindOfUntilEOL(
      string searchString,
      int index,
      int len,
      out int lastIndex,
      ref string stringBlock)
    {
      lastIndex = -1;
      try
      {
        int startIndex = stringBlock.IndexOf(searchString, index, Math.Min(len, stringBlock.Length - index));
        if (startIndex == -1)
          return "";
        int index1 = startIndex + searchString.Length;
        lastIndex = index1;
        while (stringBlock[lastIndex] != '\n')
          ++lastIndex;
        return stringBlock.Substring(index1, lastIndex - index1);
      }
      catch
      {
        return "";
      }
    }

    private string readStringBehindOfUntilEOL(
      string searchString,
      int index,
      int len,
      out int lastIndex)
    {
      return readStringBehindOfUntilEOL(searchString, index, len, out lastIndex, ref _sTextEdit);
    }

    private string readStringBehindOfUntilEOL(string searchString, int index, int len)
    {
      int lastIndex;
      return readStringBehindOfUntilEOL(searchString, index, len, out lastIndex, ref _sTextEdit);
    }

    /// <summary>
    /// Searches from index to the end of _sTextEdit.
    /// </summary>
    private string readStringBehindOfUntilEOL(string searchString, int index)
    {
      int lastIndex;
      return readStringBehindOfUntilEOL(searchString, index, _sTextEdit.Length - index, out lastIndex, ref _sTextEdit);
    }
  }
}
