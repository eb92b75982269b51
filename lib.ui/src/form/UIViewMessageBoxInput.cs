/*
 * Body of a message box that shows lblMsg plus one input: a combo (txtInput) for text or lookup
 * values, or a numeric box (txtDecimal). Both input controls are tagged "INPUT". Setting inputText
 * or inputDecimal hides every control with that tag and then shows the one being set, so the last
 * of the two assigned decides which input appears. OK and Cancel set the hosting form's
 * DialogResult, and Escape goes through Cancel. The caller sets messageText and one input
 * property, shows the box, and then reads the same property.
 */
#region

using System;
using System.Windows.Forms;
using lib.ui.control;
using lib.util;
using ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance;
using ImageVerticalAlignment = Janus.Windows.GridEX.ImageVerticalAlignment;

#endregion

namespace lib.ui.form
{
    public class UIViewMessageBoxInput : UIView
    {
        #region Constructors

        public UIViewMessageBoxInput()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        private void btnCancel_Click(object sender, EventArgs e)
        {
            FindForm().DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            FindForm().DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// KeyData equals Escape only when no modifier keys are held. PerformClick sends the key
        /// through the same handler as clicking Cancel.
        /// </summary>
        private void UIViewMessageBoxInput_FormKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                btnCancel.PerformClick();
            }
 
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// The getter converts txtDecimal.Value with Library.toDecimal. txtDecimal is set to 0
        /// decimal digits, so the value entered is a whole number.
        /// </summary>
        public decimal inputDecimal
        {
            get { return Library.toDecimal(txtDecimal.Value); }
            set { txtDecimal.Value = value; lib.util.Library.setControlsVisible(this, "INPUT", false); txtDecimal.Visible = true; }
        }

        public String inputText
        {
            get { return txtInput.Text; }
            set { txtInput.Text = value; lib.util.Library.setControlsVisible(this, "INPUT", false); txtInput.Visible = true; }
        }

        /// <summary>
        /// Lookup key and condition pass straight through to the combo, and they can be set
        /// independently of inputText.
        /// </summary>
        public String inputTextLookupKey
        {
            get { return txtInput.lookupKey; }
            set { txtInput.lookupKey = value; }
        }

        public String inputTextLookupCondition
        {
            get { return txtInput.lookupCondition; }
            set { txtInput.lookupCondition = value; }
        }

        /// <summary>
        /// Write-only. The label is anchored left and right, so long text stays within the box's
        /// width.
        /// </summary>
        public String messageText
        {
            set { lblMsg.Text = value; }
        }

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Janus.Windows.GridEX.GridEXLayout txtInput_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.btnOK = new lib.ui.control.UIButton();
            this.btnCancel = new lib.ui.control.UIButton();
            this.lblMsg = new lib.ui.control.UILabel();
            this.txtInput = new lib.ui.control.UICombo();
            this.txtDecimal = new lib.ui.control.UINumericTextBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.imageSize = new System.Drawing.Size(24, 24);
            this.btnOK.Location = new System.Drawing.Point(120, 196);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "=Btn.OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
            this.btnCancel.Location = new System.Drawing.Point(244, 196);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "=Btn.Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblMsg
            // 
            this.lblMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMsg.Location = new System.Drawing.Point(16, 12);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(408, 140);
            this.lblMsg.TabIndex = 2;
            this.lblMsg.Text = "";
            this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtInput
            // 
            this.txtInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtInput.BackColor = System.Drawing.SystemColors.Window;
            this.txtInput.ControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Flat;
            txtInput_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><GroupCondition ID=\"\" /></RootTable><WatermarkImage /><AllowEdit>False</AllowEdit><ExpandableGroups>False</ExpandableGroups><GroupByBoxVisible>False</GroupByBoxVisible><HideSelection>Highlight</HideSelection></GridEXLayoutData>";
            this.txtInput.DesignTimeLayout = txtInput_DesignTimeLayout;
            this.txtInput.DisplayMember = "";
            this.txtInput.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtInput.ImageVerticalAlignment = Janus.Windows.GridEX.ImageVerticalAlignment.Center;
            this.txtInput.Location = new System.Drawing.Point(16, 164);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(408, 22);
            this.txtInput.TabIndex = 4;
            this.txtInput.Tag = "INPUT";
            this.txtInput.valueInList = false;
            this.txtInput.ValueMember = "";
            // 
            // txtDecimal
            // 
            this.txtDecimal.DecimalDigits = 0;
            this.txtDecimal.enableFastThousandInput = true;
            this.txtDecimal.Location = new System.Drawing.Point(16, 164);
            this.txtDecimal.Name = "txtDecimal";
            this.txtDecimal.TabIndex = 5;
            this.txtDecimal.Tag = "INPUT";
            this.txtDecimal.Text = "0";
            this.txtDecimal.Value = ((object)(0m));
            this.txtDecimal.Visible = false;
            this.txtDecimal.WordWrap = false;
            // 
            // UIViewMessageBoxInput
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.lblMsg,
                        this.btnCancel,
                        this.btnOK,
                        this.txtDecimal,
                        this.txtInput});
            this.Name = "UIViewMessageBoxInput";
            this.Size = new System.Drawing.Size(436, 244);
            this.FormKeyDown += new System.Windows.Forms.KeyEventHandler(this.UIViewMessageBoxInput_FormKeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        #region Windows Varibles

        private UIButton btnOK;
        private UIButton btnCancel;
        private UILabel lblMsg;
        private UICombo txtInput;
        private UINumericTextBox txtDecimal;

        private System.ComponentModel.Container components;

        #endregion

    }
}
