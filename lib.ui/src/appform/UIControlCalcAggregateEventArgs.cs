/*
 * Event data that carries a data table and an optional extra row, with a helper that totals a
 * column across both.
 */
using System;
using System.Data;

namespace lib.ui.appform {
  /**
   * EventArgs for UIControlFormView::CalcAggregateEventHandler
   */
  public class UIControlCalcAggregateEventArgs : System.EventArgs {
    public DataTable dataTable;
    public DataRow   newDataRow;

    private void debugOut(object a_msg, params object[] a_param) {
      lib.util.Library.debugOut( this, a_msg, a_param);
    }

    /// <summary>
    /// DBNull counts as 0, so null cells and an empty sum add nothing.
    /// </summary>
    private decimal getDecimal(object a_value) {
      return a_value.Equals(System.Convert.DBNull) ? 0 : System.Convert.ToDecimal(a_value);
    }

    public decimal calcSum( string a_column) {
      decimal result = 0;

      // Compute returns DBNull when no row holds a value, so an empty table gives 0 here.
      result = getDecimal(dataTable.Compute( "sum(" + a_column + ")", null)); 

      // The extra row's value is added on top of the computed total; for example, a table sum of
      // 30 plus a row value of 5 gives 35.
      if( this.newDataRow != null) {
        result = result + getDecimal(this.newDataRow[a_column]);
      }

      return result;
    }
  }
}
