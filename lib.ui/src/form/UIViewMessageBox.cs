/*
 * A message view with a read-only scrolling text box and either an OK button or a Yes/No pair.
 * Each button sets the hosting form's DialogResult. It starts in OK mode, and setButton switches
 * the mode. Escape clicks OK when OK is shown and otherwise clicks No.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using lib.ui.control;

namespace lib.ui.form
{
	public class UIViewMessageBox : UIView
	{
		private lib.ui.control.UIButton btnYes;
		private lib.ui.control.UIButton btnNo;
		private lib.ui.control.UIButton btnOK;
		private System.Windows.Forms.TextBox txtBoxMessage;
		private System.ComponentModel.Container components = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIViewMessageBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Makes OK the default mode until setButton is called again.
			setButton( MessageBoxButtons.OK);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.btnYes = new lib.ui.control.UIButton();
			this.btnNo = new lib.ui.control.UIButton();
			this.txtBoxMessage = new System.Windows.Forms.TextBox();
			this.btnOK = new lib.ui.control.UIButton();
			this.SuspendLayout();
			//
			// btnYes
			//
			this.btnYes.Anchor = (System.Windows.Forms.AnchorStyles.Bottom);
			this.btnYes.imageSize = new System.Drawing.Size(24, 24);
			this.btnYes.Location = new System.Drawing.Point(16, 480);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new System.Drawing.Size(75, 23);
			this.btnYes.TabIndex = 1;
			this.btnYes.Text = "=Lookup.YESNO.Y";
			this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
			//
			// btnNo
			//
			this.btnNo.Anchor = (System.Windows.Forms.AnchorStyles.Bottom);
			this.btnNo.imageSize = new System.Drawing.Size(24, 24);
			this.btnNo.Location = new System.Drawing.Point(140, 480);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new System.Drawing.Size(75, 23);
			this.btnNo.TabIndex = 2;
			this.btnNo.Text = "=Lookup.YESNO.N";
			this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
			//
			// txtBoxMessage
			//
			this.txtBoxMessage.AcceptsReturn = true;
			this.txtBoxMessage.AcceptsTab = true;
			this.txtBoxMessage.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.txtBoxMessage.Location = new System.Drawing.Point(16, 16);
			this.txtBoxMessage.Multiline = true;
			this.txtBoxMessage.Name = "txtBoxMessage";
			this.txtBoxMessage.ReadOnly = true;
			this.txtBoxMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtBoxMessage.Size = new System.Drawing.Size(449, 449);
			this.txtBoxMessage.TabIndex = 0;
			//
			// btnOK
			//
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom);
			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(390, 480);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// UIViewMessageBox
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtBoxMessage);
			this.Controls.Add(this.btnNo);
			this.Controls.Add(this.btnYes);
			this.Name = "UIViewMessageBox";
			this.Size = new System.Drawing.Size(480, 520);
			this.FormKeyDown += new System.Windows.Forms.KeyEventHandler(this.UIViewMessageBoxInput_FormKeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Hides a base member of the same name and can only be set. A null value throws, because
		/// Replace is called on it.
		/// </summary>
		public new string messageText 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A bare "\n", as in "a\nb", becomes Environment.NewLine so the multiline text box
				// shows a real line break.
				txtBoxMessage.Text = value.Replace("\r\n","\n").Replace("\n",Environment.NewLine);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnNo_Click(object sender, System.EventArgs e)
		{
			FindForm().DialogResult = DialogResult.No;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnYes_Click(object sender, System.EventArgs e)
		{
			FindForm().DialogResult = DialogResult.Yes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			FindForm().DialogResult = DialogResult.OK;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UIViewMessageBoxInput_FormKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyData equals Escape only with no modifier keys held. Escape never answers Yes.
			if (e.KeyData == Keys.Escape)
			{
				if (btnOK.Visible)
				{
					btnOK.PerformClick();
				}
				else
				{
					btnNo.PerformClick();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setButton( MessageBoxButtons a_buttons)
		{
			// Only OK and YesNo show buttons; any other value, such as OKCancel, hides all three.
			btnOK.Visible = a_buttons == MessageBoxButtons.OK;
			btnYes.Visible = a_buttons == MessageBoxButtons.YesNo;
			btnNo.Visible = a_buttons == MessageBoxButtons.YesNo;
		}
	}
}
