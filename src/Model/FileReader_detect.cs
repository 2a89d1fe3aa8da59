/*
 * Builds the navigation tree for a loaded diagnosis file. It first settles the read mode and the
 * channel, axis and spindle counts, then empties every per-file trace collection, then runs a
 * fixed sequence of Analyse passes that fill those collections from the tag list. After that it
 * appends the top-level sections and one folder per channel. Most leaves are nodes that
 * newTreeNodeForPattern binds to a tag pattern. The Show helpers read what the Analyse passes
 * collected, so those passes must finish before any folder is built, and progress is reported in
 * rising steps from 15 to 100.
 */
using Diagdata.Model;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using static Diagdata.Model.FileReader;

namespace Diagdata.Model
{
    public partial class FileReader
    {
        /// <summary>
        /// Both parameters are taken by ref, but the method never reassigns them. It only adds
        /// nodes under treeView.Nodes and reads settings, and it hands settings on by ref to
        /// addFunctionBlockList.
        /// </summary>
        private void detectEntries_NEW(ref TreeView treeView, ref Settings settings)
        {
            // nodeText and defNode are scratch variables that are reused many times. rootFolder,
            // levelFolder and errFolder act as cursors into the tree and are reassigned at the
            // start of each section, so no section depends on the value the previous one left in
            // them.
            string nodeText;
            IndexTreeNode defNode;
            TreeNodeCollection rootFolder, errFolder, levelFolder;

            // The search cursors start at -1 and ainfo receives the found tag's parameters. This
            // single lookup only tests whether an AutoTest block exists anywhere in the file.
            int tagStartPos = -1, tagEndPos = -1;
            TagInfo ainfo = new TagInfo();
            // Finding the tag forces FKT_EXTENSION whatever mode was set before. This test has to
            // run before both mode switches below, which pick fixed counts and a fixed channel
            // table for that mode.
            if (findNextIndexInTagList("AutoTest#B#", ref tagEndPos, ref ainfo, ref tagStartPos) != -1)
                _fileOpenMode = ReadMode.FKT_EXTENSION;

            //Ausnahmsweise für AutoTest-Daten nur Kanal 1:
            switch (_fileOpenMode)
            {
                // Both extension modes use a fixed layout: exactly one channel, no axes and no
                // spindles. As a result every axis and spindle loop further down runs zero times
                // for these traces.
                case ReadMode.FKT_EXTENSION:
                case ReadMode.AUTOTEST_EXTENSION:
                    _iKanaele = 1; // === Fester Wert für AutoTest
                    _iAchsen = 0; // === Fixe Werte, weil im AUTOTEST Trace dieser Wert nicht vorhanden ist. 
                    _iSpindeln = 0; // === Fixe Werte, weil im AUTOTEST Trace dieser Wert nicht vorhanden ist. 
                    _bFctBlockTimeStamp = false;
                    break;
                case ReadMode.DEFAULT:
                case ReadMode.INSPECT_TAGS:
                    // Each count is read in its own try block and any exception is swallowed. A
                    // count that cannot be read keeps whatever value the field already held, and a
                    // failure on one count does not stop the other two from being read. Read modes
                    // not listed in this switch leave all three counts untouched.
                    try
                    {
                        _iKanaele = readNumberOf("Channels", 0);
                    }
                    catch { }

                    try
                    {
                        _iAchsen = readNumberOf("Axes lists", 0);
                    }
                    catch { }

                    try
                    {
                        _iSpindeln = readNumberOf("Spindle", 0);
                    }
                    catch { }
                    // This runs only after all three counts have been read, so the consistency
                    // check sees the final values for this file.
                    checkVersionInconsistence();
                    break;
            }

            // The spindle number array is sized from _iSpindeln. Every later spindle loop runs ci
            // from 0 to _iSpindeln-1 and indexes this array, so the size and the loop bounds must
            // stay in step.
            _iAchsNrArray = new SortedDictionary<int, AxisAttributes>();
            _iLogSpdlNrArray = new int[_iSpindeln];
            // Every per-file collection is emptied here, before any Analyse pass runs. Without
            // this, opening a second file would mix its entries with those of the first, and the
            // channel table below would throw on duplicate keys.
            _IPOBahnFktBlockTrace.Clear();
            _IPOSpindelFktBlockTrace.Clear();
            _IPOSpindleBufferList.Clear();
            _MHFunctionTrace.Clear();
            _AXVPDUTrace.Clear();
            _HbPDUTrace.Clear();
            _MCMTrace.Clear();
            _BahnTrace.Clear();
            _ChannelTrace.Clear();
            _RTCyclesTrace.Clear();
            _BFHistoryTrace.Clear();
            _UsedCUList.Clear();
            mChannelIndexTable.Clear();
            _MsgTrace.Clear();
            mVEData.Clear();

            // This switch fills mChannelIndexTable, which maps a 1-based ordinal to the real
            // channel number. Every channel loop below runs ci from 1 to _iKanaele and reads
            // mChannelIndexTable[ci], so each of those keys must exist.
            switch (_fileOpenMode)
            {
                case ReadMode.FKT_EXTENSION:
                case ReadMode.AUTOTEST_EXTENSION:
                    // Extension traces have only channel 1, so ordinal 1 maps straight to channel
                    // 1, which matches the _iKanaele of 1 set above.
                    mChannelIndexTable.Add(1, 1);
                    break;

                default:
                    getFeatures();
                    checkFileCompletion();

                    // ci counts the BFStatus blocks found so far, starting at ordinal 1. The two
                    // positions start at -1 so that the first search begins from the start of the
                    // tag list.
                    int ci = 1;
                    int startTagPos = -1;
                    int endTagPos = -1;

                    // Each BFStatus block adds the next ordinal, mapped to its P1 parameter. For
                    // example, blocks with P1 values 1 and 3 give {1→1, 2→3}. The loop stops when
                    // the search returns -1, and it depends on findNextIndexInTagList moving the
                    // ref cursors forward on each call. Ordinals increase by one each time, so
                    // keys never repeat.
                    while (true)
                    {
                        // A fresh TagInfo is created on every iteration, so the P1 stored in the
                        // table never comes from an earlier block.
                        TagInfo info = new TagInfo();
                        if (-1 == findNextIndexInTagList("BFStatus#B#", ref endTagPos, ref info, ref startTagPos))
                            break;
                        mChannelIndexTable.Add(ci, info.P1);
                        ci++;
                    }

                    // The channel count is trusted only when it matches the number of BFStatus
                    // blocks. Otherwise a warning is shown and _iKanaele is reduced or raised to
                    // the table size, so the later loops never ask for a missing key. Example: the
                    // header says 2 channels but only one BFStatus block exists, so _iKanaele
                    // becomes 1.
                    if ((_iKanaele != mChannelIndexTable.Count()) )
                    {
                        _Err.MessageBox("Diagnosis file with corrupted channel data!\n\nChannel indexes inconsitent to channel count. \n\n==>> *Incorrect* channel list!");
                        _iKanaele = mChannelIndexTable.Count();
                    }

					break;
            }

            // From here the Analyse passes run in a fixed order. They fill the cleared collections
            // that the Show calls read later. Each ShowReadingStatus call only updates the status
            // label, and the numbers passed to OnProgressUpdate rise from 15 towards 49.
            ShowReadingStatus("Fehlermeldungen");
            OnProgressUpdate(this, new EventArgInt(15));
            AnalyseNewErrorInfo();
            OnProgressUpdate(this, new EventArgInt(17));

            // The spindle numbering rule is set before the spindle analysis runs. When the
            // "[##Mod#V#1##]" tag is absent, _bSpindelAbsolut is true, and this later decides
            // whether spindle function block tags are keyed by ordinal or by logical spindle
            // number.
            _bSpindelAbsolut = (-1 == findIndexInTagList("[##Mod#V#1##]"));
            ShowReadingStatus("Spindeln");
            AnalyseNewSpindelInfo();
            OnProgressUpdate(this, new EventArgInt(19));

            ShowReadingStatus("Achsen");
            AnalyseNewAxisStructure();

            OnProgressUpdate(this, new EventArgInt(21));

            AnalysePDUAXVHistory();
            OnProgressUpdate(this, new EventArgInt(23));


            AnalyseNewRetainData();
            OnProgressUpdate(this, new EventArgInt(25));

            AnalyseBahnHistory();

            OnProgressUpdate(this, new EventArgInt(27));
            AnalyseLiftProtocol();

            OnProgressUpdate(this, new EventArgInt(29));
            // The AXV and LR logging is analysed once for the whole file, with channel 0.
            // Per-channel logging is analysed later, at the top of each iteration of the channel
            // loop. The LR pattern ends in "##", and the LR LogHistory node below uses the same
            // spelling.
            AnalyseLogHistory("AXVLogging#B#", "AXV", 0);

            OnProgressUpdate(this, new EventArgInt(31));
            AnalyseLogHistory("PosCtrlLogging#B##", "LR", 0);


            OnProgressUpdate(this, new EventArgInt(33));
            ShowReadingStatus("PLCopen Part1");
            AnalyseNewPLCopenPart1Info();
            OnProgressUpdate(this, new EventArgInt(35));
            AnalyseNewPLCopenPart4Info();

            OnProgressUpdate(this, new EventArgInt(37));
            AnalyseGCMHistory();

            OnProgressUpdate(this, new EventArgInt(39));
            AnalyseHbPDUList();
            OnProgressUpdate(this, new EventArgInt(41));
            AnalyseMCMEntries();
            OnProgressUpdate(this, new EventArgInt(43));
            AnalyseMFunctionHistory();
            OnProgressUpdate(this, new EventArgInt(45));
            AnalyseHLI_CUs();
            OnProgressUpdate(this, new EventArgInt(47));

            // The global VE variables are analysed only when the setting enables it. mVEData was
            // cleared above, and both global-variable nodes further down are added only when its
            // nameDict holds entries.
            if (settings.VECheckEnabled)
            {
                AnalyseGlobalVeVariables();
            }

            // The version node is the first root node. Its text is extended below with the CNC
            // version string.
            defNode = AdditionalMethodExtensions.AddTreeNode(treeView, newTreeNodeForPattern("Version", "DiagData#")) as IndexTreeNode;

            // The date is read with the "Date : " label first. The spacing without a blank is
            // tried only when that read returns an empty string.
            _fileTimeStamp = readStringBehindOfUntilEOL("Date : ", 0, 1000);
            OnProgressUpdate(this, new EventArgInt(49));

            if (_fileTimeStamp == "")
                _fileTimeStamp = readStringBehindOfUntilEOL("Date: ", 0, 1000); // e.g. for CurrData
            OnProgressUpdate(this, new EventArgInt(51));

            // Two spacings of the CNC version label are tried in turn. When both come back empty,
            // the node text simply ends in " - ".
            nodeText = readStringOf("Version CNC  :", 0, 1000);
            if (nodeText == "")
                nodeText = readStringOf("Version CNC    :", 0, 1000);
            defNode.Text += " - " + nodeText;

            OnProgressUpdate(this, new EventArgInt(53));

            // The configuration node is always added, while the platform node uses the IfFound
            // variant because that block is optional.
            AdditionalMethodExtensions.AddTreeNode(treeView, newTreeNodeForPattern("Konfig", "Configuration#B"));
            AdditionalMethodExtensions.AddTreeNodeIfFound(treeView, newTreeNodeForPattern("Plattform", "PLATFORMTcCOM#B"));
            // The task folder is built only when the GEO task block exists. The SDA and COM nodes
            // are assigned to levelFolder, but nothing is ever added below them.
            if (findIndexInTagList("TaskGEO#B#") != -1)
            {
                rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "Taskinformation");
                levelFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("GEO", "TaskGEO#B#"));
                AdditionalMethodExtensions.addTreeNode(levelFolder, newTreeNodeForPattern("IRQ", "InterruptGeo#B#"));
                levelFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("SDA", "TaskSDA#B#"));
                levelFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("COM", "TaskCOM#B#"));
            }
            if (findIndexInTagList("MsgBuffer#B#") != -1)
            {
                // The message folder is created only when a message buffer block exists, and
                // ShowCNCMessages fills it.
                rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, newTreeNodeForPattern("Messages", "MsgBuffer#B#"));
                ShowCNCMessages(rootFolder);
            }

            // Error messages are shown in three views under one folder: by function group, all by
            // time stamp, and by the channel that sent them.
            rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "Fehlermeldungen");
            OnProgressUpdate(this, new EventArgInt(55));

            levelFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Nach Funktionsgruppen");
            errFolder = AdditionalMethodExtensions.addTreeNode(levelFolder, "Hochlauf");
            ShowErrorInfoOfStartup(errFolder);

            errFolder = AdditionalMethodExtensions.addTreeNode(levelFolder, "Spindeln");
            // Each function group shows one error number range: 60000–69999 for spindles,
            // 110000–119999 for axis management, 70000–79999 for LR and 150000–159999 for manual
            // mode. Only the spindle call also passes a BFStateFlag list and a channel node type.
            ShowErrorInfoOfErrRegion(errFolder, 60000, 69999, new ArrayList { BFStateFlag.WAIT_ERR_CONTINUE }, ResolveNodeType.RNTYPE_CHANNEL);

            errFolder = AdditionalMethodExtensions.addTreeNode(levelFolder, "Achsverwaltung");
            ShowErrorInfoOfErrRegion(errFolder, 110000, 119999);

            errFolder = AdditionalMethodExtensions.addTreeNode(levelFolder, "LR");
            ShowErrorInfoOfErrRegion(errFolder, 70000, 79999);

            errFolder = AdditionalMethodExtensions.addTreeNode(levelFolder, "Handbetrieb");
            ShowErrorInfoOfErrRegion(errFolder, 150000, 159999);

            // This group appears only when the PLCopen Part1 analysis found job lists. The PLCopen
            // Part1 section further down adds its own error folder in every case.
            if(_PLCopenPart1SortedJobLists.Count != 0)
            {
                errFolder = AdditionalMethodExtensions.addTreeNode(levelFolder, "PLCopen Part1");
                ShowErrorInfoOfSysChannels(errFolder);
            }

            // The loop walks ordinals, but each folder is labelled with the real channel number
            // and filtered by it. For example, with a table of {1→1, 2→3} the folders are channel
            // 1 and channel 3.
            for (int ci = 1; ci <= _iKanaele; ci++)
            {
                int channelNr = mChannelIndexTable[ci];
                errFolder = AdditionalMethodExtensions.addTreeNode(levelFolder, "Kanal", channelNr);
                ShowErrorInfoOfChannel(errFolder, channelNr);
            }

            levelFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Alle nach Zeitstempel");
            // The range 0 to 9000000 covers every number used by the group ranges above, so this
            // view lists all errors sorted by time stamp.
            ShowErrorInfoOfErrRegion(levelFolder, 0, 9000000);

            levelFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Nach Ausgabeort");
            // Channel-independent errors, which use sender channel 0, are collected in a detached
            // node. That node is attached only when it has at least one child, so an empty folder
            // is never shown.
            IndexTreeNode sysNodes = new IndexTreeNode(GetTranslatedString("Kanalunabhängig"));
            ShowErrorInfoOfSenderChannel(sysNodes.Nodes, 0);
            if (sysNodes.Nodes.Count > 0)
                AdditionalMethodExtensions.addTreeNode(levelFolder, sysNodes);
            for (int ci = 1; ci <= _iKanaele; ci++)
            {
                int channelNr = mChannelIndexTable[ci];
                errFolder = AdditionalMethodExtensions.addTreeNode(levelFolder, "Kanal", channelNr);
                ShowErrorInfoOfSenderChannel(errFolder, channelNr);
            }

            OnProgressUpdate(this, new EventArgInt(57));
            
			//###########
			//## Achsendiagnosedaten
			ShowReadingStatus("Achsen");

			// The axis section shows the axis-management error range again, then the axis
			// diagnosis list, the PDU log and a LogHistory node. The AXV logging shown there was
			// analysed at the start with channel 0.
			rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "Achsen");
            AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Konfig", "AxvConfiguration#B#"));
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Fehlermeldungen");
            ShowErrorInfoOfErrRegion(errFolder, 110000, 119999);
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Diagnosedaten", "AXVAxisData"));
            addAxisList("", "", "AXVAxisData#B#", false, errFolder);
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("AXV PDU Log", "AxisPDULog#B#"));
            ShowPDUAXVHistory(errFolder);
            // errFolder now points at the LogHistory node, and nothing is added below it before it
            // is reassigned.
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("LogHistory", "AXVLogging#B#"));

            OnProgressUpdate(this, new EventArgInt(58));
            //###########
			//## Spindeldiagnosedaten
			ShowReadingStatus("Spindeln");

			// The spindle section shows the 60000–69999 range again, this time without the extra
			// flag and node type that the function-group view passes.
			rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "Spindeln");
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Fehlermeldungen");
            ShowErrorInfoOfErrRegion(errFolder, 60000, 69999);
            // The node is built first so that its EntryType can be set to SpindleTable before it
            // is attached. The list below is added under it with the same entry type.
            defNode = newTreeNodeForPattern("Anzeigedaten", "SpindleData#B");
            defNode.EntryType = IndexTreeNode.NodeEntry.SpindleTable;
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, defNode);
            addAxisList("Spindel Index", "Log. Spindel", "SpindleData#B#", false, errFolder, IndexTreeNode.NodeEntry.SpindleTable);
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Interface", "SpindleInterface#B"));
            // One interface list is added per logical spindle, and the tag carries the number
            // itself. For example, logical spindle 5 gives "SpindleInterface#B#5#".
            for (int ci = 0; ci < _iSpindeln; ci++)
            {
                addAxisList("Log. Spindel", "", "SpindleInterface#B#" + _iLogSpdlNrArray[ci] + "#", true, errFolder);
            }

            // The buffer-state folder and the deferred-blocks folder below are created only when
            // their tag exists. Their children are again keyed by logical spindle number.
            if (-1 != findIndexInTagList("SpindleBufferState#B#"))
            {
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Pufferstatus");
                for (int ci = 0; ci < _iSpindeln; ci++)
                {
                    int spindleNr = _iLogSpdlNrArray[ci];
                    addBufferStateList(GetTranslatedString("Log. Spindel"), spindleNr, "SpindleBufferState#B#" + spindleNr + "#", errFolder);
                }
            }

            if (-1 != findIndexInTagList("SpindleSatzRetten#B#"))
            {
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Zurückgestellt");
                for (int ci = 0; ci < _iSpindeln; ci++)
                {
                    int spindleNr = _iLogSpdlNrArray[ci];
                    addBufferSafeList(GetTranslatedString("Log. Spindel"), spindleNr, "SpindleSatzRetten#B#" + spindleNr + "#", errFolder);
                }
            }

            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Funktionssaetze");
            for (int ci = 0; ci < _iSpindeln; ci++)
            {
                // The function block tag is keyed according to _bSpindelAbsolut. With logical
                // spindles [3,7], the absolute case gives "#1#" and "#2#", and the other case
                // gives "#3#" and "#7#". The node label always shows the logical number.
                if (_bSpindelAbsolut)
                {
                    addFunctionBlockList(GetTranslatedString("Log. Spindel") + _iLogSpdlNrArray[ci], "SpindleFunctionBlockList#B#" + (ci + 1) + // +1 f. Old Trace
                        "#", errFolder, IndexTreeNode.NodeEntry.SpindleFktBlockTable, ref settings);
                }
                else
                {
                    addFunctionBlockList(GetTranslatedString("Log. Spindel") + _iLogSpdlNrArray[ci], "SpindleFunctionBlockList#B#" + _iLogSpdlNrArray[ci] +
                        "#", errFolder, IndexTreeNode.NodeEntry.SpindleFktBlockTable, ref settings);
                }
            }
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Quittungen");
            for (int ci = 0; ci < _iSpindeln; ci++)
            {
                // Acknowledgement lists are always keyed by logical spindle number, whatever
                // _bSpindelAbsolut says.
                addFunctionBlockResponseList(GetTranslatedString("Log. Spindel") + _iLogSpdlNrArray[ci], "SpindleJobAcknowledge#B#" + _iLogSpdlNrArray[ci] + "#", errFolder);
            }

            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Offene M-Funktionen");
            // This call receives the zero-based loop index, not the logical spindle number that
            // the neighbouring calls use.
            for (int ci = 0; ci < _iSpindeln; ci++)
                ShowOpenLateSyncMFunctions(errFolder, ci);

            // This overload attaches the TreeAttrib_SpindleCycleProtocol delegate with no extra
            // arguments. Each logical spindle then gets a CycleTable list keyed by its own number.
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern(new AddMethod(TreeAttrib_SpindleCycleProtocol), null, "CYCLE Protokoll", "SpindleCycleProtocol#B#"));
            for (int ci = 0; ci < _iSpindeln; ci++)
                addAxisList("Log. Spindel", "", "SpindleCycleProtocol#B#" + _iLogSpdlNrArray[ci] + "#", false, errFolder, IndexTreeNode.NodeEntry.CycleTable);

            OnProgressUpdate(this, new EventArgInt(59));
            //Diagnosedaten LR
            ShowReadingStatus("LR");

            // The LR section repeats the 70000–79999 error range. It adds fixed display nodes
            // directly to the collection, and it adds two delegate-backed folders, each filled by
            // an axis list of its own entry type.
            rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "LR");
            AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Konfig", "LrConfiguration#B#"));
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Fehlermeldungen");
            ShowErrorInfoOfErrRegion(errFolder, 70000, 79999);
            rootFolder.Add(newTreeNodeForPattern("Anzeigedaten", "PosCtrlDisplay#B"));
            rootFolder.Add(newTreeNodeForPattern("Achsspez. Schnittstellen", "PosCtrlAxisInterface#B"));
            rootFolder.Add(newTreeNodeForPattern("Allg. Diagnosedaten", "PosCtrlCommonData#B"));
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, 
                newTreeNodeForPattern(new AddMethod(TreeAttrib_PosCtrlAxisData), null, "Achsspez. Diagnosedaten", "PosCtrlAxisData#B"));
            addAxisList("", "", "PosCtrlAxisData#B#", false, errFolder, IndexTreeNode.NodeEntry.LRTable);
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, 
                newTreeNodeForPattern(new AddMethod(TreeAttrib_PosCtrlAxisRetainData), null, "Achsspez. Retain Daten", "PosCtrlAxisRetainData#B"));
            addAxisList("", "", "PosCtrlAxisRetainData#B#", false, errFolder, IndexTreeNode.NodeEntry.LRRetainTable);
            // This uses the same "##"-terminated pattern as the LR logging that was analysed at
            // the start.
            rootFolder.Add(newTreeNodeForPattern("LogHistory", "PosCtrlLogging#B##"));

            OnProgressUpdate(this, new EventArgInt(61));
            //Kommunikation
            rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "Kommunikation", true);
            rootFolder.Add(newTreeNodeForPattern("SDA", "ComSDA#B#"));
            rootFolder.Add(newTreeNodeForPattern("GEO", "ComGEO#B#"));
            rootFolder.Add(newTreeNodeForPattern("COM", "ComCOM#B#"));

            OnProgressUpdate(this, new EventArgInt(63));
            //Handbetrieb
            rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "Handbetrieb");
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Fehlermeldungen");
            ShowErrorInfoOfErrRegion(errFolder, 150000, 159999);
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Diagnosedaten", "ManualModeData#B#"));
            addAxisList("", "", "ManualModeData#B#", false, errFolder);
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("PDU Log", "ManualModePDUData#B#"));
            ShowHbPDUList(errFolder);

            OnProgressUpdate(this, new EventArgInt(65));
            //HLI CUs
            ShowReadingStatus("HLI");

            // The newer HLI layout is used only when all five tags exist. Otherwise the older
            // per-CU layout is built. Each branch also passes the other layout's tag patterns to
            // addPatternToSearchedtags.
            rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "HLI");
            if (-1 != findIndexInTagList("HLIChannelCUs#B#") &&
                -1 != findIndexInTagList("HLIAxisCUsToIpo#B#") &&
                -1 != findIndexInTagList("HLIAxisCUsToPosControl1#B#") &&
                -1 != findIndexInTagList("HLIAxisCUsToPosControl2#B#") &&
                -1 != findIndexInTagList("HLIAxisCUsToPosControl3#B#"))
            {
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern(new AddMethod(TreeAttrib_HLIChannelCUs), null, "Kanalspez. Control-Units", "HLIChannelCUs#B#"));
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Achsspez. Control-Units (IPO)", "HLIAxisCUsToIpo#B#"));
                // The LR folder node is bound to the position control 1 tag, and it also gets
                // three children for tags 1, 2 and 3.
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Achsspez. Control-Units (LR)", "HLIAxisCUsToPosControl1#B#"));
                errFolder.Add(newTreeNodeForPattern("1", "HLIAxisCUsToPosControl1#B#"));
                errFolder.Add(newTreeNodeForPattern("2", "HLIAxisCUsToPosControl2#B#"));
                errFolder.Add(newTreeNodeForPattern("3", "HLIAxisCUsToPosControl3#B#"));
                addPatternToSearchedtags("HLIChCUs#B");
                addPatternToSearchedtags("HLI2IpoCUs#B");
                addPatternToSearchedtags("HLI2PosCUs#B");
            }
            else // normal old trace mode
            {
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, 
                    newTreeNodeForPattern(new AddMethod(TreeAttrib_HLIChCUs), null, "Kanalspez. Control-Units", "HLIChCUs#B#"));
                // The old layout lists channel CUs from 1 to _iKanaele+1, but axis CUs from 0 to
                // _iAchsen, so the two kinds start counting from different bases.
                ShowAllHLICUs(errFolder, HLI_CU_Type.ChannelCU, 1, _iKanaele+1);
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Achsspez. Control-Units (IPO)", "HLI2IpoCUs#B#"));
                ShowAllHLICUs(errFolder, HLI_CU_Type.AxisIpoCU, 0, _iAchsen);
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Achsspez. Control-Units (LR)", "HLI2PosCUs#B#"));
                ShowAllHLICUs(errFolder, HLI_CU_Type.AxisLPosCU, 0, _iAchsen);
                addPatternToSearchedtags("HLIChannelCUs#B");
                addPatternToSearchedtags("HLIAxisCUsToIpo#B");
                addPatternToSearchedtags("HLIAxisCUsToPosControl1#B");
                addPatternToSearchedtags("HLIAxisCUsToPosControl2#B");
                addPatternToSearchedtags("HLIAxisCUsToPosControl3#B");
            }
            // The parent node binds to the channel 1 tag. Each child binds to its own channel's
            // tag and is marked with the RNTYPE_CHANNEL dependency.
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Kanalspez. kommandierte M/H Funktionen", "HLICommandedChannelMHs#B#1#"));
            for (int ci = 1; ci <= _iKanaele; ci++)
            {
                int channelNr = mChannelIndexTable[ci];
                levelFolder = AdditionalMethodExtensions.addTreeNode(errFolder, newTreeNodeForPattern("Kanal", channelNr,
                    "HLICommandedChannelMHs#B#" + channelNr + "#", FileReader.ResolveNodeType.RNTYPE_CHANNEL));
                ShowChannelMHFunctions(levelFolder, channelNr);
            }
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Kanalspez. offene M/H Funktionen", "HLIOpenChannelMHs#B#1#"));
            for (int ci = 1; ci <= _iKanaele; ci++)
            {
                int channelNr = mChannelIndexTable[ci];
                int position;
                // listOpenMHFunctions returns the text and hands back the tag position through
                // out. The channel node is always added with that position, but the text child is
                // added only when the text is not empty.
                string mhStr = listOpenMHFunctions("HLIOpenChannelMHs", channelNr, true, out position); // 1 ist die erste Nummer, nicht 0
                IndexTreeNode channelNode = new IndexTreeNode(GetTranslatedString("Kanal") + channelNr, true);
				channelNode.Position = position;
				levelFolder = AdditionalMethodExtensions.addTreeNode(errFolder, channelNode);
                if (mhStr.Length != 0)
                {
                    // The text node records the channel as its dependency. It gets
                    // TECHNO_PROZ_AKTIV, WAIT_TECHNO and TRANSMIT_TO_PLC_NOT_POSSIBLE through
                    // AddDependencyFor, assigned in that order.
                    channelNode = new IndexTreeNode(mhStr, true)
                    {
                        Position = position,
                        DependencyType = ResolveNodeType.RNTYPE_CHANNEL,
                        DependencyId = channelNr,
                        AddDependencyFor = BFStateFlag.TECHNO_PROZ_AKTIV
                    };
                    channelNode.AddDependencyFor = BFStateFlag.WAIT_TECHNO;
                    channelNode.AddDependencyFor = BFStateFlag.TRANSMIT_TO_PLC_NOT_POSSIBLE;
                    levelFolder.Add(channelNode);
                }
            }
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Achsspez. kommandierte M/H Funktionen", "HLICommandedAxisMHs#B#"));
            // Axes are walked by zero-based index. A node is labelled as a spindle when its
            // logical axis number appears in the logical spindle array, and as an axis otherwise.
            // The tag key uses the index ci, not the logical number.
            for (int ci = 0; ci < _iAchsen; ci++)
            {
                string nName;
                if (_iLogSpdlNrArray.Contains(logAxisNumber(ci)))
                    nName = "Log. Spindel";
                else
                    nName = "Log. Achse";
                IndexTreeNode axisNode = newTreeNodeForPattern(nName, logAxisNumber(ci), "HLICommandedAxisMHs#B#" + ci + "#", FileReader.ResolveNodeType.RNTYPE_CHANNEL);
                // When the pattern lookup finds no tag, the position comes from
                // commandedMHFunctionsPos instead, so that the node can still point into the file.
                if (axisNode.Position == -1)
                {
                    int position;
                    commandedMHFunctionsPos("HLICommandedAxisMHs", ci, out position);
                    axisNode.Position = position;
                }
                levelFolder = AdditionalMethodExtensions.addTreeNode(errFolder, axisNode);
                ShowAxisMHFunctions(levelFolder, ci);
            }
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Achsspez. offene M/H Funktionen", "HLIOpenAxisMHs#B#"));
            for (int ci = 0; ci < _iAchsen; ci++)
            {
                string mhStr;
                int position;
                mhStr = listOpenMHFunctions("HLIOpenAxisMHs", ci, false, out position);
                // Each axis node is named by AxisOrSpindleName from its logical number. The text
                // child below records RNTYPE_AXIS with the zero-based index as its dependency id.
                IndexTreeNode axisNode = new IndexTreeNode(AxisOrSpindleName(logAxisNumber(ci)), true);
                axisNode.Position = position;
				levelFolder = AdditionalMethodExtensions.addTreeNode(errFolder, axisNode);
                if (mhStr.Length != 0)
                {
                    axisNode = new IndexTreeNode(mhStr, true)
                    {
                        Position = position,
                        DependencyType = ResolveNodeType.RNTYPE_AXIS,
                        DependencyId = ci,
                        AddDependencyFor = BFStateFlag.TECHNO_PROZ_AKTIV
                    };
                    axisNode.AddDependencyFor = BFStateFlag.WAIT_TECHNO;
                    axisNode.AddDependencyFor = BFStateFlag.TRANSMIT_TO_PLC_NOT_POSSIBLE;
                    levelFolder.Add(axisNode);
                }
            }

            //Control-Unit Änderungen über Channel-Logging-Tags anhängen
            bool paramChanged = false;
            // The folder is created only when at least one ChannelLogging tag exists. The tag is
            // looked up by the ordinal ci, while the node label shows the mapped channel number.
            for (int ci = 1; ci <= _iKanaele; ci++)
                if (-1 != findIndexInTagList("ChannelLogging#B#" + ci + "#"))
                    paramChanged = true;
            if (paramChanged)
            {
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Control-Units (Kanalspez. Ereignisse)");
                for (int ci = 1; ci <= _iKanaele; ci++)
                {
                    int channelNr = mChannelIndexTable[ci];
                    if (-1 != findIndexInTagList("ChannelLogging#B#" + ci + "#"))
                        AdditionalMethodExtensions.addTreeNode(errFolder, newTreeNodeForPattern(GetTranslatedString("Kanal") + channelNr, "ChannelLogging#B#" + ci + "#"));
                }
            }

            OnProgressUpdate(this, new EventArgInt(67));

            // The PLCopen platform section holds only the FIFO status node.
            rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "PLCopen Plattform");
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("FIFO Status", "PLCopenHLIPfInterface#B#"));

            OnProgressUpdate(this, new EventArgInt(69));
            //PLCopen Part 1
            rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "PLCopen Part1");
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Fehlermeldungen");
            ShowErrorInfoOfSysChannels(errFolder);
            errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Jobmanager");
            // The per-channel job manager nodes are added only when either job manager tag exists.
            // Without it, the Jobmanager folder stays empty.
            if (findIndexInTagList("DecoderP1JobManager#B#") != -1 || findIndexInTagList("BahnP1JobManager#B#") != -1)
            {
                for (int ci = 1; ci <= _iKanaele; ci++)
                {
                    int channelNr = mChannelIndexTable[ci];
                    levelFolder = AdditionalMethodExtensions.addTreeNode(errFolder, "Kanal", channelNr);
                    AdditionalMethodExtensions.addTreeNode(levelFolder, newTreeNodeForPattern("Decoder", "DecoderP1JobManager#B#" + channelNr + "#"));
                    AdditionalMethodExtensions.addTreeNode(levelFolder, newTreeNodeForPattern("BAHN", "BahnP1JobManager#B#" + channelNr + "#"));
                }
            }
            ShowPLCopenPart1Info(rootFolder);
       
            OnProgressUpdate(this, new EventArgInt(71));
            //GCM:
            if (_GcmTraceList.Count != 0)
            {
                // The job manager section appears only when AnalyseGCMHistory has collected
                // entries.
                rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "Job Manager");
                ShowGCMData(rootFolder);
            }

            OnProgressUpdate(this, new EventArgInt(73));
            //VI-Variablen:
            if (findIndexInTagList("VIVariableTrace#B#") != -1)
            {
                // The VI variables section is built only when the trace tag exists. Its status
                // node and the trace entries are shown together.
                rootFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "VI Variablen");
                rootFolder.Add(newTreeNodeForPattern("Status", "VIVariableStatus#B#"));
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Trace", "VIVariableTrace#B#"));
                ShowVIEntries(errFolder);
            }

            // In each iteration, that channel's Decoder, BAVO, BAHN and channel logging is
            // analysed first, and only then is the channel's folder tree built. Progress runs from
            // 75 to 100 for each channel through OnProgressUpdateChannel.
            for (int ci = 1; ci <= _iKanaele; ci++)
            {
                int channelNr = mChannelIndexTable[ci];

                AnalyseLogHistory("DecoderLogging#B#" + channelNr + "#", "Decoder", channelNr);
                AnalyseLogHistory("BAVOLogging#B#" + channelNr + "#", "BAVO", channelNr);
                AnalyseLogHistory("BAHNLogging#B#" + channelNr + "#", "BAHN", channelNr);
                AnalyseLogHistory("ChannelLogging#B#" + channelNr + "#", "CHANNEL", channelNr);

                OnProgressUpdateChannel(ci, 75);
                ShowReadingStatus("Kanal", ci, _iKanaele);

                // The channel folder is labelled with the real channel number. Every tag below in
                // this loop is keyed by channelNr, not by ci.
                TreeNodeCollection channelFolder = AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "Kanal", channelNr);
                channelFolder.Add(newTreeNodeForPattern("BF Status", "BFStatus#B#" + channelNr + "#"));
				AdditionalMethodExtensions.AddTreeNodeIfFound(channelFolder, newTreeNodeForPattern("Messages (#MSG DIAG)", "DecoderMsg#B#" + channelNr + "#"));
                errFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "Fehlermeldungen");
                ShowErrorInfoOfChannel(errFolder, channelNr);

                //SingleAxisDiag:
                if (-1 != findIndexInTagList("SingleAxisFunctionBlockList#B#" + channelNr + "#"))
                {
                    // SingleAxis tags combine the channel number and the logical spindle number.
                    // For example, channel 2 with spindle 5 gives
                    // "SingleAxisFunctionBlockList#B#2.5#".
                    rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "SingleAxis");
                    errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Funktionssaetze");
                    for (int ai = 0; ai < _iSpindeln; ai++)
                    {
                        addFunctionBlockList(GetTranslatedString("Log. Spindel") + _iLogSpdlNrArray[ai], "SingleAxisFunctionBlockList#B#" + channelNr + "." + _iLogSpdlNrArray[ai] + "#",
                            errFolder, IndexTreeNode.NodeEntry.SpindleFktBlockTable, ref settings);
                    }
                    errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Quittungen");
                    for (int ai = 0; ai < _iSpindeln; ai++)
                    {
                        addFunctionBlockResponseList(GetTranslatedString("Log. Spindel") + _iLogSpdlNrArray[ai], "SingleAxisJobAcknowledge#B#" + channelNr + "." + _iLogSpdlNrArray[ai] + "#", errFolder);
                    }
                }

                //Decoder:
                OnProgressUpdateChannel(ci, 77);
                rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "Decoder");
				AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Konfig", "DecoderConfiguration#B#" + channelNr + "#"));
                rootFolder.Add(newTreeNodeForPattern("Diagnosedaten", "DecoderData#B#" + channelNr + "#"));

                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Achstausch");

                errFolder.Add(newTreeNodeForPattern("Zustand", "DecoderAxisState#B#" + channelNr + "#")); // Achstausch Zustand
                errFolder.Add(newTreeNodeForPattern("Auftragszustand", "DecoderAxisChange#B#" + channelNr + "#")); // Achstausch Aufträge Zustand
                errFolder.Add(newTreeNodeForPattern("Achstausch offene Orders", "DecoderAxisChangeOpenOrder#B#" + channelNr + "#")); // Achstausch offene Orders

                // The begin lookup takes startPos by ref. When the end tag is missing, an error
                // state is recorded, the end-node delegate is applied by hand, and the end node
                // falls back to startPos as the begin lookup left it.
                int startPos = 0;
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern(new AddMethod(TreeAttrib_DecoderTrace_B), null, "Trace", "DecoderTrace#B#" + channelNr + "#", ref startPos));
                defNode = newTreeNodeForPattern(new AddMethod(TreeAttrib_DecoderTrace_E), new object[] { channelNr }, "Ende", "DecoderTrace#E#" + channelNr + "#");
                if (defNode.Position == -1)
                {
                    ErrorHandler.Singleton.AddErrorState(ErrorHandler.ErrorState.DecoderTraceWOEndTag);
                    TreeAttrib_DecoderTrace_E(defNode, new object[] { channelNr });
                    defNode.Position = startPos;
                }
                errFolder.Add(defNode);

                // The encryption node is added only for one specific user account value.
                if (settings.UserAccount == Settings.Account.GALVOTIX)
                    AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Verschluesselung", "DecoderEncr#B#" + channelNr + "#1"));
                // The start-mode and transformation patterns carry no channel number, so every
                // channel's Decoder folder points at the same blocks.
                rootFolder.Add(newTreeNodeForPattern("Prog. Start", "ChannelDecoderStartMode#B#"));
                rootFolder.Add(newTreeNodeForPattern("LookAhead", "DecoderAheadCtrl#B#" + channelNr + "#"));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Transformation", "DECODERKinTrafoForward#B"));
                rootFolder.Add(newTreeNodeForPattern("LogHistory", "DecoderLogging#B#" + channelNr + "#"));
                rootFolder.Add(newTreeNodeForPattern("Jobmanager", "DecoderP1JobManager#B#" + channelNr + "#"));
                // Extension traces get an extra DEC function block list. Other modes add nothing
                // here.
                switch (_fileOpenMode)
                {
                    case ReadMode.FKT_EXTENSION:
                    case ReadMode.AUTOTEST_EXTENSION:
                        addFunctionBlockList("DEC Funktionssaetze", "DecFunctionBlockList#B#" +
                            channelNr + "#", rootFolder, IndexTreeNode.NodeEntry.DecFktBlockTable, ref settings); //Standard
                        break;
                }

                //WRK:
                OnProgressUpdateChannel(ci, 79);
                // The WRK folder is created only when its configuration tag or its data tag
                // exists.
                if (-1 != findIndexInTagList("WRKConfiguration#B#" + channelNr + "#") ||
                    -1 != findIndexInTagList("WRKData#B#" + channelNr + "#"))
                {
                    rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "WRK");
                    AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Konfig", "WRKConfiguration#B#" + channelNr + "#"));
                    AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Diagnosedaten", "WRKData#B#" + channelNr + "#"));
                }

                //BAVO:
                rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "BAVO");
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Konfig", "BAVOConfiguration#B#" + channelNr + "#"));
                rootFolder.Add(newTreeNodeForPattern("Anzeigedaten", "BAVOStatus#B#" + channelNr + "#"));
                // Zustände BAVO-Achsentausch in der Anzeige identisch zu Decoder-Achsentausch.
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Achstausch", "BAVOAxisState#B#" + channelNr + "#"));
                errFolder.Add(newTreeNodeForPattern("Zustand", "BAVOAxisState#B#" + channelNr + "#"));
                errFolder.Add(newTreeNodeForPattern("Auftragszustand", "BAVOAxisChange#B#" + channelNr + "#"));
                errFolder.Add(newTreeNodeForPattern("Achstausch offene Orders", "BAVOAxisChangeOpenOrder#B#" + channelNr + "#"));

                // defNode serves only as a probe for the EF state tag. The section is added only
                // when the tag exists and the settings domain flag is set, and it is built from a
                // second node with the same pattern.
                defNode = newTreeNodeForPattern("EF Status", "BAVOEFState#B#" + channelNr + "#");
                if (-1 != defNode.Position && settings.GALVOTIXDomain)
                {
                    errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("EF Status", "BAVOEFState#B#" + channelNr + "#"));
                    addEFStateList("BAVOEFState#B#" + channelNr + "#", errFolder);
                }

                rootFolder.Add(newTreeNodeForPattern("LogHistory", "BAVOLogging#B#" + channelNr + "#"));
                switch (_fileOpenMode)
                {
                    case ReadMode.FKT_EXTENSION:
                    case ReadMode.AUTOTEST_EXTENSION:
                        addFunctionBlockList("BAVO Funktionssaetze", "BavFunctionBlockList#B#" +
                            channelNr + "#", rootFolder, IndexTreeNode.NodeEntry.BavFktBlockTable, ref settings);
                        break;
                }


                //BAHN:
                OnProgressUpdateChannel(ci, 81);
                rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "BAHN");
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Konfig", "BahnConfiguration#B#" + channelNr + "#"));
                rootFolder.Add(newTreeNodeForPattern("Anzeigedaten", "BAHNStatus#B#" + channelNr + "#"));
                // This node is also tied to the WARTE_AUF_ACHSE_DEC state flag for this channel.
                rootFolder.Add(newTreeNodeForPattern("Achspositionen", "BAHNAxisPositions#B#" + channelNr + "#", BFStateFlag.WARTE_AUF_ACHSE_DEC, channelNr));
                rootFolder.Add(newTreeNodeForPattern("Achsspez. Schnittstellen", "BAHNAxisInterfaces#B#" + channelNr + "#"));
                rootFolder.Add(newTreeNodeForPattern(new AddMethod(TreeAttrib_BAHNDiagData), new object[] { channelNr }, "Diagnosedaten", "BAHNDiagData#B#" + channelNr + "#"));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Restweganzeige", "BAHNDistToGo#B#" + channelNr + "#"));

                // When the offsets tag exists, one child is added per occurrence and labelled with
                // that block's P2 parameter as the axis number. Each child's Position is the found
                // index, and its EndPosition is tagStartPos2 as the search call left it.
                defNode = newTreeNodeForPattern("Achsoffsets", "BAHNAxOffsets#B#" + channelNr + "#");
                if (-1 != defNode.Position)
                {
                    int tagEndPos2 = -1;
                    TagInfo offinfo = new TagInfo();
                    int tagStartPos2 = 0;

                    errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, defNode);
                    // The loop ends when the search returns -1. It depends on the ref cursors
                    // moving forward on each call, and the single offinfo is refilled by every
                    // call.
                    while (true)
                    {
                        int tagPos = findNextIndexInTagList("BAHNAxOffsets#B#" + channelNr + "#", ref tagEndPos2, ref offinfo, ref tagStartPos2);
                        if (-1 == tagPos)
                            break;
                        defNode = new IndexTreeNode(GetTranslatedString("Log. Achse") + " " + offinfo.P2, true);
                        defNode.Position = tagPos;
                        defNode.EndPosition = tagStartPos2;
                        AdditionalMethodExtensions.addTreeNode(errFolder, defNode);
                    }
                }
                rootFolder.Add(newTreeNodeForPattern("Letzte Positionen", "BAHNPositions#B#" + channelNr + "#"));

                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Achstausch", "BAHNAxisChange#B#" + channelNr + "#"));

                errFolder.Add(newTreeNodeForPattern("Achstausch offene Orders", "BAHNAxisChangeOpenOrder#B#" + channelNr + "#")); // Achstausch offene Orders
                errFolder.Add(newTreeNodeForPattern("Zustand Achstausch", "BAHNAxisState#B#" + channelNr + "#")); // Achstausch Zustand

                rootFolder.Add(newTreeNodeForPattern("Synchronbetrieb", "BAHNAxisLink#B#" + channelNr + "#"));
                rootFolder.Add(newTreeNodeForPattern("Koordinatensystem", "BAHNCoordinateSystem#B#" + channelNr + "#"));

                // These two patterns carry no channel number, so every channel points at the same
                // blocks.
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("CS", "BAHNCSKinTrafo#B"));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Abstandsregelung", "BahnDistCtrl#B"));;
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Insert Command", "BAHNInsert#B#" + channelNr + "#"));
                OnProgressUpdateChannel(ci, 83);
                // Extension traces get separate FWD, BWD and IPO function block lists. Every other
                // mode gets one BAHN function block list.
                switch (_fileOpenMode)
                {
                    case ReadMode.FKT_EXTENSION:
                    case ReadMode.AUTOTEST_EXTENSION:
                        addFunctionBlockList("FWD Funktionssaetze", "FwdFunctionBlockList#B#" +
                            channelNr + "#", rootFolder, IndexTreeNode.NodeEntry.FwdFktBlockTable, ref settings);
                        addFunctionBlockList("BWD Funktionssaetze", "BwdFunctionBlockList#B#" +
                            channelNr + "#", rootFolder, IndexTreeNode.NodeEntry.BwdFktBlockTable, ref settings);
                        addFunctionBlockList("IPO Funktionssaetze", "IpoFunctionBlockList#B#" +
                            channelNr + "#", rootFolder, IndexTreeNode.NodeEntry.IpoFktBlockTable, ref settings);
                        break;
                    default:
                        addFunctionBlockList(GetTranslatedString("Funktionssaetze"), "BAHNFunctionBlockList#B#" +
                            channelNr + "#", rootFolder, IndexTreeNode.NodeEntry.BahnFktBlockTable, ref settings); //Standard
                        break;
                }

                OnProgressUpdateChannel(ci, 87);
                // The RT cycle node comes from the IfFound variant, and the same node is then
                // passed to addRTCycleList as the parent for that channel's cycles.
                errFolder = AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("RT Zyklen", "BAHNRTCyclesComment#B#" + channelNr + "#"));
                addRTCycleList(errFolder, channelNr);
                rootFolder.Add(newTreeNodeForPattern(new AddMethod(TreeAttrib_BAHNCycleProtocol), null, "CYCLE Protokoll", "BAHNCycleProtocol#B#" + channelNr + "#"));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern(new AddMethod(TreeAttrib_ConveyorProtocol), null, "Conveyor Protokoll", "BAHNConvSyncProtocol#B#" + channelNr + "#"));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern(new AddMethod(TreeAttrib_BAHNEdmDiag), null, "EDM Protokoll", "BAHNEdmDiag#B#" + channelNr + "#"));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Jump Manager", "BAHNDieSinkingJump#B#" + channelNr + "#"));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Orbit Daten", "BAHNDieSinkingOrbit#B#" + channelNr + "#"));

                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, "Slope");
                // The newer look-ahead tag names are tried first. When they are missing, the older
                // names are used and the older patterns are registered through
                // addPatternToSearchedtags.
                defNode = newTreeNodeForPattern("Look Ahead Init", "LookAheadQueueGeneral#B#" + channelNr + "#");
                if (defNode.Position == -1)
                {
                    defNode = newTreeNodeForPattern("Look Ahead Init", "LookAheadInputGen#B#" + channelNr + "#");
                    addPatternToSearchedtags("LookAheadInitial#B");
                    addPatternToSearchedtags("LookAheadInput#B");
                }
                errFolder.Add(defNode);

                defNode = newTreeNodeForPattern("Look Ahead Output", "LookAheadOutGeneral#B#" + channelNr + "#");
                if (defNode.Position == -1)
                {
                    defNode = newTreeNodeForPattern("Look Ahead Output", "LookAheadOutputGen#B#" + channelNr + "#");
                    addPatternToSearchedtags("LookAheadOutQueue#B");
                }
                errFolder.Add(defNode);

                OnProgressUpdateChannel(ci, 89);
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Sync+Lift", "BAHNSyncState#B#" + channelNr + "#"));
                errFolder.Add(newTreeNodeForPattern("Status", "BAHNSyncState#B#" + channelNr + "#"));
                errFolder.Add(newTreeNodeForPattern("Aenderungen", "BAHNSyncChange#B#" + channelNr + "#"));
                errFolder.Add(newTreeNodeForPattern(new AddMethod(TreeAttrib_BAHNSyncConditions), null, "Bedingungen", "BAHNSyncConditions#B#" + channelNr + "#"));

                // The transformation folder is built detached and attached only when at least one
                // of its two optional children was found. Both patterns carry no channel number.
                nodeText = GetTranslatedString("Transformation");
                defNode = new IndexTreeNode(nodeText);
                AdditionalMethodExtensions.AddTreeNodeIfFound(defNode.Nodes, newTreeNodeForPattern("Zyklisch", "BAHNKinTrafoBackwardCycl#B"));
                AdditionalMethodExtensions.AddTreeNodeIfFound(defNode.Nodes, newTreeNodeForPattern("Zielposition", "BAHNKinTrafoBackwardPos#B"));
                if (defNode.Nodes.Count != 0)
                {
                    AdditionalMethodExtensions.addTreeNode(rootFolder, defNode);
                }

                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("LogHistory", "BAHNLogging#B#" + channelNr + "#"));
                ShowBahnTrace(errFolder, channelNr);
                rootFolder.Add(newTreeNodeForPattern("Jobmanager", "BahnP1JobManager#B#" + channelNr + "#"));

                OnProgressUpdateChannel(ci, 91);

                // The Channel folder is created only when any of its three tags exists for this
                // channel.
                if (-1 != findIndexInTagList("ChannelConfiguration#B#" + channelNr + "#") ||
                    -1 != findIndexInTagList("ChannelBatchdata#B#" + channelNr + "#") ||
                    -1 != findIndexInTagList("ChannelLogging#B#" + channelNr + "#"))
                {
                    rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "Channel");
					AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("Konfig", "ChannelConfiguration#B#" + channelNr + "#"));
					AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("BatchData", "ChannelBatchdata#B#" + channelNr + "#"));
					AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForPattern("LogHistory", "ChannelLogging#B#" + channelNr + "#"));
                }
                OnProgressUpdateChannel(ci, 92);
                rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "HLI");
                // Here only the HLIChannelCUs tag decides between the newer and the older layout,
                // unlike the root HLI section, which needs all five tags.
                if (-1 != findIndexInTagList("HLIChannelCUs#B#"))
                {
                    rootFolder.Add(newTreeNodeForPattern("Control-Units", "HLIChannelCUs#B#"));
                }
                else //Old trace
                {
                    errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Control-Units", "HLIChCUs#B#"));
                    ShowHLICU(errFolder, HLI_CU_Type.ChannelCU, channelNr, false);
                }
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Kommandierte M/H Funktionen", "HLICommandedChannelMHs#B#" + channelNr + "#"));
                ShowChannelMHFunctions(errFolder, channelNr);
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Offene M/H Funktionen", "HLIOpenChannelMHs#B#" + channelNr + "#"));
                string mhStr;
                int position;
                // At channel level the open M/H text node gets only its position. It has none of
                // the dependency fields set in the HLI section.
                mhStr = listOpenMHFunctions("HLIOpenChannelMHs", channelNr, true, out position);
                if (mhStr.Length != 0)
                {
                    defNode = new IndexTreeNode(mhStr, true) { Position = position };
                    errFolder.Add(defNode);
                }

                OnProgressUpdateChannel(ci, 93);
                rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "SIGNAL-WAIT", true);
                // The global signal-wait tag carries no channel number, so every channel shows the
                // same block.
                rootFolder.Add(newTreeNodeForPattern("Global", "SignalWaitGlobal#B#"));
                rootFolder.Add(newTreeNodeForPattern("kanalspezifisch", "SignalWaitLocal#B#" + channelNr + "#"));

                OnProgressUpdateChannel(ci, 95);

                channelFolder.Add(newTreeNodeForPattern("P-Parameter", "PParameter#B#" + channelNr + "#"));
                channelFolder.Add(newTreeNodeForPattern("AEP-Parameter", "AEPParameter#B#" + channelNr + "#"));

                rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, "Variablen");
                errFolder = AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForAbortableListPattern("VE Variablen", "VEParameter", channelNr));
                // When global VE data exists, a status child is added under VE Variablen, labelled
                // with √, ! or X for no error, a warning or an error. If the error type matches
                // none of the three cases, a default-constructed node is added instead.
                if (mVEData.nameDict.Count > 0)
                {
                    IndexTreeNode VEErrFolder = new IndexTreeNode();
                    switch (mVEData.getErrType())
                    {
                        case VeData.ErrorData.ErrType.None:
                            VEErrFolder = newTreeNodeForPattern("Globale Variablen √", "VEParameter#B#" + channelNr);
                            break;
                        case VeData.ErrorData.ErrType.Warning:
                            VEErrFolder = newTreeNodeForPattern("Globale Variablen !", "VEParameter#B#" + channelNr);
                            break;
                        case VeData.ErrorData.ErrType.Error:
                            VEErrFolder = newTreeNodeForPattern("Globale Variablen X", "VEParameter#B#" + channelNr);
                            break;
                    }
                    VEErrFolder.EntryType = IndexTreeNode.NodeEntry.GlobalVarsCheck;
                    AdditionalMethodExtensions.addTreeNode(errFolder, VEErrFolder);
                }
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForAbortableListPattern("VCyc Variablen", "VCycVariables", channelNr));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForAbortableListPattern("VChannel Variablen", "VChVariables", channelNr));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForAbortableListPattern("VL Variablen", "VLVariables", channelNr));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForAbortableListPattern("VP Variablen", "VPVariables", channelNr));
                AdditionalMethodExtensions.AddTreeNodeIfFound(rootFolder, newTreeNodeForAbortableListPattern("VS Variablen", "VSVariables", channelNr));

                errFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, newTreeNodeForPattern("MCM Transitionen", "MCMHistory#B#" + channelNr + "#"));
                ShowMCMEntries(errFolder, channelNr);

                OnProgressUpdateChannel(ci, 96);

                // The PLCopen Part4 folder appears when the analysis found job lists for this
                // channel or when the group display tag exists.
                if (_PLCopenPart4SortedJobLists.ContainsKey(channelNr) || -1 != findIndexInTagList("PLCopenP4GroupDisplay#B#" + channelNr + "#"))
                {
                    rootFolder = AdditionalMethodExtensions.addTreeNode(channelFolder, newTreeNodeForPattern("PLCopen Part4", "PLCopenPart4#B#" + channelNr + "#"));
                    ShowPLCopenPart4Info(channelNr, rootFolder);
                    AdditionalMethodExtensions.addTreeNode(rootFolder, newTreeNodeForPattern("Jobs und FIFO Füllstand", "PLCopenP4GroupDisplay#B#" + channelNr + "#"));
                }

                OnProgressUpdateChannel(ci, 100);
            }

            // After all channels, a separator node and a root-level global-variables node are
            // added. That root node uses the pattern without a channel number, and for an error
            // type outside the three cases only the separator appears.
            if (mVEData.nameDict.Count > 0)
            {
                AdditionalMethodExtensions.addTreeNode(treeView.Nodes, "-------------");
                IndexTreeNode VEErrFolder;
                switch (mVEData.getErrType())
                {
                    case VeData.ErrorData.ErrType.None:
                        VEErrFolder = newTreeNodeForPattern("Globale Variablen √", "VEParameter#B#");
                        VEErrFolder.EntryType = IndexTreeNode.NodeEntry.GlobalVarsCheck;
                        AdditionalMethodExtensions.addTreeNode(treeView.Nodes, VEErrFolder);
                        break;
                    case VeData.ErrorData.ErrType.Warning:
                        VEErrFolder = newTreeNodeForPattern("Globale Variablen !", "VEParameter#B#");
                        VEErrFolder.EntryType = IndexTreeNode.NodeEntry.GlobalVarsCheck;
                        AdditionalMethodExtensions.addTreeNode(treeView.Nodes, VEErrFolder);
                        break;
                    case VeData.ErrorData.ErrType.Error:
                        VEErrFolder = newTreeNodeForPattern("Globale Variablen X", "VEParameter#B#");
                        VEErrFolder.EntryType = IndexTreeNode.NodeEntry.GlobalVarsCheck;
                        AdditionalMethodExtensions.addTreeNode(treeView.Nodes, VEErrFolder);
                        break;
                }
            }

        }
    }
}
