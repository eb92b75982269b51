/*
 * Shows a table of detail rows in a grid and lets the user add, edit and delete them. Add and Edit
 * open a dialog built by createInputView, which subclasses must override, and copy the returned
 * row's values into the table. Deletes go through the grid and can be blocked by the allow flags
 * or ReadOnly. When keyFields is set before initializeUI, a DataView sorted on those columns is
 * built over dataSource so the dialog's OK button can reject empty or duplicate keys.
 * DataRowValuesChanged is raised after each add, edit or grid deletion.
 */
#region Namespace Referencing

using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using lib.ui.control;
using lib.ui.util;
using lib.events;
using lib.exception;
using lib.util;
using lib.client;
using System.Runtime.CompilerServices;

#endregion

namespace lib.ui.appform
{
	public class UIDetailInputView : UIView
	{
		/// <summary>
		/// Only disables the buttons; a grid double click still opens the editor, with its controls
		/// made read-only.
		/// </summary>
		private bool _readOnly;
		private string _keyFields;
		private string _keyFieldsErrorMsg;
		/// <summary>
		/// Built by initializeUI over dataSource and sorted by keyFields; it stays null when
		/// keyFields is empty, which turns the duplicate check off.
		/// </summary>
		private DataView keySearchView;

		private EventHandler dataRowValuesChangedHandler;
		
		public event EventHandler DataRowValuesChanged
		{
		    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		    add { dataRowValuesChangedHandler = (EventHandler)Delegate.Combine(dataRowValuesChangedHandler, value); }
			
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove { dataRowValuesChangedHandler = (EventHandler)Delegate.Remove(dataRowValuesChangedHandler, value); }
		}
		
		private EventHandler selectedRowChangedHandler;
		public event EventHandler SelectedRowChanged
		{
		    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		    add { selectedRowChangedHandler = (EventHandler)Delegate.Combine(selectedRowChangedHandler, value); }
			
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove { selectedRowChangedHandler = (EventHandler)Delegate.Remove(selectedRowChangedHandler, value); }
		}
		
		private StateEventHandler addButtonClickHandler;
		
		public event StateEventHandler AddButtonClick
		{
		    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		    add { addButtonClickHandler = (StateEventHandler)Delegate.Combine(addButtonClickHandler, value); }
			
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove { addButtonClickHandler = (StateEventHandler)Delegate.Remove(addButtonClickHandler, value); }
		}
		
		private MouseEventHandler gridRowClickHandler;
		
		public event MouseEventHandler GridRowClick
		{
		    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		    add { gridRowClickHandler = (MouseEventHandler)Delegate.Combine(gridRowClickHandler, value); }
			
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove { gridRowClickHandler = (MouseEventHandler)Delegate.Remove(gridRowClickHandler, value); }
		}

		private bool _allowInsert;
		private bool _allowEdit = true;
		private bool _allowDelete = true;

        private UIButton btnAdd;
		private UIButton btnDelete;
		protected UIGrid gridData;
		protected DataSet dataSet;
		protected DataTable tableData;

		private UIButton btnEdit;

