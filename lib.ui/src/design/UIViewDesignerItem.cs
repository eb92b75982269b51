/*
 * A container designer item with no outline of its own. Asked to prepare dragging, it passes the
 * call to every nested designer item found by Library.findControlsByTag except itself, which
 * avoids recursing into itself.
 */
using System.Collections;

using System.Runtime.CompilerServices;

using lib.ui.control;
using lib.util;

namespace lib.ui.design
{
	public class UIViewDesignerItem : UIView , UIDesignerItem
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void initDraggingItem()
		{
			IList controls = Library.findControlsByTag(this);
			foreach (System.Windows.Forms.Control ctrl in controls)
			{
				if (ctrl is UIDesignerItem && ctrl != this)
				{
					((UIDesignerItem)ctrl).initDraggingItem();
				}
			}
		}
	}
}
