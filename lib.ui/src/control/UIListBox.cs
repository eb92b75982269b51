/*
 * A list box that joins the UIControl initialization pass; its initializeUI does nothing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace lib.ui.control
{
	/// <summary>
	/// Summary description for UIListBox.
	/// </summary>
	[ToolboxBitmap(typeof(ListBox))]
	public class UIListBox : System.Windows.Forms.ListBox, UIControl
	{
		#region Public
		public UIListBox() {}

		public virtual void initializeUI() {}
		#endregion Public
	}
}
