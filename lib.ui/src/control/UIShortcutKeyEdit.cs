/*
 * A composite control for editing a keyboard shortcut, made of a read-only text box and two
 * buttons. The Set button opens a UIShortcutKeyEditView dialog and writes the chosen key, as text,
 * into the box. The Clear button writes the text for Keys.None. The box's Value is exposed as
 * KeyText, which bindDataSource binds to a DataTable column. Text changes and child validation are
 * passed up as this control's KeyTextChanged and Validating events.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using lib.ui.form;

using lib.util;
using lib.info;

namespace lib.ui.control {
    public class UIShortcutKeyEdit : UIView {
        private System.Data.DataTable _bindingDataSource;
        private string _bindingDataMember;
        private UITextBox txtShortcut;
        private UIButton btnSet;
        private UIButton btnClear;
        private System.ComponentModel.Container components = null;

        [DefaultValue(null)]
        public System.Data.DataTable bindingDataSource {
            get { return _bindingDataSource; }
            set { _bindingDataSource = value; }
        }

        [DefaultValue(null)]
        public string bindingDataMember {
            get { return _bindingDataMember; }
            set { _bindingDataMember = value; }
        }

        public UIShortcutKeyEdit() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public event System.EventHandler KeyTextChanged;

        /// <summary>
        /// Binding happens only after the base initialization has run.
        /// </summary>
        public override void initializeUI() {
            base.initializeUI();

            bindDataSource();
        }

        public void bindDataSource() {
            // Unbinds KeyText before binding it again, so a repeated call rebinds to the current
            // bindingDataSource and bindingDataMember.
            this.unbindControlDataSource("KeyText");
            this.bindControlDataSource("KeyText", bindingDataSource, bindingDataMember);
        }

        /// <summary>
        /// Returns null when the text box holds no value, otherwise the string form of that value.
        /// </summary>
        public string KeyText {
            get {
                if (this.txtShortcut.Value != null) {
                    return this.txtShortcut.Value.ToString();
                } else {
                    return null;
                }
            }
            set {
                this.txtShortcut.Value = value;
            }
        }

        void InitializeComponent() {
            this.txtShortcut = new lib.ui.control.UITextBox();
            this.btnSet = new lib.ui.control.UIButton();
            this.btnClear = new lib.ui.control.UIButton();
            this.SuspendLayout();
            // 
            // txtShortcut
            // 
            this.txtShortcut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtShortcut.Name = "txtShortcut";
            this.txtShortcut.nullText = "=NoShortcutKey";
            this.txtShortcut.ReadOnly = true;
            this.txtShortcut.Size = new System.Drawing.Size(128, 20);
            this.txtShortcut.TabIndex = 0;
            this.txtShortcut.TabStop = false;
            this.txtShortcut.Text = "";
            this.txtShortcut.Validating += new System.ComponentModel.CancelEventHandler(this.allControls_Validating);
            this.txtShortcut.TextChanged += new System.EventHandler(this.txtShortcut_TextChanged);
            // 
            // btnSet
            // 
            this.btnSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSet.imageName = "keyboard.ico";
            this.btnSet.imageSize = new System.Drawing.Size(16, 16);
            this.btnSet.Location = new System.Drawing.Point(128, 0);
            this.btnSet.Name = "btnSet";
            this.btnSet.pressWhenEnter = false;
            this.btnSet.Size = new System.Drawing.Size(24, 23);
            this.btnSet.TabIndex = 1;
            this.btnSet.Text = "";
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            this.btnSet.Validating += new System.ComponentModel.CancelEventHandler(this.allControls_Validating);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.imageName = "keyboard.ico+cancel.ico";
            this.btnClear.imageSize = new System.Drawing.Size(16, 16);
            this.btnClear.Location = new System.Drawing.Point(152, 0);
            this.btnClear.Name = "btnClear";
            this.btnClear.pressWhenEnter = false;
            this.btnClear.Size = new System.Drawing.Size(24, 23);
            this.btnClear.TabIndex = 2;
            this.btnClear.Text = "";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            this.btnClear.Validating += new System.ComponentModel.CancelEventHandler(this.allControls_Validating);
            // 
            // UIShortcutKeyEdit
            // 
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.txtShortcut);
            this.Name = "UIShortcutKeyEdit";
            this.Size = new System.Drawing.Size(176, 24);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The dialog is owned by the form that contains this control and is disposed when it
        /// closes. Only an OK result changes the stored key, so cancelling leaves the current
        /// shortcut as it was.
        /// </summary>
        private void btnSet_Click(object sender, System.EventArgs e) {
            using (UIShortcutKeyEditView dlg = new UIShortcutKeyEditView()) {
                if (dlg.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK) {
                    Keys key_code = dlg.shortcutKey;
                    this.txtShortcut.Value = Library.keyCodeToText(key_code);
                }
            }
        }

        private void btnClear_Click(object sender, System.EventArgs e) {
            // Goes through the same conversion as btnSet, storing whatever text Keys.None converts
            // to.
            this.txtShortcut.Value = Library.keyCodeToText(Keys.None);
        }

        private void allControls_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            // Re-raises a child's validation as this control's own, sharing the same event args,
            // so a handler that cancels here also cancels the child's focus change.
            this.OnValidating(e);
        }

        private void txtShortcut_TextChanged(object sender, System.EventArgs e) {
            // Fires for every text change in the box, including changes caused by setting KeyText
            // or by data binding, because the box's Value setter rewrites its Text.
            if (this.KeyTextChanged != null) {
                this.KeyTextChanged(this, e);
            }
        }
    }
}