		private Container components = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIDetailInputView()
		{
            InitializeComponent();

			// The field starts false and becomes true only here, after the designer setup has run.
			_allowInsert = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.btnAdd = new lib.ui.control.UIButton();
			this.btnDelete = new lib.ui.control.UIButton();
			this.gridData = new lib.ui.control.UIGrid();
			this.tableData = new System.Data.DataTable();
			this.dataSet = new System.Data.DataSet();
            this.btnEdit = new lib.ui.control.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// btnAdd
			// 
			this.btnAdd.imageSize = new Size(24, 24);
			this.btnAdd.Location = new Point(8, 8);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new Size(75, 28);
			this.btnAdd.TabIndex = 0;
			this.btnAdd.Text = "=Btn.Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.imageSize = new Size(24, 24);
			this.btnDelete.Location = new Point(88, 8);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new Size(75, 28);
			this.btnDelete.TabIndex = 1;
			this.btnDelete.Text = "=Btn.Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// gridData
			// 
			this.gridData.AlternatingRowFormatStyle.BackColor = Color.Lavender;
			this.gridData.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			this.gridData.DataSource = this.tableData;
			this.gridData.gridAttribute.allowAddNew = false;
			this.gridData.gridAttribute.allowEdit = false;
			this.gridData.gridAttribute.cellSelectionMode = UIGridCellSelectionMode.EntireRow;
			this.gridData.Location = new Point(8, 44);
			this.gridData.Name = "gridData";
			this.gridData.Size = new Size(492, 272);
			this.gridData.TabIndex = 2;
			this.gridData.DeletingRecords += new System.ComponentModel.CancelEventHandler(this.gridData_DeletingRecords);
			this.gridData.RowClick += new System.Windows.Forms.MouseEventHandler(this.gridData_RowClick);
			this.gridData.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridData_MouseClick);
			this.gridData.RecordsDeleted += new System.EventHandler(this.gridData_RecordsDeleted);
			this.gridData.SelectionChanged += new System.EventHandler(this.gridData_SelectionChanged);
			this.gridData.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridData_MouseDown);
			// 
			// tableData
			// 
			this.tableData.TableName = "data";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {this.tableData});
			// 
			// btnEdit
			// 
			this.btnEdit.imageSize = new Size(24, 24);
			this.btnEdit.Location = new Point(168, 8);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new Size(75, 28);
			this.btnEdit.TabIndex = 3;
			this.btnEdit.Text = "=Btn.Edit";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// UIDetailInputView
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.gridData);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnAdd);
			this.Name = "UIDetailInputView";
			this.Size = new Size(508, 324);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void onDataRowValuesChanged()
		{
			// Subscriber exceptions go to ClientLib.errHandle instead of propagating, so a failing
			// handler does not undo the add or edit that came before it.
			if (this.dataRowValuesChangedHandler != null)
			{
				try
				{
					dataRowValuesChangedHandler(this, EventArgs.Empty);
				}
				catch (Exception ex)
				{
					ClientLib.errHandle(this, ex);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IList getSelectedRows()
		{
			return gridData.getSelectedRows();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataRow getSelectedRow()
		{
			return gridData.getSelectedRow();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void selectAllRows()
		{
			gridData.setAllRowsSelected(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnDelete_Click(object sender, EventArgs e)
		{
			gridData.deleteSelectedRows();
		}
	
		[DefaultValue(null)]
		public DataTable dataSource
		{
			// The getter casts the grid's DataSource, so a non-table source assigned straight to
			// the grid throws InvalidCastException; the designer sets it to tableData.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (DataTable)gridData.DataSource; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { gridData.DataSource = value; }
		}
		
		[DefaultValue(null)]
		public string keyFields
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get { return _keyFields; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _keyFields = value; }
		}

		[DefaultValue(null)]
		public string keyFieldsErrorMsg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _keyFieldsErrorMsg; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _keyFieldsErrorMsg = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual UIDetailDataRowInputView createInputView()
		{
			throw new Exception("Please define UIDetailDataRowInputView");
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridData_RowClick(object sender, MouseEventArgs e)
		{
			// A double click opens the editor only when editing is allowed; GridRowClick is raised
			// after the modal editor closes, or right away for a single click.
			if (e.Clicks > 1 && allowEdit)
			{
				editRow();
			}
			if (gridRowClickHandler != null)
			{
				gridRowClickHandler(this, e);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnAdd_Click(object sender, EventArgs e)
		{
			// Checked here as well, since ReadOnly only disables the button and allowInsert is
			// applied to the button's visibility only in initializeUI.
			if (!allowInsert || ReadOnly)
			{
				throw new AppException("Error.DisallowRecAdd");
			}
			UIDetailDataRowInputView form_frmInput = createInputView();
			form_frmInput.detailInputView = this;
			// NewRow returns a detached row with the table's schema and defaults, so
			// AddButtonClick subscribers can prefill it before the dialog sees it.
			DataRow aRow = dataSource.NewRow();
			StateEventHandler handler = this.addButtonClickHandler;
			if (handler != null)
			{
				handler(this, new lib.events.StateEventArgs(aRow));
			}
			DataRow insertedRow = form_frmInput.showDataRowDialog(this, aRow);
			// When the dialog returns null, the detached row is never added and the table is
			// unchanged.
			if (insertedRow != null)
			{
				// Values are copied into this view's own row before it is added, so the table
				// receives aRow, not the dialog's row.
				Library.copyDataRow(insertedRow, aRow);
				dataSource.Rows.Add(aRow);
				this.onDataRowValuesChanged();
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void checkDuplicateKeyFields(DataRow a_row, DataRow a_editing_row)
		{
			// Example: with keyFields "code,branch", a row holding A1 and HK is searched as (A1,
			// HK); an empty part throws Error.NullValue before any search is made.
			if (keySearchView != null && keySearchView.Sort != null)
			{
				string[] sort_field_names = keySearchView.Sort.Split(new char[]{','});
				object[] findValues = new object[sort_field_names.Length];
				for (int i = 0; i < sort_field_names.Length; i++)
				{
					findValues[i] = a_row[sort_field_names[i]];
					if (Library.isEmpty(findValues[i]))
					{
						throw new AppException("Error.NullValue", new string[] { this.keyFieldsErrorMsg });
					}
				}
				// FindRows matches the values against the sort columns in order, over the live
				// table, so the row being edited can be among the matches.
				DataRowView[] foundRows = keySearchView.FindRows(findValues);
				if (foundRows != null)
				{
					int cRows = foundRows.Length;
					// When editing, the edited row is discounted. Two matches with one of them the
					// edited row leaves 1, which throws; a single match that is the edited row
					// leaves 0, which passes.
					if (a_editing_row != null)
					{
						foreach (DataRowView drv in foundRows)
						{
							if (drv.Row == a_editing_row)
							{
								cRows--;
							}
						}
					}
					if (cRows > 0)
					{
						throw new AppException("Error.ValueAlreadyExists", new string[] { this.keyFieldsErrorMsg });
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void initializeUI()
		{
			base.initializeUI();
			
			if (!Library.isEmpty(keyFields))
			{
				// The view is created over whatever table dataSource holds at this moment, so
				// assigning another table later leaves the search on the old one.
				keySearchView = new DataView(dataSource);
				keySearchView.Sort = keyFields;
			}
			if (!allowInsert)
			{
				btnAdd.Visible = false;
				gridData.gridAttribute.allowAddNew = false;
			}
			if (!allowDelete)
			{
				btnDelete.Visible = false;
				gridData.gridAttribute.allowDelete = false;
			}
			if (!allowEdit)
			{
				btnEdit.Visible = false;
			}
			// With both Add and Delete hidden, the grid moves up to the button row and grows by
			// the freed height: with designer values, y goes from 44 to 8 and height from 272 to
			// 272 + 44 - 8 = 308.
			if (!allowInsert && !allowDelete)
			{
				gridData.Size = new Size(gridData.Size.Width, gridData.Size.Height + gridData.Location.Y - btnAdd.Location.Y);
				gridData.Location = btnAdd.Location;
			}
            // The Edit button is shrunk to nothing on every call, so editing is reached by
            // double-clicking a grid row.
            btnEdit.Size = new Size(0, 0);
		}
		
		[DefaultValue(true)]
		public virtual bool allowInsert
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _allowInsert; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _allowInsert = value; }
		}
		
		[DefaultValue(true)]
		public virtual bool allowEdit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _allowEdit; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _allowEdit = value; }
		}

		[DefaultValue(true)]
		public virtual bool allowDelete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _allowDelete; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _allowDelete = value; }
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get { return _readOnly; }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
		        // Only the three buttons change; the allow flags and the grid's own settings are
		        // left as they are.
		        _readOnly = value;
		        btnAdd.Enabled = !value;
		        btnDelete.Enabled = !value;
		        btnEdit.Enabled = !value;
		    }
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridData_DeletingRecords(object sender, CancelEventArgs e)
		{
			try
			{
				// Cancel is set before throwing so the grid keeps the rows, and the error is
				// reported through errHandle inside this handler instead of escaping the grid
				// event.
				if (!allowDelete || ReadOnly)
				{
					e.Cancel = true;
					throw new AppException("Error.DisallowRecDelete");
				}
			}
			catch (Exception ex)
			{
				ClientLib.errHandle(this, ex);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void editRow()
		{
			DataRow aRow = gridData.getSelectedRow();
			debugOut("editing row = " + aRow + "," + gridData.getRowFromHitTest());
			if (aRow != null)
			{
				UIDetailDataRowInputView form_frmInput = createInputView();
				// When editing is not allowed or the view is read-only, the dialog still opens for
				// viewing, with its controls set read-only.
				if (!allowEdit || this.ReadOnly)
				{
					UILib.setControlsReadOnly(form_frmInput, null, true);
				}
				form_frmInput.detailInputView = this;
				// Key protection is requested on every edit so ProtectKeyFields subscribers run
				// when the dialog loads; the add path does not request it.
				form_frmInput.protectKeyFields();
				DataRow editedRow = form_frmInput.showDataRowDialog(this, aRow);
				if (editedRow != null)
				{
					Library.copyDataRow(editedRow, aRow);
				}
				// Raised even when the dialog returns null, unlike the add path, which raises the
				// event only after a row was added.
				this.onDataRowValuesChanged();
			}
			else
			{
				// Reached when the Edit button is used with no row selected.
				throw new AppException("Error.NoRowToEdit");
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnEdit_Click(object sender, EventArgs e)
		{
			editRow();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridData_MouseClick(object sender, MouseEventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridData_MouseDown(object sender, MouseEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridData_SelectionChanged(object sender, EventArgs e)
		{
			if (this.selectedRowChangedHandler != null)
			{
				selectedRowChangedHandler(this, e);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridData_RecordsDeleted(object sender, EventArgs e)
		{
			// Grid deletions raise DataRowValuesChanged, the same as adds and edits.
			onDataRowValuesChanged();
		}
	}
}
