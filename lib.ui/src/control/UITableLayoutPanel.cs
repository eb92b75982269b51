/*
 * A TableLayoutPanel that initializes its direct UIControl children; unlike its sibling
 * containers, it never resets their tab order.
 */
using System.Windows.Forms;
using System.Drawing;

using lib.ui.control;
using lib.ui.util;
using lib.util;
using lib.info;

namespace lib.ui.control {
    [ToolboxBitmap(typeof(System.Windows.Forms.Panel))]
    public class UITableLayoutPanel : System.Windows.Forms.TableLayoutPanel, UIControl {
        public virtual void initializeUI() {
            foreach (Control c in this.Controls) {
                if (c is UIControl) {
                    ((UIControl)c).initializeUI();
                }
            }
        }
    }
}
