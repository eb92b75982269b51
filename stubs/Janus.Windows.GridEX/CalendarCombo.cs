// Stand-in for the vendor's CalendarCombo date control, built on WinForms' DateTimePicker:
// DateFormat maps onto the picker's Format (Time shows up/down arrows), BindableValue is the
// data-binding target and shows an empty box for DBNull, ReadOnly blocks keys and clicks.
using System;
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
	public enum DateFormat { Short, Long, Custom, Time }

	/// <summary>The vendor's drop-down calendar part; the picker shows its own calendar.</summary>
	public class DropDownCalendar : Control { }

	public class CalendarCombo : DateTimePicker
	{
		private const int WM_LBUTTONDOWN = 0x201, WM_LBUTTONDBLCLK = 0x203;
		private readonly DropDownCalendar dropDownCalendar = new DropDownCalendar();
		private DateFormat dateFormat = DateFormat.Short;
		private string customFormat;
		private bool isNull, settingValue, readOnly;

		public event EventHandler BindableValueChanged;

		public DropDownCalendar DropDownCalendar { get { return dropDownCalendar; } }

		public bool ReadOnly { get { return readOnly; } set { readOnly = value; } }

		public DateFormat DateFormat
		{
			get { return dateFormat; }
			set { dateFormat = value; applyFormat(); }
		}

		public new string CustomFormat
		{
			get { return customFormat; }
			set { customFormat = value; applyFormat(); }
		}

		public bool ShowDropDown { get { return !ShowUpDown; } set { ShowUpDown = !value; } }

		private void applyFormat()
		{
			if (isNull)
			{
				Format = DateTimePickerFormat.Custom;
				base.CustomFormat = " ";
				return;
			}
			switch (dateFormat)
			{
				case DateFormat.Long: Format = DateTimePickerFormat.Long; break;
				case DateFormat.Time: Format = DateTimePickerFormat.Time; break;
				case DateFormat.Custom: Format = DateTimePickerFormat.Custom; base.CustomFormat = customFormat; break;
				default: Format = DateTimePickerFormat.Short; break;
			}
		}

		/// <summary>The value for data binding: a DateTime, or DBNull when the box is empty.</summary>
		public object BindableValue
		{
			get { return isNull ? (object)DBNull.Value : Value; }
			set
			{
				settingValue = true;
				try
				{
					isNull = value == null || value == DBNull.Value;
					if (!isNull) Value = Convert.ToDateTime(value);
					applyFormat();
				}
				finally
				{
					settingValue = false;
				}
				if (BindableValueChanged != null) BindableValueChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnValueChanged(EventArgs e)
		{
			base.OnValueChanged(e);
			if (settingValue) return;
			if (isNull)
			{
				isNull = false;
				applyFormat();
			}
			if (BindableValueChanged != null) BindableValueChanged(this, EventArgs.Empty);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (readOnly && e.KeyCode != Keys.Tab) e.SuppressKeyPress = e.Handled = true;
			base.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (readOnly) e.Handled = true;
			base.OnKeyPress(e);
		}

		protected override void WndProc(ref Message m)
		{
			if (readOnly && (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK))
			{
				Focus();
				return;
			}
			base.WndProc(ref m);
		}
	}
}
