/*
 * A function form view that lists rows in a non-editable grid, with Search, Add, Delete and Edit
 * task actions. Add and Edit open editView's row dialog, copy the returned row into tableData and
 * raise FormSave. Delete removes the selected rows and raises FormSave. Search only raises
 * FormRefresh, so loading tableData is left to its handlers. Double-clicking a row runs the Edit
 * action through performTask when allowEditWhenDoubleClickRow is set. Add and Edit do nothing
 * until editView is assigned.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.exception;
using lib.ui.form;
using lib.util;

#endregion

namespace lib.ui.appform {
	public class UIListEditFormView : UIFunctionFormView {
		/// <summary>
		/// Starts true, matching its DefaultValue, so double-click editing is on unless turned off.
		/// </summary>
		private bool _allowEditWhenDoubleClickRow = true;

		// FormSave event
		public event EventHandler FormSave;

		// FormRefresh event
		public event EventHandler FormRefresh;

		protected lib.ui.form.UITaskAction tbAdd;
		protected lib.ui.form.UITaskAction tbDelete;
		protected lib.ui.control.UIGrid gridData;
		protected DataSet dataSet;
		protected DataTable tableData;
		protected lib.ui.form.UITaskAction tbSearch;
		protected lib.ui.form.UITaskAction tbEdit;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Left null by InitializeComponent; Add and Edit silently do nothing until it is set.
		/// </summary>
		protected lib.ui.appform.UIDataRowView editView;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIListEditFormView() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if(components != null) {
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
			this.components = new System.ComponentModel.Container();
			this.tbAdd = new lib.ui.form.UITaskAction(this.components);
			this.tbDelete = new lib.ui.form.UITaskAction(this.components);
			this.gridData = new lib.ui.control.UIGrid();
			this.tableData = new System.Data.DataTable();
			this.dataSet = new System.Data.DataSet();
			this.tbSearch = new lib.ui.form.UITaskAction(this.components);
			this.tbEdit = new lib.ui.form.UITaskAction(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// customTaskActions
			// 
			this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
																				   this.tbSearch,
																				   this.tbAdd,
																				   this.tbDelete,
																				   this.tbEdit});
			// 
			// tbAdd
			// 
			this.tbAdd.imageName = "new1.ico";
			this.tbAdd.toolTipText = "=Btn.Add";
			this.tbAdd.ActionPerformed += new System.EventHandler(this.tbAdd_ActionPerformed);
			// 
			// tbDelete
			// 
			this.tbDelete.imageName = "new1.ico+cancel.ico";
			this.tbDelete.toolTipText = "=ToolTip.Delete";
			this.tbDelete.ActionPerformed += new System.EventHandler(this.tbDelete_ActionPerformed);
			// 
			// gridData
			// 
			this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridData.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.gridData.DataSource = this.tableData;
			this.gridData.gridAttribute.allowAddNew = false;
			this.gridData.gridAttribute.allowEdit = false;
			this.gridData.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridData.Location = new System.Drawing.Point(8, 8);
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(376, 280);
			this.gridData.TabIndex = 1;
			this.gridData.DoubleClick += new System.EventHandler(this.gridData_DoubleClick);
			// 
			// tableData
			// 
			this.tableData.TableName = "data";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("en-US");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableData});
			// 
			// tbSearch
			// 
			this.tbSearch.imageName = "search.ico";
			this.tbSearch.toolTipText = "=Btn.Refresh";
			this.tbSearch.ActionPerformed += new System.EventHandler(this.tbSearch_ActionPerformed);
			// 
			// tbEdit
			// 
			this.tbEdit.imageName = "edit1.ico";
			this.tbEdit.toolTipText = "=Btn.Edit";
			this.tbEdit.ActionPerformed += new System.EventHandler(this.tbEdit_ActionPerformed);
			// 
			// UIListEditFormView
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.gridData});
			this.Name = "UIListEditFormView";
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		//----------------------
		// Data Row
		//----------------------
		// onFormSave
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void onFormSave() {
			// Fired after each Add or Edit the dialog returns a row for, and after every Delete,
			// even one with no rows selected; this view writes nothing to storage itself.
			if (FormSave != null) {
				FormSave(this, new EventArgs());
			}
		}

		[
			DefaultValue(true) 
		]
		public bool allowEditWhenDoubleClickRow {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _allowEditWhenDoubleClickRow;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_allowEditWhenDoubleClickRow = value;
			}
		}

		//----------------------
		// Refresh Data
		//----------------------
		// for Search and Clear to call
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void onFormRefresh() {
			// Search is the only caller here, and this view loads no data itself, so handlers must
			// refill tableData.
			if (FormRefresh != null) {
				FormRefresh(this, new EventArgs());
			}
		}

		//----------------------------
		// private method
		//----------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void debugOut(object a_msg,params object[] a_param) {
			lib.util.Library.debugOut(this, a_msg, a_param);
		}

		//-----------------------------
		//Task Common Event
		//-----------------------------
		/**
		 * perform Add operation
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tbAdd_ActionPerformed(object sender, System.EventArgs e) {
			// The row takes tableData's schema but is not attached yet, so a null dialog result
			// leaves the table unchanged.
			DataRow aNewDataRow = tableData.NewRow();
			if (editView != null) {
				DataRow resultDataRow = editView.showDataRowDialog(this, aNewDataRow);
				if (resultDataRow != null) {
					// Values are copied into the row built from tableData before that row is
					// added, so the added row always belongs to this table whatever object the
					// dialog returned.
					Library.copyDataRow(resultDataRow, aNewDataRow);
					tableData.Rows.Add(aNewDataRow);
					onFormSave();
				}
			}
		}

		/**
		 * perform Delete operation
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tbDelete_ActionPerformed(object sender, System.EventArgs e) {
			gridData.deleteSelectedRows();
			onFormSave();
		}


		/**
		 * perform Edit operation
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tbEdit_ActionPerformed(object sender, System.EventArgs e) {
			DataRow aDataRow = gridData.getSelectedRow();
			if (aDataRow != null) {
				if (editView != null) {
					// The selected row itself is passed in, and the copy below writes the returned
					// values back into it, changing the grid's table in place.
					DataRow resultDataRow = editView.showDataRowDialog(this, aDataRow);
					if (resultDataRow != null) {
						Library.copyDataRow(resultDataRow, aDataRow);
						onFormSave();
					}
				}
			} else {
				// On the double-click path this is caught below and handed to ClientLib.errHandle.
				throw new AppException("Error.NoRowToEdit");
			}
		}

		/**
		 * perform Search operation
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tbSearch_ActionPerformed(object sender, System.EventArgs e) {
			onFormRefresh();
		}

		//----------------------
		// EventHandler
		//----------------------
		/**
		 * do Edit when DoubleClick on a row
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridData_DoubleClick(object sender, System.EventArgs e) {
			try {
				DataRow aDataRow = this.gridData.getRowFromHitTest();
				// A double-click where the hit test finds no row is ignored, as is any
				// double-click when the property is false.
				if (aDataRow != null && allowEditWhenDoubleClickRow) {
					Cursor.Current = Cursors.WaitCursor;
					// Triggers the Edit action through the inherited task mechanism instead of
					// calling its handler directly.
					performTask(tbEdit);
				}
			} catch (Exception ex) {
				lib.util.ClientLib.errHandle(this, ex);
			} finally {
				// Restores the cursor on every path, including when the edit dialog or the
				// missing-row check throws.
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
