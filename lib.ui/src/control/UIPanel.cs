/*
 * Container whose initializeUI calls initializeUI on each direct child implementing UIControl,
 * then, unless autoTabOrder is off, has UILib reset the tab order of those children. Nested
 * controls are reached only through child containers that forward the call themselves.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using lib.util;

namespace lib.ui.control
{
    [ToolboxBitmap(typeof(Panel))]
    public class UIPanel : Panel, UIControl
    {
        private bool _autoTabOrder = true;
        [DefaultValue(true)]
        public bool autoTabOrder
        {
            get
            {
                return _autoTabOrder;
            }
            set
            {
                _autoTabOrder = value;
            }
        }

        public virtual void initializeUI()
        {
            foreach (Control c in this.Controls)
            {
                if (c is UIControl)
                {
                    ((UIControl)c).initializeUI();
                }
            }

            if (autoTabOrder)
            {
                // Runs after the children are initialized, so it sees their final state.
                util.UILib.resetControlsTabOrder(this.Controls);
            }
        }
    }
}
