/*
 * A link label with the same bindable Value, formatString and localized Text handling as UILabel,
 * but with no FormatValue step: a new Value is formatted directly and assigned through Text. Text
 * aligns top-right by default. Link clicks run under a wait cursor, and any exception is sent to
 * ClientLib.errHandle.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using lib.util;
using lib.ui.util;

namespace lib.ui.control
{
	/// <summary>
	/// data bound link label
	/// </summary>
	[ToolboxBitmap(typeof(LinkLabel))]
	public class UILinkLabel : System.Windows.Forms.LinkLabel, UIControl
	{
		#region Private
		private object _value;
		private string _formatString;
		private System.EventHandler ValueChangedEvent;
		private DataTable _bindingDataSource;
		private string _bindingDataMember;
		/// <summary>
		/// Untranslated text from the last Text assignment, which refreshLanguage translates again.
		/// </summary>
		private string resKey;
		#endregion  Private

		#region Public
		public UILinkLabel()
		{
			// Matches the DefaultValue(TopRight) attribute on TextAlign, so the designer sees the
			// constructed state as default.
			TextAlign=ContentAlignment.TopRight;
		}
		
		/// <summary>
		/// Data table to bind to
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public DataTable bindingDataSource
		{
			get {return _bindingDataSource; }
			set {_bindingDataSource = value; }
		}
		
		/// <summary>
		/// column name to bind to
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public string bindingDataMember
		{
			get {return _bindingDataMember; }
			set {_bindingDataMember = value; }
		}
    
		/// <summary>
		/// initialize ui, call this in CTOR, called by designer generated code
		/// </summary>
		public void initializeUI()
		{
			bindDataSource();
		}
		
		/// <summary>
		/// bind this label to the datasource data member
		/// </summary>
		public void bindDataSource()
		{
			ClientLib.unbindControlDataSource(this, "Value");
			// Unbinds Value first, so rebinding after the source or member changes goes through
			// the same unbind-then-bind order.
			ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
		}
		
		/// <summary>
		/// this is fired when value changed manually/databinding
		/// </summary>
		public event System.EventHandler ValueChanged
		{
			add {ValueChangedEvent += value; }
			remove {ValueChangedEvent -= value; }
		}
		
		protected void OnValueChanged(EventArgs e)
		{
			if (ValueChangedEvent != null)
				ValueChangedEvent(this, e);
		}
		
		/// <summary>
		/// when value set and not empty, display this object
		/// after formatting it
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public string formatString
		{
			get {return _formatString; }
			set {_formatString = value; }
		}

		/// <summary>
		/// Value bind to, and reflect any changes to it
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Bindable(true)]
		public object Value
		{
			get {return _value; }
			set
			{
				// Equal values, null included, skip formatting and ValueChanged. The raw value
				// goes straight to formatObject.
				if (!object.Equals(_value, value))
				{
					_value = value;
					// Assigning through Text makes the formatted string the new resKey and
					// localizes it.
					Text = Library.formatObject(value, formatString);
					this.OnValueChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The horizontal and vertical alignment of the text.
		/// </summary>
		[System.ComponentModel.DefaultValue(ContentAlignment.TopRight)]
		public override ContentAlignment TextAlign
		{
			get {return base.TextAlign; }
			set {base.TextAlign = value; }
		}
    
		/// <summary>
		/// Text associated resource text
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public override string Text
		{
			get {return base.Text; }
			set
			{
				// Saved before localization so refreshLanguage starts from the original text.
				resKey = value;
				base.Text = ClientLib.getLocalizedString(this, value);
			}
		}
		
		/// <summary>
		/// re-translate text for language change
		/// </summary>
		public void refreshLanguage()
		{
			// Writing base.Text leaves resKey as it was.
			base.Text = ClientLib.getLocalizedString(resKey);
		}
    
		protected override void OnLinkClicked(System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// The wait cursor is set before the base call, so LinkClicked handlers run under
				// it.
				Cursor.Current = Cursors.WaitCursor;
				base.OnLinkClicked(e);
			}
			catch (Exception ex)
			{
				// An exception from a LinkClicked handler stops here and goes to errHandle instead
				// of leaving this method.
				ClientLib.errHandle(this, ex);
			}
			finally
			{
				// Runs on success and on failure alike, and always restores the default cursor
				// rather than whatever was showing before the click.
				Cursor.Current = Cursors.Default;
			}
		}
		#endregion Public
	}
}
