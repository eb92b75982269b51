/*
 * Contract for database access: running transactions locally or on a named remote site, loading
 * tables, schemas, lookup tables and control data sets, reading server date and sequential GUIDs,
 * report criteria, cache removal, backup and audit logging. Reads are addressed by string keys,
 * with ParameterRow and SqlParameterRow values passed alongside.
 */
using System;
using System.Data;
using System.Collections;
using lib.info;
using lib.data;

namespace lib.service
{
	public interface IDBEngine {		
		int executeRemoteTransaction(string a_remote_site, Transaction a_tran);
		DataTable retrieveRemoteTable(string a_remote_site, string a_key, ParameterRow a_row, SqlParameterRow a_replace_row);
        int executeTransaction(Transaction a_tran);
        /// <summary>
        /// Takes and returns untyped dictionaries, so key and value types are not checked at
        /// compile time.
        /// </summary>
        IDictionary retrieveTables(IDictionary a_list);
        DataTable retrieveTableByToken(string a_token, string a_site, string a_sql_key, ParameterRow a_row);
		DataTable retrieveTable(string a_key, ParameterRow a_row);
		DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param);
		/// <summary>
		/// The overloads add an SqlParameterRow and then a record limit to the same key-based read.
		/// </summary>
		DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param, int a_max_record);
		DataTable retrieveTableSchema(string a_key);
		DataTable retrieveTableSchema(string a_key, SqlParameterRow a_sql_param);
		DateTime getSysDate();
		DateTime getSysDateTime();		
		string newSeqGuid();
		DataSet initControlDataSet(string a_control_key);
		DataSet retrieveControlDataSet(string a_control_key, ParameterRow a_row);
		string getControlValidationRule(string a_control_key);
		IDictionary retrieveLookupTables(IDictionary a_list);
		DataTable retrieveLookupTable(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_param);
		DataTable retrieveLookupTableSchema(string a_lookup_key, SqlParameterRow a_sql_param);
		ReportCriteria retrieveReportCriteria(string a_report_key, string a_lang);
		DataTable retrieveControlMasterInfo(string a_control_key);
		void removeTableCache(string a_sql_key, ParameterRow a_row);
		void removeLookupCache(string a_lookup_key, ParameterRow a_param, SqlParameterRow a_sql_param);
		void backupDb();
		//AuditLog
		void logSiteAuditTrail(Exception a_exception, AuditLogParameter a_param);        
    }
}
