/*
 * Shows alerts one at a time and queues any that arrive while one is on screen. The first addAlert
 * creates the queue and displays its message directly; later ones are queued. The button reads
 * "Next (n)" while n messages wait and "Close" once none are left. Three alerts give: first shown
 * with "Next (2)", then a click shows the second with "Next (1)", then the third with "Close", and
 * a further click closes the form.
 */
namespace lib.ui.appform
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections;

	using lib.util; 
	using lib.ui ; 
	using lib.ui.form ;
	using lib.ui.control ; 
	using lib.info ;
	using System.Collections.Generic;

	public class UIViewAlertDialog : UIFunctionFormView
	{
		Queue<string> msgQueue;
		private System.ComponentModel.IContainer components;
		private UIButton btnClose ;
		private UIPictureBox uiPictureBox1;
		private System.Windows.Forms.Timer timer;
		private UITextBox lblMsg ; 


		public UIViewAlertDialog(  ) : base()
		{
			InitializeComponent();
		}
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			if (msgQueue != null && msgQueue.Count > 0)
			{
				lblMsg.Text = msgQueue.Dequeue();
				setButtonStatus();
			}
			else
			{
				closeForm();
			}
		}

		public void addAlert(string a_msg)
		{
			// Each message is prefixed with its local arrival time on a line of its own.
			string sendTime = "(" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ")" + Environment.NewLine;
			string msg = sendTime + a_msg;
			if (msgQueue == null)
			{
				msgQueue = new Queue<string>();
				lblMsg.Text = msg;
			}
			else
			{
				msgQueue.Enqueue(msg);
			}
			setButtonStatus();

		}

		private void setButtonStatus()
		{
			if (msgQueue != null && msgQueue.Count > 0)
			{
				btnClose.Text = ClientInfo.msg("Btn.Next") + " ("+msgQueue.Count +")";
			}
			else
				btnClose.Text = ClientInfo.msg("Btn.Close");
		}

		private void debugOut( object a_msg, params object[] a_param )
		{
			Library.debugOut( this, a_msg, a_param ) ;
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			this.FindForm();
		}

		private void lblMsg_Enter(object sender, System.EventArgs e)
		{
			// Focus is moved to the button so the read-only message box never keeps the caret.
			btnClose.Focus();
		}



		/// <summary>
		/// 清除任何使用中的資源。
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

		#region Windows Form Designer generated code
		/// <summary>
		/// 此為設計工具所需的方法，請勿使用程式碼編輯器進行變更。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewAlertDialog));
			this.btnClose = new lib.ui.control.UIButton();
			this.uiPictureBox1 = new lib.ui.control.UIPictureBox();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.lblMsg = new lib.ui.control.UITextBox();
			((System.ComponentModel.ISupportInitialize)(this.uiPictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnClose.imageSize = new System.Drawing.Size(24, 24);
			this.btnClose.Location = new System.Drawing.Point(191, 138);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(90, 30);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "=Btn.Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// uiPictureBox1
			// 
			this.uiPictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("uiPictureBox1.Image")));
			this.uiPictureBox1.imageSize = new System.Drawing.Size(24, 24);
			this.uiPictureBox1.Location = new System.Drawing.Point(12, 19);
			this.uiPictureBox1.Name = "uiPictureBox1";
			this.uiPictureBox1.Size = new System.Drawing.Size(63, 58);
			this.uiPictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.uiPictureBox1.TabIndex = 3;
			this.uiPictureBox1.TabStop = false;
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 1000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// lblMsg
			// 
			this.lblMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblMsg.Location = new System.Drawing.Point(81, 19);
			this.lblMsg.Multiline = true;
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.ReadOnly = true;
			this.lblMsg.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.lblMsg.selectOnEntry = false;
			this.lblMsg.Size = new System.Drawing.Size(384, 113);
			this.lblMsg.TabIndex = 4;
			this.lblMsg.TabStop = false;
			this.lblMsg.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.lblMsg.Enter += new System.EventHandler(this.lblMsg_Enter);
			// 
			// UIViewAlertDialog
			// 
			this.autoCreateToolBar = false;
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.uiPictureBox1);
			this.Controls.Add(this.btnClose);
			this.Name = "UIViewAlertDialog";
			this.Size = new System.Drawing.Size(479, 185);
			this.Controls.SetChildIndex(this.btnClose, 0);
			this.Controls.SetChildIndex(this.uiPictureBox1, 0);
			this.Controls.SetChildIndex(this.lblMsg, 0);
			((System.ComponentModel.ISupportInitialize)(this.uiPictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion


	}
}
