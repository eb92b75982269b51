/*
 * Check-box tree where checking a node checks all of its descendants and all of its ancestors,
 * while unchecking it unchecks only the descendants. The isCheckingNode flag stops the AfterCheck
 * events raised by these programmatic changes from spreading again. initTree sets each parent's
 * check from its children, for trees whose checks were filled in without that propagation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using lib.util ;

namespace lib.ui.control
{
	[ToolboxBitmap(typeof(TreeView))]
	public class UITreeView : TreeView 
	{
        public UITreeView():base()
        {
        }

        private void debugOut(Object a_msg, params object[] a_param)
        {
            lib.util.Library.debugOut(this , a_msg, a_param) ;
        }

        /// <summary>
        /// True while this class itself is changing Checked values; nested AfterCheck events then
        /// only reach the base handler.
        /// </summary>
        private bool isCheckingNode = false;
        #region checked handling

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if( !isCheckingNode )
            {
                try
                {
                    isCheckingNode = true;

                    // Each child assignment raises AfterCheck again, and the flag keeps those
                    // nested calls from spreading further, while base.OnAfterCheck below still
                    // runs for every changed node.
                    setChildNodesChecked(e.Node, e.Node.Checked);

                    // Ancestors are only checked, never unchecked, so clearing one child leaves
                    // its parent checked.
                    if (e.Node.Checked)
                    {
                        setParentNodesChecked(e.Node, e.Node.Checked);
                    }
                }
                finally
                {
                    isCheckingNode = false;
                }

            }
            base.OnAfterCheck(e);
        }

        private void setChildNodesChecked(TreeNode a_node, bool a_checked)
        {
            foreach (TreeNode child in a_node.Nodes)
            {
                child.Checked = a_checked;
                setChildNodesChecked(child, a_checked);
            }
        }

        private void setParentNodesChecked(TreeNode a_node, bool a_checked)
        {
            TreeNode nd = a_node;
            while (nd.Parent != null)
            {
                nd.Parent.Checked = a_checked;
                nd = nd.Parent;
            }
        }

        public IList getAllChildTreeNodes()
        {
            return getAllChildTreeNodes(Nodes);
        }

        private IList getAllChildTreeNodes(TreeNodeCollection a_nodes)
        {
            IList results = new System.Collections.ArrayList();
            foreach (TreeNode node in a_nodes)
            {
                results.Add(node);

                IList childs = getAllChildTreeNodes(node.Nodes);
                foreach (TreeNode child in childs) results.Add(child);
            }
            return results;
        }
        #endregion

        public void initTree()
        {
            foreach (TreeNode node in Nodes)
            {
                setChildTreeNodeVisibility(node);
            }
        }

        /// <summary>
        /// Children are settled first, then a parent is checked when any child is checked and
        /// unchecked otherwise; with children false and true the parent becomes checked. Leaves
        /// keep their own value. The flag stops OnAfterCheck from pushing the parent's value back
        /// down onto its children.
        /// </summary>
        private void setChildTreeNodeVisibility(TreeNode a_node)
        {
            if (a_node.Nodes.Count > 0)
            {
                bool isCheck = false;
                foreach (TreeNode child in a_node.Nodes)
                {
                    setChildTreeNodeVisibility(child);
                    if (child.Checked) isCheck = true;
                }
                try
                {
                    isCheckingNode = true;
                    a_node.Checked = isCheck;
                }
                finally
                {
                    isCheckingNode = false;
                }
            }
        }
    }
}
