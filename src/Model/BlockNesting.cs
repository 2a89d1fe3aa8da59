/*
 * Records one block marker (open, close or close-all) at a text position, with its nesting level
 * and channel. Level starts at int.MaxValue. CompareTo orders markers by position only, so sorting
 * a list of them gives document order.
 */
using System;

namespace Diagdata.Model
{
    internal class BlockNesting : IComparable
    {
        public enum BlockNestingEnum
        {
            OPEN, CLOSE, CLOSEALL
        }

        public int indexPos;
        public int level;
        public BlockNestingEnum type;
        public int channel;

        public bool bRead;

        public BlockNesting(int pos, BlockNestingEnum sType)
        {
            indexPos = pos;
            type = sType;
            level = int.MaxValue;
            channel = 0;
            bRead = false;
        }

        public int CompareTo(object obj)
        {
            return this.indexPos.CompareTo(((BlockNesting)obj).indexPos);
        }

    }
}
