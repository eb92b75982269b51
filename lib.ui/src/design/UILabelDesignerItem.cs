/*
 * A label that the user can drag or resize on a design surface. It forwards its mouse events to
 * UIDesignerItemMouseHandler together with a hidden outline label of its own.
 */
using System.Windows.Forms;

using System.Runtime.CompilerServices;

using lib.ui.control;

namespace lib.ui.design
{
	public class UILabelDesignerItem : UILabel , UIDesignerItem
	{
		private UIDesignerItemMouseHandler mouseHandler;
		/// <summary>
		/// The outline handed to the mouse handler. initDraggingItem sizes it like this label and
		/// places it in the same parent.
		/// </summary>
		private UILabel draggingItem = new UILabel();
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UILabelDesignerItem()
		{
			this.mouseHandler = new UIDesignerItemMouseHandler( this, this.draggingItem);
			// Only the width can be changed by dragging.
			this.mouseHandler.allowSizingHeight = false;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void initDraggingItem()
		{
			this.draggingItem.Visible = false;
			this.draggingItem.Text = "";
			this.draggingItem.Size = this.Size;
			this.draggingItem.Location = this.Location;
			this.draggingItem.BorderStyle = BorderStyle.FixedSingle;
			// Needs Parent to be set, so this runs only after the label sits in its container.
			this.Parent.Controls.Add(this.draggingItem);
			this.draggingItem.BringToFront();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Base handling runs first, so ordinary mouse handlers still fire before the designer
			// handling.
			base.OnMouseMove(e);
			this.mouseHandler.OnMouseMove( e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.mouseHandler.OnMouseDown( e);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.mouseHandler.OnMouseUp( e);
		}
	}
}
