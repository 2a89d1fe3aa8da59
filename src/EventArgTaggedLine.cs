/*
 * Bundles a tag, a name, a search string and a position into one event payload; each value is set
 * once in the constructor and afterwards only read through its matching property.
 */
using System;

namespace Diagdata
{
    /// <summary>
    /// Event argument handler containig a tag, a name, a search string and a position
    /// </summary>
    public class EventArgTaggedLine : EventArgs
    {
        private string _tag;
        private string _name;
        private string _searchString;
        /// <summary>
        /// Position is stored as given; nothing here checks it against any text length.
        /// </summary>
        private int _position;

        public EventArgTaggedLine(string tag, string name, string searchString, int position)
        {
            _tag = tag;
            _name = name;
            _searchString = searchString;
            _position = position;
        }

        public string Tag
        {
            get
            {
                return _tag;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
        }
        public string SearchString
        {
            get
            {
                return _searchString;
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
