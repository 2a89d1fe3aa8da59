/*
 * Parses a diagnosis text dump held in _sTextEdit and fills WinForms tree views with GCM and
 * PLCopen data. Tagged blocks are found one at a time through findNextIndexInTagList and become
 * IndexTreeNode entries carrying their character span in the text. AnalyseGCMHistory turns the
 * rows of the GCMTrace block into GcmAttribut records in _GcmTraceList. ShowGCMData then nests
 * those records by group, decoder, job, target and time by chaining GCMDisplayCmd delegates
 * through a dictionary keyed by nesting level. The PLCopen Part1 entries are stored per job in
 * time order and the Part4 entries per channel in dump order, and the Show methods read those
 * collections, so each Analyse method has to run before its Show method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;

namespace Diagdata.Model
{
    #region Diagnosis from GCM
    public partial class FileReader
    {
        /// <summary>
        /// Adds one node per tag block matching pattern, stopping at the first call that returns
        /// -1. The label is built from the tag parameters, the logical and channel numbers read at
        /// the block position, and one short state code per key in InfoList.
        /// </summary>
        void addGCMInterfaceList(string pattern, TreeNodeCollection nodesTV1, ArrayList InfoList)
        {
            // The index and tagInfo are passed by ref on every call, so each search can carry on
            // from the state the previous call left behind.
            int startLogIndex = -1;
            TagInfo tagInfo = new TagInfo();
            while(true)
            {
                IndexTreeNode tmp;
                int position, endposition = 0;
                String strLine;

                position = findNextIndexInTagList(pattern, ref startLogIndex, ref tagInfo, ref endposition);
                if (position == -1)
                    break;

                // P2 is shown one-based. For example, P1=3, P2=0 and P3=2 start the label as "[3]
                // 1,2, ".
                strLine = "[" + tagInfo.P1.ToString() + "] " + (tagInfo.P2+1).ToString() + "," + tagInfo.P3.ToString() + ", ";
                strLine += readStringOf("Logical number in group:", position) + ":";
                strLine += readStringOf("Channel number:", position)+": ";
                // The order of the keys in InfoList is the order of the state codes in the label;
                // each value is shortened by decodeFIFOState.
                foreach( String x in InfoList )
                {
                    strLine += decodeFIFOState(x, position) + " ";
                }
                // Position and EndPosition store the span of the tag block, so the node is tied to
                // its text.
                tmp = new IndexTreeNode(strLine, true)
                {
                    Position = position,
                    EndPosition = endposition
                };
                nodesTV1.Add(tmp);
            }
        }

        /// <summary>
        /// Adds one node per job tag, labelled "[P1] " followed by the DecoderIndex value read at
        /// the tag position.
        /// </summary>
        void addGCMJobList(string pattern, TreeNodeCollection nodesTV1)
        {
            int startLogIndex = -1;
            TagInfo tagInfo = new TagInfo();
            while (true)
            {
                IndexTreeNode tmp;
                int position, endposition = 0;

                position = findNextIndexInTagList(pattern, ref startLogIndex, ref tagInfo, ref endposition);
                if (position == -1)
                    break;
                // If reading one job fails, only that node is lost. The search position has
                // already moved on, so the loop goes on with the next tag.
                try
                {
                    string strLine = "[" + tagInfo.P1.ToString();
                    string v2 = readStringOf("DecoderIndex:", position);

                    tmp = new IndexTreeNode( strLine+"] "+v2, true)
                    {
                        Position = position,
                        EndPosition = endposition
                    };
                    nodesTV1.Add(tmp);
                }
                catch {; }
            }
        }

        /// <summary>
        /// Adds one node per group tag, labelled only with the tag's first parameter in brackets.
        /// </summary>
        void addGCMGroupList(string pattern, TreeNodeCollection nodesTV1, ArrayList InfoList)
        {
            int startLogIndex = -1;
            var tagInfo = new TagInfo();
            while (true)
            {
                int endposition = 0;

                int position = findNextIndexInTagList(pattern, ref startLogIndex, ref tagInfo, ref endposition);
                if (position == -1)
                    break;

                IndexTreeNode tmp = new IndexTreeNode("[" + tagInfo.P1.ToString() + "]", true)
                {
                    Position = position,
                    EndPosition = endposition
                };
                nodesTV1.Add(tmp);
            }
        }


        /// <summary>
        /// Parses the GCMTrace block into _GcmTraceList. Each record is two lines: a
        /// comma-separated line with at least five fields, then a line with the job stack. cmd_pos
        /// follows the character offset of each record, and that offset becomes the record's index
        /// in the text.
        /// </summary>
        void AnalyseGCMHistory()
        {
            int startPos = 0, endPos = 0;
            int startTime = 0;

            var tagInfo = new TagInfo();
            // When there is no trace block, only the three interface and job patterns are
            // registered for searching, and no trace records are built.
            if (findStartAndEndIndex("GCMTrace#B", "GCMTrace#E", ref startPos, ref endPos) == false)
            {
                addPatternToSearchedtags("GCMDecInterface#B");
                addPatternToSearchedtags("GCMTargetInterface#B");
                addPatternToSearchedtags("GCMJobs#B");
                return;
            }
            // startPos is replaced by the start that the tag list reports for the trace tag;
            // endPos still comes from findStartAndEndIndex.
            startPos = findFirstIndexInTagList("GCMTrace#B", ref startTime, ref tagInfo);
            
            // Any parse error ends the whole scan at that row; the records added before the error
            // stay in _GcmTraceList.
            try
            {
                bool bIV_connect = true;
                // The rows start on the line after the tag line, so the tag line itself is never
                // parsed as a record.
                var lineIndex = _pRitchTextBox.GetLineFromCharIndex(startPos);
                lineIndex++;
                int LineIndex_Start = _pRitchTextBox.GetFirstCharIndexFromLine(lineIndex);
                // Empty lines are dropped by the split, so gcmEntrys holds only text rows between
                // the first record and endPos.
                string[] gcmEntrys = _sTextEdit.Substring(LineIndex_Start, endPos - LineIndex_Start).Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);
                int cmd_pos = LineIndex_Start;
                for (int i = 0; i < gcmEntrys.Length; i++)
                {
                    string row = gcmEntrys[i];
                    var gcmAttributs = row.Split(SEP_Comma, StringSplitOptions.RemoveEmptyEntries);
                    // A row with fewer than five comma fields is not treated as the first line of
                    // a record and is passed over.
                    if (gcmAttributs.Length >= 5)
                    {
                        // bIV_connect is one flag passed by ref to every record's constructor, so
                        // its state carries over from record to record.
                        GcmAttribut gcmAttr = new GcmAttribut(0, cmd_pos, ref bIV_connect);
                        cmd_pos += row.Length + 1;
                        // Field 0 gives the record id and the trace type; field 1 gives the
                        // target, program, source, step and block data from its sub-values 1 to 9.
                        var valueTuple = gcmAttributs[0].Split(SEP_GCMStream, StringSplitOptions.RemoveEmptyEntries);
                        gcmAttr.mId = int.Parse(valueTuple[0]);
                        gcmAttr.mTraceType = int.Parse(valueTuple[1]);
                        var valueTuple2 = gcmAttributs[1].Split(SEP_GCMStream, StringSplitOptions.RemoveEmptyEntries);
                        gcmAttr.mTargetLogIndex = int.Parse(valueTuple2[1]);
                        gcmAttr.mTargetIndex0 = int.Parse(valueTuple2[2]);
                        gcmAttr.mTargetSortIndex = 0;
                        // The sort key keeps CTM and CNC targets apart. CTMJ log index 4 becomes
                        // 2004, another target type with log index 4 becomes 1004, and log index 0
                        // stays 0 for either kind. TargetList reverses this mapping.
                        if (valueTuple2[3].ToUpper() == "CTMJ" || valueTuple2[3].ToUpper() == "CTMP")
                        {
                            gcmAttr.mIsCtm = true;
                            if( gcmAttr.mTargetLogIndex > 0 )
                                gcmAttr.mTargetSortIndex = gcmAttr.mTargetLogIndex + 2000;
                        }
                        else if (gcmAttr.mTargetLogIndex > 0)
                            gcmAttr.mTargetSortIndex = gcmAttr.mTargetLogIndex + 1000;

                        gcmAttr.mProgID = long.Parse(valueTuple2[4]);
                        gcmAttr.mSourceID = int.Parse(valueTuple2[5]);
                        gcmAttr.mStepID = (valueTuple2[7]);
                        gcmAttr.mBlockNumber = int.Parse(valueTuple2[9]);

                        // Field 2 holds the time in its first sub-value and the extended timestamp
                        // in its second; field 3 holds the group, the decoder and the lock
                        // indices.
                        var gcmAttribut3 = gcmAttributs[2].Split(SEP_GCMStream, StringSplitOptions.RemoveEmptyEntries);
                        gcmAttr.Time = long.Parse(gcmAttribut3[0]);

                        var gcmAttribut5 = gcmAttributs[3].Split(SEP_GCMStream, StringSplitOptions.RemoveEmptyEntries);
                        gcmAttr.mGcmGroup = long.Parse(gcmAttribut5[1]);
                        gcmAttr.mDecLogIndex = long.Parse(gcmAttribut5[3]);
                        gcmAttr.mDecIndex0 = int.Parse(gcmAttribut5[4]);
                        gcmAttr.mLockLogIndex = int.Parse(gcmAttribut5[6]);
                        gcmAttr.mLockIndex0 = int.Parse(gcmAttribut5[7]);
                        gcmAttr.mExtTimeStamp = long.Parse(gcmAttribut3[1]);

                        // A program name is taken only when field 4 splits into exactly two parts.
                        string[] subEntries = gcmAttributs[4].Split(SEP_GCMStream, StringSplitOptions.RemoveEmptyEntries);
                        if (subEntries.Length==2)
                        {
                            gcmAttr.mProgName = subEntries[1];
                        }

                        // The second line of the record is consumed here, and ++i also makes the
                        // outer loop skip it. If the last record has no second line, the indexing
                        // throws and the catch below ends the parse.
                        row = gcmEntrys[++i];
                        var gcmAttributs2 = row.Split(SEP_GCMStream, StringSplitOptions.RemoveEmptyEntries);
                        cmd_pos += row.Length + 1;
                        int jsIdx;
                        // Only the odd parts of the line are read, each as a comma pair. Parts 1,
                        // 3 and 5 fill jStack slots 0, 1 and 2, and parts beyond the array's
                        // length are ignored.
                        for (jsIdx = 1; jsIdx < gcmAttributs2.Length; jsIdx +=2)
                        {
                            if(jsIdx/2 < gcmAttr.jStack.Length)
                            {
                                string[] subEntries2 = gcmAttributs2[jsIdx].Split(SEP_Comma, StringSplitOptions.RemoveEmptyEntries);
                                gcmAttr.jStack[jsIdx / 2] = new JStack(int.Parse(subEntries2[0]), int.Parse(subEntries2[1]));
                            }
                        }
                        // A non-zero step index replaces the step id with the job at that slot
                        // followed by the next slot's job in brackets. For example, jobIds 7 and 1
                        // give "7[1]".
                        int jsi = gcmAttr.GetStepJStackIndex();
                        if(jsi!=0 )
                        {
                            gcmAttr.mStepID = gcmAttr.jStack[jsi].jobId.ToString() + "[" + gcmAttr.jStack[jsi + 1].jobId.ToString() + "]";
                        }
                        _GcmTraceList.Add(gcmAttr);
                    }
                }
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Entry point of a display chain. It keeps only the records whose group equals groupNo and
        /// hands them to the level-1 command with the next level number. Each command passes its
        /// level + 1 on, so the chain ends at the first level that has no entry in cmdList or at a
        /// command that does not recurse.
        /// </summary>
        void ListOfGroup( long groupNo, ArrayList list, TreeNodeCollection treeView, Dictionary<int, GCMDisplayCmd> cmdList, GCMDisplayString ViewMethod )
        {
            int index = 1;

            // GroupBy yields at most one grouping per group number, so the command runs at most
            // once per call.
            var groups = list.Cast<GcmAttribut>().GroupBy(gcmAttr => gcmAttr.mGcmGroup);

            foreach (var gcmGroupAttr in groups)
            {
                if (gcmGroupAttr.Key == groupNo)
                {
                    if (cmdList.ContainsKey(index))
                    {
                        cmdList[index].Invoke(list, gcmGroupAttr, treeView, index + 1, cmdList, ViewMethod);
                    }
                }
            }
        }
        /// <summary>
        /// Nests the records by decoder log index in ascending order and passes each decoder group
        /// to the next level under its own folder.
        /// </summary>
        void DecList(ArrayList gcm_trace,IGrouping<long, GcmAttribut> list, TreeNodeCollection treeView, int index, Dictionary<int, GCMDisplayCmd> cmdList, GCMDisplayString ViewMethod)
        {
            var decgroups = list.Cast<GcmAttribut>().GroupBy(gcmAttr => gcmAttr.mDecLogIndex).OrderBy(decNr => decNr.Key);

            foreach (var decAttr in decgroups)
            {
                TreeNodeCollection tmp;

                // A decoder log index of 0 means the group is shown as a channel, numbered with
                // the decoder index of its first record.
                if (decAttr.Key == 0)
                {
                    int decIndex0 = 0;
                    foreach (var el in decAttr)
                    {
                        decIndex0 = el.mDecIndex0;
                        break;
                    }
                    tmp = treeView.addTreeNode("Kanal", decIndex0);
                }
                else
                {
                    tmp = treeView.addTreeNode("Dec ", (int)decAttr.Key );
                }

                // Every chain level looks up its own level in cmdList, which is how one command
                // set can run the same function at different depths.
                if (cmdList.ContainsKey(index))
                {
                    cmdList[index].Invoke(gcm_trace, decAttr, tmp, index + 1, cmdList, ViewMethod);
                }
            }
        }

        /// <summary>
        /// Nests by program id in ascending order. Each folder is named from the job stack of the
        /// group's first record, which reads jStack slots 0 to 6.
        /// </summary>
        void PartList(ArrayList gcm_trace, IGrouping<long, GcmAttribut> list, TreeNodeCollection treeView, int index, Dictionary<int, GCMDisplayCmd> cmdList, GCMDisplayString ViewMethod)
        {
            var progGroups = list.Cast<GcmAttribut>().GroupBy(gcmAttr => gcmAttr.mProgID).OrderBy(progGroup => progGroup.Key);

            foreach (var progAttr in progGroups)
            {
                GcmAttribut pAttr = progAttr.ElementAt(0);
                string strName = GetTranslatedString("Job ") + pAttr.jStack[0].ToTextNoBracket()  + " "
                    + pAttr.jStack[1].ToText() + pAttr.jStack[2].ToText() + pAttr.jStack[3].ToText()
                    + pAttr.jStack[4].ToText() + pAttr.jStack[5].ToText() + pAttr.jStack[6].ToText();

                TreeNodeCollection tmp=treeView.addTreeNode( strName );

                if (cmdList.ContainsKey(index))
                {
                    cmdList[index].Invoke(gcm_trace, progAttr, tmp, index + 1, cmdList, ViewMethod);
                }
            }
        }

        void TargetList(ArrayList gcm_trace, IGrouping<long, GcmAttribut> list, TreeNodeCollection treeView, int index, Dictionary<int, GCMDisplayCmd> cmdList, GCMDisplayString ViewMethod)
        {
            // Sorting by the encoded target key puts records without a target (key 0) first, then
            // the CNC targets (1000 and up), then the CTM targets (2000 and up).
            var targetgroups = list.Cast<GcmAttribut>().GroupBy(gcmAttr => gcmAttr.mTargetSortIndex).OrderBy(targetGroup => targetGroup.Key);

            foreach (var targetAttr in targetgroups)
            {
                TreeNodeCollection tmp;
                // Records without a target get no folder and are passed to the next level directly
                // under the parent.
                if (targetAttr.Key == 0)
                {
                    tmp = treeView;
                }
                else
                {
                    string strName = "Target ";
                    foreach (var el in targetAttr)
                    {
                        strName = "Target " + el.TargetLogIndex() + " ";
                        break;
                    }
                    IndexTreeNode tmp2;
                    // The offset is taken off the key to show the target's log index. For example,
                    // 2004 becomes "[4]/Ctm" and 1004 becomes "[4]/Cnc".
                    if (targetAttr.Key >=2000)
                        tmp2 = new IndexTreeNode(strName + "[" + (targetAttr.Key-2000) + "]/Ctm");
                    else
                        tmp2 = new IndexTreeNode(strName + "[" + (targetAttr.Key - 1000) + "]/Cnc");
                    tmp = treeView.addTreeNode(tmp2);
                }

                if (cmdList.ContainsKey(index))
                {
                    cmdList[index].Invoke(gcm_trace, targetAttr, tmp, index + 1, cmdList, ViewMethod);
                }
            }
        }

        /// <summary>
        /// Adds no nodes of its own. It only calls the next level once per distinct time in
        /// ascending order, so the leaf nodes come out sorted by time under the current parent.
        /// </summary>
        void TimeList(ArrayList gcm_trace, IGrouping<long, GcmAttribut> list, TreeNodeCollection treeView, int index, Dictionary<int, GCMDisplayCmd> cmdList, GCMDisplayString ViewMethod)
        {
            var timegroups = list.Cast<GcmAttribut>().GroupBy(gcmAttr => gcmAttr.Time).OrderBy(lTime => lTime.Key);

            foreach (var timeAttr in timegroups)
            {
                if (cmdList.ContainsKey(index))
                {
                    cmdList[index].Invoke(gcm_trace, timeAttr, treeView, index + 1, cmdList, ViewMethod);
                }
            }
        }

        /// <summary>
        /// Leaf level. It adds one node per record in the order of the grouping, and the node's
        /// Position is the record's offset in the text.
        /// </summary>
        void CommandList(ArrayList gcm_trace, IGrouping<long, GcmAttribut> list, TreeNodeCollection treeView, int index, Dictionary<int, GCMDisplayCmd> cmdList, GCMDisplayString ViewMethod)
        {
            foreach (GcmAttribut el in list)
            {
                string strGcmLine = ViewMethod(el);
                // Records whose view text is empty are left out of the tree.
                if (strGcmLine.Length>0)
                {
                    IndexTreeNode tmp = new IndexTreeNode(strGcmLine)
                    {
                        selectLine = true,
                        Position = el.Index
                    };
                    treeView.Add(tmp);
                }
            }
        }

        /// <summary>
        /// Leaf level that shows each command with, as children, the target responses of the types
        /// listed for that command's trace type.
        /// </summary>
        void CommandDepList(ArrayList gcm_trace, IGrouping<long, GcmAttribut> list, TreeNodeCollection treeView, int index, Dictionary<int, GCMDisplayCmd> cmdList, GCMDisplayString ViewMethod)
        {
            IndexTreeNode tmp;
            ArrayList pResList = new ArrayList();
            ArrayList pCmdList = new ArrayList();

            // Responses and commands are split up front so that each command can be matched
            // against all responses.
            foreach (GcmAttribut el in list)
            {
                if (el.isTargetResponse())
                {
                    pResList.Add(el);
                }
                else
                {
                    pCmdList.Add(el);
                }
            }
            // The key is a command trace type and the list holds the response trace types shown
            // under it. When nextTime is true, a response may also fall before the next command's
            // time.
            Dictionary<int, TraceDep> DepTraceList = new Dictionary<int, TraceDep>()
            {
                { 2,    new TraceDep(false, new ArrayList(){ 9,36,37 })},
                {11,    new TraceDep(false, new ArrayList(){ 8,9,15,36,37 })},
                {12,    new TraceDep(false, new ArrayList(){ 9,15,36,37 })},
                {13,    new TraceDep(true, new ArrayList(){ 8,9,15,36,37})},
                {14,    new TraceDep(true, new ArrayList(){ 9,15,36,37})},
                {29,    new TraceDep(false, new ArrayList(){ 8,9})},
                {30,    new TraceDep(false, new ArrayList(){ 9,36,37})},
                {33,    new TraceDep(true, new ArrayList(){ 8,9,15,31,36,37})},
                {34,    new TraceDep(true, new ArrayList(){ 9,15,32,36,37})},
                {36,    new TraceDep(true, new ArrayList(){ 5})},
                {37,    new TraceDep(true, new ArrayList(){ 5})},
                {22,    new TraceDep(false, new ArrayList(){ 19,20,21})},
            };
            // A command whose type has no entry in the table still gets its node, just with no
            // children.
            for (int i = 0; i < pCmdList.Count; i++)
            {
                GcmAttribut el = (GcmAttribut)pCmdList[i];
                {
                    tmp = new IndexTreeNode(ViewMethod(el))
                    {
                        selectLine = true,
                        Position = el.Index
                    };
                    var tmp2 = treeView.addTreeNode(tmp);

                    // A response may meet the conditions of several commands and then appears
                    // under each of them.
                    foreach (GcmAttribut el2 in pResList)
                    {
                        if( DepTraceList.ContainsKey(el.mTraceType))
                        {
                            TraceDep tDep = DepTraceList[el.mTraceType];
                            foreach (var type in tDep.depList)
                            {
                                if (el2.mTraceType == (int)type)
                                {
                                    // With nextTime, a response is shown if it is not later than
                                    // this command or not later than the next command. For
                                    // example, with the command at 100 and the next one at 150, a
                                    // response at 120 is shown. The last command of this kind gets
                                    // no children because it has no next command. Without
                                    // nextTime, only responses at or before the command's time are
                                    // shown, so a response at 90 is shown under a command at 100
                                    // and one at 120 is not.
                                    if (tDep.nextTime)
                                    {
                                        if (i + 1 < pCmdList.Count)
                                        {
                                            GcmAttribut nextel = (GcmAttribut)pCmdList[i + 1];
                                            if (el2.Time <= el.Time || el2.Time <= nextel.Time)
                                            {
                                                tmp = new IndexTreeNode(ViewMethod(el2))
                                                {
                                                    selectLine = true,
                                                    Position = el2.Index
                                                };
                                                tmp2.addTreeNode(tmp);
                                            }
                                        }
                                    }
                                    else if (el2.Time <= el.Time)
                                    {
                                        tmp = new IndexTreeNode(ViewMethod(el2))
                                        {
                                            selectLine = true,
                                            Position = el2.Index
                                        };
                                        tmp2.addTreeNode(tmp);
                                    }
                                }
                            }
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Builds the line for the time-sorted and target views. It starts with the timestamp, the
        /// block counter from _GcmTraceList and the type, and the trace type decides which further
        /// fields are added.
        /// </summary>
        string GcmTimeViewDelegate(GcmAttribut gcmAttr)
        {
            string strGcmLine = TimeBase.Singleton.asTimeStamp( gcmAttr.Time )+ " BC:" + gcmAttr.GetGCMCommandBlockNumber( _GcmTraceList ) +" " + gcmAttr.Type();
            if (strGcmLine.Length > 0)
            {
                string strGcmLine2 = strGcmLine + " T:" + gcmAttr.TargetLogIndex();
                // strGcmLine2 already holds the target. The cases that assign it to strGcmLine
                // show the target, while the cases that append to strGcmLine leave it out.
                switch (gcmAttr.mTraceType)
                {
                    case 0x04:
                    case 0x06:
                    case 0x07:
                    case 0x0B:
                    case 0x0C:
                    case 0x1D:
                    case 0x1E:
                    case 0x1F:
                    case 0x20:
                    case 0x21:
                    case 0x22:
                        {
                            break;
                        }
                    // These types show the job and source without the target.
                    case 0x01:
                    case 0x02:
                    case 0x03:
                    case 0x10:
                    case 0x11:
                    case 0x12:
                    case 0x16:
                    case 0x23:
                        {
                            strGcmLine += " J:" + gcmAttr.mProgID + "/" + gcmAttr.mSourceID;
                            break;
                        }

                    case 0x18:
                        {
                            strGcmLine = strGcmLine2;
                            break;
                        }

                    // These types show the target, the job and source, and the step.
                    case 0x08:
                    case 0x09:
                    case 0x0D:
                    case 0x0E:
                    case 0x13:
                    case 0x14:
                    case 0x15:
                    case 0x24:
                    case 0x25:
                        {
                            strGcmLine2 += " J:" + gcmAttr.mProgID + "/" + gcmAttr.mSourceID + " S:" + gcmAttr.mStepID;
                            strGcmLine = strGcmLine2;
                            break;
                        }
                    case 0x1C:
                        {
                            strGcmLine2 += " Language:"+ gcmAttr.mStepID;
                            strGcmLine = strGcmLine2;
                            break;
                        }
                    case 0x05:
                        {
                            strGcmLine2 += " S:" + gcmAttr.mStepID + " " + gcmAttr.mProgName;
                            strGcmLine = strGcmLine2;
                            break;
                        }
                    // Any type not listed shows every field, including the lock log index.
                    default:
                        {
                            strGcmLine2 += " J:" + gcmAttr.mProgID + "/" + gcmAttr.mSourceID + " S:" + gcmAttr.mStepID + " L:" + gcmAttr.mLockLogIndex;
                            strGcmLine = strGcmLine2;
                        }
                        break;

                }

            }

            return strGcmLine;
        }

        /// <summary>
        /// Builds the line for the dependency view. It has no block-counter prefix, and the block
        /// number is shown only for the step-carrying types.
        /// </summary>
        string GcmDependencyViewDelegate(GcmAttribut gcmAttr)
        {
            string strGcmLine = TimeBase.Singleton.asTimeStamp(gcmAttr.Time) +" "+ gcmAttr.Type();
            
            if (strGcmLine.Length > 0)
            {
                switch (gcmAttr.mTraceType)
                {
                    case 0x11:
                    case 0x12:
                        {
                            strGcmLine += " J:" + gcmAttr.mProgID + "/" + gcmAttr.mSourceID;
                            break;
                        }
                    case 0x01:
                        {
                            strGcmLine += " J:" + gcmAttr.mProgID + "/" + gcmAttr.mSourceID + " FN:" + gcmAttr.mProgName;
                            break;
                        }
                    case 0x02:
                    case 0x04:
                    case 0x06:
                    case 0x07:
                    case 0x10:
                    case 0x16:
                    case 0x1D:
                    case 0x1E:
                    case 0x1F:
                    case 0x20:
                    case 0x21:
                    case 0x22:
                        {
                            break;
                        }
                    case 0x0B:
                    case 0x0C:
                        {
                            strGcmLine += " S:" + gcmAttr.mStepID;
                            break;
                        }
                    // This type replaces the whole line so that the extended timestamp sits in
                    // brackets between the time and the type.
                    case 0x03:
                        {
                            strGcmLine = TimeBase.Singleton.asTimeStamp(gcmAttr.Time)+" [" + gcmAttr.ExtTimeStamp() +"] "+ gcmAttr.Type();
                            break;
                        }
                    case 0x08:
                    case 0x09:
                    case 0x13:
                    case 0x14:
                    case 0x15:
                    case 0x24:
                    case 0x25:
                        {
                            strGcmLine += " T:" + gcmAttr.TargetLogIndex() + " S:" + gcmAttr.mStepID + " BC:" + gcmAttr.mBlockNumber;
                            break;
                        }
                    case 0x18:
                        {
                            strGcmLine += " T:" + gcmAttr.TargetLogIndex() + " from Dec:" + gcmAttr.mStepID;
                            break;
                        }
                    case 0x1C:
                        {
                            strGcmLine += " T:" + gcmAttr.TargetLogIndex() + " Language:" + gcmAttr.mStepID;
                            break;
                        }
                    case 0x05:
                        {
                            strGcmLine += " S:" + gcmAttr.mStepID + " BC:" + gcmAttr.mBlockNumber + " " + gcmAttr.mProgName;
                            break;
                        }
                    // Types not listed show the target, step, block number and lock index.
                    default:
                        {
                            strGcmLine += " T:" + gcmAttr.TargetLogIndex() + " S:" + gcmAttr.mStepID + " BC:" + gcmAttr.mBlockNumber + " L:" + gcmAttr.mLockLogIndex;
                        }
                        break;

                }

            }

            return strGcmLine;
        }

        /// <summary>
        /// The minimum starts at 0, so the result is never above 0. For example, groups -1, 0 and 2
        /// give -1, while only positive groups give 0.
        /// </summary>
        long getMinGCMGroup()
        {
            long minGroup=0;
            foreach (GcmAttribut pEntry in _GcmTraceList)
            {
                if (minGroup > pEntry.mGcmGroup)
                    minGroup = pEntry.mGcmGroup;
            }
            return minGroup;
        }
        /// <summary>
        /// The maximum starts at 0, so an empty or all-negative list gives 0.
        /// </summary>
        long getGCMGroups()
        {
            long nrGCMGroups = 0;
            foreach (GcmAttribut pEntry in _GcmTraceList)
            {
                if (nrGCMGroups < pEntry.mGcmGroup)
                    nrGCMGroups = pEntry.mGcmGroup;
            }
            return nrGCMGroups;
        }
        /// <summary>
        /// Builds the sections in order: groups, interface status for decoders and targets, active
        /// jobs, the trace per group in three nestings, and the CTM trace. The trace section is
        /// filled from _GcmTraceList, so it is empty unless AnalyseGCMHistory ran first.
        /// </summary>
        void ShowGCMData(TreeNodeCollection nodecollTV_1)
        {
            ArrayList infoList = new ArrayList();

            var tree = nodecollTV_1.addTreeNode("Gruppen");

            addGCMGroupList("GCMGroup#B", tree, infoList);

            tree = nodecollTV_1.addTreeNode("Interface Status");
            infoList.Clear();
            // The keys decide which block fields are read and the order of their codes in each
            // label: two for decoders, four for targets.
            infoList.Add("Dec Command BLOCK:");
            infoList.Add("Dec Response BLOCK:");
            var tmp = tree.addTreeNode("Decoder [ID] Grp,GrpIndex, LogNr:Kanal:");
            addGCMInterfaceList("GCMDecInterface#B", tmp, infoList);
            infoList.Clear();
            infoList.Add("Target group type:");
            infoList.Add("Command FIFO:");
            infoList.Add("Stop FIFO:");
            infoList.Add("I: Response FIFO:");
            tmp = tree.addTreeNode("Target [ID] Grp,GrpIndex, LogNr:Kanal/TeilnNr.:");
            addGCMInterfaceList("GCMTargetInterface#B", tmp, infoList);
            infoList.Clear();

            tree = nodecollTV_1.addTreeNode("Aktive Jobs [ID]DecoderID:");
            addGCMJobList("GCMJobs#B", tree);

            


            tree = nodecollTV_1.addTreeNode("Trace");
            // Every number from the minimum to the maximum gets a folder, even with no records.
            // For example, groups -1 and 2 give Slaves, Group 0, Group 1 and Group 2.
            for (long gcmTraceGroupNr = getMinGCMGroup(); gcmTraceGroupNr <= getGCMGroups(); gcmTraceGroupNr++)
            {
                // Group -1 is labelled as the slaves folder and not numbered.
                if (gcmTraceGroupNr == -1)
                    tmp = tree.addTreeNode("Slaves");
                else
                    tmp = tree.addTreeNode("Group ", (int)gcmTraceGroupNr);

                TreeNodeCollection tree2 = tmp.addTreeNode("Sortiert nach Zeitpunkt");
                // Chain decoder, then time, then command: each decoder folder lists its commands
                // in time order.
                Dictionary<int, GCMDisplayCmd> cmdList = new Dictionary<int,GCMDisplayCmd>();
                cmdList.Add(1, DecList);
                cmdList.Add(2, TimeList);
                cmdList.Add(3, CommandList);
                ListOfGroup(gcmTraceGroupNr, _GcmTraceList, tree2, cmdList, GcmTimeViewDelegate);

                tree2 = tmp.addTreeNode("Sortiert nach JobNr/Ziel");

                // The same dictionary is reused, so it is cleared before each view to keep levels
                // from the previous chain out of it.
                cmdList.Clear();
                cmdList.Add(1, DecList);
                cmdList.Add(2, PartList);
                cmdList.Add(3, TargetList);
                cmdList.Add(4, CommandList);
                ListOfGroup(gcmTraceGroupNr, _GcmTraceList, tree2, cmdList, GcmTimeViewDelegate);

                // Chain decoder, then job, then command with its dependent responses, shown with
                // the dependency line format.
                tree2 = tmp.addTreeNode("Sortiert nach JobNr/Sequenz");
                cmdList.Clear();
                cmdList.Add(1, DecList);
                cmdList.Add(2, PartList);
                cmdList.Add(3, CommandDepList);
                ListOfGroup(gcmTraceGroupNr, _GcmTraceList, tree2, cmdList, GcmDependencyViewDelegate);
            }

            // One node per CTM state tag, labelled with its first parameter and spanning its
            // block.
            tree= nodecollTV_1.addTreeNode(newTreeNodeForPattern("CTM Trace", "GCMCTMState#B#"));
            int startLogIndex = -1;
            TagInfo tagInfo = new TagInfo();
            while (true)
            {
                IndexTreeNode tmp2;
                int position, endposition = 0;

                position = findNextIndexInTagList("GCMCTMState#B#", ref startLogIndex, ref tagInfo, ref endposition);
                if (position == -1)
                    break;
                
                tmp2 = new IndexTreeNode(tagInfo.P1.ToString(), true)
                {
                    Position = position,
                    EndPosition = endposition
                };
                tree.Add(tmp2);
            }
        }

        /// <summary>
        /// Shortens a FIFO state read at position to one character; any text other than the four
        /// known states is returned unchanged.
        /// </summary>
        private string decodeFIFOState(string strPattern, int position)
        {
            string s = readStringOf(strPattern, position);

            switch (s)
            {

                case "EMPTY":
                    return "-";
                case "FULL":
                    return "F";
                case "HAS_ENTRY":
                    return "+";
                case "NO_VALUE":
                    return ".";
                default:
                    return s;
            }
        }
        /// <summary>
        /// Keeps each job's list sorted by time through insertion, and creates the list on the
        /// first entry of a job.
        /// </summary>
        private void PLCopenPart1SortedJobLists_Add(int jobNr, PLCopenP1Attribute attr)
        {
            if (_PLCopenPart1SortedJobLists.Keys.Contains(jobNr))
            {
                // The entry goes before the first one with a strictly later time, so entries with
                // equal times keep their arrival order. For example, adding 20 to [10, 20, 20, 30]
                // puts it at index 3.
                for (int i = 0; i < _PLCopenPart1SortedJobLists[jobNr].Count; i++)
                {
                    if (_PLCopenPart1SortedJobLists[jobNr][i].Time > attr.Time)
                    {
                        _PLCopenPart1SortedJobLists[jobNr].Insert(i, attr);
                        return;
                    }
                }
                // No later entry was found, so the new entry is the latest and goes at the end.
                _PLCopenPart1SortedJobLists[jobNr].Add(attr);
                return;
            }
            else
            {
                List<PLCopenP1Attribute> list = new List<PLCopenP1Attribute>();
                list.Add(attr);
                _PLCopenPart1SortedJobLists.Add(jobNr, list);
            }
        }

        /// <summary>
        /// Reads one Part1 job entry line "tick job fb axis type", e.g. "1000 5 1 3 MC_Power", into
        /// the job lists. A line that does not parse throws before the entry is built, so the
        /// shared first-timestamp flag stays with the next good entry.
        /// </summary>
        private void addPLCopenPart1Entry(string line, int position, string decorator, ref bool firstTimestamp)
        {
            string[] tokens = line.Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
            long time = long.Parse(tokens[0]);
            int jobNr = int.Parse(tokens[1]);
            int fbNr = int.Parse(tokens[2]);
            int axisNr = int.Parse(tokens[3]);
            string satztyp = tokens[4];

            PLCopenP1Attribute attr = new PLCopenP1Attribute(ref firstTimestamp)
            {
                Time = time,
                Index = position,
                mSearchstring = line,
                mJobId = jobNr,
                mFBId = fbNr,
                mSpindel = axisNr,
                mSatztyp = satztyp,
                mDecorator = decorator
            };
            // The list insert keeps element 0 of each job the earliest entry, which
            // ShowPLCopenPart1Info uses as the job's label.
            PLCopenPart1SortedJobLists_Add(jobNr, attr);
        }

        /// <summary>
        /// Part1 job entries of the tagged dump: the lines of the Decoder job managers are the jobs
        /// received from the PLC ("-> "), those of the BAHN job managers the jobs worked off
        /// ("&lt;- "). The tag line itself is skipped; any other line that does not parse is skipped
        /// too.
        /// </summary>
        private void AnalyseNewPLCopenPart1Info()
        {
            // One flag covers both patterns, so it carries over from the decoder entries to the
            // BAHN entries.
            bool firstTimestamp = true;
            string[] patterns = { "DecoderP1JobManager#B#", "BahnP1JobManager#B#" };
            string[] decorators = { "-> ", "<- " };

            for (int p = 0; p < patterns.Length; p++)
            {
                // The tag line and any other line that does not parse are skipped.
                string decorator = decorators[p];
                // The lambda updates firstTimestamp through the captured variable, so every entry
                // sees the state left by the one before.
                scanBlockLines(patterns[p], (tagInfo, position, line) =>
                    addPLCopenPart1Entry(line, position, decorator, ref firstTimestamp));
            }
        }

        /// <summary>
        /// Old format: the Part1 job commands follow the header line "Job Commands       PLC -->
        /// HLDX", one entry per line in the layout of the tagged job managers, up to the first
        /// empty line.
        /// </summary>
        private void o_AnalysePLCopenPart1Info()
        {
            int index = _sTextEdit.IndexOf("Job Commands       PLC --> HLDX");
            if (index == -1)
                return;

            bool firstTimestamp = true;
            int lineStart = _sTextEdit.IndexOf('\n', index) + 1;
            // lineStart is 0 when the header is the last line, so nothing is read then.
            while (lineStart > 0 && lineStart < _sTextEdit.Length)
            {
                // A last line with no newline runs to the end of the text.
                int lineEnd = _sTextEdit.IndexOf('\n', lineStart);
                if (lineEnd == -1)
                    lineEnd = _sTextEdit.Length;

                string line = _sTextEdit.Substring(lineStart, lineEnd - lineStart);
                // A blank or whitespace-only line ends the command list.
                if (line.Trim() == "")
                    break;
                // A line that does not parse is skipped, and the scan goes on with the next line.
                try
                {
                    addPLCopenPart1Entry(line, lineStart, "-> ", ref firstTimestamp);
                }
                catch
                {
                }
                // This moves past the newline; when lineEnd was the text length, the loop
                // condition then stops the scan.
                lineStart = lineEnd + 1;
            }
        }

        /// <summary>
        /// One folder per job, labelled with the job's first entry and holding all its entries,
        /// then all entries of all jobs in time order. The folder labels name the key each child
        /// line starts with.
        /// </summary>
        private void ShowPLCopenPart1Info(TreeNodeCollection nodes)
        {
            TreeNodeCollection jobFolders = nodes.addTreeNode("Sortiert nach JobNr", _sInfoHeader1);
            // Job folders follow the dictionary's key order; no sort by job number is applied.
            foreach (int jobNr in _PLCopenPart1SortedJobLists.Keys)
            {
                List<PLCopenP1Attribute> jobList = _PLCopenPart1SortedJobLists[jobNr];
                // jobList[0] is the earliest entry of the job because the lists are kept sorted by
                // time on insert.
                IndexTreeNode jobNode = new IndexTreeNode(jobList[0].FormatAsJobBlock())
                {
                    SearchString = jobList[0].mSearchstring,
                    Position = jobList[0].Index
                };
                TreeNodeCollection jobFolder = jobFolders.addTreeNode(jobNode);
                foreach (PLCopenP1Attribute attr in jobList)
                {
                    jobFolder.Add(new IndexTreeNode(attr.FormatAsJobFbBlock())
                    {
                        SearchString = attr.mSearchstring,
                        Position = attr.Index
                    });
                }
            }

            // OrderBy is stable, so entries with equal time keep their job order.
            TreeNodeCollection timeFolder = nodes.addTreeNode("Sortiert nach Zeitpunkt", _sInfoHeader3);
            foreach (PLCopenP1Attribute attr in _PLCopenPart1SortedJobLists.Values.SelectMany(list => list).OrderBy(entry => entry.Time))
            {
                timeFolder.Add(new IndexTreeNode(attr.FormatAsTimeJobFbBlock())
                {
                    SearchString = attr.mSearchstring,
                    Position = attr.Index
                });
            }
        }

        /// <summary>
        /// Part4 entries of the "PLCopenPart4#B#&lt;channel&gt;#" blocks, split on SEP_P4Token:
        /// "tick job/fb fbClass fbState groupState mcmState event rest", e.g. "1200 5/2
        /// MC_MoveAbsolute Busy GroupMoving Running FB_START". Job 0 marks a group entry, whose rest
        /// is its job list ("0/0 ... GROUP_STOP 5/6"); for a job the rest is a comment. The event
        /// leads the entry text as its decorator.
        /// </summary>
        private void AnalyseNewPLCopenPart4Info()
        {
            bool firstTimestamp = true;
            // The tag line and any other line that does not parse are skipped.
            scanBlockLines("PLCopenPart4#B#", (tagInfo, position, line) =>
            {
                // At least eight tokens are needed; a shorter line throws and, like any other line
                // that does not parse, is skipped.
                string[] tokens = line.Split(SEP_P4Token, StringSplitOptions.RemoveEmptyEntries);
                long time = long.Parse(tokens[0]);
                int jobNr = int.Parse(tokens[1]);
                int fbNr = int.Parse(tokens[2]);
                string fbClass = tokens[3];
                string fbState = tokens[4];
                string groupState = tokens[5];
                string mcmState = tokens[6];
                string eventName = tokens[7];

                PLCopenP4Attribute attr = new PLCopenP4Attribute(ref firstTimestamp)
                {
                    Time = time,
                    Index = position,
                    mSearchstring = line,
                    mChannel = tagInfo.P1,
                    mJobId = jobNr,
                    mFBId = fbNr,
                    mFBClass = fbClass,
                    mFBState = fbState,
                    mGroupState = groupState,
                    mMCMstate = mcmState,
                    mEvent = eventName,
                    mDecorator = eventName
                };
                // The tokens after the eighth form the rest. For a group entry they are joined
                // with commas, so rest tokens "5" and "6" give "5,6"; for a job they are joined
                // with spaces. Exactly eight tokens give an empty string.
                if (jobNr == 0)
                    attr.mJobList = string.Join(",", tokens, 8, tokens.Length - 8);
                else
                    attr.mComment = string.Join(" ", tokens, 8, tokens.Length - 8);

                // Entries are kept per channel in the order they were read, with no sort by time.
                if (!_PLCopenPart4SortedJobLists.ContainsKey(tagInfo.P1))
                    _PLCopenPart4SortedJobLists.Add(tagInfo.P1, new List<PLCopenP4Attribute>());
                _PLCopenPart4SortedJobLists[tagInfo.P1].Add(attr);
            });
        }

        /// <summary>
        /// The Part4 entries of one channel in the order of the dump; a channel without entries
        /// gets no folder.
        /// </summary>
        private void ShowPLCopenPart4Info(int channel, TreeNodeCollection nodes)
        {
            if (!_PLCopenPart4SortedJobLists.ContainsKey(channel))
                return;

            TreeNodeCollection traceFolder = nodes.addTreeNode("Trace", _sInfoHeader2);
            foreach (PLCopenP4Attribute attr in _PLCopenPart4SortedJobLists[channel])
            {
                // A group entry (job 0) shows its job list in place of the job and FB pair.
                string text = attr.mJobId == 0 ? attr.FormatAsNewJobFbBlock() : attr.FormatAsJobFbBlock();
                traceFolder.Add(new IndexTreeNode(text)
                {
                    SearchString = attr.mSearchstring,
                    Position = attr.Index
                });
            }
        }
    }

    #endregion
}
