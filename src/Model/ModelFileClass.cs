/*
 * Defines a family of timestamped trace entries, each of which renders itself as one display line.
 * TimeAndIndex holds the time, the line index and a first-entry flag. ChannelAndText_TimeIndex
 * adds a channel number and a text. Each subclass overrides DefaultText, LocalDefaultText or
 * SDADefaultText to build its line, usually starting with TimeBase.Singleton.asTimeStamp(Time).
 * The ref-bool constructors share one caller-owned flag, so that only the first entry created from
 * it is marked as the first timestamp. A few classes also carry helpers for grouping, searching or
 * classifying entries: BFErrorAttribute.addToTimeStampList, GcmAttribut.GetGCMCommandBlockNumber
 * and the AXV_PDU_Trace text tests.
 */
using System;
using System.Xml.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace Diagdata.Model
{
	// Basisklasse für Einträge mit Zeitpunkt und Zeile 
	public abstract class TimeAndIndex
	{
		private long          _timestamp;
		private int		      _index;
		/// <summary>
		/// No constructor sets the end index, so it stays 0 until the EndIndex setter is called.
		/// </summary>
		private int		      _endIndex;
		/// <summary>
		/// True only for the entry that received a shared flag while it was still true, or that was
		/// given true explicitly.
		/// </summary>
		private bool          _firstTimeStamp; 

		/// <summary>
		/// Leaves time, index and end index at 0 and FirstTimeStamp false.
		/// ChannelAndText_TimeIndex(int, string) and PLCopenBase() build on this.
		/// </summary>
		public TimeAndIndex()
		{
		}

		/// <summary>
		/// Hands off the shared flag: the entry copies the caller's value, then clears the caller's
		/// variable. With one variable starting true, entry A gets true and entry B, built next
		/// from the same variable, gets false.
		/// </summary>
		public TimeAndIndex( ref bool firstTimestamp )
		{
			_firstTimeStamp = firstTimestamp;
			firstTimestamp  = false;
		}

		/// <summary>
		/// Chains to the ref constructor first, so the flag handoff happens before time and index
		/// are stored.
		/// </summary>
		public TimeAndIndex( long timestamp, int index, ref bool firstTimestamp ) : this( ref firstTimestamp )
		{
			_timestamp = timestamp;
			_index     = index;
		}

        /// <summary>
        /// Takes the flag by value and leaves the caller's variable unchanged. AxisLinkInfo and
        /// SpindleBufferInfo pass false here, so they are never marked as the first entry.
        /// </summary>
        public TimeAndIndex(long timestamp, int index, bool firstTimestamp)
        {
            _timestamp = timestamp;
            _index = index;
            _firstTimeStamp = firstTimestamp;
        }

        public int Index
		{
			get { return _index; }
			set { _index = value; }
		}

		public int EndIndex
		{
			get { return _endIndex; }
			set { _endIndex = value; }
		}
		
		public long Time
		{
			get  { return _timestamp; }
			set { _timestamp = value; }
		}

		public bool FirstTimeStamp
		{
			get { return _firstTimeStamp; }
			set { _firstTimeStamp = value; }
		}

		/// <summary>
		/// Virtual so that a subclass can report a different type than GetType(). BFErrorHistory
		/// and BFChannelHistory both report BFHistory, so code comparing _GetType() results sees
		/// them as one kind.
		/// </summary>
		public virtual Type _GetType()
		{
			return GetType();
		}

		/// <summary>
		/// Both texts are placeholders until a subclass overrides them. The Local form is the short
		/// line and DefaultText is the full line.
		/// </summary>
		public virtual string LocalDefaultText => "----";

		public virtual string DefaultText => "----";

		/// <summary>
		/// Falls back to DefaultText. Of the classes here, only MSG_Trace overrides it, so every
		/// other entry gives the same line in both places.
		/// </summary>
		public virtual string SDADefaultText => DefaultText; 
	}

	public abstract class ChannelAndText_TimeIndex : TimeAndIndex
	{
		private string       _Text;
		private int          _Channel;

		public ChannelAndText_TimeIndex(ref bool firstTimestamp) : base(ref firstTimestamp)
		{
		}

		public ChannelAndText_TimeIndex(long timestamp, int index, ref bool firstTimestamp) : base( timestamp, index, ref firstTimestamp )
		{
		}
		
		public ChannelAndText_TimeIndex(long timestamp, int index, ref bool firstTimestamp, int channel, string text ) : base( timestamp, index, ref firstTimestamp )
		{
			_Text        = text;
			_Channel     = channel;
		}
		public ChannelAndText_TimeIndex(long timestamp, int index, bool firstTimestamp, int channel, string text) : base(timestamp, index, firstTimestamp)
		{
			_Text = text;
			_Channel = channel;
		}
		/// <summary>
		/// Goes through the parameterless base constructor, so time and index start at 0 and
		/// FirstTimeStamp at false. The BFErrorAttribute copy constructor fills those in
		/// afterwards.
		/// </summary>
		public ChannelAndText_TimeIndex(int channel, string text)
		{
			_Text        = text;
			_Channel     = channel;
		}

		// Ursprünglicher Eintragstext
		public virtual string Text
		{
			// Virtual so that BFErrorAttribute can trim on set. The base constructors assign _Text
			// directly and therefore bypass any overriding setter.
			get  { return _Text; }
			set  { _Text = value; }
		}

		// Kanalnummer
		public int Channel
		{
			get  { return _Channel; }
			set  { _Channel = value; }
		}
	}

	public class AxesEvents_TimeIndex : ChannelAndText_TimeIndex
	{
        public Type mirrorType;
        /// <summary>
        /// Created per instance, so DefaultText can call AxisNames() without a null check as long
        /// as the field is not reassigned.
        /// </summary>
        public AxesCollectionList axesCollectionList = new AxesCollectionList();

		public AxesEvents_TimeIndex(ref bool firstTimestamp) : base(ref firstTimestamp)
		{
		}

        /// <summary>
        /// Hides the inherited FirstTimeStamp property with a method that repeats the constructor's
        /// flag handoff after construction. Through an AxesEvents_TimeIndex reference the name
        /// refers to this method, so the property is reached only through base or a base-typed
        /// reference.
        /// </summary>
        public new void FirstTimeStamp(ref bool firstTimestamp)
        {
            base.FirstTimeStamp = firstTimestamp;
            firstTimestamp = false;
        }

		public override string DefaultText
		{
			get { 
				string axes = axesCollectionList.AxisNames(); 
				// The colon is added only when there are axis names. With channel 2, Text "X" and
				// no axes the line is "<ts> _2 X". With names N it is "<ts> _2 X: N".
				if ( axes != "" )
				{
					axes = ": " + axes;
				}
				return TimeBase.Singleton.asTimeStamp( Time ) + " _" + Channel.ToString() + " " + Text + axes; 
			}
		}
	}

	public class BFErrorAttribute : ChannelAndText_TimeIndex
	{
        public int mID;
        public int mSendID;              // 0 gesendet, 1 empfangen (Meldung ist für die LR)
        public int mLogAxisNo;           // Meldungen werden aktuell nur mit einer logischen Achsen-Nummer ähnlich wie SyncAction in Meldung gesetzt
        public int mLogAxisNo2;          // Vorgesehen für Meldungen mit 2 logischen Achsen-Nummern z.B. DecMessages
        public bool mStartup;

		public BFErrorAttribute (ref bool firstTimestamp) : base(ref firstTimestamp)
		{
            // -1 is the value DefaultText reads as no logical axis, so both axis numbers start
            // there.
            mLogAxisNo = -1;
            mLogAxisNo2 = -1;
        }
		// Der Objekt-Kopierkonstruktor
		public BFErrorAttribute( BFErrorAttribute copy ) : base( copy.Channel, copy.Text )
		{
			// The base call passes copy.Text to the constructor, which skips the trimming setter,
			// so the text is copied exactly as stored. EndIndex is not copied and stays 0.
			FirstTimeStamp = copy.FirstTimeStamp;
			Time		   = copy.Time;
			Index		   = copy.Index;
			mID            = copy.mID;
			mSendID        = copy.mSendID;
			mLogAxisNo     = copy.mLogAxisNo;
			mLogAxisNo2    = copy.mLogAxisNo2;
            mStartup       = copy.mStartup;
		}
		// BF-Meldung, bei Bedarf Instanzierung anpassen.
		// Führenden Suffix-String <blank> aus Text entfernen 
		public override string Text
		{
			get { return base.Text; }
			// Strips only leading whitespace on every assignment, so "  Text " is stored as "Text
			// ".
			set  { base.Text = value.TrimStart(); }
		}
        public override string DefaultText
        {
            get
            {
                // Gets the "(SDA) " prefix when mID falls in one of the three ranges tested with
                // InInterval, then picks one of three line forms by the axis numbers.
                string ret = "";
                // Meldungsbereiche mit SDA 
                if (mID.InInterval(0,40000) || mID.InInterval(90000,110000) || mID.InInterval(120000,130000))
                {
                    ret = "(SDA) ";
                }
                // The second axis is examined only when the first is set. With mLogAxisNo 5 and
                // mLogAxisNo2 -1 the line ends "Text (5)". With mLogAxisNo2 7 it ends "Text
                // (5,7)".
                if ( mLogAxisNo == -1 )
                {
                    return ret + TimeBase.Singleton.asTimeStamp(Time) + " _" + Channel.ToString() + " " + Text;
                }
                if ( mLogAxisNo2 == -1 )
                {
                    return ret + TimeBase.Singleton.asTimeStamp(Time) + " _" + Channel.ToString() + " " + Text + " (" + mLogAxisNo.ToString() + ")";
                }
                return ret + TimeBase.Singleton.asTimeStamp(Time) + " _" + Channel.ToString() + " " + Text + " (" + mLogAxisNo.ToString() + "," + mLogAxisNo2.ToString() + ")";
            }
        }

        // wird für die Suche benötigt
        public string TextWithTimeAndID
        {
            // D6 zero-pads the ID to six digits. mID 42 gives "<ts> 000042  Text", with two spaces
            // before the text.
            get { return TimeBase.Singleton.asTimeStamp(Time) + string.Format(" {0:D6}  {1}", mID, Text); } 
        }
        /// <summary>
        /// Groups entries by their Time in a sorted dictionary. An entry whose time is already a
        /// key is appended to that list, and otherwise a one-element list is added. Equal
        /// timestamps therefore share a list, and keys iterate in ascending time order.
        /// </summary>
        public void addToTimeStampList(SortedDictionary<long, List<BFErrorAttribute>> ErrorTimestampList)
        {
            // Any exception is swallowed, so a failure such as a null dictionary leaves nothing
            // added and reports nothing.
            try
            {
                if( ErrorTimestampList.Keys.Contains<long>(Time) )
                {
                    List<BFErrorAttribute> attrList = ErrorTimestampList[Time];
                    attrList.Add(this); 
                }
                else
                {
                    List<BFErrorAttribute> attrList = new List<BFErrorAttribute>();
                    attrList.Add(this); 
                    ErrorTimestampList.Add( Time, attrList );
                }
            }
            catch
            {
            }
        }
    }

    class BFHistory : ChannelAndText_TimeIndex
    {
		public readonly String _BFClassName;

		public BFHistory(long timestamp, int index, ref bool firstTimestamp, int channel, string text, string classText) 
			: base(timestamp, index, ref firstTimestamp, channel, text)
		{
			// Readonly, so the class name is fixed at construction and is shown in DefaultText
			// between channel and text.
			_BFClassName = classText;
		}

		public override string DefaultText 
		{ 
			get
			{ 
				// Channel 0 drops the "_channel" part. Channel 0 gives "<ts> Class     Text" and
				// channel 3 gives "<ts> _3 Class     Text", with five spaces before the text.
				if ( Channel == 0 )
				{
					return string.Format( "{0} {1}     {2}", TimeBase.Singleton.asTimeStamp( Time ), _BFClassName, Text ); 
				}
				return string.Format( "{0} _{1} {2}     {3}", TimeBase.Singleton.asTimeStamp( Time ), Channel, _BFClassName, Text ); 
			}
		}

		public override string LocalDefaultText 
		{ 
			get
			{ 
				// The local form leaves out both the channel and the class name.
				return TimeBase.Singleton.asTimeStamp( Time ) + " " + Text; 
			}
		}
	}

	class BFErrorHistory : BFHistory
	{
		public BFErrorHistory(long timestamp, int index, ref bool firstTimestamp, int channel, string text, string classText) 
			: base(timestamp, index, ref firstTimestamp, channel, text, classText)
		{
		}

		public override Type _GetType()
		{ 
			// Reports the parent type, so this entry is grouped with plain BFHistory entries
			// wherever _GetType() is compared.
			return typeof(BFHistory);
		}
	}


	class BFChannelHistory : BFHistory
	{
		public BFChannelHistory(long timestamp, int index, ref bool firstTimestamp, int channel, string text, string classText) 
			: base(timestamp, index, ref firstTimestamp, channel, text, classText)
		{
		}

		public override Type _GetType()
		{ 
			// Like BFErrorHistory, this entry also reports BFHistory through _GetType().
			return typeof(BFHistory);
		}
	}
	#region Bahntrace
	class BahnTrace :ChannelAndText_TimeIndex
	{
		public enum BahnTraceType
		{
			LogHistory,
			LiftSync,
		};

		private readonly BahnTraceType _Type;

		/// <summary>
		/// This constructor does not set Text, so it stays null. C# concatenation treats null as
		/// empty, and DefaultText then ends right after "BAHN ".
		/// </summary>
		public BahnTrace(long timestamp, int index, ref bool firstTimestamp, int channel) : base( timestamp, index, ref firstTimestamp )
		{
			_Type = BahnTraceType.LogHistory;
			Channel = channel;
		}

		public BahnTrace(BahnTraceType traceType, long timestamp, int index, ref bool firstTimestamp, int channel, string text) : base(timestamp, index, ref firstTimestamp, channel, text)
		{
			_Type = traceType;
		}

		public override string DefaultText 
		{ 
			get 
			{
				// LogHistory is labelled "BAHN", and every other trace type, here LiftSync, is
				// labelled "LIFT".
				if ( _Type == BahnTraceType.LogHistory )
				{
					return TimeBase.Singleton.asTimeStamp( Time ) + " _" + Channel.ToString() + " BAHN " + Text; 
				}
				return TimeBase.Singleton.asTimeStamp( Time ) + " _" + Channel.ToString() + " LIFT " + Text; 
			}
		}

		public override string LocalDefaultText 
		{ 
			get
			{ 
				return TimeBase.Singleton.asTimeStamp( Time ) + "  " + Text; 
			}
		}
	}
    internal class RTCyclesTrace : ChannelAndText_TimeIndex
    {
    	private readonly String _EventType;

    	/// <summary>
    	/// The event type is empty and Text stays null, and string.Format renders null as empty.
    	/// Channel 1 then gives "&lt;ts&gt; _1  " with two trailing spaces.
    	/// </summary>
    	public RTCyclesTrace(long timestamp, int index, ref bool firstTimestamp, int channel) : base( timestamp, index, ref firstTimestamp )
    	{
    		_EventType = "";
    		Channel = channel;
    	}

    	public RTCyclesTrace(string Type, long timestamp, int index, ref bool firstTimestamp, int channel, string text) : base(timestamp, index, ref firstTimestamp, channel, text)
    	{
    		_EventType = Type;
    	}

    	public override string DefaultText 
    	{ 
    		get 
    		{
    			// Puts the event type between channel and text, each separated by one space.
    			return string.Format( "{0} _{1} {2} {3}", TimeBase.Singleton.asTimeStamp( Time ), Channel, _EventType, Text ); 
    		}
    	}

    	public override string LocalDefaultText 
    	{ 
    		get
    		{ 
				return TimeBase.Singleton.asTimeStamp( Time ) + "  " + Text; 
			}
		}
	}
    #endregion

    public abstract class IPOFunctionBlock : ChannelAndText_TimeIndex
    {
        /// <summary>
        /// Both fields start at None, the first enum member, unless set. The end-block constructors
        /// set mFbcType to None explicitly.
        /// </summary>
        public enum FBCType { None, Forward, Backward };
        public enum FBCOriginal { None, Org };

        public int mBlockCount;
        public int mBlockNumber;
        public FBCType mFbcType;
        public FBCOriginal mFBcOrg;
        public Color mFbcColor;
        public IndexTreeNode mTreeNode;
        /// <summary>
        /// Sticky flag: assigning false is ignored, so once set it cannot be cleared through the
        /// property.
        /// </summary>
        private bool _TimeStampModified;

        public bool TimeStampModified
        {
            get { return _TimeStampModified; }
            set
            {
                // Each assignment of true calls ErrorHandler.AddErrorState again, not only the
                // first one.
                if ( value == true )
                {
                    _TimeStampModified = true;
                    ErrorHandler.Singleton.AddErrorState(ErrorHandler.ErrorState.AtLeastOneTimeStampModifiedInTimeList);
                }
            }
        }

        /// <summary>
        /// The index comes from node.Position, read while the base constructor's arguments are
        /// built, so node must be non-null.
        /// </summary>
        public IPOFunctionBlock(long timestamp, IndexTreeNode node, ref bool firstTimestamp) : base(timestamp, node.Position, ref firstTimestamp)
        {
            mTreeNode = node;
        }
    }

    public class IPOSpindleFunctionBlock : IPOFunctionBlock
    {
    	/// <summary>
    	/// Stays -1 unless assigned, and is then shown as "(-1)" at the end of the line.
    	/// </summary>
    	public int logAxisNo = -1;
    	public IPOSpindleFunctionBlock(long timestamp, IndexTreeNode node, ref bool firstTimestamp) : base(timestamp, node, ref firstTimestamp)
    	{
    	}

    	public override string DefaultText 
    	{ 
    		get
			{ 
    			// A modified timestamp gets a leading "* " and is formatted by
    			// AdditionalMethodExtensions.asTimeStamp instead of TimeBase.Singleton.
    			if ( TimeStampModified == true )
                {
                    return "* " + AdditionalMethodExtensions.asTimeStamp( Time ) + " _" + Channel.ToString() + "  " + Text + " (" + logAxisNo.ToString() + ")";
                }
    			return TimeBase.Singleton.asTimeStamp( Time ) + " _" + Channel.ToString() + "  " + Text + " (" + logAxisNo.ToString() + ")"; 
    		}
		}
    }

    class IPOSpindleEndFunctionBlock : IPOSpindleFunctionBlock
    {
    	public IPOSpindleEndFunctionBlock(long timestamp, IndexTreeNode node, ref bool firstTimestamp) : base(timestamp, node, ref firstTimestamp)
    	{
    		mFbcType = FBCType.None;
    	}

    	public override string DefaultText 
    	{ 
    		get
    		{ 
    			if ( TimeStampModified == true )
    			{
    				// "_E_" between channel and text marks an end block, the only textual
    				// difference from the start block.
    				return "* " + AdditionalMethodExtensions.asTimeStamp( Time ) + " _" + Channel.ToString() + " _E_ " + Text + " (" + logAxisNo.ToString() + ")";
    			}
    			return TimeBase.Singleton.asTimeStamp( Time ) + " _" + Channel.ToString() + " _E_ " + Text + " (" + logAxisNo.ToString() + ")"; 
    		}
    	}
    }

    public class IPOChannelFunctionBlock : IPOFunctionBlock
    {
        public bool mHoleAchsen;
        public IPOChannelFunctionBlock(long timestamp, IndexTreeNode node, ref bool firstTimestamp) : base(timestamp, node, ref firstTimestamp)
        {
        }
        public override string DefaultText
        {
            get 
            {
                if (TimeStampModified == true)
                {
                    // Same "* " marker and alternate timestamp formatter as the spindle block,
                    // without the logical axis suffix.
                    return "* " + AdditionalMethodExtensions.asTimeStamp(Time) + " _" + Channel.ToString() + "  " + Text;
                }
                return TimeBase.Singleton.asTimeStamp(Time) + " _" + Channel.ToString() + "  " + Text; 
            }
        }
    }

    class IPOChannelEndFunctionBlock : IPOChannelFunctionBlock
    {
        public IPOChannelEndFunctionBlock(long timestamp, IndexTreeNode node, ref bool firstTimestamp) : base(timestamp, node, ref firstTimestamp)
        {
            mFbcType = FBCType.None;
        }

        public override string DefaultText
        {   
            get 
            { 
                // Does not check TimeStampModified, so end channel blocks never show the "* "
                // marker and always use TimeBase.Singleton formatting.
                return TimeBase.Singleton.asTimeStamp( Time ) + " _" + Channel.ToString() + " _E_ " + Text; 
            }
        }
    }

    public class MSG_Trace :TimeAndIndex
    {
		public string message;
        public int number;      
        /// <summary>
        /// A separate lowercase channel field. This class does not derive from
        /// ChannelAndText_TimeIndex, so it has no Channel or Text property.
        /// </summary>
        public int channel;
        public bool syn;

		public MSG_Trace(long timestamp, int index, ref bool firstTimestamp) : base(timestamp, index, ref firstTimestamp)
		{
		}

        public override string DefaultText
        {   
            get
            {
                // syn true gives no marker. Otherwise "(SDA)" follows the channel, for example
                // "<ts> _1  (SDA) #MSG[7] msg".
                if (syn == true)
                {
                    return TimeBase.Singleton.asTimeStamp(Time) + " _" + channel.ToString() + "  #MSG[" + number.ToString() + "] " + message;
                }
                return TimeBase.Singleton.asTimeStamp( Time ) + " _" + channel.ToString() + "  (SDA) #MSG[" + number.ToString() + "] " + message; 
            }
        }

        public override string LocalDefaultText
        {
            get
            { 
                // The local form is just the message number, with no time and no message text.
                return "#MSG[" + number.ToString() + "] "; 
            }
        }

        public override string SDADefaultText
        {
            get
            {
                // The SDA variant moves "(SDA) " in front of the timestamp and uses one space
                // before "#MSG" instead of two.
                if (syn == true)
                {
                    return TimeBase.Singleton.asTimeStamp(Time) + " _" + channel.ToString() + " #MSG[" + number.ToString() + "] " + message;
                }
                return "(SDA) " + TimeBase.Singleton.asTimeStamp(Time) + " _" + channel.ToString() + " #MSG[" + number.ToString() + "] " + message;
            }
        }
    }

    public class MCMHistory : TimeAndIndex
    {
        public string mMode;
        public string mState;
        public string mActiveMode;
        public string mActiveState;
        public string mParameter;
        public int mChannel;
        public MCMHistory(long timestamp, int index, ref bool firstTimestamp) : base(timestamp, index, ref firstTimestamp)
        {
        }

        public override string DefaultText
        {
            get 
            { 
                return TimeBase.Singleton.asTimeStamp( Time ) + " _" + mChannel.ToString() + "  " + NativeStates; 
            }
        }

        public override string LocalDefaultText
        { 
            get 
            { 
                return TimeBase.Singleton.asTimeStamp( Time ) + " " + NativeStates; 
            }
        }
    
        public string NativeStates
        {
            get
            {
                // Count() here is the LINQ count over the string's characters, so mParameter must
                // be non-null. When it is empty the " : parameter" suffix is dropped. Active
                // "A"/"B", target "C"/"D" and parameter "p" give "A/B > C/D : p".
                if ( mParameter.Count() != 0 )
                {
                    return mActiveMode + "/" + mActiveState + " > " + mMode + "/" + mState + " : " + mParameter;
                }
                return mActiveMode + "/" + mActiveState + " > " + mMode + "/" + mState;
            }
        }
    }

    #region GCM Trace
	public class GcmAttribut :TimeAndIndex
	{
        public int mId;
        public int mTraceType;
        public long mExtTimeStamp;
        public long mGcmGroup;
        public bool mSlaveCommand;
        public int mDecIndex0;
        public long mDecLogIndex;
        public int mTargetIndex0;
        public int mTargetLogIndex;
        public long mTargetSortIndex;
        public bool mIsCtm;
        public int mLockIndex0;
        public int mLockLogIndex;
        public long mProgID;
        public long mSourceID;
        public string mStepID;
        public int mBlockNumber;
        public string mProgName;
        /// <summary>
        /// Ten slots per instance. jStackEqual also compares lengths, so replacing this array with
        /// one of another length makes every comparison fail.
        /// </summary>
        public JStack[] jStack = new JStack[10];

		public GcmAttribut(long timestamp, int index, ref bool firstTimestamp) : base(timestamp, index, ref firstTimestamp)
		{
		}
		// Meldungstext
        public string Type()
        {
            // Maps the trace type code to a fixed label. The labels carry uneven trailing padding,
            // and codes outside 0..37 fall to the default label.
            switch (mTraceType)
            {
                case 0: return "NONE--                ";      // ERROR_GCMTT_NONE(0)            
                case 1: return "==> JobBegin         ";      // ERROR_GCMTT_JOBBEGIN(1)        
                case 2: return "==> JobEnd             ";      // ERROR_GCMTT_JOBEND(2)          
                case 3: return "<== Job Terminated  ";      // ERROR_GCMTT_JOBEND2(3)         
                case 4: return "   |JobEndSkipped      ";      // ERROR_GCMTT_JOBENDSKIP(4)      
                case 5: return "=>  #Start                ";      // ERROR_GCMTT_SENDSTART(5)       
                case 6: return "=>  #Lock              ";      // ERROR_GCMTT_SENDLOCK(6)        
                case 7: return "=>  #Unlock            ";      // ERROR_GCMTT_SENDUNLOCK(7)      
                case 8: return "  <-Step started      ";      // ERROR_GCMTT_RECSTART(8)        
                case 9: return "  <-Step DONE         ";      // ERROR_GCMTT_RECSTOP(9)         
                case 10: return "  <-Step resp.skipped  ";      // ERROR_GCMTT_RECSKIP(10)        
                case 11: return "=<> #Wait(B) None      ";      // ERROR_GCMTT_WAIT(11)           
                case 12: return "=<> #Wait(E) None      ";      // ERROR_GCMTT_WAITE(12)          
                case 13: return "=>  #Wait(B)            ";      // ERROR_GCMTT_SENDWAIT(13)       
                case 14: return "=>  #Wait(E)            ";      // ERROR_GCMTT_SENDWAITE(14)      
                case 15: return "    Wait term.         ";      // ERROR_GCMTT_TERMWAIT(15)       
                case 16: return "==> Stop               ";      // ERROR_GCMTT_SENDSTOP(16)       
                case 17: return "=<> JobBegin skipped  ";      // ERROR_GCMTT_STARTSKIP(17)      
                case 18: return "=<> Command skipped   ";      // ERROR_GCMTT_SENDSKIP(18)       
                case 19: return "  ->HiPrio stop       ";      // ERROR_GCMTT_SENDHISTOP(19)     
                case 20: return "  ->LowPrio stop      ";      // ERROR_GCMTT_SENDLOSTOP(20)     
                case 21: return "  <-Stop response     ";      // ERROR_GCMTT_RECSTOP2(21)       
                case 22: return "<== Job Stopped       ";      // ERROR_GCMTT_JOBSTOP(22)        
                case 23: return "=>  ERROR               ";      // ERROR_GCMTT_SENDERROR(23)      
                case 24: return "  +>Impl. Stop all    ";      // ERROR_GCMTT_SENDSTOPALL(24)    
                case 25: return "==> Stop from target   ";      // ERROR_GCMTT_SENDLOSTOPT(25)    
                case 26: return "XX  Reinit of JobMgr  XX  ";      // ERROR_GCMTT_EMERGENCY(26) 
                case 27: return "    #NoResp JM         ";      // ERROR_GCMTT_STATUSREQ(27)
                case 28: return "=<> Codeing?       ";      // ERROR_GCMTT_CODED(28)
                case 29: return "=<> #WaitAll(B) None   ";      // ERROR_GCMTT_WAITALL(29)        
                case 30: return "=<> #WaitAll(E) None   ";      // ERROR_GCMTT_WAITALLE(30)       
                case 31: return "    #WaitAll(B) term.  ";      // ERROR_GCMTT_TERMWAITALL(31)    
                case 32: return "    #WaitAll(E) term.  ";      // ERROR_GCMTT_TERMWAITALLE(32)   
                case 33: return "=>  #WaitAll(B)        ";      // ERROR_GCMTT_SENDWAITALL(33)    
                case 34: return "=>  #WaitAll(E)        ";      // ERROR_GCMTT_SENDWAITALLE(34)   
                case 35: return "<== Job Aborted      ";      // ERROR_GCMTT_JOBABORT(35)       
                case 36: return "  <-Step ERROR        ";      // ERROR_GCMTT_RECERROR(36)       
                case 37: return "  <-Step ABORT        ";      // ERROR_GCMTT_RECABORT(37)       
                default: return " --                   ";
            }
        }

        public bool isTargetResponse()
        {
            // True only for the twelve codes listed, which are the steps and stops reported back
            // from the target.
            switch (mTraceType)
            {
                case 4:
                case 8:
                case 9:
                case 10:
                case 15:
                case 19:
                case 20:
                case 21:
                case 31:
                case 32:
                case 36:
                case 37:
                    return true;
                default:
                    return false;
            }
        }

        public bool isTargetCommand()
        {
            // True for codes 5, 13, 14 and 20. Code 20 is also listed in isTargetResponse, so such
            // an entry counts as both.
            switch (mTraceType)
            {
                case 5:
                case 13: case 14:
                case 20:
                    return true;
                default:
                    return false;
            }
        }

        public string TargetLogIndex()
        {
            // Appends "/Ctm" when mIsCtm is set and "/Cnc" otherwise, so index 3 gives "3/Cnc".
            if (mIsCtm == true)
            {
                return mTargetLogIndex.ToString() + "/Ctm";
            }
            else
            {
                return mTargetLogIndex.ToString() + "/Cnc";
            }
        }

        public string ExtTimeStamp()
        {
            // The "#,#" format inserts culture group separators, so 1234567 gives "1,234,567" in
            // an English culture. A value of 0 gives an empty string, because "#" suppresses an
            // insignificant zero.
            return mExtTimeStamp.ToString("#,#"); 
        }

        private Boolean jStackEqual(JStack[] aArray)
        {
            // Equal only when both arrays have the same length and no pair of elements at the same
            // position is unequal under JStack's != operator.
            int aArrayStackSize = aArray.Length;
            if (aArrayStackSize != jStack.Length)
            {
                return false;
            }
            for (int i = 0; i < aArrayStackSize; i++)
            {
                if (aArray[i] != jStack[i])
                {
                    return false; 
                }
            }
            return true; 
        }

        public int GetStepJStackIndex()
        {
            switch ( mTraceType )
            {
                // Only these seven codes search the stack. The search runs from the last slot down
                // to slot 1 and returns one below the first slot with a nonzero jobId. A highest
                // nonzero jobId in slot 3 gives 2. Slot 0 is never examined, and no match gives 0.
                case 5: case 8: case 9: case 14: case 19: case 20: case 21:
                    int aStepIndex = jStack.Count() - 1;
                    for (; aStepIndex > 0; aStepIndex--)
                    {
                        if (jStack[aStepIndex].jobId != 0)
                        {
                            return aStepIndex - 1;
                        }
                    }
                    return 0; // falls keine Std erkannt wird 0
                default:
                    return 0; // falls keine Std erkannt wird 0
            }
        }

        public string GetGCMCommandBlockNumber(ArrayList GcmTraceList)
        {
            // A nonzero block number is returned directly, without searching.
            if (mBlockNumber != 0)
            {
                return mBlockNumber.ToString();
            }
            else
            {
                // keine BlockNumber => Suche nach dem zugehörigen GCM-Startkommando (TraceType == 5)
                if( mStepID == "0" )
                {
                    return "0   ";
                }
                else
                {
                    // Scans the whole list in order and returns the block number of the first
                    // entry with an equal jStack and trace type 5. Later matches are ignored. A
                    // step ID of "0", or no match, gives "0   " padded with three spaces.
                    foreach (GcmAttribut attr in GcmTraceList)
                    {
                        if (jStackEqual( attr.jStack ) == true)
                        {
                            // das begenende GCM Command gefunden
                            if (attr.mTraceType == 5)
                            {
                                return attr.mBlockNumber.ToString();
                            }
                        }
                    }
                    return "0   "; 
                }
            }
        }

        public override string DefaultText
        {
            get 
            { 
                // Returns the fixed text "GCM", with no time or field values.
                return "GCM"; 
            }
        }
    }
#endregion

    public class AXV_PDU_Trace : ChannelAndText_TimeIndex
    {
        public const int MAX_AXIS = 64;

		public string   mAxisList;
		public int      mLogAxisNo;					// target LogAxisNo	oder 255 für LR
        public int      mSenderNo;
        public string   mSender;
        public int      mReceiverNo;
        public string   mReceiver;
        public string   mBFClass;
        public bool     InDirection;
        public bool 	mFollowAxis;
		public string 	mMdData;
		public AXV_PDU_Trace( long timestamp, int index, ref bool firstTimestamp ) : base( timestamp, index, ref firstTimestamp )
		{
            // Explicitly starts false. No other member here changes it.
            mFollowAxis = false;
		}

		// AXV-Trace, bei Bedarf Instanzierung anpassen.
		public override string DefaultText
		{
			get 
			{ 
                // Direction selects the side shown: true gives sender and ">", false gives
                // receiver and "<". Text and mAxisList are joined without a space.
                if ( InDirection == true )
                {
                    return TimeBase.Singleton.asTimeStamp( Time ) + " " + mSender + " > " + Text + mAxisList + " " + mMdData; 
                }
				return TimeBase.Singleton.asTimeStamp( Time ) + " " + mReceiver + " < " + Text + mAxisList + " " + mMdData; 
            }
		}

        // Anzeige ohne Achsliste
        public string asDefaultTextNoAxisNumber()
        {
            if (InDirection == true)
            {
                // Same line as DefaultText without mAxisList, so the PDU name is followed by a
                // single space and the MD data.
                return TimeBase.Singleton.asTimeStamp(Time) + " " + mSender + " > " + Text + " " + mMdData;
            }
            return TimeBase.Singleton.asTimeStamp(Time) + " " + mReceiver + " < " + Text + " " + mMdData;
        }

		// LogReport Eintrag für LR 
		public string asLRTimestamp()
		{
			// Joins the shortened sender or receiver with the renamed PDU. An incoming entry whose
			// sender contains "LR", with Text "SEND_MD_DATA" and MD data "x", gives "<ts> LR >
			// #MD: x".
			return TimeBase.Singleton.asTimeStamp( Time ) + " " + LRSenderReceiver() + LRPDUName() + " " + mMdData; 
		}

		// übersetzter Text für Achstausch-Meldungen
		public string specificAxisChangeText()
		{
			// The keys are tested in a fixed order, so a text containing several of them gets the
			// first branch. A text with none is returned untranslated. The other texts pass
			// through FileReader.GetTranslatedString.
			if ( Text.IndexOf( "GEBE_ACHSE" ) != -1 )
			{
                return FileReader.GetTranslatedString("Achse(n) ausgeliefert");
            }
            else if (Text.IndexOf("ACHSE_ERHALTEN") != -1)
            {
                return FileReader.GetTranslatedString("Achse(n) abgegeben");
            }
            else if (Text.IndexOf("HOLE_ACHSEN") != -1)
            {
                return FileReader.GetTranslatedString("Achse(n) angefordert");
            }
            return Text;
        }

        public bool getAx()
        {
            // Tests the same key as the first branch of specificAxisChangeText.
            if (Text.IndexOf("GEBE_ACHSE") != -1)
            {
                return true;
            }
            return false;
        }

        public bool putAx()
        {
            // Tests the same key as the second branch of specificAxisChangeText.
            if (Text.IndexOf("ACHSE_ERHALTEN") != -1)
            {
                return true;
            }
            return false;
        }

        private string LRPDUName()
		{
			// Matches the whole text, not a substring. "INTPR_ACHS_MDS" becomes empty, so its LR
			// line shows only the party, a space and the MD data.
			switch ( Text )
			{
				case "SEND_MD_DATA":
					return "#MD:";
				case "INTPR_ACHS_MDS":
					return "";
				default:
					return Text;
			}
		}

		private string LRSenderReceiver()
		{   
			// Any sender or receiver whose name contains "LR" is shortened to plain "LR". Other
			// names appear unchanged.
			if ( InDirection == true )
			{
				if ( mSender.IndexOf( "LR" ) != -1 )
				{
					return "LR > ";
				}
				return mSender + " > ";
			}
			if ( mReceiver.IndexOf( "LR" ) != -1 )
			{
				return "LR < ";
			}
			return mReceiver + " < ";
		}

		public bool usedForLREvents()
		{
			// Any non-empty MD data qualifies. Otherwise only an "AKT_MDS" PDU sent from or to a
			// party whose name contains "LR" qualifies.
			if ( mMdData != "" )
			{
				return true;
			}
			if ( Text == "AKT_MDS" )
			{
				if ( mSender.IndexOf( "LR" ) != -1 )
				{
					return true;
				}
				if ( mReceiver.IndexOf( "LR" ) != -1 )
				{
					return true;
				}
			}
			return false;
		}
        #region Helper
        public bool HoleDecAchsen()
        {
            // Both tests are substring matches: the sender must contain "DEC" and the text must
            // contain "HOLE_ACHSEN". The BAVO and BAHN variants below differ only in the sender
            // key.
            if (mSender.IndexOf("DEC") != -1 && Text.IndexOf("HOLE_ACHSEN") != -1)
            {
                return true;
            }
            return false;
        }

        public bool HoleBAVOAchsen()
        {
            if (mSender.IndexOf("BAVO") != -1 && Text.IndexOf("HOLE_ACHSEN") != -1)
            {
                return true;
            }
            return false;
        }

        public bool HoleIPOAchsen()
        {
            if (mSender.IndexOf("BAHN") != -1 && Text.IndexOf("HOLE_ACHSEN") != -1)
            {
                return true;
            }
            return false;
        }
#endregion
    }

	public class Hb_PDU_Trace : TimeAndIndex
	{
		/// <summary>
		/// A plain text field. This class sits outside the channel hierarchy, so it has a
		/// non-virtual Text and no channel.
		/// </summary>
		private string       _Text;

		public Hb_PDU_Trace(ref bool firstTimestamp) : base(ref firstTimestamp)
		{
		}

		public Hb_PDU_Trace(long timestamp, int index, ref bool firstTimestamp) : base(timestamp, index, ref firstTimestamp)
		{
		}
		// Der Eintragstext ... bei Bedarf auf Klassenvarianten anpassen ... der macht dann überschreiben.
		public string Text
		{
			get  { return _Text; }
			set  { _Text = value; }
		}

		// Eintrag, bei Bedarf Instanzierung anpassen.
		public override string DefaultText
		{   
			get 
			{ 
				// Only time and text, separated by one space.
				return TimeBase.Singleton.asTimeStamp( Time ) + " " + Text; 
			}
		}
	}

    #region PLCPoenTrace
    public abstract class PLCopenBase : TimeAndIndex
    {
		public int           mSatzNr;
		public string        mSearchstring;
		public int           mJobId;
		public int           mFBId;
	    public string        mDecorator;

		public PLCopenBase()
		{
			// Sets explicitly the false that the parameterless base constructor already leaves, so
			// such entries are never marked as first.
			FirstTimeStamp = false;
		}
		public PLCopenBase(ref bool firstTimestamp) : base(ref firstTimestamp)
		{
		}



        public string FormatAsJobFbBlock()
        {
            // Doubled braces emit literal braces. Decorator "D", job 3 and FB 7 give "D {3,7} <ts>
            // <Satztyp>".
            return string.Format("{0} {{{1},{2}}} {3} {4}",mDecorator, mJobId, mFBId, TimeBase.Singleton.asTimeStamp(Time), Satztyp);
        }
        public string FormatAsJobBlock()
        {
            // No space between decorator and job ID, so decorator "D" and job 3 give "D3 <ts>
            // <Satztyp>".
            return string.Format("{0}{1} {2} {3}", mDecorator, mJobId, TimeBase.Singleton.asTimeStamp( Time ), Satztyp);
        }
        public string FormatAsTimeJobFbBlock()
        {
            // Decorator directly in front of the timestamp, followed by the braced job and FB IDs,
            // then the record type.
            return string.Format("{0}{1} {{{2},{3}}} {4}", mDecorator, TimeBase.Singleton.asTimeStamp( Time ), mJobId, mFBId, Satztyp);
        }
        /// <summary>
        /// Empty in the base class, so base lines end with a blank record type unless a subclass
        /// overrides this.
        /// </summary>
        public virtual string Satztyp => "";

        public override string DefaultText
        {
            get 
            { 
                return string.Format( "{0} {1} {{{2},{3}}} {4}", TimeBase.Singleton.asTimeStamp( Time ), mDecorator, mJobId, mFBId, Satztyp); 
            }
        }
    }
    class PLCopenP1Attribute : PLCopenBase
    {
        public string mSatztyp;
        public int mSpindel;
        public bool mInput;
        public string mSource;

		public PLCopenP1Attribute()
		{
		}
		public PLCopenP1Attribute(ref bool firstTimestamp) : base(ref firstTimestamp)
		{
		}

        public override string Satztyp => mSatztyp;

        public string FormatAsSpindleFktBlock()
        {
            string str1;
            // A block number of -1 is shown as "aktSatz" only for input blocks. Output blocks
            // print "-1" literally. For an input block, decorator "D", -1 and record type "S" give
            // "DaktSatz [S]".
            if (mInput == true)
            {
                if (mSatzNr == -1)
                {
                    str1 = mDecorator + "aktSatz" + " [" + mSatztyp + "]";
                }
                else
                {
                    str1 = mDecorator + mSatzNr.ToString() + " [" + mSatztyp + "]";
                }
            }
            else
            {
                str1 = mDecorator + mSatzNr.ToString() + " [" + mSatztyp + "]";
            }
            return str1;
        }

        public override string DefaultText
        {
            get 
            { 
                // The base line with the spindle number appended in parentheses.
                return string.Format( "{0} {1} {{{2},{3}}} {4} ({5})", TimeBase.Singleton.asTimeStamp( Time ), mDecorator, mJobId, mFBId, Satztyp, mSpindel); 
            }
        }
    }
    class PLCopenSpindelTrace : PLCopenP1Attribute
    {
		public PLCopenSpindelTrace(ref bool firstTimestamp) : base(ref firstTimestamp)
		{
		}

		public override string DefaultText
		{
			// Braces hold only the job ID, with no FB ID, and four spaces separate the timestamp
			// from the decorator.
			get { return string.Format( "{0}    {1} {{{2}}} {3} ({4})", TimeBase.Singleton.asTimeStamp( Time ), mDecorator, mJobId, Satztyp, mSpindel); }
		}
    }

    class PLCopenP4Attribute : PLCopenBase
    {   
        public string mMCMstate;
        public string mGroupState;
        public string mEvent;
        public string mFBClass;
        public string mFBState;
        public string mComment;
        public string mJobList;
        public int mChannel;

		public PLCopenP4Attribute(ref bool firstTimestamp) : base(ref firstTimestamp)
		{
		}

		public string FormatAsNewJobFbBlock()
        {
            // Braces hold the job list instead of job and FB IDs.
            return string.Format("{0} {{{1}}} {2} {3}", mDecorator, mJobList, TimeBase.Singleton.asTimeStamp(Time), Satztyp);
        }   

        /// <summary>
        /// Combines the two states, so group state "G" and MCM state "M" give "G(M)".
        /// </summary>
        public override string Satztyp => mGroupState + "(" + mMCMstate + ")";
        // einheitlicher Eintrag, 
        public override string DefaultText
        {
            get 
            { 
                // A nonzero job ID shows {job,FB}. Job ID 0 shows the job list in braces instead.
                if ( mJobId != 0 )
                {
					return string.Format( "{0} _{1} {2} {3} {{{4},{5}}}", TimeBase.Singleton.asTimeStamp( Time ), mChannel, mDecorator, mFBClass, mJobId, mFBId); 
                }
                return string.Format( "{0} _{1} {2} {3} {{{4}}}", TimeBase.Singleton.asTimeStamp( Time ), mChannel, mDecorator, mFBClass, mJobList); 
			}
        }
    }
    #endregion

    public class AxisLinkInfo : TimeAndIndex
    {
		public enum SubType
		{
			cmd_pos_req,
			suspend_axis_data,
		};

		public readonly int    _logAxisNo;
        public int             mChannel;
        public int             mLastChannel;
        public int             mLinkTo;
        public int             mLastLinkTo;
        public SubType         mType;
        
        /// <summary>
        /// Shown only in cmd_pos_req lines, as the bracketed index.
        /// </summary>
        private readonly int   _localArrayIndex;

       	/// <summary>
       	/// Uses the by-value base constructor with false, so it never consumes a shared
       	/// first-timestamp flag.
       	/// </summary>
       	public AxisLinkInfo( SubType aType, int kanal, int lastChannelNo, int axis, int link, int LastLinkNo, int arrayIndex, long timestamp, int index ) : base( timestamp, index, false ) 
        {  
            mType               = aType;
			_logAxisNo          = axis;
            mChannel            = kanal;
            mLastChannel        = lastChannelNo;
            mLinkTo             = link;
            mLastLinkTo         = LastLinkNo;

            _localArrayIndex    = arrayIndex;
        }
       	public string asString()
        {
            // Names only the current channel and link target. The subtype and previous values are
            // left out.
            return "Channel-" + mChannel.ToString() + ": Log.Nr " + mLinkTo.ToString();
        }
        public override string DefaultText
        {
            get 
            {
                // A nonzero current channel means "unsuspend" with the current link. Otherwise a
                // nonzero previous channel means "suspend (previous link/logical axis)". With both
                // at 0 the line shows "?" placeholders.
                if (mType == SubType.suspend_axis_data)
                {
                    if (mChannel != 0) 
                    {
                        return TimeBase.Singleton.asTimeStamp(Time) + " _" + mChannel.ToString() + "  unsuspend (" + mLinkTo.ToString() + ")";
                    }
                    if (mLastChannel != 0)
                    {
                        return TimeBase.Singleton.asTimeStamp(Time) + " _" + mLastChannel.ToString() + "  suspend (" + mLastLinkTo.ToString() + "/" + _logAxisNo.ToString() + ")";
                    }
                    return TimeBase.Singleton.asTimeStamp(Time) + " _?   suspend (?)";
                }
                // Every non-suspend subtype, here cmd_pos_req, shows the stored array index and
                // the logical axis.
                return TimeBase.Singleton.asTimeStamp(Time) + " _" + mChannel.ToString() + "  cmd_pos_req[" + _localArrayIndex.ToString() + "] (" + _logAxisNo.ToString() + ")";
            }
        }
    }

    public class SpindleBufferInfo : ChannelAndText_TimeIndex
    {
		public enum BlockCountEnum
		{
			BUF,
			CMD,
			SAFE,
		}
		private readonly BlockCountEnum _type;
		private readonly int            _logSpdlNo;
        
        /// <summary>
        /// By-value base constructor with false, so these entries are never marked as the first
        /// timestamp.
        /// </summary>
        public SpindleBufferInfo( BlockCountEnum type, int spdl, long timestamp, int channel, string text, int index ) : base( timestamp, index, false, channel, text )
        {
			_type               = type;
			_logSpdlNo          = spdl;
        }
        public string asString()
        {
            return Text;
        }
        public override string DefaultText
        {
            get 
            {
				// The type picks the arrow text, and any value outside the three members gives an
				// empty line. BUF with spindle 2, channel 1 and text "T" gives "<ts> _1 T => Buf
				// (2)".
				switch( _type )
				{
					case BlockCountEnum.BUF:
						return TimeBase.Singleton.asTimeStamp( Time ) + " _" + Channel.ToString() + " " + Text + " => Buf (" + _logSpdlNo.ToString() + ")";
					case BlockCountEnum.CMD:
						return TimeBase.Singleton.asTimeStamp( Time ) + " _" + Channel.ToString() + " " + Text + " -> => Cmd (" + _logSpdlNo.ToString() + ")";
					case BlockCountEnum.SAFE:
						return TimeBase.Singleton.asTimeStamp( Time ) + " _" + Channel.ToString() + " " + Text + " -> => | PutBack (" + _logSpdlNo.ToString() + ")";
					default:
						return "";
				}	
            }
        }
    }
}
