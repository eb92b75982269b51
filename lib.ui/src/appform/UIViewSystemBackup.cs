/*
 * Asks the user to confirm, then tells the current database engine to run a backup, and reports
 * completion using the button's own caption in the message. The button handler is the only path
 * through this view, and the view holds no data of its own.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using lib.util;
using lib.info;
using lib.ui.form;

namespace lib.ui.appform
{
	public class UIViewSystemBackup : UIFunctionFormView
	{
		private lib.ui.control.UIButton btnBackup;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public UIViewSystemBackup()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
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
		private void InitializeComponent()
		{
            this.btnBackup = new lib.ui.control.UIButton();
            this.SuspendLayout();
            //
            // btnBackup
            //
            this.btnBackup.imageSize = new System.Drawing.Size(24, 24);
            this.btnBackup.Location = new System.Drawing.Point(148, 40);
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Size = new System.Drawing.Size(75, 28);
            this.btnBackup.TabIndex = 0;
            this.btnBackup.Text = "=Btn.Backup";
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            //
            // UIViewSystemBackup
            //
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.btnBackup});
            this.Name = "UIViewSystemBackup";
            this.Size = new System.Drawing.Size(376, 100);
            this.ResumeLayout(false);

        }
		#endregion

		private void btnBackup_Click(object sender, System.EventArgs e)
		{
			// Any answer other than Yes leaves the database untouched and shows no message.
			if(ClientLib.showConfirm(this, ClientInfo.msg("Msg.AskContinue"), MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				// Cursor.Current holds only while this handler runs; Windows Forms restores the
				// cursor once control returns to the message loop.
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                ClientInfo.CurrentDBEngine.backupDb();
				ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", this.btnBackup.Text));
			}
		}
	}
}
