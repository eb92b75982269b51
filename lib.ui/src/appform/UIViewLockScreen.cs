/*
 * Locks the application until the current user's password is entered again. The constructor shows
 * the logged-on user's code in a read-only box. On load, the hosting form loses its control box,
 * is maximized, and the input panel is centered. OK asks the security service to check the typed
 * password for that user under the station's password policy. On success it sets the form's result
 * to OK and runs the exit task; on any exception it reports the error, and the screen stays
 * locked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using lib.exception;
using lib.info;
using lib.ui.control;
using lib.ui.form;
using lib.service;
using lib.util;

namespace lib.ui.appform {
    /// <summary>
    /// 鎖屏界面。
    /// </summary>
    public class UIViewLockScreen : UIFunctionFormView {
        private UILabel uiLabel1;
        private UILabel uiLabel2;
        private UITextBox txtUserCode;
        private UIButton btnOK;
        private UILabel uiLabel3;
        private UITextBox txtPwd;
        private UIPanel panelInput;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 構造函數。
        /// </summary>
        public UIViewLockScreen() {
            InitializeComponent();
            this.init();
        }
        private void init() {
            // For display only; the password check reads ClientInfo.CurrentLogonUser directly, not
            // this box.
            this.txtUserCode.Text = ClientInfo.CurrentLogonUser;
        }
        /// <summary>
        /// 釋放資源。
        /// </summary>
        /// <param name="disposing">清除。</param>
        protected override void Dispose(bool disposing) {
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Component Designer generated code
        /// <summary>
        /// 初始化控件。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.uiLabel1 = new UILabel();
            this.txtPwd = new UITextBox();
            this.uiLabel2 = new UILabel();
            this.txtUserCode = new UITextBox();
            this.btnOK = new UIButton();
            this.uiLabel3 = new UILabel();
            this.panelInput = new UIPanel();
            this.panelInput.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiLabel1
            // 
            this.uiLabel1.bindingDataMember = "";
            this.uiLabel1.Location = new System.Drawing.Point(32, 40);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(88, 23);
            this.uiLabel1.TabIndex = 4;
            this.uiLabel1.Text = "=UserCode";
            // 
            // txtPwd
            // 
            this.txtPwd.Location = new System.Drawing.Point(132, 64);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new System.Drawing.Size(96, 22);
            this.txtPwd.TabIndex = 0;
            this.txtPwd.Text = "";
            // 
            // uiLabel2
            // 
            this.uiLabel2.bindingDataMember = "";
            this.uiLabel2.Location = new System.Drawing.Point(32, 64);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.Size = new System.Drawing.Size(88, 23);
            this.uiLabel2.TabIndex = 10;
            this.uiLabel2.Text = "=Password";
            // 
            // txtUserCode
            // 
            this.txtUserCode.Location = new System.Drawing.Point(132, 40);
            this.txtUserCode.Name = "txtUserCode";
            this.txtUserCode.ReadOnly = true;
            this.txtUserCode.Size = new System.Drawing.Size(96, 22);
            this.txtUserCode.TabIndex = 11;
            this.txtUserCode.TabStop = false;
            this.txtUserCode.Text = "";
            // 
            // btnOK
            // 
            this.btnOK.imageSize = new System.Drawing.Size(24, 24);
            this.btnOK.Location = new System.Drawing.Point(84, 96);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "=Btn.OK";
            this.btnOK.Click += new System.EventHandler(this.tbSave_ActionPerformed);
            // 
            // uiLabel3
            // 
            this.uiLabel3.Location = new System.Drawing.Point(4, 8);
            this.uiLabel3.Name = "uiLabel3";
            this.uiLabel3.Size = new System.Drawing.Size(240, 24);
            this.uiLabel3.TabIndex = 14;
            this.uiLabel3.Text = "=UIViewLockScreen.Unlock";
            this.uiLabel3.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panelInput
            // 
            this.panelInput.Controls.AddRange(new Control[] {
                                                                this.uiLabel1,
                                                                this.txtUserCode,
                                                                this.txtPwd,
                                                                this.uiLabel2,
                                                                this.uiLabel3,
                                                                this.btnOK});
            this.panelInput.Location = new System.Drawing.Point(12, 16);
            this.panelInput.Name = "panelInput";
            this.panelInput.Size = new System.Drawing.Size(248, 128);
            this.panelInput.TabIndex = 15;
            // 
            // UIViewLockScreen
            // 
            this.autoCreateToolBar = false;
            this.Controls.AddRange(new Control[] {
                                                     this.panelInput});
            this.Name = "UIViewLockScreen";
            this.Size = new System.Drawing.Size(276, 160);
            this.Load += new EventHandler(this.UIViewLockScreen_Load);
            this.panelInput.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        //------------------------------------------------------------------------------
        private void tbSave_ActionPerformed(Object sender,EventArgs e) {
            try {
                ISecurityService securityService = (ISecurityService) ObjectRepository.getServerService(ServiceNames.SECURITY);
                // Only an exception from this call stops the code below, so a wrong password
                // leaves DialogResult unset and the screen open.
                securityService.checkUserPassword(ClientInfo.getStationPasswordPolicy(),ClientInfo.CurrentLogonUser, this.txtPwd.Text);
                this.FindForm().DialogResult = DialogResult.OK;
                // The dialog result is set before the exit task runs, so the caller sees OK when
                // the view closes.
                this.performTask(tbExit);
            }catch(Exception ex) {
                ClientLib.errHandle(this,ex);
            }
        }
        //------------------------------------------------------------------------------
        private void btnCancel_Click(object sender, EventArgs e) {
            this.FindForm().DialogResult = DialogResult.Cancel;
            this.performTask(tbExit);
        }
        //------------------------------------------------------------------------------
        private void UIViewLockScreen_Load(object sender, EventArgs e) {
            // FindForm returns null while the view is not yet hosted in a form, so the form
            // changes are skipped.
            if(this.FindForm() != null) {
                this.FindForm().ControlBox = false;
                this.FindForm().WindowState = FormWindowState.Maximized;
                // Centres the panel in the maximized form; e.g. a 1024 by 768 form with the 248 by
                // 128 panel gives a position of (388, 320).
                this.panelInput.Location = new Point((this.FindForm().Width - panelInput.Width) / 2
                    ,(this.FindForm().Height - panelInput.Height) / 2);
            }
        }
    }
}
