/*
 * A TabControl that localizes each page caption, initializes the UIControl children on each page
 * and, if autoTabOrder is set, resets each page's tab order. It also loads pages lazily: the first
 * time a page becomes the selected tab, it raises RetrievePage and records the page in
 * pageRetrieved. Later selections of that page raise nothing until resetPageRetrieved clears the
 * record.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections;

using lib.ui.control;
using lib.ui.util;
using lib.util;
using lib.info;

namespace lib.ui.control {
    [ToolboxBitmap(typeof(System.Windows.Forms.TabControl))]
    public class UITabControl : System.Windows.Forms.TabControl, UIControl {
        public UITabControl() {
        }

        public virtual void initializeUI() {
            foreach (TabPage page in this.TabPages) {
                page.Text = this.getLocalizedString(page.Text);

                foreach (Control c in page.Controls) {
                    if (c is UIControl) {
                        ((UIControl)c).initializeUI();
                    }
                }

                if (autoTabOrder) {
                    page.Controls.resetControlsTabOrder();
                }
            }
        }

        public event EventHandler RetrievePage;
        /// <summary>
        /// Used as a set of pages that are already loaded; each key maps to itself.
        /// </summary>
        IDictionary pageRetrieved = new Hashtable();

        private bool _autoTabOrder = true;
        [DefaultValue(true)]
        public bool autoTabOrder {
            get { return _autoTabOrder; }
            set { _autoTabOrder = value; }
        }

        /// <summary>
        /// Every page will raise RetrievePage again on its next selection. The page that is
        /// currently selected is reloaded only after the selection changes.
        /// </summary>
        public void resetPageRetrieved() {
            this.pageRetrieved.Clear();
        }

        /// <summary>
        /// Lets a caller mark a page as loaded without raising RetrievePage. A null page is
        /// ignored.
        /// </summary>
        public void setPageRetrieved(TabPage a_page) {
            if (a_page != null) {
                this.pageRetrieved[a_page] = a_page;
            }
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e) {
            base.OnSelectedIndexChanged(e);

            try {
                Cursor.Current = Cursors.WaitCursor;

                // A page is marked as retrieved even when no handler is subscribed. If a handler
                // throws, the mark is skipped and the error goes to errHandle, so the page retries
                // on its next selection.
                if (SelectedTab != null && (! this.pageRetrieved.Contains(this.SelectedTab))) {
                    if (this.RetrievePage != null) {
                        this.RetrievePage(this, e);
                    }

                    this.pageRetrieved[this.SelectedTab] = this.SelectedTab;
                }
            }
            catch (Exception e1) {
                this.errHandle(e1);
            }
            finally {
                // The cursor is restored whether or not retrieval failed.
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
