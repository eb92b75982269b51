/*
 * Turns mouse events on a control into resizing by its right and bottom edges, and into moving it
 * through an outline label. OnMouseDown picks the mode from where the left button went down.
 * OnMouseMove shows the matching cursor when no button is held and applies the size or moves the
 * outline while dragging. OnMouseUp moves the control to the outline and resets the mode, so the
 * owning control must forward all three events for the flags to stay consistent.
 */
using lib.ui.control;
using System.Windows.Forms;
using System.Drawing;

namespace lib.ui.design
{
    public class UIDesignerItemMouseHandler
    {
        public bool allowSizingHeight = true;
        public bool allowSizingWidth = true;
        public bool allowMoving = true;

        private Control control = null;

        /// <summary>
        /// Pointer position within the control when moving started, used as the grab offset.
        /// </summary>
        private Point mouseDownLocation = new Point(0, 0);
        private UILabel movingItem = null;
        private bool isMovingItem = false;
        private bool isSizingWidth = false;
        private bool isSizingHeight = false;

        public UIDesignerItemMouseHandler(Control a_control, UILabel a_moving_item )
        {
            this.control = a_control;
            this.movingItem = a_moving_item;
        }

        /// <summary>
        /// The edge zone is the last 5 pixels: for a control 100 high, a Y of 95 or more counts as
        /// the bottom edge.
        /// </summary>
        private bool isHeightSizing( MouseEventArgs e )
        {
            return ( e.Y >= this.control.Size.Height - 5 );
        }

        private bool isWidthSizing(MouseEventArgs e )
        {
            return ( e.X >= this.control.Size.Width  - 5  );
        }

        public void OnMouseDown(MouseEventArgs e )
        {
            if (e.Button == MouseButtons.Left)
            {
                // Flags are only assigned when sizing is allowed; otherwise they keep the false
                // value that OnMouseUp left.
                if (allowSizingHeight )  isSizingHeight = this.isHeightSizing(e );
                if (allowSizingWidth )  isSizingWidth = this.isWidthSizing(e );

                // Moving starts only when the press is not on a sizing edge.
                if ( allowMoving && (!isSizingHeight && !isSizingWidth) )
                {
                    this.startMoveItem(e );
                }

            }
        }

        public void OnMouseUp( MouseEventArgs e )
        {
            if (e.Button == MouseButtons.Left)
            {
                if (isMovingItem)
                {
                    // The control jumps to where the outline ended, and the outline is hidden
                    // again.
                    this.control.Location = new Point(movingItem.Location.X, movingItem.Location.Y);
                    movingItem.Visible = false;
                    isMovingItem = false;
                }

                isSizingHeight = false;
                isSizingWidth = false;
            }            
        }


        #region mouse section

        public void OnMouseMove(MouseEventArgs e )
        {
			bool heightSizing = this.isHeightSizing(e) ;
            bool widthSizing = this.isWidthSizing(e) ;

            if (e.Button == MouseButtons.None)
            {
                // The corner cursor needs both edges and both directions allowed; otherwise width
                // takes precedence over height.
                if (allowSizingHeight && allowSizingWidth && heightSizing && widthSizing) 
                {
                    this.control.Cursor = Cursors.SizeNWSE;
                }
                else if (allowSizingWidth && widthSizing) 
                {
                    this.control.Cursor = Cursors.SizeWE;
                }
                else if( allowSizingHeight && heightSizing ) 
                {
                    this.control.Cursor = Cursors.SizeNS;
                }
                else 
                {
                    this.control.Cursor = Cursors.Default;
                }
            }




            if (e.Button == MouseButtons.Left)
            {
                if (isMovingItem)
                {
                    // The pointer is in control coordinates and the control stays put while
                    // dragging, so the outline sits at the control's position plus the distance
                    // dragged; grabbed at (10, 10) and now at (60, 30), it is 50 right and 20
                    // down.
                    movingItem.Location = new Point(
                         this.control.Location.X + e.X - mouseDownLocation.X,
                         this.control.Location.Y + e.Y - mouseDownLocation.Y );
                    movingItem.Visible = true;
                }
                else if( isSizingHeight && isSizingWidth  )
                {
                    // Since the control's origin is its top-left corner, the pointer position
                    // becomes the new size: dragging to (250, 120) makes it 250 by 120.
                    this.control.Size = new Size(e.X, e.Y);
                    this.control.Cursor = Cursors.SizeNWSE;
                }
                else if( isSizingHeight )
                {
                    this.control.Size = new Size( this.control.Size.Width, e.Y);
                    this.control.Cursor = Cursors.SizeNS;
                }
                else if( isSizingWidth )
                {
                    this.control.Size = new Size(e.X,  this.control.Size.Height );
                    this.control.Cursor = Cursors.SizeWE;
                }

            }

        }

        #endregion


        public void startMoveItem( MouseEventArgs e )
        {
            isMovingItem = true;
            mouseDownLocation = new Point( e.X , e.Y );
            // The outline takes the control's size so it shows the full area being moved.
            movingItem.Size = this.control.Size;
            movingItem.Location = this.control.Location;
        }


    }

}
