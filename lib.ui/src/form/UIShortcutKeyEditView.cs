/*
 * Captures a single key combination. KeyDown stores the full KeyData, meaning the key plus any
 * modifiers, in shortcutKey on every press, and the first KeyUp after a KeyDown in this view sets the host form's DialogResult
 * to OK and disposes the form. The value read afterwards is therefore the last combination pressed
 * before any key was released; for example, holding Ctrl and pressing S leaves Keys.S |
 * Keys.Control. SendKeys.Flush drains queued messages both at construction and on Load, before
 * capture starts.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using lib.info;
using lib.ui.control;
using lib.util;

namespace lib.ui.form
{
	/// <summary>
	/// Summary description for ShortcutKeyEdit.
	/// </summary>
	public class UIShortcutKeyEditView : UIView
	{
		private lib.ui.control.UILabel uiLabel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Stays at its default value if the form closes without any KeyDown reaching this view.
		/// </summary>
		public Keys shortcutKey;
		private bool keyDownSeen;

		public UIShortcutKeyEditView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SendKeys.Flush();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.SuspendLayout();
			// 
			// uiLabel1
			// 
			this.uiLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(408, 104);
			this.uiLabel1.TabIndex = 0;
			this.uiLabel1.Text = "=UIShortcutKeyEditView.InputShortcut";
			this.uiLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// UIShortcutKeyEditView
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.uiLabel1});
			this.Name = "UIShortcutKeyEditView";
			this.Size = new System.Drawing.Size(408, 104);
			this.Load += new System.EventHandler(this.UIShortcutKeyEditView_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.UIShortcutKeyEditView_KeyUp);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UIShortcutKeyEditView_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion
		private void UIShortcutKeyEditView_KeyUp(object sender, KeyEventArgs e)
		{
			if (!keyDownSeen)
			{
				return;
			}
			disposeForm(this);
		}

		private void UIShortcutKeyEditView_KeyDown(object sender, KeyEventArgs e)
		{
			keyDownSeen = true;
			shortcutKey = e.KeyData;
		}
		
		private void disposeForm(object a_control)
		{
			FindForm().DialogResult = DialogResult.OK;
			FindForm().Dispose();
		}

		private void UIShortcutKeyEditView_Load(object sender, System.EventArgs e)
		{
			SendKeys.Flush();
		}

		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// Only Return counts as a focus-next key here, and no key counts as focus-previous.
		/// </summary>
		public override bool isFocusNextKey(Keys keyData)
		{
			return keyData == Keys.Return;
		}

		public override bool isFocusPreviousKey(Keys keyData)
		{
			return false;
		}
	}
}
