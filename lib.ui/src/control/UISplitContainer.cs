/*
 * A SplitContainer that initializes the UIControl children placed directly in either panel. When
 * autoTabOrder is set, it then renumbers the tab order separately within each panel. Children that
 * are not UIControl are skipped, and deeper nesting is left to each child's own initializeUI.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using lib.ui.control;
using lib.ui.util;
using lib.util;
using lib.info;


namespace lib.ui.control {
    [ToolboxBitmap(typeof(System.Windows.Forms.SplitContainer))]
	public class UISplitContainer : System.Windows.Forms.SplitContainer, UIControl {
        private bool _autoTabOrder = true;

        [DefaultValue(true)]
        public bool autoTabOrder {
            get { return _autoTabOrder; }
            set { _autoTabOrder = value; }
        }

        public virtual void initializeUI() {
            foreach (Control c in this.Panel1.Controls) {
                if (c is UIControl) {
                    ((UIControl)c).initializeUI();
                }
            }

            foreach (Control c in this.Panel2.Controls) {
                if (c is UIControl) {
                    ((UIControl)c).initializeUI();
                }
            }

            // The children are initialized before the tab order is reset.
            if (autoTabOrder) {
                this.Panel1.Controls.resetControlsTabOrder();
                this.Panel2.Controls.resetControlsTabOrder();
            }
        }

	}
}
