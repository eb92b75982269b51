/*
 * Edits one remark in three language variants, English, Traditional and Simplified Chinese, each
 * on its own tab. loadNames parses an XML string through Names and fills the three text boxes, and
 * saveNamesToXml reads them back into a new Names and serializes it. OK and Cancel do not close
 * anything themselves: they set the DialogResult of the form hosting this view. Escape is routed
 * through the FormKeyDown event to the Cancel button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using lib.ui.control;
using lib.util;

namespace lib.ui.form
{
	/// <summary>
	/// Summary description for ViewOtherLanguageRemark.
	/// </summary>
	public class UIViewOtherLanguageRemark : UIView
	{
		private UIButton txtOK;
		private UIButton btnCancel;
		private UITabControl uiTabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private UITextBox txtEng;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private UITextBox txtBig5;
		private UITextBox txtGb;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UIViewOtherLanguageRemark()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			this.txtOK = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.uiTabControl1 = new lib.ui.control.UITabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.txtEng = new lib.ui.control.UITextBox();
			this.txtBig5 = new lib.ui.control.UITextBox();
			this.txtGb = new lib.ui.control.UITextBox();
			this.uiTabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtOK
			// 
			this.txtOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.txtOK.imageSize = new System.Drawing.Size(24, 24);
			this.txtOK.Location = new System.Drawing.Point(321, 279);
			this.txtOK.Name = "txtOK";
			this.txtOK.Size = new System.Drawing.Size(75, 28);
			this.txtOK.TabIndex = 6;
			this.txtOK.Text = "=Btn.OK";
			this.txtOK.Click += new System.EventHandler(this.txtOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(405, 279);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 28);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// uiTabControl1
			// 
			this.uiTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiTabControl1.Controls.Add(this.tabPage1);
			this.uiTabControl1.Controls.Add(this.tabPage2);
			this.uiTabControl1.Controls.Add(this.tabPage3);
			this.uiTabControl1.Location = new System.Drawing.Point(15, 3);
			this.uiTabControl1.Name = "uiTabControl1";
			this.uiTabControl1.SelectedIndex = 0;
			this.uiTabControl1.Size = new System.Drawing.Size(465, 270);
			this.uiTabControl1.TabIndex = 8;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.txtEng);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(457, 245);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "English";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.txtBig5);
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(457, 245);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "繁體中文";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.txtGb);
			this.tabPage3.Location = new System.Drawing.Point(4, 21);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(268, 79);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "简体中文";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// txtEng
			// 
			this.txtEng.AcceptsReturn = true;
			this.txtEng.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtEng.Location = new System.Drawing.Point(3, 3);
			this.txtEng.Multiline = true;
			this.txtEng.Name = "txtEng";
			this.txtEng.Size = new System.Drawing.Size(451, 239);
			this.txtEng.TabIndex = 4;
			// 
			// txtBig5
			// 
			this.txtBig5.AcceptsReturn = true;
			this.txtBig5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtBig5.Location = new System.Drawing.Point(3, 3);
			this.txtBig5.Multiline = true;
			this.txtBig5.Name = "txtBig5";
			this.txtBig5.Size = new System.Drawing.Size(451, 239);
			this.txtBig5.TabIndex = 5;
			// 
			// txtGb
			// 
			this.txtGb.AcceptsReturn = true;
			this.txtGb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtGb.Location = new System.Drawing.Point(0, 0);
			this.txtGb.Multiline = true;
			this.txtGb.Name = "txtGb";
			this.txtGb.Size = new System.Drawing.Size(268, 79);
			this.txtGb.TabIndex = 6;
			// 
			// UIViewOtherLanguageRemark
			// 
			this.Controls.Add(this.uiTabControl1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtOK);
			this.Name = "UIViewOtherLanguageRemark";
			this.Size = new System.Drawing.Size(496, 324);
			this.FormKeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewOtherLanguageRemark_FormKeyDown);
			this.uiTabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal host form closes it and returns Cancel to the caller
			// of ShowDialog.
			this.FindForm().DialogResult = DialogResult.Cancel;
		}

		private void txtOK_Click(object sender, System.EventArgs e)
		{
			this.FindForm().DialogResult = DialogResult.OK;
		}

		private void ViewOtherLanguageRemark_FormKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape)
			{
				// PerformClick reuses the Cancel handler, so Escape and the Cancel button give the
				// same result.
				btnCancel.PerformClick();
			}
		}
      
		/// <summary>
		/// Only the big5, eng and gb values of the parsed Names are shown; the boxes are
		/// overwritten, not appended to.
		/// </summary>
		public void loadNames(string a_xml)
		{
			Names names = new Names(a_xml);
		
			txtBig5.Text = names.big5;
			txtEng.Text = names.eng;
			txtGb.Text = names.gb;
		}

		/// <summary>
		/// Builds a fresh Names from the current box texts, so the result reflects only what the
		/// three tabs hold now.
		/// </summary>
		public string saveNamesToXml()
		{
			Names names = new Names();

			names.big5 = txtBig5.Text;
			names.eng = txtEng.Text;
			names.gb = txtGb.Text;
		
			return names.toXml();
		}
	}
}
