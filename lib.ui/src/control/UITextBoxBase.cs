/*
 * A text box that selects all its text on entry when selectOnEntry is set and records the last key
 * that reached dialog-key processing. It also changes which keys count as input. Its window
 * procedure drops copy, cut and paste messages when a current database engine exists and the
 * current feature set disables UI clipboard use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace lib.ui.control
{
	/// <summary>
	/// Summary description for UITextBox.
	/// </summary>
	[ToolboxBitmap(typeof(TextBox))]
	public class UITextBoxBase : System.Windows.Forms.TextBox, UIControl
	{
		#region Public
		public UITextBoxBase() { InitializeComponent(); }
		protected override void Dispose( bool disposing ) { if( disposing && components != null ) components.Dispose(); base.Dispose( disposing ); }
		public virtual void initializeUI() {}
		
		private bool _selectOnEntry = true;
		[System.ComponentModel.DefaultValue(true)]
		public bool selectOnEntry
		{
			get {return _selectOnEntry; }
			set {_selectOnEntry = value; }
		}
		#endregion Public
		#region Implementation
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// UILookupTextBox
			// 
			this.Name = "UILookupTextBox";
			this.Size = new System.Drawing.Size(96, 24);
			this.ResumeLayout(false);
		}
		#endregion Designer generated code
		
		/// <summary>Up and Down are not input keys on a single line box; Return is when AcceptsReturn is set</summary>
		protected override bool IsInputKey(Keys keyData)
		{
			// On a single-line box Up and Down are not input keys, so they go to dialog-key
			// processing and are recorded in lastKeyDown.
			if (!this.Multiline)
			{
				switch (keyData)
				{
					case Keys.Up:
					case Keys.Down:
						return false;
				}
			}
			// Return counts as input only when AcceptsReturn is set. Otherwise the base decision
			// applies.
			if (AcceptsReturn && keyData == System.Windows.Forms.Keys.Return)
				return true;
			return base.IsInputKey(keyData);
		}
		
		protected override void OnEnter(EventArgs e)
		{
			// The base call comes first so Enter handlers run before the selection is made. An
			// empty box gets a zero-length selection.
			base.OnEnter(e);
			if (selectOnEntry)
			{
				SelectionStart = 0;
				SelectionLength = Text.Length;
			}
		}
		
		private void debugOut(object a_msg, params object[] a_param)
		{
			lib.util.Library.debugOut(this, a_msg, a_param);
		}
		
		private Keys _lastKeyDown;
		/// <summary>
		/// last key, can be captured after this
		/// </summary>
		public Keys lastKeyDown
		{
			get {return _lastKeyDown;}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Every key that reaches dialog processing is stored before the base handles it.
			_lastKeyDown = keyData;
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
		}

		private enum WindowsMessages : int
		{
			WM_COPY  = 0x0301,
			WM_PASTE = 0x0302,
			WM_CUT   = 0x0300,
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// This is evaluated for every message. CurrentFeature is read only when
			// CurrentDBEngine is not null, and blocking needs both conditions.
			bool blockCutPaste = lib.info.ClientInfo.CurrentDBEngine != null && lib.info.ClientInfo.CurrentFeature.DisableUICutCopyPaste;
			// Returning without calling base drops the message, so no copy or paste happens.
			if (blockCutPaste && (m.Msg == (int)WindowsMessages.WM_PASTE || m.Msg == (int)WindowsMessages.WM_COPY))
					return;
			if (blockCutPaste && m.Msg == (int)WindowsMessages.WM_CUT)
				return; // filtering. It doesn't allow to "Cut" message to get to TextBox control

			// Every other message, and all messages when blocking is off, are handled normally.
			base.WndProc(ref m);
		}
		#endregion Implementation
	}
}
