/*
 * Component that groups task actions in a collection the designer can edit. Content serialization
 * makes the designer write code for each item instead of assigning a new collection.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Design;//UITypeEditor
namespace lib.ui.form
{
	public class UITaskActions : System.ComponentModel.Component
	{
		private UITaskActionCollection _TaskActions = new UITaskActionCollection();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UITaskActionCollection actions 
		{
			get{ return this._TaskActions ; }
			set{ this._TaskActions = value ; }
		}
		public UITaskActions( System.ComponentModel.IContainer container )
		{
			container.Add(this);
			InitializeComponent();
		}
		public UITaskActions()
		{
			InitializeComponent();
		}
		public void addTaskActions(UITaskActions a_actions )
		{
			// Appends the other set's action instances by reference, without checking for
			// duplicates. Calling this twice lists the same actions twice, and a null argument
			// throws.
			foreach( UITaskAction action in a_actions.actions )
				actions.Add( action ) ;
		}
		private System.ComponentModel.Container components;

		#region Component Designer generated code
		/// <summary>
		/// 設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
