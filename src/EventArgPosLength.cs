/*
 * Carries a character position and a length, fixed at construction, as event data for a text span.
 */
using System;

namespace Diagdata
{
    /// <summary>
    /// Event argument handler containig a position and a length
    /// </summary>
    public class EventArgPosLength : EventArgs
    {
        private int _position;
        private int _length;

        /// <summary>
        /// ErrorHandler fills this from its last searched tag start and end, using length 1 when
        /// the two coincide.
        /// </summary>
        public EventArgPosLength(int position,int length)
        {
            _position=position;
            _length=length;
        }

        public int Length
        {
            get
            {
                return _length;
            }
        }

        public int Position
        {
            get
            {
                return _position;
            }
        }
    }
}
