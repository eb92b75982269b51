using System;
using System.Drawing;
using System.Windows.Forms;
using lib.util ; 
using lib.ui ; 
using lib.ui.form ;
using lib.ui.control ; 

namespace lib.ui.appform
{
	/// <summary>
	/// Dialog that shows a web page in a browser view, with an OK button. setUrl passes the address
	/// to UIViewBrowser.gotoURL.
	/// </summary>
	public class UIViewBrowerPageDialog : UIView
	{
		private UIButton btnOK;
		private UIViewBrowser browser;
		private System.ComponentModel.Container components = null;

		public UIViewBrowerPageDialog() : base()
		{
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// 此為設計工具所需的方法，請勿使用程式碼編輯器進行變更。
		/// </summary>
		private void InitializeComponent()
		{
			this.browser = new UIViewBrowser();
			this.btnOK = new lib.ui.control.UIButton();
			this.SuspendLayout();
			// 
			// browser
			// 
			this.browser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.browser.Location = new System.Drawing.Point(8, 8);
			this.browser.Name = "browser";
			this.browser.Size = new System.Drawing.Size(620, 260);
			this.browser.TabIndex = 13;
			this.browser.Tag = "";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(552, 272);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 14;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// UIViewBrowerPageDialog
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btnOK,
            this.browser});
			this.Name = "UIViewBrowerPageDialog";
			this.Size = new System.Drawing.Size(636, 308);
			this.ResumeLayout(false);

		}
		#endregion
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on the hosting form closes it when it was opened with
			// ShowDialog. FindForm returns null when the view is not on a form, which would throw
			// here.
			this.FindForm().DialogResult= DialogResult.OK;
		}

		public void setUrl(String a_url)
		{
			browser.gotoURL(a_url);
		}
	}
}
