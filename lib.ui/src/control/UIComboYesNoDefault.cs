/*
 * Fixes the list to three rows with string values: a localized "(Default)" row with no value, then
 * "Y" and "N" rows whose display text puts the code before its localized label.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Data;

using lib.info;



namespace lib.ui.control
{
  [ToolboxBitmap(typeof(ComboBox))]
  public class UIComboYesNoDefault : UIWinCombo
  {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UIComboYesNoDefault()
    {
      DataTable ds = new DataTable();
      // The columns are named after whatever DisplayMember and ValueMember hold when the
      // constructor runs.
      ds.Columns.Add(DisplayMember, typeof(string));
      ds.Columns.Add(ValueMember, typeof(string));

      DataRow newRow = ds.NewRow();
      // The value cell of this row is left unset, so it stays DBNull.
      newRow[DisplayMember] = ClientInfo.msg("(Default)");
      ds.Rows.Add(newRow);

      newRow = ds.NewRow();
      newRow[ValueMember] = "Y";
      newRow[DisplayMember] = "Y - " + ClientInfo.msg("Lookup.YESNO.Y");
      ds.Rows.Add(newRow);

      newRow = ds.NewRow();
      newRow[ValueMember] = "N";
      newRow[DisplayMember] = "N - " + ClientInfo.msg("Lookup.YESNO.N");
      ds.Rows.Add(newRow);

      // Marks all three rows Unchanged before the table becomes the data source.
      ds.AcceptChanges();
      this.DataSource = ds;
    } // end UIComboYesNoDefault()
  }
}
