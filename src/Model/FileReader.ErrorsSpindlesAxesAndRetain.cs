/*
 * Parses the diagnostic log text in _sTextEdit for error messages, spindle command traces, axis
 * attributes and axis link history, and builds tree nodes from the results. One group of methods
 * finds sections by fixed German or English header text picked through _bDeutsch. The AnalyseNew
 * methods instead walk tagged blocks with findNextIndexInTagList and read P1/P2 from each tag.
 * Both paths fill shared state: _ErrorTimestampLists, _iLogSpdlNrArray, _PLCopenSpindleCmdTrace
 * and _iAchsNrArray. Axis entries must exist before display, channel and suspend data are written
 * into them. Positions from _pRitchTextBox index _sTextEdit, so both must hold the same text.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections;
using System.Text;


namespace Diagdata.Model
{
    /// <summary>
    /// A class reading and storing information of interest
    /// </summary>
    public partial class FileReader
    {
        /// <summary>
        ///  Checks the inconsistency of version of ahmi and cnc
        /// </summary>
        void checkVersionInconsistence()
        {
            // Both version strings are read with the same readStringOf arguments. The warning
            // appears only when both are non-empty and differ, so a log missing one version line
            // shows nothing. Any exception, including one from the message box call, is swallowed.
            try
            {
                String vercnc = readStringOf("Version CNC  :", 0, 1000);
                String verahmi = readStringOf("Version AHMI :", 0, 1000);
                if (vercnc.Length != 0 && verahmi.Length != 0 && vercnc != verahmi) {
                    _Err.MessageBox("Versions of CNC and AHMI differ!\n\n   Version CNC  : " + vercnc +
                        "\n   Version AHMI : " + verahmi + 
                        "\n\nData can be corrupted", @"Versions of CNC and AHMI inconsistent    ",
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            catch { }
        }

        /// <summary>
        ///  Checks the missing end comment
        /// </summary>
        void checkFileCompletion()
        {
            try
            {
                // Only the last 200 characters are searched, so the end marker must sit near the
                // end of the text. For a 5000-character text the search starts at 4800; for a text
                // shorter than 200 it starts at 0. A result of 0 also counts as missing. An empty
                // text gives -1 and so shows the message.
                if (_sTextEdit.IndexOf("End of protocol:", Math.Max(0, _sTextEdit.Length - 200)) <= 0)
                {
                    _Err.MessageBox("Logfile incomplete!", "Missing FileEnd comment", 
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            catch { }
        }


        /// <summary>
        /// Detects the end of a block: the index of the next block header or the end of the text
        /// </summary>
        /// <param name="firstString_d">German header of the next block</param>
        /// <param name="firstString_e">English header of the next block</param>
        /// <param name="startIndex">Index to start the search at</param>
        /// <returns>-1 if startIndex is -1</returns>
        int o_detectEndOfBlock(String firstString_d, String firstString_e, int startIndex)
        {
            // A startIndex of -1 is passed through, so a caller whose own header was not found
            // gets -1 rather than a block end.
            if (startIndex == -1)
                return -1;

            int dump;
            // Only the header in the log's language is searched; the other string is ignored.
            // Example: with _bDeutsch false, startIndex 1000 and the English header at 1500, the
            // result is 1500.
            if (_bDeutsch)
            {
                dump = _sTextEdit.IndexOf(firstString_d, startIndex);
            }
            else {
                dump = _sTextEdit.IndexOf(firstString_e, startIndex);
            }

            // Without a following header the block runs to the end of the text, e.g. 8000 for an
            // 8000-character text.
            if (dump == -1 )
            {
                dump = _sTextEdit.Length;		// to the end of file
            }
            return dump;
        }


        /// <summary>
        /// Returns whichever of the two following headers comes first after startIndex, or the text
        /// length when neither is found. Unlike the one-header overload, a startIndex of -1 does
        /// not give -1: both searches are skipped and the result is the text length. Example: first
        /// header at 3000 and second at 2500 give 2500; first at 3000 and second missing in a
        /// 9000-character text give 3000.
        /// </summary>
        int o_detectEndOfBlock(String firstString_d, String firstString_e, String secondString_d, String secondString_e, int startIndex)
        {
            int dump1 = -1;
            int dump2 = -1;

            if (startIndex != -1)
            {
                if (_bDeutsch)
                {
                    dump1 = _sTextEdit.IndexOf(firstString_d, startIndex);
                    dump2 = _sTextEdit.IndexOf(secondString_d, startIndex);
                }
                else {
                    dump1 = _sTextEdit.IndexOf(firstString_e, startIndex);
                    dump2 = _sTextEdit.IndexOf(secondString_e, startIndex);
                }
            }

            if (dump1 == -1 )
            {
                dump1 = _sTextEdit.Length;		// to the end of file
            }

            if (dump2 == -1 )
            {
                dump2 = _sTextEdit.Length;		// to the end of file
            }

            int retVal;

            if (dump1 < dump2)
            {
                retVal = dump1;
            }
            else {
                retVal = dump2;
            }
            return retVal;
        }


        /// <summary>
        /// Reports whether the marker text in the log's language occurs at or after startIndex,
        /// searching up to the end of the text rather than the end of one block. A startIndex of -1
        /// gives false.
        /// </summary>
        bool o_detectSpindelType(String detectTextD, String detectTextE, int startIndex)
        {
            if (startIndex == -1)
                return false;

            if (_bDeutsch)
            {
                if (_sTextEdit.IndexOf(detectTextD, startIndex) == -1)
                {
                    return false;
                }
            }
            else {
                if (_sTextEdit.IndexOf(detectTextE, startIndex) == -1)
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Scans the RTBF APC and AW error messages in the logfile
        /// </summary>
        void o_scanErrorInfo()
        {
            // Line lookups below go through the rich text box, so without it the scan is skipped.
            if (_pRitchTextBox == null)
                return;

			int dump;
			int lineNr;
			int fileIndex;     
         
			String detectText;
			String erroffsetText;

			if (_bDeutsch) {
				detectText = "ALTE FEHLERMELDUNGEN  KANAL-NR.:  ";
			} else {
				detectText = "OLD ERROR-MESSAGES  CHANNEL-NO.:  ";
			} 


            // If the channel header is missing, dump is -1 and the first IndexOf below throws for
            // the negative start. The outer catch then ends the scan with nothing read.
            dump = _sTextEdit.IndexOf(detectText);

            bool dummy = true;

            try
            {
                // The "@" form is tested first because "ERRTXT:  " also matches inside "@ERRTXT:
                // ". Taking the short form would skip one character too few on every message line,
                // leaving a leading blank. The prefix found anywhere after the header is then used
                // for all entries.
                if (-1 != _sTextEdit.IndexOf("@ERRTXT:  ",dump))
                {
                    erroffsetText = "@ERRTXT:  ";
                }
                else if (-1 != _sTextEdit.IndexOf("ERRTXT:  ", dump))
                {
                    erroffsetText = "ERRTXT:  ";
                }
                else
                    erroffsetText = "";

                // Read error info
				while (true)
				{
					// The same dummy variable is passed by reference to every BFErrorAttribute
					// constructor of this scan.
					BFErrorAttribute aBFErrorAttribute = new BFErrorAttribute(ref dummy);

					try
                    {
                        // The timestamp is taken after "Cycle:", with "(Date/Time): 0/" as the
                        // fallback label. If the fallback read also throws, the outer catch ends
                        // the scan. fileIndex, returned by the read, is where the following reads
                        // start.
                        aBFErrorAttribute.Time = readNumberInt64("Cycle:", dump, out fileIndex);
                    }
                    catch 
                    { 
						aBFErrorAttribute.Time = readNumberInt64("(Date/Time): 0/", dump, out fileIndex);
                    }

                    // A fileIndex of -1 is taken as "no further timestamp" and ends the loop.
                    if (fileIndex == -1)
						break;

					// The message text is expected two lines below the line holding fileIndex. The
					// line number is taken now, before the ID and channel reads move fileIndex on.
					lineNr = _pRitchTextBox.GetLineFromCharIndex(fileIndex) + 2;
                    try
					{
						// The ID and channel labels are searched in this order from the timestamp
						// on. A failure ends the whole scan, whereas AnalyseNewErrorInfo skips
						// only the broken entry.
						aBFErrorAttribute.mID      = readNumberOf("Fehler-ID   :", fileIndex, out fileIndex);
						aBFErrorAttribute.Channel   = readNumberOf("Kanal-ID   : ", fileIndex, out fileIndex);
					}
					catch  { break; }

                    // idx is the first character after the prefix and nextLine the character just
                    // before the next line's start, so the text leaves out that last character.
                    // Example: the line starts at 500, the prefix has 10 characters and the next
                    // line starts at 560. This gives idx 510, nextLine 559 and a 49-character
                    // text.
                    int idx = _pRitchTextBox.GetFirstCharIndexFromLine(lineNr) + erroffsetText.Length;
                    int nextLine = _pRitchTextBox.GetFirstCharIndexFromLine(lineNr+1) - 1;
                    // A line shorter than the prefix leaves idx past nextLine; here that ends the
                    // scan rather than skipping the entry.
                    if (idx > nextLine)
						break;

                    aBFErrorAttribute.Text = _sTextEdit.Substring(idx, nextLine - idx);
                    aBFErrorAttribute.Index = idx;

                    // Entries are stored under their timestamp in _ErrorTimestampLists, which the
                    // Show methods walk key by key.
                    aBFErrorAttribute.addToTimeStampList(_ErrorTimestampLists);

                    // The next search starts behind this entry's channel field, so the same
                    // timestamp is not read twice.
                    dump = fileIndex;
				}
			}
			catch {}
        }


        /// <summary>
        /// Scans the error messages of the ErrorList blocks; P1 of a block is the channel the messages
        /// were output to, a P2 of 1 marks the start-up list
        /// </summary>
        void AnalyseNewErrorInfo()
        {
            if (_pRitchTextBox == null)
                return;

            int tagRef = -1;
            int endIndex = -1;
            TagInfo info = new TagInfo();

            bool dummy = true;

            try
            {
                while (true)
                {
                    // tagRef, info and endIndex are passed by reference from call to call, and the
                    // loop relies on each call moving on to the following ErrorList block. A call
                    // returns that block's start, fills its P1/P2 into info and its end into
                    // endIndex. A return of -1 ends the loop.
                    int dump = findNextIndexInTagList("ErrorList#B#", ref tagRef, ref info, ref endIndex);
                    if (dump == -1)
                        break;

                    // The last block runs to the end of the text.
                    if (endIndex == -1)
                        endIndex = _sTextEdit.Length;

                    String erroffsetText;
                    // As in the old format the "@" form is tried first, here within the block.
                    if (-1 != _sTextEdit.IndexOf("@ERRTXT:  ", dump, endIndex - dump))
                    {
                        erroffsetText = "@ERRTXT:  ";
                    }
                    else if (-1 != _sTextEdit.IndexOf("ERRTXT:  ", dump, endIndex - dump))
                    {
                        erroffsetText = "ERRTXT:  ";
                    }
                    else
                        erroffsetText = "";

                    // Read error info
                    while (true)
                    {
                        // Each entry starts at its "Cycle:" timestamp. The next search starts behind
                        // it, so a broken entry is skipped and the rest of the block is still read.
                        int entryIndex = _sTextEdit.IndexOf("Cycle:", dump, endIndex - dump);
                        // The count form of IndexOf limits every search to this block, so a
                        // timestamp of the next block is never taken here. When no "Cycle:" is
                        // left in the block, reading moves on to the next block.
                        if (entryIndex == -1)
                            break;
                        dump = entryIndex + "Cycle:".Length;

                        try
                        {
                            int fileIndex;
                            // All fields are read into locals first, and the attribute is built
                            // only when every read has succeeded, so a broken entry adds nothing.
                            long time = readNumberInt64("Cycle:", entryIndex, out fileIndex);

                            // As in the old format, the message line is the second line below the
                            // one holding the end of the timestamp read.
                            int lineNr = _pRitchTextBox.GetLineFromCharIndex(fileIndex) + 2;
                            // The ID and channel reads search from the timestamp on without the
                            // block limit.
                            int id      = readNumberOf("Fehler-ID   :", fileIndex, out fileIndex);
                            int channel = readNumberOf("Kanal-ID   : ", fileIndex, out fileIndex);

                            int idx = _pRitchTextBox.GetFirstCharIndexFromLine(lineNr) + erroffsetText.Length;
                            int nextLine = _pRitchTextBox.GetFirstCharIndexFromLine(lineNr+1) - 1;
                            // An empty or shorter-than-prefix message line skips the entry.
                            if (idx > nextLine)
                                continue;

                            BFErrorAttribute aBFErrorAttribute = new BFErrorAttribute(ref dummy);
                            aBFErrorAttribute.Time     = time;
                            aBFErrorAttribute.mID      = id;
                            aBFErrorAttribute.Channel  = channel;
                            aBFErrorAttribute.mSendID  = info.P1;
                            aBFErrorAttribute.mStartup = (info.P2 == 1);
                            aBFErrorAttribute.Text     = _sTextEdit.Substring(idx, nextLine - idx);
                            aBFErrorAttribute.Index    = idx;

                            aBFErrorAttribute.addToTimeStampList(_ErrorTimestampLists);
                        }
                        catch {}
                    }
                }
            }
            catch {}
        }


        /// <summary>
        /// Fills _iLogSpdlNrArray with the logical spindle numbers. Then, for each spindle, reads
        /// its command and acknowledge entries into _PLCopenSpindleCmdTrace. Both passes start at
        /// the spindle channel-block header in the log's language.
        /// </summary>
        void o_scanSpindelInfo()
        {
			String detectText;
			int    startIndex;
			
			if (_bDeutsch) {
				detectText = "SPINDEL : FUNKTIONSSAETZE";
			} else {
				detectText = "SPINDLE : CHANNEL-BLOCK"; 
			} 

			startIndex = _sTextEdit.IndexOf(detectText);
			
            int dump = startIndex;
            int logNr;

            String phrase_d = "NC/PLC-Commands Axis No.";
            String phrase_e = "Acknow. to PLC Axis No.";

			try
			{
				// Logs that contain "Spindel-Nr: " after the header give the numbers directly;
				// otherwise the number after phrase_d is taken. In both cases each read starts
				// where the previous one ended, so the i-th match fills slot i, for _iSpindeln
				// slots.
				if (o_detectSpindelType("Spindel-Nr: ","Spindel-Nr: ", dump))
				{
					// entnommen aus dem SpindelNr i.d. neuen Version-logfiles (1.9.13..)
					for(int i=0; i<_iSpindeln; ++i) { 
						logNr      = readNumberOf("Spindel-Nr: ", dump, out dump);
						_iLogSpdlNrArray[i] = logNr;
					} 
				}
				else
				{
					// entnommen aus dem axisNr- i.d. alten Version-logfiles (1.9.13..)
                    for (int i = 0; i < _iSpindeln; ++i)
                    {
                        logNr = readNumberOf(phrase_d, dump, out dump);
                        _iLogSpdlNrArray[i] = logNr;
                    } 
				}
			}
			catch {}
            

			// The second pass starts again at the header, independent of where the first pass
			// stopped.
			dump = startIndex;
            
            
			try
			{
                for (int i = 0; i < _iSpindeln; ++i)
                {
                    logNr = _iLogSpdlNrArray[i];

                    // Each search starts at least phrase_d.Length characters past the previous
                    // position, so a header already matched is not found again.
                    dump += phrase_d.Length;
                    // The spindle number is right-aligned as in the log: width 7 after the command
                    // phrase and width 8 after the acknowledge phrase. Example: logNr 3 gives the
                    // command phrase followed by six blanks and "3", and the acknowledge phrase
                    // followed by seven blanks and "3".
                    String next1 = phrase_d + String.Format("{0,7:d}", logNr);
                    String next2 = phrase_e + String.Format("{0,8:d}", logNr);

                    int next3 = _sTextEdit.IndexOf(next1, dump);
                    int next4 = _sTextEdit.IndexOf(next2, dump);

                    // Both headers must be found for this spindle. If either is missing, this
                    // spindle and all later ones are skipped.
                    if (next3 == -1 || next4 == -1)
                        break;

                    // The next spindle's search continues behind this command header; the
                    // acknowledge header position is not used for that.
                    dump = next3 + next1.Length;

                    // The block ends at the next cycle-protocol header or at the end of the text.
                    // This limit applies to all four entry kinds of this spindle, acknowledges
                    // included.
                    int endBlock = o_detectEndOfBlock("SPDL : CYCLE PROTOCOLL","SPDL : CYCLE PROTOCOLL", dump);

                    // part 1
                    next3 = _sTextEdit.IndexOf("Satz: ", next3);
                    next4 = _sTextEdit.IndexOf("Acknowledge: ", next4);

                    // Command entries ("Satz: ", "akt_satz:", "satz_retten:") are stored as input
                    // and acknowledges as output. The two later command kinds are searched from
                    // the first "Satz: " found. If none was found, next3 is -1 and the IndexOf
                    // with that start throws, which ends the pass for all remaining spindles.
                    o_scanSpindleEntries(logNr, "Satz: ", next3, endBlock, true);
                    int next3b = _sTextEdit.IndexOf("akt_satz:", next3);
                    o_scanSpindleEntries(logNr, "akt_satz:", next3b, endBlock, true);

                    int next3c = _sTextEdit.IndexOf("satz_retten:", next3);
                    o_scanSpindleEntries(logNr, "satz_retten:", next3c, endBlock, true);

                    // part 2
                    o_scanSpindleEntries(logNr, "Acknowledge: ", next4, endBlock, false);
                }
			}
			catch {}
        }

        /// <summary>
        /// Takes the logical spindle numbers from the SpindleData tags: P1 is the spindle index, P2 the
        /// logical spindle number
        /// </summary>
        void AnalyseNewSpindelInfo()
        {
            int tagRef = -1;
            int endIndex = -1;
            TagInfo info = new TagInfo();

            try
            {
                // An index outside the spindle count ends the scan, as a failed read does in the old
                // format.
                while (-1 != findNextIndexInTagList("SpindleData#B#", ref tagRef, ref info, ref endIndex))
                {
                    // Example: a tag with P1 2 and P2 5 sets slot 2 to logical spindle 5; a later
                    // tag with the same P1 overwrites it.
                    _iLogSpdlNrArray[info.P1] = info.P2;
                }
            }
            catch {}
        }

        /// <summary>
        /// Reads the spindle entries starting with searchText between startIndex and endIndex into the
        /// PLCopen spindle trace: commands (input) or acknowledges (output)
        /// </summary>
        void o_scanSpindleEntries(int logNr, String searchText, int startIndex, int endIndex, bool input)
        {
            // -1 means the entries were not found.
            if (startIndex == -1)
                return;

            // first_time is passed by reference to every trace constructor of this call, so all
            // entries of one call share it, and each new call starts again with true.
            bool first_time = true;
            int dump = startIndex;

            // Each entry is one line, starting with searchText.
            while (true)
            {
                // A match at or past endIndex ends the scan, so entries of the following block are
                // not read.
                dump = _sTextEdit.IndexOf(searchText, dump);
                if (dump == -1 || dump >= endIndex)
                    break;

                // entry is the text behind searchText, read with the remaining block length as its
                // limit. Every field below is parsed from it.
                String entry = readStringBehindOfUntilEOL(searchText, dump, endIndex - dump);
                try
                {
                    // If the timestamp or block type cannot be read, the initializer throws before
                    // Add, so the entry is dropped while the scan goes on.
                    PLCopenSpindelTrace plc_open = new PLCopenSpindelTrace(ref first_time)
                    {
                        mJobId = -1,
                        mSatzNr = -1,
                        Index = dump,
                        mSpindel = logNr,
                        mInput = input,
                        mSearchstring = searchText + entry,
                        mDecorator = input ? "-> " : "<- ",
                        Time = readNumberInt64("Time Stamp", ref entry),
                        mSatztyp = readSatzTypOfFktSatz(ref entry)
                    };

                    // Only "Satz: " and "Acknowledge: " entries begin with a block number;
                    // "akt_satz:" and "satz_retten:" keep -1.
                    String[] tokens = entry.Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
                    int satzNr;
                    // Example: an entry whose first blank-separated token is "12" gets block
                    // number 12; a first token that is not an integer leaves -1.
                    if (tokens.Length > 0 && int.TryParse(tokens[0], out satzNr))
                        plc_open.mSatzNr = satzNr;

                    // mJobId stays -1 when the entry has no job number.
                    if (-1 != entry.IndexOf("Job-Nr. "))
                        plc_open.mJobId = readNumberOf("Job-Nr. ", ref entry);

                    _PLCopenSpindleCmdTrace.Add(plc_open);
                }
                catch {}

                // The next search starts behind this match's label whether or not the entry was
                // stored, so a damaged entry cannot stop the loop.
                dump += searchText.Length;
            }
        }

		/// <summary>
		/// Reads the attributes of all axes and links gantry masters to their slaves
		/// </summary>
        void o_scanAxisStructure()
        {
			String detectText;
			
			if (_bDeutsch) {
				detectText = "LR : ACHSSPEZ. DIAGNOSEDATEN";
			} else {
				detectText = "LR : AXIS SPEC. DIAGNOSES DATA"; 
			} 

			// Every axis has its own copy of this header; dump moves from one copy to the next,
			// once per axis up to _iAchsen.
			int dump = _sTextEdit.IndexOf(detectText);
            try 
            {
                for (int i = 0; i < _iAchsen; i++)
                {
                    // Der axisIndex ist mit Version 1.7.0 der physische Index im _iLogAchsNrArray! 
                    // Vorher und bei Daten von UI 8.31 und 8.35 entspricht er aber der Kanalachsnummer.
                    // [Die Ermittelung nur ber Kanalachsnummer hilft nicht, weil davon mehr als 6 vorkommen knnen!]
                    // Da man beides nicht unterscheiden kann, wird die Ermittelung des Indexes wieder reingenommen
                    int axisIndex = readNumberOf("axis index:", dump);
                    // dump is moved on from the header, not from the label found. Example: a
                    // header at 2000 gives 2012 as the start of the "log. axis nr:" search and
                    // 2026 as the start of the attribute data.
                    dump += "axis index:".Length + 1;
                    int logAchsNr = readNumberOf("log. axis nr:", dump);
                    dump += "log. axis nr:".Length + 1;
                    // The attribute data runs to the end of the text here, so the search window
                    // holds this axis and every axis after it.
                    scanAxisAttributes(logAchsNr, axisIndex, dump, _sTextEdit.Length);

                    dump = _sTextEdit.IndexOf(detectText, dump);
                }
            }
            catch {}

            // Link Gantryslave, doing it here allows multiple Masters per slave - that will have been checked beforehand.
            foreach (int id in _iAchsNrArray.Keys)
            {
                // A slave names its master by logical number, and that number must be a key of
                // _iAchsNrArray. If two slaves name the same master, gantrySlave keeps the slave
                // enumerated last.
                if (_iAchsNrArray[id].isGantrySlave)
                {
                    _iAchsNrArray[_iAchsNrArray[id].gantryMaster].isGantryMaster = true;
                    _iAchsNrArray[_iAchsNrArray[id].gantryMaster].gantrySlave = id;
                }
            }


		}
             
         
		/// <summary>
		/// Reads the attributes of all axes from the PosCtrlAxisData blocks (P1 = logical axis) and links
		/// gantry masters to their slaves
		/// </summary>
        void AnalyseNewAxisStructure()
        {
            int tagRef = -1;
            int endIndex = -1;
            TagInfo info = new TagInfo();

            try
            {
                // As in the old format the loop count comes from _iAchsen, not from the number of
                // blocks.
                for (int i = 0; i < _iAchsen; i++)
                {
                    // Each call returns the next PosCtrlAxisData block, with the logical axis in
                    // info.P1 and the block end in endIndex; -1 means no more blocks.
                    int startIndex = findNextIndexInTagList("PosCtrlAxisData#B#", ref tagRef, ref info, ref endIndex);
                    if (startIndex == -1)
                        break;

                    // The last block runs to the end of the text.
                    if (endIndex == -1)
                        endIndex = _sTextEdit.Length;

                    // A block whose axis index cannot be read is skipped.
                    try
                    {
                        int axisIndex = readNumberOf("axis index:", startIndex);
                        // Unlike the old format, the attribute search is limited to this block,
                        // and the logical axis number comes from the tag, not from the text.
                        scanAxisAttributes(info.P1, axisIndex, startIndex, endIndex);
                    }
                    catch {}
                }

                // Link Gantryslave, as in the old format. A master number that is no known axis ends
                // the linking here.
                foreach (int id in _iAchsNrArray.Keys)
                {
                    if (_iAchsNrArray[id].isGantrySlave)
                    {
                        _iAchsNrArray[_iAchsNrArray[id].gantryMaster].isGantryMaster = true;
                        _iAchsNrArray[_iAchsNrArray[id].gantryMaster].gantrySlave = id;
                    }
                }
            }
            catch {}
        }

		/// <summary>
		/// Stores the attributes of one axis in _iAchsNrArray, read from its data between startIndex and
		/// endIndex
		/// </summary>
        void scanAxisAttributes(int logAchsNr, int axisIndex, int startIndex, int endIndex)
        {
            // The entry is stored before the fields are read, so an axis with damaged data is still
            // listed, with the fields read so far.
            AxisAttributes anAttribute = new AxisAttributes(axisIndex);
            // fileIndex is the start of the axis' data and is used later as the tree position of
            // this axis.
            anAttribute.fileIndex = startIndex;
            // Assigning by key replaces any earlier entry with the same logical number, together
            // with its display data and link history.
            _iAchsNrArray[logAchsNr] = anAttribute;

            // Only this axis' data is searched, so a missing field is not taken from the next axis.
            String block = _sTextEdit.Substring(startIndex, endIndex - startIndex);
            int dump;

            try
            {
                // Fields are read in this order from block; a read that throws ends the reads,
                // leaving later fields at their defaults.
                anAttribute.axisType     = readNumberOf("axis_type:", ref block);
                anAttribute.driveType    = readNumberOf("drive_type:", ref block);
                // Mode and state bits are written in hex (0x...).
                anAttribute.axisMode     = (int)readNumberInt64_B("axis_mode:", null, 0, out dump, 16, ref block);
                anAttribute.axisCtrl     = (int)readNumberInt64_B("axis_ctrl:", null, 0, out dump, 16, ref block);
                anAttribute.conf_link_to = readNumberOf("conf_link_to:", ref block);
                anAttribute.act_link_to  = readNumberOf("act_link_to:", ref block);

                // A gantry slave names its master, 0 means the axis is no gantry slave.
                anAttribute.gantryMaster  = readNumberOf("gantry_master:", ref block);
                // Example: a gantry_master of 4 marks this axis as slave of axis 4.
                anAttribute.isGantrySlave = (anAttribute.gantryMaster != 0);
                // The label's offset inside block plus startIndex gives its position in the whole
                // text. For example, startIndex 4000 and offset 250 give 4250, which the gantry
                // tree node selects.
                anAttribute.gantryLinkedToFileIndex = startIndex + block.IndexOf("gantry_master:");

                // A coupling master of 0 marks an unused coupling slot.
                for (int i = 0; i < anAttribute.ax_couplingmaster.Length; ++i)
                {
                    // Slot i reads labels with i inserted, e.g. "coupling[1].master:" and
                    // "coupling[1].mode:"; the number of slots is the length of ax_couplingmaster.
                    anAttribute.ax_couplingmaster[i] = readNumberOf("coupling[" + i + "].master:", ref block);
                    anAttribute.ax_couplingmode[i]   = readNumberOf("coupling[" + i + "].mode:", ref block);
                    if (anAttribute.ax_couplingmaster[i] != 0)
                        anAttribute.ax_coupling = true;
                }
            }
            catch {}
        }

        /// <summary>
        /// Adds display data (LR index and channel) and per-channel axis positions to existing
        /// _iAchsNrArray entries, and in the old format also reads the suspend data. The new format
        /// finds the blocks by tag; the old format finds them by header text in the log's language.
        /// </summary>
        void scanAxisStructureExt()
        {
			String detectText;
			int detectTextIndex;
			int endBlock;

            if (_newFormat)
            {
                // Only a missing start tag returns; the end tag position is used as found.
                detectTextIndex = findIndexInTagList("PosCtrlDisplay#B");
                endBlock = findIndexInTagList("PosCtrlDisplay#E");

                if (detectTextIndex == -1)
                {
                    return;
                }
            }
            else
            {
                if (_bDeutsch)
                {
                    detectText = "LR : ANZEIGEDATEN";
                }
                else
                {
                    detectText = "LR : DISPLAY-DATA";
                }

                detectTextIndex = _sTextEdit.IndexOf(detectText);

                if (detectTextIndex == -1)
                {
                    return;
                }

                // The display block ends at the axis-interface header or, without one, at the end
                // of the text.
                endBlock = o_detectEndOfBlock("LR : ACHSSPEZIFISCHE SCHNITTSTELLEN", "LR : AXIS SPEC. INTERFACE", detectTextIndex);
			}

            try
            {
                // The table rows start four lines below the header line. start is the character
                // just before that line and end the character just before the end-block line.
                // Pieces that do not split into six fields are ignored.
                int idx_0 = _pRitchTextBox.GetLineFromCharIndex(detectTextIndex);
                int start = _pRitchTextBox.GetFirstCharIndexFromLine(idx_0 + 4) - 1;

                int idx_1 = _pRitchTextBox.GetLineFromCharIndex(endBlock);
                int end = _pRitchTextBox.GetFirstCharIndexFromLine(idx_1) - 1;

                String[] tokens = _sTextEdit.Substring(start, end - start).Split(SEP_Ln);

                foreach (string line in tokens)
                {
                    string[] numbers = line.Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
                    // Only rows with exactly six fields are used: field 0 is the LR index, field 4
                    // the channel and field 5 the logical axis. Example: a row "3 0 0 0 1 12"
                    // gives axis 12 LR index 3 and channel 1.
                    if (numbers.Length == 6)
                    {
                        int lrIndex = int.Parse(numbers[0]);
                        int logAxis = int.Parse(numbers[5]);
                        int channel = int.Parse(numbers[4]);

                        // Rows with channel 0 or axis 0 are not assigned. A logical axis without
                        // an entry, or a field that is not an integer, throws and ends the whole
                        // table, since the catch is outside the loop.
                        if (channel != 0 && logAxis != 0)
                        {
                            _iAchsNrArray[logAxis].LrIndex = lrIndex;
                            _iAchsNrArray[logAxis].channel = channel;
                            // Every axis of this table gets the header position, not the position
                            // of its own row.
                            _iAchsNrArray[logAxis].LRDisplayFileIndex = detectTextIndex;
                        }
                    }
                }
            }
            catch { }


			// Channel numbers run from 1 to _iKanaele and are mapped through mChannelIndexTable to
			// the channel index that names their blocks. Every number in that range must be a key.
			for (int channelNr=1; channelNr<=_iKanaele; ++channelNr) {
                int channelIndex = mChannelIndexTable[channelNr];

				if (_newFormat)
				{
					// A channel without its block is skipped, not treated as an error.
					detectTextIndex = findIndexInTagList("BAHNAxisInterfaces#B#" + channelIndex.ToString());

                    if (detectTextIndex == -1)
                    {
                        continue;
                    }

					endBlock = findIndexInTagList("BAHNAxisInterfaces#E#" + channelIndex.ToString());
				}
				else
				{
					if (_bDeutsch) {
						detectText = "BAHN : ACHSSPEZIFISCHE SCHNITTSTELLEN KANAL-NR.:  "+channelIndex.ToString();
					} else {
						detectText = "BAHN : AXIS-POSITION  CHANNEL-NO.:  "+channelIndex.ToString(); 
					} 

					detectTextIndex = _sTextEdit.IndexOf(detectText);

                    if (detectTextIndex == -1)
                    {
                        continue;
                    }

                    // Both end headers begin with the same text as this header, so without this
                    // advance the block would end at its own header.
                    detectTextIndex += detectText.Length;

					int ls1 = o_detectEndOfBlock("BAHN : ACHSPOSITIONEN  KANAL-NR.:","BAHN : AXIS-POSITION  CHANNEL-NO.", detectTextIndex);
					int ls2 = o_detectEndOfBlock("BAHN : ACHSSPEZIFISCHE SCHNITTSTELLEN KANAL-NR.","BAHN : AXIS SPEC. INTERFACE  CHANNEL-NO.", detectTextIndex);
					// The block ends at whichever of the two following headers comes first, or at
					// the end of the text.
					if (ls1 < ls2) {
						endBlock = ls1;
					} else { 
						endBlock = ls2;
					}
				}

                try
                {
                    int idx_0 = _pRitchTextBox.GetLineFromCharIndex(detectTextIndex);
                    // Here the rows start five lines below the header line.
                    int start = _pRitchTextBox.GetFirstCharIndexFromLine(idx_0 + 5) - 1;

                    int idx_1 = _pRitchTextBox.GetLineFromCharIndex(endBlock);
                    int end = _pRitchTextBox.GetFirstCharIndexFromLine(idx_1) - 1;

                    String[] tokens = _sTextEdit.Substring(start, end - start).Split(SEP_Ln);

                    foreach (string line in tokens)
                    {
                        string[] numbers = line.Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
                        // Field 0 is the axis' index within the channel and field 1 the logical
                        // axis; further fields are ignored. Example: a row starting with 2 and 7
                        // in the block of channel index 3 sets axis 7 to channel 3 and channel
                        // index 2.
                        if (numbers.Length >= 2)
                        {
                            int chanIdx = int.Parse(numbers[0]);
                            int logAxis = int.Parse(numbers[1]);

                            // This overwrites the channel set from the display data for the same
                            // axis.
                            _iAchsNrArray[logAxis].channel = channelIndex;
                            _iAchsNrArray[logAxis].channelIndex = chanIdx;
                            _iAchsNrArray[logAxis].AxisPosFileIndex = detectTextIndex;
                        }
                    }
                }
                catch { }
            }

			if (!_newFormat) //retain data not in LogFileV2
				o_scanRetainData();
        }


		/// <summary>
		/// Reads the suspend data of the axes into _iAchsNrArray
		/// </summary>
        void o_scanRetainData()
        {
            try
            {
                String retainHeader;

                if (_bDeutsch)
                {
                    retainHeader = "LR : ACHSSPEZ. DIAGNOSEDATEN";
                }
                else
                {
                    retainHeader = "LR : AXIS SPEC. DIAGNOSES DATA";
                }

                // The suspend data is looked for first in the axis diagnosis block, the same
                // header the axis-structure scan starts from.
                int dump = _sTextEdit.IndexOf(retainHeader);
                if (dump == -1)
                {
                    return;
                }

                dump += retainHeader.Length;
                // That block ends at the retain header, or at the end of the text.
                int endBlock = o_detectEndOfBlock("LR : ACHSSPEZ. RETAIN DIAGNOSEDATEN", "LR : AXIS SPEC. RETAIN DIAGNOSES DATA", dump);

                int offsetAfterPosValues;
                // Only the out position of this read is used. If it lies past the end of the
                // diagnosis block, the suspend data sits in the retain block instead, and the scan
                // restarts at the retain header.
                readNumberOf("suspend_axis_data[0].channel:", dump, out offsetAfterPosValues);
                if (offsetAfterPosValues > endBlock)
                {
                    if (_bDeutsch)
                    {
                        retainHeader = "LR : ACHSSPEZ. RETAIN DIAGNOSEDATEN";
                    }
                    else
                    {
                        retainHeader = "LR : AXIS SPEC. RETAIN DIAGNOSES DATA";
                    }

                    dump = _sTextEdit.IndexOf(retainHeader);
                }
                for (int axisIndex = 0; axisIndex < _iAchsen; ++axisIndex)
                {
                    // Each "log. axis nr:" read moves dump on, so the i-th label found belongs to
                    // the i-th axis; scanSuspendData then reads that axis' fields from there.
                    int logAchsNr = readNumberOf("log. axis nr:", dump, out dump);
                    scanSuspendData(logAchsNr, dump);
                }
            }
            catch {}
        }

		/// <summary>
		/// Reads the suspend data of the axes from the PosCtrlAxisRetainData blocks (P1 = logical axis)
		/// into _iAchsNrArray
		/// </summary>
        void AnalyseNewRetainData()
        {
            int tagRef = -1;
            int endIndex = -1;
            TagInfo info = new TagInfo();

            try
            {
                while (true)
                {
                    int startIndex = findNextIndexInTagList("PosCtrlAxisRetainData#B#", ref tagRef, ref info, ref endIndex);
                    if (startIndex == -1)
                        break;

                    // Retain data of an axis without PosCtrlAxisData block has no axis to go to.
                    if (_iAchsNrArray.ContainsKey(info.P1))
                        scanSuspendData(info.P1, startIndex);
                }
            }
            catch {}
        }

        /// <summary>
        /// Rebuilds the linkedTo list of one axis from its cmd_pos_req and suspend_axis_data slots,
        /// keeping only slots with a non-zero time. logNr must be a key of _iAchsNrArray. The first
        /// lookup happens before the try, so a missing key reaches the caller.
        /// </summary>
        void scanSuspendData(int logNr, int startIndex)
        {
            _iAchsNrArray[logNr].linkedTo.Clear();
            // The header position is kept because the suspend slots below are searched from it
            // again.
            int retainHeaderIndex = startIndex;
            try
            {
                // The five cmd_pos_req slots are read as a chain: channel, link_to and time of
                // slot 0, then slot 1, and so on, each read starting where the previous one ended.
                for (int i = 0; i < 5; ++i)
                {
                    ////// cmd_pos_req
                    int channel = this.readNumberOf("cmd_pos_req[" + i + "].channel:", startIndex, out startIndex);
                    // chan_index keeps the position returned by the channel read and goes into the
                    // link entry.
                    int chan_index = startIndex;
                    int linkTo = this.readNumberOf("cmd_pos_req[" + i + "].link_to:", startIndex, out startIndex);
                    long time = this.readNumberInt64("cmd_pos_req[" + i + "].time:", startIndex, out startIndex);

                    // A time of 0 marks an unused slot. Inserting at the front reverses the order:
                    // with slots 0, 2 and 3 in use, the list reads 3, 2, 0.
                    if (time != 0)
                    {
                        _iAchsNrArray[logNr].linkedTo.Insert(0, new AxisLinkInfo(AxisLinkInfo.SubType.cmd_pos_req,
                                                                                channel, channel,   // not handled, seem to be redundant information to channel with channel index == information source!?
                                                                                logNr, linkTo, linkTo, // not handled
                                                                                i /* loopIndex*/, time, chan_index));
                    }
                }

                startIndex = retainHeaderIndex;

                // valueCh2 and valueLT2 hold the last non-zero channel and link_to seen, so a slot
                // whose own value is 0 carries the value of a higher slot.
                int valueCh = 0, valueCh2 = 0;
                int valueLT = 0, valueLT2 = 0;

                // Slots are read from 7 down to 0, each searched from the header rather than
                // chained. Because each goes to the front, the list ends up as slots 0 to 7 ahead
                // of the cmd_pos_req entries. Example: slot 7 with channel 2 and slot 6 with
                // channel 0 give slot 6 a valueCh2 of 2.
                for (int i = 7; i >= 0; --i)
                {
                    ////// suspend_axis_data
                    int tmpValue_1 = this.readNumberOf("suspend_axis_data[" + i + "].channel:", startIndex, out valueCh);
                    if (tmpValue_1 != 0) valueCh2 = tmpValue_1;
                    int chan_index = valueCh;
                    int tmpValue_2 = this.readNumberOf("suspend_axis_data[" + i + "].link_to:", startIndex, out valueLT);
                    if (tmpValue_2 != 0) valueLT2 = tmpValue_2;
                    long time = this.readNumberInt64("suspend_axis_data[" + i + "].time:", startIndex, out valueCh);
                    if (time != 0)
                    {
                        _iAchsNrArray[logNr].linkedTo.Insert(0, new AxisLinkInfo(AxisLinkInfo.SubType.suspend_axis_data, 
                                                                                tmpValue_1, valueCh2,   
                                                                                logNr, tmpValue_2, valueLT2,
                                                                                i /* loopIndex*/, time, chan_index ));
                    }
                }
            }
            catch {}
        }

        /// <summary>
        ///  Erzeugt TreeEintrge mit den Fehlermeldungen des Kanals
        /// </summary>
        /// <param name="nodecollTV_2">Knoten , an dem die Eintrge angehngt werden</param>
        /// <param name="kanalNr">Meldungen mit dem Kanal</param>
        void ShowErrorInfoOfChannel(TreeNodeCollection nodecollTV_2, int kanalNr)
        {
            IndexTreeNode ittErrNode;

            // Messages are matched on Channel. Each node gets both BFStateFlag values through
            // AddDependencyFor and kanalNr as its channel dependency. With no stored messages
            // nothing is added.
            foreach (long time in _ErrorTimestampLists.Keys)
                foreach (BFErrorAttribute errmsg in _ErrorTimestampLists[time])
                {
                    if (kanalNr == errmsg.Channel)
                    {
                        ittErrNode = new IndexTreeNode(errmsg);
                        ittErrNode.AddDependencyFor = BFStateFlag.CHANNEL_BF_ERROR;
                        ittErrNode.AddDependencyFor = BFStateFlag.WAIT_ERR_CONTINUE;
                        ittErrNode.DependencyId = kanalNr;
                        ittErrNode.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
                        nodecollTV_2.Add(ittErrNode);
                    }
                }
        }



        /// <summary>
        ///  Erzeugt TreeEintrge mit den Fehlermeldungen an den Kanal  (Sender)
        /// </summary>
        /// <param name="nodecollTV_2">Knoten , an dem die Eintrge angehngt werden</param>
        /// <param name="kanalNr">Meldungen vom bzw. an diesen Kanal</param>
        void ShowErrorInfoOfSenderChannel(TreeNodeCollection nodecollTV_2, int kanalNr)
        {
            IndexTreeNode ittErrNode;

            // Matches on mSendID instead of Channel. In this code mSendID is set in
            // AnalyseNewErrorInfo, from P1 of the ErrorList block. Apart from that it builds the
            // same nodes as ShowErrorInfoOfChannel.
            foreach (long time in _ErrorTimestampLists.Keys)
                foreach (BFErrorAttribute errmsg in _ErrorTimestampLists[time])
                {
                    if (kanalNr == errmsg.mSendID)
                    {
                        ittErrNode = new IndexTreeNode(errmsg);
                        ittErrNode.AddDependencyFor = BFStateFlag.CHANNEL_BF_ERROR;
                        ittErrNode.AddDependencyFor = BFStateFlag.WAIT_ERR_CONTINUE;
                        ittErrNode.DependencyId = kanalNr;
                        ittErrNode.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
                        nodecollTV_2.Add(ittErrNode);
                    }
                }
        }


        /// <summary>
        ///  Erzeugt TreeEintrge mit den Fehlermeldungen der System-Kanle (0,2,4)
        /// </summary>
        /// <param name="nodecollTV_2">Knoten , an dem die Eintrge angehngt werden</param>
        void ShowErrorInfoOfSysChannels(TreeNodeCollection nodecollTV_2)
        {
            IndexTreeNode ittErrNode;

            // A message is listed when its Channel is non-zero and is not one of the channel
            // indices in mChannelIndexTable. Example: with indices 1 and 3, a message on channel 2
            // is listed. These nodes carry no dependencies.
            foreach (long time in _ErrorTimestampLists.Keys)
                foreach (BFErrorAttribute errmsg in _ErrorTimestampLists[time])
                {
                    if (errmsg.Channel != 0 && !mChannelIndexTable.ContainsValue(errmsg.Channel))
                    {
                        ittErrNode = new IndexTreeNode(errmsg);
                        nodecollTV_2.Add(ittErrNode);
                    }
                }
        }

        /// <summary>
        ///  Erzeugt TreeEintrge mit den Fehlermeldungen einer vorgegebenen Nummer
        ///  Fehler ausser Gruppe 237
        /// </summary>
        /// <param name="nodecollTV_2">Knoten , an dem die Eintrge angehngt werden</param>
        /// <param name="FehlerNrStart">erste Fehlernummer .. </param>
        /// <param name="FehlerNrEnde">.. letzte Fehlernummer</param>
        void ShowErrorInfoOfErrRegion(TreeNodeCollection nodecollTV_2, int FehlerNrStart, int FehlerNrEnde)
        {
            // No dependency list is passed, and RNTYPE_OTHER is used as the node type.
            ShowErrorInfoOfErrRegion(nodecollTV_2, FehlerNrStart, FehlerNrEnde, null, ResolveNodeType.RNTYPE_OTHER);
        }

        /// <summary>
        ///  Erzeugt TreeEintrge mit den Fehlermeldungen einer vorgegebenen Nummer
        ///  Fehler ausser Gruppe 237
        /// </summary>
        /// <param name="nodecollTV_2">Knoten , an dem die Eintrge angehngt werden</param>
        /// <param name="FehlerNrStart">erste Fehlernummer .. </param>
        /// <param name="FehlerNrEnde">.. letzte Fehlernummer</param>
        void ShowErrorInfoOfErrRegion(TreeNodeCollection nodecollTV_2, int FehlerNrStart, int FehlerNrEnde, ArrayList depListFor, ResolveNodeType resType)
        {
            IndexTreeNode ittErrNode;
            IndexTreeNode prevErrNode = null;

            foreach (long time in _ErrorTimestampLists.Keys)
                foreach (BFErrorAttribute errmsg in _ErrorTimestampLists[time])
                {
                    // Both bounds are inclusive: a range of 1000 to 1999 takes IDs 1000 and 1999.
                    if ((errmsg.mID >= FehlerNrStart) && (errmsg.mID <= FehlerNrEnde))
                    {
                        ittErrNode = new IndexTreeNode(errmsg);
                        ittErrNode.AddDependencyListFor(depListFor, errmsg.mID, resType);
                        nodecollTV_2.Add(ittErrNode);
                        if (prevErrNode != null)
                        {
                            // Each node's end is set to the position of the next matching message,
                            // so a node spans the log text up to it; the last node's EndPosition
                            // is not set here.
                            prevErrNode.EndPosition = errmsg.Index;
                        }
                        prevErrNode = ittErrNode;
                    }
                }
        }

        /// <summary>
        /// Collects every stored message except those with ID 270076 or 270070 and those of the
        /// start-up list, in the order the timestamp lists are walked.
        /// </summary>
        ArrayList ErrorListNoResetsNoStartups()
        {
            ArrayList list = new ArrayList();

            foreach (long time in _ErrorTimestampLists.Keys)
                foreach (BFErrorAttribute errmsg in _ErrorTimestampLists[time])
                {
                    if ((errmsg.mID != 270076) &&
                        (errmsg.mID != 270070) &&
                        (!errmsg.mStartup))
                    {
                        list.Add(errmsg);
                    }
                }

            return list;
        }


        /// <summary>
        ///  Erzeugt TreeEintrge Fehlerausschnitten des Startups
        /// </summary>
        /// <param name="nodecollTV_2">Knoten , an dem die Eintrge angehngt werden</param>
        void ShowErrorInfoOfStartup(TreeNodeCollection nodecollTV_2)
        {
            IndexTreeNode ittErrNode;
            IndexTreeNode prevErrNode = null;

            foreach (long time in _ErrorTimestampLists.Keys)
                foreach (BFErrorAttribute errmsg in _ErrorTimestampLists[time])
                {
                    // In this code mStartup is set by AnalyseNewErrorInfo, from a P2 of 1. End
                    // positions are chained as in ShowErrorInfoOfErrRegion.
                    if (errmsg.mStartup)
                    {
                        ittErrNode = new IndexTreeNode(errmsg);
                        nodecollTV_2.Add(ittErrNode);
                        if (prevErrNode != null)
                        {
                            prevErrNode.EndPosition = errmsg.Index;
                        }
                        prevErrNode = ittErrNode;
                    }
                }
        }

        /// <summary>
        /// Returns the channel number contained in the tag if the tag refers to a channel (e.g. BFBufInfo), otherwise returns -1. 
        /// A more speaking name for this method would be GetTagChannel.
        /// </summary>
        /// <param name="tagString">The tag string</param>
        /// <returns></returns>
        public int GetChannelOfErrorInfo(string tagString)
        {
            return getTagTokens(tagString).P1;
        }

        void ShowReadingStatus(String statusType)
        {
            // The text is formatted with FileReader.TranslatedText as format provider and handed
            // to OnLabelUpdate.
            EventArgString args = new EventArgString(String.Format(new FileReader.TranslatedText(), ".... {0} {1} ....", "Statusprefix", statusType));
            this.OnLabelUpdate(this, args);
        }

        void ShowReadingStatus(String statusType, int index, int maxindex)
        {
            // Same as the short form, with the current index and maxindex added.
            EventArgString args = new EventArgString(String.Format(new FileReader.TranslatedText(), ".... {0} {1} {2} {3} {4} ....", "Statusprefix", statusType, index, "von", maxindex));
            this.OnLabelUpdate(this, args);
        }

        public static string GetTranslatedString(string text)
        {
            // Null or empty text gives "" without a resource lookup.
            if (String.IsNullOrEmpty(text))
                return "";
            String trans = _resMgr.GetString(text);
            // A key missing from the resources comes back unchanged, e.g. "Log. Achse" stays "Log.
            // Achse" when no translation exists.
            return trans == null ? text : trans;
        }

        /// <summary>
        /// Label of a logical number: "Log. Spindel" + number for a logical spindle, else "Log. Achse" +
        /// number
        /// </summary>
        string AxisOrSpindleName(int logNr)
        {
            // Example: with 5 in _iLogSpdlNrArray, 5 gets the spindle label and 6 the axis label,
            // each with the number appended directly.
            if (Array.Exists(_iLogSpdlNrArray, x => x == logNr))
                return GetTranslatedString("Log. Spindel") + logNr;
            return GetTranslatedString("Log. Achse") + logNr;
        }

		/// <summary>
		/// Bringt die LA-Nummern aus dem logfile.txt zum Vorschein  
		/// </summary>
		/// <param name="nodecollTV_2">Knoten, an dem die Eintrge angehangen werden</param>
        void ShowAnalyseAxisConfig(TreeNodeCollection nodecollTV_2)
        {
            String strLetzter = GetTranslatedString("aktuell:");

			// With no axes no tree is built. Otherwise six sections are added, and some of them
			// may stay empty.
			if (_iAchsNrArray.Keys.Count == 0)
				return;

            TreeNodeCollection nodecollest_1 = nodecollTV_2.addTreeNode("Log. Nummer (>link_to) -> [Achsindex] Achstyp/Drivetyp");
            TreeNodeCollection nodecollest_2;
            TreeNodeCollection nodecollest_3;

            IndexTreeNode ittNode;

            foreach (int logAxisNr in _iAchsNrArray.Keys)
            {
                // Example: axis 12 with axis index 3 and conf_link_to 0 gives "12 () -> [3] "
                // followed by axis and drive type; with conf_link_to 14 it reads "12 (>14)  -> [3]
                // " instead.
                int e = _iAchsNrArray[logAxisNr].axisIndex;
                // The axis' tag position goes to GetAxisMode and GetAxisState for their child
                // nodes, while the mode and ctrl nodes themselves point at fileIndex.
                int fileIndex = this.findIndexInTagList("[##PosCtrlAxisData#B#" + logAxisNr + "#");
                if (_iAchsNrArray[logAxisNr].conf_link_to == 0)
                    ittNode = new IndexTreeNode(logAxisNr + " () -> [" + e.ToString() + "] "
                        + _iAchsNrArray[logAxisNr].GetAxesType() + " / " + _iAchsNrArray[logAxisNr].GetDriveType(), true);
                else
                    ittNode = new IndexTreeNode(logAxisNr + " (>" + _iAchsNrArray[logAxisNr].conf_link_to + ")  -> [" + e.ToString() + "] "
                        + _iAchsNrArray[logAxisNr].GetAxesType() + " / " + _iAchsNrArray[logAxisNr].GetDriveType(), true);
                ittNode.Position = _iAchsNrArray[logAxisNr].fileIndex;
                nodecollest_2 = nodecollest_1.addTreeNode(ittNode);

                // Mode and ctrl are shown in lower-case hex, e.g. 4660 as "0x1234", and each is
                // expanded into child nodes by the AxisAttributes methods.
                ittNode = new IndexTreeNode(String.Format("{0} 0x{1}", "Achsmode: ", _iAchsNrArray[logAxisNr].axisMode.ToString("x")), true);
                ittNode.Position = _iAchsNrArray[logAxisNr].fileIndex;
                nodecollest_3 = nodecollest_2.addTreeNode(ittNode);
                _iAchsNrArray[logAxisNr].GetAxisMode(nodecollest_3, fileIndex);
                ittNode.Expand();
                ittNode = new IndexTreeNode(String.Format("{0} 0x{1}", "AchsCtrl: ", _iAchsNrArray[logAxisNr].axisCtrl.ToString("x")), true);
                ittNode.Position = _iAchsNrArray[logAxisNr].fileIndex;
                nodecollest_3 = nodecollest_2.addTreeNode(ittNode);
                _iAchsNrArray[logAxisNr].GetAxisState(nodecollest_3, fileIndex);
                ittNode.Expand();
            }

            nodecollest_1 = nodecollTV_2.addTreeNode("Gantry Master -> Slave");
            // Only masters are listed, once each, with the single slave stored in gantrySlave.
            foreach (int logAxisNr in _iAchsNrArray.Keys)
            {
                AxisAttributes axesInfo = _iAchsNrArray[logAxisNr];
                if (axesInfo.isGantryMaster)
                {
                    ittNode = new IndexTreeNode(GetTranslatedString("Log. Achse") + logAxisNr + " -> " + GetTranslatedString("Log. Achse") + axesInfo.gantrySlave);
                    ittNode.Position = axesInfo.gantryLinkedToFileIndex;
                    ittNode.selectLine = true;
                    nodecollest_1.Add(ittNode);
                }
            }

            nodecollest_1 = nodecollTV_2.addTreeNode("JogOfPath: Log.Nummer (>link_to) -> Zustand");
            // The JogOfPath section header is always added. It is filled only when at least one
            // axis has a conf_link_to above 0, and then every axis is listed.
            bool linkingFound = false;
            foreach (int logAxisNr in _iAchsNrArray.Keys)
            {
                if (_iAchsNrArray[logAxisNr].conf_link_to > 0)
                {
                    linkingFound = true;
                    break;
                }
            }
            if (linkingFound)
            {
                foreach (int logAxisNr in _iAchsNrArray.Keys)
                {
                    AxisAttributes axisData = _iAchsNrArray[logAxisNr];
                    String state = "";
                    // An act_link_to equal to the axis itself gives Active, and 0 gives Not
                    // linked. Another axis gives Suspended when that axis has a non-zero
                    // act_link_to, otherwise the error form. Example: axis 5 with act_link_to 7,
                    // where axis 7 has act_link_to 7, is Suspended. The linked axis must be a key
                    // of _iAchsNrArray.
                    if (logAxisNr != axisData.act_link_to)
                    {
                        if (axisData.act_link_to != 0)
                            if (_iAchsNrArray[axisData.act_link_to].act_link_to != 0)
                                state = "Suspended";
                            else
                                state = "Suspended (Error: " + axisData.act_link_to + " not linked)";
                        else
                            state = "Not linked";
                    }
                    else
                        state = "Active";

                    if (_iAchsNrArray[logAxisNr].conf_link_to == 0)
                        ittNode = new IndexTreeNode(logAxisNr + " () -> " + state);
                    else
                        ittNode = new IndexTreeNode(logAxisNr + " (>" + axisData.conf_link_to + ") -> " + state);

                    // The node points at the axis' JogOfPath tag when there is one, else at the
                    // axis data.
                    ittNode.Position = findIndexInTagList("#F#JogOfPath#B#2#" + logAxisNr);
                    if (ittNode.Position == -1)
                        ittNode.Position = axisData.fileIndex;
                    ittNode.selectLine = true;

                    nodecollest_2 = nodecollest_1.addTreeNode(ittNode);
                }
            }

            nodecollest_1 = nodecollTV_2.addTreeNode("Achskopplung Slave (Kanal) <- Master (Kanal): Mode");
            foreach (int logAxisNr in _iAchsNrArray.Keys)
            {
                AxisAttributes axisData = _iAchsNrArray[logAxisNr];

                // ax_coupling is set by scanAxisAttributes when any coupling slot has a non-zero
                // master.
                if (axisData.ax_coupling)
                {
                    ittNode = new IndexTreeNode(GetTranslatedString("Log. Achse") + logAxisNr + " (" + axisData.ChannelLinkToString() + ")");

                    ittNode.Position = axisData.fileIndex;
                    ittNode.selectLine = true;
                    nodecollest_2 = nodecollest_1.addTreeNode(ittNode);
                    for (int idx = 0; idx < axisData.ax_couplingmaster.Length; idx++)
                    {
                        if (axisData.ax_couplingmaster[idx] != 0)
                        {
                            // Each non-zero master must itself be a key of _iAchsNrArray.
                            AxisAttributes masterAxisData = _iAchsNrArray[axisData.ax_couplingmaster[idx]];

                            ittNode = new IndexTreeNode("<- " + GetTranslatedString("Log. Achse") + axisData.ax_couplingmaster[idx] + " (" + masterAxisData.ChannelLinkToString() + "): " + axisData.GetCouplingMode(idx));
                            // Points at the first "coupling[" text after the axis data start, the
                            // same position for every master of this axis.
                            ittNode.Position = _sTextEdit.IndexOf("coupling[", axisData.fileIndex);
                            ittNode.selectLine = true;
                            nodecollest_2.Add(ittNode);
                        }
                    }
                }
            }

            nodecollest_1 = nodecollTV_2.addTreeNode("Kanal: [Kanalindex] -> [Achsindex] Log. Nummer");
            // Axes are grouped by channel and ordered by their index within the channel by trying
            // every index from 0 to _iAchsen - 1 against every axis. An axis whose channel index
            // lies outside that range is not listed.
            for (int channelNr = 1; channelNr <= _iKanaele; ++channelNr)
            {
                int channelIndex = mChannelIndexTable[channelNr];
                ittNode = new IndexTreeNode(channelNr.ToString());

                ittNode.Position = findIndexInTagList("#F#JogOfPath#B#1#" + channelNr);
                nodecollest_2 = nodecollest_1.addTreeNode(ittNode);
                for (int chAxisNr = 0; chAxisNr < _iAchsen; ++chAxisNr)
                {
                    foreach (int logAxisNr in _iAchsNrArray.Keys)
                    {
                        AxisAttributes axisData = _iAchsNrArray[logAxisNr];

                        if (axisData.channel == channelIndex)
                            if (axisData.channelIndex == chAxisNr)
                            {
                                // An LrIndex of -1 shows the axis as not linked; the first format
                                // string goes through translation, the second does not.
                                if (axisData.LrIndex != -1)
                                {
                                    ittNode = new IndexTreeNode(String.Format(GetTranslatedString("[{0:d}] -> [{1:d}] {2:d}"),
                                                axisData.channelIndex, _iAchsNrArray[logAxisNr].axisIndex, axisData.GetLinkInfo(logAxisNr)));
                                }
                                else
                                {  // axisData.LrIndex == -1
                                    ittNode = new IndexTreeNode(String.Format("[{0:d}] -> Not linked [{1:d}] {2}",
                                                axisData.channelIndex, _iAchsNrArray[logAxisNr].axisIndex, axisData.GetLinkInfo(logAxisNr)));
                                }
                                ittNode.Position = axisData.AxisPosFileIndex;
                                ittNode.selectLine = true;

                                nodecollest_2.addTreeNode(ittNode);
                            }
                    }
                }
            }

            nodecollest_1 = nodecollTV_2.addTreeNode("Linkhistory: [LRindex] -> Log. Nummer");
            foreach (int logAxisNr in _iAchsNrArray.Keys)
            {
                AxisAttributes axisData = _iAchsNrArray[logAxisNr];

                // Each axis shows its current LR index, or "[-]" without one, and points at the
                // display-data header.
                if (axisData.LrIndex != -1)
                {
                    ittNode = new IndexTreeNode(String.Format(GetTranslatedString("[{0:d}] -> " + strLetzter + " {1:d}"), axisData.LrIndex, axisData.GetLinkInfo(logAxisNr)));
                }
                else
                {  // axisData.LrIndex == -1
                    ittNode = new IndexTreeNode(String.Format("[-] -> {0:d}", axisData.GetLinkInfo(logAxisNr)));
                }
              
                ittNode.Position = axisData.LRDisplayFileIndex; // LRHeaderFileIndex is 0xFFFF FFFF Bug
                ittNode.selectLine = true;
                nodecollest_2 = nodecollest_1.addTreeNode(ittNode);

                if (axisData.linkedTo.Count > 0)
                {
                    for (int k = 0; k < axisData.linkedTo.Count; k++)
                    {
                        AxisLinkInfo linkInfo = (AxisLinkInfo)axisData.linkedTo[k];
                        // Only suspend entries with a non-zero mChannel are shown, in list order,
                        // which scanSuspendData leaves with slot 0 first. Each child shows the
                        // time, the channel and the link target.
                        if (linkInfo.mChannel != 0 && linkInfo.mType == AxisLinkInfo.SubType.suspend_axis_data)
                        {
                            ittNode = new IndexTreeNode(TimeBase.Singleton.asTimeStamp(linkInfo.Time) + " " + GetTranslatedString("Kanal") + linkInfo.mChannel + ": " + linkInfo.mLinkTo);
                            ittNode.Position = linkInfo.Index;
                            ittNode.selectLine = true;
                            nodecollest_2.Add(ittNode);
                        }
                    }
                }
            }
        }

        public void AnalyseAxisConfig(TreeNodeCollection treeNodes)
        {
            if (NoData(treeNodes))
                return;

            // scanAxisStructureExt must run first, because the tree shows the LR index, channels
            // and suspend data it adds. The axis entries themselves must already exist.
            scanAxisStructureExt();
            ShowAnalyseAxisConfig(treeNodes);
        }


        /// <summary>
        /// Finds the logical axis whose data contains a text position, or -1.
        /// </summary>
        int GetLogAxisNumberToPosition(int pos)
        {
            if (this._newFormat)
            {
                // New format: the tag around the position is found and its P1 taken; no tag gives
                // -1.
                Capture capAxisNum = findTagForPosition(pos);
                return capAxisNum != null ? getTagTokens(capAxisNum.ToString()).P1 : -1;
            }

            int logNr = -1;
            bool found = false;
            // Old format: keys are walked in enumeration order. The loop keeps the last axis whose
            // header lies before pos and returns it at the first axis whose header does not.
            // Example: headers at 100, 400 and 900 and pos 500 give the axis with header 400; pos
            // 50 gives -1.
            foreach (int number in _iAchsNrArray.Keys)
            {
                AxisAttributes anInfo = (AxisAttributes)_iAchsNrArray[number];
                if (pos > anInfo.legacyLRHeaderFileIndex)
                    logNr = number;
                else
                    return logNr;
                // There is exactly one axis (with smallest axis number) after last LA Display Block -> If a position is located after this axis, it belongs to this axis
            }

            if (!found) 
            {
                // The second walk uses the retain header positions in the same way; if neither
                // walk returns, the result is -1.
                foreach (int number in _iAchsNrArray.Keys)
                {
                    AxisAttributes anInfo = (AxisAttributes)_iAchsNrArray[number];
                    if (pos > anInfo.legacyRetainHeaderFileIndex)
                        logNr = number;
                    else
                        return logNr;
                    // Is not used/tested anymore, looks wrong, LegacyRetainHeaderFileIndex is 0xFFFF FFFF in all logfiles because LA Retain PLC Block is not logged
                    // and the first contained Axis 'number' is not the last axis, LA Display Block can be reordered.
                }
            }

            return -1;
        }


        /// <summary>
        /// Adds a node for each block-count trace that is a DEC entry with the same channel and
        /// block count as fktBloc and a timestamp above fktBloc.Time minus 20000. Example: a block
        /// at time 100000 takes traces with a timestamp above 80000, later ones included.
        /// </summary>
        void addDecTraceForFktBlock(TreeNodeCollection toNodes, IPOFunctionBlock fktBloc)
        {
            foreach (long time in _BlockCountTraceList.Keys)
                foreach (BlockCountTrace traceContent in _BlockCountTraceList[time])
                {
                    if (traceContent.Channel == fktBloc.Channel &&
                        traceContent.mType == BlockCountTrace.BlockCountEnum.DEC &&
                        traceContent.mBlockCount == fktBloc.mBlockCount &&
                        time > fktBloc.Time - 20000) //sicher ist sicher
                    {
                        // Each node selects its line at the trace position and shows 12 lines
                        // there.
                        IndexTreeNode itt = new IndexTreeNode(traceContent.LocalDefaultText);
                        itt.Position = traceContent.Index;
                        itt.EditNr = 1;
                        itt.selectLine = true;
                        itt.visibleLines = 12;
                        toNodes.Add(itt);
                    }
                }
        }
    }
}
