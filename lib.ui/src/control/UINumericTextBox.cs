/*
 * A numeric edit box that starts with DBNull rather than an empty value and records the value held
 * when focus arrives, so isValueModified can compare against it until validation clears it. When
 * negatives are disabled it rejects the minus key and cancels validation of a negative value. With
 * fast thousand input on, configured keys append runs of zeros at the caret. When the current
 * feature disables UI cut, copy and paste, those window messages are dropped. initializeUI must be
 * called after the designer properties are set: it binds Value to the data source and derives a
 * display format.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using lib.util;
using System.Data;

namespace lib.ui.control
{
    [ToolboxBitmap(typeof(Janus.Windows.GridEX.EditControls.NumericEdit))]
    public class UINumericTextBox : Janus.Windows.GridEX.EditControls.NumericEdit, UIControl, IStoreOldValue
    {

        ////////////// code begin here

        private Keys _lastKeyDown;
        /// <summary>
        /// Holds the value captured on focus entry; null means nothing is captured, so the next
        /// OnEnter takes a fresh snapshot.
        /// </summary>
        private object _oldValue;
        /// <summary>
        /// Turns on the debugOut traces in the key handlers.
        /// </summary>
        protected bool debugMode;
        public UINumericTextBox()
        {
            /////// default "StringEmpty", need change to NULL
            NullBehavior = Janus.Windows.GridEX.NumericEditNullBehavior.AllowDBNull;
        }

        /// <summary>
        /// Wraps _oldValue for subclasses. It is set by updateOldValue and reset by clearOldValue.
        /// </summary>
        protected object oldValue { get { return _oldValue; } set { _oldValue = value; } }

        public bool isValueModified()
        {
            // Uses object.Equals, so a captured DBNull compared with a current DBNull counts as
            // unmodified, and boxed numbers must match in both type and value.
            return !object.Equals(oldValue, Value);
        }


        /// <summary>
        /// The DefaultValue matches the constructor's setting, so the designer only serializes the
        /// property when it is changed away from AllowDBNull.
        /// </summary>
        [DefaultValue(Janus.Windows.GridEX.NumericEditNullBehavior.AllowDBNull)]
        public new Janus.Windows.GridEX.NumericEditNullBehavior NullBehavior
        {
            get
            {
                return base.NullBehavior;
            }
            set
            {
                base.NullBehavior = value;
            }
        }

        private DataTable _bindingDataSource;
        [DefaultValue(null)]
        public DataTable bindingDataSource
        {
            get { return _bindingDataSource; }
            set { _bindingDataSource = value; }
        }

        private string _bindingDataMember;
        [DefaultValue(null)]
        public string bindingDataMember
        {
            get { return _bindingDataMember; }
            set { _bindingDataMember = value; }
        }

        private bool _enableFastThousandInput;
        [DefaultValue(false)]
        public bool enableFastThousandInput
        {
            get
            {
                return _enableFastThousandInput;
            }
            set
            {
                _enableFastThousandInput = value;
            }
        }

        private bool _enableNegativeNumber;
        [DefaultValue(false)]
        public virtual bool enableNegativeNumber
        {
            get
            {
                return _enableNegativeNumber;
            }
            set
            {
                _enableNegativeNumber = value;
            }
        }

        /// <summary>
        /// Every character in this string triggers "000" when enableFastThousandInput is on.
        /// toKeyChar can only produce '.', ' ', K, M or B, so other characters listed here never
        /// match.
        /// </summary>
        private string _Keys000 = "K ."; //default key for 000
        [DefaultValue("K .")]
        public virtual string Keys000 
        {
            get
            {
                return _Keys000;
            }
            set
            {
                _Keys000 = value;
            }
        }

        private string _Keys000000 = "M"; //default key for 000000
        [DefaultValue("M")]
        public string Keys000000 
        {
            get
            {
                return _Keys000000;
            }
            set
            {
                _Keys000000 = value;
            }
        }

        private string _Keys000000000 = "B"; //default key for 000000000
        [DefaultValue("B")]
        public string Keys000000000
        {
            get
            {
                return _Keys000000000;
            }
            set
            {
                _Keys000000000 = value;
            }
        }

        ////////////// init out side ////////////
        public virtual void initializeUI()
        {
            bindDataSource();

            // Only a Double mask with a non-negative digit count and no explicit format gets a
            // generated format. For example, DecimalDigits 2 gives "n2", the standard numeric
            // format with group separators and two decimals.
            if (FormatMask == Janus.Windows.GridEX.NumericEditFormatMask.Double
                && DecimalDigits >= 0
                && Library.isEmpty(FormatString))
            {
                FormatString = "n" + DecimalDigits;
            }
        }

        public void bindDataSource()
        {
            // Unbinds before binding so that Value is rebound from the current bindingDataSource
            // and bindingDataMember when this runs again.
            ClientLib.unbindControlDataSource(this, "Value");
            ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
        }
        ////////////// init out side ////////////
        /////////////////// focus/onValidating/ onValidated /////////

        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        protected override void OnEnter(EventArgs e)
        {
            // Runs before base.OnEnter so the snapshot is taken before any base handling of focus.
            updateOldValue();
            base.OnEnter(e);
        }

        public void updateOldValue()
        {
            // Only the first entry since the last validation is captured, so leaving and returning
            // without passing validation keeps the original value.
            if (this.oldValue == null)
            {
                this.oldValue = Value;
            }
        }

        public void clearOldValue()
        {
            oldValue = null;
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            // Clears the snapshot after the base raises Validated, so Validated handlers can still
            // call isValueModified against the entry value.
            this.clearOldValue();
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            // An empty value is skipped before Convert.ToDecimal, so a null or DBNull value never
            // reaches the conversion.
            if (!Library.isEmpty(Value) &&
                !enableNegativeNumber &&
                Convert.ToDecimal(Value) < 0)
            {
                // Cancelling keeps validation failed for a negative value, so Validated does not
                // run and oldValue is kept.
                e.Cancel = true;
            }

            base.OnValidating(e); ;
        }

        /////////////////// focus/onValidating/ onValidated /////////


        //////////////////////////// key event //////////////////
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Every key seen by dialog key processing is stored here and exposed by lastKeyDown.
            _lastKeyDown = keyData;
            return base.ProcessDialogKey(keyData);
        }

        public Keys lastKeyDown { get { return _lastKeyDown; } }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (debugMode)
            {
                debugOut("key press = " + e.KeyChar);
            }

            base.OnKeyPress(e);

            // Marks '-' as handled only after the base has already processed the key press.
            if(!enableNegativeNumber && e.KeyChar == '-')
            {
                e.Handled = true;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (debugMode)
            {
                debugOut("key up = " + e.KeyCode + ":" + e.KeyData);
            }

            base.OnKeyUp(e);
        }

        public virtual void appendText(string a_text)
        {
            AppendText(a_text);
            // Moves the caret to the end with no selection, so further typing continues after the
            // appended digits.
            Select(this.Text.Length, 0);
        }

        private char toKeyChar(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Decimal || e.KeyCode == Keys.OemPeriod) 
            { 
                return '.'; 
            }
            else if (e.KeyCode == Keys.Space) 
            { 
                return ' '; 
            }
            else if (e.KeyCode == Keys.K || e.KeyCode == Keys.M || e.KeyCode == Keys.B) 
            {
                // K, M and B are letter keys whose KeyValue is the letter's code, so this yields
                // 'K', 'M' or 'B' regardless of Shift.
                char key = char.ToUpper(Convert.ToChar(e.KeyValue));

                return key;
            }
            else
            {
                // Any other key maps to '\0', which is meant to fall through all three key sets.
                return '\0';
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (debugMode)
            {
                debugOut("key down = " + e.KeyCode + ":" + e.KeyData);
            }

            base.OnKeyDown(e);

            //////// enable fast thousand ///////////
            if (!e.Handled && enableFastThousandInput)
            {
                char key = toKeyChar(e);

                // The sets are tested in order 000, 000000, 000000000, so a character present in
                // several sets gets the shortest run. With the defaults, typing 12 and then K
                // gives "12000". Pressing '.' or Space also appends 000, because both are in "K
                // .".
                if (this.Keys000 != null && Keys000.Contains(key.ToString()))
                {
                    // SuppressKeyPress stops the letter or period from also being typed as a
                    // character.
                    appendText("000");  e.Handled = true; e.SuppressKeyPress = true;

                }
                else if (this.Keys000000 != null && Keys000000.Contains(key.ToString()))
                {
                    appendText("000000");  e.Handled = true; e.SuppressKeyPress = true;

                }
                else if (this.Keys000000000!= null && Keys000000000.Contains(key.ToString()))
                {
                    appendText("000000000");  e.Handled = true; e.SuppressKeyPress = true;
                }
            }
            //////// enable fast thousand ///////////
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch(keyData)
            {
                // Up and Down are reported as non-input keys, so they go to dialog key processing
                // instead of the control's own input handling.
                case Keys.Up:
                case Keys.Down:
                    return false;
                default:
                    return base.IsInputKey(keyData);
            }
        }
        //////////////////////////// key event //////////////////

        ///////////////// disable the cut/copy/paste /////////
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Checks CurrentDBEngine first so CurrentFeature is only read when it is non-null.
            bool disableUICutCopyPaste = lib.info.ClientInfo.CurrentDBEngine != null && lib.info.ClientInfo.CurrentFeature.DisableUICutCopyPaste;



            if (disableUICutCopyPaste)
            {
                // Copy and paste are neither handled nor passed to the base, so they have no
                // effect while disabled.
                if (m.Msg == (int)WindowsMessages.WM_COPY ||
                    m.Msg == (int)WindowsMessages.WM_PASTE)
                {
                    //NOOP
                }
                else if (m.Msg == (int)WindowsMessages.WM_CUT)
                {
                    // Cut likewise returns without reaching the base.
                    return;
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// The message numbers of the standard Win32 cut, copy and paste messages compared in
        /// WndProc.
        /// </summary>
        enum WindowsMessages
        {
            WM_CUT = 0x0300,
            WM_COPY = 0x301,
            WM_PASTE = 0x0302
        }
        ///////////////// disable the cut/copy/paste /////////




    }
}
