/*
 * A view that edits one DataRow in a dialog. showDataRowDialog copies the row's columns and values
 * into the view's own table (tableData, in dataSet), so the controls bound to tableData edit that
 * copy; OK returns the copy (the caller copies it back), Cancel returns null. The view can be shown
 * again: it is taken off the dialog before the dialog is disposed.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using lib.ui.control;
using lib.ui.form;

namespace lib.ui.appform
{
	public class UIDataRowView : UIView
	{
		protected DataSet dataSet;
		protected DataTable tableData;
		protected DataRow dataRow;
		protected DataRow parentEditingRow;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIDataRowView()
		{
			dataSet = new DataSet();
			tableData = new DataTable();
			dataSet.Tables.Add(tableData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual DataRow showDataRowDialog(Control a_owner, DataRow a_row)
		{
			tableData.Rows.Clear();
			foreach (DataColumn col in a_row.Table.Columns)
			{
				if (!tableData.Columns.Contains(col.ColumnName))
				{
					tableData.Columns.Add(col.ColumnName, col.DataType);
				}
			}
			parentEditingRow = a_row;
			dataRow = tableData.NewRow();
			foreach (DataColumn col in a_row.Table.Columns)
			{
				dataRow[col.ColumnName] = a_row[col];
			}
			tableData.Rows.Add(dataRow);

			UIForm form = UIForm.createDialog(this);
			try
			{
				if (form.ShowDialog(a_owner) == DialogResult.OK)
				{
					this.BindingContext[tableData].EndCurrentEdit();
					return dataRow;
				}
				return null;
			}
			finally
			{
				form.Controls.Remove(this);
				form.Dispose();
			}
		}
	}
}
