/*
 * Wraps one GridEX row, forwarding edit begin and end and cell access by column key to that row.
 */
using System.Data;
using Janus.Windows.GridEX;
using lib.ui.control;
using System.Runtime.CompilerServices;
namespace lib.ui.control
{
    public class UIGridRow : object
    {
        private GridEXRow gridRow;
        [MethodImpl(MethodImplOptions.NoInlining)]
public UIGridRow(GridEXRow a_gridRow)
        {
            this.gridRow = a_gridRow;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public void beginEdit()
        {
            this.gridRow.BeginEdit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public void endEdit()
        {
            this.gridRow.EndEdit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public DataRowView getDataRowView()
        {
            // Returns null when the row's data is not a DataRowView, since the as cast yields null
            // for any other type.
            return this.gridRow.DataRow as DataRowView;
        }

        /// <summary>
        /// Indexes cells by column key; for example, row["code"] reads or writes the Value of the
        /// cell keyed "code".
        /// </summary>
        public object this[string a_column] 
            {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.gridRow.Cells[a_column].Value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.gridRow.Cells[a_column].Value = value; }
        }
    }

}
