/*
 * Holds the nested helper types, enums and delegates of the archive reader. HLI_Ctrl_Unit patterns
 * list which interfaces a control unit carries and which COM value counts as waiting.
 * Used_HLI_Ctrl_Unit binds such a pattern to one concrete unit number and fills its values in
 * order through AddVal. It then turns those values into text, #-separated grid rows and grid cell
 * colors, where the PRST state of a separately passed unit decides how PRST and COM cells are
 * colored. ChannelAxisEvents builds a per-channel table of event time indexes on demand,
 * AxisAttributes decodes numeric axis codes and bit masks into labels and tree nodes, and
 * TranslatedText looks string arguments up in a resource manager while formatting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using System.Data;
using System.Linq.Expressions;
using System.Data.Common;
using System.Resources;
using static Diagdata.Model.FileReader;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using System.Drawing;

namespace Diagdata.Model
{
    /// <summary>
    /// responsable for reading the .clw, .clc or .zasx archive files
    /// </summary>
    public partial class FileReader
    {
        /// <summary>
        /// a helper class for the three HLI-CU-Types
        /// </summary>
        private partial class HLI_Ctrl_Unit
        {
            /// <summary>
            /// returns whether a given value is a stop value
            /// </summary>
            /// <param name="val">the value that shall be tested</param>
            /// <returns></returns>
            public bool isWaitValue(int val)
            {
                // With STOP_IF_0 only an exact 0 counts as waiting, while with STOP_IF_1 any
                // positive value does, so 1 and 5 both return true and 0 or negatives do not.
                // DONT_CARE matches neither test and always yields false, so a pattern with that
                // flag never reports a wait.
                if (hliWaitIf0 == HLI_STOP_IF.STOP_IF_0 && val == 0)
                {
                    return true;
                }
                if (hliWaitIf0 == HLI_STOP_IF.STOP_IF_1 && val > 0)
                {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// index for a given interface, -1 if not found
            /// </summary>
            /// <param name="ifType">the interface we search for</param>
            /// <returns></returns>
            public int hliIndexFor(HLI_INTERFACE ifType)
            {
                // Linear scan returning the first matching position. CUSettingAsTokenText uses the
                // result only as a presence test against -1, so there it matters only whether the
                // pattern lists the interface at all.
                for (int i = 0; i < hliInterfaceList.Count; i++)
                {
                    if ((HLI_INTERFACE)hliInterfaceList[i] == ifType)
                    {
                        return i;
                    }
                }
                return -1;
            }
            /// <summary>
            /// the header settings as separated string, eg: "ENB#COM#CH" for channel unit
            /// </summary>
            /// <returns></returns>
            public string SettingAsTokenText()
            {
                // Names come from the enum's ToString, so renaming an HLI_INTERFACE member changes
                // this header text. A separator follows every entry except the last, so a
                // two-entry list ENB, COM yields "ENB#COM" and an empty list yields an empty
                // string.
                string retVal = "";
                for (int i = 0; i < hliInterfaceList.Count; i++)
                {
                    retVal += hliInterfaceList[i].ToString();
                    if (i < hliInterfaceList.Count - 1)
                    {
                        retVal += "#";
                    }
                }
                return retVal;
            }
        }
        /// <summary>
        /// a helper class for a concrete - not a pattern - HLI-CU
        /// </summary>
        private class Used_HLI_Ctrl_Unit
        {
            public HLI_Ctrl_Unit CUnitPattern;         //the pattern e.g. Channel-Control-Unit
            public int UnitForNumber;                  //Channel-Nr, LogAxis-Index etc.
            /// <summary>
            /// Filled by AddVal in the order of the pattern's interface list. A key exists only
            /// once its value has been added, which is why the accessors below test
            /// ContainsInterface before indexing.
            /// </summary>
            public Dictionary<HLI_INTERFACE, int> CUnitValueList;
            /// <summary>
            /// nbr tells which channel or axis this instance stands for. pos and len mark a span
            /// stored as start and start plus length, e.g. pos 10 and len 3 give PosIndex 10 and
            /// PosEndIndex 13. The value list starts empty, so hasValue stays false until AddVal
            /// has been called once per pattern interface.
            /// </summary>
            public Used_HLI_Ctrl_Unit(HLI_Ctrl_Unit master, int nbr, int pos, int len)
            {
                CUnitPattern = master;
                UnitForNumber = nbr;
                PosIndex = pos;
                PosEndIndex = pos + len;
                CUnitValueList = new Dictionary<HLI_INTERFACE, int>();
            }
            public int PosIndex;
            public int PosEndIndex;

            /// <summary>
            /// Each call fills the next unfilled interface in pattern order, using the current
            /// count of stored values as the index into the pattern list. With pattern ENB, COM the
            /// first call stores ENB, the second stores COM, and any further calls are ignored. The
            /// pattern's interfaces must be distinct, since a repeated key would make
            /// Dictionary.Add throw.
            /// </summary>
            public void AddVal(int val)
            {
                if (CUnitValueList.Count < CUnitPattern.hliInterfaceList.Count)
                {
                    HLI_INTERFACE hType = (HLI_INTERFACE)CUnitPattern.hliInterfaceList[CUnitValueList.Count];
                    CUnitValueList.Add(hType, val);
                }
            }

            public bool hasValue
            {
                get
                {
                    // True only when every pattern interface has received a value. The extra Count
                    // > 0 test makes a pattern with no interfaces report false instead of counting
                    // as complete.
                    return (CUnitPattern.hliInterfaceList.Count == CUnitValueList.Count) && CUnitValueList.Count > 0;
                }
            }

            public bool prstCommanded()
            {
                // The ContainsInterface test runs first, so a unit whose pattern has no PRST, or
                // whose PRST value is not added yet, returns false instead of throwing
                // KeyNotFoundException. Only the exact value 1 counts as commanded.
                return ContainsInterface(HLI_INTERFACE.PRST) && (CUnitValueList[HLI_INTERFACE.PRST] == 1);
            }
            public bool ContainsInterface(HLI_INTERFACE hliInterface)
            {
                return CUnitValueList.ContainsKey(hliInterface);
            }

            /// <summary>
            /// get the enableCommanded of this cu
            /// </summary>
            /// <returns></returns>
            public bool enableCommanded()
            {
                // Same guard as prstCommanded: a missing ENB gives false, and only the value 1
                // counts, so a value of 2 reads as not enabled.
                return ContainsInterface(HLI_INTERFACE.ENB) && CUnitValueList[HLI_INTERFACE.ENB] == 1;
            }
            /// <summary>
            /// get the waitCommanded of this cu
            /// </summary>
            /// <returns></returns>

            public bool waitCommanded()
            {
                // Unlike PRST and ENB, COM is not compared with 1. The pattern's isWaitValue
                // decides, so the same COM value can mean waiting for one pattern and not for
                // another.
                return ContainsInterface(HLI_INTERFACE.COM) && CUnitPattern.isWaitValue(CUnitValueList[HLI_INTERFACE.COM]);

            }
            /// <summary>
            /// name of the hli-unit
            /// </summary>
            public string CUName
            {
                get
                {
                    return CUnitPattern.hliName;
                }
            }
            /// <summary>
            /// nametext of the hli-unit pattern
            /// </summary>
            public string TooltipText
            {
                get
                {
                    return CUnitPattern.TooltipText;
                }
            }


            /// <summary>
            /// value list of the hli unit and its interface as Tag=Value list
            /// </summary>
            public string CUSettingAsText
            {
                get
                {
                    // Lists every interface of the pattern, each with a leading space, e.g. "
                    // ENB:1 COM:0". It indexes the value list directly, so it may only be read
                    // once hasValue is true; otherwise KeyNotFoundException is thrown.
                    string retVal = "";
                    for (int i = 0; i < CUnitPattern.hliInterfaceList.Count; i++)
                    {
                        HLI_INTERFACE hType = (HLI_INTERFACE)CUnitPattern.hliInterfaceList[i];
                        retVal += " " + hType.ToString() + ":" + CUnitValueList[hType].ToString();
                    }
                    return retVal;
                }
            }
            /// <summary>
            /// the value settings of this unit as separated string, eg: "0#1#0"
            /// </summary>
            /// <param name="headerList"></param>
            /// <returns></returns>
            public string CUSettingAsTokenText(Dictionary<int, HLI_INTERFACE> headerList)
            {
                // headerList is read with keys 0 to Count-1, so it must be numbered consecutively
                // from zero. Each header column produces one slot, and interfaces the pattern
                // lacks stay empty, keeping columns aligned across units. For example, header ENB,
                // COM, PRST, CH for a unit with ENB=1 and COM=0 gives "1#0##". An interface the
                // pattern has but whose value is not added yet throws.
                string retVal = "";
                for (int i = 0; i < headerList.Count; i++)
                {
                    HLI_INTERFACE hType = headerList[i];
                    if (CUnitPattern.hliIndexFor(hType) != -1)
                    {
                        retVal += CUnitValueList[hType].ToString();
                    }
                    if (i < headerList.Count - 1)
                    {
                        retVal += "#";
                    }
                }
                return retVal;
            }

            /// <summary>
            ///  add the colorcode for the hli cu
            /// </summary>
            /// <param name="colorDict"></param>
            /// <param name="row"></param>
            /// <param name="columnOffset"></param>
            /// <param name="prstUnit"></param>
            /// /// <param name="headerList"></param>
            public void CUColorSettings(GridColorDictionary colorDict, int row, int columnOffset, Used_HLI_Ctrl_Unit prstUnit, Dictionary<int, HLI_INTERFACE> headerList)
            {
                // The PRST state comes from prstUnit, not from this unit, so that unit's PRST
                // drives the coloring of this unit's PRST and COM cells; prstUnit must not be
                // null. Each header key i maps to grid column i + columnOffset, e.g. key 2 with
                // offset 5 colors column 7. Columns for interfaces this unit lacks get no color.
                bool channelPrstCommanded = prstUnit.prstCommanded();
                foreach (int i in headerList.Keys)
                {
                    if (ContainsInterface(headerList[i]))
                    {
                        switch (headerList[i])
                        {
                            case HLI_INTERFACE.PRST:
                                // Inside the switch, continue moves on to the next header column,
                                // so a PRST cell is left uncolored unless prstUnit's PRST is
                                // commanded.
                                if (!channelPrstCommanded) { continue; }
                                colorDict.Add(row, i + columnOffset, new GridColor(Color.Green));
                                break;
                            case HLI_INTERFACE.ENB:
                            case HLI_INTERFACE.PLS:
                                // ENB and PLS cells both follow this unit's own ENB value: green
                                // when ENB is 1, light gray otherwise, including when ENB is
                                // absent.
                                if (enableCommanded())
                                {
                                    colorDict.Add(row, i + columnOffset, new GridColor(Color.Green));
                                }
                                else
                                {
                                    colorDict.Add(row, i + columnOffset, new GridColor(Color.LightGray));
                                }
                                break;
                            case HLI_INTERFACE.COM:
                                // COM coloring has four cases. With PRST and ENB both set, a wait
                                // turns the COM cell red, and no wait gives light gray.
                                if (channelPrstCommanded && enableCommanded())
                                {
                                    if (waitCommanded())
                                    {
                                        colorDict.Add(row, i + columnOffset, new GridColor(Color.Red));
                                        // Column 0 is colored regardless of columnOffset, marking
                                        // the row itself red with white text whenever a commanded
                                        // wait is active.
                                        colorDict.Add(row, 0, new GridColor(Color.Red, Color.White));
                                    }
                                    else
                                    {
                                        colorDict.Add(row, i + columnOffset, new GridColor(Color.LightGray));
                                    }
                                }
                                else
                                {
                                    // With PRST set but ENB not set, a pending wait is shown in
                                    // light salmon, and without a wait the cell stays uncolored.
                                    if (channelPrstCommanded && !enableCommanded())
                                    {   //klc ang ignores com after prst
                                        if (waitCommanded()) { colorDict.Add(row, i + columnOffset, new GridColor(Color.LightSalmon)); }
                                    }
                                    else
                                    {
                                        // Without PRST, a wait is shown in light salmon only if
                                        // ENB is set. With neither PRST nor ENB, the COM cell gets
                                        // no color at all.
                                        if (!channelPrstCommanded && enableCommanded() && waitCommanded())
                                        {   //wait ignored if no prst before!
                                            colorDict.Add(row, i + columnOffset, new GridColor(Color.LightSalmon));
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// a storage class for channel axis events of the trace logs
        /// </summary>
        private class ChannelAxisEvents
        {
            /// <summary>
            /// the axis and channel events sorted by key (channel)
            /// </summary>
            private readonly SortedList<int, Dictionary<EventType, AxesEvents_TimeIndex>> channelEvents = new SortedList<int, Dictionary<EventType, AxesEvents_TimeIndex>>();

            /// <summary>
            /// the supported event types
            /// </summary>
            public enum EventType
            {
                MCM,
                Reset,
                PutAxes,
                GetAxes,
                ChangeAxes,
                JogOfPathSuspend,
                JogOfPathUnsuspend,
                CallAxis,
                BahnLog,
                ChannelLog,
                ChannelSuspend,
                ChannelUnsuspend
            }

            /// <summary>
            /// test if exist and get the event, create new on demand
            /// </summary>
            /// <param name="channel"></param>
            /// <param name="type"></param>
            /// <returns></returns>
            public AxesEvents_TimeIndex this[int channel, EventType type]
            {
                get
                {
                    // The getter creates missing entries, so merely reading an event registers its
                    // channel and type. ChannelKeys therefore lists every channel ever queried.
                    Dictionary<EventType, AxesEvents_TimeIndex> key;
                    AxesEvents_TimeIndex retVal;
                    bool beNegative = false;
                    // For a new channel the inner dictionary is created already holding the
                    // requested type, so the second test below finds it and adds nothing. For a
                    // known channel only the missing type is added. Both paths pass a fresh local
                    // flag, set to false, by reference to the new index.
                    if (!channelEvents.ContainsKey(channel))
                    {
                        retVal = new AxesEvents_TimeIndex(ref beNegative);
                        key = new Dictionary<EventType, AxesEvents_TimeIndex>() { { type, retVal } };
                        channelEvents.Add(channel, key);
                    }
                    key = channelEvents[channel];
                    if (!key.ContainsKey(type))
                    {
                        retVal = new AxesEvents_TimeIndex(ref beNegative);
                        key.Add(type, retVal);
                    }
                    // Repeated calls with the same channel and type return the same stored
                    // instance, so callers can accumulate into it.
                    return key[type];
                }
            }
            /// <summary>
            /// all keys aka. the channel numbers
            /// </summary>
            public IList<int> ChannelKeys
            {
                // SortedList keeps keys in ascending order, and its Keys list is a live view.
                // Channels created later through the indexer therefore show up in a list already
                // obtained.
                get { return channelEvents.Keys; }
            }
            /// <summary>
            /// all event types of a channel
            /// </summary>
            /// <param name="channel"></param>
            /// <returns></returns>
            public Dictionary<EventType, AxesEvents_TimeIndex>.KeyCollection TypeKeys(int channel)
            {
                // Unlike the indexer, this lookup creates nothing. An unknown channel throws
                // IndexOutOfRangeException, so callers should iterate ChannelKeys or read through
                // the indexer first.
                if (!channelEvents.ContainsKey(channel))
                {
                    throw new IndexOutOfRangeException("Index out of range");
                }
                return channelEvents[channel].Keys;
            }
        }
        /// <summary>
        /// translate a string with the language specific set
        /// </summary>
        public class TranslatedText : IFormatProvider, ICustomFormatter
        {
            #region Interface Implementation

            public object GetFormat(Type formatType)
            {
                // Returning this for ICustomFormatter makes string.Format route each placeholder
                // through Format below when an instance is passed as the provider. Any other
                // format type gets null.
                if (formatType == typeof(ICustomFormatter))
                    return this;
                else
                    return null;
            }   // GetFormat


            public string Format(string fmt, object arg, IFormatProvider formatProvider)
            {
                // The format string fmt is not used. Non-string arguments are formatted with their
                // own ToString, while a string argument is treated as a resource key and the text
                // stored under it in _resMgr is returned.
                if (arg.GetType() != typeof(System.String))
                    return (arg.ToString());

                return _resMgr.GetString(arg.ToString());
            }   // Format
            #endregion
        }
        /// <summary>
        /// Ctx className for axis datas
        /// </summary>
        private class AxisAttributes
        {
            /// <summary>
            /// The constructor sets only axisIndex. An int field left at -1 means not set, which
            /// GetAxesType and GetDriveType print as "(-1)", and ChannelLinkToString tests LrIndex
            /// against it.
            /// </summary>
            public AxisAttributes(int index)
            {
                axisIndex = index;
            }
            public bool isGantryMaster;
            public bool isGantrySlave;
            public bool isLinked;
            public int fileIndex;
            public int axisIndex = -1;
            public int axisType = -1;
            public int axisMode = -1;
            public int driveType = -1;
            public int axisCtrl = -1;
            public int conf_link_to = -1;
            public int act_link_to = -1;
            public int channel = -1;
            public int LrIndex = -1;
            public int channelIndex = -1;
            public int gantryMaster = -1;
            public int gantrySlave = -1;
            public ArrayList linkedTo = new ArrayList();
            public int gantryLinkedToFileIndex = -1;
            public int AxisPosFileIndex;
            public int LRDisplayFileIndex;
            public int legacyLRHeaderFileIndex = -1;
            public int legacyRetainHeaderFileIndex = -1;
            public bool ax_coupling;
            /// <summary>
            /// Four coupling slots, read one index at a time by GetCouplingMode. A fresh array
            /// holds 0 in every slot, which GetCouplingMode reads as INACTIVE.
            /// </summary>
            public int[] ax_couplingmaster = new int[4];
            public int[] ax_couplingmode = new int[4];
            public string GetLinkInfo(int logAchse)
            {
                string retVal;
                // The master flag is tested first, so an axis flagged as both master and slave is
                // reported as master. For logAchse 3 with gantrySlave 4 the result is "3 = Gantry
                // Master (Slave: 4)". An axis with neither flag returns just "3".
                if (this.isGantryMaster)
                {
                    retVal = logAchse.ToString() + " = Gantry Master (Slave: " + this.gantrySlave.ToString() + ")";
                }
                else if (this.isGantrySlave)
                {
                    retVal = logAchse.ToString() + " = Gantry Slave (Master: " + this.gantryMaster.ToString() + ")";
                }
                else
                {
                    retVal = logAchse.ToString();
                }
                return retVal;
            }
            public string GetCouplingMode(int i)
            {
                // i must be 0 to 3, since the mode array has four entries. Values 0 to 4 map to
                // names, and any other value returns "???".
                switch (this.ax_couplingmode[i])
                {
                    case 0: return "HLI_AXIS_COUPLING_INACTIVE";
                    case 1: return "HLI_AXIS_COUPLING_ZERO";
                    case 2: return "HLI_AXIS_COUPLING_DIRECT";
                    case 3: return "HLI_AXIS_COUPLING_MIRROR";
                    case 4: return "HLI_AXIS_COUPLING_FRACT";
                    default: return "???";
                }
            }
            public string GetAxesType()
            {
                // The SAI codes are 8 combined with a base type: 9 = 8+1 translator, 10 = 8+2
                // rotator, 12 = 8+4 spindle. Any unlisted code, such as 3, returns "(default)".
                switch (this.axisType)
                {
                    case -1: return "(-1)";
                    case 1: return "TRANSLATOR";
                    case 2: return "ROTATOR";
                    case 4: return "SPINDLE";
                    case 8: return "SAI";
                    case 9: return "SAI-TRANSLATOR";
                    case 10: return "SAI-ROTATOR";
                    case 12: return "SAI-SPINDLE";
                }
                return "(default)";
            }
            public string GetDriveType()
            {
                // Codes 8 and 33 share one label, and 18 through 31 share another. Unlisted codes
                // such as 9 or 32 fall through to "(default)".
                switch (this.driveType)
                {
                    case -1: return "(-1)";
                    case 0: return "UNDEF = SIMU";
                    case 1: return "KONV +-10V";
                    case 2: return "SERCOS";
                    case 3: return "PROFIDRIVE";
                    case 4: return "SIMU";
                    case 5: return "LIGHTBUS";
                    case 6: return "TERMINAL (conventional by bus)";
                    case 7: return "ETHERNET (Realtime Ethernet)";
                    case 8:
                    case 33: return "CANOPEN (DS301 or DS402)";
                    case 16: return "VIRTUELL";
                    case 17: return "DSE";
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31: return "KUKA";
                }
                return "(default)";
            }
            public void GetAxisMode(TreeNodeCollection nodecollTV, int pos)
            {
                // i walks the single bits 1, 2, 4 up to 134217728 (bit 27) in 28 iterations, and
                // the next shift to 268435456 ends the loop without overflow. Masking leaves
                // either 0 or i, so each set bit with a name adds one node, in ascending bit
                // order. Bits 8, 16, 32, 16384 and 16777216 have no name and add nothing. For
                // axisMode 65 the nodes are ACHSMODE_LINEAR and ACHSMODE_PLANDREHEN.
                for (int i = 1; i <= 134217728; i <<= 1)
                {
                    // A node is built on every iteration but added only when its bit matches a
                    // case. All added nodes share Position pos and selectLine true, so selecting
                    // any of them points to the same place.
                    IndexTreeNode tv = new IndexTreeNode()
                    {
                        selectLine = true,
                        Position = pos
                    };

                    switch (this.axisMode & i)
                    {
                        case 1: tv.Text = "ACHSMODE_LINEAR"; nodecollTV.Add(tv); break;
                        case 2: tv.Text = "ACHSMODE_OPT_RICHT"; nodecollTV.Add(tv); break;
                        case 4: tv.Text = "ACHSMODE_MODULO"; nodecollTV.Add(tv); break;
                        case 64: tv.Text = "ACHSMODE_PLANDREHEN"; nodecollTV.Add(tv); break;
                        case 128: tv.Text = "ACHSMODE_LAENGSDREHEN"; nodecollTV.Add(tv); break;
                        case 256: tv.Text = "ACHSMODE_KEINE_AUTO_RPF"; nodecollTV.Add(tv); break;
                        case 512: tv.Text = "ACHSMODE_CAX"; nodecollTV.Add(tv); break;
                        case 1024: tv.Text = "ACHSMODE_MODULO_LINEAR"; nodecollTV.Add(tv); break;
                        case 2048: tv.Text = "ACHSMODE_CLAMPABLE"; nodecollTV.Add(tv); break;
                        case 4096: tv.Text = "ACHSMODE_ROT_TABLE"; nodecollTV.Add(tv); break;
                        case 8192: tv.Text = "ACHSMODE_Customerspecific"; nodecollTV.Add(tv); break;
                        case 32768: tv.Text = "ACHSMODE_COLL_CHECK"; nodecollTV.Add(tv); break;
                        case 65536: tv.Text = "ACHSMODE_GANTRY_MASTER"; nodecollTV.Add(tv); break;
                        case 131072: tv.Text = "ACHSMODE_GANTRY_SLAVE"; nodecollTV.Add(tv); break;
                        case 262144: tv.Text = "ACHSMODE_SPINDLE_EXT_CTRL"; nodecollTV.Add(tv); break;
                        case 524288: tv.Text = "ACHSMODE_EXT_CTRL_INPUT"; nodecollTV.Add(tv); break;
                        case 1048576: tv.Text = "ACHSMODE_EXT_ACT_POS_INPUT"; nodecollTV.Add(tv); break;
                        case 2097152: tv.Text = "ACHSMODE_LEAD_AXIS"; nodecollTV.Add(tv); break;
                        case 4194304: tv.Text = "ACHSMODE_RESOLUTION_CHANGE"; nodecollTV.Add(tv); break;
                        case 8388608: tv.Text = "ACHSMODE_DYNAMIC_WEIGHTING"; nodecollTV.Add(tv); break;
                        case 33554432: tv.Text = "ACHSMODE_PATH_LENGTH_TCP"; nodecollTV.Add(tv); break;
                        case 67108864: tv.Text = "ACHSMODE_PATH_LENGTH_CONTOUR"; nodecollTV.Add(tv); break;
                        case 134217728: tv.Text = "ACHSMODE_VIRT_LEAD_AXIS"; nodecollTV.Add(tv); break;
                    }
                }
            }
            public void GetAxisState(TreeNodeCollection nodecollTV, int pos)
            {
                // Same bit walk as GetAxisMode, over bits 1 to 16384 in 15 iterations; bits 1 and
                // 2 have no name. For axisCtrl 36 = 32 + 4 the nodes are ACHSE_NACHFUEHREN, then
                // ACHSE_EIN.
                for (int i = 1; i <= 16384; i <<= 1)
                {
                    IndexTreeNode tv = new IndexTreeNode()
                    {
                        selectLine = true,
                        Position = pos
                    };

                    switch (this.axisCtrl & i)
                    {
                        case 4: tv.Text = "ACHSE_NACHFUEHREN"; nodecollTV.Add(tv); break;
                        case 8: tv.Text = "ACHSE_FEHLERHAFT"; nodecollTV.Add(tv); break;
                        case 16: tv.Text = "ACHSE_MESSIGNAL"; nodecollTV.Add(tv); break;
                        case 32: tv.Text = "ACHSE_EIN"; nodecollTV.Add(tv); break;
                        case 64: tv.Text = "ACHSE_GANTRY_KORR_POS"; nodecollTV.Add(tv); break;
                        case 128: tv.Text = "ACHSE_CAM_SIGNAL"; nodecollTV.Add(tv); break;
                        case 256: tv.Text = "ACHSE_SET_REFPOS"; nodecollTV.Add(tv); break;
                        case 512: tv.Text = "ACHSE_DISABLE_POSITION_LAG_MON"; nodecollTV.Add(tv); break;
                        case 1024: tv.Text = "ACHSE_LR_FEEDHOLD"; nodecollTV.Add(tv); break;
                        case 2048: tv.Text = "ACHSE_LR_OVERRIDE_VALID"; nodecollTV.Add(tv); break;
                        case 4096: tv.Text = "ACHSE_PLC_WATCHDOG_EXPIRED"; nodecollTV.Add(tv); break;
                        case 8192: tv.Text = "ACHSE_CONFIG_MODE"; nodecollTV.Add(tv); break;
                        case 16384: tv.Text = "ACHSE_MEAS_POS_VALID"; nodecollTV.Add(tv); break;
                    }
                }
            }
            public string ChannelLinkToString()
            {
                // The channel number is shown only when LrIndex is set. Otherwise "-" is returned,
                // even if channel itself holds a value.
                if (this.LrIndex != -1)
                {
                    return this.channel.ToString();
                }
                else
                {
                    return @"-";
                }
            }
        }
        /// <summary>
        /// A plain record of a key, the key of its name, an address and an attribute string.
        /// </summary>
        public class KeyAttr
        {
            public long key;
            public long keOfName;
            public string attrString;
            public ulong address;
            /// <summary>
            /// Parameters come in the order name key, key, address, text, which differs from the
            /// field order above. Positional calls must follow the constructor, not the field list.
            /// </summary>
            public KeyAttr(long aNameKey, long aKey, ulong aAddress ,string attrStrng)
            {
                key = aKey;
                attrString = attrStrng;
                keOfName = aNameKey;
                address = aAddress;
            }

        }
        /// <summary>
        /// Members after DEFAULT take the implicit values 1, 2 and 3.
        /// </summary>
        public enum ReadMode
        {
            DEFAULT = 0,
            FKT_EXTENSION,
            AUTOTEST_EXTENSION,
            INSPECT_TAGS,
        };

        /// <summary>
        /// Callback shapes for progress, label and reload-menu updates, each receiving the sender
        /// and a typed event argument.
        /// </summary>
        public delegate void UpdateProgressbar(object sender, EventArgInt e);
        public delegate void UpdateLabel(object sender, EventArgString e);
        public delegate void UpdateReloadMenu(object sender, EventArgBool e);
        /// <summary>
        /// The three match callbacks differ only in the timestamp enum they carry and whether the
        /// last argument is an array index or a TagInfo.
        /// </summary>
        public delegate void MatchFunction(string matchString, int matchIndex, LRTimeStamp.TimeStampEnum eventType, int arrayIndex);
        public delegate void MatchFunction2(string matchString, int matchIndex, TasksTimeStamp.TimeStampEnum eventType, int arrayIndex);
        public delegate void MatchFunctionWithTagInfo(string matchString, int matchIndex, LRTimeStamp.TimeStampEnum eventType, TagInfo retVal);


        #region enum + tables

        public enum ResolveNodeType
        {
            RNTYPE_CHANNEL,
            RNTYPE_AXIS,
            RNTYPE_OTHER,
            RNTYPE_NONE
        }

        /// <summary>
        /// The three pattern kinds, numbered 0 to 2 by position.
        /// </summary>
        public enum HLI_CU_Type
        {
            ChannelCU,
            AxisIpoCU,
            AxisLPosCU,
        }

        /// <summary>
        /// Member names are written out by ToString in SettingAsTokenText and CUSettingAsText, so
        /// renaming one changes the produced text. The order here does not set column order, which
        /// comes from the pattern list and headerList.
        /// </summary>
        public enum HLI_INTERFACE
        {
            ENB,
            COM,
            PRST,
            PLS,
            DONE,
            ORD,
            CH,
            EDGE,
        }

        /// <summary>
        /// Flags for indicating if a stop value was reached
        /// </summary>
        public enum HLI_STOP_IF
        {
            /// <summary>
            /// Read by isWaitValue. Only STOP_IF_0 and STOP_IF_1 make a value count as waiting.
            /// </summary>
            DONT_CARE,          // hli is0 or is1 is not important
            STOP_IF_0,          // stop if value is 0
            STOP_IF_1,          // stop if value is 1
        }

        /// <summary>
        /// Flags for indicating the type of a logentry's value
        /// </summary>
        public enum Flg
        {
            IGNORE,             // the logentry is usually not important, ignore it
            STATE,              // the logentry is usually a state, e.g. bit, byte...
            STOP,               // the logentry is usually a cause to stop e.g. abort
        }

        public enum AxisErrPrintString
        {
            NoAxisLog,          // no log entry for axis error info found
            LogAxis_Is,         // "Logicalachse: " + num
            LogAxis
        }

        /// <summary>
        /// bool values for read in tags from dbgdat_blobloc which indicates a state
        /// </summary>
        public enum BFStateFlag
        {
            /// <summary>
            /// Values are implicit from 0, so the trailing number comments must match each member's
            /// position. BF_GESTARTET is pinned to 96, which equals its position. Inserting a
            /// member anywhere before it would push SLOPE_SUPPLY_PROBLEM to 96 and duplicate that
            /// value.
            /// </summary>
            DECODER_AKTIV,                      // 0
            WAIT_FOR_SOLLW,                     // 1
            WAIT_FOR_MESSW,                     // 2
            AUFTRAG_GEBEN,                      // 3
            ANHALTEN_WEGNEHMEN,                 // 4
            WAIT_SC_RELEASE_NEXT_BLOCK_CLEARED, // 5
            WARTE_AUF_WZ,                       // 6
            WAIT_FOR_OFFSETS,                   // 7
            WAIT_FOR_SYNC,                      // 8
            WARTE_AUF_STEUERDATEN,              // 9
            WARTE_AUF_WZV,                      // 10
            WAIT_FOR_RESET,                     // 11
            WAIT_FOR_FLUSH_SYNC,                // 12
            WAIT_FOR_OTC_OFFSETS,               // 13
            WAIT_FOR_TRC_AX_POS,                // 14
            DECODER_SPERRE,                     // 15
            DECODER_SYNTAX_CHECK_ACTIVE,        // 16
            WAIT_DECODE_CONTINUE,               // 17
            WAIT_DECODE_RELEASE_NEXT_BLOCK_CLEARED, // 18
            WAIT_FOR_SIGNAL_REMOVE_ACKN,        // 19
            PROGRAMM_ENDE,                      // 20
            WARTE_AUF_ACHSE_DEC,                // 21
            WARTE_AUF_ACHSE_IPO,                // 22
            WARTE_AUF_ACHSE_BAVO,               // 23
            WARTE_AUF_ACHSE_SPDL,               // 24
            SATZVORLAUF_AKTIV,                  // 25
            BEARBEIT_SIMU_AKTIV,                // 26
            WAIT_FOR_SIGNAL,                    // 27
            BF_RESET_ACTIVE,                    // 28
            WAIT_FOR_DRIVE_COMMAND,             // 29
            PLC_WATCHDOG_EXPIRED,               // 30
            BLOCK_AHEAD_LOCK_ACTIVE,            // 31 !not used
            TIME_AHEAD_LOCK_ACTIVE,             // 32 !not used
            WAIT_FOR_STREAM_DATA,               // 33
            WAIT_FOR_NC_DATA,                   // 34
            INO_AKTIV,                          // 35
            MACRO_FIFO_LEER,                    // 36
            AX_GR_IN_POS,                       // 37
            TECHNO_PROZ_AKTIV,                  // 38
            SPINDEL_PROZ_AKTIV,                 // 39
            WAIT_TECHNO,                        // 40
            WAIT_BEWEG_FORTS,                   // 41
            WAIT_PDU,                           // 42
            WAIT_ERR_CONTINUE,                  // 43
            WAIT_DWELL_TIME,                    // 44
            MACRO_FIFO_VOLL,                    // 45
            HANDBETRIEB_AKTIV,                  // 46
            MSG_PROZ_AKTIV,                     // 47
            WAIT_BEWEG_FORTS_CLEARED,           // 48
            WAIT_VFG_AXES,                      // 49
            SUB_CALL_ACTIVE,                    // 50
            CLAMPING_ACTIVE,                    // 51
            WAIT_AXBLOCK_QUIT,                  // 52
            WAIT_AX_GR_IN_POS,                  // 53
            CHANNEL_BF_ERROR,                   // 54
            WAIT_GLOBAL_PROG_TRIGGER,           // 55
            WAIT_GLOBAL_PROG_TRIGGER_CLEARED,   // 56
            WAITING_FOR_ALL_MICRO_BLOCKS_WRITEABLE, // 57
            INO_INDP_AXIS_ACTIVE,               // 58
            WAIT_INDP_AXIS_SYN,                 // 59
            WAIT_INDP_AXIS_ASYN,                // 60
            WAIT_SPINDLE_LINK_ACTIVE,           // 61
            IPO_SUSPENDED_FOR_AXIS_PARAMETER_UPDATE, // 62
            IPO_STATE_BACKWARD_STORAGE_DISABLED, // 63
            IPO_STATE_SIMULATE_MOTION,          // 64
            IPO_STATE_BACKWARD_MOTION,          // 65
            IPO_STATE_SPEED_LIMIT_DETECT,       // 66
            IPO_STATE_PROTO_OUT_FIFO_FULL,      // 67
            IPO_STATE_TRAFO_PTP_ACTIVE,         // 68
            IPO_STATE_WAIT_FILTER_IN_POS,       // 69
            IPO_STATE_WAIT_MAN_MODE,            // 70
            IPO_STATE_WAIT_MESSAGE_ACKN,        // 71
            WAIT_FOR_DRIVE_INSTR_ACKN,          // 72
            WAIT_LR_POS_KORR,                   // 73
            WAIT_LR_MEASURE_ABORTED,            // 74
            WAIT_MEAS_PROC_TERMINATED,          // 75
            BF_STAT_MACHINE_LOCK,               // 76
            WAIT_BEWEG_FORTS_AFTER_COLLISION,   // 77
            WAIT_SUSPEND_AXIS_OUTPUT,           // 78
            IPO_LIFT_AXIS_IS_MOVED,             // 79
            CONVEYOR_SYNC_IN_ACTIVE,            // 80
            CONVEYOR_SYNC_OUT_ACTIVE,           // 81
            CONVEYOR_SYNC_WAIT_MEAS_VALUE,      // 82
            CONVEYOR_SYNC_STOP_ACTIVE,          // 83
            CONVEYOR_SYNC_HOLD_LIMITS_CTRL,     // 84
            CONVEYOR_SYNC_WAIT_MV_BLOCK,        // 85
            CONVEYOR_SYNC_ERROR_DETECTED,       // 86
            IPO_STATE_E_FEEDHOLD,               // 87
            IPO_STATE_EMF_APPR_MOVE_ACTIVE,     // 88
            IPO_STATE_EMF_DWELL_TIME_ACTIVE,    // 89
            IPO_STATE_EMF_LEAV_MOVE_ACTIVE,     // 90
            TOOL_LIFE_SUPPRESS_CAPTURE_ACTIVE,  // 91
            CONVEYOR_SYNC_WAIT_SAI_MEAS_VALUE,  // 92
            CONVEYOR_SYNC_TOOK_MEAS_VALUE,      // 93
            IPO_MANUAL_INCL_ACTIVE,             // 94
            SLOPE_SUPPLY_PROBLEM,               // 95
            BF_GESTARTET = 96,                  // 96
            /// <summary>
            /// After the pinned 96, implicit numbering continues with 97 here and runs up to 128 at
            /// the last member.
            /// </summary>
            COLLISION_CONTROL_ACTIVE,           // 97
            COLLISION_CONTROL_COMMAND,          // 98 Control commanded by NC for collision state
            COLLISION_CONTROL_RESET,            // 99 Reset of collision flag requested inVAL by user
            LIFT_UP_IS_ACTIVE,                  // 100
            INTERN_BUFFER_LEER,                 // 101
            INTERN_BUFFER_VOLL,                 // 102
            WAIT_BAVO_FIN,                      // 103
            WAIT_COLL_RESTORE,                  // 104
            WAIT_SCENE_RESTORE,                 // 105
            COLL_PRINT_UPLOADING,               // 106
            SCENE_PRINT_UPLOADING,              // 107
            WRK_ACTIVE,                         // 108
            WRK_SELECTED,                       // 109
            WRK_ERROR_INTERN,                   // 110
            CONT_PRO_IDLE,                      // 111
            CONT_PRO_SELECTED,                  // 112
            CONT_PRO_ACTIVE,                    // 113
            CONT_PRO_ABORT_FLUSH,               // 114
            WRK_INNER_CORNER_READ_IN,           // 115
            WRK_INNER_CORNER_PROCESS_BLOCKS,    // 116
            WAIT_FOR_INIT,                      // 117
            KOMM_AKTIV,                         // 118
            KOMMUNIK_FEHLER,                    // 119
            BIT_MCM_STANDBY,                    // 120
            BIT_MCM_AUTOMATIC,                  // 121
            BIT_MCM_MDI,                        // 122
            BIT_MCM_MANUAL,                     // 123
            BIT_MCM_REFERENCE,                  // 124
            BIT_MCM_BATCH,                      // 125
            BIT_MCM_INACTIVE,                   // 126
            RPF_AKTIV,                          // 127
            TRANSMIT_TO_PLC_NOT_POSSIBLE,       // 128 !not used
        };

        /// <summary>
        /// different types of filters for tags, specified in the filter.xml
        /// </summary>
        public enum Filter
        {
            /// <summary>
            /// Values run 0 to 4 by position.
            /// </summary>
            NONE,
            ONLY_LAST,
            TYPE_AND_ID_EQU,
            TYPE_AND_ID_EQU_ONLY_LAST,
            ID_EQU_ONLY_LAST
        }
#endregion
    }
}
