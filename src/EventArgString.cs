/*
 * Carries one string, set at construction and exposed read-only through Text, as the payload of an
 * event.
 */
using System;

namespace Diagdata
{
    /// <summary>
    /// string eventargumenthandler
    /// </summary>
    public class EventArgString : EventArgs
    {
        private string _text;

        public EventArgString(string text)
        {
            _text = text;
        }

        public string Text
        {
            get
            {
                return _text;
            }
        }
    }
}
