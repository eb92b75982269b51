/*
 * Date picker on the Janus calendar combo that binds its BindableValue to a DataTable column when
 * initializeUI runs, and tracks whether its value changed during one focus cycle. OnEnter stores
 * the value, isValueModified compares against it and OnValidated clears it. Up, Down and other
 * dialog keys go to the nearest enclosing UIView.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using Janus.Windows.CalendarCombo;

using lib.util;

namespace lib.ui.control {
[ToolboxBitmap(typeof(CalendarCombo))]
public class UIDateTimePicker : CalendarCombo, UIControl {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public UIDateTimePicker() {
    }

    DataTable _bindingDataSource;
    [DefaultValue(null)]
    public DataTable bindingDataSource {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return _bindingDataSource;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set {
            _bindingDataSource = value;
        }
    }
    string _bindingDataMember;
    [DefaultValue(null)]
    public string bindingDataMember {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return _bindingDataMember;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set {
            _bindingDataMember = value;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void initializeUI() {
        bindDataSource();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void bindDataSource() {
        // Unbinding first lets bindDataSource run again after the source or member changes without
        // stacking a second binding on BindableValue.
        ClientLib.unbindControlDataSource(this, "BindableValue");
        ClientLib.bindControlDataSource(this, "BindableValue", bindingDataSource, bindingDataMember);
    }

    public new bool ReadOnly {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return base.ReadOnly;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set {
            base.ReadOnly = value;
            if (value) {
                BackColor = SystemColors.Control;
            } else {
                BackColor = SystemColors.Window;
            }
        }
    }
    
    object _oldValue;
    [DefaultValue(null)]
    object oldValue {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return _oldValue;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set {
            _oldValue = value;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool isValueModified() {
        // Outside a focus cycle oldValue is null, so a null Value counts as unchanged and any
        // other value counts as modified.
        return !object.Equals(oldValue, this.Value);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnEnter(EventArgs e) {
        // A snapshot is taken only when none is held, so entering again before validation keeps
        // the earliest value; a null Value stores nothing, and the next entry captures again.
        if (oldValue == null) oldValue = this.Value;
        base.OnEnter(e);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnValidated(EventArgs e) {
        // The base call runs first so Validated handlers can still call isValueModified before the
        // snapshot is dropped.
        base.OnValidated(e);
        oldValue = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool IsInputKey(Keys keyData) {
        // Returning false for Up and Down keeps the control from taking them as input, so they
        // reach ProcessDialogKey.
        switch (keyData) {
            case Keys.Up:
            case Keys.Down:
                return false;
        }
        return base.IsInputKey(keyData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override bool ProcessDialogKey(Keys keyData) {
        // The first UIView found up the parent chain decides on the key; the calendar combo's own
        // handling applies only when no ancestor is a UIView.
        for (Control i = this.Parent; i != null; i = i.Parent) {
            UIView uiv = i as UIView;
            if (uiv != null) {
                return uiv.callProcessDialogKey(keyData);
            }
        }
        return base.ProcessDialogKey(keyData);
    }
}
}
