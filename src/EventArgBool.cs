/*
 * Wraps one boolean, fixed at construction, so an event can hand it to handlers through the
 * read-only Val.
 */
using System;

namespace Diagdata
{
    /// <summary>
    /// boolean eventargumenthandler
    /// </summary>
    public class EventArgBool : EventArgs
    {
        private bool _val;

        public EventArgBool(bool val)
        {
            _val = val;
        }

        public bool Val
        {
            get
            {
                return _val;
            }
        }
    }
}
