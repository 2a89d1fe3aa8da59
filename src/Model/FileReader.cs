using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using Diagdata.Properties;
using System.Linq;
using System.Reflection;


namespace Diagdata.Model
{
    public partial class FileReader
    {

        /// <summary>
        /// Enumeration is the same for the mask byte and the status byte
        /// </summary>
        public enum BFFilterStatus : byte
        {
            /// <summary>
            /// no information available, most probably this window is not used for binffer filters
            /// </summary>
            Inactive = 0,
            /// <summary>
            /// all information of this window is filtered
            /// </summary>
            Filtered = 1,
            /// <summary>
            /// all information of this window is visible
            /// </summary>
            Visible = 2,
            /// <summary>
            /// initialization only filter value
            /// </summary>
            Illegal = 3
        }

        /// <summary>
        /// Wait-state table of the decoder: one BFStatus entry (flag, wait class, English and
        /// German text) per wait state (FileReader.BFStatusTables.cs).
        /// </summary>
        private BFStatus[] _DecoderStatus;
        /// <summary>
        /// Uses the same layout and status values as _DecoderStatus, but for its own unit class.
        /// </summary>
        private BFStatus[] _BahnStatus;
        private BFStatus[] _BAVOStatus;
        private BFStatus[] _WRKStatus;
        private BFStatus[] _KOMMUStatus;
        /// <summary>
        /// Channel windows are tracked here separately from axes and spindles, so a channel can be
        /// filtered on its own.
        /// </summary>
        private BFStatus[] _ChannelStatus;
        /// <summary>
        /// Spindle windows get their own status array, separate from the channel and axis status
        /// arrays.
        /// </summary>
        private BFStatus[] _SpindelStatus;

        //--- Class Filter
        internal class BFFilter
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="FilterStatus">internal filter status</param>
            /// <param name="HmiIndex">index in the HMI array</param>
            internal BFFilter(BFFilterStatus FilterStatus, int HmiIndex) { _FilterStatus = FilterStatus; _CorrZipIndex = HmiIndex; }

            /// <summary>
            /// Internal FilterStatus (Visible, Filtered, Inactive or Illegal)
            /// </summary>
            internal BFFilterStatus _FilterStatus;
            /// <summary>
            /// Corresponds to the HMI window number
            /// </summary>
            internal int _CorrZipIndex;
        }


        /// <summary>
        /// Filter for top down filtering. key: window, value: filter
        /// </summary>
        private Dictionary<BFStateFlag, Filter> _SolverFilterRules;

        /// <summary>
        /// MCS HLI CTRL units. Important: This array may not be re-ordered. Otherwise the binary filter becomes incompatible
        /// </summary>
        private HLI_Ctrl_Unit[] _HLIKnownUnits;

        /// <summary>
        /// Keyed by a long timestamp, so enumeration always runs in ascending time order; several
        /// error attributes can share one timestamp and are grouped in that key's list.
        /// </summary>
        private SortedDictionary<long, List<BFErrorAttribute>> _ErrorTimestampLists;

        //Error-Handler
        private ErrorHandler _Err;

        //Listing-Daten
        private RichTextBox _pRitchTextBox;
        /// <summary>
        /// A second listing target kept next to the first, so output can be written to two rich
        /// text boxes.
        /// </summary>
        private RichTextBox _pRitchTextBox2;

        /// <summary>
        /// Display Information in German?
        /// </summary>
        private bool _bDeutsch;

        //Spindelanzahl
        private int _iSpindeln;
        //Achsenanzahl
        private int _iAchsen;
        //Kanalanzahl
        private int _iKanaele;

        //Achsindex liefert Achsnummer
        private SortedDictionary<int, AxisAttributes> _iAchsNrArray;
        /// <summary>
        /// Spindle index to logical spindle number, filled separately from the axis dictionary
        /// because spindles are counted in _iSpindeln and not in _iAchsen.
        /// </summary>
        private int[] _iLogSpdlNrArray;


        //Edit-Datei
        public string _sTextEdit;

        /// <summary>
        /// Key info line header of PROG_EVENT_INFO
        /// </summary>
        private const string _sInfoHeader1 = "  :  JobNo [timestamp]";
        /// <summary>
        /// Key info line header of PROG_EVENT_INFO1
        /// </summary>
        private const string _sInfoHeader2 = "  :  {JobNo,FBNo} [timestamp]";
        /// <summary>
        /// Key info line header of PROG_INFO_INFO
        /// </summary>
        private const string _sInfoHeader3 = "  :  [timestamp]";

        /// <summary>
        /// The timestamp is extracted from the keyword JobNo and saved in this variable
        /// </summary>
        private string _fileTimeStamp;

        /// <summary>
        /// Global filename variable is equal for all threads and stores the buffer filename.
        /// </summary>
        private string _filename;

        /// <summary>
        /// Contains all timestamp lines of the buffer (first entry contains first timestamp, last entry contains last timestamp). In sum, a possible buffer index can be assumed.
        /// </summary>
        ArrayList _TimeStampList;

        /// <summary>
        /// BF format
        /// FALSE: old Archiv.bff, FILE_END telegram
        /// TRUE:  New format with additional FILE_END
        /// </summary>
        private bool _newFormat;

        /// <summary>
        /// ReadMode is set at first access of the buffer and cannot change after that
        /// </summary>
        private ReadMode _fileOpenMode;

        /// <summary>
        /// Export file for telegrams with tags
        /// </summary>
        private string _exportTagFile;

        /// <summary>
        /// Ini flag is true when hosted in 64 bit process environment
        /// </summary>
        private bool _is64BitProcess;

        //Meldungs-Resource
        protected static System.Resources.ResourceManager _resMgr = new System.Resources.ResourceManager("Diagdata.Properties.Resources", Assembly.GetExecutingAssembly());




        /// <summary>
        /// Spindle prefix is Absolute
        /// </summary>
        private bool _bSpindelAbsolut = false;

        /// <summary>
        /// Interpreter interprets EOT telegrams
        /// </summary>
        private bool _bFeatureEOT;

        /// <summary>
        /// Block filter uses timestamps
        /// </summary>
        private bool _bFctBlockTimeStamp;

    }
}
