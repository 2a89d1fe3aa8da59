/*
 * Reads the global VE variable declarations out of the loaded diagnostic text and checks them for
 * conflicting memory use. AnalyseGlobalVeVariables walks each block found by the "VEParameter#B#"
 * tag and parses every declaration line into a name, value, hex address and option attributes. It
 * interns those strings into id dictionaries in mVEData, and addToStorageLayout records the
 * variable on every byte cell it occupies in five maps keyed by address and then channel. After
 * all blocks are read, each map is scanned within a channel and across channels, and
 * ErrorMessageGenerator gathers the conflicts per name id before they are appended to
 * mVEData.ErrInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml.XPath;

namespace Diagdata.Model
{
    public partial class FileReader
    {
        public event UpdateLabel OnLabelUpdate;

        public event UpdateProgressbar OnProgressUpdate;

        public event UpdateReloadMenu OnReloadUpdate;

        /// <summary>
        /// Seven string-keyed BFStatus maps follow, one per status group; they start empty here.
        /// </summary>
        private Dictionary<string, BFStatus> _DecoderStatusDict = new Dictionary<string, BFStatus>();

        private Dictionary<string, BFStatus> _BahnStatusDict = new Dictionary<string, BFStatus>();

        private Dictionary<string, BFStatus> _BAVOStatusDict = new Dictionary<string, BFStatus>();

        private Dictionary<string, BFStatus> _WRKStatusDict = new Dictionary<string, BFStatus>();

        private Dictionary<string, BFStatus> _KOMMUStatusDict = new Dictionary<string, BFStatus>();

        private Dictionary<string, BFStatus> _ChannelStatusDict = new Dictionary<string, BFStatus>();

        private Dictionary<string, BFStatus> _SpindelStatusDict = new Dictionary<string, BFStatus>();

        /// <summary>
        /// A SortedDictionary enumerates in ascending key order, and each key can hold several
        /// block-count traces.
        /// </summary>
        private readonly SortedDictionary<long, List<BlockCountTrace>> _BlockCountTraceList = new SortedDictionary<long, List<BlockCountTrace>>();

        private ArrayList _BlockNestingList = new ArrayList();

        private readonly ArrayList _GcmTraceList = new ArrayList();

        private readonly List<PLCopenSpindelTrace> _PLCopenSpindleCmdTrace = new List<PLCopenSpindelTrace>();

        /// <summary>
        /// Job lists are grouped per int key and enumerate in ascending key order; the Part 4 map
        /// below works the same way.
        /// </summary>
        private readonly SortedDictionary<int, List<PLCopenP1Attribute>> _PLCopenPart1SortedJobLists = new SortedDictionary<int, List<PLCopenP1Attribute>>();

        private readonly SortedDictionary<int, List<PLCopenP4Attribute>> _PLCopenPart4SortedJobLists = new SortedDictionary<int, List<PLCopenP4Attribute>>();

        private readonly ArrayList _TagList = new ArrayList();

        private readonly ArrayList _SearchedTags = new ArrayList();

        /// <summary>
        /// AnalyseGlobalVeVariables only adds to this object's dictionaries, storage maps and
        /// ErrInfo and never clears them, so a second run adds to the first run's data.
        /// </summary>
        public VeData mVEData = new VeData();

        private readonly List<MSG_Trace> _MsgTrace = new List<MSG_Trace>();

        private readonly List<AXV_PDU_Trace> _AXVPDUTrace = new List<AXV_PDU_Trace>();

        private readonly List<Hb_PDU_Trace> _HbPDUTrace = new List<Hb_PDU_Trace>();

        private readonly List<MHFunctionTrace> _MHFunctionTrace = new List<MHFunctionTrace>();

        private readonly List<BahnTrace> _BahnTrace = new List<BahnTrace>();

        private readonly List<BahnTrace> _ChannelTrace = new List<BahnTrace>();

        private readonly List<RTCyclesTrace> _RTCyclesTrace = new List<RTCyclesTrace>();

        private readonly List<MCMHistory> _MCMTrace = new List<MCMHistory>();

        private readonly List<IPOChannelFunctionBlock> _IPOBahnFktBlockTrace = new List<IPOChannelFunctionBlock>();

        private readonly List<IPOSpindleFunctionBlock> _IPOSpindelFktBlockTrace = new List<IPOSpindleFunctionBlock>();

        private readonly List<SpindleBufferInfo> _IPOSpindleBufferList = new List<SpindleBufferInfo>();

        private readonly List<BFHistory> _BFHistoryTrace = new List<BFHistory>();

        private string _sReturnErrorString = "";

        private readonly List<Used_HLI_Ctrl_Unit> _UsedCUList = new List<Used_HLI_Ctrl_Unit>();

        private readonly Dictionary<Type, FilterTreeNode> _TreeNodeFilter = new Dictionary<Type, FilterTreeNode>();

        public readonly Dictionary<int, int> mChannelIndexTable = new Dictionary<int, int>();

        /// <summary>
        /// The error-timestamp map and the translation resource manager are created before the four
        /// init calls run.
        /// </summary>
        public FileReader(bool is64BitProcess)
        {
            _is64BitProcess = is64BitProcess;
            _ErrorTimestampLists = new SortedDictionary<long, List<BFErrorAttribute>>();
            _resMgr = new ResourceManager("Diagdata.Res.Translate", Assembly.GetExecutingAssembly());
            initTimeStampTreeNodeFilter();
            initHLIUnits();
            initBFStatusLists();
            initBFStatusSolverFilterRules();
        }

        public string Filename
        {
            set
            {
                _filename = value;
            }

            get
            {
                return _filename;
            }
        }

        public string FileTimeStamp
        {
            get
            {
                return _fileTimeStamp;
            }
        }

        /// <summary>
        /// Reports no data when the rich text box or the argument is null, or when the loaded text
        /// is empty; apart from the null test, the argument's contents are not looked at.
        /// </summary>
        private bool NoData(object treeNodesOrView)
        {
            if (this._pRitchTextBox == null || treeNodesOrView == null)
            {
                return true;
            }

            if (this._sTextEdit.Length == 0)
            {
                return true;
            }

            return false;
        }

        public void AnalyseGlobalVeVariables()
        {
            // lineStartScanFrom is passed by ref so each tag search continues after the previous
            // block; lineTag receives the matched tag, whose P1 value is used as the channel
            // number for every variable in that block.
            int lineStartScanFrom = 0;
            TagInfo lineTag = new TagInfo();

            // One error collection per check family, each keyed by the interned name id; all of
            // them are merged into mVEData.ErrInfo at the end.
            Dictionary<long, VeData.ErrorData> errorValueDict = new Dictionary<long, VeData.ErrorData>();
            Dictionary<long, VeData.ErrorData> errorAccessDict = new Dictionary<long, VeData.ErrorData>();
            Dictionary<long, VeData.ErrorData> errorSyncDict = new Dictionary<long, VeData.ErrorData>();
            Dictionary<long, VeData.ErrorData> errorChanDict = new Dictionary<long, VeData.ErrorData>();
            Dictionary<long, VeData.ErrorData> errorTypeDict = new Dictionary<long, VeData.ErrorData>();
            Dictionary<long, VeData.ErrorData> errNamedTwice = new Dictionary<long, VeData.ErrorData>();


            // The semicolon splits a declaration from its option list, '=' and tab split name from
            // value, space and tab isolate the last word, and '|' and tab split the options.
            char[] sepComma = { ';' };
            char[] sepEqual = { '=', '\t' };
            char[] sepSpace = { ' ', '\t' };
            char[] sepPipe = { '|', '\t' };


            // Value ids are kept only for this call; they back the storageValue map and turn value
            // ids back into text in the value messages.
            Dictionary<long, string> mapIdToValue = new Dictionary<long, string>();

            // Each pass handles one tagged block, and the loop ends as soon as the tag search
            // returns -1 for either the start or the end index.
            while (true)
            {
                // The counter restarts for every block, so progress is reported against the
                // current block's line count.
                int lineCntForProgressBar = 0;
                int tag_i;
                int tag_j = 0;

                //search the line start for each cycle at 'tag_i'
                tag_i = findNextIndexInTagList("VEParameter#B#", ref lineStartScanFrom, ref lineTag, ref tag_j);
                if (tag_i == -1 || tag_j == -1) { break; }

                // returns vector array of every line read
                string[] sa = _sTextEdit.Substring(tag_i, tag_j - tag_i - 1).Split(SEP_Ln);

                // The block text runs from tag_i and stops one character before tag_j and is split
                // into lines; each line is parsed on its own, except that the two-line form also
                // reads the line before it.
                for (int idx_sa = 0; idx_sa < sa.Count(); idx_sa++)
                {
                    // A fresh VEVariable per line means any attribute that has no option token
                    // keeps that type's default.
                    VEVariable Variable = new VEVariable();
                    string[] options = new string[0];
                    bool isGlobalLine = false;

                    lineCntForProgressBar++;
                    // The progress display is refreshed only on every 100th line of the block.
                    if (lineCntForProgressBar % 100 == 0) { ShowReadingStatus("Globale Variablen", lineCntForProgressBar, sa.Length); }

                    string[] s_readInput = sa[idx_sa].Split(sepComma, StringSplitOptions.RemoveEmptyEntries);


                    // Single-line form: for "NAME = 5 ; 0x100 | GLOBAL | V_UNS32" the name is
                    // "NAME", the value is "5", options[0] is " 0x100 " and the attribute string
                    // is "0x100 | GLOBAL | V_UNS32". Any line that contains "GLOBAL" anywhere and
                    // holds exactly one semicolon takes this path.
                    if (s_readInput.Count() == 2 && sa[idx_sa].Contains("GLOBAL"))
                    {
                        isGlobalLine = true;
                        string[] s_name_and_Attribute = s_readInput[0].Split(sepEqual, StringSplitOptions.RemoveEmptyEntries);
                        string s_MemberName = s_name_and_Attribute.First().Trim();

                        Variable.name = s_MemberName.Split(sepSpace, StringSplitOptions.RemoveEmptyEntries).Last().Trim();
                        Variable.value = s_name_and_Attribute.Last().Trim();
                        options = s_readInput[1].Split(sepPipe, StringSplitOptions.RemoveEmptyEntries);

                    }

                    else if (s_readInput.Count() == 1 && sa[idx_sa].Contains("GLOBAL") && idx_sa > 0)
                    {
                        // Two-line form: the current line holds only the option list, and the name
                        // and value come from the line before it, which must contain '='. The name
                        // gets a "V.E." prefix, and the attribute string is the whole current
                        // line.
                        if (sa[idx_sa - 1].Contains("="))
                        {
                            isGlobalLine = true;
                            string[] s_name_and_Attribute = sa[idx_sa - 1].Split(sepEqual, StringSplitOptions.RemoveEmptyEntries);
                            string s_MemberName = s_name_and_Attribute.First().Trim();

                            Variable.name = "V.E." + s_MemberName.Split(sepSpace, StringSplitOptions.RemoveEmptyEntries).Last().Trim();
                            Variable.value = s_name_and_Attribute.Last().Trim();
                            options = sa[idx_sa].Split(sepPipe, StringSplitOptions.RemoveEmptyEntries);
                        }
                    }

                    if (isGlobalLine)
                    {
                        string s_Address;
                        // The first option token carries the address. If it contains '=', the part
                        // after the last '=' is used; otherwise the last space-separated word is
                        // used.
                        if (options[0].Contains("="))
                        {
                            s_Address = options[0].Split(sepEqual, StringSplitOptions.RemoveEmptyEntries).Last();
                        }
                        else
                        {
                            s_Address = options[0].Split(sepSpace, StringSplitOptions.RemoveEmptyEntries).Last();
                        }
                        // Substring(2) removes the first two characters, so this assumes "0x"
                        // begins the token. Convert.ToUInt64 with base 16 throws on text that is
                        // not hex, and this method does not catch that.
                        if (s_Address.Contains("0x"))
                        {
                            s_Address = (s_Address.Substring(2)).Trim();
                        }
                        Variable.addr = Convert.ToUInt64(s_Address, 16);
                        Variable._attributeString = s_readInput.Last().Trim();

                        // interpret the option-lists into string 'Variable' before proceeding with the next 'idx_sa'
                        // here: fill in the 'Variable'
                        for (int idx_options = 1; idx_options < options.Count(); idx_options++)
                        {
                            // Options after the address are matched once trimmed, and unknown
                            // tokens are ignored. A later token of the same group overrides an
                            // earlier one. The type also sets size, the number of byte cells the
                            // variable covers: 8, 4, 2 or 1, and 21 for strings.
                            switch (options[idx_options].Trim())
                            {
                                case "NO_ACCESS": Variable.access = VEVariable.eAccess.NO_ACCESS; continue;
                                case "GLOBAL": Variable.access = VEVariable.eAccess.GLOBAL; continue;
                                case "CHANNEL": Variable.access = VEVariable.eAccess.CHANNEL; continue;
                                case "READ_WRITE": Variable.readWrite = VEVariable.eReadWrite.READ_WRITE; continue;
                                case "READ_ONLY": Variable.readWrite = VEVariable.eReadWrite.READ_ONLY; continue;
                                case "WRITE_ONLY": Variable.readWrite = VEVariable.eReadWrite.WRITE_ONLY; continue;
                                case "ASYNCHRON": Variable.asynchronous = true; continue;
                                case "SYNCHRON": Variable.asynchronous = false; continue;
                                case "V_REAL64": Variable.type = VEVariable.eType.V_REAL64; Variable.size = 8; continue;
                                case "V_UNS32": Variable.type = VEVariable.eType.V_UNS32; Variable.size = 4; continue;
                                case "V_SGN32": Variable.type = VEVariable.eType.V_SGN32; Variable.size = 4; continue;
                                case "V_UNS16": Variable.type = VEVariable.eType.V_UNS16; Variable.size = 2; continue;
                                case "V_SGN16": Variable.type = VEVariable.eType.V_SGN16; Variable.size = 2; continue;
                                case "V_UNS08": Variable.type = VEVariable.eType.V_UNS08; Variable.size = 1; continue;
                                case "V_SGN08": Variable.type = VEVariable.eType.V_SGN08; Variable.size = 1; continue;
                                case "V_BOOLEAN": Variable.type = VEVariable.eType.V_BOOLEAN; Variable.size = 1; continue;
                                case "V_STRING": Variable.type = VEVariable.eType.V_STRING; Variable.size = 21; continue;
                            }
                        } // for idx_options

                        // fill in data to the dictionaries within 'mVEData'

                        long key_name = addToStringDict(mVEData.nameDict, Variable.Name);
                        // Equal strings share one id, so the storage maps below compare small ids
                        // instead of text. The address is registered in addressDict, and its id is
                        // not used here.
                        long key_value = addToStringDict(mapIdToValue, Variable.Value);
                        addToUInt64Dict(mVEData.addressDict, Variable.addr);
                        long key_access = addToStringDict(mVEData.rwDict, Variable.RW);
                        long key_sync = addToStringDict(mVEData.syncDict, Variable.Sync);
                        long key_type = addToStringDict(mVEData.typeDict, Variable.Type);

                        // In the layout map, the name id is both keyOfName and key, so wasOverlay
                        // becomes true only when the same name already sits on one of these cells
                        // in the same channel. A repeated declaration of that name is then
                        // reported as named twice.
                        bool wasOverlay = addToStorageLayout(mVEData.storageLayout, Variable.addr, Variable.size,
                                                            key_name, key_name, lineTag.P1, Variable.AttributeString);

                        if (wasOverlay)
                            ErrorMessageGenerator(errNamedTwice, VeData.ErrorData.ErrClass.ErrNamedTwice, VeData.ErrorData.ErrType.Error,
                                                            key_name, Variable.Addr, lineTag.P1, Variable.Name);


                        // The access, sync, value and type maps use the same cells and channel but
                        // store the attribute id, so the checks below find cells where overlapping
                        // variables disagree on that attribute.
                        addToStorageLayout(mVEData.storageAccess, Variable.addr, Variable.size,
                                                            key_name, key_access, lineTag.P1, Variable.AttributeString);

                        addToStorageLayout(mVEData.storageSync, Variable.addr, Variable.size,
                                                            key_name, key_sync, lineTag.P1, Variable.AttributeString);

                        addToStorageLayout(mVEData.storageValue, Variable.addr, Variable.size,
                                                            key_name, key_value, lineTag.P1, Variable.AttributeString);

                        addToStorageLayout(mVEData.storageType, Variable.addr, Variable.size,
                                                            key_name, key_type, lineTag.P1, Variable.AttributeString);
                    }

                }

            } // while (true)

            //update messages regarding the errors, sorted by matching criteria! each criteria, each message.
            checkStorageAddressesInOneChannel(errorChanDict, VeData.ErrorData.ErrClass.ErrOverride, VeData.ErrorData.ErrType.Error, mVEData.storageLayout, null);
            // Within one channel, a layout overlap is an error. Across channels it is passed as a
            // warning, which ErrorMessageGenerator raises to an error when the two base addresses
            // differ. Both results go to errorChanDict.
            checkStorageAddressesInAllChannels(errorChanDict, VeData.ErrorData.ErrClass.ErrOverride, VeData.ErrorData.ErrType.Warning, mVEData.storageLayout, null, true);

            checkStorageAddressesInOneChannel(errorAccessDict, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Error, mVEData.storageAccess, mVEData.rwDict);
            checkStorageAddressesInAllChannels(errorAccessDict, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Warning, mVEData.storageAccess, mVEData.rwDict, false);

            checkStorageAddressesInOneChannel(errorSyncDict, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Error, mVEData.storageSync, mVEData.syncDict);
            checkStorageAddressesInAllChannels(errorSyncDict, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Warning, mVEData.storageSync, mVEData.syncDict, false);

            checkStorageAddressesInOneChannel(errorValueDict, VeData.ErrorData.ErrClass.ErrValue, VeData.ErrorData.ErrType.Warning, mVEData.storageValue, mapIdToValue);
            checkStorageAddressesInAllChannels(errorValueDict, VeData.ErrorData.ErrClass.ErrValue, VeData.ErrorData.ErrType.Warning, mVEData.storageValue, mapIdToValue, false);

            checkStorageAddressesInOneChannel(errorTypeDict, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Error, mVEData.storageType, mVEData.typeDict);
            // Type mismatches are passed as errors in both the single-channel check and the
            // cross-channel check.
            checkStorageAddressesInAllChannels(errorTypeDict, VeData.ErrorData.ErrClass.ErrAttrib, VeData.ErrorData.ErrType.Error, mVEData.storageType, mVEData.typeDict, false);


            // feed the interface storage-container: mVEData.ErrInfo
            // these are the single containers that will be compiled to a message
            mVEData.ErrInfo.AddRange(errorValueDict.Values);
            // AddRange runs once per collection, so a name involved in several kinds of conflict
            // gets a separate ErrInfo entry from each collection.
            mVEData.ErrInfo.AddRange(errorAccessDict.Values);
            mVEData.ErrInfo.AddRange(errorSyncDict.Values);
            mVEData.ErrInfo.AddRange(errorChanDict.Values);
            mVEData.ErrInfo.AddRange(errNamedTwice.Values);
            mVEData.ErrInfo.AddRange(errorTypeDict.Values);
        }



        /// <summary>
        /// Records key on every byte cell from address to address + storageSize - 1, under the
        /// given channel. A key already present on a cell in that channel is not stored again. A
        /// storageSize of zero or less stores nothing and returns false.
        /// </summary>
        public bool addToStorageLayout(Dictionary<ulong, Dictionary<int, ArrayList>> storageLayout,
                                            ulong address, int storageSize, long keyOfName, long key, int channel, string attributeString)
        {
            // Stores "address+channel+key(value)" into storageLayout.
            // Returns true if overlay into the same channel, false otherwise

            Dictionary<int, ArrayList> channelArray;
            ArrayList valueArray;

            bool wasOverlay = false;



            // Example: a V_UNS32 at 0x100 in channel 1 takes cells 0x100 to 0x103. A second 4-byte
            // variable with the same key at 0x102 in channel 1 finds that key on 0x102 and 0x103
            // and returns true, and only 0x104 and 0x105 get new entries.
            for (uint addressCounter = 0; addressCounter < storageSize; addressCounter++)    // run storageSize times and add key for every storageCell
            {
                if (storageLayout.ContainsKey(address + addressCounter))                     // this address exists (overlay)
                {
                    channelArray = storageLayout[address + addressCounter];                  // channelArray = value of RAM-address added

                    if (channelArray.ContainsKey(channel))                                   // this channel also exists
                    {
                        valueArray = channelArray[channel];                                  // let valueArray = the corresponding array of all values inside [key][channel]



                        bool addAttribute = true;                                            // new variable or overlaying identical variable
                        // Because of this scan, each cell and channel list holds distinct keys,
                        // and every extra entry in a list means a different value overlaps that
                        // cell.
                        foreach (KeyAttr k_attr in valueArray)
                        {
                            if (k_attr.key == key)
                            {
                                addAttribute = false;
                                wasOverlay = true;
                                break;
                            }
                        }

                        // The entry stores the variable's base address, not the current cell
                        // address, so ErrorMessageGenerator can tell partial overlaps from
                        // variables declared at the same address.
                        if (addAttribute) { valueArray.Add(new KeyAttr(keyOfName, key, address, attributeString)); }
                    }
                    else                                                                     // new channel
                    {
                        KeyAttr k_attr = new KeyAttr(keyOfName, key, address, attributeString);
                        ArrayList valueList = new ArrayList
                        {
                            k_attr
                        };
                        // The first variable of a new channel on an existing cell starts that
                        // channel's list and is not counted as an overlay.
                        channelArray.Add(channel, valueList);                                // create a new array to hold this variable value
                    }
                }
                else                                                                         // new address
                {
                    KeyAttr k_attr = new KeyAttr(keyOfName, key, address, attributeString);
                    ArrayList valueList = new ArrayList
                    {
                        k_attr
                    };
                    channelArray = new Dictionary<int, ArrayList>
                    {
                        { channel, valueList }
                    };
                    storageLayout.Add(address + addressCounter, channelArray);
                }
            }

            // True if at least one covered cell already held the same key in the same channel.
            return wasOverlay;
        }


        /// <summary>
        /// Finds cells where one channel holds more than one key, which addToStorageLayout only
        /// allows for differing keys, and reports each conflict keyed by the first entry's name id.
        /// </summary>
        private void checkStorageAddressesInOneChannel(Dictionary<long, VeData.ErrorData> errDict,
                                                            VeData.ErrorData.ErrClass errClass,
                                                            VeData.ErrorData.ErrType errType,
                                                            Dictionary<ulong, Dictionary<int, ArrayList>> storageLayout,
                                                            Dictionary<long, String> id2StringDict)
        {
            ArrayList addrs = new ArrayList();
            addrs.AddRange(storageLayout.Keys);             //  all addresses in use of ANY variable
            // Sorting the boxed ulong addresses makes conflicts get reported in ascending address
            // order, so the first message for a name comes from its lowest conflicting cell.
            addrs.Sort();                                   //  sorted -> limited amount needs to be checked
            for (int i = 0; i < addrs.Count; i++)           //  for all addresses in use
            {
                ulong addr = (ulong)addrs[i];                   // saves in variable 'addr' the address currently checked
                Dictionary<int, ArrayList> channelDict = storageLayout[addr];   // dictionary relation from 'int channel' to ARRAY <KeyAttr>
                foreach (KeyValuePair<int, ArrayList> channelKeyValue in channelDict)       // foreach value to channel
                {
                    int channel = channelKeyValue.Key;          //channelKeyValue.Key == int == channel-number
                    ArrayList keys = channelKeyValue.Value;     // channelKeyValue.Value == ARRAY <KeyAttr> . KeyAttr == key-string
                    // Starting at 1 pairs the first entry with each later one. Example: a cell
                    // with [A, B, C] yields A–B and A–C, never B–C, and a one-entry list yields
                    // nothing.
                    for (int k = 1; k < keys.Count; k++)
                    {
                        ErrorMessageGenerator(errDict, errClass, errType, channel, channel, (KeyAttr)keys[0], (KeyAttr)keys[k], id2StringDict);
                    }
                }
            }
        }

        /// <summary>
        /// Compares every key on a cell with every key of each other channel on the same cell and
        /// reports pairs whose keys differ.
        /// </summary>
        private void checkStorageAddressesInAllChannels(Dictionary<long, VeData.ErrorData> errDict,
                                                        VeData.ErrorData.ErrClass errClass,
                                                        VeData.ErrorData.ErrType errType,
                                                        Dictionary<ulong, Dictionary<int, ArrayList>> storageLayout,
                                                        Dictionary<long, String> id2StringDict,
                                                        bool namecheck)
        {
            // This list spans all addresses and both directions of every channel pair, so once two
            // names are both in it, later differences between them are not reported again.
            List<long> diffKeyOfName = new List<long>();    // List of keyOfName differences (diffKeyofName
            ArrayList addrs = new ArrayList();
            addrs.AddRange(storageLayout.Keys);
            addrs.Sort();
            for (int i = 0; i < addrs.Count; i++)
            {
                // i = 0..n
                ulong addr = (ulong)addrs[i];
                Dictionary<int, ArrayList> channelDict_L0 = storageLayout[addr];    // Dict< int, ArrayList< KeyAttr > >
                foreach (KeyValuePair<int, ArrayList> channelKeyValue_L0 in channelDict_L0) // value matching address i, all channels (should be mostly a single pair)
                {
                    int channel0 = channelKeyValue_L0.Key;
                    ArrayList keys_L0 = channelKeyValue_L0.Value;
                    for (int k_L0 = 0; k_L0 < keys_L0.Count; k_L0++)         //k_L0 = "key" @ address == 1    Loops=1-X
                    {

                        // checks the other channels for the same address....  channel_L0 to channel_LX
                        KeyAttr key0 = (KeyAttr)keys_L0[k_L0];              // saves (KeyAttr)[key_L0] into key0

                        // Every ordered pair of distinct channels is visited, so channel 1 against
                        // 2 and channel 2 against 1 both occur. The second visit is usually
                        // suppressed by the name list.
                        foreach (KeyValuePair<int, ArrayList> channelKeyValue_LX in channelDict_L0) //mostly a single loop
                        {
                            int channelX = channelKeyValue_LX.Key;          // mostly the same as 'channel0' with exemptions
                            if (channelX != channel0)
                            {
                                ArrayList keys_LX = channelKeyValue_LX.Value;   // keys_LX = channelKeyValue_LX.Value
                                for (int k_LX = 0; k_LX < keys_LX.Count; k_LX++) // keys_LX.Count rounds(mostly 1(x))
                                {
                                    KeyAttr key1 = (KeyAttr)keys_LX[k_LX];      // key1 = value of KeyValuePair.key( 'k_LX' in the dictionary)
                                    // A pair is reported when the keys differ and at least one of
                                    // the two name ids has not yet appeared in any earlier report.
                                    // After A–B, a later A–C is still reported, but B–A is not.
                                    bool addError = (key0.key != key1.key)      // "true" if values of the keys are NOT the same && the keyOf
                                                        && (!diffKeyOfName.Contains(key0.keOfName)   // Name is new for key0
                                                        || !diffKeyOfName.Contains(key1.keOfName));  // or for key1
                                    if (addError)
                                    {
                                        ErrorMessageGenerator(errDict, errClass, errType,
                                                                    channel0, channelX, key0, key1, id2StringDict);
                                        diffKeyOfName.Add(key0.keOfName);
                                        diffKeyOfName.Add(key1.keOfName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        //  There are two different ErrorMessageGenerator depending on the overwrite are
        //  in one or all Channels.
        public void ErrorMessageGenerator(Dictionary<long, VeData.ErrorData> dict,
                                                            VeData.ErrorData.ErrClass errClass,
                                                            VeData.ErrorData.ErrType errType,
                                                            long key, String value, long channel, string name)
        {
            // Records a single-variable message under key: the translated channel label, the
            // channel, the name and the value on one line.
            string message;

            string ChInfo = GetTranslatedString("Kanal Nr.");
            message = ChInfo + channel + "   " + name + "   " + value + Environment.NewLine;

            // The message is built before the null test, and a null dict records nothing.
            if (dict == null) { return; }

            // The first message for a key starts a new ErrorData with a leading line break. Later
            // messages are added only if that text is not already in the entry's attribute string,
            // so repeated cells of one variable add nothing.
            if (!dict.ContainsKey(key))
            {
                dict.Add(key, new VeData.ErrorData(errClass, errType, key, Environment.NewLine + message));
            }
            else if (!dict[key].attrString.Contains(message))
            {
                dict[key].addData(errClass, errType, key, message);
            }
        }

        //  There are two different ErrorMessageGenerator depending on the overwrite are
        //  in one or all Channels. The channel var is an integer in this case
        public void ErrorMessageGenerator(Dictionary<long, VeData.ErrorData> dict,
                                                            VeData.ErrorData.ErrClass errClass,
                                                            VeData.ErrorData.ErrType errType,
                                                            int channel0, int channelX, KeyAttr attr0, KeyAttr attrX,
                                                            Dictionary<long, String> id2StringDict)
        {
            // Records a two-variable conflict under attr0's name id, with one line per side. Each
            // line shows the channel, the name, the optional interned value and the side's
            // attribute string.
            string message0, messageX;
            string value0 = "   ";
            string valueX = "   ";
            string Type = GetTranslatedString("Kanal Nr.");

            // A name id missing from nameDict leaves the name null, which appears as empty text in
            // the message.
            mVEData.nameDict.TryGetValue(attr0.keOfName, out string name0);
            mVEData.nameDict.TryGetValue(attrX.keOfName, out string nameX);

            if (dict == null) { return; }

            // When a lookup dictionary is given, both keys must be in it or the indexer throws.
            // The layout checks pass null because their keys are name ids, and the values stay as
            // padding.
            if (id2StringDict != null)
            {
                value0 = " (++  " + id2StringDict[attr0.key] + "  ++) ";
                valueX = " (++  " + id2StringDict[attrX.key] + "  ++) ";
            }

            // Differing base addresses mean the variables only partly overlap, which is always an
            // error. Example: a 4-byte variable at 0x100 and one at 0x102 meet on cell 0x102 with
            // base addresses 0x100 and 0x102, so even a cross-channel warning becomes an error.
            if (attr0.address != attrX.address) errType = VeData.ErrorData.ErrType.Error;

            message0 = Type + channel0 + "    " + name0 + value0 + attr0.attrString + Environment.NewLine;
            messageX = Type + channelX + "    " + nameX + valueX + attrX.attrString + Environment.NewLine;

            // A new entry gets both lines. An existing entry gets only the second side's line, and
            // only if that exact line is not already present.
            if (!dict.ContainsKey(attr0.keOfName))
            {
                dict.Add(attr0.keOfName, new VeData.ErrorData(errClass, errType, attr0.keOfName, Environment.NewLine + message0 + messageX));
            }
            else if (!dict[attr0.keOfName].attrString.Contains(messageX))
            {
                dict[attr0.keOfName].addData(errClass, errType, attr0.keOfName, messageX);
            }

        }

        //adds the value to the id-dictionary and returns its id
        public long addToStringDict(Dictionary<long, string> dict, String value)
        {
            // Interns a string as a sequential id. Example: on an empty dict, "A" returns 0, "B"
            // returns 1, and "A" again returns 0. Finding an existing value scans all entries.
            if (dict.ContainsValue(value))
            {
                return dict.FirstOrDefault(x => x.Value == value).Key;
            }
            else
            {
                // The new id is the current count, so ids stay unique only while entries are never
                // removed from the dictionary.
                long i = dict.Count();
                dict.Add(i, value);
                return i;
            }

        }
        /// <summary>
        /// Same interning for ulong values, with ids taken from the count and reused for equal
        /// values.
        /// </summary>
        public long addToUInt64Dict(Dictionary<long, ulong> dict, ulong value)
        {
            if (dict.ContainsValue(value))
            {
                return dict.FirstOrDefault(x => x.Value == value).Key;
            }
            else
            {
                long i = dict.Count();
                dict.Add(i, value);
                return i;
            }

        }
        /// <summary>
        /// Same interning for long values, with ids taken from the count and reused for equal
        /// values.
        /// </summary>
        public long AddToIntDict(Dictionary<long, long> dict, long value)
        {
            if (dict.ContainsValue(value))
            {
                return dict.FirstOrDefault(x => x.Value == value).Key;
            }
            else
            {
                long i = dict.Count();
                dict.Add(i, value);
                return i;
            }

        }
    }

}
