/*
 * Lets the user enter a fax number list and a text, attach files, and send the fax one of two
 * ways: straight to a fax server named in the system settings, or through a server-side fax
 * service. The first tab holds the number and subject boxes; the second holds the attachment paths
 * and the choice of how to send. The toolbar action and the Fax button both run one send routine.
 * It refuses an empty number and turns a missing file into an application error. Callers may fill
 * in the number and attachments first through the public setters.
 */
#pragma warning disable 1591

namespace lib.ui.appform {
    using System;
    using System.IO;
    using System.Windows.Forms;

    using lib.exception;
    using lib.info;
    using lib.service;
    using lib.ui.control;
    using lib.ui.form;
    using lib.util;

    /// <summary>
    /// An UIView.
    /// </summary>
    public class UIViewFax : UIFunctionFormView {
        /// <summary>
        /// UITabControl.
        /// </summary>
        protected UITabControl uiTabControl1;
        /// <summary>
        /// TabPage.
        /// </summary>
        protected TabPage tabPage1;
        /// <summary>
        /// UITextBox.
        /// </summary>
        protected UITextBox txtSubject;
        /// <summary>
        /// UITextBox.
        /// </summary>
        protected UITextBox txtTo;
        /// <summary>
        /// UILabel.
        /// </summary>
        protected UILabel uiLabel3;
        /// <summary>
        /// UILabel.
        /// </summary>
        protected UILabel uiLabel1;
        private OpenFileDialog openFileDialog;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Toolbar action created inside the components container, so Dispose releases it along
        /// with the container.
        /// </summary>
        private UITaskAction tbFax;
        /// <summary>
        /// UILabel.
        /// </summary>
        protected UILabel uiLabel2;
    	private System.Windows.Forms.TabPage tabPage2;
    	/// <summary>
    	/// UIButton.
    	/// </summary>
    	protected UIButton btnAddAttachment;
		/// <summary>
		/// UITextBox.
		/// </summary>
		protected UITextBox txtAttachment;
		/// <summary>
		/// UIButton.
		/// </summary>
		protected UIButton btnCancel;
		private UIRadioGroupBox rgSend;
		private UIRadioButton rbSendServer;
		private UIRadioButton rbSendLocal;
		/// <summary>
		/// UIButton.
		/// </summary>
		protected UIButton btnFax;

