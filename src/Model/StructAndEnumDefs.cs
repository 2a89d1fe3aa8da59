using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;  
using System.IO;
using System.Linq;

namespace Diagdata.Model
{
    /// <summary>
    /// Position together with a tag used to sort rows.
    /// </summary>
    public struct RowDictObjAttributes
    {
        public int position;
        public object sortTag;
    }

    /// <summary>
    /// Formats one GCM command for display.
    /// </summary>
    delegate String GCMDisplayString(GcmAttribut gcmAttr);    
    
    /// <summary>
    /// Adds grouped GCM commands to a tree. cmdList lets a handler pass the work to another handler
    /// picked by key.
    /// </summary>
    delegate void GCMDisplayCmd   (ArrayList gcm_trace,                               // Unsorted list of all gcm commands from which the sublist is build
                                   IGrouping<Int64,GcmAttribut> list,                           // Grouped sublist GCM commands in same state
                                   TreeNodeCollection treeView,
                                   Int32 index,                                       // Index of group
                                   Dictionary<Int32,GCMDisplayCmd> cmdList,
                                   GCMDisplayString ViewMethod);

    delegate void AddMethod        (IndexTreeNode node, Object[] parameter);

    /// <summary>
    /// Times and name of a compile-cycle tag as parsed from the log, with numeric parameters.
    /// length is the size of the tag in the stream.
    /// </summary>
    public struct TagInfo
    {
        public String   BT;                  // BT begin time
        public String   Name;                // Name of Compilecycle attribute
        public String   BE;                  // BE end time
        public String   Language;            // language of compile cycle
        public int      P1;                  // File ID
        public int      P2;                  // options
        public int      P3;                  // U1, U2, U3 -1 not valid
        public int      length;              // length in stream
    }
    /// <summary>
    /// Same fields as TagInfo but kept as raw strings before they are converted to numbers.
    /// </summary>
    struct TagInfoString
    {
        public String   BT;                  // BT begin time
        public String   Name;                // Name of Compilecycle attribute
        public String   BE;                  // BE end time
        public String   Language;            // language of compile cycle
        public String   P1;                  // File ID
        public String   P2;                  // options
        public String   P3;                  // U1, U2, U3
    }
}
