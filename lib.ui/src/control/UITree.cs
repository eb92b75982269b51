/*
 * Builds and keeps a tree from DataTable rows, where each row names its own id and its parent's id
 * through configurable column names. Every UITreeNode carries its row and its id. The nodes
 * dictionary maps id strings to nodes so rows can later be found, added, moved and deleted. Rows
 * with an empty parent id go to the top level, which is either the tree itself or, when
 * singleRootNode is on, the children of one fixed rootNode. loadDataTable replaces the whole tree
 * and map at once, while addTreeNode, updateTreeNode and deleteTreeNode keep the map in step one
 * node at a time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using lib.util;
using lib.exception;

namespace lib.ui.control
{
	[ToolboxBitmap(typeof(TreeView))]
	public class UITree :  TreeView, UIControl
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Maps the string form of each row's id to its UITreeNode; it holds every bound node but
		/// never rootNode, and loadDataTable replaces it wholesale.
		/// </summary>
		private IDictionary nodes = new Hashtable();
		/// <summary>
		/// Fixed top node used only when singleRootNode is true; it has no row and is a plain
		/// TreeNode, so it is never found by id.
		/// </summary>
		private TreeNode rootNode = new TreeNode();
		private string _bindingIdMember = null;
		private string _bindingParentIdMember = null;
		private string _bindingTextMember = null;
		private string _bindingCheckedMember = null;
		private bool _singleRootNode = true ;

		public UITree()
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public void initializeUI()
		{
			// The Contains check keeps repeated calls from adding the root node twice.
			if( singleRootNode && ! this.Nodes.Contains( rootNode ) ) this.Nodes.Add( rootNode  ) ;
		}

		#region properties
		[DefaultValue(null)]
		public string rootNodeText
		{
			get { return rootNode.Text; }
			// The given value goes through ClientLib.getLocalizedString before it reaches the root
			// node.
			set { rootNode.Text = ClientLib.getLocalizedString(this, value ) ; }
		}

		[DefaultValue(null)]
		public string bindingIdMember
		{
			get { return _bindingIdMember ; }
			set { _bindingIdMember = Library.toNonZeroLengthString( value ) ; }
		}

		[DefaultValue(null)]
		public string bindingParentIdMember
		{
			get { return _bindingParentIdMember ; }
			set { _bindingParentIdMember = Library.toNonZeroLengthString( value ) ; }
		}

		[DefaultValue(null)]
		public string bindingTextMember
		{
			get { return _bindingTextMember ; }
			set { _bindingTextMember = Library.toNonZeroLengthString( value ) ; }
		}

		[DefaultValue(null)]
		public string bindingCheckedMember
		{
			get { return _bindingCheckedMember ; }
			set { _bindingCheckedMember = Library.toNonZeroLengthString( value ) ; }
		}

		[DefaultValue(true )]
		public bool singleRootNode
		{
			get { return _singleRootNode ; }
			set { _singleRootNode = value ; }
		}
		#endregion

		#region tree node handling methods
		/// <summary>
		/// Chooses where rows with no parent go: directly into the tree when singleRootNode is
		/// false, otherwise under rootNode.
		/// </summary>
		private TreeNodeCollection getRootNodeCollection() 
		{
			if( ! singleRootNode )
			{
				return this.Nodes ;
			}
			else
			{
				return rootNode.Nodes ;
			}
		}

		public IList getAllChildTreeNodes()
		{
			return getAllChildTreeNodes( getRootNodeCollection() ) ;
		}

		/// <summary>
		/// Walks depth first, each node before its children; for A with children B and C, where B
		/// has child D, the result is A, B, D, C. rootNode itself is not included.
		/// </summary>
		private IList getAllChildTreeNodes( TreeNodeCollection a_nodes )
		{
			IList results = new ArrayList() ;
			foreach( TreeNode node in a_nodes )
			{
				results.Add( node ) ;

				IList childs = getAllChildTreeNodes( node.Nodes ) ;
				foreach( TreeNode child in childs ) results.Add( child ) ;
			}
			return results ;
		}

		public void deleteTreeNode( UITreeNode a_node )
		{

			// The children are copied first because each recursive call removes a child from this
			// collection, which would break enumerating it directly. Children go before the
			// parent, so the whole subtree's rows and map entries are cleared, and every child
			// must be a UITreeNode for the cast in the loop.
			foreach( UITreeNode child in new ArrayList( a_node.Nodes ) )
			{
				deleteTreeNode( child ) ;
			}

			// A node without a row is still removed from the tree and the map.
			if( a_node.dataRow != null ) a_node.dataRow.Delete() ;
			a_node.Remove() ;

			nodes.Remove( a_node.id ) ;
            
		}

                
		public UITreeNode getSelectedTreeNode()
		{
			return this.SelectedNode as UITreeNode  ;
		}

		/// <summary>
		/// Returns null when the id is unknown, while getTreeNode throws instead.
		/// </summary>
		public UITreeNode findTreeNode( String a_id )
		{
			return  nodes[ a_id ] as UITreeNode ;
		}


		public UITreeNode getTreeNode( String a_id )
		{
			UITreeNode node = findTreeNode( a_id ) ;
			if( node == null ) throw new Exception( "Cannot Find Tree Node : " + a_id ) ;
			return node ;
		}

		public UITreeNode getTreeNode( DataRow a_row )
		{
			if( Library.isEmpty( bindingIdMember ) ) throw new Exception("Binding ID member not defined" ) ;
			// Keys are the ToString form of the id column, so an integer id 7 is looked up as "7".
			UITreeNode node = getTreeNode( a_row[ bindingIdMember ].ToString() ) ;
			return node ;
		}

		public String getParentID( UITreeNode a_node )
		{
			// Top-level nodes have either no parent or the plain rootNode as parent, and the cast
			// yields null for both, so they report a null parent id.
			UITreeNode parent = a_node.Parent as UITreeNode ;
			if( parent != null )
			{
				return parent.dataRow[ bindingIdMember ].ToString() ;
			}
			else
			{
				return null ;
			}
		}

		public UITreeNode updateTreeNode( DataRow a_row )
		{
			UITreeNode node = getTreeNode( a_row  ) ;

			node.dataRow = a_row ;

			if( ! Library.isEmpty( bindingTextMember) ) 
			{
				node.Text = a_row[ bindingTextMember ].ToString() ;
			}

			String newParentNodeID = a_row[ bindingParentIdMember ].ToString() ;
			// An empty parent id becomes null so it matches the null that getParentID gives for
			// top-level nodes, and no move happens.
			if( Library.isEmpty( newParentNodeID ) ) newParentNodeID = null ;

			String oldParentNodeID = getParentID( node ) ;

			debugOut("update old, new = {0}, {1}", oldParentNodeID, newParentNodeID ) ;

			if( newParentNodeID != oldParentNodeID )
			{
				debugOut("move treenode", null ) ;
				// Removing detaches the node with its whole subtree, so its children move with it.
				// A new parent must already be in the map or getTreeNode throws.
				node.Remove() ;
				if( Library.isEmpty( newParentNodeID ) )
				{
					this.getRootNodeCollection().Add( node ) ;
				}
				else
				{
					UITreeNode newParentNode = getTreeNode( newParentNodeID ) ;
					newParentNode.Nodes.Add( node ) ;
				}
			}

			return node ;
		}

		public UITreeNode addTreeNode( DataRow a_row  )
		{
			String nodeID = null ;
			String parentNodeID = null ;
			nodeID = a_row[ bindingIdMember ].ToString() ;
			parentNodeID = a_row[ bindingParentIdMember ].ToString() ;

			debugOut("adding node to parent " + nodeID + "," + parentNodeID , null ) ;


			// A row whose id is already mapped is refused with an AppException keyed
			// Error.DuplicateRecord, and nothing is added.
			if( nodes.Contains( nodeID ) ) 
			{
				throw new AppException("Error.DuplicateRecord" ) ;
			}
			else
			{

				UITreeNode child = new UITreeNode() ;
				child.dataRow = a_row ;
				child.id = nodeID ;

				if( ! Library.isEmpty( bindingTextMember) ) 
				{
					child.Text = a_row[ bindingTextMember ].ToString() ;
				}

                if( Library.isEmpty( parentNodeID ) )
				{
					this.getRootNodeCollection().Add( child ) ;
		
					if( singleRootNode ) rootNode.Expand() ;
				}
				else
				{

					debugOut("adding node to parent " + parentNodeID , null ) ;
					// The parent must have been added earlier; rows added out of order make
					// getTreeNode throw before the child is placed.
					TreeNode parent = getTreeNode( parentNodeID ) ;
                    parent.Nodes.Add( child ) ;
					parent.Expand() ;
				}

				// The node is mapped only after it was placed, so a failed parent lookup leaves
				// the map unchanged.
				nodes[ child.id ] = child ;


				return child ;
			}
		}

		private void debugOut( Object a_msg, params object[]  a_param )
		{
		}

		public void loadDataTable( DataTable a_table )
		{
			// The first pass creates a node for every row so the second pass can link children
			// whose parent row comes later in the table. All three binding members must be set,
			// since they are read here without checks.
			IDictionary map = new Hashtable() ;

			foreach(  DataRow  row    in a_table.Rows )
			{
				UITreeNode child = new UITreeNode() ;
				child.dataRow = row ;
				child.id = row[ bindingIdMember ].ToString() ;
				child.Text = row[ bindingTextMember ].ToString() ;
				map[ child.id ] = child ;
			}

			foreach( DataRow row in a_table.Rows )
			{
				String parent_id = row[ bindingParentIdMember ].ToString() ;
				if( ! Library.isEmpty( parent_id ) && ! map.Contains( parent_id ) ) throw new Exception("Parent Node cannot be found : " + parent_id ) ;
			}

			// The tree is cleared only after all nodes were built and all parents were found, so a
			// failure while reading columns or finding a parent leaves the old tree in place.
			this.resetTree() ;

			foreach( DataRow row in a_table.Rows )
			{
				String child_id = row[ bindingIdMember ].ToString() ;
				UITreeNode child = (UITreeNode) map[ child_id ] ;

				String parent_id = row[ bindingParentIdMember ].ToString() ;

                debugOut("process node " + child.id + "," + parent_id , null ) ;
				if( ! Library.isEmpty( parent_id  ) )
				{
					// every parent id was found in the map before the tree was cleared
					UITreeNode parent = (UITreeNode) map[ parent_id ] ;
					debugOut("add parent node start " + child.id + "," + parent_id , null ) ;
					parent.Nodes.Add( child ) ;
					debugOut("add parent node end " + child.id + "," + parent_id , null ) ;
				}
				else
				{
					this.getRootNodeCollection().Add( child ) ;
					debugOut("add root node " + child.id , null ) ;
				}

			}

			debugOut("load DataTable Completed" , null ) ;
			// The new map is installed only after every row was linked.
			nodes = map ;

			if( singleRootNode ) rootNode.Expand() ;

		}

		#endregion

		#region refresh methods
		private void resetTree()
		{
			// Clearing Nodes also detaches rootNode, so its own children are cleared too, and it
			// is added back when singleRootNode is on.
			Nodes.Clear() ;
			rootNode.Nodes.Clear() ;
			if( singleRootNode && ! this.Nodes.Contains( rootNode ) )
			{
				Nodes.Add( rootNode ) ; 
			}            
		}

		#endregion

		#region track resource

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

		private void InitializeComponent()
		{
		}
	}
	#region helper classes 
	/// <summary>
	/// Tree node that carries its source row and id string; IHierarchyControl lets other code set
	/// both and attach children, and addChildControl requires the child to be a TreeNode.
	/// </summary>
	public class UITreeNode : TreeNode , IHierarchyControl 
	{
		public String id ;
		public System.Data.DataRow dataRow = null ;

		#region IHierarchyControl Members

		public void setId(string a_value)
		{
			this.id = a_value ;
		}

		public void setText(string a_value)
		{
            this.Text = a_value ;
		}

		public void addChildControl(IHierarchyControl a_control)
		{
			this.Nodes.Add( (TreeNode) a_control );
		}

		#endregion

	}

	#endregion
}
