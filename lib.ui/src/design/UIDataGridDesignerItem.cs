/*
 * Grid for a design surface that can be resized by dragging its right and bottom edges but not
 * moved, because it passes its mouse events to a UIDesignerItemMouseHandler with moving turned
 * off. The handler shares the draggingItem label, which initDraggingItem sizes, places and adds to
 * the parent.
 */
using lib.ui.control ;
using System.Drawing;
using System.Windows.Forms;

namespace lib.ui.design
{
    public class UIDataGridDesignerItem : UIGrid , UIDesignerItem
    {
        private UILabel draggingItem = new UILabel();
        private UIDesignerItemMouseHandler mouseHandler = null;

        public UIDataGridDesignerItem()
        {
            mouseHandler = new UIDesignerItemMouseHandler(this, draggingItem ) ;
            mouseHandler.allowMoving = false ;
        }

        /// <summary>
        /// Must be called once the grid has a Parent, since the label is added to the parent's
        /// controls; it also switches the grid to multiple row selection.
        /// </summary>
        public void initDraggingItem()
        {
            this.gridAttribute.rowSelectionMode = UIGridRowSelectionMode.MultipleSelection ;            

            draggingItem.Visible = false;
            draggingItem.Text = "";

            draggingItem.Size = this.Size;
            draggingItem.Location = this.Location;
            draggingItem.BorderStyle = BorderStyle.FixedSingle;

            this.Parent.Controls.Add(draggingItem);
            draggingItem.BringToFront();

        }

        protected override void OnMouseMove(MouseEventArgs e)
        {

            // The handler runs before the base grid on mouse move, but after it on mouse down and
            // up.
            mouseHandler.OnMouseMove(e) ;
            base.OnMouseMove(e);

        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            mouseHandler.OnMouseDown(e) ;
        }

        #region mouse section

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            mouseHandler.OnMouseUp(e) ;
        }

        #endregion

        #region UIDesignerItem Members

        public void saveDesignerSetting(System.Data.DataTable a_table)
        {
            
        }

        #endregion
    }
}
