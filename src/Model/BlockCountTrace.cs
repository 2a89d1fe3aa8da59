/*
 * A trace record that holds a block counter value, its nesting level, the counter kind (DEC, GEO
 * or SPDL) and a program count. Its position comes from the timestamp and index kept by its base
 * type. It is built either from parsed values or from an IPOFunctionBlock. In the second case it
 * copies that block's time, index, channel and counter value and keeps a reference back to it. Its
 * display text is the stored text, and the SDA form adds a prefix.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Diagdata.Model
{
    public class BlockCountTrace : ChannelAndText_TimeIndex
    {
        public enum BlockCountEnum { DEC, GEO, SPDL };

        public Int32 mBlockCount;              //<mBlockCount Blk=, Blockzählerwert (globaler Zählzustand)
        public Int32 mNestingLevel;               //Schachtelungstiefe bzgl. des jeweiligens Bl_Zählers
        public BlockCountEnum mType;
        public Boolean mUsed;
        public Int32 mProgCount;                  //Progcount für HLI_Trace (Index ext_loop_cnt)
        public IPOFunctionBlock mFktBlockRef;     // Rückverzweigung auf den FktBlock, um in BlockCounter auf fehlende BlkCnt-Adressen reagieren zu können.

        //-------------------------------------------------------------------------------

        public BlockCountTrace(string text, int channel, Int32 iBlockCount, long timestamp, int index, Int32 level, BlockCountEnum sType, Int32 iProgCount)
            : base(timestamp, index, false, channel, text)
        {
            mType = sType;
            mBlockCount = iBlockCount;
            mNestingLevel = level;
            // Every record starts unused in both constructors.
            mUsed = false;
            mProgCount = iProgCount;
            mFktBlockRef = null;
        }
        /// <summary>
        /// fktBlockRef must not be null, because the base call reads its time, index and channel.
        /// The text passed to the base is empty, so DefaultText of such a record is empty. Nesting
        /// level and program count stay 0.
        /// </summary>
        public BlockCountTrace(IPOFunctionBlock fktBlockRef, BlockCountEnum blockType)
            : base(fktBlockRef.Time, fktBlockRef.Index, false,fktBlockRef.Channel,"")
        {
            mType = blockType;
            mBlockCount = fktBlockRef.mBlockCount;
            mNestingLevel = 0;
            mUsed = false;
            mProgCount = 0;
            mFktBlockRef = fktBlockRef;
        }

        //-------------------------------------------------------------------------------

        public override String DefaultText
        {
            get { return Text; }
        }
        //-------------------------------------------------------------------------------

        public override String LocalDefaultText
        {
            get { return DefaultText; }
        }
        //-------------------------------------------------------------------------------

        public override String SDADefaultText
        {
            // Produces "(SDA) ", then the timestamp formatted by the shared TimeBase, then a space
            // and the record's text.
            get { return "(SDA) " + TimeBase.Singleton.asTimeStamp(this.Time) + " " + this.Text; }
        }

        //-------------------------------------------------------------------------------
    }
}
