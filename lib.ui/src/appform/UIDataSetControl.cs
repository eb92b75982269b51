/*
 * Binds a designer-configured DataSet to a form view and runs its whole edit cycle against the
 * current database engine. initDataSet fetches the empty structure for the control key.
 * openDataSet loads a record, optionally after a lookup dialog. saveDataSet and deleteDataSet
 * validate, build an audited transaction and execute it, and clearDataSet and copyDataSet reset
 * the form for a new entry. Each stage raises Before and After events, and the cancellable event
 * args also carry extra before and after transactions that are merged around the main one.
 * Aggregate text boxes are recomputed from row handlers attached during initDataSet, and key field
 * controls are enabled only while the form is cleared for new input.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using lib.data;
using lib.ui.collection;
using lib.ui.control;

namespace lib.ui.appform {
    /// <summary>
    /// the dataset control
    /// </summary>
    public class UIDataSetControl : System.ComponentModel.Component {
        /// <summary>
        /// Key of the control definition; it selects the server structure, the validator, the
        /// master table info (pk_fields, lookup_key, auto_key, auto_field) and the sequence that
        /// the operations below use.
        /// </summary>
        private string _controlKey;
        private DataSet _dataset;
        /// <summary>
        /// Form view that owns the bindings and supplies functionId for audit entries; the edit
        /// commit and cancel helpers skip their work when it is null.
        /// </summary>
        private UIControlFormView _containerControl;
        private bool _openWhenInit;
        /// <summary>
        /// Controls holding the record key: enabled while the form is cleared for a new record,
        /// disabled after an open or save, and the ones flagged isSearchControl supply the
        /// parameters for searchByKeyFields.
        /// </summary>
        private ControlComponentCollection _keyFieldControls
            = new ControlComponentCollection();
        /// <summary>
        /// When true, a successful save clears the form (and in SingleMasterRecord mode adds a
        /// fresh default row); when false, focus returns to the first control and the saved data
        /// stays shown.
        /// </summary>
        private bool _clearAfterSave = true;
        private bool _displayExitBeforeSaveWarning;
        /// <summary>
        /// SingleMasterRecord requires a master row on open, adds default rows on clear and copies
        /// master keys into new child rows on save; copy and delete throw in any other style.
        /// </summary>
        private UIDataSetControlEditStyle _editStyle;
        private bool _displayMessageAfterSave = true;
        /// <summary>
        /// Comma-separated table names; in SingleMasterRecord mode each named table other than the
        /// first gets one default row when it is empty, and a name with no matching table throws.
        /// </summary>
        private string _singleRowTableNames;
        private bool _displayMessageAfterDelete = true;
        /// <summary>
        /// Switched off around Merge and bulk Delete so the per-row handlers do not recompute
        /// aggregates once per row, and restored in finally blocks so an exception cannot leave
        /// aggregates disabled.
        /// </summary>
        private bool enableCalcAggregate = true;
        /// <summary>
        /// Each style ties a DataTable, a Compute expression and a text box; the result is written
        /// to the text box whenever that exact table instance changes.
        /// </summary>
        private UIControlAggregateStyleCollection _aggregateStyles = 
            new UIControlAggregateStyleCollection();
        private System.ComponentModel.Container components;

        /// <summary>
        /// Adding to the designer container means the component is disposed together with the
        /// container that owns it.
        /// </summary>
        public UIDataSetControl(System.ComponentModel.IContainer container) {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
            InitializeComponent();
            init();
        }

        public UIDataSetControl() {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
            init();
        }

        #region Component Designer generated code
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
        #endregion

        [DefaultValueAttribute(null)]
        public string controlKey {
            get { return _controlKey; }
            set {
                _controlKey = value;
            }
        }

        public DataSet dataSet {
            get { return _dataset; }
            set {
                _dataset = value;
            }
        }

        public UIControlFormView containerControl {
            get { return _containerControl; }
            set {
                _containerControl = value;
            }
        }

        private void init() {
        }

        #region initDataSet
        /// <remarks>the Init event is fired after the structure of the dataset is retrieved from server, but before the
        ///  data is populated
        /// it is the last chance to add info to the dataset</remarks>
        public event UIDataSetControlDataSetEventHandler DataSetInit;

        /// <summary>
        /// Uses the configured controlKey and dataSet; the structure merged here and the row
        /// handlers attached here are what opening, saving and the aggregate text boxes work on.
        /// </summary>
        public void initDataSet() {
            initDataSet(controlKey, dataSet);
        }

        private void initDataSet(string a_control_key, DataSet a_dataset) {

            // Skipped in design mode, so showing the form in the designer neither calls the engine
            // nor fails on a missing key.
            if (!lib.util.ClientLib.isDesignMode(this)) {

                if (a_control_key != null) {

                    //retrieve the empty structure of the dataset from server
                    System.Data.DataSet empty_dataset = lib.info.ClientInfo.CurrentDBEngine.initControlDataSet(a_control_key);

                    //cancel all pending edits to avoid exception
                    cancelCurrentEdit(a_dataset);

                    // Clear removes rows but keeps the schema; the following Merge adds the tables
                    // and columns the server defines, so the result is the server structure with
                    // no data.
                    a_dataset.Clear();

                    //merge the empty dataset with data to get the dataset with structure
                    a_dataset.Merge(empty_dataset);

                    initControlDataSet(a_dataset);

                    //fire the init event
                    UIDataSetControlDataSetEventArgs ev = new UIDataSetControlDataSetEventArgs();
                    ev.dataset = a_dataset;

                    // No row exists yet at this point, so subscribers can still add columns,
                    // relations or expressions to the structure.
                    if (DataSetInit != null) { DataSetInit(this, ev); }

                    // Ends through the normal clear path, so the clear events fire and, in
                    // SingleMasterRecord mode, a default master row is added.
                    this.clearDataSet(a_dataset);

                }
                else { throw new lib.exception.AppException("Error.NoControlKey"); }
            }
        }
        #endregion

        #region CalcAggregate
        /// <summary>
        /// Recalculates every table with no new row; used after bulk loads, clears and merges where
        /// the per-row handlers were suppressed.
        /// </summary>
        public void calcAggregateFunction(DataSet a_dataset) {
            foreach (DataTable table in a_dataset.Tables) {
                calcAggregateFunction(table, null);
            }
        }

        /// <summary>
        /// Raises CalcAggregate first so subscribers can compute their own totals, then evaluates
        /// each aggregate style whose table is this same instance, matched by reference rather than
        /// by name. a_new_row is the row just added, or null for any other change. Does nothing
        /// while enableCalcAggregate is false.
        /// </summary>
        private void calcAggregateFunction(DataTable a_table,DataRow a_new_row) {
            if (enableCalcAggregate) {

                if (CalcAggregate != null) {
                    UIControlCalcAggregateEventArgs ev = new UIControlCalcAggregateEventArgs();
                    ev.dataTable = a_table;
                    ev.newDataRow = a_new_row;

                    CalcAggregate(this, ev);
                }

                foreach (UIControlAggregateStyle style in this.aggregateStyles) {
                    if (Object.ReferenceEquals(style.dataTable, a_table)) {
                        debugOut("calc aggregate " + a_table.TableName + "," + a_table.Select().Length);
                        // Compute with a null filter evaluates over the table's rows; for example,
                        // an expression Sum(amount) over rows holding 10 and 25 puts 35 in the
                        // text box.
                        style.textBox.Value = a_table.Compute(style.expression, null);
                    }
                }

            }
        }
        #endregion

        private void controlTableRowChanged(object sender, 
            DataRowChangeEventArgs e) {
            try {
                // Only an Add passes the row on as newDataRow; changes, commits and rollbacks pass
                // null.
                DataRow new_row = e.Action == DataRowAction.Add ? e.Row : null;
                calcAggregateFunction(e.Row.Table, new_row);
            }
            catch (Exception ex) {
                // Errors are reported through the container instead of being thrown, because this
                // runs inside a DataTable event raised by whatever code changed the row.
                lib.util.ClientLib.errHandle(this.containerControl, ex);
            }
        }

        /// <summary>
        /// Recomputes the table's aggregates after a row is deleted; the table is reached through
        /// the deleted row.
        /// </summary>
        private void controlTableRowDeleted(object sender,
            DataRowChangeEventArgs e) {
            try {
                calcAggregateFunction(e.Row.Table, null);
            }
            catch (Exception ex) {
                lib.util.ClientLib.errHandle(this.containerControl, ex);
            }
        }

        /// <summary>
        /// Clears ReadOnly on every column so server-marked columns can be edited on the form, and
        /// subscribes the aggregate handlers on every table present after the merge.
        /// </summary>
        private void initControlDataSet(DataSet a_dataset) {
            foreach (DataTable table in a_dataset.Tables) {
                //allow all columns to be updated
                foreach (DataColumn column in table.Columns) {
                    column.ReadOnly = false;
                }
                table.RowDeleted += controlTableRowDeleted;
                table.RowChanged += controlTableRowChanged;
            }
        }

        /// <summary>
        /// DataSetOpenBefore can cancel the open or fill ev.parameterRow before the lookup;
        /// DataSetOpenAfter receives the same args after the load.
        /// </summary>
        public event UIDataSetControlDataSetCancelEventHandler DataSetOpenBefore;
        public event UIDataSetControlDataSetEventHandler DataSetOpenAfter;

        /// <summary>
        /// Pushes the bound editor's pending edit of the current row into the DataRow, so typed
        /// values are seen by validation and GetChanges; a no-op without a container.
        /// </summary>
        private void endCurrentEdit(DataTable a_table) {
            if (this.containerControl != null) {
                this.containerControl.endCurrentEdit(a_table);
            }
        }

        private void endCurrentEdit(DataSet a_dataset) {
            if (this.containerControl != null
                && a_dataset != null) {

                foreach (DataTable table in a_dataset.Tables) {
                    endCurrentEdit(table);
                }
            }
        }

        /// <summary>
        /// Discards pending binding edits on every table, so the binding holds no half-finished
        /// edit when the rows are cleared, copied or deleted.
        /// </summary>
        private void cancelCurrentEdit(DataSet a_dataset) {
            if (this.containerControl != null
                && a_dataset != null) {

                foreach (DataTable table in a_dataset.Tables) {
                    this.containerControl.cancelCurrentEdit(table);
                }
            }
        }

        private void debugOut(object a_msg, params object[] a_param) {
        }

        #region saveDataSet
        /// <remarks>
        /// the Before event is before the data(not just the current row) is posted but before it is committed to the database
        /// this is the last chance to add extra transaction to the dataset</remarks>
        public event UIDataSetControlDataSetCancelEventHandler DataSetSaveBefore;
        public event UIDataSetControlDataSetEventHandler DataSetCommitSaveBefore;
        public event UIDataSetControlDataSetEventHandler DataSetSaveAfter;

        /// <summary>
        /// Validates controlKey and dataSet with the normal rules, not the delete rule.
        /// </summary>
        public void validateDataSet() {
            this.validateDataSet(this.controlKey, this.dataSet, false);
        }

        /// <summary>
        /// Runs the control's validator on each table, using checkTableDelete when
        /// a_validate_all_using_delete_rule is true, then throws an Exception with the RowError of
        /// the first row that has errors. With no validator registered, only errors already on the
        /// rows are found.
        /// </summary>
        public void validateDataSet(string a_control_key, DataSet a_dataset,
            bool a_validate_all_using_delete_rule) {

            // do data validation based on control table definition

            foreach (DataTable table in a_dataset.Tables) {

                lib.data.IDataTableValidator validator =
                    lib.info.ClientInfo.controlValidator(a_control_key);

                if (validator != null) {
                    if (a_validate_all_using_delete_rule) {
                        validator.checkTableDelete(table);
                    } else {
                        validator.checkTable(table);
                    }
                }

                if (table.HasErrors) {

                    debugOut("has error");
                    foreach (DataRow row in table.Rows) {
                        if (row.HasErrors) {
                            throw new Exception(row.RowError);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the master info has an auto_key expression, fills every empty auto_field value in
        /// the current rows of the first table. Each empty row takes a fresh number from the server
        /// sequence generator, which the expression receives as the string id, together with the
        /// first row of each table under its lower-cased name. For example, with tables Header and
        /// Line, id is args[0], header args[1] and line args[2]; a table with no rows gets no
        /// declaration but still keeps its index.
        /// </summary>
        private void autoGenKeyField(string a_control_key, DataSet a_dataset) {
            System.Data.DataRow control_row =
                        lib.info.ClientInfo.controlMasterTableInfo(a_control_key);

            // An empty auto_key means keys are entered by hand, so nothing is generated.
            if (!lib.util.Library.isEmpty(control_row["auto_key"])) {
                string key_field = control_row["auto_field"].ToString();
                //main table's pk field must been selected for autokey
                if (lib.util.Library.isEmpty(key_field)) {
                    throw new Exception("auto_field in control table has not been defined");
                }

                DataTable table = a_dataset.Tables[0];
                // Select() with no filter returns only current rows, so deleted rows are never
                // given a key.
                foreach (DataRow row in table.Select()) {
                    //auto gen the id if it is new record
                    if (lib.util.Library.isEmpty(row[key_field])) {
                        lib.service.ISeqGenerator generator =
                            (lib.service.ISeqGenerator)
                            lib.service.ObjectRepository.getServerService(
                                lib.info.ServiceNames.SEQ_GENERATOR);

                        string new_id = generator.getNextKey(a_control_key).ToString();

                        //new key may reference to new key of another control
                        lib.util.EvaluatorDefinition def = new lib.util.EvaluatorDefinition();
                        // One slot for the id plus one per table, indexed by the table's position
                        // in the dataset.
                        object[] paras = new object[a_dataset.Tables.Count + 1];
                        def.expression = control_row["auto_key"].ToString();
                        def.paramDef = "string id = (string) args[0];\n";
                        paras[0] = new_id;
                        int counter = 1;
                        foreach (DataTable a_table in a_dataset.Tables) {
                            if (a_table.Rows.Count > 0) {
                                paras[counter] = a_table.Rows[0];
                                def.paramDef += string.Format("DataRow {0} = (DataRow) args[{1}];\n", a_table.TableName.ToLower(), counter);
                            }
                            counter++;
                        }

                        // The evaluator's result is cast to string before it is written to the key
                        // column.
                        string new_key = (string)lib.util.ExpressionEvaluatorFactory.createEvaluator(def).evaluate(paras);


                        row[key_field] = new_key;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the master key into new child rows for controlKey and dataSet.
        /// </summary>
        public void populateKeyFields() {
            this.populateKeyFields(this.controlKey,
                this.dataSet);
        }

        /// <summary>
        /// Copies each pk_fields column of the first table's first row into every Added row of the
        /// other tables that has a column of that name. For example, pk_fields "order_no, line_no"
        /// with master order_no A1 sets order_no to A1 on new detail rows that have that column,
        /// while rows already saved keep their values. The first table must hold at least one row,
        /// or Rows[0] throws.
        /// </summary>
        private void populateKeyFields(string a_control_key, DataSet a_dataset) {

            string pk_fields =
                lib.info.ClientInfo.controlMasterTableInfo(a_control_key)["pk_fields"].ToString();

            if (!lib.util.Library.isEmpty(pk_fields)) {

                //make sure the main table is populated first, or if no row in main table
                //then at least the master table is populated
                DataRow master_row = a_dataset.Tables[0].Rows[0];

                foreach (DataTable table in a_dataset.Tables) {
                    // Reference comparison keeps the master table itself out of the copy.
                    if (!Object.ReferenceEquals(table, master_row.Table)) {
                        foreach (DataRow row in table.Select(string.Empty,
                            string.Empty, DataViewRowState.Added)) {
                            foreach (string pk in pk_fields.Split(',')) {
                                if (row.Table.Columns[pk.Trim()] != null) {
                                    row[pk.Trim()] = master_row[pk.Trim()];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves only if changes remain after the current edit is committed, with the post-save
        /// message and clear switched off. The finally block restores both flags even when the save
        /// throws, so the configured behaviour survives a failed save.
        /// </summary>
        public void saveDataSetWithoutWarning() {
            endCurrentEdit(dataSet);
            if (dataSet.GetChanges() != null) {
                //save any pending changes
                bool displayMessageAfterSave = this.displayMessageAfterSave;
                bool clearAfterSave = this.clearAfterSave;

                try {
                    this.clearAfterSave = false;
                    this.displayMessageAfterSave = false;
                    this.saveDataSet();
                } finally {
                    this.clearAfterSave = clearAfterSave;
                    this.displayMessageAfterSave = displayMessageAfterSave;
                }
            
            }

        }

        /// <remarks>add audit trail based on the control table:
        /// this method break down the control's db commands into three parts
        /// the before part
        /// the main part which handles the dataset
        /// the after part
        /// you can override the before and after by using the events</remarks>
        public void saveDataSet() {
            saveDataSet(this.controlKey,
                this.dataSet);
        }

        /// <summary>
        /// Steps run in a fixed order: commit edits, clear old row errors, DataSetSaveBefore
        /// (cancellable), validation, key generation, child key copy, system columns,
        /// DataSetCommitSaveBefore, then one engine transaction. Keys are generated before the
        /// child copy so a new master key reaches the children, and rows added in DataSetSaveBefore
        /// also get keys and system columns.
        /// </summary>
        public void saveDataSet(string a_control_key, DataSet a_dataset) {


            try {


                endCurrentEdit(a_dataset);

                //fire the saveBefore event
                UIDataSetControlDataSetCancelEventArgs ev = new UIDataSetControlDataSetCancelEventArgs();
                ev.dataset = a_dataset;

                // Errors left from an earlier failed attempt are cleared, so validation judges
                // only the current data.
                foreach (DataTable table in a_dataset.Tables) {
                    foreach (DataRow row in table.Select()) {
                        row.ClearErrors();
                    }
                }

                if (DataSetSaveBefore != null) {
                    this.DataSetSaveBefore(this, ev);
                }

                // A cancelled save returns silently, before any validation or database work.
                if (ev.Cancel) { return; }

                validateDataSet(a_control_key, a_dataset, false);

                autoGenKeyField(a_control_key, a_dataset);

                if (this.editStyle == UIDataSetControlEditStyle.SingleMasterRecord) {
                    populateKeyFields(a_control_key, a_dataset);
                }

                setSysInfo(a_dataset);

                if (this.DataSetCommitSaveBefore != null) {
                    this.DataSetCommitSaveBefore(this, ev);
                }

                // Checked after the handlers so their own edits count; an unchanged dataset raises
                // the Error.NoChanges resource key instead of sending an empty transaction.
                if (a_dataset.GetChanges() == null) {
                    throw new lib.exception.AppException("Error.NoChanges");
                }

                //add audit trail and merge the changes with the pre and after transaction
                Transaction transaction = new Transaction();
                transaction.addDataSetWithAuditTrail(a_control_key, a_dataset,
                    this.containerControl.functionId);

                
                // Handler-supplied work from the event args is passed in before, main, after order
                // and runs as one engine call with the audited dataset changes.
                transaction = Transaction.mergeTransactions(ev.before_transaction,
                    transaction,
                    ev.after_transaction);

                //update the db
                lib.info.ClientInfo.CurrentDBEngine.executeTransaction(transaction);
                // AcceptChanges runs only after the engine call returns, so a failed transaction
                // leaves the Added, Modified and Deleted states in place for a retry and for the
                // audit in the catch block.
                a_dataset.AcceptChanges();

                // The record now exists in the database, so its key can no longer be edited.
                setKeyFieldControlsEnabled(false);

                if (this.DataSetSaveAfter != null) {
                    this.DataSetSaveAfter(this, ev);
                }

                if (this.displayMessageAfterSave) {
                    lib.util.ClientLib.showMessage(this.containerControl, lib.info.ClientInfo.msg("Msg.SaveCompleted"));
                }

                if (this.clearAfterSave == true) {
                    this.clearDataSet(a_dataset);
                } else {
                    setFirstControlFocus();
                }

            } catch (Exception exp) {
                // On any failure, logs an audit entry and then rethrows the original exception.
                // The action comes from the first table's first row state and the key value joins
                // its pk_fields; nothing is logged when pk_fields is empty or the first table has
                // no rows.
                lib.data.AuditLogParameter param = new AuditLogParameter();

                //retrieve the key value from current row
                param.func_code = this.containerControl.functionId;
                param.control_id = a_control_key;

                string pk_fields = lib.info.ClientInfo.controlMasterTableInfo(a_control_key)["pk_fields"].ToString();
                if (!lib.util.Library.isEmpty(pk_fields) && a_dataset.Tables.Count > 0 && a_dataset.Tables[0].Rows.Count > 0) {
                    //use the original version of existing record
                    DataRow curr_row = a_dataset.Tables[0].Rows[0];

                    // An Unchanged or Detached row leaves action unset.
                    if (curr_row.RowState == DataRowState.Added) {
                        param.action = "Add";
                    } else if (curr_row.RowState == DataRowState.Modified) {
                        param.action = "Update";
                    } else if (curr_row.RowState == DataRowState.Deleted) {
                        param.action = "Cancel";
                    }

                    System.Text.StringBuilder buff = new StringBuilder();

                    foreach (string pk in pk_fields.Split(',')) {
                        // A Deleted row's current values cannot be read, so the Original version
                        // supplies the key.
                        if (curr_row.RowState == DataRowState.Deleted) {
                            lib.util.Library.joinString(buff,
                                ",", lib.util.Library.toString(curr_row[pk.Trim(), DataRowVersion.Original]));
                        } else {
                            lib.util.Library.joinString(buff,
                                ",", lib.util.Library.toString(curr_row[pk.Trim()]));
                        }
                    }

                    param.control_key_value = buff.ToString();

                    lib.info.ClientInfo.CurrentDBEngine.logSiteAuditTrail(exp, param);
                }
                // throw; keeps the original stack trace for the caller.
                throw;
            }
        }

        private void setSysInfo(DataSet a_dataset) {
            lib.util.Library.setSysColumnValues(a_dataset,
                lib.info.ClientInfo.CurrentLogonUser,
                lib.util.ClientLib.getServerSysDateTime());
        }
        #endregion

        #region openDataSet
        public void openDataSet() {
            openDataSet(this.controlKey,
                this.dataSet);
        }

        /// <summary>
        /// Opens with a ready parameter row and skips DataSetOpenBefore and the lookup dialog;
        /// searchByKeyFields opens records this way.
        /// </summary>
        public void directOpenDataSet(lib.data.ParameterRow a_param) {
            UIDataSetControlDataSetCancelEventArgs ev = new UIDataSetControlDataSetCancelEventArgs();
            ev.dataset = this.dataSet;
            ev.parameterRow = a_param;

            openDataSet(this.controlKey,
                this.dataSet,
                ev);
        }

        /// <summary>
        /// Raises DataSetOpenBefore, then, if the master info names a lookup_key, shows that lookup
        /// so the user can pick a record, and adds the picked row's values to ev.parameterRow.
        /// Closing the lookup without a choice ends the open and leaves the current data untouched.
        /// </summary>
        private void openDataSet(string a_control_key, DataSet a_dataset) {
            //fire the cancel event
            UIDataSetControlDataSetCancelEventArgs ev = new UIDataSetControlDataSetCancelEventArgs();
            ev.dataset = a_dataset;

            if (DataSetOpenBefore != null) { DataSetOpenBefore(this, ev); }

            if (ev.Cancel) { return; }


            //when the open is called, the lookup is shown, 
            //using the given lookup key in control table
            //i.e. we can control the inquire criteria
            string lookup_key =
                lib.info.ClientInfo.controlMasterTableInfo(a_control_key)["lookup_key"].ToString();
            if (!lib.util.Library.isEmpty(lookup_key)) {
                System.Data.DataRow selected_row = UIViewLookup.showLookup(containerControl, lookup_key, ev.parameterRow);

                if (selected_row == null) { return; }

                ev.parameterRow.addParameter(lib.data.ParameterRow.createParameterRow(selected_row));
            }

            openDataSet(a_control_key, a_dataset, ev);
        }

        private void openDataSet(string a_control_key, DataSet a_dataset,
            UIDataSetControlDataSetCancelEventArgs a_event) {
            // Loads into a separate dataset first, so a missing record raises Error.NoRecordFound
            // before the form's current data is cleared.
            DataSet loaded_dataset = lib.info.ClientInfo.CurrentDBEngine.retrieveControlDataSet(a_control_key, a_event.parameterRow);

            if (this.editStyle == UIDataSetControlEditStyle.SingleMasterRecord && loaded_dataset.Tables[0].Rows.Count == 0) {
                throw new lib.exception.AppException("Error.NoRecordFound");
            }

            //cancel all pending edits to avoid exception
            cancelCurrentEdit(a_dataset);

            a_dataset.Clear();

            // Aggregates are off during the merge so each merged row does not trigger a
            // recomputation; one full recompute follows after the single-row tables are filled.
            try {
                enableCalcAggregate = false;
                
                //merge the loaded data into the dataset
                a_dataset.Merge(loaded_dataset);

            } finally {
                enableCalcAggregate = true;
            }


            if (this.editStyle == UIDataSetControlEditStyle.SingleMasterRecord) {
                // Adds default rows to the configured single-row tables that came back empty.
                addRowWithSingleRowTable(a_dataset);
            }

            calcAggregateFunction(a_dataset);

            // A loaded record has a fixed key, so the key controls are disabled.
            setKeyFieldControlsEnabled(false);

            setFirstControlFocus();

            //fire the event

            if (DataSetOpenAfter != null) { DataSetOpenAfter(this, a_event); }


            // Each successful open is logged as an Enquiry, with the key value built from the
            // parameter row's pk_fields values in pk_fields order.
            AuditLogParameter param_audit = new AuditLogParameter();
            param_audit.action = "Enquiry";
            param_audit.control_id = a_control_key;
            string pk_fields = lib.info.ClientInfo.controlMasterTableInfo(a_control_key)["pk_fields"].ToString();
            if (!lib.util.Library.isEmpty(pk_fields)) {
                System.Text.StringBuilder buff = new StringBuilder();

                foreach (string pk in pk_fields.Split(',')) {
                    lib.util.Library.joinString(buff,
                        ",", lib.util.Library.toString(a_event.parameterRow[pk.Trim()]));
                }

                param_audit.control_key_value = buff.ToString();
            }
            param_audit.func_code = this.containerControl.functionId;
            lib.info.ClientInfo.CurrentDBEngine.logSiteAuditTrail(null, param_audit);

        }
        #endregion

        /// <summary>
        /// Entries with no attached control are skipped.
        /// </summary>
        private void setKeyFieldControlsEnabled(bool a_enabled) {
            foreach (ControlComponent keyControl in this.keyFieldControls) {
                if (keyControl.control != null) {
                    keyControl.control.Enabled = a_enabled;
                }
            }
        }

        /// <summary>
        /// SelectNextControl starting from null, moving forward, tab stops only, nested, without
        /// wrap, selects the first tab stop on the form.
        /// </summary>
        private void setFirstControlFocus() {
            if (this.containerControl != null && this.containerControl.FindForm() != null) {
                this.containerControl.FindForm().SelectNextControl(null, true, true, true, false);
            }
        }

        /// <summary>
        /// Searches only when the validated control's value actually changed, so tabbing through a
        /// key field without editing does not reload. Errors are shown instead of leaving the
        /// Validated event.
        /// </summary>
        private void keyField_Validated(object sender, System.EventArgs e) {
            try {

                UITextBox text_box =
                    sender as UITextBox;
                if (text_box != null && text_box.isValueModified()) {
                    searchByKeyFields();
                }

                UILookupTextBox lookup_text_box =
                    sender as UILookupTextBox;

                if (lookup_text_box != null &&
                    lookup_text_box.isLookupValueChanged()) {
                    searchByKeyFields();
                }

                UICombo combo =
                    sender as UICombo;

                if (combo != null && combo.isLookupValueChanged()) {
                    searchByKeyFields();
                }

            } catch (System.Exception x) {
                lib.util.ClientLib.errHandle(this, x);
            }
        }

        /// <summary>
        /// Subscribes keyField_Validated on each key control of a supported type; each call adds
        /// another subscription, so it belongs after keyFieldControls is filled and only once.
        /// </summary>
        public void initKeyFields() {
            foreach (ControlComponent component in keyFieldControls) {
                UITextBox text_box = component.control as UITextBox;
                if (text_box != null) {
                    text_box.Validated += keyField_Validated;
                }

                UILookupTextBox lookup_text_box = component.control as UILookupTextBox;
                if (lookup_text_box != null) {
                    lookup_text_box.Validated += keyField_Validated;
                }

                UICombo combo = component.control as UICombo;
                if (combo != null) {
                    ((System.Windows.Forms.Control)combo).Validated += keyField_Validated;
                }
            }
        }

        /// <summary>
        /// Raised after the parameters are collected; handlers can add to or change ev.parameterRow
        /// before the open.
        /// </summary>
        public event UIDataSetControlDataSetEventHandler DataSetKeySearchBefore;

        /// <summary>
        /// Builds a parameter row from the search key controls and opens the matching record. If
        /// any search control is empty the method returns without searching, so every key part must
        /// be filled. The column name is the control's bindingDataMember unless searchColumn
        /// overrides it.
        /// </summary>
        public void searchByKeyFields() {
            UIDataSetControlDataSetEventArgs ev =
                new UIDataSetControlDataSetEventArgs();

            // The event args' own parameter row is filled here, so changes made by
            // DataSetKeySearchBefore handlers reach the search.
            lib.data.ParameterRow param = ev.parameterRow;

            //retrieve the key field value from the search controls
            foreach (ControlComponent keyControl in this.keyFieldControls) {
                if (keyControl.isSearchControl && keyControl.control != null) {
                    UITextBox text_box = keyControl.control as UITextBox;

                    if (text_box != null) {
                        if (lib.util.Library.isEmpty(text_box.Text)) { return; }

                        string db_column_name = text_box.bindingDataMember;
                        if (!lib.util.Library.
                            isEmpty(keyControl.searchColumn)) {
                            db_column_name = keyControl.searchColumn;
                        }

                        param.addParameter(
                            db_column_name, text_box.Text);
                    }

                    UILookupTextBox lookup_text_box =
                        keyControl.control as UILookupTextBox;

                    //for lookup search the value that was validated
                    if (lookup_text_box != null) {
                        if (lib.util.Library.isEmpty(
                            lookup_text_box.Text)) { return; }

                        string db_column_name = lookup_text_box.bindingDataMember;
                        if (!lib.util.Library.
                            isEmpty(keyControl.searchColumn)) {
                            db_column_name = keyControl.searchColumn;
                        }

                        param.addParameter(db_column_name,
                            lookup_text_box.Text);
                    }

                    UICombo combo =
                        keyControl.control as UICombo;

                    //for lookup search the value that was validated
                    if (combo != null) {
                        // Combos are checked by their Value, not by their displayed text.
                        if (lib.util.Library.isEmpty(lib.util.Library.toString(combo.Value))) { return; }

                        string db_column_name = combo.bindingDataMember;
                        if (!lib.util.Library.
                            isEmpty(keyControl.searchColumn)) {
                            db_column_name = keyControl.searchColumn;
                        }

                        param.addParameter(db_column_name,
                            lib.util.Library.toString(combo.Value));
                    }
                }
            }

            //fire the event
            if (DataSetKeySearchBefore != null) { DataSetKeySearchBefore(this, ev); }

            searchByKeyFields(param);

        }

        /// <summary>
        /// Opens only when at least one parameter is present, and swallows only
        /// Error.NoRecordFound, so a key with no match leaves the form as it is; other application
        /// errors are rethrown.
        /// </summary>
        public void searchByKeyFields(lib.data.ParameterRow a_param) {
            //no entry at all
            if (a_param.getParameterCount() > 0) {
                try {
                    directOpenDataSet(a_param);
                } catch (lib.exception.AppException x) {
                    if (x.getReskey() == "Error.NoRecordFound") {
                        return;
                    } else {
                        throw;
                    }
                }
            }
        }
        #region clearDataSet
        public void clearDataSet() {
            clearDataSet(this.dataSet);
        }

        /// <summary>
        /// Adds the row through the binding so it becomes the bound current row, sets its date-time
        /// fields to the system date and numeric fields to zero, then commits the edit;
        /// containerControl must be set.
        /// </summary>
        public void addRowWithDefaultValue(DataTable a_table) {
            this.containerControl.BindingContext[a_table].AddNew();

            System.Data.DataRow row = this.containerControl.currentEditingRow(a_table);

            lib.util.ClientLib.setDataRowDataTimeFieldSystemDate(row);
            lib.util.ClientLib.setDataRowNumericFieldZero(row);
            endCurrentEdit(a_table);
        }

        public event UIDataSetControlDataSetCancelEventHandler DataSetClearBefore;
        public event UIDataSetControlDataSetEventHandler DataSetClearAfter;
        public event UIControlCalcAggregateEventHandler CalcAggregate;

        /// <summary>
        /// Resets the form for a new entry. DataSetClearBefore may cancel; otherwise pending edits
        /// are discarded, rows removed, aggregates recalculated on the empty tables, and in
        /// SingleMasterRecord mode a default master row and the single-row table rows are added.
        /// Key controls are then enabled because a new key is expected.
        /// </summary>
        public void clearDataSet(DataSet a_dataset) {
            //fire the cancel event
            UIDataSetControlDataSetCancelEventArgs ev =
                new UIDataSetControlDataSetCancelEventArgs();

            ev.dataset = a_dataset;

            if (DataSetClearBefore != null) {
                DataSetClearBefore(this, ev);
            }

            if (ev.Cancel) { return; }

            //there could be changes
            cancelCurrentEdit(a_dataset);

            //clear the dataset
            a_dataset.Clear();

            calcAggregateFunction(a_dataset);

            if (this.editStyle == UIDataSetControlEditStyle.SingleMasterRecord) {
                addRowWithDefaultValue(a_dataset.Tables[0]);

                addRowWithSingleRowTable(a_dataset);
            }

            setKeyFieldControlsEnabled(true);

            setFirstControlFocus();


            //fire the event
            if (this.DataSetClearAfter != null) {
                DataSetClearAfter(this, ev);
            }

            // Commits any edits DataSetClearAfter handlers made to the default rows.
            endCurrentEdit(a_dataset);

            //Mono's CurrencyManager, unlike .NET's, does not push a changed field of the current row to the bound controls: show the values set above
            if (this.containerControl != null) {
                foreach (DataTable table in a_dataset.Tables) {
                    ((CurrencyManager)this.containerControl.BindingContext[table]).Refresh();
                }
            }
        }
        #endregion

        #region copyDataSet
        public void copyDataSet() {
            copyDataSet(
                this.controlKey,
                this.dataSet);
        }

        /// <summary>
        /// Turns the shown record into a new unsaved one: the data is copied, the form is cleared
        /// (firing the clear events), then each current row of the copy is added back with its
        /// pk_fields columns set to DBNull. On save these rows are Added, so autoGenKeyField and
        /// populateKeyFields give them fresh keys.
        /// </summary>
        private void copyDataSet(string a_control_key, DataSet a_dataset) {
            if (this.editStyle == UIDataSetControlEditStyle.SingleMasterRecord) {

                //cancel the pending edits to avoid exception
                cancelCurrentEdit(a_dataset);

                DataSet orignal_dataset = a_dataset.Copy();

                //clear the current dataset of view
                clearDataSet();

                string pk_fields =
                    lib.info.ClientInfo.controlMasterTableInfo(a_control_key)["pk_fields"].ToString();

                // Drops the default rows clearDataSet added, so the copied rows are not joined by
                // an extra blank master row.
                this.dataSet.Clear();

                foreach (DataTable table in orignal_dataset.Tables) {
                    DataTable new_table = this.dataSet.Tables[table.TableName];

                    // Select() skips deleted rows, so only current rows are copied.
                    foreach (DataRow row in table.Select()) {
                        DataRow newRow = new_table.NewRow();

                        lib.util.Library.copyDataRow(row, newRow);

                        if (!lib.util.Library.isEmpty(pk_fields)) {
                            foreach (string pk in pk_fields.Split(',')) {
                                if (newRow.Table.Columns[pk.Trim()] != null) {
                                    newRow[pk.Trim()] = System.Convert.DBNull;
                                }
                            }
                        }

                        newRow.Table.Rows.Add(newRow);
                    }
                }

                setKeyFieldControlsEnabled(true);

                setFirstControlFocus();


                endCurrentEdit(a_dataset);

            } else {
                throw new Exception("Copy function is only supported for SingleMasterRecord mode");
            }
        }

        /// <summary>
        /// The first table is skipped even when listed, because its row comes from the load or from
        /// clearDataSet.
        /// </summary>
        private void addRowWithSingleRowTable(DataSet a_dataset) {
            //add default row for the detail tables
            if (!lib.util.Library.isEmpty(singleRowTableNames)) {
                foreach (string detail_name in singleRowTableNames.Split(',')) {
                    DataTable table = a_dataset.Tables[detail_name.Trim()];

                    if (table == null) {
                        throw new Exception("Cannot find single row table " + detail_name);
                    } else {
                        if (!Object.ReferenceEquals(table, a_dataset.Tables[0])) {
                            if (table.Rows.Count == 0) {
                                addRowWithDefaultValue(table);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region deleteDataSet
        public void deleteDataSet() {
            deleteDataSet(this.controlKey,
                this.dataSet);
        }

        /// <summary>
        /// Deletes the whole shown record after a Yes answer, with No as the default button.
        /// Handlers get a copy of the dataset, so their edits do not reach the rows being deleted;
        /// only the event args' transactions flow into the commit. Validation runs twice: first the
        /// delete rule on the intact rows, then the normal rule on the deleted state.
        /// </summary>
        private void deleteDataSet(string a_control_key, DataSet a_dataset) {
            if (this.editStyle == UIDataSetControlEditStyle.SingleMasterRecord) {
                //cancel the pending edits
                cancelCurrentEdit(a_dataset);

                //ask for confirm
                if (lib.util.ClientLib.showConfirm(this.containerControl, lib.info.ClientInfo.msg("Msg.AskDelete"),
                    MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                    //fire the cancel event
                    UIDataSetControlDataSetCancelEventArgs ev = new UIDataSetControlDataSetCancelEventArgs();
                    //clone the dataset to avoid infect the original dataset
                    ev.dataset = a_dataset.Copy();

                    if (DataSetDeleteBefore != null) { DataSetDeleteBefore(this, ev); }

                    if (ev.Cancel) { return; }

                    validateDataSet(a_control_key, a_dataset, true);

                    try {
                        // Aggregates are suspended so deleting N rows does not recompute N times;
                        // clearDataSet at the end recomputes once.
                        enableCalcAggregate = false;

                        foreach (DataTable table in a_dataset.Tables) {
                            foreach (DataRow row in table.Select()) {
                                row.Delete();
                            }
                        }
                    } finally {
                        enableCalcAggregate = true;
                    }

                    validateDataSet(a_control_key, a_dataset, false);

                    if (DataSetCommitDeleteBefore != null) { DataSetCommitDeleteBefore(this, ev); }

                    Transaction transaction = new Transaction();
                    transaction.addDataSetWithAuditTrail(a_control_key,
                        a_dataset,
                        this.containerControl.functionId);

                    transaction = Transaction.mergeTransactions(ev.before_transaction,
                    transaction,
                    ev.after_transaction);


                    lib.info.ClientInfo.CurrentDBEngine.executeTransaction(transaction);

                    // Deleted rows are removed from the tables only after the engine call
                    // succeeds.
                    a_dataset.AcceptChanges();

                    if (DataSetDeleteAfter != null) { DataSetDeleteAfter(this, ev); }

                    if (displayMessageAfterDelete) {
                        lib.util.ClientLib.showMessage(this.containerControl, lib.info.ClientInfo.msg("Msg.DeleteCompleted"));
                    }

                    // Clearing afterwards leaves the form ready for the next entry.
                    clearDataSet(a_dataset);

                }
            } else {
                throw new Exception("This Feature Only Supports EditStyle " + UIDataSetControlEditStyle.SingleMasterRecord);
            }
        }

        public event UIDataSetControlDataSetCancelEventHandler DataSetDeleteBefore;
        public event UIDataSetControlDataSetEventHandler DataSetCommitDeleteBefore;
        public event UIDataSetControlDataSetEventHandler DataSetDeleteAfter;
        #endregion

        [DefaultValueAttribute(true)]
        public bool clearAfterSave {
            get { return _clearAfterSave; }
            set {
                _clearAfterSave = value;
            }
        }

        [DefaultValueAttribute(UIDataSetControlEditStyle.SingleMasterRecord)]
        public UIDataSetControlEditStyle editStyle {
            get { return _editStyle; }
            set {
                _editStyle = value;
            }
        }
        [DefaultValueAttribute(false)]
        public bool displayExitBeforeSaveWarning {
            get { return _displayExitBeforeSaveWarning; }
            set {
                _displayExitBeforeSaveWarning = value;
            }
        }
        [DefaultValueAttribute(true)]
        public bool displayMessageAfterSave {
            get { return _displayMessageAfterSave; }
            set {
                _displayMessageAfterSave = value;
            }
        }
        [DefaultValueAttribute(null)]
        public bool openWhenInit {
            get { return _openWhenInit; }
            set {
                _openWhenInit = value;
            }
        }
        [DefaultValueAttribute(null)]
        public string singleRowTableNames {
            get { return _singleRowTableNames; }
            set {
                _singleRowTableNames = value;
            }
        }
        [DefaultValueAttribute(true)]
        public bool displayMessageAfterDelete {
            get { return _displayMessageAfterDelete; }
            set {
                _displayMessageAfterDelete = value;
            }
        }
        /// <summary>
        /// Content serialization makes the designer write the collection's items into the form code
        /// instead of assigning a new collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ControlComponentCollection keyFieldControls {
            get {
                return _keyFieldControls;
            }
            set {
                _keyFieldControls = value;
            }
        }

        /// <summary>
        /// Same designer serialization as keyFieldControls, applied to the aggregate styles.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIControlAggregateStyleCollection aggregateStyles {
            get {
                return _aggregateStyles;
            }
            set {
                _aggregateStyles = value;
            }
        }

        /// <summary>
        /// The cancel variant carries the Cancel flag that the Before events check, plus the before
        /// and after transactions merged into saves and deletes.
        /// </summary>
        public delegate void UIDataSetControlDataSetCancelEventHandler(object sender, UIDataSetControlDataSetCancelEventArgs e);
        public delegate void UIDataSetControlDataSetEventHandler(object sender, UIDataSetControlDataSetEventArgs e);

    }
}
