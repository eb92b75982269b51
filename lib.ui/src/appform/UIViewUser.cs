/*
 * Maintains one user record in a form view: the "users" row is bound to the summary controls,
 * while group memberships, function access rights and remarks live in three further tables of the
 * same dataset, which is handled by a dataset control keyed "USER" with the code box as search
 * key. The two password boxes and the password flag checkboxes are unbound and go through the
 * security service instead. After open, the tree checks, password flags, remark names and login
 * status are loaded. After clear, new-record defaults are set. Before save, tree checks are
 * written into user_access and the password is checked; after save, password and flags are
 * written.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

using lib.data;
using lib.common;
using lib.service;
using lib.info;

using lib.ui.control;
using lib.ui.form;
using lib.ui.util;
using lib.ui.view;
using lib.ui.collection;

using lib.exception;
using lib.util;
using Library = lib.util.Library;
using lib.security;

namespace lib.ui.appform
{
	public class UIViewUser : UIControlFormView
	{

		/// <summary>
		/// The "users" table; row 0 or the current editing row is read as the user being edited, so
		/// a record must be loaded before the event handlers read it.
		/// </summary>
		protected DataTable tableUsers;
		private lib.ui.control.UILabel lblUser;
		private lib.ui.control.UILabel lblUserName;
		private lib.ui.control.UILabel lblPwd;
		private lib.ui.control.UITextBox txtName;
		private lib.ui.control.UILabel lblRetypePwd;
		private lib.ui.control.UIButton btnAddUsrGroup;
		private lib.ui.control.UIButton btnDeleteUsrGroup;
		private lib.ui.control.UITextBox txtCode;
		private System.ComponentModel.IContainer components;
		private System.Data.DataTable tableUserGroupMember;
		/// <summary>
		/// The "user_access" table: one row per func_code the user may reach, kept in step with the
		/// checkboxes of funcTree.
		/// </summary>
		private System.Data.DataTable tableUserAccess;
		private lib.ui.control.UIGrid gridUserGroup;
		private lib.ui.control.UITreeView funcTree;
		private lib.ui.control.UITextBox txtNewPwd;
		private lib.ui.collection.ControlComponent controlComponent1;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle1;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle2;
		private lib.ui.control.UICheckBox cbAllFunc;
		private lib.ui.control.UILabel lblStatus;
		private lib.ui.control.UICombo txtStatus;
		private lib.ui.control.UICheckBox cbChangePwd;
		private lib.ui.control.UICheckBox cbPwdNeverExpire;
		private System.Windows.Forms.TabPage pageAccessRight;
		private System.Windows.Forms.TabPage pageUserGrp;
		protected System.Windows.Forms.TabPage pageRemark;
		private System.Data.DataTable tableRemark;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private lib.ui.control.UIButton btnDeleteRemark;
		private lib.ui.control.UIButton btnAddRemark;
		private lib.ui.control.UIGridColumnStyle gsRemarkName;
		private lib.ui.control.UIGridColumnStyle gsRemarkValue;
		private lib.ui.control.UIGrid gridRemark;
		protected lib.ui.control.UITabControl tabInfo;
		protected lib.ui.control.UIPanel panelUserSummary;
		private System.Windows.Forms.Label lblLoginStatus;
		private lib.ui.control.UILookupTextBox txtDesktop;
		private lib.ui.control.UILabel lblLoadDesktop;
		private UITaskAction uiTaskAction1;
		protected lib.ui.form.UITaskAction taskResetPwd;
		private lib.ui.control.UILabel lblType;
		private lib.ui.control.UITextBox txtRetypePwd;
		private lib.ui.control.UICheckBox cbDisableReportPrint;
		private lib.ui.control.UICheckBox cbDisableReportSave;
		private UIWinComboLicenseType comboLicenseType;

		/// <summary>
		/// When true, initializeUI hides Copy New and Delete, and an opened record becomes
		/// read-only except the two password boxes and Save. It is read in initializeUI, so it has
		/// to be set before that runs.
		/// </summary>
		protected bool resetPwdOnly=false;
		/// <summary>
		/// Constructor
		/// </summary>
		public UIViewUser() : base()
		{

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			init();
		}

		//===================================================================

		private void init()
		{
		}

		public override void initializeUI()
		{
			// The base setup runs before the tree is filled.
			base.initializeUI();
			// init function tree
			if (!ClientLib.isDesignMode(this))
			{
				// The server is only asked for the function list outside design mode.
				ISecurityService service = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);

				// DONLOAD FUNCTION FROM SERVICE
				DataTable functionTblClient = service.getAllFunction(ClientInfo.CurrentLanguage);

				UITreeNode rootNode = new UITreeNode();
				// The hierarchy is built under a temporary root, and its top-level nodes are then
				// moved into funcTree.
				UILib.constructFunctionHierachy(functionTblClient, rootNode);
				foreach (TreeNode node in rootNode.Nodes)
				{
					funcTree.Nodes.Add(node);
				}
			}

			// When reset pwd only, disable some task actions
			if (resetPwdOnly)
			{
				// In password-reset mode no new copies or deletions are offered.
				tbCopyNew.visible = false;
				tbDelete.visible = false;
			}
		}
			
		//====================================
		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridEXLayout10 = new Janus.Windows.GridEX.GridEXLayout();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewUser));
			Janus.Windows.GridEX.GridEXLayout gridEXLayout13 = new Janus.Windows.GridEX.GridEXLayout();
			Janus.Windows.GridEX.GridEXLayout gridEXLayout14 = new Janus.Windows.GridEX.GridEXLayout();
			this.tableUserGroupMember = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.btnAddUsrGroup = new lib.ui.control.UIButton();
			this.btnDeleteUsrGroup = new lib.ui.control.UIButton();
			this.pageAccessRight = new System.Windows.Forms.TabPage();
			this.funcTree = new lib.ui.control.UITreeView();
			this.cbAllFunc = new lib.ui.control.UICheckBox();
			this.tableUsers = new System.Data.DataTable();
			this.pageUserGrp = new System.Windows.Forms.TabPage();
			this.gridUserGroup = new lib.ui.control.UIGrid();
			this.uiGridColumnStyle1 = new lib.ui.control.UIGridColumnStyle(this.components);
			this.uiGridColumnStyle2 = new lib.ui.control.UIGridColumnStyle(this.components);
			this.tabInfo = new lib.ui.control.UITabControl();
			this.pageRemark = new System.Windows.Forms.TabPage();
			this.btnDeleteRemark = new lib.ui.control.UIButton();
			this.btnAddRemark = new lib.ui.control.UIButton();
			this.gridRemark = new lib.ui.control.UIGrid();
			this.tableRemark = new System.Data.DataTable();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn4 = new System.Data.DataColumn();
			this.gsRemarkName = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsRemarkValue = new lib.ui.control.UIGridColumnStyle(this.components);
			this.tableUserAccess = new System.Data.DataTable();
			this.lblUser = new lib.ui.control.UILabel();
			this.lblUserName = new lib.ui.control.UILabel();
			this.lblPwd = new lib.ui.control.UILabel();
			this.lblRetypePwd = new lib.ui.control.UILabel();
			this.txtName = new lib.ui.control.UITextBox();
			this.txtNewPwd = new lib.ui.control.UITextBox();
			this.txtRetypePwd = new lib.ui.control.UITextBox();
			this.txtCode = new lib.ui.control.UITextBox();
			this.controlComponent1 = new lib.ui.collection.ControlComponent(this.components);
			this.lblStatus = new lib.ui.control.UILabel();
			this.txtStatus = new lib.ui.control.UICombo();
			this.cbChangePwd = new lib.ui.control.UICheckBox();
			this.cbPwdNeverExpire = new lib.ui.control.UICheckBox();
			this.panelUserSummary = new lib.ui.control.UIPanel();
			this.cbDisableReportPrint = new lib.ui.control.UICheckBox();
			this.cbDisableReportSave = new lib.ui.control.UICheckBox();
			this.comboLicenseType = new UIWinComboLicenseType();
			this.lblLoadDesktop = new lib.ui.control.UILabel();
			this.txtDesktop = new lib.ui.control.UILookupTextBox();
			this.lblType = new lib.ui.control.UILabel();
			this.lblLoginStatus = new System.Windows.Forms.Label();
			this.uiTaskAction1 = new lib.ui.form.UITaskAction(this.components);
			this.taskResetPwd = new lib.ui.form.UITaskAction(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableUserGroupMember)).BeginInit();
			this.pageAccessRight.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tableUsers)).BeginInit();
			this.pageUserGrp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridUserGroup)).BeginInit();
			this.tabInfo.SuspendLayout();
			this.pageRemark.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridRemark)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableRemark)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableUserAccess)).BeginInit();
			this.panelUserSummary.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataSet
			// 
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableUsers,
																		 this.tableUserGroupMember,
																		 this.tableUserAccess,
																		 this.tableRemark});
			// 
			// datasetControl
			// 
			this.datasetControl.controlKey = "USER";
			this.datasetControl.keyFieldControls.AddRange(new lib.ui.collection.ControlComponent[] {
																													   this.controlComponent1});
			this.datasetControl.DataSetSaveAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetSaveAfter);
			this.datasetControl.DataSetClearAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetClearAfter);
			this.datasetControl.DataSetOpenAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetOpenAfter);
			this.datasetControl.DataSetSaveBefore += new UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.datasetControl_DataSetSaveBefore);
			// 
			// customTaskActions
			// 
			this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
																					   this.uiTaskAction1,
																					   this.taskResetPwd});
			// 
			// tableUserGroupMember
			// 
			this.tableUserGroupMember.Columns.AddRange(new System.Data.DataColumn[] {
																						this.dataColumn1,
																						this.dataColumn2});
			this.tableUserGroupMember.TableName = "usergroup_member";
			// 
			// dataColumn1
			// 
			this.dataColumn1.ColumnName = "usergroup_code";
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "name";
			// 
			// btnAddUsrGroup
			// 
			this.btnAddUsrGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAddUsrGroup.imageName = "usergroup.ico";
			this.btnAddUsrGroup.imageSize = new System.Drawing.Size(24, 24);
			this.btnAddUsrGroup.Location = new System.Drawing.Point(8, 8);
			this.btnAddUsrGroup.Name = "btnAddUsrGroup";
			this.btnAddUsrGroup.Size = new System.Drawing.Size(128, 32);
			this.btnAddUsrGroup.TabIndex = 1;
			this.btnAddUsrGroup.Text = "=Btn.AddUserGrp";
			this.btnAddUsrGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnAddUsrGroup.Click += new System.EventHandler(this.uiButton1_Click);
			// 
			// btnDeleteUsrGroup
			// 
			this.btnDeleteUsrGroup.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDeleteUsrGroup.imageName = "usergroup.ico+cancel.ico";
			this.btnDeleteUsrGroup.imageSize = new System.Drawing.Size(24, 24);
			this.btnDeleteUsrGroup.Location = new System.Drawing.Point(144, 8);
			this.btnDeleteUsrGroup.Name = "btnDeleteUsrGroup";
			this.btnDeleteUsrGroup.Size = new System.Drawing.Size(136, 32);
			this.btnDeleteUsrGroup.TabIndex = 2;
			this.btnDeleteUsrGroup.Text = "=Btn.DelUserGrp";
			this.btnDeleteUsrGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDeleteUsrGroup.Click += new System.EventHandler(this.uiButton2_Click);
			// 
			// pageAccessRight
			// 
			this.pageAccessRight.Controls.Add(this.funcTree);
			this.pageAccessRight.Controls.Add(this.cbAllFunc);
			this.pageAccessRight.Location = new System.Drawing.Point(4, 22);
			this.pageAccessRight.Name = "pageAccessRight";
			this.pageAccessRight.Size = new System.Drawing.Size(504, 355);
			this.pageAccessRight.TabIndex = 1;
			this.pageAccessRight.Text = "=UserAccessRight";
			// 
			// funcTree
			// 
			this.funcTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.funcTree.CheckBoxes = true;
			this.funcTree.Location = new System.Drawing.Point(8, 28);
			this.funcTree.Name = "funcTree";
			this.funcTree.Size = new System.Drawing.Size(488, 199);
			this.funcTree.TabIndex = 0;
			// 
			// cbAllFunc
			// 
			this.cbAllFunc.bindingDataMember = "access_all";
			this.cbAllFunc.bindingDataSource = this.tableUsers;
			this.cbAllFunc.dataType = lib.info.DataType.STRING;
			this.cbAllFunc.Location = new System.Drawing.Point(8, 4);
			this.cbAllFunc.Name = "cbAllFunc";
			this.cbAllFunc.Size = new System.Drawing.Size(102, 17);
			this.cbAllFunc.TabIndex = 1;
			this.cbAllFunc.Text = "=AccessAllFunc";
			this.cbAllFunc.CheckedChanged += new System.EventHandler(this.cbAllFunc_CheckedChanged);
			// 
			// tableUsers
			// 
			this.tableUsers.TableName = "users";
			// 
			// pageUserGrp
			// 
			this.pageUserGrp.Controls.Add(this.gridUserGroup);
			this.pageUserGrp.Controls.Add(this.btnDeleteUsrGroup);
			this.pageUserGrp.Controls.Add(this.btnAddUsrGroup);
			this.pageUserGrp.Location = new System.Drawing.Point(4, 22);
			this.pageUserGrp.Name = "pageUserGrp";
			this.pageUserGrp.Size = new System.Drawing.Size(504, 355);
			this.pageUserGrp.TabIndex = 0;
			this.pageUserGrp.Text = "=BelongToUserGroup";
			// 
			// gridUserGroup
			// 
			this.gridUserGroup.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridUserGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridUserGroup.DataSource = this.tableUserGroupMember;
			gridEXLayout10.LayoutString = resources.GetString("gridEXLayout10.LayoutString");
			this.gridUserGroup.DesignTimeLayout = gridEXLayout10;
			this.gridUserGroup.gridAttribute.allowAddNew = false;
			this.gridUserGroup.gridAttribute.allowEdit = false;
			this.gridUserGroup.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridUserGroup.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																											  this.uiGridColumnStyle1,
																											  this.uiGridColumnStyle2});
			this.gridUserGroup.Location = new System.Drawing.Point(8, 46);
			this.gridUserGroup.Name = "gridUserGroup";
			this.gridUserGroup.Size = new System.Drawing.Size(488, 306);
			this.gridUserGroup.TabIndex = 3;
			// 
			// uiGridColumnStyle1
			// 
			this.uiGridColumnStyle1.headerText = "=UserGrpCode";
			this.uiGridColumnStyle1.key = "usergroup_code";
			// 
			// uiGridColumnStyle2
			// 
			this.uiGridColumnStyle2.headerText = "=UserGrpName";
			this.uiGridColumnStyle2.key = "name";
			// 
			// tabInfo
			// 
			this.tabInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabInfo.Controls.Add(this.pageUserGrp);
			this.tabInfo.Controls.Add(this.pageAccessRight);
			this.tabInfo.Controls.Add(this.pageRemark);
			this.tabInfo.Location = new System.Drawing.Point(8, 182);
			this.tabInfo.Name = "tabInfo";
			this.tabInfo.SelectedIndex = 0;
			this.tabInfo.Size = new System.Drawing.Size(512, 381);
			this.tabInfo.TabIndex = 4;
			// 
			// pageRemark
			// 
			this.pageRemark.Controls.Add(this.btnDeleteRemark);
			this.pageRemark.Controls.Add(this.btnAddRemark);
			this.pageRemark.Controls.Add(this.gridRemark);
			this.pageRemark.Location = new System.Drawing.Point(4, 22);
			this.pageRemark.Name = "pageRemark";
			this.pageRemark.Size = new System.Drawing.Size(504, 355);
			this.pageRemark.TabIndex = 2;
			this.pageRemark.Text = "=Remark";
			// 
			// btnDeleteRemark
			// 
			this.btnDeleteRemark.imageSize = new System.Drawing.Size(24, 24);
			this.btnDeleteRemark.Location = new System.Drawing.Point(84, 4);
			this.btnDeleteRemark.Name = "btnDeleteRemark";
			this.btnDeleteRemark.Size = new System.Drawing.Size(75, 32);
			this.btnDeleteRemark.TabIndex = 21;
			this.btnDeleteRemark.Text = "=Btn.Delete";
			this.btnDeleteRemark.Click += new System.EventHandler(this.btnDeleteRemark_Click);
			// 
			// btnAddRemark
			// 
			this.btnAddRemark.imageSize = new System.Drawing.Size(24, 24);
			this.btnAddRemark.Location = new System.Drawing.Point(4, 4);
			this.btnAddRemark.Name = "btnAddRemark";
			this.btnAddRemark.Size = new System.Drawing.Size(75, 34);
			this.btnAddRemark.TabIndex = 20;
			this.btnAddRemark.Text = "=Btn.Add";
			this.btnAddRemark.Click += new System.EventHandler(this.btnAddRemark_Click);
			// 
			// gridRemark
			// 
			this.gridRemark.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridRemark.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridRemark.DataSource = this.tableRemark;
			gridEXLayout13.LayoutString = resources.GetString("gridEXLayout13.LayoutString");
			this.gridRemark.DesignTimeLayout = gridEXLayout13;
			this.gridRemark.gridAttribute.allowAddNew = false;
			this.gridRemark.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																										   this.gsRemarkName,
																										   this.gsRemarkValue});
			this.gridRemark.Location = new System.Drawing.Point(4, 42);
			this.gridRemark.Name = "gridRemark";
			this.gridRemark.Size = new System.Drawing.Size(496, 180);
			this.gridRemark.TabIndex = 0;
			// 
			// tableRemark
			// 
			this.tableRemark.Columns.AddRange(new System.Data.DataColumn[] {
																			   this.dataColumn3,
																			   this.dataColumn4});
			this.tableRemark.TableName = "user_remark";
			// 
			// dataColumn3
			// 
			this.dataColumn3.ColumnName = "name";
			// 
			// dataColumn4
			// 
			this.dataColumn4.ColumnName = "remark";
			// 
			// gsRemarkName
			// 
			this.gsRemarkName.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
			this.gsRemarkName.headerText = "=Name";
			this.gsRemarkName.key = "name";
			// 
			// gsRemarkValue
			// 
			this.gsRemarkValue.headerText = "=Remark";
			this.gsRemarkValue.key = "remark";
			// 
			// tableUserAccess
			// 
			this.tableUserAccess.TableName = "user_access";
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(8, 8);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(84, 23);
			this.lblUser.TabIndex = 0;
			this.lblUser.Text = "=UserCode";
			// 
			// lblUserName
			// 
			this.lblUserName.Location = new System.Drawing.Point(4, 4);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(84, 23);
			this.lblUserName.TabIndex = 1;
			this.lblUserName.Text = "=UserName";
			// 
			// lblPwd
			// 
			this.lblPwd.Location = new System.Drawing.Point(4, 28);
			this.lblPwd.Name = "lblPwd";
			this.lblPwd.Size = new System.Drawing.Size(84, 23);
			this.lblPwd.TabIndex = 2;
			this.lblPwd.Text = "=UserPwd";
			// 
			// lblRetypePwd
			// 
			this.lblRetypePwd.Location = new System.Drawing.Point(204, 28);
			this.lblRetypePwd.Name = "lblRetypePwd";
			this.lblRetypePwd.Size = new System.Drawing.Size(100, 23);
			this.lblRetypePwd.TabIndex = 4;
			this.lblRetypePwd.Text = "=RetypePwd";
			// 
			// txtName
			// 
			this.txtName.bindingDataMember = "name";
			this.txtName.bindingDataSource = this.tableUsers;
			this.txtName.Location = new System.Drawing.Point(92, 4);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(416, 20);
			this.txtName.TabIndex = 2;
			// 
			// txtNewPwd
			// 
			this.txtNewPwd.bindingDataMember = "";
			this.txtNewPwd.Location = new System.Drawing.Point(92, 28);
			this.txtNewPwd.Name = "txtNewPwd";
			this.txtNewPwd.PasswordChar = '*';
			this.txtNewPwd.Size = new System.Drawing.Size(96, 20);
			this.txtNewPwd.TabIndex = 30;
			// 
			// txtRetypePwd
			// 
			this.txtRetypePwd.bindingDataMember = "";
			this.txtRetypePwd.Location = new System.Drawing.Point(308, 28);
			this.txtRetypePwd.Name = "txtRetypePwd";
			this.txtRetypePwd.PasswordChar = '*';
			this.txtRetypePwd.Size = new System.Drawing.Size(96, 20);
			this.txtRetypePwd.TabIndex = 40;
			// 
			// txtCode
			// 
			this.txtCode.bindingDataMember = "user_code";
			this.txtCode.bindingDataSource = this.tableUsers;
			this.txtCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtCode.Location = new System.Drawing.Point(96, 8);
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(96, 20);
			this.txtCode.TabIndex = 0;
			// 
			// controlComponent1
			// 
			this.controlComponent1.control = this.txtCode;
			this.controlComponent1.isSearchControl = true;
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(2, 52);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(84, 23);
			this.lblStatus.TabIndex = 6;
			this.lblStatus.Text = "=UserStatus";
			// 
			// txtStatus
			// 
			this.txtStatus.BackColor = System.Drawing.SystemColors.Window;
			this.txtStatus.bindingDataMember = "user_status";
			this.txtStatus.bindingDataSource = this.tableUsers;
			this.txtStatus.ControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			gridEXLayout14.LayoutString = resources.GetString("gridEXLayout14.LayoutString");
			this.txtStatus.DesignTimeLayout = gridEXLayout14;
			this.txtStatus.DisplayMember = "";
			this.txtStatus.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtStatus.ImageVerticalAlignment = Janus.Windows.GridEX.ImageVerticalAlignment.Center;
			this.txtStatus.Location = new System.Drawing.Point(92, 53);
			this.txtStatus.lookupCondition = "USER_STATUS";
			this.txtStatus.lookupKey = "SYS_LOOKUP";
			this.txtStatus.Name = "txtStatus";
			this.txtStatus.Size = new System.Drawing.Size(176, 20);
			this.txtStatus.TabIndex = 50;
			this.txtStatus.ValueMember = "";
			// 
			// cbChangePwd
			// 
			this.cbChangePwd.bindingDataMember = "";
			this.cbChangePwd.dataType = lib.info.DataType.BOOLEAN;
			this.cbChangePwd.Location = new System.Drawing.Point(92, 78);
			this.cbChangePwd.Name = "cbChangePwd";
			this.cbChangePwd.Size = new System.Drawing.Size(149, 17);
			this.cbChangePwd.TabIndex = 70;
			this.cbChangePwd.Text = "=UIViewUser.ChangePwd";
			// 
			// cbPwdNeverExpire
			// 
			this.cbPwdNeverExpire.bindingDataMember = "";
			this.cbPwdNeverExpire.dataType = lib.info.DataType.BOOLEAN;
			this.cbPwdNeverExpire.Location = new System.Drawing.Point(308, 56);
			this.cbPwdNeverExpire.Name = "cbPwdNeverExpire";
			this.cbPwdNeverExpire.Size = new System.Drawing.Size(169, 17);
			this.cbPwdNeverExpire.TabIndex = 60;
			this.cbPwdNeverExpire.Text = "=UIViewUser.PwdNeverExpiry";
			// 
			// panelUserSummary
			// 
			this.panelUserSummary.Controls.Add(this.cbDisableReportPrint);
			this.panelUserSummary.Controls.Add(this.cbDisableReportSave);
			this.panelUserSummary.Controls.Add(this.comboLicenseType);
			this.panelUserSummary.Controls.Add(this.lblLoadDesktop);
			this.panelUserSummary.Controls.Add(this.txtDesktop);
			this.panelUserSummary.Controls.Add(this.txtRetypePwd);
			this.panelUserSummary.Controls.Add(this.lblUserName);
			this.panelUserSummary.Controls.Add(this.txtNewPwd);
			this.panelUserSummary.Controls.Add(this.lblStatus);
			this.panelUserSummary.Controls.Add(this.txtName);
			this.panelUserSummary.Controls.Add(this.cbPwdNeverExpire);
			this.panelUserSummary.Controls.Add(this.txtStatus);
			this.panelUserSummary.Controls.Add(this.lblRetypePwd);
			this.panelUserSummary.Controls.Add(this.lblPwd);
			this.panelUserSummary.Controls.Add(this.cbChangePwd);
			this.panelUserSummary.Controls.Add(this.lblType);
			this.panelUserSummary.Location = new System.Drawing.Point(4, 28);
			this.panelUserSummary.Name = "panelUserSummary";
			this.panelUserSummary.Size = new System.Drawing.Size(516, 148);
			this.panelUserSummary.TabIndex = 14;
			// 
			// cbDisableReportPrint
			// 
			this.cbDisableReportPrint.bindingDataMember = "disable_report_print";
			this.cbDisableReportPrint.bindingDataSource = this.tableUsers;
			this.cbDisableReportPrint.dataType = lib.info.DataType.STRING;
			this.cbDisableReportPrint.Location = new System.Drawing.Point(308, 121);
			this.cbDisableReportPrint.Name = "cbDisableReportPrint";
			this.cbDisableReportPrint.Size = new System.Drawing.Size(179, 17);
			this.cbDisableReportPrint.TabIndex = 92;
			this.cbDisableReportPrint.Text = "=UIViewUser.DisableReportPrint";
			// 
			// cbDisableReportSave
			// 
			this.cbDisableReportSave.bindingDataMember = "disable_report_save";
			this.cbDisableReportSave.bindingDataSource = this.tableUsers;
			this.cbDisableReportSave.dataType = lib.info.DataType.STRING;
			this.cbDisableReportSave.Location = new System.Drawing.Point(92, 121);
			this.cbDisableReportSave.Name = "cbDisableReportSave";
			this.cbDisableReportSave.Size = new System.Drawing.Size(183, 17);
			this.cbDisableReportSave.TabIndex = 91;
			this.cbDisableReportSave.Text = "=UIViewUser.DisableReportSave";
			// 
			// comboLicenseType
			// 
			this.comboLicenseType.bindingDataMember = "license_type";
			this.comboLicenseType.bindingDataSource = this.tableUsers;
			this.comboLicenseType.Location = new System.Drawing.Point(436, 76);
			this.comboLicenseType.Name = "comboLicenseType";
			this.comboLicenseType.Size = new System.Drawing.Size(72, 21);
			this.comboLicenseType.TabIndex = 80;
			// 
			// lblLoadDesktop
			// 
			this.lblLoadDesktop.Location = new System.Drawing.Point(8, 97);
			this.lblLoadDesktop.Name = "lblLoadDesktop";
			this.lblLoadDesktop.Size = new System.Drawing.Size(296, 23);
			this.lblLoadDesktop.TabIndex = 15;
			this.lblLoadDesktop.Text = "=UIViewUser.LoadDesktopFromUser";
			// 
			// txtDesktop
			// 
			this.txtDesktop.bindingDataMember = "load_desktop_from_user";
			this.txtDesktop.bindingDataSource = this.tableUsers;
			this.txtDesktop.Location = new System.Drawing.Point(308, 97);
			this.txtDesktop.lookupKey = "USER";
			this.txtDesktop.Name = "txtDesktop";
			this.txtDesktop.Size = new System.Drawing.Size(96, 20);
			this.txtDesktop.TabIndex = 90;
			// 
			// lblType
			// 
			this.lblType.Location = new System.Drawing.Point(396, 72);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(36, 23);
			this.lblType.TabIndex = 16;
			this.lblType.Text = "=Type";
			// 
			// lblLoginStatus
			// 
			this.lblLoginStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLoginStatus.ForeColor = System.Drawing.Color.Red;
			this.lblLoginStatus.Location = new System.Drawing.Point(200, 8);
			this.lblLoginStatus.Name = "lblLoginStatus";
			this.lblLoginStatus.Size = new System.Drawing.Size(320, 23);
			this.lblLoginStatus.TabIndex = 15;
			this.lblLoginStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// uiTaskAction1
			// 
			this.uiTaskAction1.enabled = false;
			// 
			// taskResetPwd
			// 
			this.taskResetPwd.imageName = "ok.ico";
			this.taskResetPwd.toolTipText = "=ViewUser.ResetPwd";
			this.taskResetPwd.ActionPerformed += new System.EventHandler(this.taskResetPwd_ActionPerformed);
			// 
			// UIViewUser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.panelUserSummary);
			this.Controls.Add(this.tabInfo);
			this.Controls.Add(this.txtCode);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.lblLoginStatus);
			this.Name = "UIViewUser";
			this.Size = new System.Drawing.Size(528, 563);
			this.Controls.SetChildIndex(this.lblLoginStatus, 0);
			this.Controls.SetChildIndex(this.lblUser, 0);
			this.Controls.SetChildIndex(this.txtCode, 0);
			this.Controls.SetChildIndex(this.tabInfo, 0);
			this.Controls.SetChildIndex(this.panelUserSummary, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableUserGroupMember)).EndInit();
			this.pageAccessRight.ResumeLayout(false);
			this.pageAccessRight.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.tableUsers)).EndInit();
			this.pageUserGrp.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridUserGroup)).EndInit();
			this.tabInfo.ResumeLayout(false);
			this.pageRemark.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridRemark)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableRemark)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableUserAccess)).EndInit();
			this.panelUserSummary.ResumeLayout(false);
			this.panelUserSummary.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		//=======================================

		//===============================================
		// handling function tree
		///
		private void displayTreeNode(TreeNode a_tree)
		{
			foreach (TreeNode node in a_tree.Nodes)
			{
				displayTreeNode(node);
			}
		}

		/// <summary>
		/// init funcation access tree view
		/// </summary>
		private void initFuncAccessTree()
		{
			// Checks each tree node whose id has a row in user_access and unchecks the rest; nodes
			// with an empty id are left alone. For example, with rows "A01" and "B02", node "A01"
			// is checked and node "C03" is unchecked.
			IDictionary accessFuncTbl = new Hashtable();

			// use data table to update tree view, this also mean that if the
			// access is all function (access_all==Y), all node will be uncheck.
			foreach (DataRow row in tableUserAccess.Select())
			{
				accessFuncTbl[row["func_code"]] = row;
			}
			IList treeNodeLst = funcTree.getAllChildTreeNodes();
			foreach (UITreeNode node in treeNodeLst)
			{
				if (node != null)
				{
					debugOut("init node id = " + node.id);
				}
				if ((node != null) && (!Library.isEmpty(node.id)))
				{
					node.Checked = accessFuncTbl.Contains(node.id);
				}
			}
			funcTree.initTree();
		}

		/// <summary>
		/// update service tables
		/// </summary>
		private void updateFuncAccessTable()
		{
			// Works the reverse way from initFuncAccessTree. A checked node with no row gets a new
			// row, and an unchecked node that has a row gets that row deleted. A checked node that
			// already has a row is left unchanged.
			IDictionary accessFuncTbl = new Hashtable();

			// use data table to update tree view, this also mean that if the
			// access is all function (access_all==Y), all node will be uncheck.
			foreach (DataRow row in tableUserAccess.Select())
			{
				// Select() with no filter returns current rows only, so rows deleted by an earlier
				// pass are not indexed again.
				accessFuncTbl[row["func_code"]] = row;
			}

			IList treeNodeLst = funcTree.getAllChildTreeNodes();
			foreach (UITreeNode node in treeNodeLst)
			{
				if ((node != null) && (!Library.isEmpty(node.id)))
				{
					if (node.Checked)
					{
						// table have no this access, add a record
						if (!accessFuncTbl.Contains(node.id))
						{
							DataRow row = tableUserAccess.NewRow();
							row["func_code"] = node.id;
							tableUserAccess.Rows.Add(row);
						}
					}
					else
					{
						// uncheck access
						DataRow row = (DataRow)accessFuncTbl[node.id];
						if (row != null)
						{
							// Delete marks a loaded row for removal on save; a row added since the
							// last AcceptChanges is dropped at once.
							row.Delete();
						}
					}
				}
			}
		}

		/// <summary>
		/// password policy of the current user
		/// </summary>
		protected string getUserPasswordPolicy()
		{
			// The policy is "DEFAULT" unless the client feature is on and the user's license_type
			// counts as a web license, in which case it is "INTERNET".
			string policy = "DEFAULT";
			if (ClientInfo.CurrentFeature.UseInternetPwdPolicyForWebUser)
			{
				DataRow userRow = currentEditingRow(tableUsers);
				if (AppInfo.isWebLicenseType(userRow["license_type"].ToString()))
				{
					policy = "INTERNET";
				}
			}
			return policy;
		}

		private void datasetControl_DataSetOpenAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
			// update function access
			initFuncAccessTree();

			// user password
			txtNewPwd.Text = null;
			txtRetypePwd.Text = null;

			// user login information
			ISecurityService securityService = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			// Assumes the opened record has at least one users row.
			string a_user = tableUsers.Rows[0]["user_code"].ToString();

			// user password flags
			string policy = getUserPasswordPolicy();
			// The password flags come from the server under the policy that fits this user's
			// license type.
			PasswordInfo pwdInfo = securityService.getPasswordInfo(policy, a_user);
			cbChangePwd.Checked = pwdInfo.forceChangePassword;
			cbPwdNeverExpire.Checked = pwdInfo.passwordNeverExpired;
			
			// user remark
			cbDisableReportSave.Checked = ("Y".Equals(tableUsers.Rows[0]["disable_report_save"].ToString()));
			cbDisableReportPrint.Checked = ( "Y".Equals(tableUsers.Rows[0]["disable_report_print"].ToString()));

			// task actions
			taskResetPwd.enabled = true;
			foreach (DataRow row in tableRemark.Rows)
			{
				// Remark display names are looked up by message key; remark_code "X" gives the key
				// "Lookup.USER_REMARK.X".
				row["name"] = ClientInfo.msg("Lookup.USER_REMARK." + row["remark_code"]);
			}
			// Accepting changes keeps the filled-in names from leaving the remark rows marked as
			// modified.
			tableRemark.AcceptChanges();

			// user account status
			showUserLoginStatus(a_user);

			if (resetPwdOnly)
			{
				// ui
				UILib.setControlsReadOnly(this, null, true);
				// After everything is locked, only the password boxes and Save are opened again.
				this.txtNewPwd.ReadOnly = false;
				this.txtRetypePwd.ReadOnly = false;
				tbSave.enabled = true;
			}
		}

		/// <summary>
		/// show user login staus
		/// </summary>
		/// <param name="a_user"></param>
		private void showUserLoginStatus(string a_user)
		{
			ISecurityService securityService = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			string status = securityService.getLoginStatus(
			     ClientInfo.CurrentLanguage, getUserPasswordPolicy(), a_user);
			// An empty status clears the label; otherwise it shows the localized "Status" followed
			// by " : " and the server text.
			if(!Library.isEmpty(status))
			{
				lblLoginStatus.Text = ClientInfo.msg("Status") + " : " + status;
			}
			else
			{
				lblLoginStatus.Text = null;
            }
        }

		/// <summary>
		/// User group select button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void uiButton1_Click(object sender, System.EventArgs e)
		{
			// Lets the user pick user groups and adds them to the membership table, keyed on
			// usergroup_code and copying usergroup_code and name.
			UIViewLookup.selectDataRow(this, "USER_GROUP", null, tableUserGroupMember, "usergroup_code", "usergroup_code,name");
		}

		//================================================
		private void uiButton2_Click(object sender, System.EventArgs e)
		{
			this.gridUserGroup.deleteSelectedRows();
		}

		//===================================================
		private void datasetControl_DataSetSaveBefore(object sender, UIDataSetControlDataSetCancelEventArgs e)
		{
			// The tree checks are copied into user_access first, so that the save picks them up.
			updateFuncAccessTable();
			DataRow userRow = tableUsers.Rows[0];
			userRow["user_code"] = userRow["user_code"];

			// The check runs if either box has text. For example, "abc" with an empty retype box
			// fails with the message key "Error.DifferentPwd".
			if (!Library.isEmpty(this.txtNewPwd.Text) || !Library.isEmpty(this.txtRetypePwd.Text))
			{
				if (this.txtNewPwd.Text != this.txtRetypePwd.Text)
				{
					throw new AppException("Error.DifferentPwd");
				}
				else
				{
					ISecurityService securityService = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
					// The user code is trimmed of trailing spaces, the same form that is used
					// after the save.
					securityService.validatePassword(getUserPasswordPolicy(), userRow["user_code"].ToString().TrimEnd(),this.txtNewPwd.Text);
				}
			}
		}

		/// <summary>
		/// Empty body, so every debugOut call has no effect.
		/// </summary>
		private void debugOut(object a_msg, params object[] a_param)
		{
		}

		private void datasetControl_DataSetClearAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
			// function tree
			initFuncAccessTree();

			// user password
			this.txtNewPwd.Text = null;
			this.txtRetypePwd.Text = null;

			// user login status
			this.lblLoginStatus.Text = null;

			// user password flags
			ISecurityService securityService = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			// A new user's change-on-next-login flag comes from row 0 of the DEFAULT policy,
			// whatever license type is later chosen.
			DataTable tbl = securityService.getPasswordPolicy("DEFAULT");

			DataRow userRow = currentEditingRow(tableUsers);
			userRow["user_status"] = "A";
			// The default status "A" is committed into the row before the checkboxes are set.
			endCurrentEdit(tableUsers);
			this.cbChangePwd.Checked = (tbl.Rows[0]["change_pwd_on_next_login"].ToString() == "Y");
			this.cbPwdNeverExpire.Checked = false;

			// user remark
			cbDisableReportSave.Checked = ("Y".Equals(userRow["disable_report_save"].ToString()));
			cbDisableReportPrint.Checked = ("Y".Equals(userRow["disable_report_print"].ToString()));

			// task action
			taskResetPwd.enabled = false;

			if (resetPwdOnly)
			{
				// ui
				UILib.setControlsReadOnly(this, null, false);
				// Undoes the lock from open and disables Save until a record is opened.
				tbSave.enabled = false;
			}
		}

		private void cbAllFunc_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking all functions only disables the tree; its checks are still synced into
			// user_access on save.
			this.funcTree.Enabled = !cbAllFunc.Checked;
		}

		private void datasetControl_DataSetSaveAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
			// Customization: after save 
			
			string userCode = tableUsers.Rows[0]["user_code"].ToString().TrimEnd();
			string policy = getUserPasswordPolicy();
			ISecurityService securityService = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);

			// When the session's site id contains this marker, the password is set to the user
			// code plus a fixed suffix, with no forced change and no expiry, and the form's
			// password fields and flags are ignored.
			if (AppInfo.CurrentSecuritySession.site_id.Contains("BRIBEVIK"))
			{
				// BRIBEVIK: password is fixed and may not be changed here
				debugOut("BRIBEVIK save password logic used");
				securityService.setPassword(policy, userCode, userCode+"<PASSWORD_SUFFIX>");
				PasswordInfo pwdInfo = new PasswordInfo();
				pwdInfo.forceChangePassword = false;
				pwdInfo.passwordNeverExpired = true;
				securityService.setPasswordInfo(policy, userCode, pwdInfo);
			}
			else
			{
				// user password
				if (!Library.isEmpty(this.txtNewPwd.Text) && !Library.isEmpty(this.txtRetypePwd.Text))
				{
					securityService.setPassword(policy, userCode, this.txtNewPwd.Text);
				}

				// user password flags
				PasswordInfo pwdInfo = new PasswordInfo();
				pwdInfo.forceChangePassword = this.cbChangePwd.Checked;
				pwdInfo.passwordNeverExpired = this.cbPwdNeverExpire.Checked;
				securityService.setPasswordInfo(policy, userCode, pwdInfo);
			}

			// user remark
			if (userCode.Equals(ClientInfo.CurrentLogonUser))
			{
				ClientInfo.DisableReportSave = tableUsers.Rows[0]["disable_report_save"].ToString().TrimEnd();
				ClientInfo.DisableReportPrint = tableUsers.Rows[0]["disable_report_print"].ToString().TrimEnd();
			}

			ClientInfo.resetLoginUserCache();
		}

		private void btnAddRemark_Click(object sender, System.EventArgs e)
		{
			UIViewLookup.selectDataRow(this, "USER_REMARK", null, tableRemark, "remark_code", "remark_code, name");
		}

		private void btnDeleteRemark_Click(object sender, System.EventArgs e)
		{
			this.gridRemark.deleteSelectedRows();
		}

		#region taskResetPassword
		private void taskResetPwd_ActionPerformed(object sender, System.EventArgs e)
		{
			DataRow currentRow = currentEditingRow(tableUsers);
			string userCode= currentRow["user_code"].ToString();
			// Asks for confirmation, showing the action's tooltip text and the user code; nothing
			// is done unless the answer is Yes.
			if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.Ask",
				this.taskResetPwd.toolTipText + " (" + userCode + ")"),
				MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				ISecurityService securityService = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
				securityService.resetPasswordStatus(getUserPasswordPolicy(), userCode);
				// The login status label is refreshed so it shows the state after the reset.
				showUserLoginStatus(userCode);
				ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", 
				this.taskResetPwd.toolTipText));
			}
		}
		#endregion
		/// <summary>
		/// Returns the checkbox state, which is loaded from the server after open and written back
		/// after save.
		/// </summary>
		protected bool getPwdNeverExpiryFlag()
		{
			return cbPwdNeverExpire.Checked;
		}
	} // UIViewUser
}
