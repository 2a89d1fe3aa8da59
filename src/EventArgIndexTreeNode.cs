/*
 * Carries one IndexTreeNode reference, set at construction and exposed read-only, as the payload
 * of an event.
 */
using Diagdata.Model;
using System;

namespace Diagdata
{
    public class EventArgIndexTreeNode : EventArgs
    {
        private IndexTreeNode _node;

        public EventArgIndexTreeNode(IndexTreeNode node)
        {
            _node = node;
        }

        public IndexTreeNode TreeNode
        {
            get
            {
                return _node;
            }
        }
    }
}
