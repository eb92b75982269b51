/*
 * A text box that keeps a typed Value alongside its Text and converts in both directions. Setting
 * Value formats it into Text through postText. Text changes parse back into Value through
 * postValue according to dataType. The isPostingText and isPostingValue flags stop each direction
 * from feeding back into the other. bindDataSource binds Value to a DataTable column and copies a
 * string column's MaxLength. OnEnter captures oldValue and OnValidated clears it, so
 * isValueModified reports edits made during one focus visit.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Drawing;

using lib.ui.util;
using lib.util;
using lib.info;

namespace lib.ui.control {
    [ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
    public class UITextBox : UITextBoxBase, IStoreOldValue {
        private string _format;
        private string _nullText;
        /// <summary>
        /// Used both to round parsed decimals and to build the default "n" format, so 2 gives the
        /// format "n2".
        /// </summary>
        private int _decimalPlace = 2;
        private bool isPostingValue;
        private bool isPostingText;
        private DataType _datatype;

        private System.Data.DataTable _bindingDataSource;
        [DefaultValue(null)]
        public System.Data.DataTable bindingDataSource {
            get { return _bindingDataSource; }
            set { _bindingDataSource = value; }
        }

        private string _bindingDataMember;
        [DefaultValue(null)]
        public string bindingDataMember {
            get { return _bindingDataMember; }
            set { _bindingDataMember = value; }
        }

        public event EventHandler ValueChanged;

        protected void OnValueChanged(EventArgs e) {
            if (this.ValueChanged != null) {
                ValueChanged(this, e);
            }
        }

        private object _value;
        [DefaultValue(null)]
        [Bindable(true)]
        public object Value {
            get {
                return _value;
            }
            set {
                // Assigning an equal value raises no ValueChanged and leaves Text untouched.
                if (! object.Equals(_value, value)) {
                    this._value = value;

                    // ValueChanged is raised before Text is rewritten, so handlers still see the
                    // old text.
                    this.OnValueChanged(new EventArgs());
                    // When this setter runs from postValue, isPostingValue is set, so postText
                    // does nothing and the text being typed is not reformatted under the caret.
                    this.postText(value);
                }
            }
        }

        public event ConvertEventHandler FormatValue;

        private void postText(object a_value) {
            if (! this.isPostingValue) {
                try {
                    this.isPostingText = true;

                    // A value the isEmpty extension reports as empty is shown as nullText.
                    if (a_value.isEmpty()) {
                        this.Text = this.nullText;
                    } else {
                        // FormatValue handlers may replace e.Value, and the replacement is what
                        // gets formatted.
                        ConvertEventArgs e = new ConvertEventArgs(a_value, typeof(string));
                        this.OnFormatValue(e);

                        object new_value = e.Value;
                        
                        string format = formatString;
                        // The default formats apply only when formatString is empty: "n" plus
                        // decimalPlace for Decimal, and "d" for DateTime.
                        if (format.isEmpty()) {
                            if (new_value is Decimal) {
                                format = "n" + this.decimalPlace;
                            }
                            else if (new_value is DateTime) {
                                format = "d";
                            }
                        }

                        this.Text = new_value.formatObject(format);
                    }
                }
                finally {
                    this.isPostingText = false;
                }
            }
        }

        protected virtual void OnFormatValue(ConvertEventArgs e) {
            if (this.FormatValue != null) {
                this.FormatValue(this, e);
            }
        }


        private object _oldValue;
        [DefaultValue(null)]
        private object oldValue {
            get { return _oldValue; }
            set { _oldValue = value; }
        }

        [DefaultValue(null)]
        public string nullText {
            get { return _nullText; }
            // The localized string is stored, and postValue compares typed text against it.
            set { _nullText = this.getLocalizedString(value); }
        }

        [DefaultValue(2)]
        public int decimalPlace {
            get { return this._decimalPlace; }
            set {
                _decimalPlace = value;
            }
        }

        [DefaultValue(null)]
        public string formatString {
            get { return _format; }
            set { _format = value.toNonZeroLengthString(); }
        }

        [DefaultValue(DataType.STRING)]
        public DataType dataType {
            get { return _datatype; }
            set {
                DataType old_type = _datatype;

                _datatype = value;

                // Alignment and key filtering are applied only at run time; an unsited control
                // counts as run time.
                if (this.Site == null || (! this.Site.DesignMode)) {
                    resetDataTypeSetting(old_type, value);
                }
            }
        }

        public bool isValueModified() {
            // Compares the value captured at Enter with the current one; both null counts as
            // unmodified.
            return ! object.Equals(this.oldValue, this.Value);
        }

        private void resetColumnDataTypeSetting(object a_datasource, string a_datamember) {
            try {
                if (a_datasource != null && a_datamember != null) {
                    DataColumn dataColumn = Library.getDataColumn(a_datasource, a_datamember);
                    // DataColumn.MaxLength is -1 when unlimited, so only string columns with a
                    // positive limit cap typing.
                    if (dataColumn.DataType.Equals(typeof(string)) && dataColumn.MaxLength > 0) {
                        this.MaxLength = dataColumn.MaxLength;
                    }
                }
            }
            catch (Exception e) {
                debugOut("error in reset column attribute " + a_datasource + "," + a_datamember);
                // Errors are reported rather than thrown, so the binding made just before stays in
                // place.
                Library.errHandle(this, e);
            }
        }

        private void resetDataTypeSetting(DataType a_old_type, DataType a_new_type) {
            // Removes the old type's key handler before adding the new one, so switching types
            // never stacks the decimal filter.
            if (a_old_type != a_new_type) {
                unregisterKeyEvent(a_old_type);

                switch(a_new_type) {
                    case DataType.DECIMAL:
                        this.TextAlign = HorizontalAlignment.Right;
                        break;
                    default:
                        this.TextAlign = HorizontalAlignment.Left;
                        break;
                }            

                registerKeyEvent(a_new_type);
            }
        }
        
        public override void initializeUI() {
            bindDataSource();
        }

        public void bindDataSource() {
            this.unbindControlDataSource("Value");
            this.bindControlDataSource("Value", bindingDataSource, bindingDataMember);

            this.resetColumnDataTypeSetting(bindingDataSource, bindingDataMember);
        }

        private void debugOut(object a_msg, params object[] a_param) {
            Library.debugOut(this, this.Name + ":" + a_msg, a_param);
        }

        public void updateOldValue() {
            // oldValue is captured only when it is null, so leaving and re-entering before
            // OnValidated keeps the first baseline.
            if (this.oldValue == null) {
                this.oldValue = this.Value;
            }
            
            // Clears the nullText placeholder while focused; the resulting TextChanged posts empty
            // text, which sets Value to null.
            if (this.Value.isEmpty()) {
                Text = "";
            }
        }

        protected override void OnEnter(EventArgs e) {
            this.updateOldValue();

            base.OnEnter(e);
        }

        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);

            // Posts on every change, and the parse result is ignored here. Text that fails to
            // parse leaves Value at its last good parse until Validating reports the error.
            this.postValue(this.Text);
        }

        protected override void OnValidating(CancelEventArgs e) {
            base.OnValidating(e);

            if (! e.Cancel) {
                string text = Text;
                // Parses again when focus leaves. A failure shows an error and cancels, so focus
                // stays in the box.
                if (! this.postValue(text)) {
                    ClientLib.showMessage(this, ClientInfo.msg("Error.InvalidFieldValue"));

                    e.Cancel = true;
                }
            }
        }

        protected override void OnValidated(EventArgs e) {
            base.OnValidated(e);

            // Clears the baseline so the next Enter records a new one.
            this.oldValue = null;
        }

        private bool postValue(string a_text) {
            // Skipped while postText is writing Text, so formatted output such as "n2" text is not
            // parsed back into Value.
            if (! this.isPostingText) {
                try {
                    this.isPostingValue = true;

                    string text = a_text;

                    if (text.isEmpty()) {
                        this.Value = null;
                    } else {
                        try {
                            switch(dataType) {
                                case DataType.DECIMAL:
                                    // Rounded through the round extension, so with decimalPlace 2
                                    // the input "3.14159" is stored rounded to two places.
                                    this.Value = Decimal.Parse(text).round(this.decimalPlace);
                                    break;
                                case DataType.DATETIME:
                                    this.Value = DateTime.Parse(text);
                                    break;
                                default:
                                    // Only string-type boxes map text equal to nullText back to
                                    // null.
                                    if (text == this._nullText) {
                                        this.Value = null;
                                    } else {
                                        this.Value = text;
                                    }
                                    break;
                            }
                        } catch (Exception) {
                            // A parse failure leaves Value unchanged and reports false to
                            // OnValidating.
                            return false;
                        }
                    }
                    return true;
                } finally {
                    this.isPostingValue = false;
                }
            } else {
                return true;
            }
        }

        private void unregisterKeyEvent(DataType a_type) {
            switch(a_type) {
                case DataType.DECIMAL:
                    this.KeyPress -= new KeyPressEventHandler(keyPressDecimal);
                    break;
            }
        }

        public void registerKeyEvent(DataType a_type) {
            switch(a_type) {
                case DataType.DECIMAL:
                    this.KeyPress += new KeyPressEventHandler(keyPressDecimal);
                    break;
            }
        }

        /// <summary>
        /// Accepts digits, control keys such as backspace, and '.'; any other character, including
        /// '-' and ',', is suppressed by marking it handled.
        /// </summary>
        public static void keyPressDecimal(object sender, KeyPressEventArgs e) {
            if (! Char.IsDigit(e.KeyChar)
                && ! Char.IsControl(e.KeyChar)
                && e.KeyChar != '.') {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Neither this handler nor keyPressDateTime is attached by registerKeyEvent, so callers
        /// must hook them up themselves.
        /// </summary>
        public static void keyPressDate(object sender, KeyPressEventArgs e) {
            if (! Char.IsDigit(e.KeyChar)
                && ! Char.IsControl(e.KeyChar)
                && e.KeyChar != '/') {
                e.Handled = true;
            }
        }

        public static void keyPressDateTime(object sender, KeyPressEventArgs e) {
            if (! Char.IsDigit(e.KeyChar)
                && ! Char.IsControl(e.KeyChar)
                && e.KeyChar != '/'
                && e.KeyChar != ':') {
                e.Handled = true;
            }
        }
    }
}
