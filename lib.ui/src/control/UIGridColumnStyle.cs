/*
 * Describes one grid column (its key, caption, format, data type, edit style, lookup binding and
 * default) and relays cell events for that column. Other code raises the events through the fire
 * methods, which pass this column as sender and do nothing when no handler is attached. Most
 * string setters normalize their input through toNonZeroLengthString, while headerText and
 * nullText are run through localization with the column as context. Instances are filled in by a
 * designer or by UIGridAttribute.initSelectionCriteria and read back by its getDataTable.
 */
using System;
using System.ComponentModel;
using lib.ui.events;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using lib.ui.form;
using lib.util;
using lib.info;
namespace lib.ui.control
{
	/// <summary>
	/// Keeps the component out of the designer's component tray; columns are reached through the
	/// columnStyles collection instead.
	/// </summary>
	[DesignTimeVisible(false)]
	public class UIGridColumnStyle : System.ComponentModel.Component
	{
		// Events
		public event UIGridCellEventHandler LinkClicked;
		public event UIGridCellEventHandler CellValueChanged;
		public event UIGridCellEventHandler CellValueValidating;
		public event UIGridCellEventHandler CellValueUpdated;
		public event UIGridCellEventHandler CellEditing;
		public event LookupValueChangedEventHandler LookupValueUpdated;

		private System.ComponentModel.Container components;
		private string _key;
		private string _headerText;
		private string _formatString;
		private string _nullText;
		private string _lookupKey;
		private string _lookupCondition;
		private string _lookupValueMemberColumnName;
		/// <summary>
		/// Two decimal places unless changed; initSelectionCriteria sets -1 for number parameters.
		/// </summary>
		private int _decimalPlaces = 2;
		private bool _enableNegativeNumber;
		/// <summary>
		/// True by default; initSelectionCriteria overwrites it only for columns that get a lookup
		/// key.
		/// </summary>
		private bool _valueInLookup = true;
		private string _defaultValue;
		private DataType _dataType;
		private UIGridColumnEditStyle _editStyle;
		private CharacterCasing _characterCasing;
		private UITaskAction _buttonTaskAction;


		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIGridColumnStyle(System.ComponentModel.IContainer container)
		{
			// Adding to the container ties this component's disposal to it. A null container
			// throws here, before initialization runs.
			container.Add(this);
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIGridColumnStyle()
		{
			InitializeComponent();
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void fireLinkClicked(UIGridCellEventArgs e)
		{
			if (this.LinkClicked != null)
			{
				this.LinkClicked(this, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void fireCellValueChanged(UIGridCellEventArgs e)
		{
			if (this.CellValueChanged != null)
			{
				this.CellValueChanged(this, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void fireCellValueValidating(UIGridCellEventArgs e)
		{
			// Handlers run in subscription order on the same event args object, so a later handler
			// sees whatever earlier ones set on it.
			if (this.CellValueValidating != null)
			{
				this.CellValueValidating(this, e);
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void fireCellValueUpdated(UIGridCellEventArgs e)
		{
			if (this.CellValueUpdated != null)
			{
				this.CellValueUpdated(this, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void fireCellEditing(UIGridCellEventArgs e)
		{
			if (this.CellEditing != null)
			{
				this.CellEditing(this, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void fireLookupValueUpdated(LookupValueChangedEventArgs e)
		{
			if (this.LookupValueUpdated != null)
			{
				this.LookupValueUpdated(this, e);
			}
		}

		[DefaultValue(null)]
public string key 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._key; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._key = Library.toNonZeroLengthString(value); }
		}

		[DefaultValue(null)]
public string headerText 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._headerText; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._headerText = ClientLib.getLocalizedString(this, value); }
		}

		[DefaultValue(null)]
public string nullText 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._nullText; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._nullText = ClientLib.getLocalizedString(this, value); }
		}

		[DefaultValue(null)]
public string formatString 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._formatString; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._formatString = Library.toNonZeroLengthString(value); }
		}

		[DefaultValue(null)]
public string lookupKey 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._lookupKey; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._lookupKey = Library.toNonZeroLengthString(value); }
		}

		[DefaultValue(null)]
public UITaskAction buttonTaskAction 
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._buttonTaskAction; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._buttonTaskAction = value; }
		}

		[DefaultValue(null)]
public string lookupValueMemberColumnName 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._lookupValueMemberColumnName; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._lookupValueMemberColumnName = Library.toNonZeroLengthString(value); }
		}

		[DefaultValue(null)]
public string lookupCondition 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._lookupCondition; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._lookupCondition = Library.toNonZeroLengthString(value); }
		}

		[DefaultValue(2)]
public int decimalPlaces 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._decimalPlaces; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._decimalPlaces = value; }
		}

		[DefaultValue(null)]
public string defaultValue 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._defaultValue; } 
			// Kept as a string; getDataTable parses it into the column's data type when it builds
			// a table.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._defaultValue = Library.toNonZeroLengthString(value); }
		}

		[DefaultValue(true)]
public bool valueInLookup 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._valueInLookup; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._valueInLookup = value; }
		}

		[DefaultValue(DataType.String)]
public DataType dataType 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._dataType; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._dataType = value; }
		}

		[DefaultValue(UIGridColumnEditStyle.Default)]
public UIGridColumnEditStyle editStyle 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._editStyle; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._editStyle = value; }
		}

		[DefaultValue(CharacterCasing.Normal)]
public CharacterCasing characterCasing 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._characterCasing; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._characterCasing = value; }
		}

		[DefaultValue(false)]
public bool enableNegativeNumber 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._enableNegativeNumber; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._enableNegativeNumber = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	}
}
