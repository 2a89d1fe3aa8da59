/*
 * Helper types and extension methods used by the reader. RowDictionary joins tokens per row with
 * '#', and GridColorDictionary keeps a color per row and column. VEVariable formats a variable
 * record for display. VeData gathers errors whose severity can only rise. The axis collections
 * track used and suspended axes and render them as text. AxesCollectionList grows when an index is
 * written and returns blank items for reads out of range. LinkedToAxesCollectionList groups axes
 * under a logical axis, so suspending one axis updates the entry in its group. Every VeData
 * severity query relies on the escalating errType setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO.Compression;

namespace Diagdata.Model
{
    /// <summary>
    /// Holds one dependency entry: a flag for the next-time variant and its own ArrayList. The
    /// given list's elements are copied into it by AddRange.
    /// </summary>
    internal class TraceDep
    {
        // dep format MCLINE/WCLINE//1//AXIS/ERR/2/TRACE/OFF/INIT/2/HIGH/0x0041/NPOS/1 

        // MCLINE/WCLINE//1//AXIS/ERR/2/TRACE/OFF/INIT/2/HIGH/0x0041/NPOS/1
        // [NEXT]#MCLINE/WCLINE//1//AXIS/CTRL/2/TRACE/OFF/NPOS/1
        public bool nextTime = false;
        public ArrayList depList = new ArrayList(); // MCLINE/WCLINE//1//AXIS/ERR/2/TRACE/OFF/INIT/2/HIGH/0x0041/NPOS/1 

        public TraceDep(bool bNext, ArrayList aList)
        {
            nextTime = bNext;
            depList.AddRange(aList);
        }
    }

    /// <summary>
    /// Maps a row number to an object and a text. Add throws on a duplicate row because it uses
    /// Dictionary.Add, while AddRowToken appends to an existing row instead.
    /// </summary>
    public class RowDictionary
    {
#region class RowDictionary 
        public struct Row
        {
            public object obj;
            public string str;
        };
        private Dictionary<int, Row> rowDict;

        public RowDictionary()
        {
            rowDict = new Dictionary<int, Row>();
        }
        /// <summary>
        /// Only the text is set here; obj stays null.
        /// </summary>
        public void Add(int row, string text)
        {
            Row aRow = new Row();
            aRow.str = text;
            rowDict.Add(row, aRow);
        }
        public void Add(int row, object obj)
        {
            Row aRow = new Row();
            aRow.obj = obj;
            aRow.str = "";
            rowDict.Add(row, aRow);
        }
        public void Add(int row, object obj, string text)
        {
            Row aRow = new Row();
            aRow.str = text;
            aRow.obj = obj;
            rowDict.Add(row, aRow);
        }
        public void AddRowToken(int key, string text)
        {
            if (rowDict.ContainsKey(key))
            {
                // Row is a struct, so aRow is a copy. The write-back two lines down is what stores
                // the appended text.
                Row aRow = rowDict[key];
                // Tokens are joined with '#', e.g. existing "A" plus token "B" gives "A#B".
                aRow.str += "#" + text;
                rowDict[key] = aRow;
            }
            else
            {
                Add(key, text);
            }
        }
        public void AddRowToken(int key, object obj, string text)
        {
            if (rowDict.ContainsKey(key))
            {
                Row aRow = rowDict[key];
                aRow.str += "#" + text;
                // The object is replaced, while the text keeps growing.
                aRow.obj = obj;
                rowDict[key] = aRow;
            }
            else
            {
                Add(key, obj, text);
            }
        }
        /// <summary>
        /// A missing key is ignored rather than reported.
        /// </summary>
        public void Remove(int key)
        {
            if (rowDict.ContainsKey(key))
            {
                rowDict.Remove(key);
            }
        }
        public int Count
        {
            get { return rowDict.Count; }
        }
        public Dictionary<int, Row>.KeyCollection Keys
        {
            get { return rowDict.Keys; }
        }
        /// <summary>
        /// Get throws KeyNotFoundException for an unknown row. Set goes through Add, so assigning
        /// to a row that already exists throws instead of overwriting.
        /// </summary>
        public String this[int i]
        {
            get { return rowDict[i].str; }
            set { Add(i, value); }
        }
        /// <summary>
        /// Returns a copy of the stored struct; changing it does not change the dictionary.
        /// </summary>
        public Row At(int i)
        {
            return rowDict[i];
        }
        public bool ContainsKey(int i)
        {
            return rowDict.ContainsKey(i);
        }
#endregion class RowDictionary
    }

    /// <summary>
    /// ForeColorUsed tells callers whether ForeColor was given. The one-argument constructor leaves
    /// ForeColor at its default value.
    /// </summary>
    public class GridColor
    {
#region class GridColor 
        public bool ForeColorUsed;
        public System.Drawing.Color ForeColor;
        public System.Drawing.Color BackColor;
        
        public GridColor(System.Drawing.Color backColor)
        {
            BackColor = backColor;
            ForeColorUsed = false;
        }

        public GridColor(System.Drawing.Color foreColor, System.Drawing.Color backColor)
        {
            ForeColor = foreColor;
            BackColor = backColor;
            ForeColorUsed = true;
        }
#endregion class GridColor
    }

    /// <summary>
    /// Two-level map from row to column to color. Row maps are created on demand.
    /// </summary>
    public class GridColorDictionary
    {
#region class GridColorDictionary
        private Dictionary<int, Dictionary<int, GridColor>> rowDict;

        public GridColorDictionary()
        {
            rowDict = new Dictionary<int, Dictionary<int, GridColor>>();
        }
        public void Add(int row, int column, GridColor color)
        {
            if (!rowDict.ContainsKey(row))
            {
                rowDict.Add(row, new Dictionary<int, GridColor>());
            }
            // A cell that already has a color is overwritten, so Add never throws for a repeated
            // cell.
            if (rowDict[row].ContainsKey(column))
            {
                rowDict[row][column] = color;
            }
            else
            {
                rowDict[row].Add(column, color);
            }
        }
        /// <summary>
        /// Get throws for an unknown row, so check ContainsRow first. Set replaces the whole column
        /// map of that row.
        /// </summary>
        public Dictionary<int, GridColor> this[int i]
        {
            get { return rowDict[i]; }
            set { rowDict[i] = value; }
        }
        public bool ContainsRow(int i)
        {
            return rowDict.ContainsKey(i);
        }
        public Dictionary<int, Dictionary<int, GridColor>>.KeyCollection Keys
        {
            get { return rowDict.Keys; }
        }
#endregion class GridColorDictionary
    }

    /// <summary>
    /// Read-only properties format the public raw fields for display.
    /// </summary>
    public class VEVariable
    {
#region class VEVariable
        public string Name
        {
            get { return name; }
        }
        public string Value
        {
            get { return value; }
        }

        public string Addr
        {
            // Uppercase hex with no padding, e.g. addr 255 gives "0xFF".
            get { return String.Format("0x{0:X}", addr); }
        }

        public string Access
        {
            get { return access.ToString();  }
        }

        public string RW
        {
            get { return readWrite.ToString(); }
        }

        public string Sync
        {
            get { if (asynchronous == true) { return "ASYNC"; } else { return "SYNC"; } }
        }

        public string Type
        {
            get { return type.ToString(); }
        }

        public int Size
        {
            get { return size; }
        }

        public string AttributeString
        {
            get { return _attributeString; }
        }

        public enum eAccess
        {
            NO_ACCESS,
            GLOBAL,
            CHANNEL,
        }
        public enum eReadWrite
        {
            READ_WRITE,
            READ_ONLY,
            WRITE_ONLY,
        }
        public enum eType
        {
            V_REAL64,
            V_UNS32,
            V_SGN32,
            V_UNS16,
            V_SGN16,
            V_UNS08,
            V_SGN08,
            V_BOOLEAN,
            V_STRING,
        }
        public string name;
        public string value;
        public ulong addr;
        public eAccess access;
        public eReadWrite readWrite;
        public bool asynchronous;
        public eType type;
        public int size;
        public string _attributeString;
#endregion class VEVariable
    }

    public class VeData
    {
#region class VeData
        /// <summary>
        /// Collects one error entry: its severity, class, appended attribute text and the name keys
        /// it concerns.
        /// </summary>
        public class ErrorData
        {
            public enum ErrClass
            {
                ErrOverride = 0,
                ErrNamedTwice = 1,
                ErrAttrib = 2,
                ErrValue = 3,
                ErrNone = 4,
            };

            public enum ErrType
            {
                Warning = 0,
                Error = 1,
                None = 2
            };

            private ErrType _errType;
            /// <summary>
            /// Severity only rises. Error always wins, Warning replaces only None, and assigning
            /// None never changes the value. Warning, then Error, then Warning leaves Error.
            /// </summary>
            public ErrType errType
            {
                get { return _errType; }
                set
                {
                    if (value == ErrType.Error)
                    {
                        _errType = ErrType.Error;
                    }
                    else if (value == ErrType.Warning && _errType == ErrType.None)
                    {
                        _errType = ErrType.Warning;
                    }
                } 
            }

            private string _attrString;
            public string attrString
            {
                get { return _attrString; }
                set { _attrString = value; } 
            }

            private ErrClass _errClass;
            public ErrClass errClass
            {
                get { return _errClass; } 
                set { _errClass = value; } 
            }

            public Set depNameKey = new Set();

            public ErrorData()
            {
                _errType = ErrType.None;
                _errClass = ErrClass.ErrNone;
                _attrString = "";
            }

            /// <summary>
            /// Chains to this() first, so _errType starts at None. The setter needs that starting
            /// value to accept a Warning.
            /// </summary>
            public ErrorData(ErrClass errClass, ErrType errType, long depNameKey, string attrString)
                : this()
            {
                addData(errClass, errType, depNameKey, attrString);
            }

            public void addData(ErrClass addErrClass, ErrType addErrType, long addDepNameKey, string addAttrString)
            {
                errType = addErrType;
                // The class is overwritten by the latest call, unlike the severity, which only
                // rises.
                errClass = addErrClass;
                // Attribute text accumulates across calls and is never replaced.
                _attrString += addAttrString;
                // -1 means no name key, so nothing is added to the set.
                if (addDepNameKey != -1)
                {
                    depNameKey.Add(addDepNameKey);
                }
            }
        }

        public Dictionary<long, string> nameDict = new Dictionary<long, string>();
        public Dictionary<long, UInt64> addressDict = new Dictionary<long, UInt64>();
        public Dictionary<long, string> rwDict = new Dictionary<long, string>();
        public Dictionary<long, string> syncDict = new Dictionary<long, string>();
        public Dictionary<long, string> typeDict = new Dictionary<long, string>();

        public List<ErrorData> ErrInfo = new List<ErrorData>();

        public Dictionary<UInt64, Dictionary<int, ArrayList>> storageLayout = new Dictionary<UInt64, Dictionary<int, ArrayList>>();
        public Dictionary<UInt64, Dictionary<int, ArrayList>> storageAccess = new Dictionary<UInt64, Dictionary<int, ArrayList>>();
        public Dictionary<UInt64, Dictionary<int, ArrayList>> storageSync = new Dictionary<UInt64, Dictionary<int, ArrayList>>();
        public Dictionary<UInt64, Dictionary<int, ArrayList>> storageType = new Dictionary<UInt64, Dictionary<int, ArrayList>>();
        public Dictionary<UInt64, Dictionary<int, ArrayList>> storageValue = new Dictionary<UInt64, Dictionary<int, ArrayList>>();

        /// <summary>
        /// Empties every lookup table, the error list and all storage maps together.
        /// </summary>
        public void Clear()
        {
            nameDict.Clear();
            addressDict.Clear();
            rwDict.Clear();
            syncDict.Clear();
            typeDict.Clear();

            ErrInfo.Clear();

            storageLayout.Clear();
            storageAccess.Clear();
            storageSync.Clear();
            storageType.Clear();
            storageValue.Clear();
        }

        /// <summary>
        /// Starts from None and feeds in the severity of each entry whose key set holds nameKey.
        /// Through the escalating setter this gives the highest one found: a key listed under a
        /// Warning and an Error yields Error. A key listed nowhere yields None.
        /// </summary>
        public ErrorData.ErrType getErrTypeOfNameKey(long nameKey)
        {
            ErrorData retValue = new ErrorData();

            foreach (ErrorData errorData in this.ErrInfo)
            {
                foreach (object i in errorData.depNameKey)
                {
                    if ((long)i == nameKey)
                    {
                        retValue.errType = errorData.errType;
                    }
                }
            }
            return retValue.errType;
        }

        /// <summary>
        /// Folds the per-key results through the same setter, giving the highest severity over the
        /// list. An empty list gives None.
        /// </summary>
        public ErrorData.ErrType getErrTypeOfNameKey(List<long> nameKeyList)
        {
            ErrorData retValue = new ErrorData();

            foreach (long nameKey in nameKeyList)
            {
                retValue.errType = this.getErrTypeOfNameKey(nameKey);
            }
            return retValue.errType;
        }

        /// <summary>
        /// Highest severity over all entries; None when ErrInfo is empty.
        /// </summary>
        public ErrorData.ErrType getErrType()
        {
            ErrorData retValue = new ErrorData();

            foreach (ErrorData errorData in this.ErrInfo)
            {
                retValue.errType = errorData.errType;
            }

            return retValue.errType;
        }

#endregion class VeData
    }

    public static class AdditionalMethodExtensions
    {
        /// <summary>
        /// Puts a backslash before each square bracket, e.g. "A[1]" becomes "A\[1\]". No other
        /// characters are changed.
        /// </summary>
        public static string AsExpressionString(this string aString)
        {
            return aString.Replace("[", "\\[").Replace("]", "\\]");
        }

        /// <summary>
        /// Returns the text after the count-th occurrence of SearchText, searching from startPos.
        /// Example: "a/b/c" with "/", 0, 2 finds hits at 1 then 3 and returns "c". If any
        /// occurrence is missing, the whole string comes back; count 0 returns the tail from
        /// startPos. Only one character is skipped after each hit, so a longer SearchText leaves
        /// its remaining characters at the front of the result.
        /// </summary>
        public static string Substring(this string aString, string SearchText, int startPos, int count)
        {
            int pos = startPos;
            while (count-- > 0)
            {
                pos = aString.IndexOf(SearchText, pos);
                if (pos == -1)
                {
                    return aString;
                }
                pos += 1;
            }
            return aString.Substring(pos, aString.Length - pos);
        }

        /// <summary>
        /// One byte per character, keeping the low 8 bits: 'A' (65) gives 65, and characters above
        /// 255 lose their high byte.
        /// </summary>
        public static byte[] ToByte(this string aString)
        {
            int length = aString.Length;
            byte[] bytes = new byte[length];
            for (int i = 0; i < length; ++i)
            {
                bytes[i] = (byte)aString[i];
            }
            return bytes;
        }

        /// <summary>
        /// Builds a new array one element longer; the input array is left unchanged.
        /// </summary>
        public static string[] Append(this string[] aStringList, string newString)
        {
            string[] Array = new string[aStringList.Count() + 1];

            for (int i = 0; i < aStringList.Count(); i++)
            {
                Array[i] = aStringList[i];
            }
            Array[aStringList.Count()] = newString;

            return Array;
        }

        /// <summary>
        /// Returns the child collection of the added node, so calls can be chained to build nested
        /// levels.
        /// </summary>
        public static TreeNodeCollection addTreeNode(this TreeNodeCollection nodes, TreeNode treeNode)
        {
            int Index = nodes.Add(treeNode);
            return nodes[Index].Nodes;
        }

        /// <summary>
        /// Adds the node only when it is non-null and its Position is not -1. Otherwise it returns
        /// null, so a caller must check before chaining.
        /// </summary>
        public static TreeNodeCollection AddTreeNodeIfFound(this TreeNodeCollection nodes, IndexTreeNode treeNode)
        {
            if (treeNode != null && treeNode.Position != -1)
            {
                nodes.Add(treeNode);
                return treeNode.Nodes;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The text goes through translation before the node is created.
        /// </summary>
        public static TreeNodeCollection addTreeNode(this TreeNodeCollection nodes, string strText)
        {
            IndexTreeNode myTreeNode = new IndexTreeNode(FileReader.GetTranslatedString(strText));
            return nodes.addTreeNode(myTreeNode);
        }

        /// <summary>
        /// The value's digits follow the translated text with no separator.
        /// </summary>
        public static TreeNodeCollection addTreeNode(this TreeNodeCollection nodes, string strText, int value)
        {
            IndexTreeNode myTreeNode = new IndexTreeNode(FileReader.GetTranslatedString(strText) + value.ToString());
            return nodes.addTreeNode(myTreeNode);
        }

        public static TreeNodeCollection addTreeNode(this TreeNodeCollection nodes, string strText, string addText)
        {
            IndexTreeNode myTreeNode = new IndexTreeNode(FileReader.GetTranslatedString(strText) + addText);
            return nodes.addTreeNode(myTreeNode);
        }

        public static TreeNodeCollection addTreeNode(this TreeNodeCollection nodes, string strText, bool bSelectLine)
        {
            IndexTreeNode myTreeNode = new IndexTreeNode(FileReader.GetTranslatedString(strText), bSelectLine);
            return nodes.addTreeNode(myTreeNode);
        }

        /// <summary>
        /// Sets every cell of both dimensions to val.
        /// </summary>
        public static void init(this int[,] array, int val)
        {
            for (int row = 0; row < array.GetLength(0); row++)
            {
                for (int col = 0; col < array.GetLength(1); col++)
                {
                    array[row, col] = val;
                }
            }
        }

        public static void init(this int[] array, int val)
        {
            for (int row = 0; row < array.Length; row++)
            {
                array[row] = val;
            }
        }

        /// <summary>
        /// Uses grouped digits in the current culture, e.g. 1234567 gives "[1,234,567]" where comma
        /// is the group separator.
        /// </summary>
        public static string asTimeStamp(this long time)
        {
            return string.Format("[{0:n0}]", time);
        }

        /// <summary>
        /// Half-open interval: min is included and max is excluded, so 5 with 0 and 5 is false.
        /// </summary>
        public static bool InInterval(this int val, int min, int max)
        {
            return (val >= min) && (val < max);
        }

        /// <summary>
        /// Pre-order predecessor: the deepest last descendant of the previous sibling, else the
        /// parent. The first root node yields null.
        /// </summary>
        public static TreeNode PrevTreeNode(this TreeNode treeNode)
        {
            TreeNode prevTreeNode = treeNode.PrevNode;
            if (prevTreeNode != null)
            {
                // search last Node of PrevNode
                while (prevTreeNode.Nodes.Count > 0)
                {
                    prevTreeNode = prevTreeNode.Nodes[prevTreeNode.Nodes.Count - 1];
                }
            }
            else
            {
                prevTreeNode = treeNode.Parent;
            }

            return prevTreeNode;
        }

        /// <summary>
        /// Pre-order successor: the first child, else the next sibling, else the next sibling of
        /// the nearest ancestor that has one.
        /// </summary>
        public static TreeNode NextTreeNode(this TreeNode treeNode)
        {
            TreeNode nextTreeNode;
            if (treeNode.Nodes.Count > 0)
            {
                nextTreeNode = treeNode.Nodes[0];
            }
            else
            {
                nextTreeNode = treeNode.NextNode;
            }
            if (nextTreeNode != null)
            {
                return nextTreeNode;
            }

            // search next of parent if no node behind treenode and no nodes within
            treeNode = treeNode.Parent;
            while (treeNode != null)
            {
                nextTreeNode = treeNode.NextNode;
                if (nextTreeNode != null)
                {
                    return nextTreeNode;
                }
                // if no nodes behind try next parent
                treeNode = treeNode.Parent;
            }
            // treeNode is null here, so the last node in the tree yields null.
            return treeNode;
        }

        public static TreeNode AddTreeNode(this TreeView treeView, IndexTreeNode treeNode)
        {
            treeView.Nodes.Add(treeNode);
            return treeNode;
        }

        public static TreeNode AddTreeNodeIfFound(this TreeView treeView, IndexTreeNode treeNode)
        {
            if (treeNode != null && treeNode.Position != -1)
            {
                treeView.Nodes.Add(treeNode);
                return treeNode;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 24-hour clock with a colon before four fraction digits instead of a dot.
        /// </summary>
        public static string GetTimestamp(this DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss:ffff");
        }
    }

    public class AxesCollectionList
    {
#region class AxesCollectionList 
        /// <summary>
        /// The default constructor gives an unused item with number 0, which is also what
        /// out-of-range reads of the list return.
        /// </summary>
        public class AxesCollectionItem
        {
            public enum SuspendState
            {
                UNSET = 0,
                SUSPENDED = 1,
                UNSUSPENDED = 2,
            }

            public AxesCollectionItem()
            {
                this.number = 0;
                this.used = false;
                this.inChannel = 0;
                this.suspendState = SuspendState.UNSET;
            }
            public AxesCollectionItem(int number) : this()
            {
                this.number = number;
                this.used = true;
            }
            public AxesCollectionItem(AxesCollectionItem copy)
            {
                this.number = copy.number;
                this.Suspend = copy.Suspend;
                this.used = copy.used;
                this.inChannel = copy.inChannel;
            }
            public AxesCollectionItem Copy()
            {
                return new AxesCollectionItem(this);
            }
            /// <summary>
            /// Number 3 suspended gives "3s". Unset, or in channel 0 while not suspended, gives
            /// "3u". UNSUSPENDED in a nonzero channel gives "3". An unused item gives "".
            /// </summary>
            public string AxisNameFull()
            {
                string text = "";
                if (used)
                {
                    text = number.ToString();
                    if (Suspend == SuspendState.SUSPENDED)
                    {
                        text += "s";
                    }
                    else if ((Suspend == SuspendState.UNSET) || (inChannel == 0))
                    {
                        text += "u";
                    }
                }
                return text;
            }
            public string AxisName()
            {
                string text = "";
                if (used)
                {
                    text = number.ToString();
                }
                return text;
            }
            public bool Used
            {
                get { return used; }
                set { used = value; }
            }
            public SuspendState Suspend
	        {
		        get { return suspendState; }
		        set { suspendState = value; }
	        }

            public int number;
            private bool used;
            private SuspendState suspendState;
            public int inChannel;
        }
        /// <summary>
        /// LRSuspendedList maps a logical axis to the list of axes linked to it, and
        /// AxisToLRSuspendedList maps each linked axis back to that logical axis. The reverse map
        /// keeps only the first group an axis was registered in.
        /// </summary>
        public class LinkedToAxesCollectionList
        {
            public Dictionary<int, AxesCollectionList> LRSuspendedList = new Dictionary<int, AxesCollectionList>();
            public Dictionary<int, int> AxisToLRSuspendedList = new Dictionary<int, int>();
            public void AddLinkedAxisToLogicalNumber(int logAxis, int linkedTo)
            {
                if (!LRSuspendedList.ContainsKey(logAxis)) LRSuspendedList.Add(logAxis, new AxesCollectionList());
                // The item is stored at index linkedTo, padding the gap with blank items. Linking
                // axis 5 to logical axis 2 puts it at position 5 of group 2's list.
                if (LRSuspendedList[logAxis].IndexOfAxis(linkedTo) == -1) LRSuspendedList[logAxis][linkedTo] = new AxesCollectionItem(linkedTo);
                if (!AxisToLRSuspendedList.ContainsKey(linkedTo)) AxisToLRSuspendedList.Add(linkedTo, logAxis);
            }
            private void LRSuspendedListAdd(int logAxis, AxesCollectionList axesCollectionList)
            {
                if (!LRSuspendedList.ContainsKey(logAxis))
                {
                    LRSuspendedList.Add(logAxis, axesCollectionList);
                    for (int i = 0; i < axesCollectionList.ListLength; i++)
                    {
                        AxesCollectionItem collectionItem = axesCollectionList[i];
                        if (collectionItem.Used)
                        {
                            if (!AxisToLRSuspendedList.ContainsKey(collectionItem.number)) AxisToLRSuspendedList.Add(collectionItem.number, logAxis);
                        }
                    }
                }
            }
            /// <summary>
            /// Copies each group list item by item. LRSuspendedListAdd rebuilds the reverse map
            /// from the used items of the copies.
            /// </summary>
            public LinkedToAxesCollectionList Copy()
            {
                LinkedToAxesCollectionList retValue = new LinkedToAxesCollectionList();
                foreach (int logAxis in LRSuspendedList.Keys)
                {
                    retValue.LRSuspendedListAdd(logAxis, LRSuspendedList[logAxis].Copy());
                }
                return retValue;
            }
            public void SuspendAxis(int axis, int channel, AxesCollectionItem.SuspendState state)
            {
                // An axis not yet grouped becomes its own logical axis first, so the lookups below
                // find a group.
                if (!AxisToLRSuspendedList.ContainsKey(axis)) AddLinkedAxisToLogicalNumber(axis, axis);
                int LRSuspended = AxisToLRSuspendedList[axis];
                AxesCollectionList AxesList = LRSuspendedList[LRSuspended];
                // The first item with a matching number is marked used and given the state and
                // channel.
                for (int i = 0; i < AxesList.ListLength; i++)
                {
                    AxesCollectionItem axesItem = AxesList[i];
                    if (axesItem.number == axis)
                    {
                        axesItem.Used = true;
                        axesItem.Suspend = state;
                        axesItem.inChannel = channel;
                        return;
                    }
                }
            }
            public String SuspendedAxesListSorted(int axis, int channelFilter)
            {
                // Empty for an axis in no group; otherwise the group is rendered with the channel
                // filter.
                if (!AxisToLRSuspendedList.ContainsKey(axis)) return "";
                else return LRSuspendedList[AxisToLRSuspendedList[axis]].SuspendedAxesListSorted(channelFilter);
            }
        }

        public int ListLength
        {
            // 0 until the first indexed write creates the array.
            get { if (axisArray == null) { return 0; } return axisArray.Count; }
        }

        public AxesCollectionItem this[int index]
        {
            // Reads below 0 or past the end return a fresh blank item that is not stored, so
            // changes made to it are lost.
            get { if (index < 0) { return new AxesCollectionItem();} if (this.ListLength == 0 || index >= this.ListLength) { return new AxesCollectionItem(); } return (AxesCollectionItem)axisArray[index]; }
            set 
            {
                // On an empty list, setting index 3 fills indexes 0 to 2 with blank items, stores
                // the value at 3, and ListLength becomes 4.
                if (index < 0) { throw new IndexOutOfRangeException("Index out of range");} 
                if (this.ListLength == 0) { axisArray = new ArrayList(128); }
                for (int i = this.ListLength; i <= index; i++)
                {
                    axisArray.Add(new AxesCollectionItem());
                }
                axisArray[index] = value;
            }   
        }

        public AxesCollectionList Copy()
        {
            AxesCollectionList retValue = new AxesCollectionList();
            for (int i = 0; i < this.axisArray.Count; i++)
            {
                retValue[i] = this[i].Copy();
            }
            return retValue;
        }

        /// <summary>
        /// Linear search by axis number; returns -1 when the number is absent or nothing was ever
        /// written.
        /// </summary>
        private int IndexOfAxis(int number)
        {
            if (axisArray == null) 
            { 
                return -1; 
            }
            for (int i = 0; i < axisArray.Count; i++)
            {
                if (((AxesCollectionItem)axisArray[i]).number == number) return i;
            }
            return -1;
        }

        /// <summary>
        /// Removing a used axis first only clears its Used flag. Removing it again replaces the
        /// slot with a blank item.
        /// </summary>
        public void RemoveAxes(AxesCollectionList removeList)
        {
            for (int i = 0; i < removeList.ListLength; i++)
            {
                AxesCollectionItem removeItem = removeList[i];
                if (removeItem.Used)
                {
                    int Index = IndexOfAxis(removeItem.number);
                    if (Index != -1)
                    {
                        if (this[Index].Used)
                        {
                            this[Index].Used = false;
                        }
                        else
                        {
                            this[Index] = new AxesCollectionItem();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An axis number already present is marked used again. A new one is copied to the same
        /// index i it has in addList, overwriting that slot rather than appending.
        /// </summary>
        public void AddAxes(AxesCollectionList addList)
        {
            for (int i = 0; i < addList.ListLength; i++)
            {
                AxesCollectionItem addItem = addList[i];
                if (addItem.Used)
                {
                    int Index = IndexOfAxis(addItem.number);
                    if (Index != -1)
                    {
                        this[Index].Used = true;
                    }
                    else
                    {
                        this[i] = addList[i].Copy();
                    }
                }
            }
        }

        public void SuspendAxes(AxesCollectionList suspendList, int channel, AxesCollectionItem.SuspendState state)
        {
            // Does nothing until LinkedAxes has set linkGroups. After that, each used axis is
            // forwarded to its group.
            if (linkGroups == null) { return; }
            for (int i = 0; i < suspendList.ListLength; i++)
            {
                AxesCollectionItem removeItem = suspendList[i];
                if (removeItem.Used)
                {
                    linkGroups.SuspendAxis(removeItem.number, channel, state);
                }
            }
        }

        public void LinkedAxes(LinkedToAxesCollectionList linkCollection)
        {
            linkGroups = linkCollection;
        }

        /// <summary>
        /// Used axes 1 and 3 give "1,3".
        /// </summary>
        public String AxisNames()
        {
            String retString = "";
            for (int i = 0; i < this.ListLength; i++)
            {
                if (this[i].Used)
                {
                    retString += this[i].AxisName() + ",";
                }
            }
            if ((retString.Count() > 0) && (retString.Last() == ','))
                retString = retString.TrimEnd(',');
            return retString;
        }

        /// <summary>
        /// With a nonzero filter, the first used item in that channel goes first, then "-" and the
        /// rest. Items 1 (unset), 2 (suspended) and 3 (unsuspended, channel 2) with filter 2 give
        /// "3-1u,2s". Without a filter or a match, all used items are comma-separated in list
        /// order.
        /// </summary>
        public String SuspendedAxesListSorted(int optChannelFilter)
        {
            String retString = "";
            int primaryAxis = -1; 
            if (optChannelFilter != 0)
            {
                for (int i = 0; i < this.ListLength; i++)
                {
                    AxesCollectionItem axesItem = this[i];
                    if (axesItem.Used && (axesItem.inChannel == optChannelFilter))
                    {
                        // Stores the list index, not the axis number.
                        primaryAxis = i;
                        break;
                    }
                }
            }
            if (primaryAxis != -1)
            {
                for (int i = 0; i < this.ListLength; i++)
                {
                    if (this[i].Used && (primaryAxis != i))
                    {
                        retString += this[i].AxisNameFull() + ",";
                    }
                }
                if (retString.Count() > 0)
                    retString = this[primaryAxis].AxisNameFull() + "-" + retString;
                else
                    retString = this[primaryAxis].AxisNameFull();
            }
            else
            {
                for (int i = 0; i < this.ListLength; i++)
                {
                    if (this[i].Used)
                    {
                        retString += this[i].AxisNameFull() + ",";
                    }
                }
            }
            if ((retString.Count() > 0) && (retString.Last() == ','))
                retString = retString.TrimEnd(',');
            return retString;
        }

        /// <summary>
        /// Used axes 1 and 3 give "(1) (3) " with a trailing space. An empty result becomes the
        /// translation of "KEINE".
        /// </summary>
        public String AllAxesNames()
        {
            String retString = "";
            for (int i = 0; i < ListLength; i++)
            {
                if (this[i].Used)
                {
                    retString += String.Format("({0}) ", this[i].number);
                }
            }

            if (retString == "")
            {
                retString = FileReader.GetTranslatedString("KEINE");
            }

            return retString;
        }

        /// <summary>
        /// One bracketed linked group per used axis. Empty when no link groups are set, and the
        /// "KEINE" translation when no axis is used.
        /// </summary>
        public String SuspendedAxesNamesSortedByChannel(int channelFilter)
        {
            if (linkGroups == null) return "";
            String retString = "";
            for (int i = 0; i < ListLength; i++)
            {
                AxesCollectionItem axesItem = this[i];
                if (axesItem.Used) retString += String.Format("[{0}] ", linkGroups.SuspendedAxesListSorted(axesItem.number, channelFilter));
            }
            if (retString == "")
            {
                retString = FileReader.GetTranslatedString("KEINE");
            }
            return retString;
        }

        private ArrayList axisArray;
        private LinkedToAxesCollectionList linkGroups; // wenn es linked axis gibt, kann ich in Suspended diese additional anhängen

#endregion class AxesCollectionList 
    }

}
