/*
 * The parts of a Transaction: a SQL statement run once per parameter row, and data sets or
 * tables saved as they are or through a control key (with or without audit trail).
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.CompilerServices;

namespace lib.data
{
    [Serializable]
    public class SqlStatementTransactionObject
    {
        /// <summary>
        /// sqlKey names the SQL statement; sqlParam is not set by the constructor and stays null
        /// unless it is assigned.
        /// </summary>
        public string sqlKey;
        /// <summary>
        /// Starts empty; rows are kept in the order they were added, and each row is one run.
        /// </summary>
        public IList paramRows = new ArrayList();
        public SqlParameterRow sqlParam;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SqlStatementTransactionObject(string a_sql_key)
        {
            sqlKey = a_sql_key;
        }

        /// <summary>
        /// run the statement once more with a_row (null is ignored)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addParameter(ParameterRow a_row)
        {
            // A row added twice is run twice.
            if (a_row != null) paramRows.Add(a_row);
        }
    }

    [Serializable]
    public class DataSetTransactionObject
    {
        /// <summary>
        /// Held by reference; the constructor neither copies nor checks it, so null is accepted.
        /// </summary>
        public DataSet dataSet;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataSetTransactionObject(DataSet a_ds)
        {
            dataSet = a_ds;
        }
    }

    [Serializable]
    public class DataTableTransactionObject
    {
        /// <summary>
        /// Held by reference; the constructor neither copies nor checks it, so null is accepted.
        /// </summary>
        public DataTable dataTable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTableTransactionObject(DataTable a_dt)
        {
            dataTable = a_dt;
        }
    }

    [Serializable]
    public class ControlDataSetTransactionObject
    {
        public string controlKey;
        public DataSet dataSet;
        public bool auditTrail;
        public string funcCode;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ControlDataSetTransactionObject(string a_control_key, DataSet a_ds) : this(a_control_key, a_ds, false, null) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ControlDataSetTransactionObject(string a_control_key, DataSet a_ds, bool a_audit_trail, string a_func_code)
        {
            controlKey = a_control_key;
            dataSet = a_ds;
            // auditTrail and funcCode are stored as given; nothing here checks that a function
            // code comes with auditTrail set to true.
            auditTrail = a_audit_trail;
            funcCode = a_func_code;
        }
    }

    [Serializable]
    public class ControlDataTableTransactionObject
    {
        /// <summary>
        /// Unlike the data set form, this form has no audit trail or function code.
        /// </summary>
        public string controlKey;
        public DataTable dataTable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ControlDataTableTransactionObject(string a_control_key, DataTable a_dt)
        {
            controlKey = a_control_key;
            dataTable = a_dt;
        }
    }
}
