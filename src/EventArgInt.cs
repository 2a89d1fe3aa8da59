/*
 * Carries one integer, set at construction and exposed read-only through Val, as the payload of an
 * event.
 */
using System;

namespace Diagdata
{
    /// <summary>
    /// integer eventargumenthandler
    /// </summary>
    public class EventArgInt : EventArgs
    {
        private int _val;

        public EventArgInt(int val)
        {
            _val = val;
        }

        public int Val
        {
            get
            {
                return _val;
            }
        }
    }
}
