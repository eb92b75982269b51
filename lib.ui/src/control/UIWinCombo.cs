using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using lib.rule;
using lib.util;
using lib.info;
using lib.data;

namespace lib.ui.control {
  [ToolboxBitmap(typeof(ComboBox))]
  /**
   * UIWinCombo : a lib.ui wrapper around the normal windows combobox.
   *
   * Note that the value stored in this combo box is a string
   * because we are lazy to handle the other data type.
   */
  public class UIWinCombo : ComboBox, UIControl {
    /**
     * Used by the drop down list.
     */
    public class Info {
      public string _display;
      public string _value;

      public string displayField { get { return _display; } set { _display = value; } }
      public string valueField { get { return _value; } set { _value = value; } }

      public Info( string a_display, string  a_value) {
        _display = a_display;
        _value = a_value;
      }
    }

    private DataTable _bindingDataSource;
    private string _bindingDataMember;
    private string _lookupKey;
    private string _lookupCondition;
    private bool _readOnly = false;
    private ParameterRow _lookupParameter = null;
    private bool _showNullForDefaultInList = false;

    private string _nullMsg = "[(Default)]";

    public UIWinCombo() {
      this.ValueMember = "valueField";
      this.DisplayMember = "displayField";
      this.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    [DefaultValue("displayField")]
    public new string DisplayMember {
      get { 
        return base.DisplayMember; 
      }
      set {
        base.DisplayMember = value;
      }
    }
    [DefaultValue("valueField")]
    public new string ValueMember {
      get { 
        return base.ValueMember; 
      }
      set {
        base.ValueMember = value;
      }
    }
    [DefaultValue(ComboBoxStyle.DropDownList)]
    public new ComboBoxStyle DropDownStyle {
      get { 
        return base.DropDownStyle; 
      }
      set {
        base.DropDownStyle = value;
      }
    }

    [DefaultValue(null)]    
    public DataTable bindingDataSource { 
      get { return _bindingDataSource; } 
      set { _bindingDataSource = value; } 
    }

    [DefaultValue(null)]    
    /**
     * Used to Bind the selected Value.
     */
    public string bindingDataMember { 
      get { return _bindingDataMember; } 
      set { _bindingDataMember = value; } 
    }

    [DefaultValue("[(Default)]")]    
    /**
     * When the data record for the value is null,
     * which label should be displayed.
     */
    public string nullMsg { 
      get { return _nullMsg; } 
      set { _nullMsg = value; } 
    }

    [DefaultValue(false)]    
    /**
     * Set to true if the first element of the drop down list
     * should have the message and value be null.
     */
    public bool showNullForDefaultInList {
      get { return _showNullForDefaultInList; }
      set { _showNullForDefaultInList = value; }
    }

    public virtual void initializeUI() {
      initLookup( lookupKey);

      bindDataSource();
    }

    private void initLookup( string a_lookup_key) {
      initLookup( a_lookup_key, null);
    }
    private void debugOut( object a_msg, params object[] a_param) {
      Library.debugOut( this, a_msg, a_param);
    }

    /**
     * Find the DataRow of the seleted value.
     */
    public DataRow findSelectedRow() {
      DataRowView selectRow = (DataRowView) this.SelectedItem;
      return (selectRow != null)? selectRow.Row : null;
    }

    public void initLookup( string a_lookup_key, DataTable a_table) {
      if( a_lookup_key != null) {
        DataRow lookupKeyRow = ClientInfo.lookup( a_lookup_key);

        this.DisplayMember = lookupKeyRow["disp_field"].ToString();
        this.ValueMember = lookupKeyRow["val_field"].ToString();

        DataTable lookupDataTable = a_table;

        if( lookupDataTable == null) {
          SqlParameterRow lookupCondParameter = Library.lookupCondSqlParameterRow( this.lookupCondition);

          lookupDataTable = ClientInfo.lookupTable( a_lookup_key, this.lookupParameter, lookupCondParameter);
        }

        if( this.showNullForDefaultInList) {
          lookupDataTable = lookupDataTable.Copy();

          DataRow nullDataRow = lookupDataTable.NewRow();

          if (this.ValueMember != this.DisplayMember) {
            nullDataRow[DisplayMember] = ClientLib.getLocalizedString(this.nullMsg);
          }

          lookupDataTable.Rows.InsertAt( nullDataRow, 0);
          lookupDataTable.AcceptChanges();
        }

        this.DataSource = lookupDataTable;
      }
    }

    /**
     * Set a row filter on the drop down. For example, 
     * only show Web-Licenses which has the LICENSE_TYPE 
     * of type "WEB"
     *
     * To use this, the lookup table must return the required 
     * columns.
     */
    public void setDropDownRowFilter( string a_filter) {
      DataTable lookup_table = (DataTable) this.DataSource;

      if( lookup_table != null) {
        lookup_table.DefaultView.RowFilter = a_filter;
      } 
    }

    /**
     * Bind the data source.
     */
    public void bindDataSource() {
      ClientLib.unbindControlDataSource( this, "SelectedValue");
      ClientLib.bindControlDataSource( this, "SelectedValue", this.bindingDataSource, this.bindingDataMember);
    }

    [DefaultValue(null)]    
    /**
     * Name of the data source (the data in the combo box drop down). 
     *
     * The value of this must be set before bindingDataSource can be set.
     */
    public virtual string lookupKey { 
      get { return _lookupKey; } 
      set { _lookupKey = Library.toNonZeroLengthString( value); } 
    }

    [DefaultValue(null)]    
    /**
     * The condition used string to filter the display list.
     */
    public virtual string lookupCondition { 
      get { return _lookupCondition; } 
      set { _lookupCondition = Library.toNonZeroLengthString( value); } 
    }

    [DefaultValue(null)]    
    /**
     * The lookup_table parameter used to filter the display list.
     */
    public ParameterRow lookupParameter { 
      get { return _lookupParameter; } 
      set { _lookupParameter = value; } 
    }


    [DefaultValue(false)]
    public bool ReadOnly {
      get { return _readOnly; }
      set {
        _readOnly = value;
        Enabled = ! value;  
        if( value) {
          BackColor = System.Drawing.SystemColors.Control;
        } 
        else {
          BackColor = System.Drawing.SystemColors.Window;
        }
      }
    }
  }	 
}	
