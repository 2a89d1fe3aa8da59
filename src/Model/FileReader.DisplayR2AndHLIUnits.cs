/*
 * Exports the cycle-protocol sections of the loaded text into one file per channel or spindle, and
 * turns the HLI control-unit sections into tree nodes for display. ExportDisplayR2 finds each
 * unit's section through findIndexInTagList, copies its header and value rows to a file, and
 * reports progress through OnProgressUpdate. For HLI data, initHLIUnits must fill _HLIKnownUnits
 * before AnalyseHLI_CUs scans the three HLI sections into _UsedCUList. ShowAllHLICUs and ShowHLICU
 * then read that list and place each instance's head unit (ID 0x1000001 or 0x1100001) above the
 * other units of the same type and instance number. The colors on those nodes follow the commanded
 * flags of each unit and of its head.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Timers;
using Microsoft.Win32;



namespace Diagdata.Model
{
    public partial class FileReader
    {
        /// <summary>
        /// Writes one export file per selected channel or spindle and returns, in loop order, the
        /// names of the files it tried to write. A number of 0 selects all of them and any other
        /// value selects just that one. The list is empty when no text is loaded, when _iKanaele is
        /// 0, or when no matching section is found.
        /// </summary>
        public List<string> ExportDisplayR2( string fileName, bool isChannel, int number)        
        {
            List<string> fileNames = new List<string>();
            string variableType;
            // The prefix is completed with the physical unit number to find that unit's section,
            // e.g. "SpindleCycleProtocol#B#2" for spindle 2.
            if( isChannel)
                variableType = "BAHNCycleProtocol#B#";      // "INTERN##INTERN.be_cycle_protocol[MRES4]#ARRAY"
            else
                variableType = "SpindleCycleProtocol#B#";  // "INTERN##INTERN.be_cycle_protocol[MRES2]#ARRAY"

            // Nothing is exported without loaded text or when _iKanaele is 0, and that check also
            // applies when spindles are exported.
            if (this._sTextEdit != null && this._sTextEdit.Length != 0 && this._iKanaele != 0) 
            {
                int length;
                int start, end;

                // With number 0 the range runs from 1 to the channel count, or to the highest
                // logical spindle number.
                if( number == 0)
                {
                    start = 1;
                    if( isChannel)
                        end = _iKanaele;
                    else
                        end = LogSpindleNumberMaximum();
                }
                else
                {
                    // A number above the maximum makes end smaller than start, so the loop does
                    // not run and nothing is exported; e.g. number 5 with 3 channels gives start 5
                    // and end 3.
                    start = number;
                    if( isChannel)
                        end = Math.Min( number, _iKanaele);
                    else
                        end = Math.Min( number, LogSpindleNumberMaximum());
                }

                // The output name is split once here so that each unit's file can be named
                // stem.N.ext in the same folder.
                string strippedFilename = Path.GetFileNameWithoutExtension( fileName);
                string strippedExtension =  Path.GetExtension( fileName);
                string strippedPathname = Path.GetDirectoryName( fileName);                

                string valueInfo;                                  

                for ( int win = start; win <= end; win++)
                {
                    // Channels go through mChannelIndexTable to get the number used in both the
                    // tag and the file name; spindles use the loop number directly.
                    int findWinPhysical;
                    if( isChannel)
                        findWinPhysical = mChannelIndexTable[win];
                    else
                        findWinPhysical = win;

                    int hilfStopIndex = 0;
                    // Returns the section start, or -1 when the tag is absent. It also sets
                    // hilfStopIndex to the section end, which bounds the value copy below.
                    length = this.findIndexInTagList(variableType + findWinPhysical.ToString(), ref hilfStopIndex);

                    if (length != -1)
                    {
                       try
                        {
                            // first entry in line "number"
                            int z1 = this._sTextEdit.IndexOf("number", length);
                            // The header row is the line that holds the first "number" after the
                            // section start. The rich text box maps between character index and
                            // line, so the row ends at the character just before the next line
                            // begins.
                            int z1Zeile = this._pRitchTextBox.GetLineFromCharIndex(z1);                           
                            // look for last char in line "number"
                            int z1ZeileEnd = this._pRitchTextBox.GetFirstCharIndexFromLine(z1Zeile + 1) - 1;
                            // get header txts
                            string[] fillingArray3 = this._sTextEdit.Substring(z1, z1ZeileEnd - z1).Split(new Char[] { ' ', '"' }, System.StringSplitOptions.RemoveEmptyEntries);
                            int numValues = fillingArray3.GetLength(0);

                            // Appends a separator so the concatenation below gives a valid path;
                            // after the first unit the name already ends with one.
                            if ( strippedPathname[strippedPathname.Length - 1] != '\\')
                            {
                                strippedPathname += '\\';
                            }

                            // Example: fileName "C:\out\cp.txt" with physical number 3 gives
                            // "C:\out\cp.3.txt".
                            string fileName2 = strippedPathname + strippedFilename + '.' + findWinPhysical.ToString() + strippedExtension ;

                            // The name is recorded before the write, so it stays in the returned
                            // list even when the write fails and a message is shown.
                            fileNames.Add(fileName2);

                            // create new export file
                            try
                            {
                                // The file is opened with append set to false, so an existing file
                                // of that name is replaced.
                                using (System.IO.StreamWriter file = new System.IO.StreamWriter(fileName2, false)) // overwrite
                                {
                                    // copy remaining values after header of source-file
                                    valueInfo = this._sTextEdit.Substring(z1ZeileEnd + 1, hilfStopIndex - (z1ZeileEnd + 1));                               

                                    // value lines
                                    string[] dsLine = valueInfo.Split(SEP_Ln);
                                    // Row count of the section body, used only to scale the
                                    // progress value.
                                    int numLineValues = dsLine.GetLength(0);

                                    // number of values in one Entry-Line
                                    int numEntryValues = 0;
                                    // Only the first body row is read, to learn how many values a
                                    // row carries; that count caps the number of header names
                                    // written.
                                    foreach (string dsl in dsLine) 
                                    {
                                        numEntryValues = dsl.Split( SEP_Blank, System.StringSplitOptions.RemoveEmptyEntries).GetLength(0);
                                        break;
                                    }

                                    //count valid headers
                                    int j2=0;
                                    // Header names are written quoted, each with a leading blank.
                                    // If the first body row has no values, numEntryValues stays 0,
                                    // j2 never equals it after being incremented, and every header
                                    // name is written.
                                    foreach( string s in fillingArray3) 
                                    {
                                        file.Write(" \"" + s + "\"");
                                        j2 ++;
                                        if( j2 == numEntryValues)
                                            break;
                                    }
                                    file.Write(file.NewLine);

                                    // values line
                                    valueInfo = "";                                
                                    // 1-based count of rows already processed, used for the
                                    // progress value.
                                    int j = 1;
                                    foreach (string dsl in dsLine)
                                    {
                                        string[] dsValues = dsl.Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);

                                        foreach (string numValue in dsValues)
                                        {
                                            // A token holding "0x" is read as hexadecimal from
                                            // just after that prefix and written in decimal, e.g.
                                            // "0xFFFFFFFF" becomes "4294967295"; other tokens are
                                            // copied unchanged. A hex part that does not parse, or
                                            // that exceeds UInt32, throws and lands in the outer
                                            // catch.
                                            int pos = numValue.IndexOf("0x");
                                            if (pos == -1)
                                                valueInfo += numValue + "  ";  // one blank less then in source files
                                            else
                                                valueInfo += System.UInt32.Parse(numValue.Substring( pos+2), NumberStyles.HexNumber).ToString() + "  "; // overflow values with "0x" prefix
                                        }                                  

                                        // Each unit gets a share of 100/end percent, using integer
                                        // division. Example: start 1, end 4, win 2, numLineValues
                                        // 10 and j 5 give m = 5/10*100/4 = 12.5. Convert.ToInt32
                                        // rounds that to the even value 12, and adding
                                        // (2-1)*(100/4) = 25 reports 37.
                                        double m = System.Convert.ToDouble( j) / numLineValues * 100.0 / end;
                                        // update progress bar
                                        this.OnProgressUpdate( this, new EventArgInt( ( (win - start)*(100 / end)) + System.Convert.ToInt32( m)));

                                        j++;

                                        // Each row ends with the writer's newline. The whole body
                                        // is built in memory and written once after the loop.
                                        valueInfo+= file.NewLine;         
                                    }

                                    file.Write(valueInfo);
                                    file.Write(file.NewLine); // insert empty line at end of export file
                                }
                            }

                            catch (DirectoryNotFoundException)
                            {
                                // The DirectoryNotFoundException handler must stay before the
                                // IOException one because it derives from it; in either case the
                                // loop goes on with the next unit.
                                this._Err.MessageBox(GetTranslatedString("MSG8"), GetTranslatedString("MSGHeader6"), System.Windows.Forms.MessageBoxButtons.OK);
                            }
                            catch (IOException)
                            {
                                this._Err.MessageBox(GetTranslatedString("MSG9"), GetTranslatedString("MSGHeader6"), System.Windows.Forms.MessageBoxButtons.OK);
                            }
                        }
                        catch
                        {
                            // Any other failure for this unit ends up here with a message, and the
                            // loop continues with the next unit. Examples are a missing "number"
                            // row, a bad hex value or an out-of-range substring.
                            this._Err.MessageBox(GetTranslatedString("Abschnitt CYCLE PROTOKOLL unvollstaendig"));
                        }
                    }
                }
            }  
            return fileNames;
        }

        /// <summary>
        /// Returns the highest logical spindle number among the first _iSpindeln entries of
        /// _iLogSpdlNrArray, e.g. entries 1, 4 and 2 give 4. The result is 0 when _iSpindeln is 0,
        /// and then the spindle export runs no loop.
        /// </summary>
        private int LogSpindleNumberMaximum()
        {
            int num = 0;
            for (int i = 0; i < _iSpindeln; i++)
            {               
                num = Math.Max(num, _iLogSpdlNrArray[i]);
            }

            return num;
        }

        /// <summary>
        /// Fills _HLIKnownUnits, the table that scanCUs matches unit IDs against, so it must run
        /// before AnalyseHLI_CUs.
        /// </summary>
        private void initHLIUnits()
        {
            // Each entry gives an ID, a unit type, a name (the first entry also passes a further
            // text), a stop setting, an interface list and optionally a list of BFStateFlag
            // values. The length of the interface list sets how many values scanCUs reads for the
            // unit in each row: one for PRST units, two for ENB/COM units and five for
            // ext_latch_control. ID 0x1100001 appears under both AxisIpoCU and AxisLPosCU, so
            // every lookup compares the type together with the ID.
            _HLIKnownUnits = new HLI_Ctrl_Unit[] {
            // HLI CUs at channel:
            new HLI_Ctrl_Unit( 0x1000001, HLI_CU_Type.ChannelCU, "PLC", "Hoovertext", HLI_STOP_IF.DONT_CARE, new ArrayList {HLI_INTERFACE.PRST}),
            new HLI_Ctrl_Unit( 0x1000002, HLI_CU_Type.ChannelCU, "Watchdog", HLI_STOP_IF.DONT_CARE, new ArrayList{HLI_INTERFACE.ENB}),
            new HLI_Ctrl_Unit( 0x1000003, HLI_CU_Type.ChannelCU, "Feedhold", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}, new ArrayList{BFStateFlag.IPO_STATE_E_FEEDHOLD}),
            new HLI_Ctrl_Unit( 0x1000004, HLI_CU_Type.ChannelCU, "Emerg.", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000005, HLI_CU_Type.ChannelCU, "Singlebl.", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000006, HLI_CU_Type.ChannelCU, "M01", HLI_STOP_IF.DONT_CARE, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000007, HLI_CU_Type.ChannelCU, "Continue", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000008, HLI_CU_Type.ChannelCU, "Machining", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000009, HLI_CU_Type.ChannelCU, "Backward", HLI_STOP_IF.DONT_CARE, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x100000A, HLI_CU_Type.ChannelCU, "Simulate", HLI_STOP_IF.DONT_CARE, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x100000B, HLI_CU_Type.ChannelCU, "Red.Speed", HLI_STOP_IF.DONT_CARE, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x100000C, HLI_CU_Type.ChannelCU, "Suspend", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}, new ArrayList{BFStateFlag.WAIT_SUSPEND_AXIS_OUTPUT}),
            new HLI_Ctrl_Unit( 0x100000D, HLI_CU_Type.ChannelCU, "Override", HLI_STOP_IF.STOP_IF_0, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x100000E, HLI_CU_Type.ChannelCU, "Ext_cmd_speed", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x100000F, HLI_CU_Type.ChannelCU, "Ext_cmd_speed valid", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000010, HLI_CU_Type.ChannelCU, "time_override", HLI_STOP_IF.STOP_IF_0, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000011, HLI_CU_Type.ChannelCU, "time_override valid", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000012, HLI_CU_Type.ChannelCU, "R.spd.z", HLI_STOP_IF.DONT_CARE, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000013, HLI_CU_Type.ChannelCU, "R.spd.z2", HLI_STOP_IF.DONT_CARE, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000014, HLI_CU_Type.ChannelCU, "Inp.dis.", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000015, HLI_CU_Type.ChannelCU, "Bw.stor.off", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1000016, HLI_CU_Type.ChannelCU, "OTC Radius", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),


            // HLI CUs at axis to interpolator:
            new HLI_Ctrl_Unit( 0x1100001, HLI_CU_Type.AxisIpoCU, "Plc", HLI_STOP_IF.DONT_CARE, new ArrayList {HLI_INTERFACE.PRST}),
            new HLI_Ctrl_Unit( 0x1100002, HLI_CU_Type.AxisIpoCU, "Feedhold", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}, new ArrayList{BFStateFlag.IPO_STATE_E_FEEDHOLD}),
            new HLI_Ctrl_Unit( 0x1100003, HLI_CU_Type.AxisIpoCU, "No_efg.", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100004, HLI_CU_Type.AxisIpoCU, "Spd_reset", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100005, HLI_CU_Type.AxisIpoCU, "BwSpd.error", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100006, HLI_CU_Type.AxisIpoCU, "Machining", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100007, HLI_CU_Type.AxisIpoCU, "Ovr.valid", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100008, HLI_CU_Type.AxisIpoCU, "Override", HLI_STOP_IF.STOP_IF_0, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),

            // HLI CU for axis to PLC
            new HLI_Ctrl_Unit( 0x1100001, HLI_CU_Type.AxisLPosCU, "Plc", HLI_STOP_IF.DONT_CARE, new ArrayList {HLI_INTERFACE.PRST}),

            // HLI CUs at axis to Loop and Encoder Position Control:
            new HLI_Ctrl_Unit( 0x1100009, HLI_CU_Type.AxisLPosCU, "mode0", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110000A, HLI_CU_Type.AxisLPosCU, "mode1", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110000B, HLI_CU_Type.AxisLPosCU, "mode2", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110000C, HLI_CU_Type.AxisLPosCU, "mode3", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110000D, HLI_CU_Type.AxisLPosCU, "mode4", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110000E, HLI_CU_Type.AxisLPosCU, "mode5", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110000F, HLI_CU_Type.AxisLPosCU, "mode6", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),

            new HLI_Ctrl_Unit( 0x1100010, HLI_CU_Type.AxisLPosCU, "foll_up", HLI_STOP_IF.DONT_CARE, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100011, HLI_CU_Type.AxisLPosCU, "torq_per", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100012, HLI_CU_Type.AxisLPosCU, "release", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100013, HLI_CU_Type.AxisLPosCU, "drive_on", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100014, HLI_CU_Type.AxisLPosCU, "ref_cam", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100015, HLI_CU_Type.AxisLPosCU, "set_refp", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100016, HLI_CU_Type.AxisLPosCU, "meas_sig", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100017, HLI_CU_Type.AxisLPosCU, "disable", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100018, HLI_CU_Type.AxisLPosCU, "uns32_1", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x1100019, HLI_CU_Type.AxisLPosCU, "uns32_2", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110001A, HLI_CU_Type.AxisLPosCU, "uns32_3", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110001B, HLI_CU_Type.AxisLPosCU, "uns32_4", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110001c, HLI_CU_Type.AxisLPosCU, "gantry", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110001D, HLI_CU_Type.AxisLPosCU, "refpos_position", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110001E, HLI_CU_Type.AxisLPosCU, "probe_position_val", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.ENB, HLI_INTERFACE.COM}),
            new HLI_Ctrl_Unit( 0x110001F, HLI_CU_Type.AxisLPosCU, "ext_latch_control", HLI_STOP_IF.STOP_IF_1, new ArrayList{HLI_INTERFACE.PLS, HLI_INTERFACE.DONE, HLI_INTERFACE.ORD, HLI_INTERFACE.CH, HLI_INTERFACE.EDGE}),
            };
        }

        /// <summary>
        /// Searches _UsedCUList in order and returns the first unit whose pattern ID, type and
        /// instance number all match, or null when none does. It is used to find the head unit of
        /// an instance.
        /// </summary>
        private Used_HLI_Ctrl_Unit GetCUForID(int ID, HLI_CU_Type type, int extNumber)
        {
            foreach (Used_HLI_Ctrl_Unit cu in _UsedCUList)
            {
                if (cu.CUnitPattern.hliID == ID && cu.CUnitPattern.hliCUType == type && cu.UnitForNumber == extNumber)
                {
                    return cu;
                }
            }
            return null;
        }
        /// <summary>
        /// Adds one node for each non-head unit of the given type and instance that has values,
        /// each with a child node showing its setting. prstUnit is the head unit of the same
        /// instance; it is never null here, because ShowHLICU returns before calling when none is
        /// found.
        /// </summary>
        private void ShowHLICUList(System.Windows.Forms.TreeNodeCollection nodecollTV_2, HLI_CU_Type CUtype, Used_HLI_Ctrl_Unit prstUnit, IndexTreeNode PrstTreeNode, int extNumber)
        {
            IndexTreeNode.NodeEntry entryType;
            int idOfPrst;
            // Uses the same type mapping as ShowHLICU, and any other type adds nothing.
            switch (CUtype)
            {
                case HLI_CU_Type.ChannelCU:
                    entryType = IndexTreeNode.NodeEntry.CUChannelTable;
                    idOfPrst = 0x1000001;
                    break;
                case HLI_CU_Type.AxisIpoCU:
                    entryType = IndexTreeNode.NodeEntry.CUAxisToIpoTable;
                    idOfPrst = 0x1100001; 
                    break;
                case HLI_CU_Type.AxisLPosCU:
                    entryType = IndexTreeNode.NodeEntry.CUAxisToLRTable;
                    idOfPrst = 0x1100001;
                    break;
                default:
                    return;
            }

            foreach (Used_HLI_Ctrl_Unit cu in _UsedCUList)
            {
                // Skips the head unit itself and any unit whose hasValue is false.
                if(cu.CUnitPattern.hliCUType == CUtype && cu.CUnitPattern.hliID != idOfPrst && cu.UnitForNumber == extNumber && cu.hasValue)
                {
                    // Both the unit node and its child carry the unit's start and end positions in
                    // the text.
                    IndexTreeNode treeNode = new IndexTreeNode(cu.CUName, true)
                    {
                        Position = cu.PosIndex,
                        EndPosition = cu.PosEndIndex,
                        ToolTipText = cu.TooltipText,
                        EntryType = entryType
                    };
                    // The unit node is added to the given collection, and the collection returned
                    // by that call receives the setting child.
                    System.Windows.Forms.TreeNodeCollection nodecoll2 = nodecollTV_2.addTreeNode(treeNode);

                    IndexTreeNode childTreeNode = new IndexTreeNode(cu.CUSettingAsText, true)
                    {
                        Position = cu.PosIndex,
                        EndPosition = cu.PosEndIndex,
                        EntryType = entryType
                    };
                    nodecoll2.Add(childTreeNode);

                    // The first matching case wins, so the order of these tests matters. Red with
                    // dependencies: prstCommanded is true on the head and the unit has both enable
                    // and wait commanded. Light salmon: only wait is commanded. Head and unit red:
                    // enable is commanded but the head's prstCommanded is false.
                    if (prstUnit.prstCommanded() && cu.enableCommanded() && cu.waitCommanded())
                    {   
                        // The dependency ID is the instance number, and the dependency type is set
                        // to channel for every unit type.
                        treeNode.AddDependencyListFor(cu.CUnitPattern.bfHasDependencyFor);
                        treeNode.DependencyId = extNumber;
                        treeNode.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
                        treeNode.ForeColor = System.Drawing.Color.Red;
                        childTreeNode.ForeColor = System.Drawing.Color.Red;
                        treeNode.ExpandAll();
                    }
                    else if (!cu.enableCommanded() && cu.waitCommanded() ) 
                    { 
                        // unit still running
                        treeNode.ForeColor = System.Drawing.Color.LightSalmon;
                        childTreeNode.ForeColor = System.Drawing.Color.LightSalmon;
                    }
                    else if (!prstUnit.prstCommanded() && cu.enableCommanded() )  
                    { 
                        // unit refreshed, but prst missed                           
                        PrstTreeNode.ForeColor = System.Drawing.Color.Red;
                        // Only the unit node is recolored in this case, so its child keeps its
                        // color.
                        treeNode.ForeColor = System.Drawing.Color.Red;
                    }                                  
                }                
            }
        }

        /// <summary>
        /// Builds the node for one instance's head unit, labelled with an optional instance number,
        /// the unit name and its setting, and then hangs that instance's other units beneath it.
        /// Nothing is added when no head unit of that type and instance was scanned.
        /// </summary>
        private void ShowHLICU(System.Windows.Forms.TreeNodeCollection nodecollTV_1, HLI_CU_Type CUtype, int extNumber, bool prstPrefix)
        {
            int id;
            IndexTreeNode.NodeEntry entryType;

            String sExtNumber = "";

            switch (CUtype)
            {
                case HLI_CU_Type.ChannelCU:
                    entryType = IndexTreeNode.NodeEntry.CUChannelTable;
                    id = 0x1000001;
                    break;
                case HLI_CU_Type.AxisIpoCU:
                    entryType = IndexTreeNode.NodeEntry.CUAxisToIpoTable;
                    id = 0x1100001;
                    break;
                case HLI_CU_Type.AxisLPosCU:
                    entryType = IndexTreeNode.NodeEntry.CUAxisToLRTable;
                    id = 0x1100001;
                    break;
                default:
                    return;
            }

            // The head unit is the one with ID 0x1000001 for channels, or 0x1100001 for both axis
            // types, for this instance number.
            Used_HLI_Ctrl_Unit prstUnit = GetCUForID(id, CUtype, extNumber);
            if (prstUnit == null)
            {
                return;
            }            

            // Example: extNumber 2 with prstPrefix true gives "2 " followed by the name and
            // setting text.
            if(prstPrefix)
            {
                sExtNumber = extNumber.ToString() + " ";
            }

            sExtNumber = sExtNumber + prstUnit.CUName + " " + prstUnit.CUSettingAsText;

            IndexTreeNode prstTreeNode = new IndexTreeNode(sExtNumber, true)
            {
                Position = prstUnit.PosIndex,
                EndPosition = prstUnit.PosEndIndex,
            };

            // The head node's own entry type is left unset. Instead its parent, reached after the
            // node is added, gets the table entry type, so that parent must be an IndexTreeNode
            // for the cast to succeed.
            System.Windows.Forms.TreeNodeCollection nodecoll1 = nodecollTV_1.addTreeNode(prstTreeNode);

            IndexTreeNode parentTreeNode = (IndexTreeNode)prstTreeNode.Parent;
            parentTreeNode.EntryType = entryType;
            ShowHLICUList(nodecoll1, CUtype, prstUnit, prstTreeNode, extNumber);
        }
        /// <summary>
        /// Shows instances from extNumberMin up to but not including extNumberMax; e.g. 1 and 4
        /// show 1, 2 and 3. For channels each index is translated through mChannelIndexTable, so
        /// the mapped number is the one matched and shown.
        /// </summary>
        private void ShowAllHLICUs(System.Windows.Forms.TreeNodeCollection nodecollTV_1, HLI_CU_Type CUtype, int extNumberMin,int extNumberMax)
        {
            for (int i = extNumberMin; i < extNumberMax; i++)
            {
                if (CUtype == HLI_CU_Type.ChannelCU)
                {
                    int masterChannel = mChannelIndexTable[i];
                    ShowHLICU(nodecollTV_1, CUtype, masterChannel, true);
                }
                else
                {
                    ShowHLICU(nodecollTV_1, CUtype, i, true);
                }
            }
        }
        /// <summary>
        /// Fills _UsedCUList from the three HLI sections in turn: channel, axis to interpolator,
        /// then axis to position. _HLIKnownUnits must already be set. Nothing here clears the list,
        /// so units from a later call are appended to those already there.
        /// </summary>
        private void AnalyseHLI_CUs()
        {
            scanCUs("HLIChCUs");
            scanCUs("HLI2IpoCUs");
            scanCUs("HLI2PosCUs");
        }
        /// <summary>
        /// Parses every occurrence of tagString#B# in _sTextEdit; a tag string not in the switch
        /// returns at once.
        /// </summary>
        private void scanCUs(string tagString)
        {
            // hiliStopIndex starts at -1 and is passed by ref, carrying the search position from
            // one findNextIndexInTagList call to the next. dummy becomes the section start and
            // lenP its end.
            int hiliStopIndex = -1;
            int dummy;
            int lenP = 0;
            string HLIChCUs = tagString + "#B#";
            TagInfo ti = new TagInfo();
            HLI_CU_Type CUtype;
            switch (tagString)
            {
                case "HLIChCUs":
                    CUtype = HLI_CU_Type.ChannelCU;
                    break;
                case "HLI2IpoCUs":
                    CUtype = HLI_CU_Type.AxisIpoCU;
                    break;
                case "HLI2PosCUs":
                    CUtype = HLI_CU_Type.AxisLPosCU;
                    break;
                default:
                    return;
            }

            // Ends only when no further section is found. A failure inside one section drops that
            // section's remaining lines, and scanning continues with the next section.
            while (true)
            {
                try
                {
                    ArrayList cuList = new ArrayList();
                    dummy = findNextIndexInTagList(HLIChCUs, ref hiliStopIndex, ref ti, ref lenP);
                    if (dummy == -1 || lenP == -1)
                    {
                        break;
                    }
                    // Splits the section into lines with empty lines dropped; the loop below never
                    // processes the last line.
                    string[] HLIChCUs_Line = _sTextEdit.Substring(dummy, lenP - dummy).Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);
                    // From here on, dummy tracks the character position of the current line and is
                    // stored in each unit as the start of its text span.
                    dummy += HLIChCUs.Length + 5;    // jump over "tagString#B#" 
                    bool collectValues = false;
                    int valuesSinceLastLineFirstValue = 0;
                    // The counter increases for every line, including lines without tokens.
                    for (int i = 0; i < HLIChCUs_Line.Length - 1; i++, valuesSinceLastLineFirstValue++)
                    {                        
                        string[] firstValues = HLIChCUs_Line[i].Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
                        // Lines without tokens are skipped entirely and do not advance dummy.
                        if (System.Linq.Enumerable.Count(firstValues) != 0)    // exclude empty MainHeader line
                        {
                            // A block header is the first line starting with "-" that has at least
                            // one more token; its remaining tokens are the unit IDs in column
                            // order. collectValues is never reset within a section, so only the
                            // first header fills cuList.
                            if ( !collectValues && System.Linq.Enumerable.Count(firstValues) > 1 && firstValues[0] == "-")
                            {
                                /* new unit matrix block */

                                collectValues = true;
                                valuesSinceLastLineFirstValue = 0;


                                // find all units in first value line (in actual unit order)
                                for (int j = 1; j < firstValues.Length; j++)
                                {
                                    try
                                    {
                                        // An ID not in the known table ends the unit list, since
                                        // its column count is unknown. Tokens that are not hex are
                                        // skipped by the catch.
                                        int loopID = Convert.ToInt32(firstValues[j], 16);
                                        bool knownUnit = false;
                                        for (int m = 0; m < System.Linq.Enumerable.Count(_HLIKnownUnits); m++)
                                        {
                                            if (_HLIKnownUnits[m].hliID == loopID && _HLIKnownUnits[m].hliCUType == CUtype)
                                            {
                                                // A match requires both the ID and this section's
                                                // unit type, which keeps the shared ID 0x1100001
                                                // apart.
                                                cuList.Add(_HLIKnownUnits[m]);
                                                knownUnit = true;
                                                break;
                                            }
                                        }
                                        if (!knownUnit)
                                        {
                                            break;
                                        }
                                    }
                                    catch
                                    {
                                        ;// continue scan, if one hli unit is not known by diagdata
                                    }
                                }
                            }
                            else if (collectValues && valuesSinceLastLineFirstValue > 2)
                            {
                                /* values for one instance line of current unit matrix */

                                // line start value
                                int extNumber = 0;      // not all units have a leading extension number
                                try
                                {
                                    // The first token is the instance number, parsed as decimal.
                                    extNumber = Int32.Parse(firstValues[0]);
                                }
                                catch
                                {
                                    // A row without a decimal first token is skipped.
                                    continue;   // no start values in etFmOptUnitInst mode (in ET has no instance parameter only unit list is shown)
                                }

                                //  remaining values in line
                                int iOffset = 1;
                                // Values are consumed left to right in cuList order, and each unit
                                // takes as many as its interface list holds. Example: cuList PLC
                                // (one interface) then Feedhold (two), with row "3 1 0 1", gives
                                // instance 3, PLC value 1, and Feedhold values 0 and 1.
                                for (int cuL = 0; cuL < cuList.Count; cuL++)
                                {
                                    // Every unit built from this row records the same start
                                    // position and row length, so the nodes made from them all
                                    // point to this line.
                                    HLI_Ctrl_Unit cu = cuList[cuL] as HLI_Ctrl_Unit;

                                    // create and fill entry for all values of a unit
                                    Used_HLI_Ctrl_Unit uCu = new Used_HLI_Ctrl_Unit(cu, extNumber, dummy, HLIChCUs_Line[i].Length);

                                    for (int cuV = 0; cuV < cu.hliInterfaceList.Count; cuV++)
                                    {
                                        try
                                        {
                                            // iOffset advances before the parse. A bad or missing
                                            // value is simply left out, and the following value
                                            // still lines up with its own column.
                                            int hliVal = Int32.Parse(firstValues[iOffset++]);
                                            uCu.AddVal(hliVal);
                                        }
                                        catch
                                        {
                                            ; // ignore all values of this unit and look for next to be sure, that we do not stumble later
                                        }
                                    }
                                    // The unit is stored even when none of its values parsed.
                                    _UsedCUList.Add(uCu);
                                }
                            }

                            // update index pos at end of line
                            dummy += HLIChCUs_Line[i].Length + 1;
                        }
                    }
                }
                catch
                {
                    // scan for other unit instances, if one fails
                }
            }
        }
    }
}
