/*
 * A menu item that can be built into a control hierarchy through setId, setText and
 * addChildControl, and that shows a wait cursor while its click handlers run, reporting any
 * exception through ClientLib.errHandle.
 */
using System;
using System.Windows.Forms;
using lib.util;

namespace lib.ui.control
{
	public class UIMenuItem : MenuItem, IHierarchyControl
	{
        public string id;
        public void setId(string a_value)
        {
            id = a_value;
        }
        public void setText(string a_value)
        {
            Text = a_value;
        }
        public void addChildControl(IHierarchyControl a_control)
        {
            // Children must be MenuItem instances, or the cast throws.
            MenuItems.Add((MenuItem)a_control);
        }
        protected override void OnClick(EventArgs e)
        {
            try 
            {
                Cursor.Current = Cursors.WaitCursor;
                base.OnClick (e);
            }
            catch (Exception ex)
            {
                ClientLib.errHandle(this, ex);
            }
            finally {Cursor.Current = Cursors.Default;}
        }
	}
}
