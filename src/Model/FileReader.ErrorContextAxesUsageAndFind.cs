/*
 * Builds WinForms trees from a diagnostic text log already loaded into the shared _sTextEdit
 * buffer and its tag list. AnalyseErrors lists each error with the time-stamped trace entries
 * around it. AnalyseAxesUsage merges several trace kinds into time-stamp groups. It takes each
 * channel's last logged axis set, replays the groups backwards to get the start state, then
 * replays them forwards to show the axes at each event. findAllEntries and getTreeTextAtPosition
 * map text positions to tree nodes and back. The remaining helpers create nodes tied to tag
 * positions, parse buffer lists into _IPOSpindleBufferList and unpack a file from a 7z archive
 * with an external process.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Diagdata.Model
{
	public partial class FileReader
	{
		/// <summary>
		/// Rebuilds treeNodes with one node per error returned by ErrorListNoResetsNoStartups. Each
		/// error node holds its context entries from TimeStampContext(attribute, 15, 5).
		/// _TimeStampList is replaced before the NoData check, so it is empty even when the method
		/// returns early.
		/// </summary>
		public void AnalyseErrors(TreeNodeCollection treeNodes)
		{
			_TimeStampList = new ArrayList();
			if (NoData(treeNodes)) {
				return;
			}
			
			// Old nodes are cleared only after NoData passes, so a failed check leaves the
			// previous tree in place.
			treeNodes.Clear();
			AnalyseBlockCountTrace();
			TreeNodeCollection  tvIndex;
			ArrayList errorList = ErrorListNoResetsNoStartups();
			add_LR_TimeStampsToTimeStampList();
			for (int i = 0; i < errorList.Count; i++) {
				BFErrorAttribute attribute = errorList[i] as BFErrorAttribute;
				IndexTreeNode node = new IndexTreeNode(attribute);
				tvIndex = treeNodes.addTreeNode(node);
				ArrayList contextList = TimeStampContext(attribute, 15, 5);
				for (int j = 0; j < contextList.Count; j++) {
					TimeAndIndex attributeContext = contextList[j] as TimeAndIndex;
					IndexTreeNode node2 = createColoredTimeStampNodeWithContextMarked(attributeContext, attribute);
					TreeNodeCollection  tvcontext = tvIndex.addTreeNode(node2);
					// Only context entries that are IPOFunctionBlock get the decoder trace added
					// as children. Other trace kinds stay as single nodes.
					IPOFunctionBlock fkt = attributeContext as IPOFunctionBlock;
					if (fkt != null) {
						addDecTraceForFktBlock(tvcontext, fkt);
					}
				}
			}
			// With no errors the tree holds one fixed node instead of staying empty. Its text is
			// not passed through GetTranslatedString.
			if (errorList.Count == 0) {
				treeNodes.addTreeNode("Kein Fehler");
			}
		}
		
		/// <summary>
		/// Collects axis-related traces from MCM history, channel function blocks, AXV PDUs, axis
		/// links, 270076 errors and BAHN/CHANNEL history, then groups them by time stamp. An "Alle"
		/// node lists every event. For each channel, the last logged axis set is replayed backwards
		/// to find the start state. Then one tree per channel replays the events forwards and shows
		/// which axes the channel holds and which are suspended after each event.
		/// </summary>
		public void AnalyseAxesUsage(TreeNodeCollection tvNodes)
		{
			if (NoData(tvNodes)) {
				return;
			}
			// Erfassung Achsenverwaltung
			
			// Zusammenbau der verschiedenen Trace-Typen
			List<TimeAndIndex> tai = new List<TimeAndIndex>();
			// Every MCM history entry is taken, without any filter.
			foreach (MCMHistory mcm in _MCMTrace) {
				tai.Add(mcm);
			}
			// Only function blocks flagged with mHoleAchsen take part, since only these carry axis
			// requests.
			foreach (IPOChannelFunctionBlock fb in _IPOBahnFktBlockTrace) {
				// "SET AXES_TOBE (1,2)
				// "GET AXES (<Kanalnr> {, <Achskennung>})
				if (fb.mHoleAchsen) {
					tai.Add(fb);
				}
			}
			foreach (AXV_PDU_Trace ax in _AXVPDUTrace) {
				// "BA_REL_DATA" "GA_COM_AXIS_FUNCTION" "GET_AXES" "AXES_TO_CHAN" "PUT_AXES"
				if (ax.mReceiver.IndexOf("BAHN") == 0 || ax.HoleIPOAchsen()) {
					if (ax.Text != "BF" && ax.Text != "GEBE_SCHNITTST") {
						tai.Add(ax);
					}
				}
			}
			// 280017 Zustandsaenderung fuer Achsen
			foreach (var aa in _iAchsNrArray.Keys) {
				// Axis links are scanned over every axis in _iAchsNrArray. Only the
				// suspend_axis_data subtype is kept.
				foreach (AxisLinkInfo ain in _iAchsNrArray[aa].linkedTo) {
					if (ain.mType == AxisLinkInfo.SubType.suspend_axis_data) {
						tai.Add(ain);
					}
				}
			}
			foreach (var l in _ErrorTimestampLists.Keys) {
				foreach (var err in _ErrorTimestampLists[l]) {
					// 270076(218105) Ausgabe von 1.Hauptachse_log_achs und der Mitschleppachse in BAHN und BAG nicht möglich. Die Nutzdaten sind inkonsistent.
					if (err.mID == 270076) // Nutzdaten sind inkonsistent
					{
						tai.Add(err);
					}
				}
			}
			// Only BAHN and CHANNEL history entries are kept. The class name must match exactly.
			foreach (BFHistory bh in _BFHistoryTrace) {
				string name = bh._BFClassName;
				if (name == "BAHN" || name == "CHANNEL")
				{
					tai.Add(bh);
				}
			}
			// Zusammenbau der verschiedenen Trace-Typen nach Zeitstempel gruppiert

			var timegroup =
				from traces in tai.Cast<TimeAndIndex>()
				group traces by traces.Time into time
				orderby time.Key
				select time;

			// Linked Achsen zu log_achs gruppieren
			AxesCollectionList.LinkedToAxesCollectionList linkedAxesTotal = new AxesCollectionList.LinkedToAxesCollectionList();

			// timegroup is a deferred LINQ query, so each foreach regroups tai again. Both passes
			// see the same time-sorted order because tai is not changed in between.
			foreach (var time in timegroup) {
				foreach (var th in time) {
					AxisLinkInfo l = th as AxisLinkInfo;
					// A runtime link with a non-zero target registers mLastLinkTo under the link's
					// own logical axis _logAxisNo.
					if (l != null && (0 != l.mLastLinkTo ))
					{
						linkedAxesTotal.AddLinkedAxisToLogicalNumber(l._logAxisNo, l.mLastLinkTo);
					}
				}
			}
			// Configured links go the other way round: conf_link_to is the logical number and the
			// axis key aa is the linked axis. For example, axis 7 with conf_link_to 3 calls
			// AddLinkedAxisToLogicalNumber(3, 7).
			foreach (var aa in _iAchsNrArray.Keys) {
				AxisAttributes attr = _iAchsNrArray[aa];
				if (attr.conf_link_to != 0)
				{
					linkedAxesTotal.AddLinkedAxisToLogicalNumber(attr.conf_link_to, aa);	
				}
			}

			// für jeden Kanal die Achszustände halten
			ArrayList eventsList = new ArrayList();
			// Gathers every channel number seen in any event. It is sorted later and drives both
			// the per-channel start states and the per-channel trees.
			Set channels = new Set();													// alle Kanäle
			
			tvNodes.Clear();
			IndexTreeNode top = new IndexTreeNode(GetTranslatedString("Alle"));
			TreeNodeCollection tv = tvNodes.addTreeNode(top);
			

			// The bold font marks each channel's start-state node. The italic font marks events
			// from another channel that are shown inside a channel's tree.
			var boldFont = new Font(top.TreeView.Font, FontStyle.Bold);
			var italicFont = new Font(top.TreeView.Font, FontStyle.Italic);
			// first1 to first6 start true and are passed by ref to FirstTimeStamp for the event
			// kinds below. first0 starts false and is handed to
			// createColoredTimeStampNodeWithFirstMarked for every node created in this method.
			bool first0 = false;													// 1. TS done
			bool first1 = true;
			bool first2 = true;
			bool first3 = true;
			bool first4 = true;
			bool first5 = true;
			bool first6 = true;
			// für jeden Zeitstempel
			foreach (var time in timegroup) {
				// Holds one time group's events keyed by channel and event type. The nodes at the
				// end of this group read the entries back through the same indexer. Two traces of
				// the same kind and channel in one group therefore address the same entry, and
				// later fields overwrite earlier ones.
				ChannelAxisEvents cEvents = new ChannelAxisEvents();
				AxesEvents_TimeIndex ti;
				
				// Events nach Zeitstempel
				foreach (var th in time) {
					// Reset?
					MCMHistory mcm = th as MCMHistory;
					if (mcm != null)
					{
						channels.Add(mcm.mChannel);
						ti = cEvents[mcm.mChannel, ChannelAxisEvents.EventType.MCM];
						ti.mirrorType = mcm._GetType();
						ti.Channel = mcm.mChannel;
						ti.Text = mcm.NativeStates;	
						ti.Index = mcm.Index;
						ti.Time = mcm.Time;
						ti.FirstTimeStamp(ref first1);
					}
					else
					{
						IPOChannelFunctionBlock fb = th as IPOChannelFunctionBlock;
						if (fb != null)
						{
							// "SET AXES_TOBE (1,2) GET AXES (<Kanalnr> {, <Achskennung>})
							channels.Add(fb.Channel);
							// The block's own text runs from Index to EndIndex. The three main
							// axes are read from the whole block. A result of 0 means no axis and
							// is skipped below.
							string word = _sTextEdit.Substring(th.Index, th.EndIndex - th.Index);
							string[] lines = word.Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);
							int iAchsNr1 = readNumberOf("1.Hauptachse-log_achs", ref word);
							int iAchsNr2 = readNumberOf("2.Hauptachse-log_achs", ref word);
							int iAchsNr3 = readNumberOf("3.Hauptachse-log_achs", ref word);
							ArrayList mitSchlepp = new ArrayList();
							// mehrere moeglich
							for (int cols = 0; cols < lines.Length; cols++) {
								string txt = "Mitschlepp-log_achs";
								int idx = lines[cols].IndexOf(txt);
								if (0 <= idx) {
									idx += txt.Length;
									// 1.[13]
									// 2.[13]
									if (lines[cols][idx] == '[') {
										int i = readNumberOf(txt, ref lines[cols]);
										txt = txt + "[" + i.ToString() + "]";
									}
									mitSchlepp.Add(readNumberOf(txt, ref lines[cols]));
								}
							}
							// The CallAxis event collects the requested main axes and dragged
							// axes, keyed by axis number, so the same number is stored only once.
							ti = cEvents[fb.Channel, ChannelAxisEvents.EventType.CallAxis];
							if (0 != iAchsNr1)
							{
								ti.axesCollectionList[iAchsNr1] = new AxesCollectionList.AxesCollectionItem(iAchsNr1);
							}
							if (0 != iAchsNr2)
							{
								ti.axesCollectionList[iAchsNr2] = new AxesCollectionList.AxesCollectionItem(iAchsNr2);
							}
							if (0 != iAchsNr3)
							{
								ti.axesCollectionList[iAchsNr3] = new AxesCollectionList.AxesCollectionItem(iAchsNr3);
							}
							foreach (var l in mitSchlepp) { 
								if (0 != (int)l)
								{
									ti.axesCollectionList[(int)l] = new AxesCollectionList.AxesCollectionItem((int)l);
								}
							}
 
							
							ti.mirrorType = fb._GetType();
							ti.Channel = fb.Channel;
							// The marker text "DONT CARE block count" in the block selects the
							// label for an axis request that follows a reset.
							if (-1 != word.IndexOf("DONT CARE block count")) {
								ti.Text = GetTranslatedString("Achsanforderung (nach Reset)");
							}
							else {
								ti.Text = GetTranslatedString("Achsanforderung");
							}
							ti.Index = fb.Index;
							ti.Time = fb.Time;
							ti.FirstTimeStamp(ref first2);

						}
						else {
							AXV_PDU_Trace ax = th as AXV_PDU_Trace;
							if (ax != null)
							{
								channels.Add(ax.Channel);

								// getAx is tested first, then putAx. Any other PDU becomes
								// ChangeAxes. Each PDU adds only its single mLogAxisNo to the
								// event.
								if (ax.getAx()) {
									ti = cEvents[ax.Channel, ChannelAxisEvents.EventType.GetAxes];
								} 
								else if (ax.putAx()) {
									ti = cEvents[ax.Channel, ChannelAxisEvents.EventType.PutAxes];
								}
								else {
									ti = cEvents[ax.Channel, ChannelAxisEvents.EventType.ChangeAxes];
								}
								ti.axesCollectionList[ax.mLogAxisNo] = new AxesCollectionList.AxesCollectionItem(ax.mLogAxisNo);
								ti.mirrorType = ax._GetType();
								ti.Channel = ax.Channel;
								ti.Text = ax.specificAxisChangeText();
								ti.Index = ax.Index;
								ti.Time = ax.Time;
								ti.FirstTimeStamp(ref first3);
							}
							else
							{
								AxisLinkInfo l = th as AxisLinkInfo;
								if (l != null)
								{
									// The link must name both a last channel and a last link
									// target. The event is filed under mLastChannel. mChannel 0
									// means the axes were suspended, any other value means
									// unsuspended.
									if (0 != l.mLastChannel && (0 != l.mLastLinkTo))
									{
										channels.Add(l.mLastChannel);
										if (l.mChannel == 0) {
											ti = cEvents[l.mLastChannel, ChannelAxisEvents.EventType.JogOfPathSuspend];
											ti.Text = GetTranslatedString("Supend Achsen");
										}
										else {
											ti = cEvents[l.mLastChannel, ChannelAxisEvents.EventType.JogOfPathUnsuspend];
											ti.Text = GetTranslatedString("Unsupend Achsen");
										}
										ti.axesCollectionList[l.mLastLinkTo] = new AxesCollectionList.AxesCollectionItem(l.mLastLinkTo);


										ti.mirrorType = l._GetType();
										ti.Channel = l.mLastChannel;
										ti.Index = l.Index;
										ti.Time = l.Time;
										ti.FirstTimeStamp(ref first4);
									}
								}
								else {
									// Errors reaching this point are the 270076 entries collected
									// above. They are filed under the Reset event type, which the
									// replays below treat like any other non-axis event.
									BFErrorAttribute be = th as BFErrorAttribute;
									if (be != null)
									{
										channels.Add(be.Channel);
										ti = cEvents[be.Channel, ChannelAxisEvents.EventType.Reset];
										ti.mirrorType = be._GetType();
										ti.Channel = be.Channel;
										ti.Text = be.Text;	
										ti.Index = be.Index;
										ti.Time = be.Time;
										ti.FirstTimeStamp(ref first5);
									}
									else {
										BFChannelHistory bch = th as BFChannelHistory;
										if (bch != null) {
											// "UNSUSPEND" must be tested before "SUSPEND", because
											// "UNSUSPEND" also contains "SUSPEND" and would
											// otherwise be classed as a suspend.
											if (-1 != bch.Text.IndexOf("UNSUSPEND")) {
												channels.Add(bch.Channel);
												ti = cEvents[bch.Channel, ChannelAxisEvents.EventType.ChannelUnsuspend];
											}
											else if (-1 != bch.Text.IndexOf("SUSPEND")) {
												channels.Add(bch.Channel);
												ti = cEvents[bch.Channel, ChannelAxisEvents.EventType.ChannelSuspend];
											}
											else {
												channels.Add(bch.Channel);
												ti = cEvents[bch.Channel, ChannelAxisEvents.EventType.ChannelLog];
											}
											ti.mirrorType = bch._GetType();
											ti.Channel = bch.Channel;
											ti.Text = bch.Text;	
											ti.Index = bch.Index;
											ti.Time = bch.Time;
											ti.FirstTimeStamp(ref first6);
										}
										else {
											BFHistory bh = th as BFHistory;
											if (bh != null) {
												channels.Add(bh.Channel);
												ti = cEvents[bh.Channel, ChannelAxisEvents.EventType.BahnLog];
												ti.mirrorType = bh._GetType();
												ti.Channel = bh.Channel;
												ti.Text = bh.Text;	
												ti.Index = bh.Index;
												ti.Time = bh.Time;
												
												ti.FirstTimeStamp(ref first6);
											}
										}
									}
								}	
							}
						}						
					}
				}
				// Erzeuge einen TreeNode für einen Zeitpunkt
				// 1.Eintrag 
				foreach (int chan in cEvents.ChannelKeys) {
					// Each entry of this time group becomes one node under "Alle", positioned at
					// the trace's text index.
					foreach (ChannelAxisEvents.EventType key in cEvents.TypeKeys(chan)) {
						ti = cEvents[chan, key];
						top = createColoredTimeStampNodeWithFirstMarked(ti, ref first0);
						top.Position = ti.Index;
						tv.addTreeNode(top);
					}
				}
				// Liste für alle Zeitpunkten
				eventsList.Add(cEvents);
			}

			// Liste channels sortierne
			channels.Sort();
			
			// Eventliste invertieren
			ArrayList invers = new ArrayList();
			// The reversed copy feeds the backward pass that derives the start state. eventsList
			// itself stays in time order for the forward replay.
			invers.AddRange(eventsList);
			invers.Reverse();
			
			// HoldNodes erzeugen
			const string shortAxis = "Achslink-[Gruppe] Achse s(uspended) u(nklar)";
			// Per channel: axesMap holds the start-of-file axis set, iTvMap the bold node showing
			// the last logged state, and jogMap whether the channel had any suspend or unsuspend
			// event. Every channel in channels gets an entry in all three, and the forward replay
			// relies on that.
			Dictionary<int, AxesCollectionList> axesMap = new Dictionary<int, AxesCollectionList>();
			Dictionary<int, IndexTreeNode> iTvMap = new Dictionary<int, IndexTreeNode>();
			Dictionary<int, bool> jogMap = new Dictionary<int, bool>();
			// Every channel, channel 0 included, gets an entry in axesMap, iTvMap and jogMap.
			foreach (int ch in channels) {
				{
					// A searchIndex of -1 starts the tag search at the beginning of the tag list.
					int searchIndex = -1;
					TagInfo tag = new TagInfo();
					int tagEndIndex = 0;

					// The tag text runs from index to tagEndIndex. From the fifth line on, the
					// second blank-separated word is an axis number. For example, the line "1  12
					// ..." adds axis 12. A parse error stops the loop quietly and keeps the axes
					// read so far.
					int index = findNextIndexInTagList("BAHNAxisPositions#B#" + ch.ToString() + "#", ref searchIndex, ref tag, ref tagEndIndex);
					AxesCollectionList axesHold = new AxesCollectionList();
					if (-1 != index && (-1 != tagEndIndex)) {
						string[] lines = _sTextEdit.Substring(index, tagEndIndex - index).Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);
						try {
							for (int cols = 4; cols < lines.Count(); cols++) {
								int axesnr = int.Parse(lines[cols].Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries)[1]);
								axesHold[axesnr] = new AxesCollectionList.AxesCollectionItem(axesnr);
							}
						}
						catch {
						}
					}
					// The search is repeated from the start, only to get the tag position for the
					// node. tag and tagEndIndex are overwritten again.
					searchIndex = -1;
					// Da es sehr viele Kanäle gibt im HMI4, wird für alle Kanäle der End-Zustand gesucht
					// und sobald wir den Kanal haben, nehmen wir den (End)Anfang als Tagposition
					// da aber höher auflösend gesucht wird, ist diese Arbeit schon gemacht(kanalbezogen)
					index = findNextIndexInTagList("BAHNAxisPositions#B#" + ch.ToString() + "#", ref searchIndex, ref tag, ref tagEndIndex);

					// The label is built from axesHold before the backward pass changes it, so it
					// shows the last logged state.
					iTvMap.Add(ch, new IndexTreeNode(string.Format(GetTranslatedString("Achsen im Kanal {0} (letzter Zustand): {1}"), ch, axesHold.AllAxesNames())));	
					iTvMap[ch].Position = index;
					iTvMap[ch].NodeFont = boldFont;
					
					// Achslinks befinden sich evtl nicht in dem Kanal, dessen letztes BAG Logging verfügbar ist
					// sondern in allen Kanäle, die ja alle beschrieben werden
					// Passt es nicht bei diesem Label, dann wird ein Eintrag im TV am Zeitstempel miit Italic vorgemerkt.
					// Ausnahem 270076

					bool hasSuspendedAxes = false;
					// Walks the events newest first and undoes them: a GetAxes is undone by
					// removing its axes, and a PutAxes by adding them back. For example, a last
					// state of {1,2} with an earlier GetAxes of axis 2 gives a start state of {1}.
					// Any suspend or unsuspend for this channel sets hasSuspendedAxes.
					foreach (ChannelAxisEvents evtList in invers) {
						foreach (int ch2 in evtList.ChannelKeys) {
							foreach (ChannelAxisEvents.EventType key in evtList.TypeKeys(ch2)) {  
								if (ch2 == ch) {
									AxesEvents_TimeIndex ti = evtList[ch2, key];
									switch (key) {
										case ChannelAxisEvents.EventType.GetAxes:			
											axesHold.RemoveAxes(ti.axesCollectionList);
											break;
										case ChannelAxisEvents.EventType.PutAxes:
											axesHold.AddAxes(ti.axesCollectionList);
											break;
										case ChannelAxisEvents.EventType.JogOfPathSuspend:			// von IPO Kanal aus Für jeden Kanal sind nur die Achsangaben zu dieser Gruppe wichtig
																									// Ausnahem 270076
											if (ch2 == ch) {
												hasSuspendedAxes = true;
											}
											break;
										case ChannelAxisEvents.EventType.JogOfPathUnsuspend:		// von IPO Kanal aus Für jeden Kanal sind nur die Achsangaben zu dieser Gruppe wichtig
																									// Ausnahem 270076
											if (ch2 == ch) {
												hasSuspendedAxes = true;
											}
											break;
									}
								}
							}
						}
					}
					// The start state is copied into axesMap, so each per-channel replay below can
					// start again from it.
					axesMap.Add(ch, new AxesCollectionList());
					axesMap[ch].AddAxes(axesHold);
					
					jogMap.Add(ch, new bool());
					jogMap[ch] = hasSuspendedAxes;
				}
			}		
			
			// Diagliste: Kanalwert ist Kanal am Zeitstempel, dessen Zeilen momentan verarbeitet werden
			foreach (int chanZeit in channels) {
				// Zustand der Achsen am Zeitpunkt t
				var currentAchsenLiveState = new Dictionary<int, AxesCollectionList>();
				
				// Each channel's tree starts from its own copy of linkedAxesTotal and fresh copies
				// of every channel's start state. One replay therefore cannot affect the next.
				AxesCollectionList.LinkedToAxesCollectionList linkedAxes = linkedAxesTotal.Copy();
				// Den letzten BAG Zustand übernehmen
				foreach (var ch in axesMap.Keys) {
					currentAchsenLiveState.Add(ch, new AxesCollectionList());
					currentAchsenLiveState[ch].AddAxes(axesMap[ch]);
					currentAchsenLiveState[ch].LinkedAxes(linkedAxes);
				}
				
				// Gruppenebene
				top = new IndexTreeNode(GetTranslatedString("Kanal") + chanZeit.ToString());
				tv = tvNodes.addTreeNode(top);
				
				// 1. Ebene= lineare Zeitstempelreihe
				foreach (ChannelAxisEvents cEvents in eventsList) {
					// Ebene Kanäle am selben Zeitpunkt
					{
						// Every channel's events are replayed to keep all live states consistent.
						// Nodes are created only where the flags set below allow it for the
						// channel whose tree is being built.
						foreach (int ch in cEvents.ChannelKeys) {
							// Ebene Eventart am selben Zeitpunkt am selben Kanal
							{
								foreach (ChannelAxisEvents.EventType key in cEvents.TypeKeys(ch)) {
									bool firstLevel = false;
									bool secondLevel = false;
									bool jogLevel = false;
									bool jogExpanded = false;
									AxesEvents_TimeIndex ti = cEvents[ch, key];
									
									// The forward replay is the inverse of the backward pass:
									// GetAxes adds the axes to the channel and PutAxes removes
									// them.
									switch (key) {
										case ChannelAxisEvents.EventType.GetAxes:									
											currentAchsenLiveState[ch].AddAxes(ti.axesCollectionList);
											if (ch == chanZeit) {
												firstLevel = true;
												secondLevel = true;
												jogLevel = jogMap[chanZeit];
											}
											break;
										case ChannelAxisEvents.EventType.PutAxes:
											currentAchsenLiveState[ch].RemoveAxes(ti.axesCollectionList);
											if (ch == chanZeit) {
												firstLevel = true;
												secondLevel = true;
												jogLevel = jogMap[chanZeit];
											}
											break;
										// von IPO Kanal aus Für jeden Kanal sind nur die Achsangaben zu dieser Gruppe wichtig
										case ChannelAxisEvents.EventType.JogOfPathSuspend:
											// Suspend events from any channel are shown in this
											// channel's tree only when this channel had suspend
											// events itself. Such events open their jog subtree
											// expanded.
											currentAchsenLiveState[ch].SuspendAxes(ti.axesCollectionList, ch, AxesCollectionList.AxesCollectionItem.SuspendState.SUSPENDED);
											firstLevel = jogMap[chanZeit];
											jogLevel = jogMap[chanZeit];
											jogExpanded = true; 
											//Ausnahem 270076
											if (ch == chanZeit) {
												secondLevel = true;
											}
											break;
										// von IPO Kanal aus	
										case ChannelAxisEvents.EventType.JogOfPathUnsuspend:
											currentAchsenLiveState[ch].SuspendAxes(ti.axesCollectionList, ch, AxesCollectionList.AxesCollectionItem.SuspendState.UNSUSPENDED);
											firstLevel = jogMap[chanZeit];
											jogLevel = jogMap[chanZeit];
											jogExpanded = true; 
											//Ausnahem 270076
											if (ch == chanZeit) {
												secondLevel = true;
											}
											break;
										// All other event kinds leave the axis state unchanged.
										// They get a plain node only in their own channel's tree.
										default:
											// Für jeden Kanal sind nur die Achsangaben zu dieser Gruppe wichtig
											if (ch == chanZeit) {
												firstLevel = true;
												jogLevel = false;
											}
											break;
									}					
									
									// Erzeuge Eintrag 1. Ebene (wenn nötig)
									if (firstLevel) {
										// Nodes for events of another channel are drawn dark blue
										// and italic, so they stand apart from the channel's own
										// events.
										IndexTreeNode node = createColoredTimeStampNodeWithFirstMarked(ti, ref first0);	
										node.Position = ti.Index;
										// Ausnahem 270076
										if (ch != chanZeit) {
											node.ForeColor = Color.DarkBlue;
											node.NodeFont = italicFont;
										}
										TreeNodeCollection tn2 = tv.addTreeNode(node);
										if (secondLevel) {
											// Shows the axes of the event's channel after this
											// event has been applied.
											top = new IndexTreeNode(string.Format(GetTranslatedString("Achsen im Kanal: {0}"), currentAchsenLiveState[ch].AllAxesNames()));
											tn2.Add(top);
										}
										if (jogLevel) {
											IndexTreeNode allParents = new IndexTreeNode(GetTranslatedString(shortAxis));
											allParents.ForeColor = node.ForeColor;
											TreeNodeCollection tnJog = tn2.addTreeNode(allParents);
											// The jog subtree lists the suspended axes of this
											// tree's channel. When the event comes from another
											// channel, that channel's suspended axes are listed as
											// well.
											IndexTreeNode chParent = new IndexTreeNode("_" + chanZeit.ToString() + "  " + currentAchsenLiveState[chanZeit].SuspendedAxesNamesSortedByChannel(chanZeit));
											chParent.ForeColor = Color.DarkBlue;
											tnJog.Add(chParent);
											
											if (ch != chanZeit) {
												// Ausnahem 270076
												IndexTreeNode parent = new IndexTreeNode("_" + ch.ToString() + "  " + currentAchsenLiveState[ch].SuspendedAxesNamesSortedByChannel(ch) );
												parent.ForeColor = Color.DarkBlue;
												tnJog.Add(parent);
											}
											if (false != jogExpanded) {
												allParents.Expand();
											}
										}
										if ((secondLevel | jogLevel) && ch == chanZeit) {
											node.Expand();
										}
									}
								}
							}
						}
					}
				}
				// Achsen vom Anfang der Datei
				{
					// The start-state node is appended after the whole time series. If the channel
					// had suspend events, it also gets the suspended axes as they stand after the
					// full replay.
					TreeNodeCollection tn0 = tv.addTreeNode(iTvMap[chanZeit]);
					if (jogMap[chanZeit])
					{
						top = new IndexTreeNode(string.Format(GetTranslatedString("Achslink-[Gruppe] {0}"), currentAchsenLiveState[chanZeit].SuspendedAxesNamesSortedByChannel(chanZeit)));
						top.ForeColor = Color.DarkBlue;
						tn0.addTreeNode(top);
						iTvMap[chanZeit].Expand();
					}
				}
			}
		}

		/// <summary>
		/// Adds one node per match of findString in _sTextEdit. Each node's text is the matching
		/// line without leading blanks, and it stores the match position and the search string. The
		/// search resumes findString.Length characters after each hit. An empty search string
		/// returns early, which also prevents endless matching at the same position. Any exception
		/// ends the search silently, and nodes added so far remain.
		/// </summary>
		public void findAllEntries(ref TreeView treeView, string findString, StringComparison stringCompType, bool onlyWord, bool regExp)
		{
			IndexTreeNode node;
			int pos = 0;
			if (NoData(treeView) || findString.Length == 0)
				return;
			try {
				while (true) {
					pos = HelperClass.IndexOfString(_sTextEdit, findString, pos, stringCompType, onlyWord, false, regExp);
					if (-1 == pos) {
						break;
					}
					int lineEnd;
					node = new IndexTreeNode(ReadLine(pos, -1, out lineEnd).TrimStart(new char[] { ' ' }));
					node.Position = pos;
					node.SearchString = findString;
					treeView.Nodes.Add(node);
					pos += findString.Length;
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Finds the tag that covers position. ErrorList tags get a fixed path to the channel named
		/// in the tag. Any other tag is looked up in the tree by its start index, and the result is
		/// a path such as "Parent&gt;Child". An empty string is returned when no tag or no node
		/// matches.
		/// </summary>
		public string getTreeTextAtPosition(int position, TreeView TreeView1)
		{
			string s = "";
			Capture capture = findTagForPosition(position);
			if (capture != null)
			{
				if (capture.ToString().IndexOf("ErrorList") != -1)
				{
					int chPos = GetChannelOfErrorInfo(capture.ToString());
					return GetTranslatedString("Fehlermeldungen") + ">" + GetTranslatedString("Nach Ausgabeort") + ">" + GetTranslatedString("Kanal") + chPos;
				}
				getTreeTextAtPosition(TreeView1.Nodes, capture.Index, ref s);
				return s;
			}
			return "";
		}

		/// <summary>
		/// Depth-first search: a node with children is searched first, and on success its text is
		/// put in front of the path. A childless node matches when its Position equals position. A
		/// childless node that is not an IndexTreeNode ends the scan of the remaining siblings with
		/// false.
		/// </summary>
		private bool getTreeTextAtPosition(TreeNodeCollection treeNodeColl, int position, ref string textList)
		{
			int _count = treeNodeColl.Count;
			for (int i = 0; i < _count; i++)
			{
				if (treeNodeColl[i].Nodes.Count > 0 && getTreeTextAtPosition(treeNodeColl[i].Nodes, position, ref textList))
				{
				 	textList = treeNodeColl[i].Text + ">" + textList;
				 	return true;
				}
				else {
					if (!(treeNodeColl[i] is IndexTreeNode))
						return false;
					if (((IndexTreeNode)treeNodeColl[i]).Position == position)
					{
						textList = treeNodeColl[i].Text;
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Runs 7z with "e -r -o&lt;temp&gt; -y" on the archive and the named child, then waits for
		/// it to finish. "e" extracts without folder paths and "-y" answers every prompt with yes.
		/// The temp path plus the child's file name is returned whatever the exit code. An
		/// exception returns "".
		/// </summary>
		private string extract7zFile(string s7Exe, string parentName, string childName)
		{
			// Extrahiert aus dem 7z ZIP Archive, die DiagFile.txt und erzeugt die Textdatei
			// im Temp Verzeichnis
			try {
				System.Diagnostics.ProcessStartInfo p7zip = new ProcessStartInfo();
				// Surrounding quotes are trimmed, because ProcessStartInfo.FileName takes the path
				// literally.
				p7zip.FileName = s7Exe.Trim('"');
				// e -r -o extrahirt rekursiv, alle Files vom Archiv-Root in Temp-Verzeichnis
				p7zip.Arguments = "e -r -o" + '"' + Path.GetTempPath() + '"' + " -y " + '"' + parentName + '"' + " " + '"' + childName + '"';
				p7zip.UseShellExecute = false;
				p7zip.RedirectStandardInput = false;
				p7zip.RedirectStandardOutput = false;
				p7zip.WindowStyle = ProcessWindowStyle.Hidden;
				// Path.GetTempPath ends with a directory separator, so the returned path can be
				// joined by plain concatenation.
				using (System.Diagnostics.Process x = System.Diagnostics.Process.Start(p7zip)) {
					x.WaitForExit();
					return Path.GetTempPath() + Path.GetFileName(childName);
				}
			}
			catch {
			}
			// Was war nicht korrekt, hier keine Fehler anzeigen
			return "";
		}

		private IndexTreeNode newTreeNodeForPattern(string nodeText, string pattern)
		{
			// Lokaliesierung vorhanden
			int endPos = 0;
			// findIndexInTagList returns the tag start and sets endPos by ref. Both are copied
			// into the node.
			return new IndexTreeNode(GetTranslatedString(nodeText), true) { Position = findIndexInTagList(pattern, ref endPos), EndPosition = endPos };
		}
		private IndexTreeNode newTreeNodeForPattern(AddMethod method, object[] parameter, string nodeText, string pattern)
		{
			// Lokaliesierung vorhanden
			int endPos = 0;
			IndexTreeNode node = new IndexTreeNode(GetTranslatedString(nodeText), true) { Position = findIndexInTagList(pattern, ref endPos), EndPosition = endPos };
			// The add callback runs only when the tag was found, so it never receives a node
			// without a position.
			if (node.Position != -1) {
				method(node, parameter);
			}
			return node;
		}
		
		private IndexTreeNode newTreeNodeForPattern(AddMethod method, object[] parameter, string nodeText, string pattern, ref int endPosition)
		{
			// Like the overload above, but the tag end is also passed back to the caller through
			// endPosition.
			IndexTreeNode node = new IndexTreeNode(GetTranslatedString(nodeText), true) { Position = findIndexInTagList(pattern, ref endPosition), EndPosition = endPosition };
			if (node.Position != -1) {
				method(node, parameter);
			}
			return node;
		}
		
		/// <summary>
		/// Erzeugt ein TreeNode Objekt mit der Option, wenn die Liste mit dem Pattern#A# nach parsen gefunden wird
		/// dann wird der Node Text um diese Information erweitert.
		/// </summary>
		/// <param name="nodeText"></param>
		/// <param name="pattern"></param>
		/// <param name="channelNumber"></param>
		/// <returns></returns>
		private IndexTreeNode newTreeNodeForAbortableListPattern(string nodeText, string pattern, int channelNumber)
		{
			// Für die BearbeitungsKanalzustände BAG-Status gibt es im Diag Log zwei Listentypen: normal und Abort-Fall(Crash)
			// wenn der Parameter #A# in Pattern vorkommt, wird ein Zusatzinfo in den Text des Nodes dazugesetzt, sonst nicht.
			int endPosition = 0;
			// With pattern "X" and channel 3, the position comes from tag "X#B#3#". The text is
			// extended when tag "X#A#3#" also exists.
			IndexTreeNode node = new IndexTreeNode(GetTranslatedString(nodeText), true) { Position = findIndexInTagList(pattern + "#B#" + channelNumber.ToString() + "#", ref endPosition), EndPosition = endPosition };
			if (findIndexInTagList(pattern + "#A#" + channelNumber.ToString() + "#") != -1) {
				node.Text += " " + GetTranslatedString("ListAborted");
			}
			return node;
		}
		
		/// <summary>
		/// Erzeuge einen Node mit Tagposition und AddDependency Eigenschaft.
		/// Wenn die PositionID vom Node wieder erreicht wird, dann kommt die Abhängigkeitsliste <see cref="AddDependencyFor">
		/// hinzu. Es sind einige Informationen unter dem Node versteckt, auf die wir nach dem User Selection on node reagieren können.
		/// </summary>
		/// <param name="nodeText"></param>
		/// <param name="pattern"></param>
		/// <param name="dependency"></param>
		/// <param name="channel"></param>
		/// <returns></returns>
		private IndexTreeNode newTreeNodeForPattern(string nodeText, string pattern, BFStateFlag dependency, int channel)
		{
			int endPos = 0;
			IndexTreeNode node = new IndexTreeNode(GetTranslatedString(nodeText), true) { Position = findIndexInTagList(pattern, ref endPos), EndPosition = endPos };
			// The dependency fields are set only when the tag exists. A node that was not found
			// therefore triggers no channel dependency.
			if (node.Position != -1) {
				node.AddDependencyFor = dependency;
				node.DependencyType = ResolveNodeType.RNTYPE_CHANNEL;
				node.DependencyId = channel;
			}
			return node;
		}
		
		private IndexTreeNode newTreeNodeForPattern(string nodeText, int number, string pattern, ResolveNodeType NodeType)
		{
			// Kanal oder Comp des Resolve20.67 Logs
			// Lokaliesierung vorhanden
			int endPos = 0;
			// The node text is the translated label, a blank and the number, for example "Kanal
			// 2". The same number also becomes the DependencyId.
			return new IndexTreeNode(GetTranslatedString(nodeText) + " " + number.ToString(), true) { DependencyType = NodeType, DependencyId = number, Position = findIndexInTagList(pattern, ref endPos), EndPosition = endPos };
		}

		private string getOriginalFileName(string pattern)
		{
			// der Original Name ist vor dem Pattern im Filetext vorhanden.
			string originalFile = "";
			int index = tagIndexInTagList(pattern);
			if (index != -1) {
				// The capture just before the pattern's tag marks where "FileName:" is read from.
				int position = (_TagList[index - 1] as Capture).Index;
				originalFile = readStringOf("FileName:", position);
			}
			return originalFile;
		}
		
		/// <summary>
		/// Returns the index just after the first exact match. For example, "Satztyp:" at index 10
		/// gives 11, which is the type word. Without a match it returns 9.
		/// </summary>
		private int findTokenIndex(string[] tokens, string searchText)
		{
			// finde die Position + 1 im tokens-Array zu diesem searchText
			for (int i = 0; i < tokens.Count(); i++) {
				if (tokens[i] == searchText) {
					return i + 1;
				}
			}
			return 9;		// falsch
		}

		/// <summary>
		/// Achs- und Spindel Buffers (Satzvorlauf)
		/// </summary>
		/// <param name="treeText"></param>
		/// <param name="spdlNr"></param>
		/// <param name="pattern"></param>
		/// <param name="nodesTV1"></param>
		private void addBufferStateList(string treeText, int spdlNr, string pattern, TreeNodeCollection  nodesTV1)
		{
			// The list node is always added, even when the tag is missing. In that case it keeps
			// no position and has no children.
			int start = -1;
			TagInfo tag = new TagInfo();
			int tagEndIndex = 0;
			int pos = findNextIndexInTagList(pattern, ref start, ref tag, ref tagEndIndex);
			
			IndexTreeNode node;
			node = new IndexTreeNode(treeText + spdlNr.ToString(), true);
			TreeNodeCollection  children = nodesTV1.addTreeNode(node);
		
			
			if (pos == -1 || tagEndIndex == -1) 
				return;

			node.Position = pos;
			string[] zeilen = _sTextEdit.Substring(pos, tagEndIndex - pos).Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);
			for (int idx = 0; idx < zeilen.Length; idx++) {
				string[] worte = zeilen[idx].Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
				// pos is advanced by each line's length plus one separator character before the
				// entry is created.
				pos += zeilen[idx].Length + 1;
				
				// Only lines with more than 13 words are parsed. Word 3 is the block stock, word 5
				// the command count and word 7 the error location. A parse error throws to the
				// caller.
				if (worte.Length > 13) {
					long axSatzVorrat = long.Parse(worte[3]);
					long axCommand = long.Parse(worte[5]);
					int fehlerstelle = int.Parse(worte[7]);
					if (axSatzVorrat != 0) {
						int indexDT = findTokenIndex(worte, "Satztyp:");
						SpindleBufferInfo c = new SpindleBufferInfo(SpindleBufferInfo.BlockCountEnum.BUF, spdlNr, axSatzVorrat, fehlerstelle, worte[indexDT], pos);
						_IPOSpindleBufferList.Add(c);
						
						node = new IndexTreeNode(c.asString(), true);
						node.Position = pos;
						children.addTreeNode(node);
						// The command count is stored in _IPOSpindleBufferList only. It gets no
						// tree node of its own.
						if (axCommand != 0) {
							c = new SpindleBufferInfo(SpindleBufferInfo.BlockCountEnum.CMD, spdlNr, axCommand, fehlerstelle, worte[indexDT], pos);
							_IPOSpindleBufferList.Add(c);
						}
					}
				}
			}
		}

		/// <summary>
		/// Achs- und Spindel Buffers für Safe-Stop
		/// </summary>
		/// <param name="treeText"></param>
		/// <param name="spdlNr"></param>
		/// <param name="pattern"></param>
		/// <param name="nodesTV1"></param>
		private void addBufferSafeList(string treeText, int spdlNr, string pattern, TreeNodeCollection  nodesTV1)
		{
			// Same scheme as addBufferStateList, but for the safe-stop list. Here word 2 is the
			// block stock and word 6 the error location. Entries are typed SAFE and have no
			// command count.
			int start = -1;
			TagInfo tag = new TagInfo();
			int tagEndIndex = 0;
			int pos = findNextIndexInTagList(pattern, ref start, ref tag, ref tagEndIndex);
			IndexTreeNode node;
			node = new IndexTreeNode(treeText + spdlNr.ToString(), true);
			TreeNodeCollection  children = nodesTV1.addTreeNode(node);
		
			if (pos == -1 || tagEndIndex == -1) return;

			node.Position = pos;
			string[] zeilen = _sTextEdit.Substring(pos, tagEndIndex - pos).Split(SEP_Ln, StringSplitOptions.RemoveEmptyEntries);

			for (int idx = 0; idx < zeilen.Length; idx++) {
				string[] worte = zeilen[idx].Split(SEP_Blank, StringSplitOptions.RemoveEmptyEntries);
				pos += zeilen[idx].Length + 1;
				if (worte.Length > 13) {
					long axSatzVorrat = long.Parse(worte[2]);
					int fehlerstelle = int.Parse(worte[6]);
					if (axSatzVorrat != 0) {
						int indexDT = findTokenIndex(worte, "Satztyp:");
						SpindleBufferInfo c = new SpindleBufferInfo(SpindleBufferInfo.BlockCountEnum.SAFE, spdlNr, axSatzVorrat, fehlerstelle, worte[indexDT], pos);
						_IPOSpindleBufferList.Add(c);
						node = new IndexTreeNode(c.asString(), true);
						node.Position = pos;
						children.addTreeNode(node);
					}
				}
			}
		}

		/// <summary>
		/// Reports the file as not encrypted in every case: it writes false into
		/// settings.FileEncrypted and returns false, without reading the file.
		/// </summary>
		private bool AnalyseEncryptionInDiagFile(ref Settings settings)
		{
			bool isEncrypted = false;
			settings.FileEncrypted = isEncrypted;
			return isEncrypted;
		}
	}
}
