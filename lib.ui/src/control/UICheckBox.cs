/*
 * A check box whose checked state stands for a typed data value, exposed as Value and bound to a
 * DataTable column through ClientLib. Assigning Value sets the box to Indeterminate for null and
 * otherwise checks it only when the value equals the parsed checkedValue. During validation,
 * postValue turns the check state back into the checked value, the unchecked value or null, and
 * assigns it through Value. The Value setter raises ValueChanged only when the stored value really
 * changes. initializeUI binds Value, so bindingDataSource and bindingDataMember must be set before
 * it is called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.data;
using lib.info;
using lib.util;


namespace lib.ui.control
{

  [ToolboxBitmap(typeof(CheckBox))]
  public class UICheckBox : CheckBox, UIControl
  {
    #region EVENTS

    /// <summary>
    /// Backs ReadOnly; the ReadOnly setter also switches AutoCheck off, so user clicks stop
    /// toggling the box.
    /// </summary>
    private bool _readOnly;
    public event EventHandler ValueChanged;

    #endregion EVENTS

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UICheckBox()
    {
      // Matches the DefaultValue(true) declared on the AutoSize property below.
      AutoSize = true;
    } // end UICheckBox()

    #region FIELDS

    private System.Data.DataTable _bindingDataSource;
    private string _bindingDataMember;
    /// <summary>
    /// Last value assigned through Value, kept exactly as given; null means no value and goes with
    /// the Indeterminate state.
    /// </summary>
    private object _value;
    /// <summary>
    /// Raw text that getCheckedValue parses according to dataType; null or unparsable text falls
    /// back to a per-type default.
    /// </summary>
    private string _checkedValue;
    private string _uncheckedValue;
    private DataType _dataType;

    #endregion FIELDS

    #region PROPERTIES

    [DefaultValue(null)]
    public System.Data.DataTable bindingDataSource
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _bindingDataSource; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _bindingDataSource = value; }
    }

    [DefaultValue(null)]
    public string bindingDataMember
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _bindingDataMember; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _bindingDataMember = value; }
    }

    #endregion PROPERTIES

    #region METHODS
    /// <summary>
    /// to be used in binding signed property to real data from database.
    /// calls only after both database connection and program startup procedure(common_init)
    /// are fully established.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void initializeUI()
    {
      bindDataSource();
    } // end initializeUI()

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void bindDataSource()
    {
      // Value is unbound before it is bound again, so this can run again after the binding source
      // or member changes.
      ClientLib.unbindControlDataSource(this, "Value");
      ClientLib.bindControlDataSource(this, "Value",
        bindingDataSource, bindingDataMember);
    } // end bindDataSource()

    [DefaultValue(null)]
    public override string Text
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return base.Text;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // The text is localized before it is stored, so reading Text back can return a different
        // string from the one assigned.
        base.Text = ClientLib.getLocalizedString(this, value);
      }
    } // Text

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void debugOut(object a_msg, params object[] a_param)
    {
    } // end debugOut()


    #endregion METHODS


    #region PROPERTIES

    /// <summary>
    /// Hides the inherited AutoSize only to declare a designer default of true; both accessors
    /// forward to the base property.
    /// </summary>
    [DefaultValue(true)]
    public bool AutoSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return base.AutoSize;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        base.AutoSize = value;
      }
    } // AutoSize

    [DefaultValue(null)]
    public Object Value
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return _value;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // A null value cannot be represented as checked or unchecked, so the box shows
        // Indeterminate, and the event is raised only if a value was stored before.
        if (value == null) {
          CheckState = CheckState.Indeterminate;
          if (_value != null) {
            _value = null;
            OnValueChanged(new EventArgs());
          }
          return;
        } // if
        debugOut("checked = " + value + "," + value.Equals(getCheckedValue()));
        // The comparison uses Equals on the parsed target, so types must match. With dataType
        // NUMBER and no checkedValue the target is the boxed int 1, so a bound decimal 1 does not
        // match and the box is left unchecked.
        Checked = value.Equals(getCheckedValue());
        // object.Equals copes with a null _value, so going from null to a value always raises
        // ValueChanged.
        if (!object.Equals(_value, value)) {
          _value = value;
          OnValueChanged(new EventArgs());
        }
      }
    } // Value

    [DefaultValue(null)]
    public string checkedValue
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _checkedValue; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _checkedValue = Library.toNonZeroLengthString(value); }
    } // checkedValue

    [DefaultValue(null)]
    public string uncheckedValue
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _uncheckedValue; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _uncheckedValue = Library.toNonZeroLengthString(value); }
    } // uncheckedValue

    /// <summary>
    /// Raises ValueChanged only when a handler is attached; the Value setter calls this after
    /// _value has been updated.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void OnValueChanged(EventArgs e)
    {
      if (ValueChanged != null) {
        ValueChanged(this, e);
      }
    } // end OnValueChanged()

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
    {
      // postValue runs only when validation is not already cancelled, and it returns true, so in
      // practice this writes the check state back into Value before calling the base handler.
      if (!e.Cancel && !postValue()) {
        e.Cancel = true;
      } // if
      base.OnValidating(e);
    } // end OnValidating()


    [DefaultValue(null)]
    public DataType dataType
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _dataType; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _dataType = value; }
    } // dataType

    /// <summary>
    /// Parses checkedValue for the current dataType and swallows parse errors. A null result falls
    /// back to "Y" for STRING, 1 for NUMBER or true for BOOLEAN; for any other type it stays null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private object getCheckedValue()
    {
      object value = null;
      try {
        value = Library.parseObject(checkedValue, dataType);
      } catch (Exception) {
        // will be handled below by null check
      }
      if (value == null) {
        switch (dataType) {
          case DataType.STRING: return "Y";
          case DataType.NUMBER: return 1;
          case DataType.BOOLEAN: return true;
        } // switch
      } // if
      return value;
    } // end getCheckedValue()

    /// <summary>
    /// Mirrors getCheckedValue for the unchecked side, falling back to "N", 0 or false when
    /// uncheckedValue is missing or cannot be parsed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private object getUncheckedValue()
    {
      object value = null;
      try {
        value = Library.parseObject(uncheckedValue, dataType);
      } catch (Exception) {
        // will be handled below by null check
      }
      if (value == null) {
        switch (dataType) {
          case DataType.STRING: return "N";
          case DataType.NUMBER: return 0;
          case DataType.BOOLEAN: return false;
        } // switch
      } // if
      return value;
    } // end getUncheckedValue()

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool postValue()
    {
      // Assigning through Value means ValueChanged fires only if the derived value differs from
      // the stored one. For example, a box that is checked when Value is already "Y" raises
      // nothing.
      if (CheckState == CheckState.Indeterminate) {
        Value = null;
      } else if (Checked) {
        Value = getCheckedValue();
      } else {
        Value = getUncheckedValue();
      } // if
      return true;
    } // end postValue()

    [DefaultValue(false)]
    public bool ReadOnly
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _readOnly; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _readOnly = value;
        // AutoCheck off blocks only user toggling; Value and Checked can still be changed in code.
        AutoCheck = !value;
      }
    }
    #endregion PROERITES
  }
}
