/*
 * Shows a message and closes itself after a countdown. The timer is not enabled at construction;
 * it starts only when setTimeToClose is called. Each one-second tick writes the remaining seconds
 * on the button and closes the form at zero. The close button also closes it at any time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using lib.util ; 
using lib.ui ; 
using lib.ui.form ;
using lib.ui.control ; 
using lib.info ;
using System.Data.Common;

namespace lib.ui.appform
{
	public class UIViewAutoCloseDialog : UIView 
	{
		private UIButton btnClose;
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;
		private UILabel lblMessage;
		private int timeToClose = 5;

		public UIViewAutoCloseDialog() : base()
		{
			InitializeComponent();
		}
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

		#region Windows Form Designer generated code
		/// <summary>
		/// 此為設計工具所需的方法，請勿使用程式碼編輯器進行變更。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnClose = new lib.ui.control.UIButton();
			this.lblMessage = new lib.ui.control.UILabel();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.imageSize = new System.Drawing.Size(24, 24);
			this.btnClose.Location = new System.Drawing.Point(88, 72);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 24);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "=Btn.Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(12, 8);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(232, 60);
			this.lblMessage.TabIndex = 1;
			this.lblMessage.Text = "";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// timer
			// 
			this.timer.Interval = 1000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// UIViewAutoCloseDialog
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lblMessage,
            this.btnClose});
			this.Name = "UIViewAutoCloseDialog";
			this.Size = new System.Drawing.Size(256, 108);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			closeForm();
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			// With setTimeToClose(3), the ticks show 3, 2, 1 and 0, closing on the fourth tick,
			// about four seconds after starting. A negative start value never equals zero, so the
			// dialog then does not close by itself.
			btnClose.Text = ClientInfo.msg("Btn.Close") +"( "+timeToClose + " )";
			if (timeToClose == 0)
				closeForm();

			timeToClose--;

		}

		public void setMessage(string a_msg)
		{
			lblMessage.Text = a_msg;
		}

		public void setTimeToClose(int a_sec)
		{
			timeToClose = a_sec;
			timer.Start();
		}

	}
}
