/*
 * Radio button whose Text is localized through ClientLib as it is assigned, and whose checkedValue
 * is the string UIRadioGroupBox reports or matches for its Value.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using lib.util;

namespace lib.ui.control
{
    [ToolboxBitmap(typeof(RadioButton))]
    public class UIRadioButton : RadioButton, UIControl
    {
        ////////// code begin here
        private string _checkedValue;

        /// <summary>
        /// Nothing to initialize, but present so the button can take part in UIControl
        /// initialization passes.
        /// </summary>
        public void initializeUI()
        {
        }

        [DefaultValue(null)]
        public override string Text
        {
            get { return base.Text; }
            // The stored text is the localized result, so reading Text returns the translation
            // rather than the assigned key.
            set { base.Text = ClientLib.getLocalizedString(this, value); }
        }

        [DefaultValue(null)]
        public string checkedValue
        {
            get 
            {
                return _checkedValue;
            }
            set 
            {
                // Normalized through toNonZeroLengthString, which is the form the group box
                // compares against its Value.
                _checkedValue = Library.toNonZeroLengthString(value);
            }
        }
    }
}
