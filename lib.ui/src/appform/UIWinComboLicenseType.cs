/*
 * Combo box for company license types whose list is built in code rather than taken from a lookup.
 * initializeUI first runs the base lookup and binding, then replaces DataSource with a two-column
 * string table whose column names are the combo's DisplayMember and ValueMember.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using lib.rule;
using lib.util;
using lib.info;
using lib.data;

namespace lib.ui.appform {
  /**
   * Combobox used in the UIWinCompany to display the company
   * license type.
   */
  public class UIWinComboLicenseType : lib.ui.control.UIWinCombo {
    /// <summary>
    /// Backing field for webLicenseOnly; it is read only inside initializeUI, so a change takes
    /// effect on the next call.
    /// </summary>
    public bool _webLicenseOnly;

    public UIWinComboLicenseType() {
    }

    [DefaultValue(false)]
    /**
     * If true, this combo box will only contain elements
     * allowed when the connection is a Web-Connection.
     *
     * Otherwise, this combo box will contain all elements.
     */
    public bool webLicenseOnly {
      get { return _webLicenseOnly; }
      set { _webLicenseOnly = value; }
    }

    public override void initializeUI() {
      base.initializeUI();

      DataTable newTable = new DataTable();

      // If DisplayMember and ValueMember hold the same name, the second Add throws a duplicate
      // column error.
      newTable.Columns.Add( this.DisplayMember, typeof( string));
      newTable.Columns.Add( this.ValueMember, typeof( string));

      DataRow        newRow;

      // The default row sets only its display text and leaves the value DBNull, so it stands for
      // no license type.
      if( ! this.webLicenseOnly) {
        newRow = newTable.NewRow();
        newRow[ this.DisplayMember] = ClientInfo.msg( "(Default)");
        newTable.Rows.Add( newRow);
      }

      newRow = newTable.NewRow();
      newRow[ this.ValueMember]   = "WEB";
      newRow[ this.DisplayMember] = "WEB";
      newTable.Rows.Add( newRow);

      newRow = newTable.NewRow();
      newRow[ this.ValueMember]   = "WEB1" ;
      newRow[ this.DisplayMember] = "WEB1" ;
      newTable.Rows.Add( newRow );

      newRow = newTable.NewRow();
      newRow[ this.ValueMember]   = "WEB2" ;
      newRow[ this.DisplayMember] = "WEB2" ;
      newTable.Rows.Add( newRow );

      newRow = newTable.NewRow();
      newRow[ this.ValueMember]   = "WEB3" ;
      newRow[ this.DisplayMember] = "WEB3" ;
      newTable.Rows.Add( newRow );

      if( ! this.webLicenseOnly) {
        newRow = newTable.NewRow();
        newRow[ this.ValueMember]   = "AGENT";
        newRow[ this.DisplayMember] = "AGENT";
        newTable.Rows.Add( newRow);
      }

      // AcceptChanges marks every row as unchanged. With webLicenseOnly false the list has six
      // rows (default, four WEB entries, AGENT); with it true, the list has four.
      newTable.AcceptChanges();

      this.DataSource = newTable;
    }
  }	 
}	
