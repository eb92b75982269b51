/*
 * Extends the WinForms Button with localized text, an optional yes/no confirmation and completion
 * message around Click, clicking on Enter, and auto-repeat while the left mouse button is held.
 * Click handlers run inside OnClick's try block, so their exceptions go to ClientLib.errHandle and
 * the cursor is reset afterwards. Auto-repeat uses one forms timer: OnMouseDown arms it with the
 * initial delay, each tick switches it to the repeat delay and calls PerformClick, and OnMouseUp
 * or OnMouseLeave stops it. initializeUI must be called after imageName and imageSize are set for
 * the image to appear.
 */
namespace lib.ui.control
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using lib.util;
    using lib.info;
    [ToolboxBitmap(typeof(System.Windows.Forms.Button))]
    public class UIButton : Button, UIControl
    {
        /// <summary>
        /// Untranslated value last given to Text, kept so refreshLanguage can localize it again.
        /// </summary>
        private string resKey;
        private Size _imageSize = new Size(24, 24);
        private bool _confirmBeforeProcess;
        private bool _pressWhenEnter = true;
        private string _imageName;
        private string _toolTipText;

        /// <summary>
        /// A forms timer, so Tick runs on the UI thread; during one press its Interval is first the
        /// initial delay and then the repeat delay.
        /// </summary>
        Timer autoClickTimer = new Timer();
        private int _repeatInitialDelayInterval;
        private int _repeatDelayInterval = 40;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIButton()
        {
            autoClickTimer.Enabled = false;
            autoClickTimer.Tick += new System.EventHandler(autoClickTimer_Tick);

            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void autoClickTimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                // Repeats only while the feature is on; with an initial delay of 500 and a repeat
                // of 40, holding the button for one second gives a click at 500 ms and then one
                // roughly every 40 ms.
                if (repeatInitialDelayInterval > 0)
                {
                    autoClickTimer.Interval = repeatDelayInterval;
                    debugOut("timer click");
                    // PerformClick goes through OnClick, so each repeated click gets the same
                    // confirmation, cursor and error handling as a normal click.
                    PerformClick();
                }
            }
            catch (Exception fe)
            {
                ClientLib.errHandle(this, fe);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter clicks once and is marked handled; it only arrives here as a normal key
            // because IsInputKey returns true for it.
            if (e.KeyData == Keys.Enter && pressWhenEnter)
            {
                PerformClick();	//execute click event
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsInputKey(Keys keyData)
        {
            // Returning true makes Enter an input key delivered to OnKeyDown, instead of being
            // processed as a dialog key by the form.
            if (pressWhenEnter && keyData == Keys.Enter)
            {//Enter Key
                return true;
            }
            else if (keyData == Keys.Up || keyData == Keys.Down)
            {
                // Up and Down are never input keys here, so the container keeps them for moving
                // focus.
                return false;
            }
            else
            {
                return base.IsInputKey(keyData);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }

        [DefaultValue(0)]
        public int repeatInitialDelayInterval
        {
            get
            {
                return _repeatInitialDelayInterval;
            }
            set
            {
                // A positive value only stores the first delay; the timer itself is started in
                // OnMouseDown.
                _repeatInitialDelayInterval = value;
                if (_repeatInitialDelayInterval > 0)
                {
                    autoClickTimer.Interval = _repeatInitialDelayInterval;
                }
                else
                {
                    // Zero or a negative value turns auto-repeat off: the timer is stopped and
                    // left on a fixed long interval.
                    autoClickTimer.Interval = 60000000;
                    autoClickTimer.Enabled = false;
                }
            }
        }

        [DefaultValue(40)]
        public int repeatDelayInterval
        {
            get
            {
                return _repeatDelayInterval;
            }
            set
            {
                _repeatDelayInterval = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing the left button ends auto-repeat; the click for the release itself comes
            // from the base Button.
            if (repeatInitialDelayInterval > 0 && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                autoClickTimer.Enabled = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (repeatInitialDelayInterval > 0 && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Re-armed with the initial delay on every press, because the previous press left
                // the timer at the repeat delay.
                autoClickTimer.Interval = repeatInitialDelayInterval;
                autoClickTimer.Enabled = true;
            }
            base.OnMouseDown(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving the button stops repeating, so clicks do not keep firing after the pointer
            // moves away.
            if (repeatInitialDelayInterval > 0 && autoClickTimer.Enabled)
            {
                autoClickTimer.Enabled = false;
            }
            base.OnMouseLeave(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void showCompleteMessage()
        {
            // The text comes from the Msg.ActionCompleted resource, with the button's displayed
            // text as argument.
            ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", this.Text));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DialogResult askConirm()
        {
            return ClientLib.showConfirm(this, ClientInfo.msg("Msg.Ask", this.Text), System.Windows.Forms.MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// Raises Click through Button.OnClick and skips UIButton.OnClick; subclasses that override
        /// OnClick call this to run the handlers without the confirmation step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void callOnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClick(EventArgs e)//override event Click
        {
            try
            {
                // With confirmation on, the handlers and the completion message run only on Yes;
                // No does nothing.
                if (confirmBeforeProcess)
                {
                    if (askConirm() == DialogResult.Yes)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        callOnClick(e);
                        showCompleteMessage();
                    }
                }
                else
                {
                    Cursor.Current = Cursors.WaitCursor;
                    callOnClick(e);
                }
            }
            catch (Exception fe)
            {
                // Exceptions from Click handlers end here, not at the caller of PerformClick.
                ClientLib.errHandle(this, fe);
            }
            finally
            {
                // Runs on No and on errors too, so the wait cursor does not stay.
                Cursor.Current = Cursors.Default;
            }
        }

        [DefaultValue(null)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The raw value is kept as the key and the localized string is shown, so reading
                // Text returns the translation, not the key.
                resKey = value;
                base.Text = ClientLib.getLocalizedString(this, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void refreshLanguage()
        {
            // Re-localizes only Text; toolTipText is left as is, because it stores already
            // localized text.
            base.Text = ClientLib.getLocalizedString(resKey);
        }

        [DefaultValue(true)]
        public bool pressWhenEnter
        {
            get
            {
                return _pressWhenEnter;
            }
            set
            {
                _pressWhenEnter = value;
            }
        }

        [DefaultValue(false)]
        public bool confirmBeforeProcess
        {
            get
            {
                return _confirmBeforeProcess;
            }
            set
            {
                _confirmBeforeProcess = value;
            }
        }

        public Size imageSize
        {
            get
            {
                return _imageSize;
            }
            set
            {
                _imageSize = value;
            }
        }

        [DefaultValue(null)]
        public string imageName
        {
            get
            {
                return _imageName;
            }
            set
            {
                // Stored after passing through Library.toNonZeroLengthString; initializeUI loads
                // an image only when the stored value is not null.
                _imageName = Library.toNonZeroLengthString(value);
            }
        }

        [DefaultValue(null)]
        public string toolTipText
        {
            get
            {
                return _toolTipText;
            }
            set
            {
                // Only the localized result is stored, so refreshLanguage cannot translate it
                // again.
                _toolTipText = ClientLib.getLocalizedString(this, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void initializeUI()
        {
            // With no image name, Image is left untouched; the image is fetched at imageSize, so
            // imageSize must be set before this call.
            if (imageName != null)
            {
                Image img = ClientLib.getImage(imageName, imageSize);
                this.Image = img;
                this.ImageAlign = ContentAlignment.MiddleLeft;
            }
        }
    }
}
