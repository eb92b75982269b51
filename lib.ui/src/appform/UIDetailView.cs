/*
 * A user control filled by a single grid, bound to a data table, that re-publishes the grid's row
 * clicks. The grid starts bound to the designer-created tableData, and dataSource rebinds it.
 * setColumnsVisible and getSelectedRow forward straight to the grid. gridData_RowClick raises
 * GridRowClick with this control as sender, so handlers receive the view rather than the inner
 * grid.
 */
#region

using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.ui.control;

#endregion

namespace lib.ui.appform {
	public class UIDetailView : UIView {
		protected lib.ui.control.UIGrid gridData;
		protected DataSet dataSet;
		protected DataTable tableData;
		private System.ComponentModel.Container components = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIDetailView() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent() {
			this.gridData = new lib.ui.control.UIGrid();
			this.tableData = new System.Data.DataTable();
			this.dataSet = new System.Data.DataSet();
			((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// gridData
			// 
			this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridData.DataSource = this.tableData;
			this.gridData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridData.gridAttribute.allowAddNew = false;
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(508, 324);
			this.gridData.TabIndex = 2;
			this.gridData.RowClick += new System.Windows.Forms.MouseEventHandler(this.gridData_RowClick);
			// 
			// tableData
			// 
			this.tableData.TableName = "data";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableData});
			// 
			// UIDetailView
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.gridData});
			this.Name = "UIDetailView";
			this.Size = new System.Drawing.Size(508, 324);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Raised from gridData_RowClick with the grid's mouse arguments passed on unchanged.
		/// </summary>
		public event MouseEventHandler GridRowClick;

		[
			DefaultValue(null)
		]
		public DataTable dataSource {
			// The cast requires the grid to be bound to a DataTable or to null.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return (DataTable)gridData.DataSource;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				gridData.DataSource = value;
			}
		}

		//----------------------
		// public methods
		//----------------------

		/*
		 * set visible columns
		 * @param a_columns set of valid field name separated by comma (,)
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setColumnsVisible(string a_columns) {
			// a_columns is a comma-separated list of field names; the second argument to the grid
			// is always false here.
			gridData.setColumnsVisible(a_columns, false);
		}

		/**
		 * @return DataRow of current row in grid
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataRow getSelectedRow() {
			// Returns whatever the grid reports for its current row; UIListEditFormView checks the
			// same grid method for null before using it.
			return gridData.getSelectedRow();
		}

		//----------------------
		// Grid Event
		//----------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridData_RowClick(object sender, System.Windows.Forms.MouseEventArgs e) {
			// With no subscriber attached the click is simply dropped.
			if (GridRowClick != null) {
				GridRowClick(this, e);
			}
		}
	}
}
