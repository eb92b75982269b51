// Stand-in for the vendor's NumericEdit control, built on WinForms' TextBox: takes digits, sign and
// separators only, shows Value formatted with FormatString (or DecimalDigits) when not focused,
// and gives DBNull when empty (NullBehavior AllowDBNull) or 0 (ZeroValue).
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
	using Janus.Windows.GridEX;

	public class NumericEdit : TextBox
	{
		private object value = DBNull.Value;
		private string formatString;
		private int decimalDigits = 2;
		private bool showing, editing;

		public event EventHandler ValueChanged;

		public NumericEdit()
		{
			TextAlign = HorizontalAlignment.Right;
			FormatMask = NumericEditFormatMask.Double;
		}

		public NumericEditNullBehavior NullBehavior { get; set; }
		/// <summary>
		/// Only stored: this stub formats by FormatString or DecimalDigits and never reads
		/// FormatMask, whereas the library's control formats the value by the mask it is given,
		/// such as Currency or Percent.
		/// </summary>
		public NumericEditFormatMask FormatMask { get; set; }
		public int DecimalDigits { get { return decimalDigits; } set { decimalDigits = value; show(); } }
		public string FormatString { get { return formatString; } set { formatString = value; show(); } }

		/// <summary>A decimal, or DBNull (or 0) when the box is empty.</summary>
		public object Value
		{
			get { return value; }
			set
			{
				object v = value == null || value == DBNull.Value ? empty : (object)Convert.ToDecimal(value, CultureInfo.CurrentCulture);
				bool changed = !GridEX.sameValue(v, this.value);
				this.value = v;
				show();
				if (changed && ValueChanged != null) ValueChanged(this, EventArgs.Empty);
			}
		}

		private object empty { get { return NullBehavior == NumericEditNullBehavior.ZeroValue ? (object)0m : DBNull.Value; } }

		private void show()
		{
			showing = true;
			try
			{
				if (value == DBNull.Value) Text = "";
				else if (editing) Text = ((decimal)value).ToString(CultureInfo.CurrentCulture);
				else Text = ((decimal)value).ToString(string.IsNullOrEmpty(formatString) ? "n" + Math.Max(decimalDigits, 0) : formatString, CultureInfo.CurrentCulture);
			}
			finally
			{
				showing = false;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (showing) return;
			decimal d;
			object v = Text.Trim().Length == 0 ? empty
				: decimal.TryParse(Text, NumberStyles.Any, CultureInfo.CurrentCulture, out d) ? (object)d : value;
			if (GridEX.sameValue(v, value)) return;
			value = v;
			if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			NumberFormatInfo f = CultureInfo.CurrentCulture.NumberFormat;
			char c = e.KeyChar;
			if (!char.IsControl(c) && !char.IsDigit(c) && c != '-' && c != '+'
				&& f.NumberDecimalSeparator.IndexOf(c) < 0 && f.NumberGroupSeparator.IndexOf(c) < 0)
			{
				e.Handled = true;
			}
			base.OnKeyPress(e);
		}

		protected override void OnEnter(EventArgs e)
		{
			editing = true;
			base.OnEnter(e);
			show();
		}

		protected override void OnLeave(EventArgs e)
		{
			editing = false;
			base.OnLeave(e);
			show();
		}
	}
}
