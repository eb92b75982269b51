/*
 * Edits one user group: initializeUI asks the security service for every function in the current
 * language and builds them into the checkable funcTree. The inherited dataset control, keyed by
 * USER_GROUP with txtCode as its search field, works on the usergroup, usergroup_member and
 * usergroup_access tables placed in dataSet. After each open or clear, the tree checks are reset
 * from usergroup_access, and before each save they are written back as added or deleted access
 * rows. Members are added through a USER lookup and removed from the grid selection.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Data;
using System.Security;
using System.Text;
using lib;
using lib.data;
using lib.info;
using lib.service;
using lib.util;
using lib.ui.control;
using lib.ui.util;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIViewUserGroup.
	/// </summary>
	public class UIViewUserGroup : UIControlFormView
	{
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UILabel uiLabel2;
		private lib.ui.control.UITabControl uiTabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private lib.ui.control.UIButton uiButton2;
		private lib.ui.control.UIButton uiButton1;
		private lib.ui.control.UITextBox txtName;
		private lib.ui.control.UITextBox txtCode;
		private System.Data.DataTable tableMember;
		private System.Data.DataTable tableAccess;
		private System.ComponentModel.IContainer components;
		private lib.ui.control.UITreeView funcTree;
		private lib.ui.control.UIGrid uiGrid;
		private System.Data.DataTable tableUserGroup;
		private System.Data.DataColumn dataColumn2;
		private lib.ui.collection.ControlComponent controlComponent1;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle1;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle2;
		private lib.ui.control.UICheckBox cbAllFunc;
		private lib.ui.control.UICheckBox cbWebGroup;
		private lib.ui.control.UICheckBox uiCheckBox1;
		private System.Data.DataColumn dataColumn3;

		public UIViewUserGroup()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			init();
		}

		private void init() {
		}
		
		public override void initializeUI() {
			base.initializeUI();

			// Skipped in the designer, so no server service is requested at design time.
			if(! ClientLib.isDesignMode(this)) {
				ISecurityService service = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
				DataTable funcTable = service.getAllFunction(ClientInfo.CurrentLanguage);

				UITreeNode rootNode = new UITreeNode();

				UILib.constructFunctionHierachy(funcTable,rootNode);

				// The hierarchy is built under a throwaway root, so only the root's children
				// become top-level nodes of funcTree.
				foreach(TreeNode node in rootNode.Nodes) {
					funcTree.Nodes.Add(node);
				}			
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewUserGroup));
			this.uiButton1 = new lib.ui.control.UIButton();
			this.uiButton2 = new lib.ui.control.UIButton();
			this.uiTabControl1 = new lib.ui.control.UITabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.uiGrid = new lib.ui.control.UIGrid();
			this.tableMember = new System.Data.DataTable();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.uiGridColumnStyle1 = new lib.ui.control.UIGridColumnStyle(this.components);
			this.uiGridColumnStyle2 = new lib.ui.control.UIGridColumnStyle(this.components);
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.funcTree = new lib.ui.control.UITreeView();
			this.cbAllFunc = new lib.ui.control.UICheckBox();
			this.tableUserGroup = new System.Data.DataTable();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.tableAccess = new System.Data.DataTable();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.txtCode = new lib.ui.control.UITextBox();
			this.txtName = new lib.ui.control.UITextBox();
			this.controlComponent1 = new lib.ui.collection.ControlComponent(this.components);
			this.cbWebGroup = new lib.ui.control.UICheckBox();
			this.uiCheckBox1 = new lib.ui.control.UICheckBox();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.uiTabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.uiGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableMember)).BeginInit();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tableUserGroup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableAccess)).BeginInit();
			this.SuspendLayout();
			// 
			// dataSet
			// 
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableUserGroup,
																		 this.tableMember,
																		 this.tableAccess});
			// 
			// datasetControl
			// 
			this.datasetControl.controlKey = "USER_GROUP";
			this.datasetControl.keyFieldControls.AddRange(new lib.ui.collection.ControlComponent[] {
																										this.controlComponent1});
			this.datasetControl.DataSetSaveAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetSaveAfter);
			this.datasetControl.DataSetClearAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.uiControl_DataSetClearAfter);
			this.datasetControl.DataSetOpenAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.uiControl_DataSetOpenAfter);
			this.datasetControl.DataSetSaveBefore += new UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.uiControl_DataSetSaveBefore);
			// 
			// uiButton1
			// 
			this.uiButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.uiButton1.imageName = "user.ico";
			this.uiButton1.imageSize = new System.Drawing.Size(24, 24);
			this.uiButton1.Location = new System.Drawing.Point(8, 224);
			this.uiButton1.Name = "uiButton1";
			this.uiButton1.Size = new System.Drawing.Size(96, 32);
			this.uiButton1.TabIndex = 1;
			this.uiButton1.Text = "=Btn.AddUser";
			this.uiButton1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.uiButton1.Click += new System.EventHandler(this.uiButton1_Click);
			// 
			// uiButton2
			// 
			this.uiButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.uiButton2.imageName = "user.ico+cancel.ico";
			this.uiButton2.imageSize = new System.Drawing.Size(24, 24);
			this.uiButton2.Location = new System.Drawing.Point(112, 224);
			this.uiButton2.Name = "uiButton2";
			this.uiButton2.Size = new System.Drawing.Size(104, 32);
			this.uiButton2.TabIndex = 2;
			this.uiButton2.Text = "=Btn.DelUser";
			this.uiButton2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.uiButton2.Click += new System.EventHandler(this.uiButton2_Click);
			// 
			// uiTabControl1
			// 
			this.uiTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiTabControl1.Controls.Add(this.tabPage1);
			this.uiTabControl1.Controls.Add(this.tabPage2);
			this.uiTabControl1.Location = new System.Drawing.Point(8, 87);
			this.uiTabControl1.Name = "uiTabControl1";
			this.uiTabControl1.SelectedIndex = 0;
			this.uiTabControl1.Size = new System.Drawing.Size(559, 287);
			this.uiTabControl1.TabIndex = 2;
			// 
			// tabPage1
			// 
			this.tabPage1.AutoScroll = true;
			this.tabPage1.Controls.Add(this.uiGrid);
			this.tabPage1.Controls.Add(this.uiButton2);
			this.tabPage1.Controls.Add(this.uiButton1);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(551, 262);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "=GrpUsers";
			// 
			// uiGrid
			// 
			this.uiGrid.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.uiGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiGrid.Cursor = System.Windows.Forms.Cursors.Default;
			this.uiGrid.DataSource = this.tableMember;
			gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
			this.uiGrid.DesignTimeLayout = gridEXLayout1;
			this.uiGrid.gridAttribute.allowAddNew = false;
			this.uiGrid.gridAttribute.allowEdit = false;
			this.uiGrid.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.uiGrid.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																									   this.uiGridColumnStyle1,
																									   this.uiGridColumnStyle2});
			this.uiGrid.Location = new System.Drawing.Point(8, 8);
			this.uiGrid.Name = "uiGrid";
			this.uiGrid.Size = new System.Drawing.Size(535, 208);
			this.uiGrid.TabIndex = 3;
			// 
			// tableMember
			// 
			this.tableMember.Columns.AddRange(new System.Data.DataColumn[] {
																			   this.dataColumn2,
																			   this.dataColumn3});
			this.tableMember.TableName = "usergroup_member";
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "user_code";
			// 
			// dataColumn3
			// 
			this.dataColumn3.ColumnName = "name";
			// 
			// uiGridColumnStyle1
			// 
			this.uiGridColumnStyle1.headerText = "=UserCode";
			this.uiGridColumnStyle1.key = "user_code";
			// 
			// uiGridColumnStyle2
			// 
			this.uiGridColumnStyle2.headerText = "=UserName";
			this.uiGridColumnStyle2.key = "name";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.funcTree);
			this.tabPage2.Controls.Add(this.cbAllFunc);
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(528, 295);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "=GrpAccessRight";
			// 
			// funcTree
			// 
			this.funcTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.funcTree.CheckBoxes = true;
			this.funcTree.Location = new System.Drawing.Point(8, 28);
			this.funcTree.Name = "funcTree";
			this.funcTree.Size = new System.Drawing.Size(512, 260);
			this.funcTree.TabIndex = 6;
			// 
			// cbAllFunc
			// 
			this.cbAllFunc.bindingDataMember = "access_all";
			this.cbAllFunc.bindingDataSource = this.tableUserGroup;
			this.cbAllFunc.dataType = lib.info.DataType.STRING;
			this.cbAllFunc.Location = new System.Drawing.Point(12, 4);
			this.cbAllFunc.Name = "cbAllFunc";
			this.cbAllFunc.Size = new System.Drawing.Size(98, 16);
			this.cbAllFunc.TabIndex = 1;
			this.cbAllFunc.Text = "=AccessAllFunc";
			this.cbAllFunc.Value = "N";
			this.cbAllFunc.CheckedChanged += new System.EventHandler(this.cbAllFunc_CheckedChanged);
			// 
			// tableUserGroup
			// 
			this.tableUserGroup.TableName = "usergroup";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(16, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(100, 23);
			this.uiLabel1.TabIndex = 2;
			this.uiLabel1.Text = "=UserGrpCode";
			// 
			// tableAccess
			// 
			this.tableAccess.TableName = "usergroup_access";
			// 
			// uiLabel2
			// 
			this.uiLabel2.Location = new System.Drawing.Point(16, 32);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(100, 23);
			this.uiLabel2.TabIndex = 3;
			this.uiLabel2.Text = "=UserGrpName";
			// 
			// txtCode
			// 
			this.txtCode.bindingDataMember = "usergroup_code";
			this.txtCode.bindingDataSource = this.tableUserGroup;
			this.txtCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtCode.Location = new System.Drawing.Point(120, 8);
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(96, 22);
			this.txtCode.TabIndex = 0;
			this.txtCode.Text = "USERGROUP.USERGROUP_CODE";
			this.txtCode.Value = "USERGROUP.USERGROUP_CODE";
			// 
			// txtName
			// 
			this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtName.bindingDataMember = "name";
			this.txtName.bindingDataSource = this.tableUserGroup;
			this.txtName.Location = new System.Drawing.Point(120, 32);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(435, 22);
			this.txtName.TabIndex = 2;
			this.txtName.Text = "USERGROUP.NAME";
			this.txtName.Value = "USERGROUP.NAME";
			// 
			// controlComponent1
			// 
			this.controlComponent1.control = this.txtCode;
			this.controlComponent1.isSearchControl = true;
			this.controlComponent1.searchColumn = "usergroup_code";
			//
            // cbWebGroup
            // 
            this.cbWebGroup.bindingDataMember = "web_user_group";
            this.cbWebGroup.bindingDataSource = this.tableUserGroup;
            this.cbWebGroup.dataType = lib.info.DataType.STRING;
            this.cbWebGroup.Location = new System.Drawing.Point(120, 60);
            this.cbWebGroup.Name = "cbWebGroup";
            this.cbWebGroup.Size = new System.Drawing.Size(193, 16);
            this.cbWebGroup.TabIndex = 100;
            this.cbWebGroup.Text = "=UIViewUserGroup.WebUserGroup";
            // 
            // uiCheckBox1
            // 
            this.uiCheckBox1.bindingDataMember = "default_web_user_group";
            this.uiCheckBox1.bindingDataSource = this.tableUserGroup;
            this.uiCheckBox1.dataType = lib.info.DataType.STRING;
            this.uiCheckBox1.Location = new System.Drawing.Point(339, 60);
            this.uiCheckBox1.Name = "uiCheckBox1";
            this.uiCheckBox1.Size = new System.Drawing.Size(227, 16);
            this.uiCheckBox1.TabIndex = 101;
            this.uiCheckBox1.Text = "=UIViewUserGroup.DefaultWebUserGroup";
            //
			// UIViewUserGroup
			// 
            this.Controls.Add(this.uiCheckBox1);
            this.Controls.Add(this.cbWebGroup);
			this.Controls.Add(this.uiTabControl1);
			this.Controls.Add(this.uiLabel2);
			this.Controls.Add(this.uiLabel1);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.txtCode);
            this.Name = "UIViewUserGroup";
			this.Size = new System.Drawing.Size(575, 384);
			this.Load += new System.EventHandler(this.UIViewUserGroup_Load);
			this.Controls.SetChildIndex(this.txtCode, 0);
			this.Controls.SetChildIndex(this.txtName, 0);
			this.Controls.SetChildIndex(this.uiLabel1, 0);
			this.Controls.SetChildIndex(this.uiLabel2, 0);
			this.Controls.SetChildIndex(this.uiTabControl1, 0);
            this.Controls.SetChildIndex(this.cbWebGroup, 0);
            this.Controls.SetChildIndex(this.uiCheckBox1, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.uiTabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.uiGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableMember)).EndInit();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.tableUserGroup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableAccess)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion


		private void UIViewUserGroup_Load(object sender, System.EventArgs e)
		{
		}

		private void uiControl_DataSetOpenAfter(object sender, UIDataSetControlDataSetEventArgs e) {
			// The tree is rebuilt from the freshly loaded access rows before focus moves to the
			// name box.
			initFuncAccessTree();

            // initialize focus
            txtName.Focus();
		}

		private void uiControl_DataSetClearAfter(object sender, UIDataSetControlDataSetEventArgs e) {
			initFuncAccessTree();
            // initialize focus
            txtCode.Focus();
        }

		private void uiButton1_Click(object sender, System.EventArgs e) {
			ParameterRow parameter = null;
			// Opens the USER lookup with no parameter row, aimed at tableMember through user_code
			// and the column list user_code,name.
			UIViewLookup.selectDataRow(this,"USER",parameter,tableMember,"user_code","user_code,name");
		}

		private void uiButton2_Click(object sender, System.EventArgs e) {
			uiGrid.deleteSelectedRows();
		}

		private void debugOut(object a_msg,params object[] a_param) {
			Library.debugOut(this,a_msg,a_param);
		}

		/// <summary>
		/// Indexes access rows by func_code, then checks each node whose id has a row and unchecks
		/// the rest. For example, rows for A and C with nodes A, B, C leave A and C checked and B
		/// unchecked. Nodes with no id keep their current check state.
		/// </summary>
		private void initFuncAccessTree() {
			IDictionary accessTable = new Hashtable();
			DataRow[] accessRows = tableAccess.Select();
			foreach(DataRow row in accessRows) {
				accessTable[row["func_code"]] = row;
			}

			{
				IList list = funcTree.getAllChildTreeNodes();
				foreach(UITreeNode node in list) {
					if(node == null || Library.isEmpty(node.id)) {
					}
					else {
						node.Checked = (accessTable.Contains(node.id));						
					}
				}

				funcTree.initTree();
			}
		}

		/// <summary>
		/// Compares the tree with tableAccess. A checked node with no row gets a new row holding
		/// only func_code. An unchecked node with a row has that row marked deleted. If two rows
		/// share a func_code, the hashtable keeps only the later one, so only that one is deleted.
		/// </summary>
		private void updateFuncAccessTable() {
			IDictionary accessTable = new Hashtable();
			DataRow[] accessRows = tableAccess.Select();
			foreach(DataRow row in accessRows) {
				accessTable[row["func_code"]] = row;
			}

			{
				IList list = funcTree.getAllChildTreeNodes();
				foreach(UITreeNode node in list) {
					if(node == null || Library.isEmpty(node.id)) {
						continue;
					}

					if(node.Checked) {
						if(!accessTable.Contains(node.id)) {
							DataRow newRow = tableAccess.NewRow();
							newRow["func_code"] = node.id;
							tableAccess.Rows.Add(newRow);	
						}
					}
					else {
						DataRow foundRow = (DataRow)accessTable[node.id];
						if(foundRow != null) {
							foundRow.Delete();
						}
					}
				}			
			}
		}

		/// <summary>
		/// Copies the tree checks into tableAccess just before the save reads it. The save is never
		/// cancelled here.
		/// </summary>
		private void uiControl_DataSetSaveBefore(object sender, UIDataSetControlDataSetCancelEventArgs e){
			updateFuncAccessTable();
		}

		private void cbAllFunc_CheckedChanged(object sender, System.EventArgs e) {
			// Only disables the tree. Its checks are still written to tableAccess by
			// updateFuncAccessTable on save.
			funcTree.Enabled = ! cbAllFunc.Checked;
		}

		private void datasetControl_DataSetSaveAfter(object sender, UIDataSetControlDataSetEventArgs e){
		}

	}
}
