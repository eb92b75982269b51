/*
 * A multi-column drop-down whose rows come from a named lookup. Its Value is bound to a DataTable
 * column, and the selection is checked when focus leaves. OnEnter records the value on entry.
 * OnValidating enforces allowNull and valueInList, and when the value has changed it raises
 * LookupValueChanging with the selected row. OnValidated then raises LookupValueChanged and clears
 * the recorded value. initializeUI fills the lookup first, then binds, then applies the first-row
 * default. Dialog keys are forwarded to the nearest UIView ancestor, and cut, copy and paste are
 * blocked when the current feature flag asks for it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Data;
using System.Drawing.Design;
using Janus.Windows.GridEX.EditControls;

using lib.util;
using lib.data;
using lib.info;
using lib.ui.util;
using lib.ui.events;



namespace lib.ui.control
{
  [ToolboxBitmap(typeof(MultiColumnCombo))]
  public class UICombo : MultiColumnCombo, UIControl
  {
    /// <summary>
    /// Win32 clipboard message numbers that WndProc compares against to recognise cut, copy and
    /// paste requests.
    /// </summary>
    enum WindowsMessages
    {
      WM_CUT = 768,
      WM_COPY = 769,
      WM_PASTE = 770
    }

    /// <summary>
    /// Keystroke combinations are compared exactly, so Ctrl+Shift+C does not equal CopyKeys and is
    /// not blocked.
    /// </summary>
    const Keys CopyKeys = Keys.C | Keys.Control;

    const Keys PasteKeys = Keys.V | Keys.Control;

    const Keys CutKeys = Keys.X | Keys.Control;

    #region FIELDS

    private System.Data.DataTable _bindingDataSource;
    private string _lookupKey;
    private string _lookupCondition;
    private string _bindingDataMember;
    private bool _setFirstRowDefault;
    /// <summary>
    /// Display text for the empty first row added when showNullForDefaultInList is set; it is
    /// localized when inserted.
    /// </summary>
    private string _nullMsg = "[(Default)]";
    private bool _valueInList = true;
    private bool _allowNull = true;
    private bool _readOnly;
    private bool _showNullForDefaultInList;
    private ParameterRow _lookupParameter;
    /// <summary>
    /// Cleared when validation is cancelled, so the next OnEnter keeps the value recorded before
    /// the rejected edit instead of recording the invalid one.
    /// </summary>
    private bool isValidValue = true;
    #endregion FIELDS

    #region EVENTS

    /// <summary>
    /// Value on entry, used by isLookupValueChanged; OnValidated resets it to null after each
    /// validation pass.
    /// </summary>
    private object _oldValue;
    /// <summary>
    /// When set, Return with the list closed is not taken as a dialog key, see ProcessDialogKey.
    /// </summary>
    private bool _acceptReturn;
    public event LookupValueChangedEventHandler LookupValueChanged;
    public event LookupValueChangingEventHandler LookupValueChanging;

    #endregion EVENTS

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UICombo()
    {
    } // UICombo()

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnEnter(EventArgs e)
    {
      // After a failed validation, focus returning to the control must not overwrite the pre-edit
      // value, or the later change check would compare the invalid value with itself.
      if (isValidValue) {
        _oldValue = Value;
      }
      base.OnEnter(e);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool isLookupValueChanged()
    {
      // object.Equals handles null on either side. Because _oldValue is null after OnValidated,
      // any non-empty Value counts as changed until the next OnEnter.
      return !object.Equals(_oldValue, Value);
    } // end isLookupValueChanged()

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnLookupValueChanged(LookupValueChangedEventArgs e)
    {
      if (LookupValueChanged != null) {
        LookupValueChanged(this, e);
      }
    } // end OnLookupValueChanged()

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnLookupValueChanging(LookupValueChangingEventArgs e)
    {
      if (LookupValueChanging != null) {
        LookupValueChanging(this, e);
      }
    } // end OnLookupValueChanging()

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
    {
      // The base call comes first so that external Validating handlers can cancel before the
      // built-in checks, which run only when nothing has cancelled yet.
      base.OnValidating(e);
      isValidValue = true;
      // check the validity
      if (!e.Cancel) {
        // An empty value passes when nulls are allowed. Otherwise it is rejected if empty and not
        // allowed, and a non-empty value must match a drop-down row when valueInList is on.
        if (allowNull && Library.isEmpty(Value)) {
          // do nothing
        } else {
          // if value is empty and allowNull == false
          if (!allowNull && Library.isEmpty(Value)) {
            e.Cancel = true;
            ClientLib.showMessage(this, ClientInfo.msg("Error.NullFieldValue"));
          } // if
          // a valid value must be in list
          if (!e.Cancel && valueInList) {
            if (NotInList || findSelectedRow() == null) {
              e.Cancel = true;
              ClientLib.showMessage(this, ClientInfo.msg("Error.InvalidFieldValue"));
            } // if
          } // if
        }
        // LookupValueChanging is raised only for a changed value that resolves to a row, so
        // clearing the combo raises nothing here.
        if (!e.Cancel && isLookupValueChanged()) {
          DataRow row = findSelectedRow();
          if (row != null) {
            OnLookupValueChanging(new LookupValueChangingEventArgs(row));
          }
        }
      } // if
      // Any cancellation, whether built-in or from a handler, marks the value invalid for the next
      // OnEnter.
      if (e.Cancel) {
        isValidValue = false;
      }
    } // end OnValidating()

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnValidated(EventArgs e)
    {
      // LookupValueChanged fires only for a non-empty changed value. Handler exceptions go to
      // ClientLib.errHandle and are not rethrown, and the cursor is restored in every case.
      if (!Library.isEmpty(Value) && isLookupValueChanged()) {
        try {
          Cursor.Current = Cursors.WaitCursor;
          OnLookupValueChanged(new LookupValueChangedEventArgs(findSelectedRow()));
        } catch (Exception ee) {
          ClientLib.errHandle(this, ee);
        } finally {
          Cursor.Current = Cursors.Default;
        } // try
      }
      _oldValue = null;
      base.OnValidated(e);
    } // end OnValidated()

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

    [DefaultValue(false)]
    public bool acceptReturn
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _acceptReturn; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _acceptReturn = value; }
    }

    [DefaultValue(false)]
    public bool showNullForDefaultInList
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _showNullForDefaultInList; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _showNullForDefaultInList = value; }
    }
    #endregion PROPERTIES

    [DefaultValue(true)]
    public bool valueInList
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _valueInList; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _valueInList = value; }
    }

    [DefaultValue(true)]
    public bool allowNull
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _allowNull; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _allowNull = value; }
    }

    [DefaultValue(false)]
    public bool setFirstRowDefault
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _setFirstRowDefault; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _setFirstRowDefault = value; }
    }

    [DefaultValue(null)]
    public virtual string lookupKey
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _lookupKey; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _lookupKey = Library.toNonZeroLengthString(value); }
    }

    [DefaultValue(null)]
    public string lookupCondition
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _lookupCondition; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _lookupCondition = Library.toNonZeroLengthString(value); }
    }

    [DefaultValue(null)]
    public ParameterRow lookupParameter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _lookupParameter; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _lookupParameter = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataRow findSelectedRow()
    {
      // Returns null when there is no value, when the typed text is not in the list, or when the
      // drop-down has no current row.
      if (Library.isEmpty(Value) || NotInList ||
        DropDownList.GetRow() == null) {
        return null;
      }
      // The cast expects the drop-down to be bound to a DataTable view; any other row source makes
      // it throw.
      DataRowView rowView = (DataRowView)DropDownList.GetRow().DataRow;
      if (rowView != null) {
        return rowView.Row;
      } else {
        return null;
      } // if
    } // end findSelectedRow()

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void setDropDownRowFilter(string a_filter)
    {
      // The filter is set on the drop-down table's DefaultView. A null source leaves it unchanged;
      // a source that is not a DataTable makes the cast throw.
      System.Data.DataTable source = (System.Data.DataTable)DropDownList.DataSource;
      if (source != null) {
        source.DefaultView.RowFilter = a_filter;
      } // if
    } // end setDropDownRowFilter()

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataRowView getDropDownRow(int a_index)
    {
      // Valid indexes run from 0 to RowCount minus 1; with 3 rows, index 3 or -1 returns null.
      if (a_index < 0 || a_index >= getDropDownListSize()) {
        return null;
      }
      if (DropDownList.GetRow(a_index) == null) {
        return null;
      }
      return (DataRowView)DropDownList.GetRow(a_index).DataRow;
    } // end getDropDownRow()

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int getDropDownListSize()
    {
      return DropDownList.RowCount;
    } // end getDropDownListSize()

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void initLookup(string a_lookup_key)
    {
      initLookup(a_lookup_key, null);
    } // end initLookup()

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void initLookup(string a_lookup_key, DataTable a_table)
    {
      if (a_lookup_key != null) {
        DataRow lookup = ClientInfo.lookup(a_lookup_key);
        if (Library.isEmpty(DisplayMember)) {
          DisplayMember = lookup["disp_field"].ToString();
        } // if
        if (Library.isEmpty(ValueMember)) {
          ValueMember = lookup["val_field"].ToString();
        } // if
        // show (Default) in the first row of DropDownList
        DataTable values = (a_table != null)
          ? a_table
          : ClientInfo.lookupTable(
            a_lookup_key, lookupParameter, Library.lookupCondSqlParameterRow(lookupCondition));
        // The table is copied so the extra row does not change a caller's table. The inserted row
        // has no value. Its display cell is filled only when display and value columns differ,
        // since otherwise the text would become the value. AcceptChanges leaves the row Unchanged
        // rather than Added.
        if (showNullForDefaultInList) {
          values = values.Copy();
          DataRow new_value = values.NewRow();
          if (ValueMember != DisplayMember) {
            new_value[DisplayMember] = ClientLib.getLocalizedString(this, nullMsg);
          } // if
          values.Rows.InsertAt(new_value, 0);
          values.AcceptChanges();
        } // if

        JanusLib.setLookupLayout(DropDownList, a_lookup_key, values);
      } // if
    } // end initLookup()

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void initializeUI()
    {
      // lookupKey, lookupParameter and lookupCondition must be set before this call. setDefault
      // runs last, so with setFirstRowDefault its assignment to Value comes after the binding is
      // in place.
      initLookup(lookupKey);
      bindDataSource();
      setDefault();
    } // end initializeUI()

    [DefaultValue("[(Default)]")]
    public string nullMsg
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _nullMsg; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _nullMsg = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void setDefault()
    {
      if (setFirstRowDefault) {
        // Reads the control's own DataSource. If that is not a DataTable, or it has no rows, no
        // default is applied.
        DataTable ds = base.DataSource as DataTable;
        if (ds != null && ds.Rows.Count > 0) {
          DataRow firstRow = ds.Rows[0];
          this.Text = firstRow[DisplayMember].ToString();
          Value = firstRow[ValueMember];
        } // if
      } // if
    } // end setDefault()

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void bindDataSource()
    {
      ClientLib.unbindControlDataSource(this, "Value");
      ClientLib.bindControlDataSource(this, "Value",
        bindingDataSource, bindingDataMember);
    } // end bindDataSource()

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override Boolean ProcessDialogKey(Keys keyData)
    {
      // In read-only mode the arrow keys are consumed so they cannot step the selection.
      if (ReadOnly) {
        if (keyData == Keys.Down || keyData == Keys.Up) {
          return true;
        } // if
      } // if
      if (!DroppedDown) {
        // Returning false leaves Return to normal key processing instead of the UIView ancestor's
        // dialog-key handling.
        if (acceptReturn && keyData == Keys.Return) {
          return false;
        } // if
        // With the list closed, the nearest UIView ancestor handles the key and its result is
        // returned without calling base. With the list open, base handles keys such as Return for
        // the list.
        for (Control parent = Parent; parent != null; parent = parent.Parent) {
          // hack to get the acceptButton behavior
          UIView uiview = parent as UIView;
          if (uiview != null) {
            return uiview.callProcessDialogKey(keyData);
          } // if
        } // for
      } // if
      return base.ProcessDialogKey(keyData);
    } // end ProcessDialogKey()

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void debugOut(object a_msg, params object[] a_param)
    {
      Library.debugOut(this, a_msg, a_param);
    } // end debugOut()

    [DefaultValue(false)]
    public bool ReadOnly
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return _readOnly;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _readOnly = value;
        // TextBox is checked for null before use, and it receives the read-only flag.
        if (TextBox != null) {
          TextBox.ReadOnly = value;
        } // if
        if (value)
        {
          // Read-only shows zero rows so the list cannot be used; clearing it shows as many rows
          // as there are records.
          if (DropDownList != null)
            DropDownList.VisibleRows = 0;
          BackColor = System.Drawing.SystemColors.Control;
        }
        else
        {
          if (DropDownList != null)
            DropDownList.VisibleRows = DropDownList.RecordCount;
          BackColor = System.Drawing.SystemColors.Window;
        } // if
      } // set
    } // ReadOnly
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void WndProc(ref Message m)
    {
      // The feature flag is read only when a current DB engine exists. Matching messages are
      // swallowed by never passing them to base.
      bool disableCutCopyPaste = ClientInfo.CurrentDBEngine != null && ClientInfo.CurrentFeature.DisableUICutCopyPaste;

      if (disableCutCopyPaste && (m.Msg == (int)WindowsMessages.WM_PASTE || m.Msg == (int)WindowsMessages.WM_COPY ||
        m.Msg == (int)WindowsMessages.WM_CUT))
      {
        //for not letting the control process the keystroke
      }
      else 
      {
        // let the control process the Windows Messages
        base.WndProc(ref m);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      bool disableCutCopyPaste = ClientInfo.CurrentDBEngine != null && ClientInfo.CurrentFeature.DisableUICutCopyPaste;

      // Returning true marks the key as handled, so the control never acts on these exact
      // combinations.
      if (disableCutCopyPaste && (keyData == CopyKeys || keyData == PasteKeys || keyData == CutKeys))
      {
        // for not letting the control handle Ctrl+C, Ctrl+V or Ctrl+X
        return true; 
      }

      // let the control process other keystrokes
      return base.ProcessCmdKey(ref msg, keyData); 
    } // end ProcessCmdKey (Windows Forms 2.0)
  }
}
