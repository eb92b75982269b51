/*
 * Rich text box whose initializeUI binds its Text property to the bindingDataMember column of
 * bindingDataSource through ClientLib. Both properties must be set before initializeUI for the
 * binding to use them.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using lib.util;
using System.Data;

namespace lib.ui.control
{
    [ToolboxBitmap(typeof(RichTextBox))]
    public class UIRichTextBox : RichTextBox, UIControl
    {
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

        #region UIControl Members

        public void initializeUI()
        {
            bindDataSource();
        }

        #endregion

        public void bindDataSource()
        {
            // Unbinds Text before binding again, so this method can be rerun after the data source
            // or member changes.
            ClientLib.unbindControlDataSource(this, "Text");
            ClientLib.bindControlDataSource(this, "Text", bindingDataSource, bindingDataMember);
        }
    }
}
