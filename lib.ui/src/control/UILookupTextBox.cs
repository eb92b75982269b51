/*
 * A text box that ties a typed display text to a bound Value through a lookup table named by
 * lookupKey, keeping Value (from ValueMember) and Text (from DisplayMember) in step. Setting Value
 * runs postText, which queries ClientInfo.lookupTable by code and applies the matched row through
 * updateValue. Leaving the control runs OnValidating and then requestValidate, which queries by
 * display text; it takes a single match, opens the lookup window for several, and for none either
 * errors or keeps the text, depending on valueInList. F1 opens the lookup window directly.
 * _oldText is captured on Enter, compared during validation and cleared after OnValidated, and
 * initializeUI should run first so the member names are filled in.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using lib.data;
using lib.exception;
using lib.ui.events;
using lib.util;
using lib.info;
using lib.ui.appform;

namespace lib.ui.control
{
	public class UILookupTextBox : UITextBoxBase, IStoreOldValue
	{
        private DataTable _bindingDataSource = null;
        private string _bindingDataMember = null;
        private string _lookupKey = null;
        private string _lookupCondition = null;
        private string _displayMember = null;
        private string _valueMember = null;
        private string _findMember = null;
        private string _oldText = null;
        private string _nullText = null;
        private ParameterRow _lookupParameter = null;
        /// <summary>
        /// True only while updateValue copies a row into Value and Text, so the postText call made
        /// by the Value setter does not query again for the value it was just given.
        /// </summary>
        public bool isUpdatingValue = false;
        private object _value = null;
        /// <summary>
        /// Row last applied by updateValue, or null once Value is emptied; requestValidate looks up
        /// again whenever this is null.
        /// </summary>
        private DataRow selectedRow = null;
        new public event EventHandler ValueChanged;
        public event LookupValueChangedEventHandler LookupValueChanged;
        public event LookupValueChangingEventHandler LookupValueChanging;

		/// <summary>
		/// Cleared when validation is cancelled and set again once a row is applied; while false,
		/// requestValidate re-queries even if the text did not change.
		/// </summary>
		public bool isValidValue = true;
  		/// <summary>
  		/// When true, text matching no row throws Error.NoRecordFound and cancels validation; when
  		/// false, the text is kept in a new detached row and only a message is shown.
  		/// </summary>
  		public bool _valueInList = true;
		private System.ComponentModel.Container components = null;
		
		public UILookupTextBox()
		{
			this.InitializeComponent();
			// Upper casing is the starting state, matching the DefaultValue declared on the
			// CharacterCasing property.
			base.CharacterCasing = CharacterCasing.Upper;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Visual Studio Generated

		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // UILookupTextBox
            // 
            this.Name = "UILookupTextBox";
            this.Size = new System.Drawing.Size(96, 24);
            this.ResumeLayout(false);

		}

		#endregion

        /// <summary>
        /// Redeclared only to attach DefaultValue(Upper), so the designer treats upper casing as
        /// the default for this control.
        /// </summary>
        [DefaultValue(CharacterCasing.Upper)]
        new public CharacterCasing CharacterCasing
        {
            get { return base.CharacterCasing; }
            set { base.CharacterCasing = value; }
        }
        [DefaultValue(true)]
        public bool valueInList
        {
            get {return _valueInList;}
            set {_valueInList = value;}
        }

        protected virtual void OnLookupValueChanged(LookupValueChangedEventArgs e)
        {
            if(LookupValueChanged != null)
            {
                // Logging happens only when a handler is attached.
                debugOut(this.Name + ":lookup changed, row found = " + (e.selectedRow != null));
                LookupValueChanged(this, e);
            }
        }
        protected virtual void OnLookupValueChanging(LookupValueChangingEventArgs e)
        {
            if(LookupValueChanging != null)
            {
                LookupValueChanging(this, e);
            }
        }
        /// <summary>
        /// Returns the cached row from the last updateValue; it does not search the table.
        /// </summary>
        public DataRow findSelectedRow()
        {
            return selectedRow;
        }

        protected virtual void setSelectedRow(DataRow a_row)
        {
            selectedRow = a_row;
        }
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (this.ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }
        /// <summary>
        /// The setter acts only when the new value differs by Object.Equals, so assigning 5 twice
        /// triggers one lookup; it resolves the display text through postText before raising
        /// ValueChanged.
        /// </summary>
        [DefaultValue(null)]
        [Bindable(true)]
        public object Value
        {
            get { return _value; }
            set 
            {
                if (!Object.Equals(_value, value))
                {
                    _value = value;
                    postText();
                    OnValueChanged(new EventArgs());
                }
            }
        }
        [DefaultValue(null)]
        public string nullText
        {
            get { return _nullText; }
            set { _nullText = value; }
        }
        [DefaultValue(null)]
        public DataTable bindingDataSource
        {
            get { return _bindingDataSource; }
            set { _bindingDataSource = value; }
        }
        [DefaultValue(null)]
        public string bindingDataMember
        {
            get {return _bindingDataMember;}
            set {_bindingDataMember = value;}
        }
        /// <summary>
        /// Drops any existing binding on Value, then binds Value to bindingDataMember of
        /// bindingDataSource.
        /// </summary>
        public void bindDataSource()
        {
            ClientLib.unbindControlDataSource(this, "Value");
            ClientLib.bindControlDataSource(this, "Value", bindingDataSource, bindingDataMember);
        }
        /// <summary>
        /// Binds first, then fills DisplayMember, ValueMember and FindMember from the disp_field,
        /// val_field and find_field columns of the lookup definition, but only where they are still
        /// empty, so names set explicitly take priority.
        /// </summary>
        public override void initializeUI()
        {
            bindDataSource();
            if(lookupKey != null)
            {
                DataRow r = ClientInfo.lookup(lookupKey);
                if(Library.isEmpty(DisplayMember))
                {
                    DisplayMember = r["disp_field"].ToString();
                }
                if(Library.isEmpty(ValueMember))
                {
                    ValueMember = r["val_field"].ToString();
                }
                if(Library.isEmpty(FindMember))
                {
                    FindMember = r["find_field"].ToString();
                }
            }
        }
        /// <summary>
        /// With both FindMember and Text set, the window opens pre-filtered on FindMember = Text
        /// with auto search; otherwise the plain lookup opens. Handled is set only if the lookup
        /// did not throw.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if(!e.Handled && e.KeyData == Keys.F1)
            {
                try
                {
                    if(Library.isEmpty(FindMember) || Library.isEmpty(Text))
                    {
                        showLookup();
                    }
                    else
                    {
                        ParameterRow param = new ParameterRow();
                        param.addParameter(FindMember, Text);
                        showLookup(param, null, true);
                    }
                    e.Handled = true;
                }
                catch (Exception ex)
                {
                    ClientLib.errHandle(this, ex);
                }
            }
            base.OnKeyDown (e);
        }

        //update oldvalue now
        public void updateOldValue()
        {
            // Snapshot that isLookupValueChanged and requestValidate compare against to decide
            // whether the text was edited.
            _oldText = Text;
        }
        protected override void OnEnter(EventArgs e)
        {
            updateOldValue();
            base.OnEnter (e);
        }
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave (e);
        }

        [DefaultValue(null)]
        public string lookupKey
        {
            get { return _lookupKey; }
            set { _lookupKey = Library.toNonZeroLengthString(value); }
        }
        [DefaultValue(null)]
        public string lookupCondition
        {
            get { return _lookupCondition; }
            set { _lookupCondition = Library.toNonZeroLengthString(value); }
        }

        [DefaultValue(null)]
        public ParameterRow lookupParameter
        {
            get { return _lookupParameter; }
            set { _lookupParameter = value; }
        }
        [DefaultValue(null)]
        public string FindMember
        {
            get { return _findMember; }
            set { _findMember = Library.toNonZeroLengthString(value); }
        }
        [DefaultValue(null)]
        public string DisplayMember
        {
            get { return _displayMember; }
            set { _displayMember = Library.toNonZeroLengthString(value); }
        }
        [DefaultValue(null)]
        public string ValueMember
        {
            get { return _valueMember; }
            set { _valueMember = Library.toNonZeroLengthString(value); }
        }
        /// <summary>
        /// A null row is ignored. The order is selectedRow, then Value, then Text; isUpdatingValue
        /// makes the Value assignment skip postText's query, and the finally block clears the flag
        /// even if a column lookup throws.
        /// </summary>
        private void updateValue(DataRow a_row)
        {
            if(a_row != null)
            {
                try 
                {
                    isUpdatingValue = true;
                    //automatically assign this row to selected row
                    setSelectedRow(a_row);

                    if(!Library.isEmpty(ValueMember))
                    {
                        Value = a_row[ValueMember];
                    }
                    if(!Library.isEmpty(DisplayMember))
                    {
                        Text = a_row[DisplayMember].ToString();
                    }
                    isValidValue = true;
                }
                finally 
                {
                    isUpdatingValue = false;
                }
            }
        }

        /// <summary>
        /// An empty Value shows nullText and clears the selection. Otherwise the table is queried
        /// in CODE mode with ValueMember = Value plus lookupParameter and any subclass additions.
        /// With one row it is used; with several, the last row whose ValueMember text equals
        /// Value's text wins, for example only the second of three rows having code "A" for Value
        /// "A"; with none, or with ValueMember null, updateValue gets null and Text is left as it
        /// was.
        /// </summary>
        private void postText()
        {
            if(!isUpdatingValue)
            {
                if(Library.isEmpty(Value))
                {
                    Text = nullText;
                    setSelectedRow(null);
                }
                else
                {
                    SqlParameterRow sParam = Library.lookupCondSqlParameterRow(lookupCondition);
                    if(sParam == null)
                    {
                        sParam = new SqlParameterRow();
                    }
                    // CODE mode matches on the value column, while requestValidate uses TEXT mode
                    // for the display column.
                    sParam.lookupGenerateMode = SqlParameterRow.LookupGenerateMode.CODE;
                    //build a parameter row
                    ParameterRow param = new ParameterRow();
                    param.addParameter(ValueMember, Value.ToString());
                    param.addParameter(lookupParameter);
                    constructParameterRow(param);
                    DataTable table = ClientInfo.lookupTable(lookupKey, param, sParam);
                    //extract value
                    DataRow row = null;
                    if(table.Rows.Count == 1)
                    {
                        row = table.Rows[0];
                    }
                    else if(table.Rows.Count > 1)
                    {
                        //lookup by value code
                        debugOut("lookup more than 1 row found : " + lookupKey + " = " + param);
                        if(ValueMember != null)
                        {
                            for(int i=0 ; i<table.Rows.Count ; i++)
                            {
                                if(table.Rows[i][ValueMember].ToString() == Value.ToString())
                                {
                                    row = table.Rows[i];
                                }
                            }
                        }
                    }
                    //update value
                    updateValue(row);
                }
            }
        }
        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
		}

        /// <summary>
        /// Opens the window with lookupParameter only, no preloaded table and no auto search.
        /// </summary>
        public DataRow showLookup()
        {
            return showLookup(null, null, false);
        }
        
        /// <summary>
        /// A caller-supplied parameter row is used as given and is not merged with lookupParameter.
        /// constructParameterRow runs in both cases. The picked row is applied through
        /// updateValueFromLookup, and a null result (nothing picked) leaves Value and Text
        /// unchanged.
        /// </summary>
        private DataRow showLookup(ParameterRow a_param, DataTable a_table, bool a_auto_search)
        {
            ParameterRow param;
            //if parameter not available
            if(a_param == null)
            {
                //built parameter from previously initialized lookupParameter
                param = new ParameterRow();
                param.addParameter(lookupParameter);
            }
            else
            {
                param = a_param;
            }
            constructParameterRow(param);
            DataRow row = showLookupWindow(this, lookupKey, param, null, a_table, a_auto_search);
            updateValueFromLookup(row);
            return row;
        }
        /// <summary>
        /// Virtual so a subclass can supply a different window while keeping the rest of the flow.
        /// </summary>
        protected virtual DataRow showLookupWindow(Control a_control, string a_lookup_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table, bool a_auto_search)
        {
            return UIViewLookup.showLookup(a_control, a_lookup_key, a_param, a_sql_param, a_table, a_auto_search);
        }
        /// <summary>
        /// Hook for subclasses to add parameters; postText, showLookup and requestValidate each
        /// call it before querying or opening the window.
        /// </summary>
        protected virtual void constructParameterRow(ParameterRow a_param)
        {
            //do nothing
        }
        /// <summary>
        /// Because OnValidated sets _oldText to null, any non-null Text counts as changed until the
        /// next Enter takes a new snapshot.
        /// </summary>
        public bool isLookupValueChanged()
        {
            return !Object.Equals(_oldText, Text);
        }
        /// <summary>
        /// LookupValueChanged fires with the cached row only when Text is non-empty and differs
        /// from the Enter snapshot; handler errors are reported rather than rethrown.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            if(!Library.isEmpty(Text))
            {
                if(isLookupValueChanged())
                {
                    try 
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        OnLookupValueChanged(new LookupValueChangedEventArgs(findSelectedRow()));
                    }
                    catch (Exception ex)
                    {
                        ClientLib.errHandle(this, ex);
                    }
                    finally {Cursor.Current = Cursors.Default;}
                }
            }
            base.OnValidated (e);
            // Cleared so the next edit is measured from a fresh snapshot taken on Enter.
            _oldText = null;
        }
        /// <summary>
        /// Hook for subclasses to normalize text before validation; by default the text is returned
        /// unchanged.
        /// </summary>
        protected virtual string formatValidatingText(string a_text)
        {
            return a_text;
        }
        /// <summary>
        /// Returns true to cancel validation. Empty text sets Value to null, which through postText
        /// shows nullText. Otherwise a lookup runs when the text changed since Enter, the last
        /// validation failed, or no row is selected.
        /// </summary>
        public bool requestValidate()
        {
            bool cancel = false;
            {
                string text = formatValidatingText(Text);
                if(Library.isEmpty(text))
                {
                    Value = null;
                }
                else if(!Library.isEmpty(text))
                {
                    bool textChanged = (! Object.Equals(_oldText, text));
                    if(textChanged || !isValidValue || findSelectedRow() == null)
                    {
                        //construct lookup condition
                        SqlParameterRow sParam = Library.lookupCondSqlParameterRow(lookupCondition);
                        if(sParam == null)
                        {
                            sParam = new SqlParameterRow();
                        }
                        // TEXT mode makes the query match DisplayMember = text.
                        sParam.lookupGenerateMode = SqlParameterRow.LookupGenerateMode.TEXT;
                        //build a parameter row
                        ParameterRow param = new ParameterRow();
                        param.addParameter(DisplayMember, text);
                        param.addParameter(lookupParameter);
                        //allow descendent to work with ParameterRow
                        constructParameterRow(param);
                        //perform lookup code
                        DataTable table = ClientInfo.lookupTable(lookupKey, param, sParam);
                        DataRow row = null;
                        // The blank row comes from NewRow and is never added to the table. With
                        // valueInList true it is still applied before the throw, so Value takes
                        // the row's default for ValueMember, and OnValidating turns the exception
                        // into a cancel.
                        if(table.Rows.Count == 0)
                        {
                            //add a blank row
                            DataRow addRow = table.NewRow();
                            if(!valueInList)
                            {
                                //copy the text to the new row
                                addRow[DisplayMember] = text;
                            }
                            updateValue(addRow);
                            if(valueInList)
                            {
                                throw new AppException("Error.NoRecordFound");
                            }
                            ClientLib.showMessage(this, ClientInfo.msg("Error.NoRecordFound"));
                            // The detached row holding the typed text then becomes the control's
                            // selected row through updateValueFromLookup.
                            row = addRow;
                        }
                        else if(table.Rows.Count == 1)
                        {
                            row = table.Rows[0];
                        }
                        else
                        {
                            // Several matches open the window over the fetched rows; showLookup
                            // has already applied any pick, so the method returns here and cancels
                            // only when nothing was chosen.
                            row = showLookup(null, table, false);
                            return row == null;
                        }
                        //update value
                        if(!updateValueFromLookup(row))
                        {
                            cancel = true;
                        }
                    }
                }
            }
            
            return cancel;
        }
        /// <summary>
        /// LookupValueChanging fires before updateValue, so handlers see the new row while Value
        /// and Text still hold the old ones. Returns false only for a null row.
        /// </summary>
        private bool updateValueFromLookup(DataRow a_row)
        {
            if(a_row != null)
            {
                //create event args
                LookupValueChangingEventArgs e = new LookupValueChangingEventArgs(a_row);
                OnLookupValueChanging(e);
                updateValue(a_row);
                return true;
            }
            return false;
        }
		/// <summary>
		/// Does nothing unless lookupKey is set. Any exception, including Error.NoRecordFound,
		/// cancels and is reported.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			if(!Library.isEmpty(lookupKey))
			{
                try 
                {
                    Cursor.Current = Cursors.WaitCursor;
                    e.Cancel = requestValidate();
                }
                catch (Exception ex)
                {
                    e.Cancel = true;
                    ClientLib.errHandle(this, ex);
                }
                finally{Cursor.Current = Cursors.Default;}
			}
			base.OnValidating (e);
			// Cancel may also come from base handlers; either way isValidValue is cleared so the
			// next validation queries again.
			if(e.Cancel)
			{
				isValidValue = false;
			}
		}
	}

}
