/*
 * Gathers the units of work for one transaction in an ordered, untyped list: SQL statements by
 * key, datasets and data tables, either plain or tied to a control key. Each add method wraps its
 * input in a transaction object and appends it, so items keep the order of the calls. Transactions
 * can be combined by merging into a new object or by appending into an existing one. Both ways add
 * the same item objects rather than copies of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Runtime.CompilerServices;

namespace lib.data
{
    /// <summary>
    /// Transaction object
    /// </summary>
    [Serializable]
    public class Transaction
    {
        /// <summary>
        /// Public and mutable, so callers may also change it directly.
        /// </summary>
        public IList transactions = new ArrayList();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Transaction() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Transaction mergeTransactions(params Transaction[] a_trans)
        {
            // Concatenates items in argument order without changing the arguments, and returns an
            // empty Transaction when none are passed.
            Transaction t = new Transaction();
            foreach(Transaction a_t in a_trans)
                foreach(object o in a_t.transactions)
                    t.transactions.Add(o);

            return t;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addTransactions(params Transaction[] a_trans) {
            // Unlike mergeTransactions, this appends to this instance's own list.
            foreach (Transaction a_t in a_trans)
                foreach (object o in a_t.transactions)
                    transactions.Add(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addSqlStatement(string a_stmt_key)
        {
            // The overloads chain: the key-only form passes a null ParameterRow, the next form
            // passes a null SqlParameterRow, and all three end in the three-argument form.
            addSqlStatement(a_stmt_key, (ParameterRow)null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addSqlStatement(string a_stmt_key, ParameterRow a_row)
        {
            addSqlStatement(a_stmt_key, a_row, (SqlParameterRow)null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addSqlStatement(string a_stmt_key, ParameterRow a_row, SqlParameterRow a_sql_row)
        {
            // Builds the item from the key and both rows, then appends it through the
            // single-object overload.
            SqlStatementTransactionObject sql_obj = new SqlStatementTransactionObject(a_stmt_key);
            sql_obj.addParameter(a_row);
            sql_obj.sqlParam = a_sql_row;
            addSqlStatement(sql_obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addSqlStatement(SqlStatementTransactionObject a_sql_obj) { transactions.Add(a_sql_obj); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addDataSet(DataSet a_dataset) { transactions.Add(new DataSetTransactionObject(a_dataset)); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addDataSet(string a_control_key, DataSet a_dataset) { transactions.Add(new ControlDataSetTransactionObject(a_control_key, a_dataset)); }

        /// <summary>
        /// This is the same as the control-key addDataSet form, but it also passes true and the
        /// function code to the item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addDataSetWithAuditTrail(string a_control_key, DataSet a_dataset, string a_func_code) { transactions.Add(new ControlDataSetTransactionObject(a_control_key, a_dataset, true, a_func_code)); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addDataTable(DataTable a_datatable) { transactions.Add(new DataTableTransactionObject(a_datatable)); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addDataTable(string a_control_key, DataTable a_datatable) { transactions.Add(new ControlDataTableTransactionObject(a_control_key, a_datatable)); }

    }
}
