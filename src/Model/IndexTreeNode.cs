using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Diagdata.Model
{
    /// <summary>
    /// Tree node for one entry of a diagnostic log, holding where its text sits in the file, which
    /// table kind it shows, and which logged problems it solves or leaves open.
    /// </summary>
    public class IndexTreeNode: HiddenCbTreeView.HiddenCheckBoxTreeNode
    {
        public string SearchString;
        /// <summary>
        /// -1 marks a node with no text position; getTreeText compares positions, so two unset
        /// nodes count as the same.
        /// </summary>
        public int Position = -1;
        public int EndPosition = -1;

        public int visibleLines = 2;
        public bool selectLine;

        public int EditNr;

        public enum NodeEntry
        {
            None,           // default
            CycleTable,     // cycle table node beginning with Historyszyklen
            CUChannelTable, // channel table node beginning with CU Ablegen_Kanal
            CUAxisToIpoTable, // Achs-spezifische Zustände CU
            CUAxisToLRTable, // Achs spezifische Zustände CU zu Lageregler
            LRTable,        // Lageregler node
            LRRetainTable,  // Lageregler RETAIN_FEHLER_MTB und RETAIN_TP_FEHLER_MTB
            SpindleTable,   // Spindel Zustände
            BahnFktBlockTable, // Fkt.Blockzustand Bahn...
            DecFktBlockTable,  // Fkt.Blockzustand DecVel...
            BavFktBlockTable,  // Fkt.Blockzustand BAV...
            FwdFktBlockTable,  // Fkt.Blockzustan Forward..
            BwdFktBlockTable,  // Fkt.Blockzustan Backprofile
            IpoFktBlockTable,  // Fkt.Blockzustan Ipo
            SpindleFktBlockTable, // Fkt.Blockzustan Spindel
            GlobalVarsCheck,                   // Globale Variablen
            TimeEventNode,     // Zeit-Events
        }
        /// <summary>
        ///  Is this a cycle table node?
        /// </summary>
        public bool isCycleTableNode
        {
            get
            {
                if (NodeBehavior == NodeEntry.CycleTable)
                    return true;
                return false;
            }
        }
        public bool isGLobaleVEVarNode
        {
            get
            {
                if (NodeBehavior == NodeEntry.GlobalVarsCheck)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Is this a CU table node?
        /// </summary>
        public bool isCUNode
        {
            get
            {
                switch(NodeBehavior)
                {
                    case NodeEntry.CUAxisToIpoTable:
                    case NodeEntry.CUAxisToLRTable:
                    case NodeEntry.CUChannelTable:
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Is this a LR node
        /// </summary>
        public bool isLRNode
        {
            get
            {
                switch(NodeBehavior)
                {
                    case NodeEntry.LRTable:
                    case NodeEntry.LRRetainTable:
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Is this a spindle table node
        /// </summary>
        public bool isSpindleNode
        {
            get
            {
                if (NodeBehavior == NodeEntry.SpindleTable)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Is this a function block node
        /// </summary>
        public bool isFktBlockNode
        {
            get
            {
                switch(NodeBehavior)
                {
                    case NodeEntry.BahnFktBlockTable:
                    case NodeEntry.DecFktBlockTable:
                    case NodeEntry.BavFktBlockTable:
                    case NodeEntry.FwdFktBlockTable:
                    case NodeEntry.BwdFktBlockTable:
                    case NodeEntry.IpoFktBlockTable:
                    case NodeEntry.SpindleFktBlockTable:
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Is this a Time Event node
        /// </summary>
        public bool isTimeEventNode
        {
            get
            {
                if (NodeBehavior == NodeEntry.TimeEventNode)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// DependencyId and DependencyType are matched together by the TYPE_AND_ID filters in
        /// GetProblemsolverNodes.
        /// </summary>
        public int DependencyId;
        /// <summary>
        /// Both dependency lists stay null until the first add, so every reader has to check for
        /// null.
        /// </summary>
        private List<FileReader.BFStateFlag> BFStateDependencyListFor;
        private List<FileReader.BFStateFlag> BFStateDependencyListUnsolvedProblems;
        public FileReader.ResolveNodeType DependencyType;

        private NodeEntry NodeBehavior;

        public bool RestoreBackColor;
        public Color StoredBackColor;

        public IndexTreeNode()
        {
            // Every constructor chains here, so a node starts as RNTYPE_OTHER unless a dependency
            // list sets a type later.
            DependencyType = FileReader.ResolveNodeType.RNTYPE_OTHER;
        }
        public IndexTreeNode(String text):this()
        {
            Text = text;
        }
        public IndexTreeNode(String text, bool bSelectLine
                            ):this(text)
        {
            selectLine = bSelectLine;
        }
        public string BaseFileName = "";
        /// <summary>
        /// copy constructor
        /// </summary>
        public IndexTreeNode(IndexTreeNode deepCopyTreeNode, bool copyDependencies) : this(deepCopyTreeNode.Text)
        {
            SearchString     = deepCopyTreeNode.SearchString;
            Position         = deepCopyTreeNode.Position;
            EndPosition      = deepCopyTreeNode.EndPosition;
            visibleLines     = deepCopyTreeNode.visibleLines;
            EditNr           = deepCopyTreeNode.EditNr;
            NodeBehavior     = deepCopyTreeNode.NodeBehavior;
            selectLine       = deepCopyTreeNode.selectLine;
            DependencyId     = deepCopyTreeNode.DependencyId;
            RestoreBackColor = deepCopyTreeNode.RestoreBackColor;
            StoredBackColor = deepCopyTreeNode.StoredBackColor;
            BaseFileName = deepCopyTreeNode.BaseFileName;
            if (copyDependencies)
            {
                if(deepCopyTreeNode.BFStateDependencyListFor != null)
                {
                    foreach(var item in deepCopyTreeNode.BFStateDependencyListFor)
                    {
                        AddDependencyFor = item;
                    }
                }
                if(deepCopyTreeNode.BFStateDependencyListUnsolvedProblems != null)
                {
                    foreach(var item in deepCopyTreeNode.BFStateDependencyListUnsolvedProblems)
                    {
                        AddUnsolvedProblem = item;
                    }
                }

                DependencyType        = deepCopyTreeNode.DependencyType;
            }
        }

        /// <summary>
        /// Form a tree node based on a given BF.log error and its pos in filestream
        /// and save them into search string and position variable
        /// </summary>
        /// <param name="err"></param>
        public IndexTreeNode(BFErrorAttribute err):this(err.TextWithTimeAndID)
        {
            SearchString  = err.Text;
            Position      = err.Index;
        }

        /// <summary>
        /// implementation of clone because treeview inherits the interface IClone and 
        /// TreeView otherwiese drops the additional properties.
        /// </summary>
        public override object Clone()
        {
            var ret = new IndexTreeNode(this,true);

            for(int i = 0; i < Nodes.Count; i++)
            {
                var node = (TreeNode)Nodes[i].Clone();
                ret.Nodes.addTreeNode(node);
            }
            return ret;
        }

        /// <summary>
        ///  Property: Represents table type pre formated in grug message list
        /// </summary>
        public NodeEntry EntryType
        { 
            get { return NodeBehavior; } 
            set { NodeBehavior = value; }
        }

        /// <summary>
        /// Property: Add tree node for which this node is the solution
        /// </summary>
        public FileReader.BFStateFlag AddDependencyFor 
        { 
            set{ 
                if(BFStateDependencyListFor == null)
                    BFStateDependencyListFor = new List<FileReader.BFStateFlag>();
                BFStateDependencyListFor.Add (value); 
            }
        }
        /// <summary>
        /// A null list is ignored. Every element must be a BFStateFlag, otherwise the cast throws
        /// partway and leaves earlier items added.
        /// </summary>
        public void AddDependencyListFor(ArrayList list)
        {
            if(list == null)
                return;
            for(int i = 0;i < list.Count;i++)
                AddDependencyFor = (FileReader.BFStateFlag)list[i];
        }
        /// <summary>
        /// On a null list the id and type stay unchanged as well, not only the list.
        /// </summary>
        public void AddDependencyListFor(ArrayList list, int number, FileReader.ResolveNodeType resType)
        {
            if(list == null)
                return;
            AddDependencyListFor(list);
            DependencyId   = number;
            DependencyType = resType;
        }

        /// <summary>
        /// Property: Add unsolved problem which this node is the solver for
        /// </summary>
        public FileReader.BFStateFlag AddUnsolvedProblem 
        { 
            set{ 
                if(BFStateDependencyListUnsolvedProblems == null)
                    BFStateDependencyListUnsolvedProblems = new List<FileReader.BFStateFlag>();
                BFStateDependencyListUnsolvedProblems.Add (value); 
            }
        }
        /// <summary>
        /// Returns all unsolved problems
        /// </summary>
        public List<FileReader.BFStateFlag> Problems
        {
            get { return BFStateDependencyListUnsolvedProblems; }
        }

        /// <summary>
        /// Internal method for get treenode for tag
        /// </summary>
        /// <param name="treeNodeColl"></param>
        /// <param name="textList"></param>
        /// <returns></returns>
        public bool getTreeText(TreeNodeCollection treeNodeColl,ref string textList)
        {
            int length = treeNodeColl.Count;

            for (int j=0; j<length; j++)
            {
                // The children are searched before the node itself, so the deepest match builds
                // the path on the way back up.
                if (treeNodeColl[j].Nodes.Count > 0 &&
	                getTreeText(treeNodeColl[j].Nodes, ref textList))
                {
                    textList = treeNodeColl[j].Text + ">" + textList;
                    return true;
                }
                try
                {
                    if((((IndexTreeNode)treeNodeColl[j])).Position == Position)
                    {
                        textList = treeNodeColl[j].Text;
                        return true;
                    }
                }
                catch{}
            }
            return false;
        }
        /// <summary>
        /// Checks if a BFStateFlag is solved by this node
        /// </summary>
        public bool IsSolutionFor(FileReader.BFStateFlag problem)
        {
            if(BFStateDependencyListFor == null)
                return false;

            int length = BFStateDependencyListFor.Count();
            for(int i = 0;i < length;i++)
            {
                if(BFStateDependencyListFor[i] == problem)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns all nodes in subtree on which a given bf state flat is solved
        /// </summary>
        public ArrayList GetProblemsolverNodes(FileReader.BFStateFlag problem, FileReader.Filter filterRule, FileReader.ResolveNodeType nodeAttrType, int nodeAttrId)
        {                                     
            ArrayList solverList = new ArrayList();
            // This node is added here and can be met again as the first step of the loop. With the
            // default rule it then appears twice in the list.
            if(IsSolutionFor(problem) && filterRule != FileReader.Filter.TYPE_AND_ID_EQU
                && filterRule != FileReader.Filter.TYPE_AND_ID_EQU_ONLY_LAST
                && filterRule != FileReader.Filter.ID_EQU_ONLY_LAST)
                solverList.Add(this);

            for(TreeNode temp = this;temp != null;temp = temp.NextTreeNode())
            {
                var node = temp as IndexTreeNode;
                if(node == null) continue;
                if(node.IsSolutionFor(problem))
                {
                    switch (filterRule) // Other rules can be added free at this place
                    {
                        // The ONLY_LAST rules overwrite the last entry instead of appending. After
                        // the walk the final slot holds the last match, e.g. matches A, B, C give
                        // [C].
                        case FileReader.Filter.ONLY_LAST: //via table NCU1.LOG only the coordinates of the last block are traced back
                            if (solverList.Count != 0)
                                solverList[solverList.Count - 1] = node;
                            else
                                solverList.Add(node);
                            break;
                        case FileReader.Filter.TYPE_AND_ID_EQU:
                            // Only nodes whose type and id both equal the given values are added.
                            // The IsSolutionFor check above is skipped for this rule, so this
                            // test also applies to the starting node.
                            if (node.DependencyType == nodeAttrType && node.DependencyId == nodeAttrId)
                                solverList.Add(node);
                            break;
                        case FileReader.Filter.TYPE_AND_ID_EQU_ONLY_LAST:
                            if (node.DependencyType == nodeAttrType && node.DependencyId == nodeAttrId)
                            {
                                if (solverList.Count != 0)
                                    solverList[solverList.Count - 1] = node;
                                else
                                    solverList.Add(node);
                            }
                            break;
                        case FileReader.Filter.ID_EQU_ONLY_LAST:
                            if (node.DependencyId == nodeAttrId)
                            {
                                if (solverList.Count != 0)
                                    solverList[solverList.Count - 1] = node;
                                else
                                    solverList.Add(node);
                            }
                            break;
                        default:
                            solverList.Add(node);
                            break;
                    };
                }
            }
            return solverList;
        }
    }
}
