/*
 * Puts a row of small controls into a window's title bar by showing a borderless, caption-colored
 * owned form over the title bar of a target form. GetInstance keeps one such overlay per form in a
 * static table. Adding or removing controls through Items rebuilds the overlay's children, lays
 * them out right to left and repositions it. The overlay follows moves, resizes and visibility
 * changes of both its form and UIMainForm.activeMainForm, and it leaves the table and disposes
 * itself when its form is disposed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using lib.ui.appform;
using lib.util;

namespace lib.ui.control {

    /// <summary>
    /// Only calls made through these hiding Add, RemoveAt and Remove methods on a
    /// UIFormCaptionControlCollection reference raise Modified; Insert, Clear, indexer writes or
    /// calls through an ArrayList reference change the list without notice.
    /// </summary>
    public class UIFormCaptionControlCollection : ArrayList {
        public event EventHandler Modified;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public new void Add(Control item) {
            base.Add(item);
            if (Modified != null) {
                Modified(this, EventArgs.Empty);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public new void RemoveAt(int index) {
            base.RemoveAt(index);
            if (Modified != null) {
                Modified(this, EventArgs.Empty);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public new void Remove(Control item) {
            base.Remove(item);
            if (Modified != null) {
                Modified(this, EventArgs.Empty);
            }
        }
    }

    public class UIFormCaptionControlMenu : Form,IUIFormCaptionControlMenu {

        /// <summary>
        /// Maps each target Form to its single overlay; an entry leaves only when that form is
        /// disposed.
        /// </summary>
        static IDictionary parents;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static UIFormCaptionControlMenu() {
            parents = new Hashtable();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IUIFormCaptionControlMenu GetInstance(
                Form form) {

            if (!parents.Contains(form)) {
                parents.Add(
                    form,
                    new UIFormCaptionControlMenu(form));
            }
            return (IUIFormCaptionControlMenu)parents[form];
        }

        private System.ComponentModel.IContainer components = null;
        
        private Form parentForm;

        private UIFormCaptionControlCollection items;

        public UIFormCaptionControlCollection Items {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return items;
            }
        }

        /// <summary>
        /// Order matters: the collection and its Modified handler exist before anything can be
        /// added, Show(form) makes the target the owner so the overlay stays above it, and
        /// AttachHandlers needs UIMainForm.activeMainForm to be non-null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private UIFormCaptionControlMenu(Form form) {
            InitializeComponent();

            items = new UIFormCaptionControlCollection();
            items.Modified += new EventHandler(items_Modified);
            
            parentForm = form;
            parentForm.Disposed += new EventHandler(ParentForm_Disposed);
            Show(form);

            AttachHandlers();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void items_Modified(object sender,EventArgs e) {
            // Children are rebuilt from Items on every change, so the overlay always mirrors the
            // collection's contents.
            this.Controls.Clear();
            foreach (Control item in this.Items) this.Controls.Add(item);
            CalcSize();
            OnPosition();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParentForm_Disposed(object sender, EventArgs e) {

            Form form = (Form)sender;

            if (form == null) return;
            
            if (parents.Contains(form)) parents.Remove(form);

            if (UIMainForm.activeMainForm != null) {
                // Delegate removal matches by target and method, so these new delegates detach the
                // handlers AttachHandlers added to the main form.
                UIMainForm.activeMainForm.SizeChanged -= new EventHandler(parent_Refresh);
                UIMainForm.activeMainForm.VisibleChanged -= new EventHandler(parent_Refresh);
                UIMainForm.activeMainForm.Move -= new EventHandler(parent_Refresh);
            }
            if (!this.IsDisposed) this.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AttachHandlers() {
            parentForm.SizeChanged += new EventHandler(parent_Refresh);
            parentForm.VisibleChanged += new EventHandler(parent_Refresh);
            parentForm.Move += new EventHandler(parent_Refresh);

            UIMainForm.activeMainForm.SizeChanged += new EventHandler(parent_Refresh);
            UIMainForm.activeMainForm.VisibleChanged += new EventHandler(parent_Refresh);
            UIMainForm.activeMainForm.Move += new EventHandler(parent_Refresh);

            // Because TransparencyKey equals the caption color, the overlay's own background is
            // not drawn and only its child controls show over the title bar.
            BackColor = Color.FromKnownColor(KnownColor.ActiveCaption);
            TransparencyKey = BackColor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalcSize() {
            // Lays items out from the end of the list: with three items and a caption button width
            // of 18, item 2 sits at 0, item 1 at 18 and item 0 at 36, so the first item is
            // rightmost.
            int left = 0;
            for (int i = Items.Count - 1; i >= 0; --i) {
                Control ctl = (Control)Items[i];
                ControlSetup(ctl);
                ctl.Left = left;
                left += ctl.Width;
                ctl.Top = System.Windows.Forms.SystemInformation.FrameBorderSize.Height;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void debugOut(object a_msg, params object[] a_param) {
            Library.debugOut(this, a_msg, a_param);
        }

        private static readonly Font captionFont = new Font("System",6.0f,FontStyle.Regular);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ControlSetup(Control control) {
            // Every item is forced to caption-button size, so each takes CaptionButtonSize.Width
            // in the layout whatever size the caller set.
            control.Width = System.Windows.Forms.SystemInformation.CaptionButtonSize.Width;
            control.Height = System.Windows.Forms.SystemInformation.CaptionButtonSize.Height;
            control.Font = captionFont;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void parent_Refresh(object sender, EventArgs e) {
            OnPosition();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPosition() {
            if(!this.IsDisposed) {
                debugOut("FrameBorderSize.Height={0},caption={1},menu={2}",System.Windows.Forms.SystemInformation.FrameBorderSize.Height,System.Windows.Forms.SystemInformation.CaptionHeight,System.Windows.Forms.SystemInformation.MenuHeight);
                // Top adds the main form's and the target's Top plus caption and menu heights.
                // Left places the overlay's right edge three caption buttons plus 2 pixels left of
                // the target's right edge: main Left 100, target Left 50 and Width 600, overlay
                // width 54 and button width 18 give 100+50+600-54-54-2 = 640.
                Top = UIMainForm.activeMainForm.Top
                    + parentForm.Top
                    + System.Windows.Forms.SystemInformation.CaptionHeight
                    + System.Windows.Forms.SystemInformation.MenuHeight;
                Left = UIMainForm.activeMainForm.Left
                    + parentForm.Left
                    + parentForm.Width - this.Width
                        - System.Windows.Forms.SystemInformation.CaptionButtonSize.Width*3 - 2/*SB*/;
                // Visibility copies the target form, so hiding the target also hides the overlay.
                Visible = parentForm.Visible;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // Menu
            // 
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(10, 10);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Menu";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.ResumeLayout(false);
        }
    }
}
