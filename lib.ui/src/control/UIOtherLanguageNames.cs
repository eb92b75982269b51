/*
 * A button showing "..." that edits a string Value of multilingual names in a modal dialog. On
 * click it loads the current Value into one of two forms, chosen by multipleLines, and on OK
 * stores the XML that form returns. A changed Value updates an optional linked label with a
 * comma-joined summary and raises ValueChanged. initializeUI binds Value to the data source.
 */
using System;
using System.Text;

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using lib.util;

namespace lib.ui.control
{
    [ToolboxBitmap(typeof(Button))]
    public class UIOtherLanguageNames : UIButton
    {
        /// ////////// code begin from here ///////////
        private Label _lblOtherNames;
        private DataTable _bindingDataSource;
        private string _bindingDataMember;
        private string _value;
        /// <summary>
        /// Selects the remark dialog instead of the names dialog in OnClick.
        /// </summary>
        private bool _multipleLines;

        /// <summary>
        /// Designer hook with no content.
        /// </summary>
        private void InitializeComponent()
        {
        }

        public UIOtherLanguageNames()
        {
            this.Text = "...";
            // Turned off so that pressing Enter does not click this button, unlike the default
            // behaviour the base property provides.
            this.pressWhenEnter = false;
        }

        [DefaultValue(false)]
        public bool multipleLines
        {
            get { return _multipleLines; }
            set { this._multipleLines = value; }
        }

        [DefaultValue(null)]
        public DataTable bindingDataSource
        {
            get { return _bindingDataSource; }
            set { _bindingDataSource = value; }
        }

        [DefaultValue(null)]
        public string bindingDataMember
        {
            get { return _bindingDataMember; }
            set { _bindingDataMember = value; }
        }

        /// <summary>
        /// Redeclared only so the designer sees "..." as the default and does not serialize it.
        /// </summary>
        [DefaultValue("...")]
        public new string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        [DefaultValue(false)]
        public new bool pressWhenEnter
        {
            get { return base.pressWhenEnter; }
            set { base.pressWhenEnter = value; }
        }
        
        
        /// ////////// init by outside //////////
        public override void initializeUI()
        {
            bindDataSource();
        }


        public void bindDataSource()
        {
            ClientLib.unbindControlDataSource(this, "Value");
            ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
        }
        /// ////////// init by outside //////////

        protected override void OnClick(EventArgs e)
        {
            // The base click runs before the dialog opens, so Click handlers see the Value from
            // before the edit.
            base.OnClick(e);

            try
            {
                if (this.multipleLines)
                {
                    // Both branches follow the same load, show and save pattern. The using block
                    // disposes the form whether or not the user confirms.
                    using (form.UIViewOtherLanguageRemark frmOtherLanguageNames = new lib.ui.form.UIViewOtherLanguageRemark())
                    {
                        frmOtherLanguageNames.loadNames(this.Value);

                        if (frmOtherLanguageNames.ShowDialog() == DialogResult.OK)
                        {
                            // On any other result Value is left as it was, so cancelling changes
                            // nothing.
                            this.Value = frmOtherLanguageNames.saveNamesToXml();
                        }
                    }
                }
                else
                {
                    using (form.UIViewOtherLanguageNames frmOtherLanguageNames = new lib.ui.form.UIViewOtherLanguageNames())
                    {
                        frmOtherLanguageNames.loadNames(this.Value);

                        if (frmOtherLanguageNames.ShowDialog() == DialogResult.OK)
                        {
                            this.Value = frmOtherLanguageNames.saveNamesToXml();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while loading, showing or saving are passed to ClientLib.errHandle
                // instead of propagating out of the click.
                ClientLib.errHandle(this, ex);
            }
        }

        public event EventHandler ValueChanged;

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        [Bindable(true), DefaultValue(null)]
        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                // Assigning an equal string does nothing, so neither the label nor ValueChanged is
                // touched. This also keeps data binding from raising the event repeatedly.
                if (!object.Equals(_value, value))
                {
                    _value = value;

                    // The label is optional; without one only the event fires.
                    if (this.labelOtherNames != null)
                    {
                        this.labelOtherNames.Text = toLabelText();
                    }

                    OnValueChanged(new EventArgs());
                }
            }
        }

        private string toLabelText()
        {
            // Parses Value into its big5, gb and eng parts. Each non-empty part is appended
            // followed by ", ".
            Names names = new Names(this.Value);
            StringBuilder sb = new StringBuilder();

            if (!Library.isEmpty(names.big5))
            {
                sb.Append(names.big5).Append(", ");
            }

            if (!Library.isEmpty(names.gb))
            {
                sb.Append(names.gb).Append(", ");
            }

            if (!Library.isEmpty(names.eng))
            {
                sb.Append(names.eng).Append(", ");
            }

            // Any appended part leaves a trailing ", " (at least three characters), which is cut
            // off. For example, gb "A" and eng "B" give "A, B". With no parts the result is the
            // empty string.
            if (sb.Length > 2)
            {
                return sb.ToString(0, sb.Length - 2);
            }
            else
            {
                return sb.ToString();
            }

        }

        /// <summary>
        /// Set this so Value changes are mirrored as summary text. It is only refreshed when Value
        /// changes.
        /// </summary>
        [DefaultValue(null)]
        public Label labelOtherNames
        {
            get { return _lblOtherNames; }
            set { _lblOtherNames = value; }
        }

    }
}
