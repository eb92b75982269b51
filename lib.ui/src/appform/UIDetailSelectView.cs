/*
 * A user control that lists detail rows in a grid, with an Add button that picks rows through a
 * lookup instead of typing them in, and a Delete button. The grid's table is exposed as
 * dataSource. The lookup is described by dataLookupType, the two parameter rows, and the
 * comma-separated key and value field lists. btnAdd_Click hands all of these, with the current
 * table, to UIViewLookup.selectDataRow. BeforeAdd is raised before any of those properties are
 * read, so changes its handlers make are seen by the lookup. ReadOnly disables Add and makes a
 * click on it throw.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.data;
using lib.ui.control;

#endregion

namespace lib.ui.appform {
	public class UIDetailSelectView : UIView {
		/// <summary>
		/// Created with the control and exposed only through a getter, so callers fill this
		/// instance in place rather than replacing it.
		/// </summary>
		private ParameterRow _dataLookupParameterRow = new ParameterRow();
		/// <summary>
		/// Same pattern as the parameter row above: one instance per control, filled in place by
		/// callers.
		/// </summary>
		private SqlParameterRow _dataLookupSqlParameterRow = new SqlParameterRow();
		private bool _readOnly;
		private string _dataLookupType;
		private string _dataLookupKeyFields;
		private string _dataLookupValueFields;

		public event EventHandler BeforeAdd;

		private lib.ui.control.UIButton btnAdd;
		private lib.ui.control.UIButton btnDelete;
		/// <summary>
		/// Bound at design time to tableData inside dataSet; the dataSource setter can rebind it to
		/// another table.
		/// </summary>
		protected lib.ui.control.UIGrid gridData;
		protected DataSet dataSet;
		protected DataTable tableData;
		private System.ComponentModel.Container components = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIDetailSelectView() {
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
			this.btnAdd = new lib.ui.control.UIButton();
			this.btnDelete = new lib.ui.control.UIButton();
			this.gridData = new lib.ui.control.UIGrid();
			this.tableData = new System.Data.DataTable();
			this.dataSet = new System.Data.DataSet();
			((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// btnAdd
			// 
			this.btnAdd.imageSize = new System.Drawing.Size(24, 24);
			this.btnAdd.Location = new System.Drawing.Point(8, 8);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 28);
			this.btnAdd.TabIndex = 0;
			this.btnAdd.Text = "=Btn.Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.imageSize = new System.Drawing.Size(24, 24);
			this.btnDelete.Location = new System.Drawing.Point(88, 8);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(75, 28);
			this.btnDelete.TabIndex = 1;
			this.btnDelete.Text = "=Btn.Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// gridData
			// 
			this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridData.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.gridData.DataSource = this.tableData;
			this.gridData.gridAttribute.allowAddNew = false;
			this.gridData.Location = new System.Drawing.Point(8, 44);
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(492, 272);
			this.gridData.TabIndex = 2;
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
			// UIDetailSelectView
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.gridData,
																		  this.btnDelete,
																		  this.btnAdd});
			this.Name = "UIDetailSelectView";
			this.Size = new System.Drawing.Size(508, 324);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnDelete_Click(object sender, System.EventArgs e) {
			// Delete is not blocked by ReadOnly; only Add is.
			gridData.deleteSelectedRows();
		}

		// ----------------------
		// public properties
		// ----------------------
		/**
		 * define parameters needed to perform dataLookup
		 * @see dataSource
		 */
		public ParameterRow dataLookupParameterRow {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _dataLookupParameterRow;
			}
		}

		/**
		 * define parameters needed to perform dataLookup
		 * @see dataSource
		 */
		public SqlParameterRow dataLookupSqlParameterRow {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _dataLookupSqlParameterRow;
			}
		}

		/**
		 * define type for dataLookup
		 * @see dataSource
		 */
		[
			DefaultValue(null)
		]
		public virtual string dataLookupType {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _dataLookupType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_dataLookupType = value;
			}
		}

		/**
		 * key field names to be identified in dataSource, separated by comma
		 * @see dataSource
		 */
		[
			DefaultValue(null)
		]
		public virtual string dataLookupKeyFields {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _dataLookupKeyFields;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_dataLookupKeyFields = value;
			}
		}

		/**
		 * field names of dataLookup to be matched to dataSource and listed for selection, separated by comma
		 * @see dataSource
		 */
		[
			DefaultValue(null)
		]
		public virtual string dataLookupValueFields {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _dataLookupValueFields;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_dataLookupValueFields = value;
			}
		}

		/// <summary>
		/// Passes straight through to the grid's binding. The getter's cast requires the grid to
		/// hold a DataTable or null. It starts as tableData.
		/// </summary>
		[
			DefaultValue(null)
		]
		public DataTable dataSource {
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnAdd_Click(object sender, System.EventArgs e) {
			// Handlers run even when ReadOnly is set, because the check comes after.
			if (BeforeAdd != null) {
				BeforeAdd(this, e);
			}
			if (ReadOnly) {
				// Raised from the click handler itself, so it leaves the handler as an exception
				// rather than being reported here.
				throw new lib.exception.AppException("Error.DisallowRecAdd");
			}
			// Every lookup setting is read at this moment, and dataSource is passed as the table
			// the selection works against.
			UIViewLookup.selectDataRow(this,
				dataLookupType,
				dataLookupParameterRow, dataLookupSqlParameterRow,
				dataSource, dataLookupKeyFields, dataLookupValueFields);
		}

		/**
		 * disallow adding rows when set
		 */
		[
			DefaultValue(false)
		]
		public bool ReadOnly {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _readOnly;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_readOnly = value;
				// Keeps the Add button in step with the flag; setting it back to false re-enables
				// Add.
				btnAdd.Enabled = !value;
			}
		}
	}
}
