/*
 * Edits one password policy record through the inherited dataset control, with each field bound to
 * a column of the password_policy table. The control opens on init and keeps its data after
 * saving, and the new and delete buttons are hidden. After each save, the security service drops
 * its cached copy of that policy.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.ui;
using lib.ui.control;
using lib.info;
using lib.service;

namespace lib.ui.appform
{
	public class UIViewPasswordPolicy : UIControlFormView
	{
		private DataTable tablePolicy;

		private UILabel uiLabel1;
		private UILabel uiLabel2;
		private UILabel uiLabel3;
		private UILabel uiLabel4;
		private UILabel uiLabel7;
		private UINumericTextBox uiNumericTextBox1;
		private UINumericTextBox uiNumericTextBox2;
		private UINumericTextBox uiNumericTextBox3;
		private UINumericTextBox uiNumericTextBox4;
		private UINumericTextBox uiNumericTextBox5;
		private UINumericTextBox uiNumericTextBox6;
		private UITextBox uiTextBox1;
		private UICheckBox cbChangePwd;
		private UINumericTextBox uiNumericTextBox7;
		private UILabel uiLabel8;
		private UICheckBox cbChangePwdOnAlert;
		private UINumericTextBox uiNumericTextBox8;
		private UILabel uiLabel9;
		private UILabel uiLabel5;
		private UILabel uiLabel10;
		private UICheckBox cbCheckPasswordAlphanumeric;
		private System.ComponentModel.IContainer components;

		public UIViewPasswordPolicy()
		{
			InitializeComponent();

			// When the feature is off, the alphanumeric rule is forced on and hidden, so users
			// cannot clear it.
			if (ClientInfo.CurrentFeature.CheckPasswordAlphanumeric == false)
			{
				cbCheckPasswordAlphanumeric.Checked = true;
				cbCheckPasswordAlphanumeric.Visible = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.tablePolicy = new DataTable();
			this.uiLabel1 = new UILabel();
			this.uiLabel2 = new UILabel();
			this.uiLabel3 = new UILabel();
			this.uiLabel4 = new UILabel();
			this.uiLabel7 = new UILabel();
			this.uiNumericTextBox1 = new UINumericTextBox();
			this.uiNumericTextBox2 = new UINumericTextBox();
			this.uiNumericTextBox3 = new UINumericTextBox();
			this.uiNumericTextBox4 = new UINumericTextBox();
			this.uiNumericTextBox5 = new UINumericTextBox();
			this.uiNumericTextBox6 = new UINumericTextBox();
			this.uiTextBox1 = new UITextBox();
			this.cbChangePwd = new UICheckBox();
			this.uiNumericTextBox7 = new UINumericTextBox();
			this.uiLabel8 = new UILabel();
			this.cbChangePwdOnAlert = new UICheckBox();
			this.uiNumericTextBox8 = new UINumericTextBox();
			this.uiLabel9 = new UILabel();
			this.uiLabel5 = new UILabel();
			this.uiLabel10 = new UILabel();
			this.cbCheckPasswordAlphanumeric = new UICheckBox();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePolicy)).BeginInit();
			this.SuspendLayout();
			// 
			// dataSet
			// 
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
			                                                         	this.tablePolicy});
			// 
			// datasetControl
			// 
			this.datasetControl.clearAfterSave = false;
			this.datasetControl.controlKey = "PWD_POLICY";
			this.datasetControl.openWhenInit = true;
			this.datasetControl.DataSetSaveAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetSaveAfter);
			// 
			// tbNew
			// 
			this.tbNew.visible = false;
			// 
			// tbDelete
			// 
			this.tbDelete.visible = false;
			// 
			// tablePolicy
			// 
			this.tablePolicy.TableName = "password_policy";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 12);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(152, 24);
			this.uiLabel1.TabIndex = 1;
			this.uiLabel1.Text = "=PasswordPolicy";
			// 
			// uiLabel2
			// 
			this.uiLabel2.Location = new System.Drawing.Point(8, 43);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(152, 24);
			this.uiLabel2.TabIndex = 2;
			this.uiLabel2.Text = "=MinLength";
			// 
			// uiLabel3
			// 
			this.uiLabel3.Location = new System.Drawing.Point(230, 40);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(168, 24);
			this.uiLabel3.TabIndex = 3;
			this.uiLabel3.Text = "=MaxLength";
			// 
			// uiLabel4
			// 
			this.uiLabel4.Location = new System.Drawing.Point(230, 68);
			this.uiLabel4.Name = "uiLabel4";
			this.uiLabel4.Size = new System.Drawing.Size(168, 24);
			this.uiLabel4.TabIndex = 4;
			this.uiLabel4.Text = "=MinDigitLength";
			// 
			// uiLabel7
			// 
			this.uiLabel7.Location = new System.Drawing.Point(8, 71);
			this.uiLabel7.Name = "uiLabel7";
			this.uiLabel7.Size = new System.Drawing.Size(152, 24);
			this.uiLabel7.TabIndex = 7;
			this.uiLabel7.Text = "=MaxFailureCount";
			// 
			// uiNumericTextBox1
			// 
			this.uiNumericTextBox1.bindingDataMember = "min_pwd_length";
			this.uiNumericTextBox1.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox1.DecimalDigits = 0;
			this.uiNumericTextBox1.Location = new System.Drawing.Point(160, 43);
			this.uiNumericTextBox1.Name = "uiNumericTextBox1";
			this.uiNumericTextBox1.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox1.TabIndex = 8;
			this.uiNumericTextBox1.Text = "0";
			this.uiNumericTextBox1.Value = (decimal)0;
			this.uiNumericTextBox1.WordWrap = false;
			// 
			// uiNumericTextBox2
			// 
			this.uiNumericTextBox2.bindingDataMember = "max_pwd_length";
			this.uiNumericTextBox2.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox2.DecimalDigits = 0;
			this.uiNumericTextBox2.Location = new System.Drawing.Point(400, 43);
			this.uiNumericTextBox2.Name = "uiNumericTextBox2";
			this.uiNumericTextBox2.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox2.TabIndex = 9;
			this.uiNumericTextBox2.Text = "0";
			this.uiNumericTextBox2.Value = (decimal)0;
			this.uiNumericTextBox2.WordWrap = false;
			// 
			// uiNumericTextBox3
			// 
			this.uiNumericTextBox3.bindingDataMember = "min_digit_length";
			this.uiNumericTextBox3.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox3.DecimalDigits = 0;
			this.uiNumericTextBox3.Location = new System.Drawing.Point(400, 71);
			this.uiNumericTextBox3.Name = "uiNumericTextBox3";
			this.uiNumericTextBox3.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox3.TabIndex = 10;
			this.uiNumericTextBox3.Text = "0";
			this.uiNumericTextBox3.Value = (decimal)0;
			this.uiNumericTextBox3.WordWrap = false;
			// 
			// uiNumericTextBox4
			// 
			this.uiNumericTextBox4.bindingDataMember = "pwd_alert_day";
			this.uiNumericTextBox4.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox4.DecimalDigits = 0;
			this.uiNumericTextBox4.Location = new System.Drawing.Point(160, 127);
			this.uiNumericTextBox4.Name = "uiNumericTextBox4";
			this.uiNumericTextBox4.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox4.TabIndex = 11;
			this.uiNumericTextBox4.Text = "0";
			this.uiNumericTextBox4.Value = (decimal)0;
			this.uiNumericTextBox4.WordWrap = false;
			// 
			// uiNumericTextBox5
			// 
			this.uiNumericTextBox5.bindingDataMember = "pwd_expiry_day";
			this.uiNumericTextBox5.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox5.DecimalDigits = 0;
			this.uiNumericTextBox5.Location = new System.Drawing.Point(400, 127);
			this.uiNumericTextBox5.Name = "uiNumericTextBox5";
			this.uiNumericTextBox5.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox5.TabIndex = 12;
			this.uiNumericTextBox5.Text = "0";
			this.uiNumericTextBox5.Value = (decimal)0;
			this.uiNumericTextBox5.WordWrap = false;
			// 
			// uiNumericTextBox6
			// 
			this.uiNumericTextBox6.bindingDataMember = "max_failure_count";
			this.uiNumericTextBox6.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox6.DecimalDigits = 0;
			this.uiNumericTextBox6.Location = new System.Drawing.Point(160, 71);
			this.uiNumericTextBox6.Name = "uiNumericTextBox6";
			this.uiNumericTextBox6.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox6.TabIndex = 13;
			this.uiNumericTextBox6.Text = "0";
			this.uiNumericTextBox6.Value = (decimal)0;
			this.uiNumericTextBox6.WordWrap = false;
			// 
			// uiTextBox1
			// 
			this.uiTextBox1.bindingDataMember = "name";
			this.uiTextBox1.bindingDataSource = this.tablePolicy;
			this.uiTextBox1.Location = new System.Drawing.Point(160, 15);
			this.uiTextBox1.Name = "uiTextBox1";
			this.uiTextBox1.ReadOnly = true;
			this.uiTextBox1.Size = new System.Drawing.Size(304, 22);
			this.uiTextBox1.TabIndex = 14;
			this.uiTextBox1.TabStop = false;
			this.uiTextBox1.Text = "uiTextBox1";
			this.uiTextBox1.Value = "uiTextBox1";
			// 
			// cbChangePwd
			// 
			this.cbChangePwd.bindingDataMember = "change_pwd_on_next_login";
			this.cbChangePwd.bindingDataSource = this.tablePolicy;
			this.cbChangePwd.dataType = lib.info.DataType.STRING;
			this.cbChangePwd.Location = new System.Drawing.Point(160, 155);
			this.cbChangePwd.Name = "cbChangePwd";
			this.cbChangePwd.Size = new System.Drawing.Size(146, 16);
			this.cbChangePwd.TabIndex = 15;
			this.cbChangePwd.Text = "=UIViewUser.ChangePwd";
			// 
			// uiNumericTextBox7
			// 
			this.uiNumericTextBox7.bindingDataMember = "pwd_history_size";
			this.uiNumericTextBox7.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox7.DecimalDigits = 0;
			this.uiNumericTextBox7.Location = new System.Drawing.Point(400, 99);
			this.uiNumericTextBox7.Name = "uiNumericTextBox7";
			this.uiNumericTextBox7.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox7.TabIndex = 17;
			this.uiNumericTextBox7.Text = "0";
			this.uiNumericTextBox7.Value = (decimal)0;
			this.uiNumericTextBox7.WordWrap = false;
			// 
			// uiLabel8
			// 
			this.uiLabel8.Location = new System.Drawing.Point(230, 96);
			this.uiLabel8.Name = "uiLabel8";
			this.uiLabel8.Size = new System.Drawing.Size(168, 24);
			this.uiLabel8.TabIndex = 16;
			this.uiLabel8.Text = "=UIViewPasswordPolicy.PwdHistorySize";
			// 
			// cbChangePwdOnAlert
			// 
			this.cbChangePwdOnAlert.bindingDataMember = "change_pwd_on_alert";
			this.cbChangePwdOnAlert.bindingDataSource = this.tablePolicy;
			this.cbChangePwdOnAlert.dataType = lib.info.DataType.STRING;
			this.cbChangePwdOnAlert.Location = new System.Drawing.Point(160, 177);
			this.cbChangePwdOnAlert.Name = "cbChangePwdOnAlert";
			this.cbChangePwdOnAlert.Size = new System.Drawing.Size(234, 16);
			this.cbChangePwdOnAlert.TabIndex = 18;
			this.cbChangePwdOnAlert.Text = "=UIViewPasswordPolicy.ChangePwdOnAlert";
			// 
			// uiNumericTextBox8
			// 
			this.uiNumericTextBox8.bindingDataMember = "inactive_day";
			this.uiNumericTextBox8.bindingDataSource = this.tablePolicy;
			this.uiNumericTextBox8.DecimalDigits = 0;
			this.uiNumericTextBox8.Location = new System.Drawing.Point(160, 99);
			this.uiNumericTextBox8.Name = "uiNumericTextBox8";
			this.uiNumericTextBox8.Size = new System.Drawing.Size(64, 22);
			this.uiNumericTextBox8.TabIndex = 20;
			this.uiNumericTextBox8.Text = "0";
			this.uiNumericTextBox8.Value = (decimal)0;
			this.uiNumericTextBox8.WordWrap = false;
			// 
			// uiLabel9
			// 
			this.uiLabel9.Location = new System.Drawing.Point(8, 99);
			this.uiLabel9.Name = "uiLabel9";
			this.uiLabel9.Size = new System.Drawing.Size(152, 24);
			this.uiLabel9.TabIndex = 19;
			this.uiLabel9.Text = "=UIViewPasswordPolicy.MaxInactiveDay";
			// 
			// uiLabel5
			// 
			this.uiLabel5.Location = new System.Drawing.Point(8, 127);
			this.uiLabel5.Name = "uiLabel5";
			this.uiLabel5.Size = new System.Drawing.Size(152, 24);
			this.uiLabel5.TabIndex = 21;
			this.uiLabel5.Text = "=UIViewPasswordPolicy.AlertDay";
			// 
			// uiLabel10
			// 
			this.uiLabel10.Location = new System.Drawing.Point(230, 124);
			this.uiLabel10.Name = "uiLabel10";
			this.uiLabel10.Size = new System.Drawing.Size(168, 24);
			this.uiLabel10.TabIndex = 22;
			this.uiLabel10.Text = "=UIViewPasswordPolicy.ExpiryDay";
			// 
			// cbCheckPasswordAlphanumeric
			// 
			this.cbCheckPasswordAlphanumeric.bindingDataMember = "change_pwd_with_alphanumeric_only";
			this.cbCheckPasswordAlphanumeric.bindingDataSource = this.tablePolicy;
			this.cbCheckPasswordAlphanumeric.Checked = true;
			this.cbCheckPasswordAlphanumeric.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbCheckPasswordAlphanumeric.dataType = lib.info.DataType.STRING;
			this.cbCheckPasswordAlphanumeric.Location = new System.Drawing.Point(160, 199);
			this.cbCheckPasswordAlphanumeric.Name = "cbCheckPasswordAlphanumeric";
			this.cbCheckPasswordAlphanumeric.Size = new System.Drawing.Size(252, 16);
			this.cbCheckPasswordAlphanumeric.TabIndex = 23;
			this.cbCheckPasswordAlphanumeric.Text = "=UIViewPasswordPolicy.PwdWithAlphaNumeric";
			// 
			// UIViewPasswordPolicy
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.Controls.Add(this.cbCheckPasswordAlphanumeric);
			this.Controls.Add(this.uiLabel10);
			this.Controls.Add(this.uiLabel5);
			this.Controls.Add(this.uiNumericTextBox8);
			this.Controls.Add(this.uiLabel9);
			this.Controls.Add(this.cbChangePwdOnAlert);
			this.Controls.Add(this.uiNumericTextBox7);
			this.Controls.Add(this.uiLabel8);
			this.Controls.Add(this.cbChangePwd);
			this.Controls.Add(this.uiTextBox1);
			this.Controls.Add(this.uiNumericTextBox6);
			this.Controls.Add(this.uiNumericTextBox5);
			this.Controls.Add(this.uiNumericTextBox4);
			this.Controls.Add(this.uiNumericTextBox3);
			this.Controls.Add(this.uiNumericTextBox2);
			this.Controls.Add(this.uiNumericTextBox1);
			this.Controls.Add(this.uiLabel7);
			this.Controls.Add(this.uiLabel4);
			this.Controls.Add(this.uiLabel3);
			this.Controls.Add(this.uiLabel2);
			this.Controls.Add(this.uiLabel1);
			this.Name = "UIViewPasswordPolicy";
			this.Size = new System.Drawing.Size(480, 236);
			this.Controls.SetChildIndex(this.uiLabel1, 0);
			this.Controls.SetChildIndex(this.uiLabel2, 0);
			this.Controls.SetChildIndex(this.uiLabel3, 0);
			this.Controls.SetChildIndex(this.uiLabel4, 0);
			this.Controls.SetChildIndex(this.uiLabel7, 0);
			this.Controls.SetChildIndex(this.uiNumericTextBox1, 0);
			this.Controls.SetChildIndex(this.uiNumericTextBox2, 0);
			this.Controls.SetChildIndex(this.uiNumericTextBox3, 0);
			this.Controls.SetChildIndex(this.uiNumericTextBox4, 0);
			this.Controls.SetChildIndex(this.uiNumericTextBox5, 0);
			this.Controls.SetChildIndex(this.uiNumericTextBox6, 0);
			this.Controls.SetChildIndex(this.uiTextBox1, 0);
			this.Controls.SetChildIndex(this.cbChangePwd, 0);
			this.Controls.SetChildIndex(this.uiLabel8, 0);
			this.Controls.SetChildIndex(this.uiNumericTextBox7, 0);
			this.Controls.SetChildIndex(this.cbChangePwdOnAlert, 0);
			this.Controls.SetChildIndex(this.uiLabel9, 0);
			this.Controls.SetChildIndex(this.uiNumericTextBox8, 0);
			this.Controls.SetChildIndex(this.uiLabel5, 0);
			this.Controls.SetChildIndex(this.uiLabel10, 0);
			this.Controls.SetChildIndex(this.cbCheckPasswordAlphanumeric, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePolicy)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#region Event Handlers

		private void datasetControl_DataSetSaveAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
			// refresh password policy 
			ISecurityService ss = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
			// Reads the first row's policy code, so the table must hold at least one row when a
			// save completes.
			ss.removePasswordPolicyCache(tablePolicy.Rows[0]["policy_code"].ToString());
		}

		#endregion
	}
}
