/*
 * Main-window variant of the action set. It re-exposes the inherited collection with an editor
 * whose Add button creates only UIMainFormTaskAction items.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms ;
using System.Drawing.Text;
using System.Drawing.Design;//UITypeEditor


namespace lib.ui.appform
{
	public class UIMainFormTaskActions : lib.ui.form.UITaskActions 
	{
		public UIMainFormTaskActions()
		{
		}
		public UIMainFormTaskActions(System.ComponentModel.IContainer container) : base(container)
		{
		}

		[Editor(typeof(UIMainFormTaskActionCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public new lib.ui.form.UITaskActionCollection actions
		{
			get{ return base.actions ; }
		}
	}
	public class UIMainFormTaskActionCollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
		public UIMainFormTaskActionCollectionEditor(Type a_type) : base(a_type)
		{
		}
		protected override Type[] CreateNewItemTypes()
		{
			// The single entry here means the editor offers no choice of item type.
			return new Type[]{typeof(UIMainFormTaskAction)};
		}
	}
}
