/*
 * A right-aligned label that does not size itself, whose bindable Value drives its Text. A new
 * Value raises FormatValue so handlers can convert it, is formatted with formatString, is assigned
 * through Text (which localizes it), and then ValueChanged is raised. initializeUI binds Value to
 * the bindingDataMember column of bindingDataSource through ClientLib. The untranslated text from
 * the last Text assignment is kept so that refreshLanguage can translate it again.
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
	/// This UILabel is also a data bound control
	/// </summary>
	[ToolboxBitmap(typeof(Label))]
	public class UILabel : System.Windows.Forms.Label, UIControl
	{
		#region Public
		public UILabel()
		{
			// These match the DefaultValue attributes on the redeclared properties below, so the
			// designer treats the constructed state as default.
			TextAlign = ContentAlignment.MiddleRight;
			UseMnemonic = false;
			AutoSize = false;
		}
		#endregion Public

		#region Private
		private object _value;
		private string _formatString;
		/// <summary>
		/// Backing delegate for the explicit ValueChanged accessors.
		/// </summary>
		private System.EventHandler ValueChangedEvent;
		private DataTable _bindingDataSource;
		private string _bindingDataMember;
		/// <summary>
		/// Untranslated text from the last Text assignment, including formatted values.
		/// refreshLanguage reads it.
		/// </summary>
		private string resKey;
		/// <summary>
		/// Backing delegate for the explicit FormatValue accessors.
		/// </summary>
		private System.Windows.Forms.ConvertEventHandler FormatValueEvent;
		
		/// <summary>
		/// data table to be enlisted in Bindable
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public DataTable bindingDataSource
		{
			get {return _bindingDataSource; }
			set {_bindingDataSource = value; }
		}
		
		/// <summary>
		/// column name in data table
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public string bindingDataMember
		{
			get {return _bindingDataMember; }
			set {_bindingDataMember = value; }
		}
		#endregion Private
		
		#region Protected
		/// <summary>
		/// label will automatically adjust its size according to its content
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public new bool AutoSize
		{
			get {return base.AutoSize; }
			set {base.AutoSize = value; }
		}
		#endregion Protected
		
		#region Public
		/// <summary>
		/// to be called at the end of the constructor by the code designer
		/// </summary>
		public virtual void initializeUI()
		{
			bindDataSource();
		}
		/// <summary>
		/// binds the datasource see bindingDataSource, bindingDataMember
		/// </summary>
		public void bindDataSource()
		{
			// Value is unbound before it is bound again, so this can be rerun after
			// bindingDataSource or bindingDataMember change.
			ClientLib.unbindControlDataSource(this, "Value");
			ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
		}
		
		/// <summary>
		/// Event fired when value has been changed manually or thru the databinding
		/// </summary>
		public event System.EventHandler ValueChanged
		{
			add {ValueChangedEvent += value; }
			remove {ValueChangedEvent -= value; }
		}
		
		/// <summary>
		/// raise the event
		/// </summary>
		/// <param name="e"></param>
		protected void OnValueChanged(EventArgs e)
		{
			if (ValueChangedEvent != null)
				ValueChangedEvent(this, e);
		}
		
		/// <summary>
		/// if value != null format it before display (using java MessageFormat pattern)
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public string formatString
		{
			get {return _formatString; }
			set {_formatString = value; }
		}

		/// <summary>
		/// Set this to update the text on the label, formatted to string if formatString is not null
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Bindable(true)]
		public object Value
		{
			get {return _value; }
			set
			{
				// Equal values, including null to null, do nothing: no formatting and no event.
				// object.Equals compares boxed values, so setting 5 after 5 is ignored, but an int
				// 5 after a long 5 counts as a change.
				if (!object.Equals(_value, value))
				{
					_value = value;
					// The args start with the raw value and a string target type. A FormatValue
					// handler may replace e.Value, and whatever it leaves is what gets formatted.
					ConvertEventArgs e = new ConvertEventArgs(value, typeof(string));
					OnFormatValue(e);
					// This goes through the Text property rather than base.Text, so the formatted
					// string is also stored in resKey and passed through localization.
					Text = Library.formatObject(e.Value, formatString);
					// Raised only after Text is updated, so handlers already see the new display.
					this.OnValueChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Event fired to convert Value before it is displayed
		/// </summary>
		public event System.Windows.Forms.ConvertEventHandler FormatValue
		{
			add {FormatValueEvent += value; }
			remove {FormatValueEvent -= value; }
		}
		
		/// <summary>
		/// Datasets calls this when Value is set on this object. This
		/// serves as the conversion function.
		/// </summary>
		protected virtual void OnFormatValue(ConvertEventArgs e)
		{
			if (FormatValueEvent != null)
			{
				FormatValueEvent(this, e);
			}
		}

		/// <summary>
		/// The horizontal and vertical alignment of the text.
		/// </summary>
		[System.ComponentModel.DefaultValue(ContentAlignment.MiddleRight)]
		public override ContentAlignment TextAlign
		{
			get {return base.TextAlign; }
			set {base.TextAlign = value; }
		}
    
		/// <summary>
		/// Text and resKey associated resource text
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public override string Text
		{
			get {return base.Text; }
			set
			{
				// The key is saved before localization so that refreshLanguage translates the
				// original text, not the translated one.
				resKey = value;
				base.Text = ClientLib.getLocalizedString(this, value);
			}
		}
		
		
		/// <summary>
		/// enable keyboard shortcut indicator (&amp; sign)
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public new bool UseMnemonic
		{
			get {return base.UseMnemonic; }
			set {base.UseMnemonic = value; }
		}
   
		/// <summary>
		/// Refresh resource
		/// </summary>
		public void refreshLanguage()
		{
			// Writes base.Text directly so that resKey is left unchanged. It uses the lookup
			// overload that takes no control.
			base.Text = ClientLib.getLocalizedString(resKey);
		}
		#endregion Public
	}
}
