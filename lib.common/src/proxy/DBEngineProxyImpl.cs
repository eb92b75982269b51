/*
 * Forwards database requests made through IDBEngine to a remote DBEngineProxy by turning each
 * call's arguments into a byte array and turning the reply bytes back into a typed result. Each
 * request method follows one pattern. It notes the start time and builds an object array with
 * AppInfo.CurrentSecuritySession first and the caller's arguments after it in order. It passes
 * that array to Library.serializeToByteArray with the compression and encryption flags from
 * AppInfo, calls the matching numbered service method, then decodes the out byte array with the
 * same flags and casts it to the return type. A finally block logs the elapsed milliseconds and
 * both flags through debugOut, whether the call returned or threw.
 */
using System;
using System.Collections;
using System.Data;
using lib.data;
using lib.info;
using lib.service;
using lib.util;

namespace lib.proxy
{
    /// <summary>
    /// Silences the code-analysis rule about GC.KeepAlive calls for the whole class.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2004:RemoveCallsToGCKeepAlive")]
    public class DBEngineProxyImpl : IDBEngine, IService
    {
        string serviceName;
        /// <summary>
        /// Remote endpoint that receives every serialized request. In each request method the
        /// numeric suffix of the target method equals the count of caller arguments packed after
        /// the session, so retrieveTable with a key, row and SQL parameter row goes to
        /// retrieveTable_3.
        /// </summary>
        DBEngineProxy service;

