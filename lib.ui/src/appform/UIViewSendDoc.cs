/*
 * Collects sender, recipients, fax number, phone number, language, subject, body and file
 * attachments, and sends one mail message for each checked channel: email, fax or SMS. The text
 * boxes are bound to columns of the "master" table, and the attachment grid is bound to the
 * "attach" table; both tables sit in one DataSet. On Send, each checked channel builds a
 * MailMessage from an XML template fetched through the report service, chosen by site, channel
 * code and language. Template fields can rewrite the recipients, sender, subject and body. Every
 * message is validated before any is sent, and the messages built are disposed in a finally block.
 * Callers can prefill and lock fields through the set methods, and subclasses can hook in through
 * sendBefore and sendAfter.
 */
using lib.service;
namespace lib.ui.appform {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Text;
	using System.Xml.Serialization;
	using System.Net.Mail;
	using System.IO;
	
	using lib.ui;
	using lib.ui.control;
	using lib.ui.form;
	using lib.exception;
	using lib.service;
	using lib.util;
	using lib.info;
	using lib.convert;

	/// <summary>
	/// 发送电子邮件
	/// </summary>
	public class UIViewSendDoc : UIFunctionFormView {
		#region Fields
		#region UI
		protected lib.ui.control.UITabControl uiTabControl1;
		protected System.Windows.Forms.TabPage tabPage1;
		protected lib.ui.control.UILabel uiLabel3;
		protected lib.ui.control.UITextBox txtCc;
		protected lib.ui.control.UILabel uiLabel5;
		protected lib.ui.control.UITextBox txtSubject;
		protected lib.ui.control.UITextBox txtContent;
		protected lib.ui.control.UILabel uiLabel4;
		protected lib.ui.control.UITextBox txtBcc;
		protected System.Windows.Forms.TabPage tabPage2;
		protected lib.ui.control.UITextBox txtTo;
		protected lib.ui.control.UILabel uiLabel2;
		protected lib.ui.control.UILabel uiLabel1;
		/// <summary>
		/// Multiselect is turned on so one click on the add-file button can append several
		/// attachment rows.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.ComponentModel.IContainer components;
		protected lib.ui.control.UIButton btnSend;
		protected lib.ui.control.UIButton btnExit;
		protected lib.ui.control.UITextBox txtFrom;
		protected lib.ui.control.UILabel uiLabel6;
		private lib.ui.control.UIGroupBox uiGroupBox3;
		protected lib.ui.control.UITextBox txtPhone;
		protected lib.ui.control.UILabel uiLabel7;
		private lib.ui.control.UIGroupBox uiGroupBox2;
		protected lib.ui.control.UITextBox txtFaxNo;
		protected lib.ui.control.UILabel uiLabel8;
		private lib.ui.control.UIGroupBox uiGroupBox1;
		protected lib.ui.control.UICheckBox cbSMS;
		protected lib.ui.control.UICheckBox cbFax;
		protected lib.ui.control.UICheckBox cbEmail;
		protected System.Data.DataSet dataSet;
		/// <summary>
		/// Backs the recipient, fax, phone, subject and content text boxes through their binding
		/// members; btnClear_Click empties it and adds a fresh row for them to edit.
		/// </summary>
		protected System.Data.DataTable tableMaster;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private System.Data.DataColumn dataColumn5;
		private System.Data.DataColumn dataColumn6;
		private System.Data.DataColumn dataColumn7;
		private System.Data.DataColumn dataColumn8;
		protected lib.ui.control.UIButton btnClear;
		/// <summary>
		/// Holds one row per attachment path in column "filename"; constructMailMessage attaches
		/// every row to every message it builds.
		/// </summary>
		protected System.Data.DataTable tableAttach;
		private lib.ui.control.UIGrid gridAttach;
		private System.Data.DataColumn dataColumn9;
		private lib.ui.control.UIGridColumnStyle gsFileName;
		protected lib.ui.control.UILabel uiLabel9;
		protected lib.ui.control.UICombo txtLang;
		protected lib.ui.control.UIButton btnAddAttachment;
		#endregion

		#endregion

