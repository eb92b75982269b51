/*
 * Lets the user write an email in a hosted form view and send it one of two ways: straight to a
 * mail server named in the system settings, or through a server-side email service.
 * InitializeComponent builds two tabs. The first holds the sender, recipients, subject and body;
 * the second holds attachment paths and the choice of how to send. The toolbar action and the
 * Email button both run one send routine, which copies the text boxes into an Email object.
 * Callers may fill in the recipient and attachments first through the public setters, and
 * initializeUI fills in the sender from the settings.
 */
#pragma warning disable 1591

namespace lib.ui.appform {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using lib.info;
    using lib.service;
    using lib.ui.control;
    using lib.ui.form;
    using lib.util;
    /// <summary>
    /// An UIView.
    /// </summary>
    public class UIViewEmail : UIFunctionFormView {
        /// <summary>
        /// UITabControl.
        /// </summary>
        protected UITabControl uiTabControl1;
        /// <summary>
        /// TabPage.
        /// </summary>
        protected TabPage tabPage1;
        /// <summary>
        /// TabPage.
        /// </summary>
        protected TabPage tabPage2;
        /// <summary>
        /// UITextBox.
        /// </summary>
        protected UITextBox txtCc;
        /// <summary>
        /// UILabel.
        /// </summary>
        protected UILabel uiLabel5;
        /// <summary>
        /// UITextBox.
        /// </summary>
        protected UITextBox txtContent;
        /// <summary>
        /// UITextBox.
        /// </summary>
        protected UITextBox txtSubject;
        /// <summary>
        /// UITextBox.
        /// </summary>
        protected UITextBox txtBcc;
        /// <summary>
        /// UITextBox.
        /// </summary>
        protected UITextBox txtTo;
        /// <summary>
        /// UILabel.
        /// </summary>
        protected UILabel uiLabel4;
        /// <summary>
        /// UILabel.
        /// </summary>
        protected UILabel uiLabel3;
        /// <summary>
        /// UILabel.
        /// </summary>
        protected UILabel uiLabel2;
        /// <summary>
        /// UILabel.
        /// </summary>
        protected UILabel uiLabel1;
        private OpenFileDialog openFileDialog;

        /// <summary>
        /// UITextBox.
        /// </summary>
        protected UITextBox txtAttachment;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Toolbar action listed in customTaskActions; it is created inside the components
        /// container, so Dispose releases it.
        /// </summary>
        private UITaskAction tbEmail;
        /// <summary>
        /// UIButton.
        /// </summary>
        protected UIButton btnEmail;
        /// <summary>
        /// UIButton.
        /// </summary>
        protected UIButton btnCancel;
        /// <summary>
        /// These radio buttons choose how the email is sent, not where files are read from:
        /// rbSendLocal, checked by default, sends through EmailLib, and rbSendServer sends through
        /// the email service.
        /// </summary>
        private UIRadioGroupBox rgSend;
        private UIRadioButton rbSendServer;
        private UIRadioButton rbSendLocal;
		/// <summary>
		/// UITextBox.
		/// </summary>
		protected UITextBox txtFrom;
		/// <summary>
		/// UILabel.
		/// </summary>
		protected UILabel uiLabel6;
		/// <summary>
		/// UIButton.
		/// </summary>
		protected UIButton btnAddAttachment;

