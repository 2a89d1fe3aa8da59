/*
 * A tree node that carries a check state, a stored Type in isClass and a foreground color, and its
 * text is passed through FileReader.GetTranslatedString. Clone builds a copy with the copy
 * constructor and then clones each child node into it, so the whole subtree is copied. Dispose
 * clears only the isClass reference.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Diagdata.Model
{
    /// <summary>
    /// Tree node which represents a text
    /// </summary>
    [Serializable()]
    public class FilterTreeNode : TreeNode, IDisposable
    {

        public Type isClass;

        public FilterTreeNode(string text, Boolean checkEnabled)
        {
            Checked = checkEnabled;
            Text    = FileReader.GetTranslatedString(text);
        }
        public FilterTreeNode(string text, Type type, Boolean checkEnabled, Color color)
        {
            Checked  = checkEnabled;
            Text     = FileReader.GetTranslatedString(text);
            isClass  = type;
            ForeColor= color;
        }
        /// <summary>
        /// The base constructor gets the source node's Text, which is already translated, so it is
        /// not translated again. Child nodes are not copied here; Clone adds them.
        /// </summary>
        public FilterTreeNode(FilterTreeNode deepCopyTreeNode):base(deepCopyTreeNode.Text)
        {
            isClass                  = deepCopyTreeNode.isClass;
            Checked                  = deepCopyTreeNode.Checked;
            ForeColor                = deepCopyTreeNode.ForeColor;
        }
        ///<summary>
        /// implementation of clone because treeview inherits the interface IClone and 
        /// TreeView otherwiese drops the additional properties.
        ///</summary>
        ///
        public override object Clone()
        {
            var ret = new FilterTreeNode(this);

            for(int i = 0; i < Nodes.Count; i++)
            {
                // Each child is copied by its own Clone, so FilterTreeNode children keep their
                // isClass and color, and subtrees are copied to any depth.
                var node = (TreeNode)Nodes[i].Clone();
                ret.Nodes.addTreeNode(node);
            }
            return ret;
        }                                       

        public Color Color
        {
            get{return ForeColor;}
        }

        public FilterTreeNode()                         { }

        protected FilterTreeNode(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override void Serialize(SerializationInfo info, StreamingContext context) 
        {
            base.Serialize (info, context);
        }        

        // Implement IDisposable.
        protected virtual void Dispose(bool disposing)
        {
            // Only a call with disposing true clears isClass; a call with false does nothing.
            if (disposing)
            {
                // Dispose managed resources.
                isClass  = null;
            }
        }

          // Implement IDisposable.
        public void Dispose()
        {
           Dispose(true);

           GC.SuppressFinalize(this);
        }                          
    }
}
