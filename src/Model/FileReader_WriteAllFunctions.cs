/*
 * Turns diagnostic text held in _sTextEdit, plus in-memory control-unit and function-block lists,
 * into row dictionaries, colour maps and header arrays, and then into DataTable columns and rows.
 * Each prepare method fills a RowDictionary whose rows are token strings split on SEP_DoubleCross.
 * Each fill method takes such a dictionary, sizes the table from its widest row and adds the rows
 * while raising OnProgressUpdate with a percentage. The axis and spindle tables parse one text
 * block per axis and merge the per-axis dictionaries by row label. The function-block table aligns
 * five block lists by sentence type with the sort_ helpers and pads the gaps with null entries
 * that are shown as '-'.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Diagdata.Model
{
    public partial class FileReader
    {
        /// <summary>
        /// Builds one block of columns per channel or axis. Row 0 holds the unit name over its
        /// interface columns and row 1 the interface names. Row 2 holds the standard control unit,
        /// and further rows, keyed by each unit's hliID, hold the other used units of the same type
        /// that have values. Colours go into colorDic by row and column. Any other table type
        /// returns without touching either dictionary.
        /// </summary>
        public void prepareCUTable(ref RowDictionary zeilenDic, ref GridColorDictionary colorDic,
                                   IndexTreeNode.NodeEntry CUtype)
        {
            // ID of the standard control unit for this table type; that unit fills row 2 and is
            // excluded from the per-unit rows further down.
            int connectInt = 0x0000_0000;
            // Grid column where the current unit's block starts; the first unit starts at column
            // 0, which holds the row label.
            int counter = 0;
            int start, end;
            HLI_CU_Type cuType;

            // Chooses the unit range and control-unit type: channels run from 1 to _iKanaele and
            // axes from 0 to _iAchsen - 1. Both axis tables use the same standard ID.
            switch (CUtype)
            {
                case IndexTreeNode.NodeEntry.CUChannelTable:
                    start = 1;
                    end = _iKanaele + 1;
                    cuType = HLI_CU_Type.ChannelCU;
                    connectInt = 0x0100_0001;
                    break;
                case IndexTreeNode.NodeEntry.CUAxisToIpoTable:
                    start = 0;
                    end = _iAchsen;
                    cuType = HLI_CU_Type.AxisIpoCU;
                    connectInt = 0x0110_0001;
                    break;
                case IndexTreeNode.NodeEntry.CUAxisToLRTable:
                    start = 0;
                    end = _iAchsen;
                    cuType = HLI_CU_Type.AxisLPosCU;
                    connectInt = 0x0110_0001;
                    break;
                default:
                    return;
            }

            // One pass per channel or axis number k, each appending one block to the shared rows.
            for (int k = start; k < end; k++)
            {
                int nextIndex = 0;
                // Distinct interfaces of all used units with this type and number, keyed 0, 1, 2…
                // in first-seen order; these keys are the column order passed to
                // CUSettingAsTokenText and CUColorSettings.
                Dictionary<int, HLI_INTERFACE> _dicFBCList = new Dictionary<int, HLI_INTERFACE>();

                foreach (Used_HLI_Ctrl_Unit item in _UsedCUList)
                {
                    if (item.CUnitPattern.hliCUType == cuType && item.UnitForNumber == k)
                    {
                        for (int j = 0;
                             j < item.CUnitPattern.hliInterfaceList.Count;
                             j++)
                        {
                            var ccli = (HLI_INTERFACE)item.CUnitPattern.hliInterfaceList[j];
                            // ContainsValue keeps an interface that several units share to a
                            // single column.
                            if (_dicFBCList.ContainsValue(ccli) == false)
                            {
                                _dicFBCList.Add(nextIndex++, ccli);
                            }
                        }
                    }
                }

                // Both header strings start with '#', and each interface after the first adds one
                // more '#'. The unit name goes only into the first interface cell, so it heads the
                // whole block: interfaces A, B and C give '#A#B#C' and '#name##'.
                string cuSetting = "";
                string cuNameLine = "#";
                cuSetting += "#";

                // counter steps over the one lead cell each unit block starts with. With 3
                // interfaces per unit, the first block has its lead cell at column 0 and colours
                // columns 1–3, and the second has its lead at 4 and colours 5–7.
                counter++;

                for (int i = 0; i < _dicFBCList.Count; i++)
                {
                    cuSetting += _dicFBCList[i].ToString();

                    if (i < _dicFBCList.Count - 1)
                    {
                        cuSetting += "#";
                    }

                    if (i == 0)
                    {
                        if (CUtype == IndexTreeNode.NodeEntry.CUChannelTable)
                        {
                            // Channels are labelled with the translated "Kanal" text followed by
                            // the channel number k.
                            cuNameLine += GetTranslatedString("Kanal") + k;
                        }
                        else if (CUtype == IndexTreeNode.NodeEntry.CUAxisToIpoTable
                                 || CUtype == IndexTreeNode.NodeEntry.CUAxisToLRTable)
                        {
                            // Axis tables label the block with the name of the logical axis
                            // derived from k.
                            cuNameLine += AxisOrSpindleName(logAxisNumber(k));
                        }
                    }

                    if (i < _dicFBCList.Count - 1)
                    {
                        cuNameLine += "#";
                    }

                    // The row-0 cells above this unit's interfaces are coloured DarkCyan.
                    colorDic.Add(0, counter + i, new GridColor(Color.DarkCyan));
                }

                // Rows 0 and 1 are extended for every unit, so they grow block by block across the
                // outer loop.
                zeilenDic.AddRowToken(0, cuNameLine);
                zeilenDic.AddRowToken(1, cuSetting);
                colorDic.Add(1, 0, new GridColor(Color.White));

                // The standard unit for this unit number always supplies row 2, whether or not it
                // has values.
                Used_HLI_Ctrl_Unit standardCUP = GetCUForID(connectInt, cuType, k);

                // counter is 1 only for the first unit, so only that block writes the unit name
                // into the label cell. Later units add an empty token so that every block still
                // starts with one lead cell.
                if (counter == 1)
                {
                    zeilenDic.AddRowToken(2, standardCUP.CUName);
                }
                else
                {
                    zeilenDic.AddRowToken(2, "");
                }

                // Settings are laid out against _dicFBCList so that each value lands under its
                // interface column. standardCUP is passed both as the unit to colour and as the
                // standard-unit argument that the other rows also receive.
                zeilenDic.AddRowToken(2, standardCUP.CUSettingAsTokenText(_dicFBCList));
                standardCUP.CUColorSettings(colorDic, 2, counter, standardCUP, _dicFBCList);

                // Every other used unit of this type and number that has values gets a row keyed
                // by its hliID, so units with the same ID on different numbers share one row and
                // extend it block by block.
                foreach (Used_HLI_Ctrl_Unit item in _UsedCUList)
                {
                    if (item.CUnitPattern.hliCUType == cuType
                        && item.CUnitPattern.hliID != connectInt
                        && item.UnitForNumber == k
                        && item.hasValue)
                    {
                        int CUInd = item.CUnitPattern.hliID;

                        if (counter == 1)
                        {
                            zeilenDic.AddRowToken(CUInd, item.CUName);
                        }
                        else
                        {
                            zeilenDic.AddRowToken(CUInd, "");
                        }

                        zeilenDic.AddRowToken(CUInd, item.CUSettingAsTokenText(_dicFBCList));
                        item.CUColorSettings(colorDic, CUInd, counter, standardCUP, _dicFBCList);
                    }
                }

                // Moves counter past this unit's interface columns; the increment at the top of
                // the next pass then skips that unit's lead cell.
                counter += _dicFBCList.Count;
            }
        }

        /// <summary>
        /// Creates one string column per token of the widest row, named '0', '1', …, then adds the
        /// rows in ascending key order. Rows with a single token, such as a lone empty cell, are
        /// not added.
        /// </summary>
        public void fillCUTable(ref DataTable Table, ref RowDictionary zeilenDic)
        {
            int cols = 0;
            int maxi;

            foreach (int key in zeilenDic.Keys)
            {
                int newCols = zeilenDic[key].Split(SEP_DoubleCross).Length;

                if (newCols > cols)
                {
                    cols = newCols;
                }
            }

            for (int i = 0; i < cols; i++)
            {
                Table.Columns.Add(i.ToString(), typeof(string));
            }

            // Keys can have gaps (rows 0–2, then hliID rows), so the loop runs up to the highest
            // key and checks each one.
            maxi = zeilenDic.Keys.Max();

            for (int i = 0; i <= maxi; i++)
            {
                if (zeilenDic.ContainsKey(i))
                {
                    string[] einzel = zeilenDic[i].Split(SEP_DoubleCross);
                    double percent;

                    if (einzel.Length > 1)
                    {
                        Table.Rows.Add(einzel);
                    }

                    // Progress is the share of the key range passed: with a highest key of 9, key
                    // 4 reports (4 + 1) / 10 × 100 = 50.
                    percent = Convert.ToDouble(i + 1) / (maxi + 1) * 100;;
                    OnProgressUpdate(this, new EventArgInt(Convert.ToInt32(percent)));
                }
            }
        }

        /// <summary>
        /// Reads every position-control block of the chosen kind from _sTextEdit, one per axis,
        /// into its own RowDictionary of label/value rows. It then merges them into zeilenDic, so
        /// each label becomes one row with one value per axis. Returns a blank label header
        /// followed by one axis or spindle name per block in text order; maxZeilen receives the
        /// merged row count.
        /// </summary>
        public string[] prepareLRTable(
            ref RowDictionary zeilenDic, ref int maxZeilen, IndexTreeNode.NodeEntry EntryType)
        {
            string[] headerList = new string[1] { " " };

            string startString = "";
            int lineLength = 0;
            List<RowDictionary> columnLists = new List<RowDictionary>();
            object blockSortTag = null;

            // lineLength is the width of the label column in each text line; the value starts
            // right after it.
            switch (EntryType)
            {
                case IndexTreeNode.NodeEntry.LRTable:
                    startString = "PosCtrlAxisData#B";
                    lineLength = 40;
                    break;
                case IndexTreeNode.NodeEntry.LRRetainTable:
                    startString = "PosCtrlAxisRetainData#B";
                    lineLength = 39;
                    break;
            }

            // findNextIndexInTagList advances pos and tag from block to block; a return of -1 or a
            // posEnd of -1 ends the search.
            int pos = -1;
            TagInfo tag = new TagInfo();
            int index, posEnd;

            while (true)
            {
                RowDictionary dic = new RowDictionary();
                posEnd = 0;

                index = findNextIndexInTagList(startString, ref pos, ref tag, ref posEnd);

                if (index == -1
                    || posEnd == -1)
                {
                    break;
                }

                // rr is the offset in _sTextEdit of the line being read; it is stored with each
                // row so a cell can be traced back to its text.
                int rr = index;
                headerList = AdditionalMethodExtensions.Append(headerList, AxisOrSpindleName(tag.P1));

                // The block text runs from index up to one character before posEnd and is split
                // into lines on '\n'.
                string[] alleZeilen = this._sTextEdit.Substring(index, posEnd - index - 1).Split('\n');
                int rowCounter = 0;

                for (int i = 0; i < alleZeilen.Length; i++)
                {
                    try
                    {
                        // A line shorter than lineLength makes Substring throw, and the empty
                        // catch then drops that line.
                        string left = alleZeilen[i].Substring(0, lineLength).Trim();
                        string right = alleZeilen[i].Substring(lineLength).Trim();

                        // The value is marked unreadable when it is empty or when the last label
                        // character is not a blank, meaning the label ran into the value column.
                        if (right == ""
                            || alleZeilen[i][lineLength - 1] != ' ')
                        {
                            right = "TextFormat Error";
                        }

                        // CompareBlock marker lines do not become rows. A '#B#' marker sets
                        // blockSortTag to the integer in its fifth SEP_DoubleCross field, and any
                        // other CompareBlock marker clears it. Rows read before the next marker
                        // carry that tag, which sortAllDictionarysToOneDictionray uses to keep
                        // them together.
                        if (-1 != right.IndexOf("[#F#CompareBlock#"))
                        {
                            if (-1 != right.IndexOf("[#F#CompareBlock#B#"))
                            {
                                try
                                {
                                    // If the fifth field is missing or not an integer, the
                                    // previous tag stays in force.
                                    blockSortTag = int.Parse(right.Split(SEP_DoubleCross)[4]);
                                }
                                catch
                                {
                                }
                            }
                            else
                            { // other blocks
                                blockSortTag = null;
                            }
                        }
                        else if (left != "" && -1 == left.IndexOf("=")
                            && -1 == left.IndexOf("LR : A")
                            && -1 == left.IndexOf("gantry_on_mode")
                            && -1 == left.IndexOf("last_logged_data"))
                        {
                            // Lines are skipped when the label is empty or contains '=', 'LR : A',
                            // 'gantry_on_mode' or 'last_logged_data'. Every other line becomes a
                            // row of label then value, carrying its text offset and the current
                            // block tag.
                            RowDictObjAttributes attr = new RowDictObjAttributes()
                            {
                                position = rr, sortTag = blockSortTag
                            };
                            dic.AddRowToken(rowCounter, attr, left);

                            // bus_data_event values keep only the second and third blank-separated
                            // words, so 'a b c d' gives 'b c'; a one-word value is kept as it is.
                            if (left.IndexOf("bus_data_event[") == 0)
                            {
                                string[] erg = right.Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);

                                if (erg.Length == 1)
                                {
                                    dic.AddRowToken(rowCounter, right);
                                }
                                else
                                {
                                    dic.AddRowToken(rowCounter, erg[1] + " " + erg[2]);
                                }
                            }
                            else if (left.IndexOf("encoder[") == 0)
                            {
                                // encoder values keep only their first blank-separated word.
                                string[] erg = right.Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
                                dic.AddRowToken(rowCounter, erg[0]);
                            }
                            else
                            {
                                dic.AddRowToken(rowCounter, right);
                            }

                            // rowCounter counts only kept rows, so the keys of dic run 0, 1, 2…
                            // without gaps; the merge treats these keys as reading order.
                            rowCounter++;
                        }
                    }
                    catch
                    {
                    }

                    // rr advances outside the try, by the line length plus the newline removed by
                    // Split, so offsets stay correct even after a skipped or failed line.
                    rr += alleZeilen[i].Length + 1;
                }

                // A block with no kept rows still adds an empty dictionary, so its axis keeps a
                // column in the merge.
                columnLists.Add(dic);
            }

            this.sortAllDictionarysToOneDictionray(ref zeilenDic, columnLists);

            maxZeilen = zeilenDic.Count;

            return headerList;
        }

        /// <summary>
        /// Creates a string column per header, pads with '??n' columns up to the widest row, then
        /// adds object columns 'OBJ0', 'OBJ1', … that hold the text offset of each value cell. Each
        /// row gets its tokens followed by the int[] stored with it by
        /// sortAllDictionarysToOneDictionray.
        /// </summary>
        public void fillAxisTable(
            ref DataTable Table, RowDictionary zeilenDic, ref string[] headerList, int maxZeilen)
        {
            int cols = 0;
            int ii;

            foreach (int key in zeilenDic.Keys)
            {
                // Empty tokens are not counted here, so an axis without a value does not widen the
                // table.
                int newCols = zeilenDic[key].Split(SEP_DoubleCross, StringSplitOptions.RemoveEmptyEntries).Length;

                if (newCols > cols)
                {
                    cols = newCols;
                }
            }

            ii = 0;

            foreach (string headerTitle in headerList)
            {
                string additionalMarker;

                // A repeated header title gets '#' appended until it is unique, so two axes named
                // X become columns 'X' and 'X#'.
                for (additionalMarker = headerTitle; Table.Columns.Contains(additionalMarker); additionalMarker += "#")
                {
                }

                Table.Columns.Add(additionalMarker, typeof(string));
                double percent = Convert.ToDouble(ii + 1) / headerList.Count() * 100;
                OnProgressUpdate(this, new EventArgInt(Convert.ToInt32(percent)));
                ii++;
            }

            // After the header loop, ii is the header count. The '??' columns fill up to the
            // widest row, so ii ends as the number of string columns.
            for (; ii < cols; ii++)
            {
                Table.Columns.Add("??" + ii.ToString(), typeof(string));
            }

            // There is one OBJ column per value column; the count is ii - 1 because the first
            // string column is the label, which has no offset.
            for (int i = 0; i < ii - 1; i++)
            {
                Table.Columns.Add("OBJ" + i.ToString(), typeof(object));
            }

            for (int i = 0; i < maxZeilen; i++)
            {
                if (zeilenDic.ContainsKey(i))
                {
                    // This split keeps empty tokens, so an empty value still takes its cell and
                    // the columns stay aligned.
                    string[] row = zeilenDic[i].Split(SEP_DoubleCross);
                    // The row object is the per-column offset array, where -1 marks a column that
                    // had no entry for this label.
                    var attributes = (int[])zeilenDic.At(i).obj;
                    // A label, n values and n offsets make 2 × row.Length - 1 cells; with three
                    // axes, a row holds 4 strings and 3 offsets, 7 cells.
                    var objRow = new object[row.Length * 2 - 1];

                    for (int j = 0; j < row.Length; j++)
                    {
                        objRow[j] = row[j];
                    }

                    for (int j = 0; j < attributes.Length; j++)
                    {
                        objRow[row.Length + j] = attributes[j];
                    }

                    Table.Rows.Add(objRow);
                    double percent = Convert.ToDouble(i + 1) / maxZeilen * 100;
                    OnProgressUpdate(this, new EventArgInt(Convert.ToInt32(percent)));
                }
            }
        }

        /// <summary>
        /// Reads '##SpindleData#B#' blocks the same way prepareLRTable reads position-control
        /// blocks, with a 46-character label column. Each block gets a header made of the
        /// translated 'Spindel Index' text and the block's P1. Rows carry no sort tag, so the merge
        /// follows reading order only.
        /// </summary>
        public string[] prepareSpindleTable(
            ref RowDictionary zeilenDic, ref int maxZeilen, IndexTreeNode.NodeEntry EntryType)
        {
            string[] headerList = new string[1] { " " };

            int lineLength = 46;
            List<RowDictionary> columnLists = new List<RowDictionary>();

            TagInfo tag = new TagInfo();

            for (int pos = -1;;)
            {
                RowDictionary dic = new RowDictionary();

                int index, posEnd = 0;

                // A search result of -1, or a posEnd of -1, means there is no further spindle
                // block.
                if ((index = findNextIndexInTagList("##SpindleData#B#", ref pos, ref tag, ref posEnd)) == -1
                    || posEnd == -1)
                {
                    break;
                }

                int rr = index;
                headerList = AdditionalMethodExtensions.Append(headerList, GetTranslatedString("Spindel Index") + tag.P1);

                // The block runs from index up to one character before posEnd; rr below tracks
                // each line's offset in _sTextEdit.
                string[] alleZeilen = this._sTextEdit.Substring(index, posEnd - index - 1).Split('\n');
                int rowCounter = 0;

                for (int i = 0; i < alleZeilen.Length; i++)
                {
                    try
                    {
                        // A line shorter than the 46-character label column throws here, and the
                        // empty catch drops it.
                        string left = alleZeilen[i].Substring(0, lineLength).Trim();
                        string right = alleZeilen[i].Substring(lineLength).Trim();

                        // An empty value, or a label reaching into the value column, gives
                        // 'TextFormat Error', as in the axis tables.
                        if (right == ""
                            || alleZeilen[i][lineLength - 1] != ' ')
                        {
                            right = "TextFormat Error";
                        }

                        // Skips empty labels, 'late sync list pos' lines and '=====' rule lines.
                        if (left != ""
                            && -1 == left.IndexOf("late sync list pos")
                            && -1 == left.IndexOf("====="))
                        {
                            RowDictObjAttributes attr = new RowDictObjAttributes()
                            {
                                position = rr, sortTag = null
                            };
                            dic.AddRowToken(rowCounter, attr, left);
                            dic.AddRowToken(rowCounter, right);
                            rowCounter++;
                        }
                    }
                    catch
                    {
                    }

                    // The offset advances outside the try, by the line length plus its newline, so
                    // later offsets stay correct after a dropped line.
                    rr += alleZeilen[i].Length + 1;
                }

                columnLists.Add(dic);
            }

            this.sortAllDictionarysToOneDictionray(ref zeilenDic, columnLists);

            maxZeilen = zeilenDic.Count;

            return headerList;
        }

        /// <summary>
        /// Shows the function blocks of one channel side by side, one column each for the Dec, Bav,
        /// Fwd, Bwd and Ipo tables. Blocks of the same sentence type are aligned on the same row,
        /// and gaps show '-'. Original blocks get LightGreen as the second colour and all others
        /// get White. The label column holds a blank in every row.
        /// </summary>
        public string[] prepareAutoTestFktTable(
            ref RowDictionary zeilenDic, ref GridColorDictionary colorDic, ref int maxZeilen, IndexTreeNode selectedNode)
        {
            // Takes the channel of the trace entry whose tree node is selectedNode, or channel 1
            // if none matches.
            int selectedChannel = 1;

            for (int i = 0; i < _IPOBahnFktBlockTrace.Count(); i++)
            {
                IPOChannelFunctionBlock fbTemp = _IPOBahnFktBlockTrace[i];

                if (fbTemp.mTreeNode == selectedNode)
                {
                    selectedChannel = fbTemp.Channel;

                    break;
                }
            }

            // Indexes 0 to 4 follow the order Dec, Bav, Fwd, Bwd, Ipo, which is also the header
            // order below.
            ArrayList[] fktBlockLists = sort_InitArrayList(5);

            for (int j = 0; j < _IPOBahnFktBlockTrace.Count(); j++)
            {
                IPOFunctionBlock fb = _IPOBahnFktBlockTrace[j];

                if (fb.Channel != selectedChannel)
                {
                    continue;
                }

                switch (fb.mTreeNode.EntryType)
                {
                    case IndexTreeNode.NodeEntry.DecFktBlockTable:
                        fktBlockLists[0].Add(fb);

                        break;
                    case IndexTreeNode.NodeEntry.BavFktBlockTable:
                        fktBlockLists[1].Add(fb);

                        break;
                    case IndexTreeNode.NodeEntry.FwdFktBlockTable:
                        fktBlockLists[2].Add(fb);

                        break;
                    case IndexTreeNode.NodeEntry.BwdFktBlockTable:
                        fktBlockLists[3].Add(fb);

                        break;
                    case IndexTreeNode.NodeEntry.IpoFktBlockTable:
                        fktBlockLists[4].Add(fb);

                        break;
                }
            }

            // Every list starts reading at 0; an empty list is marked -1 and takes no part in the
            // matching.
            int[] startIndex = new int[5];

            for (int i = 0; i < fktBlockLists.Length; i++)
            {
                if (fktBlockLists[i].Count == 0)
                {
                    startIndex[i] = -1;
                }
            }

            // Each pass finds the next row of blocks with a common sentence type (trying up to
            // three alternatives ahead), aligns the blocks between the current position and that
            // row, then continues after it. An empty Dec list skips alignment entirely, and
            // sort_SortInsideDiff returns all -1 when nothing is left to read.
            while (startIndex[0] != -1)
            {
                int[] eolCage = sort_FindSameFktBlock(3, startIndex, ref fktBlockLists);

                startIndex = sort_SortInsideDiff(startIndex, eolCage, ref fktBlockLists);

                if (sort_Done(eolCage, ref fktBlockLists))
                {
                    break;
                }
            }

            for (int i = 0; i < fktBlockLists.Length; i++)
            {
                // maxZeilen keeps any larger value passed in; aligned lists may contain null gaps,
                // and those count as rows.
                maxZeilen = Math.Max(maxZeilen, fktBlockLists[i].Count);
            }

            // Writes the label cell of every row first, so block columns start at grid column 1,
            // which is why colours use i + 1.
            for (int ii = 0; ii < maxZeilen; ii++)
            {
                var attr = new RowDictObjAttributes()
                {
                    position = 0, sortTag = null
                };

                zeilenDic.AddRowToken(ii, attr, " ");
            }

            var headerList = new string[] { " " };

            for (int i = 0; i < fktBlockLists.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        headerList = AdditionalMethodExtensions.Append(headerList, "DecFktBlockTable");

                        break;
                    case 1:
                        headerList = AdditionalMethodExtensions.Append(headerList, "BavFktBlockTable");

                        break;
                    case 2:
                        headerList = AdditionalMethodExtensions.Append(headerList, "FwdFktBlockTable");

                        break;
                    case 3:
                        headerList = AdditionalMethodExtensions.Append(headerList, "BwdFktBlockTable");

                        break;
                    case 4:
                        headerList = AdditionalMethodExtensions.Append(headerList, "IpoFktBlockTable");

                        break;
                }

                for (int rr = 0; rr < maxZeilen; rr++)
                {
                    try
                    {
                        RowDictObjAttributes attr = default(RowDictObjAttributes);
                        attr.position = 0;
                        attr.sortTag = null;

                        // Rows past the end of a shorter list, and null gaps, both show '-' with
                        // offset 0, so every row keeps one cell per list.
                        if (rr >= fktBlockLists[i].Count)
                        {
                            zeilenDic.AddRowToken(rr, attr, "-");

                            continue;
                        }

                        var temp = (IPOFunctionBlock)fktBlockLists[i][rr];

                        if (temp == null)
                        {
                            attr.position = 0;
                            attr.sortTag = null;
                            zeilenDic.AddRowToken(rr, attr, "-");

                            continue;
                        }

                        string einzelString = temp.Text;
                        // The block's Index becomes the cell's position.
                        attr.position = temp.Index;
                        attr.sortTag = null;
                        zeilenDic.AddRowToken(rr, attr, einzelString);

                        // Original blocks (FBCOriginal.Org) pair mFbcColor with LightGreen, and
                        // all other blocks pair it with White.
                        if (temp.mFBcOrg == IPOFunctionBlock.FBCOriginal.Org)
                        {
                            colorDic.Add(rr, i + 1, new GridColor(temp.mFbcColor, Color.LightGreen));
                        }
                        else
                        {
                            colorDic.Add(rr, i + 1, new GridColor(temp.mFbcColor, Color.White));
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // The returned row count is taken from the dictionary and includes the label rows
            // added above.
            maxZeilen = zeilenDic.Count;

            return headerList;
        }

        /// <summary>
        /// Builds the cycle table of the section between the two positions. The header line
        /// holding "number" names the columns, split on blanks and quotes as ExportDisplayR2 reads
        /// it; every following line with values becomes one '#'-joined row.
        /// </summary>
        public string[] prepareCycleTable(
            ref RowDictionary zeilenDic, ref int maxZeilen, int startPosition, int endPosition)
        {
            string[] headerList = new string[1] { " " };

            // A section without a header line gives an empty table.
            int z1 = this._sTextEdit.IndexOf("number", startPosition, endPosition - startPosition);
            if (z1 == -1)
            {
                maxZeilen = 0;
                return headerList;
            }

            // The section ends at the next tag, which starts a line, so the header line ends
            // before endPosition.
            int z1ZeileEnd = this._sTextEdit.IndexOf('\n', z1);
            // The substring starts at 'number', so any text before it on that line is not part of
            // the header, and the header list has no blank label entry in front.
            headerList = this._sTextEdit.Substring(z1, z1ZeileEnd - z1).Split(new char[] { ' ', '"' }, StringSplitOptions.RemoveEmptyEntries);

            string[] alleZeilen = this._sTextEdit.Substring(z1ZeileEnd + 1, endPosition - (z1ZeileEnd + 1)).Split('\n');
            int rowCounter = 0;

            foreach (string zeile in alleZeilen)
            {
                string[] values = zeile.Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);

                // Empty lines carry no cycle.
                if (values.Length == 0)
                {
                    continue;
                }

                // Only kept lines advance rowCounter, so keys run from 0 without gaps. Unlike the
                // other prepare methods, the whole '#'-joined line is stored with Add rather than
                // token by token.
                zeilenDic.Add(rowCounter, string.Join("#", values));
                rowCounter++;
            }

            maxZeilen = zeilenDic.Count;

            return headerList;
        }

        /// <summary>
        /// Works like fillAxisTable without offset columns: one string column per header made
        /// unique with '#', '??' columns up to the widest row, and only rows of more than one
        /// token.
        /// </summary>
        public void fillAutoTestFktTable(
            ref DataTable Table, RowDictionary zeilenDic, ref string[] headerList, int maxZeilen)
        {
            int cols = 0;

            foreach (int key in zeilenDic.Keys)
            {
                int newCols = zeilenDic[key].Split(SEP_DoubleCross, StringSplitOptions.RemoveEmptyEntries).Length;

                if (newCols > cols)
                {
                    cols = newCols;
                }
            }

            int tableCols = 0;

            foreach (string headerTitle in headerList)
            {
                string additionalMarker;

                // A repeated header gets '#' appended until the name is free, so 'A', 'A' become
                // 'A' and 'A#'.
                for (additionalMarker = headerTitle; Table.Columns.Contains(additionalMarker); additionalMarker += "#")
                {
                }

                Table.Columns.Add(additionalMarker, typeof(string));
                double percent = Convert.ToDouble(tableCols + 1) / headerList.Count() * 100;
                OnProgressUpdate(this, new EventArgInt(Convert.ToInt32(percent)));
                tableCols++;
            }

            // When a row has more tokens than there are headers, '??n' columns make up the
            // difference.
            for (; tableCols < cols; tableCols++)
            {
                Table.Columns.Add("??" + tableCols, typeof(string));
            }

            for (int i = 0; i < maxZeilen; i++)
            {
                if (zeilenDic.ContainsKey(i))
                {
                    // Empty tokens are dropped here, so rows stay aligned only because
                    // prepareAutoTestFktTable writes ' ' and '-' instead of empty text.
                    string[] row = zeilenDic[i].Split(SEP_DoubleCross, StringSplitOptions.RemoveEmptyEntries);

                    if (row.Length > 1)
                    {
                        Table.Rows.Add(row);
                    }

                    // Progress reports the share of rows passed, e.g. row index 1 of 4 gives 50.
                    double percent = Convert.ToDouble(i + 1) / maxZeilen * 100;
                    OnProgressUpdate(this, new EventArgInt(Convert.ToInt32(percent)));
                }
            }
        }

        /// <summary>
        /// Looks for the next set of blocks, one per list, that share a sentence type
        /// (readSatzTypOfFktSatz). The first list with a readable block at its start index leads.
        /// Its type must be found at or after the start index of every later non-empty list;
        /// otherwise the leader moves on one block. Returns each list's found index, with -1 for
        /// lists before the leader and for empty lists, or every list's count once the leader runs
        /// out.
        /// </summary>
        private int[] sort_FindSameFktBlock(int matchtest, int[] startIndexes, ref ArrayList[] lists)
        {
            int ii1;
            int ii = -1;
            int[] foundIndex = new int[lists.Length];
            int listsToCompareCounter = 1;

            for (ii1 = 0;
                 ii1 < lists.Length;
                 ii1++)
            {
                // A list leads only when its start index is valid and points at a block, not at a
                // null gap.
                if (startIndexes[ii1] != -1
                    && startIndexes[ii1] < lists[ii1].Count
                    && lists[ii1][startIndexes[ii1]] != null)
                {
                    ii = ii1;

                    break;
                }
            }

            // No list has a block left, so returning every list's count marks all lists as
            // finished for sort_Done.
            if (ii == -1)
            {
                return sort_InitEoLenList(ref lists);
            }

            for (;;)
            {
                foundIndex = sort_InitIndexList(lists.Length);
                string satzTyp = "";

                if (startIndexes[ii] != -1
                    && startIndexes[ii] < lists[ii].Count
                    && lists[ii][startIndexes[ii]] != null)
                {
                    // BEISPIEL: AUSLESEN VON EINTRÄGEN IN FB LISTS:
                    // blocks index PositionInZeilenDic
                    // fbc[1070].fb1070 : /S,/A, |POSL -899.9989 FA8888.88 A=VZ5000 + "
                    var einzelFB = (IPOFunctionBlock)lists[ii][startIndexes[ii]];
                    satzTyp = readSatzTypOfFktSatz(einzelFB.Index);
                    foundIndex[ii] = startIndexes[ii];
                    // Counts the later lists still to match. Each empty later list and each match
                    // counts it down, and zero means a full row was found.
                    listsToCompareCounter = lists.Length - ii - 1;
                }
                else
                {
                    return sort_InitEoLenList(ref lists);
                }

                for (int i = ii + 1;
                     i < lists.Length;
                     i++)
                {
                    if (lists[i].Count == 0)
                    {
                        listsToCompareCounter--;
                    }
                    else
                    {
                        // The search starts from the list's own start index, so a match never lies
                        // before its current read position.
                        for (int ii2 = startIndexes[i];
                             ii2 < lists[i].Count;
                             ii2++)
                        {
                            if (startIndexes[i] != -1)
                            {
                                // BEISPIEL: AUSLESEN VON EINTRÄGEN IN FB LISTS:
                                // blocks index PositionInZeilenDic
                                // fbc[1070].fb1070 : /S,/A, |POSL -899.9989 FA8888.88 A=VZ5000 + "
                                var einzelFB = (IPOFunctionBlock)lists[i][ii2];

                                if (readSatzTypOfFktSatz(einzelFB.Index) == satzTyp)
                                {
                                    foundIndex[i] = ii2;
                                    listsToCompareCounter--;

                                    break;
                                }
                            }
                        }
                    }
                }

                // A later list lacks this sentence type, so the leader shifts by one block and the
                // search repeats; the shifted index eventually passes the end and the method
                // returns every count.
                if (listsToCompareCounter != 0)
                {
                    startIndexes = sort_ShiftIndex(startIndexes, ii, ref lists);
                }
                else if (matchtest > 0)
                {
                    int runde = matchtest;
                    int stepsToCompare = int.MaxValue;
                    ArrayList eoLenLists = new ArrayList();
                    ArrayList resultLists = new ArrayList();
                    eoLenLists.Add(foundIndex);
                    // The spread is the largest minus the smallest index, with -1 entries
                    // included: indexes 2, 5, 3, 4, 4 give 3.
                    int iDiff = sort_MaxFoundDifference(foundIndex);
                    stepsToCompare = Math.Min(stepsToCompare, iDiff);
                    resultLists.Add(iDiff);
                    matchtest = runde;
                    var altStartIndexes = startIndexes;

                    do
                    {
                        altStartIndexes = sort_ShiftIndex(altStartIndexes, ii, ref lists);
                        altStartIndexes = sort_FindSameFktBlock(0, altStartIndexes, ref lists);
                        eoLenLists.Add(altStartIndexes);
                        iDiff = sort_MaxFoundDifference(altStartIndexes);
                        stepsToCompare = Math.Min(stepsToCompare, iDiff);
                        resultLists.Add(iDiff);
                    }
                    while (--matchtest > 0);

                    // stepsToCompare is the minimum of all recorded spreads, so exactly this loop
                    // finds at least one candidate with it and returns the first.
                    for (int i = 0;
                         i < resultLists.Count;
                         i++)
                    {
                        if ((int)resultLists[i] == stepsToCompare)
                        {
                            return (int[])eoLenLists[i];
                        }
                    }
                }

                if (listsToCompareCounter == 0)
                {
                    break;
                }
            }

            return foundIndex;
        }

        /// <summary>
        /// Returns true when no list has an index inside its range, i.e. every entry is -1 or at or
        /// past that list's end.
        /// </summary>
        private bool sort_Done(int[] found, ref ArrayList[] lists)
        {
            for (int i = 0;
                 i < found.Length;
                 i++)
            {
                if (found[i] != -1
                    && found[i] < lists[i].Count)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Computes max minus min over all entries. Because max starts at 0, an array of only -1
        /// values yields 0 - (-1) = 1.
        /// </summary>
        private int sort_MaxFoundDifference(int[] matchlist)
        {
            int max = 0;
            int min = int.MaxValue;

            for (int i = 0;
                 i < matchlist.Length;
                 i++)
            {
                max = Math.Max(max, matchlist[i]);
                min = Math.Min(min, matchlist[i]);
            }

            return max - min;
        }

        /// <summary>
        /// Returns a copy of start with only the given column advanced by one; empty lists and -1
        /// entries become -1.
        /// </summary>
        private int[] sort_ShiftIndex(int[] start, int column, ref ArrayList[] lists)
        {
            int[] shiftIndex = new int[start.Length];

            for (int i = 0;
                 i < start.Length;
                 i++)
            {
                if (lists[i].Count != 0
                    && start[i] != -1)
                {
                    if (i == column)
                    {
                        shiftIndex[i] = start[i] + 1;
                    }
                    else
                    {
                        shiftIndex[i] = start[i];
                    }
                }
                else
                {
                    shiftIndex[i] = -1;
                }
            }

            return shiftIndex;
        }

        /// <summary>
        /// Advances every entry that is not -1 by one; -1 entries stay -1.
        /// </summary>
        private int[] sort_ShiftIndexes(int[] start, ref ArrayList[] lists)
        {
            int[] shiftIndex = new int[start.Length];

            for (int i = 0;
                 i < start.Length;
                 i++)
            {
                if (lists.Length > i
                    && start[i] != -1)
                {
                    shiftIndex[i] = start[i] + 1;
                }
                else
                {
                    shiftIndex[i] = -1;
                }
            }

            return shiftIndex;
        }

        /// <summary>
        /// An array of -1 values, meaning no index in any list.
        /// </summary>
        private int[] sort_InitIndexList(int count)
        {
            int[] initIndex = new int[count];

            for (int i = 0;
                 i < count;
                 i++)
            {
                initIndex[i] = -1;
            }

            return initIndex;
        }

        /// <summary>
        /// Each list's count, one past its last block, which marks the list as finished.
        /// </summary>
        private int[] sort_InitEoLenList(ref ArrayList[] lists)
        {
            int[] initIndex = new int[lists.Length];

            for (int i = 0;
                 i < lists.Length;
                 i++)
            {
                initIndex[i] = lists[i].Count;
            }

            return initIndex;
        }

        /// <summary>
        /// One empty ArrayList per slot, so callers can Add without null checks.
        /// </summary>
        private ArrayList[] sort_InitArrayList(int count)
        {
            ArrayList[] initedArrays = new ArrayList[count];

            for (int i = 0;
                 i < count;
                 i++)
            {
                initedArrays[i] = new ArrayList();
            }

            return initedArrays;
        }

        /// <summary>
        /// Turns each list's blocks into sentence-type labels and numbers repeats within a list, so
        /// the n-th block of a type can pair only with the n-th block of that type elsewhere: types
        /// A, A, B, A give 'A', 'A1', 'B', 'A2'. Then builds one int[] row per distinct label,
        /// holding the block index in each list that has it and -1 elsewhere.
        /// </summary>
        private ArrayList sort_BuildStringRowList(ref ArrayList[] diffLists)
        {
            int ii;
            var stringLists = sort_InitArrayList(diffLists.Length);

            for (int i = 0;
                 i < diffLists.Length;
                 i++)
            {
                Dictionary<string, int> nameCounter = new Dictionary<string, int>();

                for (ii = 0;
                     ii < diffLists[i].Count;
                     ii++)
                {
                    // BEISPIEL: AUSLESEN VON EINTRÄGEN IN FB LISTS:
                    // blocks index PositionInZeilenDic
                    // fbc[1070].fb1070 : /S,/A, |POSL -899.9989 FA8888.88 A=VZ5000 + "
                    var einzelFB = (IPOFunctionBlock)diffLists[i][ii];
                    string einzelString = readSatzTypOfFktSatz(einzelFB.Index);

                    if (nameCounter.ContainsKey(einzelString))
                    {
                        nameCounter[einzelString]++;
                        einzelString += nameCounter[einzelString].ToString();
                    }
                    else
                    {
                        nameCounter.Add(einzelString, 0);
                    }

                    stringLists[i].Add(einzelString);
                }
            }

            var mainAL = new Dictionary<string, int>();
            var rowList = new ArrayList();
            bool br = true;

            // Reads the lists in lockstep by position, so rows appear in the order their labels
            // are first met when scanning position by position across the lists; the loop stops
            // once rr is past every list.
            for (int rr = 0;
                 br;
                 rr++)
            {
                br = false;

                for (int i = 0;
                     i < diffLists.Length;
                     i++)
                {
                    if (rr < diffLists[i].Count)
                    {
                        br = true;
                        string tempString = (string)stringLists[i][rr];

                        // A new label opens a row, and a label already seen fills this list's slot
                        // in its existing row.
                        if (!mainAL.ContainsKey(tempString))
                        {
                            var ff2 = sort_InitIndexList(diffLists.Length);
                            ff2[i] = rr;
                            int ind = rowList.Add(ff2);
                            mainAL.Add(tempString, ind);
                        }
                        else
                        {
                            int findIn = mainAL[tempString];
                            var temp = (int[])rowList[findIn];
                            temp[i] = rr;
                            rowList[findIn] = temp;
                        }
                    }
                }
            }

            return rowList;
        }

        /// <summary>
        /// Makes one repair per call and reports whether it changed anything; the caller repeats
        /// until it returns false. In each column it compares a row's index with the previous one.
        /// When an earlier row holds a larger index, that entry moves to a new row placed before
        /// the next later row with a bigger index, or at the end.
        /// </summary>
        private bool sort_SortRowListColumns(ref ArrayList rowList)
        {
            if (rowList.Count == 0)
            {
                return false;
            }

            // All rows come from sort_InitIndexList with one slot per list, so the first row's
            // length bounds the columns.
            for (int i = 0, bound = ((int[])rowList[0]).Length; i < bound; i++)
            {
                int counterMatch = -1;
                int matchInd = -1;
                int rl;

                for (rl = 0;
                     rl < rowList.Count;
                     rl++)
                {
                    counterMatch = ((int[])rowList[rl])[i];

                    if (counterMatch != -1)
                    {
                        matchInd = rl;

                        break;
                    }
                }

                if (matchInd != -1)
                {
                    for (rl++;
                         rl < rowList.Count;
                         rl++)
                    {
                        var temp = (int[])rowList[rl];
                        int tind = temp[i];

                        // Example: the rows hold 3 then 1 in this column. The 3 is cleared from
                        // its row and placed in a new row after the 1, so the column reads 1, 3
                        // down the rows.
                        if (tind != -1
                            && counterMatch > tind)
                        {
                            // found row with mismatching order in column
                            var insertRow = sort_InitIndexList(temp.Length);
                            insertRow[i] = counterMatch;

                            for (int rl2 = rl + 1;
                                 rl2 < rowList.Count;
                                 rl2++)
                            {
                                var temp2 = (int[])rowList[rl2];

                                if (temp2[i] != -1
                                    && temp2[i] > counterMatch)
                                {
                                    rowList.Insert(rl2, insertRow);
                                    var tempdel = (int[])rowList[matchInd];
                                    tempdel[i] = -1;
                                    rowList[matchInd] = tempdel;

                                    return true;
                                }
                            }

                            rowList.Add(insertRow);
                            var tempdel2 = (int[])rowList[matchInd];
                            tempdel2[i] = -1;
                            rowList[matchInd] = tempdel2;

                            return true;
                        }

                        counterMatch = tind;
                        matchInd = rl;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Appends one aligned row to the new lists: the block at the row's index in each list, or
        /// null where the row holds -1.
        /// </summary>
        private void sort_AddFktBlockRowFromDiffList(
            ref ArrayList[] newDiffList, ref int[] stringRow, ref ArrayList[] oldDiffLists)
        {
            for (int j = 0; j < stringRow.Count(); j++)
            {
                if (stringRow[j] == -1)
                {
                    newDiffList[j].Add(null);
                }
                else
                {
                    int ind = stringRow[j];

                    // BEISPIEL: AUSLESEN VON EINTRÄGEN IN FB LISTS:
                    // blocks index PositionInZeilenDic
                    // fbc[1070].fb1070 : /S,/A, |POSL -899.9989 FA8888.88 A=VZ5000 + "
                    var copyFB = (IPOFunctionBlock)oldDiffLists[j][ind];

                    newDiffList[j].Add(copyFB);
                }
            }
        }

        /// <summary>
        /// Aligns the lists of one difference range. It pairs blocks by numbered sentence type and
        /// repairs the row order until each column increases. It then rebuilds every list row by
        /// row with null gaps and replaces diffLists with the result, so all lists come out the
        /// same length.
        /// </summary>
        private void sort_SortAndReplaceDiffList(ref ArrayList[] diffLists)
        {
            var newDiffLists =
                sort_InitArrayList(diffLists.Count());
            var rowList = sort_BuildStringRowList(ref diffLists);

            // Repeats sort_SortRowListColumns until a pass finds nothing left to move.
            do
            {
            }
            while (sort_SortRowListColumns(ref rowList));

            for (int rr = 0; rr < rowList.Count; rr++)
            {
                var rowToAdd = (int[])rowList[rr];
                sort_AddFktBlockRowFromDiffList(ref newDiffLists, ref rowToAdd, ref diffLists);
            }

            diffLists = newDiffLists;
        }

        /// <summary>
        /// Handles the blocks between the current start indexes and the next matched row given by
        /// endIndexes. It cuts them out of each list, aligns them with sort_SortAndReplaceDiffList
        /// and puts them back in the same place, null gaps included. Returns the indexes just after
        /// the matched row, where the next search starts.
        /// </summary>
        private int[] sort_SortInsideDiff(int[] startIndexes, int[] endIndexes, ref ArrayList[] lists)
        {
            int ii;
            // Start plus one in each list is the next read position when nothing lies between the
            // start and the match.
            int[] afterMatchIndexes = sort_ShiftIndexes(startIndexes, ref lists);
            bool diffStartEmpty = true;
            bool zeroDiff = true;

            for (ii = 0;
                 ii < lists.Length;
                 ii++)
            {
                if (startIndexes[ii] != -1)
                {
                    if (startIndexes[ii] < lists[ii].Count)
                    {
                        diffStartEmpty = false;
                    }

                    if (startIndexes[ii] != endIndexes[ii])
                    {
                        zeroDiff = false;
                    }
                }
            }

            // No list has a block left to read, so returning all -1 ends the caller's loop.
            if (diffStartEmpty)
            {
                return sort_InitIndexList(afterMatchIndexes.Count());
            }

            // Every list is already at its match, so no alignment is needed and reading steps past
            // the matched row.
            if (zeroDiff)
            {
                return afterMatchIndexes;
            }

            var diffToSortList = sort_InitArrayList(lists.Length);

            for (ii = 0;
                 ii < lists.Length;
                 ii++)
            {
                // Lists with -1 at either end keep their blocks and take no part.
                if (endIndexes[ii] != -1
                    && startIndexes[ii] != -1)
                {
                    for (int i = startIndexes[ii];
                         i < endIndexes[ii]
                         && i < lists[ii].Count;
                         i++)
                    {
                        diffToSortList[ii].Add(lists[ii][i]);
                    }

                    // Removes the copied range, after which the matched block sits at the start
                    // index.
                    for (int i = 0;
                         i < endIndexes[ii] - startIndexes[ii]
                         && lists[ii].Count > startIndexes[ii];
                         i++)
                    {
                        lists[ii].RemoveAt(startIndexes[ii]);
                    }
                }
            }

            sort_SortAndReplaceDiffList(ref diffToSortList);

            for (ii = 0;
                 ii < lists.Length;
                 ii++)
            {
                for (int i = 0;
                     i < diffToSortList[ii].Count;
                     i++)
                {
                    // Each insert goes at the start index (afterMatchIndexes - 1) and then
                    // advances it, so the aligned blocks keep their order in front of the matched
                    // block. With start 2 and match 4, three aligned entries go to 2, 3 and 4, the
                    // matched block moves to 5 and the result is 6. A list marked -1 gets nothing
                    // back.
                    if (afterMatchIndexes[ii] > lists[ii].Count)
                    {
                        lists[ii].Add(diffToSortList[ii][i]);
                        afterMatchIndexes[ii] += 1;
                    }
                    else if (afterMatchIndexes[ii] - 1 >= 0)
                    {
                        lists[ii].Insert(afterMatchIndexes[ii] - 1, diffToSortList[ii][i]);
                        afterMatchIndexes[ii] += 1;
                    }
                }
            }

            return afterMatchIndexes;
        }

        /// <summary>
        /// Merges per-column dictionaries into zeilenDic. Each pass picks one label and writes it
        /// with one value per column, or an empty value where a column lacks it. It records each
        /// value's text offset in refTable (-1 when missing) and removes the used entries. Every
        /// pass removes at least the picked entry, so the loop ends once all dictionaries are
        /// empty.
        /// </summary>
        private void sortAllDictionarysToOneDictionray(ref RowDictionary zeilenDic, List<RowDictionary> columnDictList)
        {
            int rowCounter = 0;
            int dictIndex = 0;
            bool positionInSequence = false;
            int magicToken = -1;

            var lowestPositionList = new List<int>();

            for (int i = 0;
                 i < columnDictList.Count;
                 i++)
            {
                lowestPositionList.Add(Int32.MaxValue);
            }

            for (;;)
            {
                int actualPosition = Int32.MaxValue;

                for (int i = 0;
                     i < columnDictList.Count;
                     i++)
                {
                    // Finds the lowest remaining key per dictionary; keys are reading order, so
                    // this is each column's next unread row.
                    lowestPositionList[i] = Int32.MaxValue;

                    foreach (int key in columnDictList[i].Keys)
                    {
                        lowestPositionList[i] = Math.Min(key, lowestPositionList[i]);
                    }

                    actualPosition = Math.Min(actualPosition, lowestPositionList[i]);
                }

                // No keys are left in any dictionary.
                if (actualPosition == Int32.MaxValue)
                {
                    break;
                }

                // Inside a tagged CompareBlock run, the next label comes from the first dictionary
                // that still holds an entry with the same tag, even if another column has an
                // earlier row. When none does, the run ends and normal order resumes.
                if (positionInSequence)
                {
                    bool maGeFinden = false;

                    for (int i = 0;
                         i < columnDictList.Count;
                         i++)
                    {
                        if (!maGeFinden)
                        {
                            foreach (int key in columnDictList[i].Keys)
                            {
                                RowDictObjAttributes attr =
                                    (RowDictObjAttributes)columnDictList[i].At(key).obj;

                                if (attr.sortTag != null
                                    && (int)attr.sortTag == magicToken)
                                {
                                    dictIndex = i;
                                    maGeFinden = true;

                                    break;
                                }
                            }
                        }
                    }

                    if (!maGeFinden)
                    {
                        positionInSequence = false;
                        magicToken = -1;
                    }
                }

                if (!positionInSequence)
                {
                    // Outside a run, the label comes from the first dictionary whose lowest key is
                    // the overall lowest; if that entry carries a tag, a run for that tag begins.
                    dictIndex = -1;

                    for (int i = 0;
                         i < columnDictList.Count;
                         i++)
                    {
                        if (lowestPositionList[i] == actualPosition)
                        {
                            dictIndex = i;

                            break;
                        }
                    }

                    RowDictObjAttributes rowEntryName =
                        (RowDictObjAttributes)columnDictList[dictIndex].At(lowestPositionList[dictIndex]).obj;

                    if (rowEntryName.sortTag != null)
                    {
                        positionInSequence = true;
                        magicToken = (int)rowEntryName.sortTag;
                    }
                }

                var refTable = new int[columnDictList.Count];
                // The label is the first SEP_DoubleCross token of the chosen dictionary's
                // lowest-key entry.
                string einzelString = columnDictList[dictIndex][lowestPositionList[dictIndex]].Split(SEP_DoubleCross)[0];
                // refTable becomes the row's attribute object and is filled in the loop below;
                // fillAxisTable reads it back as int[] for the OBJ columns.
                zeilenDic.AddRowToken(rowCounter, refTable, einzelString);

                for (int i = 0;
                     i < columnDictList.Count;
                     i++)
                {
                    bool matchFound = false;

                    // Each column contributes its first entry with the same label, which is then
                    // removed so it cannot match again; duplicate labels within one column
                    // therefore land in later rows.
                    foreach (int key in columnDictList[i].Keys)
                    {
                        if (columnDictList[i][key].Split(SEP_DoubleCross)[0] == einzelString)
                        {
                            zeilenDic.AddRowToken(rowCounter, columnDictList[i][key].Split(SEP_DoubleCross)[1]);

                            RowDictObjAttributes attr =
                                (RowDictObjAttributes)columnDictList[i].At(key).obj;
                            refTable[i] = attr.position;

                            columnDictList[i].Remove(key);

                            matchFound = true;

                            break;
                        }
                    }

                    // A column without this label gets an empty cell and offset -1.
                    if (!matchFound)
                    {
                        zeilenDic.AddRowToken(rowCounter, "");
                        refTable[i] = -1;
                    }
                }

                rowCounter++;
            }
        }
    }
}