        /// <summary>
        /// The constructor.
        /// </summary>
        public UIViewEmail() : base() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Disposing the components container also disposes tbEmail, which was created inside it.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.uiTabControl1 = new lib.ui.control.UITabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.txtFrom = new lib.ui.control.UITextBox();
			this.uiLabel6 = new lib.ui.control.UILabel();
			this.txtCc = new lib.ui.control.UITextBox();
			this.uiLabel5 = new lib.ui.control.UILabel();
			this.txtContent = new lib.ui.control.UITextBox();
			this.txtSubject = new lib.ui.control.UITextBox();
			this.txtBcc = new lib.ui.control.UITextBox();
			this.txtTo = new lib.ui.control.UITextBox();
			this.uiLabel4 = new lib.ui.control.UILabel();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.rgSend = new lib.ui.control.UIRadioGroupBox();
			this.rbSendServer = new lib.ui.control.UIRadioButton();
			this.rbSendLocal = new lib.ui.control.UIRadioButton();
			this.btnAddAttachment = new lib.ui.control.UIButton();
			this.txtAttachment = new lib.ui.control.UITextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.tbEmail = new lib.ui.form.UITaskAction(this.components);
			this.btnEmail = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.uiTabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.rgSend.SuspendLayout();
			this.SuspendLayout();
			// 
			// customTaskActions.actions
			// 
			this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
																					this.tbEmail});
			// 
			// uiTabControl1
			// 
			this.uiTabControl1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
										| System.Windows.Forms.AnchorStyles.Left) 
										| System.Windows.Forms.AnchorStyles.Right);
			this.uiTabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.tabPage1,
																						this.tabPage2});
			this.uiTabControl1.Location = new System.Drawing.Point(8, 8);
			this.uiTabControl1.Name = "uiTabControl1";
			this.uiTabControl1.SelectedIndex = 0;
			this.uiTabControl1.Size = new System.Drawing.Size(464, 344);
			this.uiTabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.txtFrom,
																				   this.uiLabel6,
																				   this.txtCc,
																				   this.uiLabel5,
																				   this.txtContent,
																				   this.txtSubject,
																				   this.txtBcc,
																				   this.txtTo,
																				   this.uiLabel4,
																				   this.uiLabel3,
																				   this.uiLabel2,
																				   this.uiLabel1});
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(456, 318);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "=Mail";
			// 
			// txtFrom
			// 
			this.txtFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFrom.Location = new System.Drawing.Point(64, 8);
			this.txtFrom.Name = "txtFrom";
			this.txtFrom.Size = new System.Drawing.Size(384, 20);
			this.txtFrom.TabIndex = 29;
			this.txtFrom.Text = "";
			// 
			// uiLabel6
			// 
			this.uiLabel6.Location = new System.Drawing.Point(8, 8);
			this.uiLabel6.Name = "uiLabel6";
			this.uiLabel6.Size = new System.Drawing.Size(48, 23);
			this.uiLabel6.TabIndex = 30;
			this.uiLabel6.Text = "=From";
			// 
			// txtCc
			// 
			this.txtCc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCc.Location = new System.Drawing.Point(64, 56);
			this.txtCc.Name = "txtCc";
			this.txtCc.Size = new System.Drawing.Size(384, 20);
			this.txtCc.TabIndex = 1;
			this.txtCc.Text = "";
			// 
			// uiLabel5
			// 
			this.uiLabel5.Location = new System.Drawing.Point(8, 56);
			this.uiLabel5.Name = "uiLabel5";
			this.uiLabel5.Size = new System.Drawing.Size(48, 23);
			this.uiLabel5.TabIndex = 28;
			this.uiLabel5.Text = "=Cc";
			// 
			// txtContent
			// 
			this.txtContent.AcceptsReturn = true;
			this.txtContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtContent.Location = new System.Drawing.Point(8, 144);
			this.txtContent.Multiline = true;
			this.txtContent.Name = "txtContent";
			this.txtContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtContent.Size = new System.Drawing.Size(440, 168);
			this.txtContent.TabIndex = 4;
			this.txtContent.Text = "";
			// 
			// txtSubject
			// 
			this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtSubject.Location = new System.Drawing.Point(64, 104);
			this.txtSubject.Name = "txtSubject";
			this.txtSubject.Size = new System.Drawing.Size(384, 20);
			this.txtSubject.TabIndex = 3;
			this.txtSubject.Text = "";
			// 
			// txtBcc
			// 
			this.txtBcc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtBcc.Location = new System.Drawing.Point(64, 80);
			this.txtBcc.Name = "txtBcc";
			this.txtBcc.Size = new System.Drawing.Size(384, 20);
			this.txtBcc.TabIndex = 2;
			this.txtBcc.Text = "";
			// 
			// txtTo
			// 
			this.txtTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtTo.Location = new System.Drawing.Point(64, 32);
			this.txtTo.Name = "txtTo";
			this.txtTo.Size = new System.Drawing.Size(384, 20);
			this.txtTo.TabIndex = 0;
			this.txtTo.Text = "";
			// 
			// uiLabel4
			// 
			this.uiLabel4.Location = new System.Drawing.Point(8, 128);
			this.uiLabel4.Name = "uiLabel4";
			this.uiLabel4.Size = new System.Drawing.Size(440, 23);
			this.uiLabel4.TabIndex = 26;
			this.uiLabel4.Text = "=Content";
			this.uiLabel4.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// uiLabel3
			// 
			this.uiLabel3.Location = new System.Drawing.Point(8, 104);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(48, 23);
			this.uiLabel3.TabIndex = 23;
			this.uiLabel3.Text = "=Subject";
			// 
			// uiLabel2
			// 
			this.uiLabel2.Location = new System.Drawing.Point(8, 80);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(48, 23);
			this.uiLabel2.TabIndex = 21;
			this.uiLabel2.Text = "=Bcc";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 32);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(48, 23);
			this.uiLabel1.TabIndex = 19;
			this.uiLabel1.Text = "=To";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.rgSend,
																				   this.txtAttachment});
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(456, 318);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "=Attachment";
			// 
			// rgSend
			// 
			this.rgSend.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.rbSendServer,
																				 this.rbSendLocal,
																				 this.btnAddAttachment});
			this.rgSend.Location = new System.Drawing.Point(8, 8);
			this.rgSend.Name = "rgSend";
			this.rgSend.Size = new System.Drawing.Size(328, 48);
			this.rgSend.TabIndex = 30;
			this.rgSend.TabStop = false;
			this.rgSend.Text = "=AttachmentFrom";
			// 
			// rbSendServer
			// 
			this.rbSendServer.Location = new System.Drawing.Point(120, 16);
			this.rbSendServer.Name = "rbSendServer";
			this.rbSendServer.TabIndex = 1;
			this.rbSendServer.Text = "=Server";
			// 
			// rbSendLocal
			// 
			this.rbSendLocal.Checked = true;
			this.rbSendLocal.Location = new System.Drawing.Point(16, 16);
			this.rbSendLocal.Name = "rbSendLocal";
			this.rbSendLocal.TabIndex = 0;
			this.rbSendLocal.TabStop = true;
			this.rbSendLocal.Text = "=LocalMachine";
			// 
			// btnAddAttachment
			// 
			this.btnAddAttachment.Location = new System.Drawing.Point(240, 16);
			this.btnAddAttachment.Name = "btnAddAttachment";
			this.btnAddAttachment.TabIndex = 1;
			this.btnAddAttachment.Text = "=Btn.AddFile";
			this.btnAddAttachment.Click += new System.EventHandler(this.uiButton1_Click);
			// 
			// txtAttachment
			// 
			this.txtAttachment.AcceptsReturn = true;
			this.txtAttachment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAttachment.Location = new System.Drawing.Point(8, 64);
			this.txtAttachment.Multiline = true;
			this.txtAttachment.Name = "txtAttachment";
			this.txtAttachment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtAttachment.Size = new System.Drawing.Size(440, 248);
			this.txtAttachment.TabIndex = 0;
			this.txtAttachment.Text = "";
			// 
			// openFileDialog
			// 
			this.openFileDialog.Multiselect = true;
			// 
			// tbEmail
			// 
			this.tbEmail.imageName = "email.ico";
			this.tbEmail.text = "";
			this.tbEmail.toolTipText = "Email";
			this.tbEmail.ActionPerformed += new System.EventHandler(this.tbEmail_ActionPerformed);
			// 
			// btnEmail
			// 
			this.btnEmail.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnEmail.Location = new System.Drawing.Point(320, 360);
			this.btnEmail.Name = "btnEmail";
			this.btnEmail.TabIndex = 1;
			this.btnEmail.Text = "=Btn.Email";
			this.btnEmail.Click += new System.EventHandler(this.btnEmail_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.Location = new System.Drawing.Point(400, 360);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// UIViewEmail
			// 
			this.autoCreateToolBar = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnEmail,
																		  this.uiTabControl1});
			this.Name = "UIViewEmail";
			this.Size = new System.Drawing.Size(480, 392);
			this.uiTabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.rgSend.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		#endregion
		/// <summary>
		/// Builds the Email from what the boxes hold now and sends it the chosen way; the recipient
		/// fields are passed on as typed, with no splitting or checks here.
		/// </summary>
		private void tbEmail_ActionPerformed(object sender, System.EventArgs e) {
			Email anEmail = new Email();
			anEmail.bcc = txtBcc.Text;
			anEmail.cc = txtCc.Text;
			anEmail.to = txtTo.Text;
			anEmail.subject = txtSubject.Text;
			anEmail.body = txtContent.Text;
			anEmail.from = txtFrom.Text;

			// Each non-empty line is one attachment, so "a.txt\r\n\r\nb.txt\r\n" gives two
			// attachments, "a.txt" and "b.txt".
			foreach(string item in txtAttachment.Lines) {
				if (!Library.isEmpty(item)) anEmail.attachments.Add(item);
			}

			// Sending locally reads the "email_server" system setting and passes it to
			// EmailLib.send; sending by server looks up the EMAIL service through
			// ObjectRepository.
			if (rbSendLocal.Checked) {
				EmailLib.send(ClientInfo.systemSetting()["email_server"].ToString(), anEmail);
			} else if (rbSendServer.Checked) {
				IEmailService emailService = (IEmailService)ObjectRepository.getServerService(ServiceNames.EMAIL);
				emailService.sendEmail(anEmail);
			}
			// Reached only if sending returns without an exception; after the message, the hosting
			// form gets DialogResult OK.
			ClientLib.showMessage(this, ClientInfo.msg("Msg.EmailCompleted"));
			this.FindForm().DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The dialog allows several files at once, and each full path is added on its own line
		/// after whatever the box already holds.
		/// </summary>
		private void uiButton1_Click(object sender, System.EventArgs e) {
			
			if (openFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK) {
				string[] fileNames = openFileDialog.FileNames;
				foreach(string item in fileNames) {
					txtAttachment.AppendText(item + Environment.NewLine);
				}
			}
		}

		/// <summary>
		/// Replaces the To text rather than adding to it.
		/// </summary>
		public void setToEmail(string a_data) {
			txtTo.Text = a_data;
		}

		/// <summary>
		/// Replaces the whole attachment list; the send routine later reads it as one path per
		/// line.
		/// </summary>
		public void setAttachment(string a_data) {
			txtAttachment.Text = a_data;
		}

		/// <summary>
		/// Runs the same send routine as the toolbar action.
		/// </summary>
		private void btnEmail_Click(object sender, System.EventArgs e) {
			tbEmail_ActionPerformed(sender, e);
		}

		/// <summary>
		/// Runs after the base setup and overwrites the From box with the "email_from" system
		/// setting.
		/// </summary>
		public override void initializeUI() {
			base.initializeUI ();
			txtFrom.Text = ClientInfo.systemSetting()["email_from"].ToString();
		}

		/// <summary>
		/// Marks the hosting form as cancelled and then disposes it.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e) {
			this.FindForm().DialogResult = DialogResult.Cancel;
			this.FindForm().Dispose();
		}


    }
}
#pragma warning restore 1591
