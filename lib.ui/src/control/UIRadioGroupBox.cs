/*
 * Group box exposing a single string Value taken from the checkedValue of its checked
 * UIRadioButton, found with Library.findControlsByTag. Setting Value checks the button whose
 * checkedValue matches and unchecks the others. ValueChanged is raised on every set, on each radio
 * CheckedChanged once initializeUI has subscribed, and once at the end of initializeUI.
 * initializeUI also binds Value to the data source.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;

using lib.util;

namespace lib.ui.control
{
    [ToolboxBitmap(typeof(GroupBox))]
    public class UIRadioGroupBox : UIGroupBox
    {
        public event EventHandler ValueChanged;
        protected void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        ////////// code begin here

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

        /////////////////////////// outside init ////////////////////
        public override void initializeUI()
        {
            // The base initialization runs first, then binding, then the event wiring.
            base.initializeUI();

            bindDataSource();

            foreach (Control c in Library.findControlsByTag(this, null))
            {
                UIRadioButton rb = c as UIRadioButton;

                if (rb != null)
                {
                    // Every button change, whether checked or unchecked, forwards to ValueChanged,
                    // so a single switch can raise it twice.
                    rb.CheckedChanged += new EventHandler(rbChecked);
                }
            }

            // Raised once so listeners see the initial selection after binding.
            OnValueChanged(new EventArgs());
        }

        private void rbChecked(object source, EventArgs arg)
        {
           OnValueChanged(arg);
        }

        public void bindDataSource()
        {
            ClientLib.unbindControlDataSource(this, "Value");
            ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
        }
        /////////////////////////// outside init ////////////////////


        [DefaultValue(null)]
        public string Value
        {
            get 
            {
                // Returns the checkedValue of the first checked button found, or null when none is
                // checked.
                foreach (Control c in Library.findControlsByTag(this, null))
                {
                    UIRadioButton rb = c as UIRadioButton;
                    
                    if (rb != null && rb.Checked)
                    {
                        return rb.checkedValue;
                    }
                }

                ////////// nothing checked //////////
                return null;
            }
            set 
            {
                foreach (Control c in Library.findControlsByTag(this, null))
                {
                    UIRadioButton rb = c as UIRadioButton;
                    if (rb != null)
                    {
                        // Uses string equality. For example, setting "B" checks the button with
                        // checkedValue "B" and unchecks every other button. Setting null checks
                        // any button whose checkedValue is null, and a value no button holds
                        // leaves all of them unchecked.
                        rb.Checked = rb.checkedValue == value;
                    }
                }

                // Raised even if no button changed, on top of any events forwarded from
                // CheckedChanged.
                OnValueChanged(new EventArgs());
            }
        }
    }
}