		#region Constructor
		/// <summary>
		/// 构建UIViewSendDoc
		/// </summary>
		public UIViewSendDoc() {
			// This call is required by the Windows Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region Methods
		#region Public
		#region setToEmail
		/// <summary>
		/// 设置收件人的Email
		/// </summary>
		/// <param name="a_data">电子地址</param>
		public void setToEmail(string a_data) {
			// Only replaces the text and, unlike setEmailTo, leaves the field's Enabled state as
			// it is.
			this.txtTo.Text = a_data;
		}
		#endregion

		#region initializeUI
		/// <summary>
		/// 初始化
		/// </summary>
		public override void initializeUI() {
			base.initializeUI();
			// The configured email_from value is used only when the sender box is still empty, so
			// a sender already placed in the field is kept.
			if(Library.isEmpty(this.txtFrom.Text) ) {
				this.txtFrom.Text = ClientInfo.systemSetting()["email_from"].ToString();
			}
		}
		#endregion
		#region Clean up any resources being used.
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Releases the designer-created components (such as the grid column style) before the
			// base view disposes the controls.
			if(disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// 构造界面
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewSendDoc));
			Janus.Windows.GridEX.GridEXLayout gridEXLayout2 = new Janus.Windows.GridEX.GridEXLayout();
			this.uiTabControl1 = new lib.ui.control.UITabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.txtLang = new lib.ui.control.UICombo();
			this.uiLabel9 = new lib.ui.control.UILabel();
			this.cbEmail = new lib.ui.control.UICheckBox();
			this.cbFax = new lib.ui.control.UICheckBox();
			this.cbSMS = new lib.ui.control.UICheckBox();
			this.uiGroupBox3 = new lib.ui.control.UIGroupBox();
			this.txtPhone = new lib.ui.control.UITextBox();
			this.tableMaster = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn4 = new System.Data.DataColumn();
			this.dataColumn5 = new System.Data.DataColumn();
			this.dataColumn6 = new System.Data.DataColumn();
			this.dataColumn7 = new System.Data.DataColumn();
			this.dataColumn8 = new System.Data.DataColumn();
			this.uiLabel7 = new lib.ui.control.UILabel();
			this.uiGroupBox2 = new lib.ui.control.UIGroupBox();
			this.txtFaxNo = new lib.ui.control.UITextBox();
			this.uiLabel8 = new lib.ui.control.UILabel();
			this.uiGroupBox1 = new lib.ui.control.UIGroupBox();
			this.txtFrom = new lib.ui.control.UITextBox();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.uiLabel6 = new lib.ui.control.UILabel();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.txtCc = new lib.ui.control.UITextBox();
			this.uiLabel5 = new lib.ui.control.UILabel();
			this.txtTo = new lib.ui.control.UITextBox();
			this.txtBcc = new lib.ui.control.UITextBox();
			this.txtContent = new lib.ui.control.UITextBox();
			this.uiLabel4 = new lib.ui.control.UILabel();
			this.txtSubject = new lib.ui.control.UITextBox();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.gridAttach = new lib.ui.control.UIGrid();
			this.dataSet = new System.Data.DataSet();
			this.tableAttach = new System.Data.DataTable();
			this.dataColumn9 = new System.Data.DataColumn();
			this.gsFileName = new lib.ui.control.UIGridColumnStyle(this.components);
			this.btnAddAttachment = new lib.ui.control.UIButton();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.btnSend = new lib.ui.control.UIButton();
			this.btnExit = new lib.ui.control.UIButton();
			this.btnClear = new lib.ui.control.UIButton();
			this.uiTabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.uiGroupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tableMaster)).BeginInit();
			this.uiGroupBox2.SuspendLayout();
			this.uiGroupBox1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridAttach)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableAttach)).BeginInit();
			this.SuspendLayout();
			// 
			// uiTabControl1
			// 
			this.uiTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiTabControl1.Controls.Add(this.tabPage1);
			this.uiTabControl1.Controls.Add(this.tabPage2);
			this.uiTabControl1.Location = new System.Drawing.Point(8, 8);
			this.uiTabControl1.Name = "uiTabControl1";
			this.uiTabControl1.SelectedIndex = 0;
			this.uiTabControl1.Size = new System.Drawing.Size(626, 405);
			this.uiTabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.txtLang);
			this.tabPage1.Controls.Add(this.uiLabel9);
			this.tabPage1.Controls.Add(this.cbEmail);
			this.tabPage1.Controls.Add(this.cbFax);
			this.tabPage1.Controls.Add(this.cbSMS);
			this.tabPage1.Controls.Add(this.uiGroupBox3);
			this.tabPage1.Controls.Add(this.uiGroupBox2);
			this.tabPage1.Controls.Add(this.uiGroupBox1);
			this.tabPage1.Controls.Add(this.txtContent);
			this.tabPage1.Controls.Add(this.uiLabel4);
			this.tabPage1.Controls.Add(this.txtSubject);
			this.tabPage1.Controls.Add(this.uiLabel3);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(618, 380);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "=Btn.Send";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// txtLang
			// 
			this.txtLang.BackColor = System.Drawing.SystemColors.Window;
			this.txtLang.bindingDataMember = "notify_lang";
			this.txtLang.ComboStyle = Janus.Windows.GridEX.ComboStyle.DropDownList;
			this.txtLang.ControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
			this.txtLang.DesignTimeLayout = gridEXLayout1;
			this.txtLang.DisplayMember = "";
			this.txtLang.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtLang.ImageVerticalAlignment = Janus.Windows.GridEX.ImageVerticalAlignment.Top;
			this.txtLang.Location = new System.Drawing.Point(79, 147);
			this.txtLang.lookupCondition = "LANGUAGE";
			this.txtLang.lookupKey = "SYS_LOOKUP";
			this.txtLang.Name = "txtLang";
			this.txtLang.setFirstRowDefault = true;
			this.txtLang.Size = new System.Drawing.Size(208, 22);
			this.txtLang.TabIndex = 38;
			this.txtLang.ValueMember = "";
			// 
			// uiLabel9
			// 
			this.uiLabel9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.uiLabel9.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.uiLabel9.Location = new System.Drawing.Point(8, 146);
			this.uiLabel9.Name = "uiLabel9";
			this.uiLabel9.Size = new System.Drawing.Size(65, 23);
			this.uiLabel9.TabIndex = 37;
			this.uiLabel9.Text = "=Language";
			// 
			// cbEmail
			// 
			this.cbEmail.dataType = lib.info.DataType.STRING;
			this.cbEmail.Location = new System.Drawing.Point(3, 11);
			this.cbEmail.Name = "cbEmail";
			this.cbEmail.Size = new System.Drawing.Size(59, 16);
			this.cbEmail.TabIndex = 35;
			this.cbEmail.Text = "[Email]";
			this.cbEmail.UseVisualStyleBackColor = true;
			// 
			// cbFax
			// 
			this.cbFax.dataType = lib.info.DataType.STRING;
			this.cbFax.Location = new System.Drawing.Point(313, 11);
			this.cbFax.Name = "cbFax";
			this.cbFax.Size = new System.Drawing.Size(49, 16);
			this.cbFax.TabIndex = 34;
			this.cbFax.Text = "[Fax]";
			this.cbFax.UseVisualStyleBackColor = true;
			// 
			// cbSMS
			// 
			this.cbSMS.dataType = lib.info.DataType.STRING;
			this.cbSMS.Location = new System.Drawing.Point(314, 80);
			this.cbSMS.Name = "cbSMS";
			this.cbSMS.Size = new System.Drawing.Size(54, 16);
			this.cbSMS.TabIndex = 31;
			this.cbSMS.Text = "[SMS]";
			this.cbSMS.UseVisualStyleBackColor = true;
			// 
			// uiGroupBox3
			// 
			this.uiGroupBox3.Controls.Add(this.txtPhone);
			this.uiGroupBox3.Controls.Add(this.uiLabel7);
			this.uiGroupBox3.Location = new System.Drawing.Point(321, 81);
			this.uiGroupBox3.Name = "uiGroupBox3";
			this.uiGroupBox3.Size = new System.Drawing.Size(278, 56);
			this.uiGroupBox3.TabIndex = 33;
			this.uiGroupBox3.TabStop = false;
			this.uiGroupBox3.Text = "";
			// 
			// txtPhone
			// 
			this.txtPhone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtPhone.bindingDataMember = "phone";
			this.txtPhone.bindingDataSource = this.tableMaster;
			this.txtPhone.Location = new System.Drawing.Point(82, 21);
			this.txtPhone.Name = "txtPhone";
			this.txtPhone.Size = new System.Drawing.Size(190, 22);
			this.txtPhone.TabIndex = 29;
			// 
			// tableMaster
			// 
			this.tableMaster.Columns.AddRange(new System.Data.DataColumn[] {
																			   this.dataColumn1,
																			   this.dataColumn2,
																			   this.dataColumn3,
																			   this.dataColumn4,
																			   this.dataColumn5,
																			   this.dataColumn6,
																			   this.dataColumn7,
																			   this.dataColumn8});
			this.tableMaster.TableName = "master";
			// 
			// dataColumn1
			// 
			this.dataColumn1.ColumnName = "from";
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "to";
			// 
			// dataColumn3
			// 
			this.dataColumn3.ColumnName = "cc";
			// 
			// dataColumn4
			// 
			this.dataColumn4.ColumnName = "bcc";
			// 
			// dataColumn5
			// 
			this.dataColumn5.ColumnName = "fax";
			// 
			// dataColumn6
			// 
			this.dataColumn6.ColumnName = "phone";
			// 
			// dataColumn7
			// 
			this.dataColumn7.ColumnName = "subject";
			// 
			// dataColumn8
			// 
			this.dataColumn8.ColumnName = "content";
			// 
			// uiLabel7
			// 
			this.uiLabel7.Location = new System.Drawing.Point(13, 21);
			this.uiLabel7.Name = "uiLabel7";
			this.uiLabel7.Size = new System.Drawing.Size(63, 23);
			this.uiLabel7.TabIndex = 30;
			this.uiLabel7.Text = "=PhoneNo";
			// 
			// uiGroupBox2
			// 
			this.uiGroupBox2.Controls.Add(this.txtFaxNo);
			this.uiGroupBox2.Controls.Add(this.uiLabel8);
			this.uiGroupBox2.Location = new System.Drawing.Point(321, 12);
			this.uiGroupBox2.Name = "uiGroupBox2";
			this.uiGroupBox2.Size = new System.Drawing.Size(278, 56);
			this.uiGroupBox2.TabIndex = 32;
			this.uiGroupBox2.TabStop = false;
			this.uiGroupBox2.Text = "";
			// 
			// txtFaxNo
			// 
			this.txtFaxNo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFaxNo.bindingDataMember = "fax";
			this.txtFaxNo.bindingDataSource = this.tableMaster;
			this.txtFaxNo.Location = new System.Drawing.Point(82, 21);
			this.txtFaxNo.Name = "txtFaxNo";
			this.txtFaxNo.Size = new System.Drawing.Size(190, 22);
			this.txtFaxNo.TabIndex = 29;
			// 
			// uiLabel8
			// 
			this.uiLabel8.Location = new System.Drawing.Point(13, 21);
			this.uiLabel8.Name = "uiLabel8";
			this.uiLabel8.Size = new System.Drawing.Size(63, 23);
			this.uiLabel8.TabIndex = 30;
			this.uiLabel8.Text = "=FaxNo";
			// 
			// uiGroupBox1
			// 
			this.uiGroupBox1.Controls.Add(this.txtFrom);
			this.uiGroupBox1.Controls.Add(this.uiLabel1);
			this.uiGroupBox1.Controls.Add(this.uiLabel6);
			this.uiGroupBox1.Controls.Add(this.uiLabel2);
			this.uiGroupBox1.Controls.Add(this.txtCc);
			this.uiGroupBox1.Controls.Add(this.uiLabel5);
			this.uiGroupBox1.Controls.Add(this.txtTo);
			this.uiGroupBox1.Controls.Add(this.txtBcc);
			this.uiGroupBox1.Location = new System.Drawing.Point(10, 12);
			this.uiGroupBox1.Name = "uiGroupBox1";
			this.uiGroupBox1.Size = new System.Drawing.Size(294, 126);
			this.uiGroupBox1.TabIndex = 31;
			this.uiGroupBox1.TabStop = false;
			this.uiGroupBox1.Text = "";
			// 
			// txtFrom
			// 
			this.txtFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFrom.bindingDataMember = "from";
			this.txtFrom.bindingDataSource = this.tableMaster;
			this.txtFrom.Location = new System.Drawing.Point(52, 21);
			this.txtFrom.Name = "txtFrom";
			this.txtFrom.Size = new System.Drawing.Size(225, 22);
			this.txtFrom.TabIndex = 29;
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(13, 45);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(33, 23);
			this.uiLabel1.TabIndex = 19;
			this.uiLabel1.Text = "=To";
			// 
			// uiLabel6
			// 
			this.uiLabel6.Location = new System.Drawing.Point(13, 21);
			this.uiLabel6.Name = "uiLabel6";
			this.uiLabel6.Size = new System.Drawing.Size(33, 23);
			this.uiLabel6.TabIndex = 30;
			this.uiLabel6.Text = "=From";
			// 
			// uiLabel2
			// 
			this.uiLabel2.Location = new System.Drawing.Point(13, 93);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(33, 23);
			this.uiLabel2.TabIndex = 21;
			this.uiLabel2.Text = "=Bcc";
			// 
			// txtCc
			// 
			this.txtCc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCc.bindingDataMember = "cc";
			this.txtCc.bindingDataSource = this.tableMaster;
			this.txtCc.Location = new System.Drawing.Point(52, 69);
			this.txtCc.Name = "txtCc";
			this.txtCc.Size = new System.Drawing.Size(225, 22);
			this.txtCc.TabIndex = 1;
			// 
			// uiLabel5
			// 
			this.uiLabel5.Location = new System.Drawing.Point(13, 69);
			this.uiLabel5.Name = "uiLabel5";
			this.uiLabel5.Size = new System.Drawing.Size(33, 23);
			this.uiLabel5.TabIndex = 28;
			this.uiLabel5.Text = "=Cc";
			// 
			// txtTo
			// 
			this.txtTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtTo.bindingDataMember = "to";
			this.txtTo.bindingDataSource = this.tableMaster;
			this.txtTo.Location = new System.Drawing.Point(52, 45);
			this.txtTo.Name = "txtTo";
			this.txtTo.Size = new System.Drawing.Size(225, 22);
			this.txtTo.TabIndex = 0;
			// 
			// txtBcc
			// 
			this.txtBcc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtBcc.bindingDataMember = "bcc";
			this.txtBcc.bindingDataSource = this.tableMaster;
			this.txtBcc.Location = new System.Drawing.Point(52, 93);
			this.txtBcc.Name = "txtBcc";
			this.txtBcc.Size = new System.Drawing.Size(225, 22);
			this.txtBcc.TabIndex = 2;
			// 
			// txtContent
			// 
			this.txtContent.AcceptsReturn = true;
			this.txtContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtContent.bindingDataMember = "content";
			this.txtContent.bindingDataSource = this.tableMaster;
			this.txtContent.Location = new System.Drawing.Point(10, 216);
			this.txtContent.Multiline = true;
			this.txtContent.Name = "txtContent";
			this.txtContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtContent.Size = new System.Drawing.Size(588, 142);
			this.txtContent.TabIndex = 4;
			// 
			// uiLabel4
			// 
			this.uiLabel4.Location = new System.Drawing.Point(8, 198);
			this.uiLabel4.Name = "uiLabel4";
			this.uiLabel4.Size = new System.Drawing.Size(440, 23);
			this.uiLabel4.TabIndex = 26;
			this.uiLabel4.Text = "=Content";
			this.uiLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSubject
			// 
			this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtSubject.bindingDataMember = "subject";
			this.txtSubject.bindingDataSource = this.tableMaster;
			this.txtSubject.Location = new System.Drawing.Point(79, 173);
			this.txtSubject.Name = "txtSubject";
			this.txtSubject.Size = new System.Drawing.Size(519, 22);
			this.txtSubject.TabIndex = 3;
			// 
			// uiLabel3
			// 
			this.uiLabel3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.uiLabel3.Location = new System.Drawing.Point(23, 171);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(48, 23);
			this.uiLabel3.TabIndex = 23;
			this.uiLabel3.Text = "=Subject";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.gridAttach);
			this.tabPage2.Controls.Add(this.btnAddAttachment);
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(618, 380);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "=Attachment";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// gridAttach
			// 
			this.gridAttach.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridAttach.DataMember = "attach";
			this.gridAttach.DataSource = this.dataSet;
			gridEXLayout2.LayoutString = resources.GetString("gridEXLayout2.LayoutString");
			this.gridAttach.DesignTimeLayout = gridEXLayout2;
			this.gridAttach.gridAttribute.allowAddNew = false;
			this.gridAttach.gridAttribute.allowEdit = false;
			this.gridAttach.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridAttach.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																										   this.gsFileName});
			this.gridAttach.Location = new System.Drawing.Point(8, 47);
			this.gridAttach.Name = "gridAttach";
			this.gridAttach.Size = new System.Drawing.Size(597, 285);
			this.gridAttach.TabIndex = 2;
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableMaster,
																		 this.tableAttach});
			// 
			// tableAttach
			// 
			this.tableAttach.Columns.AddRange(new System.Data.DataColumn[] {
																			   this.dataColumn9});
			this.tableAttach.TableName = "attach";
			// 
			// dataColumn9
			// 
			this.dataColumn9.ColumnName = "filename";
			// 
			// gsFileName
			// 
			this.gsFileName.headerText = "=Filename";
			this.gsFileName.key = "filename";
			// 
			// btnAddAttachment
			// 
			this.btnAddAttachment.imageSize = new System.Drawing.Size(24, 24);
			this.btnAddAttachment.Location = new System.Drawing.Point(8, 3);
			this.btnAddAttachment.Name = "btnAddAttachment";
			this.btnAddAttachment.Size = new System.Drawing.Size(86, 38);
			this.btnAddAttachment.TabIndex = 1;
			this.btnAddAttachment.Text = "=Btn.AddFile";
			this.btnAddAttachment.Click += new System.EventHandler(this.uiButton1_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Multiselect = true;
			// 
			// btnSend
			// 
			this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSend.confirmBeforeProcess = true;
			this.btnSend.imageSize = new System.Drawing.Size(24, 24);
			this.btnSend.Location = new System.Drawing.Point(479, 415);
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size(75, 29);
			this.btnSend.TabIndex = 1;
			this.btnSend.Text = "=Btn.Send";
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
			// 
			// btnExit
			// 
			this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExit.imageSize = new System.Drawing.Size(24, 24);
			this.btnExit.Location = new System.Drawing.Point(559, 415);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(75, 29);
			this.btnExit.TabIndex = 2;
			this.btnExit.Text = "=Btn.Exit";
			this.btnExit.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnClear
			// 
			this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnClear.imageSize = new System.Drawing.Size(24, 24);
			this.btnClear.Location = new System.Drawing.Point(8, 415);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(75, 29);
			this.btnClear.TabIndex = 3;
			this.btnClear.Text = "=Btn.Clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// UIViewSendDoc
			// 
			this.autoCreateToolBar = false;
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.uiTabControl1);
			this.Controls.Add(this.btnSend);
			this.Name = "UIViewSendDoc";
			this.Size = new System.Drawing.Size(642, 453);
			this.Controls.SetChildIndex(this.btnSend, 0);
			this.Controls.SetChildIndex(this.uiTabControl1, 0);
			this.Controls.SetChildIndex(this.btnExit, 0);
			this.Controls.SetChildIndex(this.btnClear, 0);
			this.uiTabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.uiGroupBox3.ResumeLayout(false);
			this.uiGroupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.tableMaster)).EndInit();
			this.uiGroupBox2.ResumeLayout(false);
			this.uiGroupBox2.PerformLayout();
			this.uiGroupBox1.ResumeLayout(false);
			this.uiGroupBox1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridAttach)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableAttach)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region 附件
		#region uiButton1_Click
		/// <summary>
		/// uiButton1_Click
		/// </summary>
		private void uiButton1_Click(object sender, System.EventArgs e) {
			// The dialog is shown modally over the form that contains this view, and nothing is
			// added when the user cancels.
			if(this.openFileDialog.ShowDialog(ClientLib.findForm(this)) == System.Windows.Forms.DialogResult.OK) {
				string[] filenames = this.openFileDialog.FileNames;
				foreach(string file in filenames) {
					DataRow row = this.tableAttach.NewRow();
					row["filename"] = file;
					this.tableAttach.Rows.Add(row);
				}
				// Commits the new rows as unchanged; Select() with no filter still returns them
				// when messages are built.
				this.tableAttach.AcceptChanges();
			}
		}
		#endregion
		#endregion

		#region setEmailFrom
		/// <summary>
		/// 初始化邮件的From设置
		/// </summary>
		/// <param name="a_email">邮件地址</param>
		/// <param name="a_enabled">是否允许修改</param>
		public void setEmailFrom(string a_email, bool a_enabled) {
			// Like the other set methods below, this writes the value and then enables or locks
			// the field; a locked field is still read by constructMailMessage.
			this.txtFrom.Text = a_email;
			this.txtFrom.Enabled = a_enabled;
		}
		#endregion
		#region setEmailTo
		/// <summary>
		/// 初始化邮件的To设置
		/// </summary>
		/// <param name="a_email">邮件地址</param>
		/// <param name="a_enabled">是否允许修改</param>
		public void setEmailTo(string a_email, bool a_enabled) {
			this.txtTo.Text = a_email;
			this.txtTo.Enabled = a_enabled;
		}
		#endregion
		#region setEmailCc
		/// <summary>
		/// 初始化邮件的Cc设置
		/// </summary>
		/// <param name="a_email">邮件地址</param>
		/// <param name="a_enabled">是否允许修改</param>
		public void setEmailCc(string a_email, bool a_enabled) {
			this.txtCc.Text = a_email;
			this.txtCc.Enabled = a_enabled;
		}
		#endregion
		#region setEmailBcc
		/// <summary>
		/// 初始化邮件的Bcc设置
		/// </summary>
		/// <param name="a_email">邮件地址</param>
		/// <param name="a_enabled">是否允许修改</param>
		public void setEmailBcc(string a_email, bool a_enabled) {
			this.txtBcc.Text = a_email;
			this.txtBcc.Enabled = a_enabled;
		}
		#endregion
		#region setFaxNo
		/// <summary>
		/// 初始化传真号
		/// </summary>
		/// <param name="a_fax">传真号</param>
		/// <param name="a_enabled">是否允许修改</param>
		public void setFaxNo(string a_fax, bool a_enabled) {
			this.txtFaxNo.Text = a_fax;
			this.txtFaxNo.Enabled = a_enabled;
		}
		#endregion
		#region setPhoneNo
		/// <summary>
		/// 初始化电话号码
		/// </summary>
		/// <param name="a_phone">电话号码</param>
		/// <param name="a_enabled">是否允许修改</param>
		public void setPhoneNo(string a_phone, bool a_enabled) {
			this.txtPhone.Text = a_phone;
			this.txtPhone.Enabled = a_enabled;
		}
		#endregion
		#region setLanguage
		/// <summary>
		/// 初始化目标语言
		/// </summary>
		/// <param name="a_lang">语言</param>
		/// <param name="a_enabled">是否允许修改</param>
		public void setLanguage(string a_lang, bool a_enabled) {
			// An empty language leaves the combo's current selection in place, but the enabled
			// flag is applied in every case.
			if(! Library.isEmpty(a_lang)) {
				this.txtLang.Text = a_lang;
			}
			this.txtLang.Enabled = a_enabled;
		}
		#endregion
		#region setSubject
		/// <summary>
		/// 初始化主题
		/// </summary>
		/// <param name="a_subject">主题</param>
		/// <param name="a_enabled">是否允许修改</param>
		public void setSubject(string a_subject, bool a_enabled) {
			this.txtSubject.Text = a_subject;
			this.txtSubject.Enabled = a_enabled;
		}
		#endregion
		#region setContent
		/// <summary>
		/// 初始化内容
		/// </summary>
		/// <param name="a_content">内容</param>
		/// <param name="a_enabled">是否允许修改</param>
		public void setContent(string a_content, bool a_enabled) {
			this.txtContent.Text = a_content;
			this.txtContent.Enabled = a_enabled;
		}
		#endregion
		#endregion

		#region Events
		#region btnCancel_Click
		/// <summary>
		/// 取消按钮
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e) {
			// The Cancel result is set before the hosting form is disposed, so a caller waiting on
			// the dialog sees Cancel.
			this.FindForm().DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.FindForm().Dispose();
		}
		#endregion
		#region btnSend_Click
		/// <summary>
		/// 发送按钮
		/// </summary>
		private void btnSend_Click(object sender, System.EventArgs e) {
			// sendBefore runs before anything is built; sendAfter runs only if building and
			// sending finish without an exception.
			this.sendBefore();
			IReportService reportService = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			IList<MailMessage> messageList = new List<MailMessage>();
			try {
				// The codes "E", "F" and "SMS" pick both the template file names and which field
				// supplies the destination.
				if(this.cbEmail.Checked) {
					messageList.Add(constructMailMessage("E"));
				}
				if(this.cbFax.Checked) {
					messageList.Add(constructMailMessage("F"));
				}
				if(this.cbSMS.Checked) {
					messageList.Add(constructMailMessage("SMS"));
				}
				this.sendMailMessage(messageList);
			} finally {
				// Disposing each built message releases its attachments' open files, even when
				// building a later message or sending throws.
				foreach(MailMessage m in messageList) {
					m.Dispose();
				}
			}
			this.sendAfter();
		}
		#endregion
		#region sendBefore
		/// <summary>
		/// 发送前
		/// </summary>
		protected virtual void sendBefore() {
		}
		#endregion
		#region sendAfter
		/// <summary>
		/// 发送后
		/// </summary>
		protected virtual void sendAfter() {
		}
		#endregion

		#endregion

		#region Private
		#region debugOut
		private void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}
		#endregion
		#region sendMailMessage
		/// <summary>
		/// 发信
		/// </summary>
		/// <param name="a_list">信件列表</param>
		private void sendMailMessage(IList<MailMessage> a_list) {
			// An empty list means no channel checkbox was ticked.
			if(a_list.Count == 0) {
				throw new AppException("UIViewSendDoc.NoDocToSend");
			}
			foreach(MailMessage message in a_list) {
				// A message passes when it has either a subject or a body; only both empty is
				// rejected.
				if(Library.isEmpty(message.Body) && Library.isEmpty(message.Subject)) {
					throw new AppException("UIViewSendDoc.NoSubjectAndContent");
				}
				if(message.To.Count == 0 && message.CC.Count == 0 && message.Bcc.Count == 0) {
					throw new AppException("UIViewSendDoc.NoRecipient");
				}
			}
			
			// Sending starts only after every message has passed the checks, so a validation
			// failure sends nothing, while an error partway through this loop leaves the earlier
			// messages already sent.
			foreach(MailMessage message in a_list) {
				Library.sendEmail(ClientInfo.CurrentFeature.SMTP, ClientInfo.CurrentFeature.SMTPUserAndPassword, ClientInfo.CurrentFeature.SMTPSecurityMode, message);
			}
		}
		#endregion
		#region constructMailMessage
		/// <summary>
		/// 构造消息
		/// </summary>
		/// <param name="a_type">消息类型</param>
		private MailMessage constructMailMessage(string a_type) {
			// Candidate templates run from most to least specific; for site S1, code "E" and
			// language "en", they are S1_E_SendDoc_en.xml, S1_E_SendDoc_all.xml, E_SendDoc_en.xml,
			// then E_SendDoc_all.xml.
			IReportService reportService = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			byte[] file = reportService.findFirstFile(new string[]{
				"template/doc/" + AppInfo.CurrentSecuritySession.site_id + "_" + a_type + "_SendDoc_" + this.txtLang.Value + ".xml",
				"template/doc/" + AppInfo.CurrentSecuritySession.site_id + "_" + a_type + "_SendDoc_all.xml",
				"template/doc/" + a_type + "_SendDoc_" + this.txtLang.Value + ".xml",
				"template/doc/" + a_type + "_SendDoc_all.xml"
			});
			DocTemplate template = null;
			if(file != null) {
				XmlSerializer ser = new XmlSerializer(typeof(lib.info.DocTemplate));
				template = (lib.info.DocTemplate)ser.Deserialize(new MemoryStream(file));
			}
			// Covers both a missing file and a file that deserializes to nothing.
			if(template == null) {
				throw new Exception("No Template Defined for Type " + a_type);
			}
			debugOut("found template = " + UTF8Encoding.UTF8.GetString(file));
			MailMessage message = new MailMessage();
			string destination;
			// Email, fax and SMS differ only in the destination field and template; cc, bcc,
			// attachments, subject and body come from the same fields for every channel.
			if(a_type == "E") {
				destination = this.txtTo.Text;
			} else if(a_type == "F") {
				destination = this.txtFaxNo.Text;
			} else if(a_type == "SMS") {
				destination = this.txtPhone.Text;
			} else {
				throw new Exception("Invalid Type : " + a_type);
			}
			
			// The destination text may hold several entries, and each one is passed through the
			// template's to pattern.
			IList<string> toList = translateEmail(destination, "to", template.to);
			foreach(string cc in this.translateEmail(this.txtCc.Text, "cc", template.cc)) {
				message.CC.Add(cc);
			}
			foreach(string bcc in this.translateEmail(this.txtBcc.Text, "bcc", template.bcc)) {
				message.Bcc.Add(bcc);
			}
			foreach(string to in toList) {
				message.To.Add(to);
			}
			// Each attachment path becomes a new Attachment that opens the file itself, so a path
			// that no longer exists makes the message fail to build.
			foreach(DataRow attach in this.tableAttach.Select()) {
				message.Attachments.Add(new Attachment(attach["filename"].ToString()));
			}
			// These four keys are the values that the template's from, subject and content
			// patterns can draw on.
			IDictionary param = new Hashtable();
			param["from"] = this.txtFrom.Text;
			param["destination"] = destination;
			param["subject"] = this.txtSubject.Text;
			param["content"] = this.txtContent.Text;
			// For from, subject and body, an empty template entry means the typed text is used
			// unchanged.
			string from = Library.isEmpty(template.from) ? this.txtFrom.Text : TemplateConvertor.convertTemplate(template.from, param);
			message.From = new MailAddress(from);
			message.Subject = Library.isEmpty(template.subject) ? this.txtSubject.Text : TemplateConvertor.convertTemplate(template.subject, param);
			message.Body = Library.isEmpty(template.content) ? this.txtContent.Text : TemplateConvertor.convertTemplate(template.content, param);
			return message;
		}
		#endregion
		#region translateEmail
		/// <summary>
		/// 按模板翻译串,模式是 A[,B]依次变换
		/// </summary>
		/// <param name="a_to">被翻译串</param>
		/// <param name="a_fieldname">替换字段名</param>
		/// <param name="a_template">模板</param>
		/// <returns>翻译后串</returns>
		private IList<string> translateEmail(string a_to, string a_fieldname, string a_template) {
			debugOut("translateEmail " + a_to + "/" + a_fieldname + "/" + a_template);
			IList<string> result = new List<string>();
			foreach(string to in a_to.Split(new char[]{';',',',' '})) {
				string s = to;
				// Each non-empty entry is put under the key a_fieldname and run through the
				// template, so one pattern can turn a bare fax number or phone number into a full
				// address.
				if(! Library.isEmpty(a_template) && ! Library.isEmpty(s)) {
					IDictionary table = new Hashtable();
					table[a_fieldname] = s;
					s = TemplateConvertor.convertTemplate(a_template, table);
				}
				if(! Library.isEmpty(s)) {
					debugOut("add to " + s);
					result.Add(s);
				}
			}
			return result;
		}
		#endregion
		#region btnClear_Click
		/// <summary>
		/// 单击清除
		/// </summary>
		private void btnClear_Click(object sender, System.EventArgs e) {
			// DataSet.Clear removes the rows of both tables, emptying the attachment list as well,
			// and AddNew then gives the bound text boxes a blank master row.
			this.dataSet.Clear();
			this.BindingContext[this.tableMaster].AddNew();
		}
		#endregion


		#endregion
		#endregion 

		
	}
}
