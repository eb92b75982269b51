/*
 * Edits a hotkey made of Ctrl and Alt check boxes plus a drop-down of the digits, the letters A to
 * Z and F1 to F12. Value packs the three into one number: the Keys code of the chosen entry plus a
 * fixed amount for each checked modifier. Setting Value splits a number back into the check boxes
 * and the drop-down entry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace lib.ui.control
{
	/// <summary>
	/// Edit hot keys
	/// </summary>
	public class UIKeystroke : UserControl
	{
		#region Public
		public UIKeystroke()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because comboKey is only created there.
			initKeys();
		}
		
		[System.ComponentModel.DefaultValue(0)]
		public decimal Value
		{
			get
			{
				int ctrl = (int)Keys.Control;
				int alt = (int)Keys.Alt;
				// Empty or unparsable combo text yields Keys.None, leaving only the modifier
				// amounts. For example, "A" with Ctrl checked gives (int)Keys.A + (int)Keys.Control.
				return (int)toKeyCode(comboKey.Text)
					+ (cbAlt.Checked ? alt : 0)
					+ (cbCtrl.Checked ? ctrl : 0);
			}
			set
			{
				int ctrl = (int)Keys.Control;
				int alt = (int)Keys.Alt;
				int v = Convert.ToInt32(value);
				// Each flag is tested and then subtracted in turn, so only the bare key code
				// reaches toKeyText.
				cbAlt.Checked = (v&alt) == alt;
				if ((v&alt) == alt) v-=alt;
				cbCtrl.Checked = (v&ctrl) == ctrl;
				if ((v&ctrl) == ctrl) v-=ctrl;
				comboKey.SelectedIndex = comboKey.FindStringExact(toKeyText(v));
			}
		}
		#endregion Public
		
		#region Implement
		private void initKeys()
		{
			 for (int i = 0; i <= 9; i++)
				 comboKey.Items.Add(i.ToString());
			for (int i = 0; i < 26; i++)
				comboKey.Items.Add(((char)('A'+i)).ToString());
			for (int i = 1; i <= 12; i++)
				comboKey.Items.Add("F"+i);
		}
		
		 protected override void Dispose(bool disposing)
		 {
			 if (disposing && (components != null))
				 components.Dispose();
			 base.Dispose(disposing);
		 }
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private UICheckBox cbAlt;
		private UICheckBox cbCtrl;
		private System.Windows.Forms.ComboBox comboKey;

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbAlt = new lib.ui.control.UICheckBox();
			this.cbCtrl = new lib.ui.control.UICheckBox();
			this.comboKey = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// cbAlt
			// 
			this.cbAlt.dataType = ((lib.info.DataType)(0));
			this.cbAlt.Location = new System.Drawing.Point(48, 4);
			this.cbAlt.Name = "cbAlt";
			this.cbAlt.Size = new System.Drawing.Size(40, 24);
			this.cbAlt.TabIndex = 1;
			this.cbAlt.Text = "Alt";
			// 
			// cbCtrl
			// 
			this.cbCtrl.dataType = ((lib.info.DataType)(0));
			this.cbCtrl.Location = new System.Drawing.Point(0, 4);
			this.cbCtrl.Name = "cbCtrl";
			this.cbCtrl.Size = new System.Drawing.Size(48, 24);
			this.cbCtrl.TabIndex = 0;
			this.cbCtrl.Text = "Ctrl";
			// 
			// comboKey
			// 
			this.comboKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboKey.Location = new System.Drawing.Point(96, 4);
			this.comboKey.Name = "comboKey";
			this.comboKey.Size = new System.Drawing.Size(56, 20);
			this.comboKey.TabIndex = 2;
			// 
			// UIKeystroke
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.comboKey,
				this.cbAlt,
				this.cbCtrl});
			this.Name = "UIKeystroke";
			this.Size = new System.Drawing.Size(160, 24);
			this.ResumeLayout(false);
		}
		#endregion Designer generated code
		
		private string toKeyText(int a_key_code)
		{
			if (a_key_code >= (int)Keys.D0 && a_key_code <= (int)Keys.D9)
				return ((Keys)a_key_code).ToString().Substring(1);
			return ((Keys)a_key_code).ToString();
		}
		
		private Keys toKeyCode(string a_key)
		{
			try
			{
				string k = a_key;
				// Text that sorts between "0" and "9" gets the D prefix so that Enum.Parse finds
				// the digit member. Letters and F-keys sort after "9" and are parsed as they are.
				if ("0".CompareTo(k) <= 0 && "9".CompareTo(k) >= 0)
					k = "D"+k;
				return (Keys)Enum.Parse(typeof(Keys), k);
			}
			catch (Exception) {return Keys.None;}
		}
		#endregion Implementation
	}
}
