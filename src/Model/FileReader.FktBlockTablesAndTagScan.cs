/*
 * Turns function-block trace entries into grid rows and builds a table of tags found in the text.
 * The path and spindle prepare methods pick a channel from the selected tree node. For each
 * matching block they write the common leading cells through writeDefaultInDataFktBlockTable, then
 * one cell per parameter name, read from that block's slice of _sTextEdit. They return the header
 * list for the columns, and fillFktBlockTable turns those rows into a DataTable. scanAllTags
 * rebuilds _TagList and clears _SearchedTags; the lookup methods read _TagList and record each
 * pattern in _SearchedTags, so they need a prior scan, and inspectTagList's report reflects the
 * lookups made since then.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Diagdata.Model
{
	public partial class FileReader
	{
		/// <summary>
		/// Writes the six leading cells every row shares (running index, time, text, block count,
		/// block number, Satz_quelle bit list) and colours cells in columns 2 to 4. Time-stamp
		/// shading flips whenever the time changes, so runs of equal times share a shade. For
		/// example, times 10, 10, 20 with lastTimeStamp 0 give shaded, shaded, unshaded.
		/// Block-count shading works the same way through the ref state the caller carries from row
		/// to row.
		/// </summary>
		private void writeDefaultInDataFktBlockTable(ref RowDictionary zeilenDic, ref GridColorDictionary colorDic, int gridRow, ref IPOFunctionBlock fktBlock, int fktBlockIndex, ref int lastBlockCount, ref bool lastBlockCountColored, ref long lastTimeStamp, ref bool lastTimeStampColored)
		{
			// Only this first token is added through the overload that also takes the block
			// object.
			zeilenDic.AddRowToken(gridRow, fktBlock, fktBlockIndex.ToString());
			zeilenDic.AddRowToken(gridRow, fktBlock.Time.ToString());
			zeilenDic.AddRowToken(gridRow, fktBlock.Text);
			zeilenDic.AddRowToken(gridRow, fktBlock.mBlockCount.ToString());
			zeilenDic.AddRowToken(gridRow, fktBlock.mBlockNumber.ToString());
			// Length EndIndex - Index - 1 leaves out the character just before EndIndex.
			string dataField = _sTextEdit.Substring(fktBlock.Index, fktBlock.EndIndex - fktBlock.Index - 1);
			string text = readBitList("Satz_quelle", ref dataField);
			zeilenDic.AddRowToken(gridRow, text);
			if (fktBlock.mFBcOrg == IPOFunctionBlock.FBCOriginal.Org)
			{
				colorDic.Add(gridRow, 3, new GridColor(fktBlock.mFbcColor, Color.LightGreen));
			}
			else
			{
				colorDic.Add(gridRow, 3, new GridColor(fktBlock.mFbcColor, Color.White));
			}
			if (lastTimeStamp != fktBlock.Time)
			{
				lastTimeStamp = fktBlock.Time;
				lastTimeStampColored = !lastTimeStampColored;
			}
			if (lastTimeStampColored)
			{
				colorDic.Add(gridRow, 2, new GridColor(Color.Black, Color.LightBlue));
			}
			// For the init block a black-on-light-green entry for column 3 is added after the
			// entry chosen above.
			if (fktBlock.Text == "[NC_KANAL_INIT]")
			{
				colorDic.Add(gridRow, 3, new GridColor(Color.Black, Color.LightGreen));
			}
			if (lastBlockCount != fktBlock.mBlockCount)
			{
				lastBlockCount = fktBlock.mBlockCount;
				lastBlockCountColored = !lastBlockCountColored;
			}
			if (lastBlockCountColored)
			{
				colorDic.Add(gridRow, 4, new GridColor(Color.Black, Color.LightBlue));
			}
		}

		/// <summary>
		/// Reduces a block's leftover lines to parameter names and adds them to unknownSet. Lines
		/// starting with a blocked name are dropped, and so are indented lines. Otherwise the last
		/// space-separated word is cut off. For example, "Foo bar 12 " becomes "Foo bar", while a
		/// line with no inner space is kept whole. The caller's array is changed in place.
		/// </summary>
		private void ExtractUnknownParameterInFktBlockTable(ref Set unknownSet, string[] unknownLines, string[] blockedParameter)
		{
			for (int i = 0; i < blockedParameter.Count(); i++)
			{
				for (int j = 0; j < unknownLines.Count(); j++)
				{
					// Position 0 means a case-insensitive prefix match, so "Satznummer" also
					// blanks "Satznummer xyz".
					if (unknownLines[j].IndexOf(blockedParameter[i], StringComparison.OrdinalIgnoreCase) == 0)
					{
						unknownLines[j] = "";
					}
				}
			}
			for (int i = 0; i < unknownLines.Count(); i++)
			{
				unknownLines[i] = unknownLines[i].TrimEnd(' ');
				if (unknownLines[i].Length != 0)
				{
					if (unknownLines[i][0] == ' ')
					{
						unknownLines[i] = "";
					}
					else
					{
						// After TrimEnd the last space separates the name from its value.
						int num = unknownLines[i].LastIndexOf(" ");
						if (num != -1)
						{
							unknownLines[i] = unknownLines[i].Substring(0, num);
							unknownLines[i] = unknownLines[i].TrimEnd(' ');
						}
					}
				}
				if (unknownLines[i].Length != 0)
				{
					unknownSet.Add(unknownLines[i]);
				}
			}
		}

		/// <summary>
		/// Builds rows for path blocks of the channel whose tree node is selectedNode. Blocks only
		/// qualify if they share both that channel and the same parent tree path. It returns the
		/// column headers: the fixed names, plus the P1_/P2_ names when any NC_MOVE_N_PATH block
		/// was seen.
		/// </summary>
		public string[] prepareBahnFktBlockTable(ref RowDictionary zeilenDic, ref GridColorDictionary colorDic, ref int maxZeilen, ref int channel, IndexTreeNode selectedNode, bool allBlocks)
		{
			int num = 0;
			int num2 = 0;
			int lastBlockCount = 0;
			bool lastBlockCountColored = false;
			long lastTimeStamp = 0L;
			bool lastTimeStampColored = false;
			string bahnFktBlock = "";
			string text = "";
			string text2 = "";
			bool flag = false;
			string text3 = "";
			// If no entry's node is selectedNode, channel keeps the caller's value and text3 stays
			// "", so only blocks whose parent path is "" can match below.
			for (int i = 0; i < _IPOBahnFktBlockTrace.Count(); i++)
			{
				IPOChannelFunctionBlock iPOChannelFunctionBlock = _IPOBahnFktBlockTrace[i];
				if (iPOChannelFunctionBlock.mTreeNode == selectedNode)
				{
					channel = iPOChannelFunctionBlock.Channel;
					text3 = iPOChannelFunctionBlock.mTreeNode.Parent.FullPath;
					break;
				}
			}
			// The first six names describe the cells written by writeDefaultInDataFktBlockTable,
			// which is why value reading starts at index 6.
			string[] array = new string[48]
			{
				"i",
				"TimeStamp",
				"Type",
				"BlockCount",
				"BlockNumber",
				"Satz_quelle",
				"Achsanzahl",
				"Time Stamp IPO in",
				"Time Stamp IPO end",
				"Bew-Satz-Zaehler",
				"Prog. Achsen",
				"Rundungskorr.",
				"GM-Bitleiste",
				"GM-Bitleiste 2",
				"GM-Bitleiste 3",
				"GM-Bitleiste 4",
				"Vorschub Folgesatz",
				"Vorschub Satzende",
				"Vorschub Satzanf.",
				"Vorschub Vorsatz",
				"Vorschub",
				"Vorschubfaktor",
				"E-Vorschub",
				"real tool radius, start",
				"real tool radius, end",
				"prog.tool radius, start",
				"prog.tool radius, end",
				"Max. Bahnvorschub",
				"Red. Bahnvorschub",
				"Red. Vb. in Zone 2",
				"Red. Vb. in Zone",
				"Reale Bahnlaenge",
				"Abs. Bahnlaenge",
				"Bewegte Achsen",
				"Bewegte Achse",
				"Bew. Maschinenachse",
				"Knickwinkel",
				"Max.Raumbeschleunig.",
				"Beschleunigung Rampe1",
				"Beschleunigung Rampe2",
				"Umschaltgeschw.",
				"Stromgrenzbeschl. 1",
				"Stromgrenzbeschl. 2",
				"Grenzumschaltgeschw.",
				"Feedholdbeschl.",
				"v-Achse begr. VBahn:",
				"Covered dist. start",
				"Covered dist. end"
			};
			List<string> list = new List<string>();
			string[] array2 = new string[3] { "Fahrweg", "Linearfaktor", "ORI-Vector" };
			// Adds 3 × 31 names with the index padded to width 2, e.g. "Fahrweg[ 5]" and
			// "Fahrweg[12]"; the indp_move loop adds another 93, so array5 ends with 48 + 93 + 93
			// + 68 = 302 names.
			for (int j = 0; j < array2.Count(); j++)
			{
				for (int k = 0; k < 31; k++)
				{
					list.Add($"{array2[j]}[{k,2}]");
				}
			}
			string[] array3 = new string[3] { "slope_type", "feedrate", "dist" };
			for (int j = 0; j < array3.Count(); j++)
			{
				for (int k = 0; k < 31; k++)
				{
					list.Add($"indp_move[{k,2}].{array3[j]}");
				}
			}
			string[] array4 = new string[68]
			{
				"VS[0]",
				"VS[1]",
				"VS[2]",
				"VE[0]",
				"VE[1]",
				"VE[2]",
				"TRC[0]",
				"TRC[1]",
				"TRC[2]",
				"Profilart",
				"a_beschl",
				"a_brems",
				"tr_beschl_zu",
				"tr_beschl_ab",
				"tr_brems_zu",
				"tr_brems_ab",
				"a_grenz",
				"tr_grenz",
				"a_feedh",
				"tr_feedh",
				"Vorschubinterpol-Profil",
				"Min. v_act im Satz",
				"Max. v_act im Satz",
				"Verzoegerung Rampe1",
				"Verzoegerung Rampe2",
				"Stromgrenzverz. 1",
				"Stromgrenzverz. 2",
				"Status&Turn valid",
				"Status&Turn status",
				"Status&Turn turn",
				"Polytype",
				"Poly Fkt",
				"Startwert Bahnparam.",
				"Zielwert Bahnparam",
				"Grad der Polynome",
				"Kruemmungsradius",
				"Polynomkoeffizienten:",
				"Acc. weighting",
				"Rapid acc. weighting",
				"m[0]",
				"m[1]",
				"m[2]",
				"r[0]",
				"r[1]",
				"r[2]",
				"s[0]",
				"s[1]",
				"s[2]",
				"cart_ori_vel",
				"cart_ori_acc",
				"cart_ori_jerk",
				"Position limit",
				"Destination pos",
				"Start position",
				"Mittelpunkt 1.Achse",
				"Mittelpunkt 2.Achse",
				"Mittelpunkt 3.Achse",
				"Radius",
				"Startwinkel",
				"Zirkularfaktor",
				"Eingeschl. Winkel",
				"Programmed Radius",
				"Radiendifferenz",
				"gamma",
				"arclength",
				"circAxis[0]",
				"circAxis[1]",
				"circAxis[2]"
			};
			List<string> list2 = new List<string>();
			list2.AddRange(array);
			list2.AddRange(list);
			list2.AddRange(array4);
			string[] array5 = list2.ToArray();
			// Prefixed names for the two sections of an NC_MOVE_N_PATH block; Substring(3) strips
			// "P1_" or "P2_" to get the key searched in each section.
			string[] array6 = new string[28]
			{
				"P1_Pfadtyp",
				"P1_GM-Bitleiste",
				"P1_GM-Bitleiste 2",
				"P1_GM-Bitleiste 3",
				"P1_GM-Bitleiste 4",
				"P1_Kopplungsfaktor",
				"P1_Trans.angle to prev.bl",
				"P1_Number of axes",
				"P1_Startindex",
				"P1_real tool radius, start",
				"P1_real tool radius, end",
				"P1_prog.tool radius, start",
				"P1_prog.tool radius, end",
				"P1_V[0]",
				"P1_V[1]",
				"P1_V[2]",
				"P1_TRC",
				"P1_TRC[0]",
				"P1_TRC[1]",
				"P1_TRC[2]",
				"P1_Mittelpunkt 1.Achse",
				"P1_Mittelpunkt 2.Achse",
				"P1_Mittelpunkt 3.Achse",
				"P1_Radius",
				"P1_Startwinkel",
				"P1_Zirkularfaktor",
				"P1_Eingeschl. Winkel",
				"P1_Programmed Radius"
			};
			string[] array7 = new string[28]
			{
				"P2_Pfadtyp",
				"P2_GM-Bitleiste",
				"P2_GM-Bitleiste 2",
				"P2_GM-Bitleiste 3",
				"P2_GM-Bitleiste 4",
				"P2_Kopplungsfaktor",
				"P2_Trans.angle to prev.bl",
				"P2_Number of axes",
				"P2_Startindex",
				"P2_real tool radius, start",
				"P2_real tool radius, end",
				"P2_prog.tool radius, start",
				"P2_prog.tool radius, end",
				"P2_V[0]",
				"P2_V[1]",
				"P2_V[2]",
				"P2_TRC",
				"P2_TRC[0]",
				"P2_TRC[1]",
				"P2_TRC[2]",
				"P2_Mittelpunkt 1.Achse",
				"P2_Mittelpunkt 2.Achse",
				"P2_Mittelpunkt 3.Achse",
				"P2_Radius",
				"P2_Startwinkel",
				"P2_Zirkularfaktor",
				"P2_Eingeschl. Winkel",
				"P2_Programmed Radius"
			};
			// Names whose lines are never reported as unknown parameters.
			string[] array8 = new string[19]
			{
				"Programmzeile",
				"Satztyp",
				"Kanalnummer",
				"Satznummer",
				"Satz ID",
				"Fileoffset",
				"Satzkennung",
				"Starttangente Bahn",
				"PROG. Achsen",
				"Time Stamp",
				"Time Stamp WRK in",
				"Time Stamp BAVO in",
				"Polytype",
				"Poly Fkt",
				"Startwert Bahnparam.",
				"Zielwert Bahnparam.",
				"Grad der Polynome",
				"Kruemmungsradius",
				"Ausgabefeld zu klein"
			};
			// Keys whose values are read with readBitList instead of readStringOfUntilEOL.
			string[] array9 = new string[5] { "GM-Bitleiste", "GM-Bitleiste 2", "GM-Bitleiste 3", "GM-Bitleiste 4", "v-Achse begr. VBahn:" };
			Set unknownSet = new Set();
			for (int j = 0; j < _IPOBahnFktBlockTrace.Count(); j++)
			{
				IPOFunctionBlock iPOFunctionBlock = _IPOBahnFktBlockTrace[j];
				if (iPOFunctionBlock.Channel != channel || !(text3 == iPOFunctionBlock.mTreeNode.Parent.FullPath))
				{
					continue;
				}
				// num2 counts every block of the channel, skipped ones included, and becomes the
				// "i" cell; num counts only the rows actually written.
				num2++;
				string text4 = readSatzTypOfFktSatz(iPOFunctionBlock.Index);
				// Other block types get just the default cells, and only when allBlocks is set or
				// the type is NC_KANAL_INIT.
				if (!(text4 == "NC_MOVE_LIN") && !(text4 == "NC_MOVE_PTP") && !(text4 == "NC_MOVE_ZIR") && !(text4 == "NC_SPINDLE") && !(text4 == "NC_MOVE_POLY") && !(text4 == "NC_MOVE_N_PATH") && !(text4 == "NC_MOVE_POLY_BAVO"))
				{
					if (allBlocks || text4 == "NC_KANAL_INIT")
					{
						writeDefaultInDataFktBlockTable(ref zeilenDic, ref colorDic, num, ref iPOFunctionBlock, num2, ref lastBlockCount, ref lastBlockCountColored, ref lastTimeStamp, ref lastTimeStampColored);
						num++;
					}
					continue;
				}
				writeDefaultInDataFktBlockTable(ref zeilenDic, ref colorDic, num, ref iPOFunctionBlock, num2, ref lastBlockCount, ref lastBlockCountColored, ref lastTimeStamp, ref lastTimeStampColored);
				if (text4 == "NC_MOVE_N_PATH")
				{
					// Splits at the first "Spur 1" and "Spur 2" after the block start. Both must
					// follow Index in that order, or the computed lengths go negative and
					// Substring throws. flag stays set for the rest of the run, so the P1_/P2_
					// headers get appended.
					int num3 = _sTextEdit.IndexOf("Spur 1", iPOFunctionBlock.Index);
					int num4 = _sTextEdit.IndexOf("Spur 2", iPOFunctionBlock.Index);
					bahnFktBlock = _sTextEdit.Substring(iPOFunctionBlock.Index, num3 - iPOFunctionBlock.Index - 1);
					text = _sTextEdit.Substring(num3, num4 - num3 - 1);
					text2 = _sTextEdit.Substring(num4, iPOFunctionBlock.EndIndex - num4 - 1);
					flag = true;
				}
				else
				{
					bahnFktBlock = _sTextEdit.Substring(iPOFunctionBlock.Index, iPOFunctionBlock.EndIndex - iPOFunctionBlock.Index - 1);
				}
				// Splitting assumes at least four lines, since the first four are blanked so they
				// never count as unknown parameters.
				string[] array10 = bahnFktBlock.Split(SEP_Ln);
				array10[0] = "";
				array10[1] = "";
				array10[2] = "";
				array10[3] = "";
				// Every lookup adds exactly one cell, empty when reading throws, so each value
				// stays under its header.
				for (int k = 6; k < array5.Count(); k++)
				{
					string str = "";
					try
					{
						str = ((!array9.Contains(array5[k])) ? readStringOfUntilEOL(array5[k], ref bahnFktBlock).Trim(' ') : readBitList(array5[k], ref bahnFktBlock));
					}
					catch
					{
					}
					zeilenDic.AddRowToken(num, str);
					// Index 8 is "Time Stamp IPO end"; when it reads "0", columns 3, 5 and 6 of
					// the row are greyed.
					if (k == 8 && str == "0")
					{
						colorDic.Add(num, 3, new GridColor(Color.Black, Color.LightGray));
						colorDic.Add(num, 5, new GridColor(Color.Black, Color.LightGray));
						colorDic.Add(num, 6, new GridColor(Color.Black, Color.LightGray));
					}
					// Only the first line starting with the key is blanked; what remains are lines
					// no key matched.
					for (int L = 0; L < array10.Count(); L++)
					{
						if (array10[L].IndexOf(array5[k]) == 0)
						{
							array10[L] = "";
							break;
						}
					}
				}
				// Adds 28 + 28 cells after the 302 fixed ones, matching the headers appended at
				// the end.
				if (text4 == "NC_MOVE_N_PATH")
				{
					for (int k = 0; k < array6.Count(); k++)
					{
						string str2 = "";
						try
						{
							string text5 = array6[k].Substring(3);
							if (array9.Contains(text5))
							{
								str2 = readBitList(text5, ref text);
							}
							else
							{
								str2 = readStringOfUntilEOL(text5, ref text);
								str2 = str2.Trim(' ');
							}
						}
						catch
						{
						}
						zeilenDic.AddRowToken(num, str2);
					}
					for (int k = 0; k < array7.Count(); k++)
					{
						string str3 = "";
						try
						{
							string text6 = array7[k].Substring(3);
							if (array9.Contains(text6))
							{
								str3 = readBitList(text6, ref text2);
							}
							else
							{
								str3 = readStringOfUntilEOL(text6, ref text2);
								str3 = str3.Trim(' ');
							}
						}
						catch
						{
						}
						zeilenDic.AddRowToken(num, str3);
					}
				}
				ExtractUnknownParameterInFktBlockTable(ref unknownSet, array10, array8);
				num++;
			}
			// maxZeilen becomes the number of rows written, which fillFktBlockTable uses for
			// progress.
			maxZeilen = zeilenDic.Count;
			// Rows from blocks other than NC_MOVE_N_PATH have fewer cells than these extended
			// headers.
			if (flag)
			{
				List<string> list3 = new List<string>();
				list3.AddRange(array5);
				list3.AddRange(array6);
				list3.AddRange(array7);
				array5 = list3.ToArray();
			}
			return array5;
		}

		/// <summary>
		/// Spindle variant: blocks qualify by Channel alone, the fixed 22 names are returned
		/// unchanged, and all values are read as plain strings.
		/// </summary>
		public string[] prepareSpindleFktBlockTable(ref RowDictionary zeilenDic, ref GridColorDictionary colorDic, ref int maxZeilen, ref int spindle, IndexTreeNode selectedNode, bool allBlocks)
		{
			int num = 0;
			int num2 = 0;
			int lastBlockCount = 0;
			bool lastBlockCountColored = false;
			long lastTimeStamp = 0L;
			bool lastTimeStampColored = false;
			for (int i = 0; i < _IPOSpindelFktBlockTrace.Count(); i++)
			{
				IPOSpindleFunctionBlock iPOSpindleFunctionBlock = _IPOSpindelFktBlockTrace[i];
				if (iPOSpindleFunctionBlock.mTreeNode == selectedNode)
				{
					spindle = iPOSpindleFunctionBlock.Channel;
					break;
				}
			}
			string[] array = new string[22]
			{
				"i",
				"Time Stamp",
				"Satztyp",
				"Programmzeile",
				"BlockNumber",
				"Satz_quelle",
				"immediate_exec",
				"GM-Bitleiste",
				"Vorschub",
				"Fahrweg",
				"Drehrichtung",
				"use_dynamic_data",
				"Acceleration",
				"acceleration",
				"Deceleration",
				"deceleration",
				"Jerk",
				"jerk",
				"Typ",
				"Cam-Table-Typ",
				"CatchUp-Mode",
				"Koppelungsart"
			};
			string[] array2 = new string[6] { "Kanalnummer", "Satznummer", "Satz ID", "Fileoffset", "Satzkennung", "Time Stamp" };
			Set unknownSet = new Set();
			for (int j = 0; j < _IPOSpindelFktBlockTrace.Count(); j++)
			{
				IPOFunctionBlock iPOFunctionBlock = _IPOSpindelFktBlockTrace[j];
				if (iPOFunctionBlock.Channel != spindle)
				{
					continue;
				}
				num2++;
				string text = readSatzTypOfFktSatz(iPOFunctionBlock.Index);
				if (!(text == "NC_MOVE_LIN") && !(text == "NC_MOVE_PTP") && !(text == "NC_MOVE_ZIR") && !(text == "NC_MOVE_ENDLOS") && !(text == "NC_CAM_IN") && !(text == "NC_GEAR_IN") && !(text == "NC_PHASING") && !(text == "NC_DREHEN") && !(text == "NC_MOVREF") && !(text == "NC_SUPER_IMPOSED") && !(text == "NC_SPINDEL_STOP"))
				{
					if (allBlocks)
					{
						writeDefaultInDataFktBlockTable(ref zeilenDic, ref colorDic, num, ref iPOFunctionBlock, num2, ref lastBlockCount, ref lastBlockCountColored, ref lastTimeStamp, ref lastTimeStampColored);
						num++;
					}
					continue;
				}
				writeDefaultInDataFktBlockTable(ref zeilenDic, ref colorDic, num, ref iPOFunctionBlock, num2, ref lastBlockCount, ref lastBlockCountColored, ref lastTimeStamp, ref lastTimeStampColored);
				string text2 = _sTextEdit.Substring(iPOFunctionBlock.Index, iPOFunctionBlock.EndIndex - iPOFunctionBlock.Index - 1);
				// Six leading lines are blanked here, against four for path blocks.
				string[] array3 = text2.Split(SEP_Ln);
				array3[0] = "";
				array3[1] = "";
				array3[2] = "";
				array3[3] = "";
				array3[4] = "";
				array3[5] = "";
				for (int k = 6; k < array.Count(); k++)
				{
					string str = "";
					try
					{
						str = readStringOfUntilEOL(array[k], ref text2).Trim(' ');
					}
					catch
					{
					}
					zeilenDic.AddRowToken(num, str);
					// Index 9 is "Fahrweg". A value of "0" greys columns 3, 5 and 6.
					if (k == 9 && str == "0")
					{
						colorDic.Add(num, 3, new GridColor(Color.Black, Color.LightGray));
						colorDic.Add(num, 5, new GridColor(Color.Black, Color.LightGray));
						colorDic.Add(num, 6, new GridColor(Color.Black, Color.LightGray));
					}
					for (int L = 0; L < array3.Count(); L++)
					{
						// Unlike the path loop, every line starting with the key is blanked. The
						// match is case-sensitive, so "Acceleration" and "acceleration" stay
						// separate.
						if (array3[L].IndexOf(array[k]) == 0)
						{
							array3[L] = "";
						}
					}
				}
				ExtractUnknownParameterInFktBlockTable(ref unknownSet, array3, array2);
				num++;
			}
			maxZeilen = zeilenDic.Count;
			return array;
		}
		//###############################################################

		public void fillFktBlockTable(ref DataTable Table, RowDictionary zeilenDic, ref string[] headerList, int maxZeilen)
		{
			//finde max. Spaltenanzahl in den Daten
			var maxZeilenLength = 0;
			// Cells in a row string are separated by SEP_DoubleCross; the widest row decides how
			// many columns must exist.
			foreach (var z in zeilenDic.Keys)
			{
				var length = zeilenDic[z].Split(SEP_DoubleCross).Length;
				if (length > maxZeilenLength)
					maxZeilenLength = length;
			}
			// Column 0 holds each row's object, so data cells shift one column to the right.
			Table.Columns.Add("OBJ", typeof(object));

			int j = 0;
			foreach (string s in headerList)
			{
				string ss = s;
				// Repeated header names get "#" appended until unique, e.g. a second "X" becomes
				// "X#".
				while (Table.Columns.Contains(ss))
					ss += "#";
				Table.Columns.Add(ss, typeof(string));
				// Progress in percent, e.g. with 302 headers and j = 150 it reports 50.
				var v = ((Convert.ToDouble(j + 1) / headerList.Count()) * 100);
				OnProgressUpdate(this, new EventArgInt(Convert.ToInt32(v)));
				j++;
			}
			// Rows wider than the header list get extra columns named "??" plus the column number,
			// so Rows.Add has room for every cell.
			for (; j < maxZeilenLength; j++)
			{
				Table.Columns.Add("??" + j.ToString(), typeof(string));
			}

			j = 0;
			foreach (int z in zeilenDic.Keys)
			{
				var value = zeilenDic[z].Split(SEP_DoubleCross);
				// Rows with at most one cell are not added, but progress still advances for them.
				if (value.Length > 1)
				{
					object[] row = new object[value.Length + 1];
					row[0] = zeilenDic.At(z).obj;

					for (int i = 0; i < value.Length; i++)
					{
						row[i + 1] = value[i];
					}
					Table.Rows.Add(row);
				}
				var v = (Convert.ToDouble(j + 1) / maxZeilen) * 100;
				OnProgressUpdate(this, new EventArgInt(Convert.ToInt32(v)));
				j++;
			}
		}

		//###############################################################

		/// <summary> 
		/// Fills the tag list with the captures of all tags in the text
		/// </summary>
		private void scanAllTags()
		{
			_TagList.Clear();
			_SearchedTags.Clear();
			// Matches "[#", an optional "F", "#", an alphanumeric name, "#", one of B, E, A or V,
			// then three "#"-separated fields of up to 8 characters each, and "]".
			var rx = new Regex("\\[#[F]{0,1}#[A-Za-z0-9]+#[BEAV]#[0-9\\.]{0,8}#[0-9]{0,8}#[0-9DE]{0,8}\\]");
			foreach (Match ma in rx.Matches(_sTextEdit))
			{
				// The pattern has no capture groups, and an out-of-range group has an empty value,
				// so each match adds just its whole tag.
				for (int group = 0; !string.IsNullOrEmpty(ma.Groups[group].Value); group++)
				{
					//---Capturing captured Groups
					CaptureCollection cpc = ma.Groups[group].Captures;
					for (int ii = 0; ii < cpc.Count; ++ii)
					{
						Capture cp = cpc[ii];
						_TagList.Add(cp);
					}
				}
			}
		}

		/// <summary>
		/// For the FKT and AUTOTEST modes it only tidies the existing tree. Only INSPECT_TAGS
		/// builds the report tree with found, unknown, missing and searched tags, and optionally
		/// exports found tags without "#F" to _exportTagFile.
		/// </summary>
		private void inspectTagList(ref TreeView treeView)
		{
			switch (_fileOpenMode)
			{
				case ReadMode.FKT_EXTENSION:
				case ReadMode.AUTOTEST_EXTENSION:
					{
						RemoveAllEmptyTreeNodes(treeView.Nodes);
						ExpandNodesToLevel(treeView.Nodes, 3);
						return;
					}
				case ReadMode.INSPECT_TAGS:
					break;
				default:
					return;
			}

			StreamWriter sw = null;
			if (_exportTagFile != "")
				sw = new StreamWriter(_exportTagFile, false);
			// Sorting makes the missing and searched lists appear in order.
			_SearchedTags.Sort();
			treeView.Nodes.Clear();
			var rootNode = treeView.Nodes.addTreeNode("TagAuswertung");
			var levelNode = rootNode.addTreeNode("Tags im File");
			IndexTreeNode tmpNode;
			for (int i = 0; i < _TagList.Count; i++)
			{
				tmpNode = new IndexTreeNode(_TagList[i].ToString());
				tmpNode.Position = ((Capture)_TagList[i]).Index;
				levelNode.addTreeNode(tmpNode);
				if ((sw != null) && (tmpNode.Text.IndexOf("#F") == -1))
				{
					sw.Write(tmpNode.Text);
					sw.WriteLine();
				}
			}

			levelNode = rootNode.addTreeNode("Unbekannte Tags im File");
			for (int i = 0; i < _TagList.Count; i++)
			{
				// Tags containing "#E#" are never listed as unknown. A tag is unknown when no
				// searched pattern occurs in it, compared case-insensitively.
				if (_TagList[i].ToString().IndexOf("#E#") == -1)
				{
					bool found = false;
					for (int j = 0; j < _SearchedTags.Count; j++)
					{
						if (_TagList[i].ToString().IndexOf(_SearchedTags[j].ToString(), StringComparison.OrdinalIgnoreCase) != -1)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						tmpNode = new IndexTreeNode(_TagList[i].ToString());
						tmpNode.Position = ((Capture)_TagList[i]).Index;
						levelNode.addTreeNode(tmpNode);
					}
				}
			}

			levelNode = rootNode.addTreeNode("Nicht gefundene Tags im File (ohne #E)");
			for (int i = 0; i < _SearchedTags.Count; i++)
			{
				// Searched patterns containing "#E" are never listed as missing.
				if (_SearchedTags[i].ToString().IndexOf("#E") == -1)
				{
					bool found = false;
					for (int j = 0; j < _TagList.Count; j++)
					{
						if (_TagList[j].ToString().IndexOf(_SearchedTags[i].ToString(), StringComparison.OrdinalIgnoreCase) != -1)
						{
							found = true;
							break;
						}
					}
					if (!found)
						levelNode.addTreeNode(_SearchedTags[i].ToString());
				}
			}
			levelNode = rootNode.addTreeNode("Gesuchte Tags");
			for (int i = 0; i < _SearchedTags.Count; i++)
			{
				levelNode.addTreeNode(_SearchedTags[i].ToString());
			}
			if (sw != null)
				sw.Close();
		}

		private void addPatternToSearchedtags(string pattern)
		{
			if (_SearchedTags.Contains(pattern) == false)
				_SearchedTags.Add(pattern);
		}

		/// <summary>
		/// Returns the text position of the first tag after list index tagRef, or -1. Unless the
		/// pattern contains "#F#", tags with "#F#" are skipped: with tag 4 holding "#F#" and tag 5
		/// not, tagRef 3 yields tag 5's position.
		/// </summary>
		private int nextTagPosition(int tagRef, string pattern)
		{
			string f = "";
			if (pattern.IndexOf("#F#") == -1)
				f = "#F#";

			while (tagRef + 1 < _TagList.Count)
			{
				Capture cp = (Capture)_TagList[tagRef + 1];
				if (f == "" || (cp.ToString().IndexOf(f) == -1))
				{
					return cp.Index;
				}
				tagRef++;
			}
			return -1;
		}

		/// <summary>
		/// Returns the list index, not the text position, of the first tag containing the pattern.
		/// A name such as "ABC" is stored in _SearchedTags unprefixed and then searched as "##ABC".
		/// By the scan pattern, that matches only tags without the "F" after "[#".
		/// </summary>
		private int tagIndexInTagList(string pattern)
		{
			addPatternToSearchedtags(pattern);
			
			if (pattern[0] != '#')
				pattern = "##" + pattern;
			for (int i = 0; i < _TagList.Count; i++)
			{
				if (_TagList[i].ToString().IndexOf(pattern, StringComparison.OrdinalIgnoreCase) != -1)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Passes a start reference of -1, a fresh TagInfo and an empty string, keeping only the
		/// result and endIndex.
		/// </summary>
		private int findIndexInTagList(string pattern, ref int endIndex)
		{
			string f = "";
			int dummy = -1;
			var tmpTagInfo = new TagInfo();
			return findNextIndexInTagList( pattern, ref dummy, ref tmpTagInfo, ref endIndex, ref f);
		}

		/// <summary>
		/// Same lookup with endIndex discarded.
		/// </summary>
		private int findIndexInTagList(string pattern)
		{
			int dummy = 0;
			return findIndexInTagList(pattern, ref dummy);
		}

		/// <summary>
		/// Searches from the end and returns the text position, not the list index, also storing it
		/// in _Err.LastSearchedTagIndex; the "##" prefixing works as in tagIndexInTagList.
		/// </summary>
		private int findLastIndexInTagList(string pattern)
		{
			addPatternToSearchedtags(pattern);
			
			if (pattern[0] != '#')
				pattern = "##" + pattern;
			for (int i = _TagList.Count - 1; i >= 0; i--)
			{
				if (_TagList[i].ToString().IndexOf(pattern, StringComparison.OrdinalIgnoreCase) != -1)
				{
					Capture cp = (Capture)_TagList[i];
					_Err.LastSearchedTagIndex = cp.Index;
					return cp.Index;
				}
			}
			return -1;
		}

	}
}