        /// <summary>
        /// NoInlining, repeated on every method here, keeps each method as its own frame, so the
        /// JIT never folds it into a caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DBEngineProxyImpl(string a_name, object a_service)
        {
            serviceName = a_name;
            // The cast runs once, here, so an a_service of any other type fails construction with
            // InvalidCastException instead of failing on a later call. A null a_service passes the
            // cast and shows up only when a request method dereferences service.
            service = (DBEngineProxy)a_service;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void debugOut(object a_msg, params object[] a_param)
        {
            // Passes this instance as the source of the message; every timing line in the finally
            // blocks below goes through here.
            Library.debugOut(this, a_msg, a_param);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void connectServerService()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int executeRemoteTransaction(string a_remote_site, Transaction a_tran) {
            // Wall-clock start of the round trip, read again in the finally block. The difference
            // in TotalMilliseconds becomes the t= value: a start at 10:00:00.100 and an end at
            // 10:00:00.350 log t=250.
            DateTime start_time = DateTime.Now;
            try
            {
                // The array order is what the service side unpacks: session first, then
                // a_remote_site, then a_tran. The session is read from AppInfo on every call, so a
                // session change between calls is picked up without rebuilding this proxy.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_remote_site, a_tran }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                // Null is only a starting value; as an out argument, the service method has to
                // assign it before it returns normally.
                byte[] serialized_return_value = null;
                service.executeRemoteTransaction_2(serialized_param, out serialized_return_value);
                // Decoded with the same two AppInfo flags used to encode the request. The cast to
                // int is an unboxing, so a null reply throws NullReferenceException, and a reply
                // boxed as another numeric type, such as long, throws InvalidCastException.
                return (int)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                // Runs on success and on any exception from serialization, the remote call or the
                // cast, so failed calls are timed too. The flags print as True or False, for
                // example c/e=True/False.
                debugOut("run executeRemoteTransaction t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable retrieveRemoteTable(string a_remote_site, string a_key, ParameterRow a_row, SqlParameterRow a_replace_row) {
		
            DateTime start_time = DateTime.Now;

            try
            {
                // Five elements: the session plus the four caller arguments, matching the _4
                // suffix of the target method, with a_replace_row last.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_remote_site, a_key, a_row, a_replace_row }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveRemoteTable_4(serialized_param, out serialized_return_value);
                // Unlike the int results, a cast to the reference type DataTable lets a null reply
                // through as null, while a reply of another type throws InvalidCastException.
                return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveRemoteTable t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int executeTransaction(Transaction a_tran)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // Two elements only, the session and the transaction. The remote variant above
                // differs by inserting the site between them.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_tran }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.executeTransaction_1(serialized_param, out serialized_return_value);
                // Same unboxing rule as executeRemoteTransaction: a null reply throws instead of
                // returning zero.
                return (int)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run executeTransaction t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDictionary retrieveTables(IDictionary a_list)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // The whole dictionary is packed as a single element, so the request grows with
                // every entry it holds, and the reply comes back as one dictionary.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_list }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveTables_1(serialized_param, out serialized_return_value);
                // A null reply passes the IDictionary cast and is returned as null.
                return (IDictionary)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveTables t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DataTable retrieveTableByToken(string a_token, string a_site, string a_sql_key, ParameterRow a_row)
		{
			DateTime start_time = DateTime.Now;
			try
			{
				// The token comes before the site here, while retrieveRemoteTable puts the site
				// first; the service side depends on each method's exact order.
				byte[] serialized_param = Library.serializeToByteArray(new object[] {AppInfo.CurrentSecuritySession, a_token, a_site, a_sql_key, a_row}, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
				byte[] serialized_return_value = null;
				service.retrieveTableByToken_4(serialized_param, out serialized_return_value);
				return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			}
			finally
			{
				debugOut("run retrieveTableByToken t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable retrieveTable(string a_key, ParameterRow a_row)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // The three retrieveTable overloads differ only in how many elements follow the
                // session (two, three or four). Each goes to the service method with that suffix.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_key, a_row }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveTable_2(serialized_param, out serialized_return_value);
                return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveTable t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_key, a_row, a_sql_param }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveTable_3(serialized_param, out serialized_return_value);
                return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveTable t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param, int a_max_record)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // a_max_record is boxed as an int in the array and passed through with no range
                // check here, so zero or a negative value reaches the service as given.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_key, a_row, a_sql_param, a_max_record }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveTable_4(serialized_param, out serialized_return_value);
                return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                // Logged under the same name as the other two retrieveTable overloads, so a log
                // line alone does not show which overload ran.
                debugOut("run retrieveTable t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable retrieveTableSchema(string a_key)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // Only the key follows the session; the overload below adds the SQL parameter row
                // and calls retrieveTableSchema_2.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_key }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveTableSchema_1(serialized_param, out serialized_return_value);
                return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveTableSchema t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable retrieveTableSchema(string a_key, SqlParameterRow a_sql_param)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // The SQL parameter row rides as the third element, after the session and the key.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_key, a_sql_param }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveTableSchema_2(serialized_param, out serialized_return_value);
                return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveTableSchema t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DateTime getSysDate() {
            DateTime start_time = DateTime.Now;
            try
            {
                // Only the session is sent, so the array has one element; the returned date is
                // whatever the reply decodes to, not the local clock.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.getSysDate_0(serialized_param, out serialized_return_value);
                // Unboxing to DateTime means a null reply throws NullReferenceException instead of
                // yielding DateTime.MinValue.
                return (DateTime)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getSysDate t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DateTime getSysDateTime()
		{
			DateTime start_time = DateTime.Now;
			try
			{
				byte[] serialized_param = Library.serializeToByteArray(new object[] {AppInfo.CurrentSecuritySession}, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
				byte[] serialized_return_value = null;
				// The request bytes are built exactly as in getSysDate; the two methods differ
				// only in which service method receives them.
				service.getSysDateTime_0(serialized_param, out serialized_return_value);
				return (DateTime)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			}
			finally
			{
				debugOut("run getSysDateTime t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string newSeqGuid()
        {
            DateTime start_time = DateTime.Now;
            try
            {
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.newSeqGuid_0(serialized_param, out serialized_return_value);
                // The identifier arrives as a string, not a Guid, and a null reply is returned as
                // null.
                return (string)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run newSeqGuid t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataSet initControlDataSet(string a_control_key)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_control_key }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.initControlDataSet_1(serialized_param, out serialized_return_value);
                // DataSet is a reference type, so a null reply is returned as null, and a reply of
                // another type throws InvalidCastException.
                return (DataSet)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run initControlDataSet t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataSet retrieveControlDataSet(string a_control_key, ParameterRow a_row)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // The control key comes before the parameter row, one element more than the
                // key-only initControlDataSet.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_control_key, a_row }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveControlDataSet_2(serialized_param, out serialized_return_value);
                return (DataSet)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveControlDataSet t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string getControlValidationRule(string a_control_key)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // Sends the same two-element array as initControlDataSet, the session and the
                // control key, but to getControlValidationRule_1, and expects a string back.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_control_key }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.getControlValidationRule_1(serialized_param, out serialized_return_value);
                return (string)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getControlValidationRule t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDictionary retrieveLookupTables(IDictionary a_list)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // Same shape as retrieveTables, one dictionary in and one dictionary out, but
                // routed to retrieveLookupTables_1.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_list }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveLookupTables_1(serialized_param, out serialized_return_value);
                return (IDictionary)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveLookupTables t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable retrieveLookupTable(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_param)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // Three caller arguments follow the session, matching the _3 suffix of the target
                // method.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_lookup_key, a_row ,a_sql_param}, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveLookupTable_3(serialized_param, out serialized_return_value);
                return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveLookupTable t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable retrieveLookupTableSchema(string a_lookup_key, SqlParameterRow a_sql_param)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // Two caller arguments, the lookup key and the SQL parameter row, so the target is
                // retrieveLookupTableSchema_2. Unlike retrieveLookupTable, no ParameterRow is
                // sent.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_lookup_key, a_sql_param }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveLookupTableSchema_2(serialized_param, out serialized_return_value);
                return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveLookupTableSchema t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ReportCriteria retrieveReportCriteria(string a_report_key, string a_lang)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_report_key, a_lang }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveReportCriteria_2(serialized_param, out serialized_return_value);
                // The reply has to decode to a ReportCriteria; any other type throws
                // InvalidCastException, and null is returned as null.
                return (ReportCriteria)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveReportCriteria t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable retrieveControlMasterInfo(string a_control_key)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_control_key}, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.retrieveControlMasterInfo_1(serialized_param, out serialized_return_value);
                // The reply is cast to DataTable, unlike the DataSet results of initControlDataSet
                // and retrieveControlDataSet.
                return (DataTable)Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run retrieveControlMasterInfo t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void removeTableCache(string a_sql_key, ParameterRow a_row)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_sql_key, a_row }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.removeTableCache_2(serialized_param, out serialized_return_value);
                // The decoded value is dropped because the method has no result, yet the reply
                // bytes still go through the same decoding call as in every other method.
                Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run removeTableCache t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void removeLookupCache(string a_lookup_key, ParameterRow a_param, SqlParameterRow a_sql_param)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_lookup_key, a_param, a_sql_param }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.removeLookupCache_3(serialized_param, out serialized_return_value);
                // Follows removeTableCache, with the SQL parameter row added as a fourth element.
                Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run removeLookupCache t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void backupDb()
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // Only the session is sent. Any exception from the service call or the decoding
                // propagates to the caller after the finally block logs the timing.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.backupDb_0(serialized_param, out serialized_return_value);
                Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run backupDb t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void logSiteAuditTrail(Exception a_exception, AuditLogParameter a_param)
        {
            DateTime start_time = DateTime.Now;
            try
            {
                // The exception object itself travels in the array, second after the session,
                // followed by a_param.
                byte[] serialized_param = Library.serializeToByteArray(new object[] { AppInfo.CurrentSecuritySession, a_exception, a_param }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                byte[] serialized_return_value = null;
                service.logSiteAuditTrail_2(serialized_param, out serialized_return_value);
                // The decoded value is discarded, as in the other methods without a result.
                Library.deserializeFromByteArray(serialized_return_value, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run logSiteAuditTrail t=" + (DateTime.Now - start_time).TotalMilliseconds + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
    }
}
