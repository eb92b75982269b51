/*
 * A group box whose Text is localized on every assignment. On initializeUI it initializes each
 * direct child that implements UIControl, then resets its children's tab order if autoTabOrder is
 * set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace lib.ui.control
{
	/// <summary>
	/// UIGroupBox with auto tab order
	/// </summary>
	[ToolboxBitmap(typeof(GroupBox))]
	public class UIGroupBox : System.Windows.Forms.GroupBox, UIControl
	{
		#region Public
		public UIGroupBox() {}
		#endregion Public

		#region Implementation
		private bool _autoTabOrder = true;
		
		/// <summary>
		/// Set to autoTabOrder by this group box
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool autoTabOrder
		{
			get {return _autoTabOrder; } 
			set {_autoTabOrder = value; }
		}

		/// <summary>
		/// get this text or set) value and localize resoure
		/// </summary>
		[System.ComponentModel.DefaultValue((string)null)]
		public override string Text
		{
			get {return base.Text; } 
			set {base.Text = lib.util.ClientLib.getLocalizedString(this, value); }
		}
		
		public virtual void initializeUI()
		{
			foreach (Control c in Controls)
				if (c is UIControl)
					((UIControl)c).initializeUI();
			// This runs after the child loop, so every UIControl child has finished its own
			// initializeUI before this box's Controls are reordered.
			if (autoTabOrder)
				lib.ui.util.UILib.resetControlsTabOrder(Controls);
		}
		#endregion Implementation
	}
}
