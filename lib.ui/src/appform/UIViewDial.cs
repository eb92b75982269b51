/*
 * Lets the user enter a phone number and dial it. The Dial button runs the tbDial task action,
 * which is registered in customTaskActions. Cancel sets the hosting form's DialogResult to Cancel
 * and disposes that form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace lib.ui.appform {
  public class UIViewDial : lib.ui.form.UIFunctionFormView {
    protected lib.ui.control.UILabel uiLabel1;
    protected lib.ui.control.UITextBox txtDial;
    protected lib.ui.form.UITaskAction tbDial;
    private System.ComponentModel.IContainer components;
    protected lib.ui.control.UIButton btnCancel;
    protected lib.ui.control.UIButton btnDial;

    public UIViewDial() {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.uiLabel1 = new lib.ui.control.UILabel();
      this.txtDial = new lib.ui.control.UITextBox();
      this.tbDial = new lib.ui.form.UITaskAction(this.components);
      this.btnCancel = new lib.ui.control.UIButton();
      this.btnDial = new lib.ui.control.UIButton();
      this.SuspendLayout();
      // 
      // customTaskActions
      // 
      this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
            this.tbDial});
      // 
      // uiLabel1
      // 
      this.uiLabel1.Location = new System.Drawing.Point(8, 8);
      this.uiLabel1.Name = "uiLabel1";
      this.uiLabel1.Size = new System.Drawing.Size(40, 23);
      this.uiLabel1.TabIndex = 0;
      this.uiLabel1.Text = "=DialTo";
      // 
      // txtDial
      // 
      this.txtDial.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtDial.Location = new System.Drawing.Point(56, 8);
      this.txtDial.Name = "txtDial";
      this.txtDial.Size = new System.Drawing.Size(120, 22);
      this.txtDial.TabIndex = 1;
      this.txtDial.Text = "";
      // 
      // tbDial
      // 
      this.tbDial.imageName = "dial.ico";
      this.tbDial.text = "";
      this.tbDial.toolTipText = "Dial";
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.Location = new System.Drawing.Point(104, 40);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.TabIndex = 4;
      this.btnCancel.Text = "=Btn.Cancel";
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnDial
      // 
      this.btnDial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDial.Location = new System.Drawing.Point(24, 40);
      this.btnDial.Name = "btnDial";
      this.btnDial.TabIndex = 3;
      this.btnDial.Text = "=Btn.Dial";
      this.btnDial.Click += new System.EventHandler(this.btnDial_Click);
      // 
      // UIViewDial
      // 
      this.autoCreateToolBar = false;
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnDial);
      this.Controls.Add(this.txtDial);
      this.Controls.Add(this.uiLabel1);
      this.Name = "UIViewDial";
      this.Size = new System.Drawing.Size(192, 72);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Prefills the number field for callers that already know the number to dial.
    /// </summary>
    public void setDialTo(string a_phone) {
      this.txtDial.Text = a_phone;
    }

    private void btnCancel_Click(object sender, EventArgs e) {
      // DialogResult is set before Dispose so that a caller waiting on the form sees Cancel.
      this.FindForm().DialogResult = DialogResult.Cancel;
      this.FindForm().Dispose();
    }

    private void btnDial_Click(object sender, EventArgs e) {
      this.performTask(this.tbDial);
    }
  }
}