        /// <summary>
        /// The constructor.
        /// </summary>
        public UIViewFax() : base() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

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
			this.tbFax = new lib.ui.form.UITaskAction(this.components);
			this.uiTabControl1 = new lib.ui.control.UITabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.txtSubject = new lib.ui.control.UITextBox();
			this.txtTo = new lib.ui.control.UITextBox();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.rgSend = new lib.ui.control.UIRadioGroupBox();
			this.rbSendServer = new lib.ui.control.UIRadioButton();
			this.rbSendLocal = new lib.ui.control.UIRadioButton();
			this.btnAddAttachment = new lib.ui.control.UIButton();
			this.txtAttachment = new lib.ui.control.UITextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.btnCancel = new lib.ui.control.UIButton();
			this.btnFax = new lib.ui.control.UIButton();
			this.uiTabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.rgSend.SuspendLayout();
			this.SuspendLayout();
			// 
			// customTaskActions.actions
			// 
			this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
																					this.tbFax});
			// 
			// tbFax
			// 
			this.tbFax.imageName = "fax.ico";
			this.tbFax.text = "";
			this.tbFax.toolTipText = "Fax";
			this.tbFax.ActionPerformed += new System.EventHandler(this.tbFax_ActionPerformed);
			// 
			// uiTabControl1
			// 
			this.uiTabControl1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.uiTabControl1.Controls.Add(this.tabPage1);
			this.uiTabControl1.Controls.Add(this.tabPage2);
			this.uiTabControl1.Location = new System.Drawing.Point(8, 8);
			this.uiTabControl1.Name = "uiTabControl1";
			this.uiTabControl1.SelectedIndex = 0;
			this.uiTabControl1.Size = new System.Drawing.Size(456, 304);
			this.uiTabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.uiLabel2,
																				   this.txtSubject,
																				   this.txtTo,
																				   this.uiLabel3,
																				   this.uiLabel1});
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(448, 278);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "=Fax";
			// 
			// uiLabel2
			// 
			this.uiLabel2.Location = new System.Drawing.Point(80, 32);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(360, 23);
			this.uiLabel2.TabIndex = 32;
			this.uiLabel2.Text = "(Fax1=Name1;Fax2=Name2;...)";
			this.uiLabel2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// txtSubject
			// 
			this.txtSubject.AcceptsReturn = true;
			this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtSubject.Location = new System.Drawing.Point(8, 64);
			this.txtSubject.Multiline = true;
			this.txtSubject.Name = "txtSubject";
			this.txtSubject.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtSubject.Size = new System.Drawing.Size(432, 200);
			this.txtSubject.TabIndex = 4;
			this.txtSubject.Text = "";
			// 
			// txtTo
			// 
			this.txtTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtTo.Location = new System.Drawing.Point(80, 8);
			this.txtTo.Name = "txtTo";
			this.txtTo.Size = new System.Drawing.Size(360, 20);
			this.txtTo.TabIndex = 0;
			this.txtTo.Text = "";
			// 
			// uiLabel3
			// 
			this.uiLabel3.Location = new System.Drawing.Point(8, 48);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(432, 23);
			this.uiLabel3.TabIndex = 23;
			this.uiLabel3.Text = "=Subject";
			this.uiLabel3.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(24, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(56, 23);
			this.uiLabel1.TabIndex = 19;
			this.uiLabel1.Text = "=FaxNo";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.rgSend,
																				   this.txtAttachment});
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(448, 278);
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
			this.rgSend.Size = new System.Drawing.Size(312, 48);
			this.rgSend.TabIndex = 35;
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
			this.btnAddAttachment.Location = new System.Drawing.Point(224, 16);
			this.btnAddAttachment.Name = "btnAddAttachment";
			this.btnAddAttachment.TabIndex = 3;
			this.btnAddAttachment.Text = "=Btn.AddFile";
			this.btnAddAttachment.Click += new System.EventHandler(this.btnAddAttachment_Click);
			// 
			// txtAttachment
			// 
			this.txtAttachment.AcceptsReturn = true;
			this.txtAttachment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAttachment.Location = new System.Drawing.Point(4, 64);
			this.txtAttachment.Multiline = true;
			this.txtAttachment.Name = "txtAttachment";
			this.txtAttachment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtAttachment.Size = new System.Drawing.Size(440, 200);
			this.txtAttachment.TabIndex = 2;
			this.txtAttachment.Text = "";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.Location = new System.Drawing.Point(384, 320);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnFax
			// 
			this.btnFax.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnFax.Location = new System.Drawing.Point(304, 320);
			this.btnFax.Name = "btnFax";
			this.btnFax.TabIndex = 3;
			this.btnFax.Text = "=Btn.Fax";
			this.btnFax.Click += new System.EventHandler(this.btnFax_Click);
			// 
			// UIViewFax
			// 
			this.autoCreateToolBar = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnFax,
																		  this.uiTabControl1});
			this.Name = "UIViewFax";
			this.Size = new System.Drawing.Size(472, 352);
			this.uiTabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.rgSend.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		#endregion

        /// <summary>
        /// Passes the message to Library.debugOut with this view as the source.
        /// </summary>
        private void debugOut(object a_msg, params object[] a_param) { Library.debugOut(this, a_msg, a_param); }

      /// <summary>
      /// Builds a Fax from the boxes and sends it; the number text goes on as typed, in the
      /// "(Fax1=Name1;...)" form the label shows, and is not parsed here.
      /// </summary>
      private void tbFax_ActionPerformed(object sender, System.EventArgs e) {
			try {
				// An empty number throws AppException "Error.NoFaxNumber" before anything is sent,
				// so DialogResult stays unset.
				if (!Library.isEmpty(txtTo.Text)) {
					Fax aFax = new Fax();
					aFax.to = txtTo.Text;
					aFax.subject = txtSubject.Text;

					// Each non-empty line becomes one attachment path; blank lines are skipped.
					foreach(string item in txtAttachment.Lines) {
						if (!Library.isEmpty(item)) aFax.attachments.Add(item);
					}

					// Sending locally reads the "fax_server" system setting for FaxLib.send;
					// sending by server looks up the FAX service through ObjectRepository.
					if (rbSendLocal.Checked) {
						FaxLib.send(ClientInfo.systemSetting()["fax_server"].ToString(), aFax);
					} else if (rbSendServer.Checked) {
						IFaxService faxService = (IFaxService)ObjectRepository.getServerService(ServiceNames.FAX);
						faxService.send(aFax);
					}
					ClientLib.showMessage(this, ClientInfo.msg("Msg.FaxCompleted"));
				} else {
					throw new AppException("Error.NoFaxNumber");
				}
				this.FindForm().DialogResult = DialogResult.OK;
			} catch (FileNotFoundException) {
				// A FileNotFoundException from anywhere in the try block is thrown again as
				// AppException "Error.NoFile".
				throw new AppException("Error.NoFile");
			}
      }

      /// <summary>
      /// Replaces the number text rather than adding to it.
      /// </summary>
      public void setToFax(string a_fax) {
        txtTo.Text = a_fax;
      }

      /// <summary>
      /// Replaces the whole attachment list, which is read later as one path per line.
      /// </summary>
      public void setAttachment(string a_data) {
        txtAttachment.Text = a_data;
      }
    
    /// <summary>
    /// The dialog allows several files at once; each chosen path is added on its own line after the
    /// existing text.
    /// </summary>
    private void btnAddAttachment_Click(object sender, System.EventArgs e) {
    	if (openFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK) {
    		string[] fileNames = openFileDialog.FileNames;
    		foreach(string item in fileNames) {
    			txtAttachment.AppendText(item + Environment.NewLine);
    		}
    	}
    }

		/// <summary>
		/// Runs the same send routine as the toolbar action.
		/// </summary>
		private void btnFax_Click(object sender, System.EventArgs e) {
			tbFax_ActionPerformed(sender, e);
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
