/*
 * Dialog view for choosing a desktop profile: setData shows a message and fills the combo with the
 * user's profile names. getProfileName then returns null for the Default choice, or the combo text
 * otherwise. The OK button validates before closing the host form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using lib.ui.control;
using lib.exception;
using lib.util;
using lib.info;
using lib.data;

namespace lib.ui.appform {
	public class UIViewUserDesktopProfile : UIView {
		public UIViewUserDesktopProfile() {
			InitializeComponent();
		}

		/// <summary>
		/// When a_select_profile_only is true, the combo becomes a DropDownList, so only listed
		/// names can be chosen. The first name is preselected if any exist. When it is false, free
		/// text may also be typed.
		/// </summary>
		public void setData(string a_msg, string a_user, bool a_select_profile_only) {
			lblMsg.Text = a_msg;
			// retrieve profile list
			ParameterRow _param = new ParameterRow();
			_param.addParameter("user_code", a_user);
			DataTable _dt = ClientInfo.CurrentDBEngine.retrieveTable("UIViewUserDesktopProfile.GetProfile", _param);
			foreach (DataRow _dr in _dt.Rows) {
				txtOtherProfile.Items.Add(_dr["profile_name"].ToString());
			}
			if (a_select_profile_only) {
				txtOtherProfile.DropDownStyle = ComboBoxStyle.DropDownList;
				if (txtOtherProfile.Items.Count > 0) {
					txtOtherProfile.SelectedIndex = 0;
				}
			}
		}

		public string getProfileName() {
			// A null result stands for the default profile, not for an empty name.
			if (rbDefault.Checked) { return null; }
			return txtOtherProfile.Text;
		}

		#region UI
		private void btnOK_Click(object sender, EventArgs e) {
			// Choosing Other with an empty name throws an AppException instead of closing, so the
			// form stays open.
			if (!rbDefault.Checked && Library.isEmpty(txtOtherProfile.Text)) {
				throw new AppException("Error.NullValue", rbOther.Text);
			}

			FindForm().DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e) {
			FindForm().DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Focusing the combo selects Other, so getProfileName returns the combo text rather than
		/// null.
		/// </summary>
		private void txtOtherProfile_Enter(object sender, EventArgs e) {
			rbOther.Checked = true;
		}

		/// <summary>
		/// Typed characters are upper-cased as they are entered; text set in code is left
		/// unchanged.
		/// </summary>
		private void txtOtherProfile_KeyPress(object sender, KeyPressEventArgs e) {
			e.KeyChar = char.ToUpper(e.KeyChar);
		}

        #region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		private IContainer components;

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.btnOK = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.uiRadioGroupBox1 = new lib.ui.control.UIRadioGroupBox();
			this.txtOtherProfile = new lib.ui.control.UIWinCombo();
			this.rbOther = new lib.ui.control.UIRadioButton();
			this.rbDefault = new lib.ui.control.UIRadioButton();
			this.lblMsg = new lib.ui.control.UILabel();
			this.uiRadioGroupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(124, 117);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 32);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(227, 117);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 32);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// uiRadioGroupBox1
			// 
			this.uiRadioGroupBox1.Controls.Add(this.txtOtherProfile);
			this.uiRadioGroupBox1.Controls.Add(this.rbOther);
			this.uiRadioGroupBox1.Controls.Add(this.rbDefault);
			this.uiRadioGroupBox1.Location = new System.Drawing.Point(20, 40);
			this.uiRadioGroupBox1.Name = "uiRadioGroupBox1";
			this.uiRadioGroupBox1.Size = new System.Drawing.Size(383, 71);
			this.uiRadioGroupBox1.TabIndex = 2;
			this.uiRadioGroupBox1.TabStop = false;
			this.uiRadioGroupBox1.Text = "=DesktopProfile";
			// 
			// txtOtherProfile
			// 
			this.txtOtherProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.txtOtherProfile.FormattingEnabled = true;
			this.txtOtherProfile.Location = new System.Drawing.Point(161, 41);
			this.txtOtherProfile.MaxLength = 20;
			this.txtOtherProfile.Name = "txtOtherProfile";
			this.txtOtherProfile.Size = new System.Drawing.Size(204, 21);
			this.txtOtherProfile.TabIndex = 2;
			this.txtOtherProfile.Enter += new System.EventHandler(this.txtOtherProfile_Enter);
			this.txtOtherProfile.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtOtherProfile_KeyPress);
			// 
			// rbOther
			// 
			this.rbOther.AutoSize = true;
			this.rbOther.Location = new System.Drawing.Point(20, 42);
			this.rbOther.Name = "rbOther";
			this.rbOther.Size = new System.Drawing.Size(134, 17);
			this.rbOther.TabIndex = 1;
			this.rbOther.TabStop = true;
			this.rbOther.Text = "[DesktopProfile] [Code]";
			this.rbOther.UseVisualStyleBackColor = true;
			// 
			// rbDefault
			// 
			this.rbDefault.AutoSize = true;
			this.rbDefault.Location = new System.Drawing.Point(20, 19);
			this.rbDefault.Name = "rbDefault";
			this.rbDefault.Size = new System.Drawing.Size(71, 17);
			this.rbDefault.TabIndex = 0;
			this.rbDefault.TabStop = true;
			this.rbDefault.Text = "=(Default)";
			this.rbDefault.UseVisualStyleBackColor = true;
			// 
			// lblMsg
			// 
			this.lblMsg.Location = new System.Drawing.Point(17, 13);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(386, 23);
			this.lblMsg.TabIndex = 3;
			this.lblMsg.Text = "uiLabel1";
			this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// UIViewUserDesktopProfile
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.uiRadioGroupBox1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Name = "UIViewUserDesktopProfile";
			this.Size = new System.Drawing.Size(422, 167);
			this.uiRadioGroupBox1.ResumeLayout(false);
			this.uiRadioGroupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private UIButton btnOK;
		private UIButton btnCancel;
		private UIRadioGroupBox uiRadioGroupBox1;
		private UIRadioButton rbOther;
		private UIRadioButton rbDefault;
		private UILabel lblMsg;
		private UIWinCombo txtOtherProfile;
		#endregion

		#endregion
	}
}
