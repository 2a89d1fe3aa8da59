/*
 * One bookmark: its group tag, label, search string and position. XMLFilemanager carries these
 * between the bookmark tree and the tag file.
 */
using System;
using System.Windows.Forms;
using Diagdata;

namespace Diagdata.Model
{
    public class Lesezeichen
    {
        public String Tag;
        public String Label;
        public String SearchString;
        public Int32 Position;
        //-------------------------------------------------------------------------------

        public
        Lesezeichen()
        {
        }
    }
}
