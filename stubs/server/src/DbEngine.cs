/*
 * Stand-in application server: the DB engine service. Reads by key from sqlmap.sql (plain keys,
 * lookup:KEY with the lookup auto-filter, control:CKEY/<table>), transactions in one SQLite transaction,
 * report criteria, backup and audit trail.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using lib.data;
using lib.exception;
using lib.info;
using lib.service;
using lib.util;

namespace standin
{
	public class DbEngineImpl : IDBEngine
	{
		public DataTable retrieveTable(string a_key, ParameterRow a_row)
		{
			return retrieveTable(a_key, a_row, null, 0);
		}

		public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			return retrieveTable(a_key, a_row, a_sql_param, 0);
		}

		public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param, int a_max_record)
		{
			return Db.querySql(Db.sql(a_key), a_row, a_sql_param, a_max_record);
		}

		public DataTable retrieveTableSchema(string a_key)
		{
			return retrieveTableSchema(a_key, null);
		}

		public DataTable retrieveTableSchema(string a_key, SqlParameterRow a_sql_param)
		{
			return Db.schemaSql(Db.sql(a_key), a_sql_param);
		}

		public IDictionary retrieveTables(IDictionary a_list)
		{
			IDictionary l_result = new Hashtable();
			foreach (DictionaryEntry l_entry in a_list)
			{
				SqlStatementTransactionObject l_stmt = (SqlStatementTransactionObject)l_entry.Value;
				DataTable l_table = retrieveTable(l_stmt.sqlKey, firstRow(l_stmt), l_stmt.sqlParam);
				l_table.TableName = (string)l_entry.Key;
				l_result[l_entry.Key] = l_table;
			}
			return l_result;
		}

		public IDictionary retrieveLookupTables(IDictionary a_list)
		{
			IDictionary l_result = new Hashtable();
			foreach (DictionaryEntry l_entry in a_list)
			{
				SqlStatementTransactionObject l_stmt = (SqlStatementTransactionObject)l_entry.Value;
				DataTable l_table = retrieveLookupTable(l_stmt.sqlKey, firstRow(l_stmt), l_stmt.sqlParam);
				l_table.TableName = (string)l_entry.Key;
				l_result[l_entry.Key] = l_table;
			}
			return l_result;
		}

		static ParameterRow firstRow(SqlStatementTransactionObject a_stmt)
		{
			return a_stmt.paramRows.Count > 0 ? (ParameterRow)a_stmt.paramRows[0] : null;
		}

		/// <summary>
		/// the lookup's rows, narrowed by every non-empty parameter that names a result column and is not
		/// bound in the SQL (CODE: equal, TEXT: starts with, Or: any of them), at most MaxLookupRecords
		/// </summary>
		public DataTable retrieveLookupTable(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			string l_sql = Db.sql("lookup:" + a_lookup_key);
			DataTable l_table = Db.querySql(l_sql, a_row, a_sql_param, 0);
			IList l_filters = new ArrayList();
			if (a_row != null)
				foreach (string l_name in a_row.getParameterNames())
					if (!Library.isEmpty(Library.toString(a_row[l_name])) && l_table.Columns.Contains(l_name)
						&& l_sql.IndexOf(":" + l_name, StringComparison.OrdinalIgnoreCase) < 0)
						l_filters.Add(l_name);
			SqlParameterRow.LookupGenerateMode l_mode = a_sql_param == null ? SqlParameterRow.LookupGenerateMode.CODE : a_sql_param.lookupGenerateMode;
			for (int i = l_table.Rows.Count - 1; i >= 0 && l_filters.Count > 0; i--)
			{
				int l_hits = 0;
				foreach (string l_name in l_filters)
				{
					string l_value = l_table.Rows[i][l_name].ToString();
					string l_wanted = Library.toString(a_row[l_name]);
					if (l_mode == SqlParameterRow.LookupGenerateMode.TEXT ? l_value.StartsWith(l_wanted, StringComparison.OrdinalIgnoreCase) : l_value == l_wanted) l_hits++;
				}
				if (l_mode == SqlParameterRow.LookupGenerateMode.Or ? l_hits == 0 : l_hits < l_filters.Count) l_table.Rows.RemoveAt(i);
			}
			int l_max = maxLookupRecords();
			while (l_max > 0 && l_table.Rows.Count > l_max) l_table.Rows.RemoveAt(l_table.Rows.Count - 1);
			l_table.AcceptChanges();
			return l_table;
		}

		static int maxLookupRecords()
		{
			foreach (DataRow l_row in Db.query("SystemFeature.Get", null).Rows)
				if (l_row["feature_key"].ToString() == "MaxLookupRecords") return Library.toInt(l_row["feature_value"]);
			return 0;
		}

		public DataTable retrieveLookupTableSchema(string a_lookup_key, SqlParameterRow a_sql_param)
		{
			return Db.schemaSql(Db.sql("lookup:" + a_lookup_key), a_sql_param);
		}

		/// <summary>
		/// the control's tables (sqlmap keys control:CKEY/table, in file order)
		/// </summary>
		static DataSet controlDataSet(string a_control_key, ParameterRow a_row, bool a_fill)
		{
			DataSet l_ds = new DataSet(a_control_key);
			string l_prefix = "control:" + a_control_key + "/";
			foreach (string l_key in Db.sqlKeys)
			{
				if (!l_key.StartsWith(l_prefix)) continue;
				DataTable l_table = a_fill ? Db.querySql(Db.sql(l_key), a_row, null, 0) : Db.schemaSql(Db.sql(l_key), null);
				l_table.TableName = l_key.Substring(l_prefix.Length);
				l_ds.Tables.Add(l_table);
			}
			if (l_ds.Tables.Count == 0) throw new AppException("Error.SqlKeyNotFound", l_prefix);
			return l_ds;
		}

		public DataSet initControlDataSet(string a_control_key)
		{
			return controlDataSet(a_control_key, null, false);
		}

		public DataSet retrieveControlDataSet(string a_control_key, ParameterRow a_row)
		{
			return controlDataSet(a_control_key, a_row, true);
		}

		public DataTable retrieveControlMasterInfo(string a_control_key)
		{
			return Db.query("db:ControlMaster", Db.row("control_key", a_control_key));
		}

		public string getControlValidationRule(string a_control_key)
		{
			DataTable l_table = retrieveControlMasterInfo(a_control_key);
			return l_table.Rows.Count == 0 || l_table.Rows[0]["validation_rule"] == DBNull.Value ? null : l_table.Rows[0]["validation_rule"].ToString();
		}

		public int executeTransaction(Transaction a_tran)
		{
			return Db.inTransaction(delegate {
				int l_count = 0;
				foreach (object l_obj in a_tran.transactions)
				{
					if (l_obj is SqlStatementTransactionObject)
					{
						SqlStatementTransactionObject l_stmt = (SqlStatementTransactionObject)l_obj;
						if (l_stmt.paramRows.Count == 0) l_count += Db.executeSql(Db.sql(l_stmt.sqlKey), null, l_stmt.sqlParam);
						foreach (ParameterRow l_row in l_stmt.paramRows) l_count += Db.executeSql(Db.sql(l_stmt.sqlKey), l_row, l_stmt.sqlParam);
					}
					else if (l_obj is DataSetTransactionObject) l_count += Db.applyDataSet(((DataSetTransactionObject)l_obj).dataSet);
					else if (l_obj is ControlDataSetTransactionObject)
					{
						ControlDataSetTransactionObject l_cds = (ControlDataSetTransactionObject)l_obj;
						if (l_cds.auditTrail) auditChanges(l_cds);
						l_count += Db.applyDataSet(l_cds.dataSet);
					}
					else if (l_obj is DataTableTransactionObject) l_count += applyTable(((DataTableTransactionObject)l_obj).dataTable);
					else if (l_obj is ControlDataTableTransactionObject) l_count += applyTable(((ControlDataTableTransactionObject)l_obj).dataTable);
				}
				return l_count;
			});
		}

		static int applyTable(DataTable a_table)
		{
			return Db.applyTable(a_table, true) + Db.applyTable(a_table, false);
		}

		/// <summary>
		/// one audit_trail row per changed master row, with the pk_fields values joined by ","
		/// </summary>
		static void auditChanges(ControlDataSetTransactionObject a_cds)
		{
			if (a_cds.dataSet.Tables.Count == 0) return;
			DataTable l_master = Db.query("db:ControlMaster", Db.row("control_key", a_cds.controlKey));
			string l_pk = l_master.Rows.Count == 0 ? "" : l_master.Rows[0]["pk_fields"].ToString();
			foreach (DataRow l_row in a_cds.dataSet.Tables[0].Rows)
			{
				if (l_row.RowState == DataRowState.Unchanged) continue;
				DataRowVersion l_ver = l_row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
				string l_values = "";
				foreach (string l_col in l_pk.Split(','))
					if (l_col.Trim().Length > 0) l_values += (l_values.Length > 0 ? "," : "") + l_row[l_col.Trim(), l_ver];
				string l_action = l_row.RowState == DataRowState.Added ? "Add" : l_row.RowState == DataRowState.Deleted ? "Delete" : "Update";
				audit(a_cds.funcCode, a_cds.controlKey, l_action, l_values, null);
			}
		}

		static void audit(string a_func_code, string a_control_id, string a_action, string a_key_value, string a_remark)
		{
			lib.security.ClientSecuritySession l_sess = Dispatcher.session;
			Db.execute("db:AuditTrail", Db.row("now", DateTime.Now, "site_id", Config.site, "user_code", l_sess == null ? null : l_sess.user,
				"session_id", l_sess == null ? null : l_sess.session_id, "func_code", a_func_code, "control_id", a_control_id,
				"action", a_action, "control_key_value", a_key_value, "remark", a_remark));
		}

		public int executeRemoteTransaction(string a_remote_site, Transaction a_tran)
		{
			checkSite(a_remote_site);
			return executeTransaction(a_tran);
		}

		public DataTable retrieveRemoteTable(string a_remote_site, string a_key, ParameterRow a_row, SqlParameterRow a_replace_row)
		{
			checkSite(a_remote_site);
			return retrieveTable(a_key, a_row, a_replace_row);
		}

		static void checkSite(string a_site)
		{
			if (a_site != Config.site) throw new AppException("Error.UnknownSite", a_site);
		}

		public DataTable retrieveTableByToken(string a_token, string a_site, string a_sql_key, ParameterRow a_row)
		{
			checkSite(a_site);
			if (Db.query("security:ActiveSession", Db.row("session_id", a_token)).Rows.Count == 0) throw new AppException("Error.SessionExpired");
			return retrieveTable(a_sql_key, a_row);
		}

		public DateTime getSysDate()
		{
			return DateTime.Today;
		}

		public DateTime getSysDateTime()
		{
			return DateTime.Now;
		}

		/// <summary>
		/// time-ordered: the time to the millisecond, then random hex (32 characters)
		/// </summary>
		public string newSeqGuid()
		{
			return DateTime.Now.ToString("yyyyMMddHHmmssfff") + Guid.NewGuid().ToString("N").Substring(0, 15);
		}

		public ReportCriteria retrieveReportCriteria(string a_report_key, string a_lang)
		{
			ReportCriteria l_criteria = new ReportCriteria();
			l_criteria.reportParam = Db.query("db:ReportParam", Db.row("report_key", a_report_key));
			l_criteria.reportSort = Db.query("db:ReportSort", Db.row("report_key", a_report_key));
			if (l_criteria.reportParam.Rows.Count == 0) l_criteria.reportParam = null;
			if (l_criteria.reportSort.Rows.Count == 0) l_criteria.reportSort = null;
			return l_criteria;
		}

		public void removeTableCache(string a_sql_key, ParameterRow a_row) { }

		public void removeLookupCache(string a_lookup_key, ParameterRow a_param, SqlParameterRow a_sql_param) { }

		public void backupDb()
		{
			string l_dir = Path.Combine(Config.filesDir, "backup");
			Directory.CreateDirectory(l_dir);
			string l_file = Path.Combine(l_dir, "standin-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".db");
			Db.execute("db:Backup", Db.row("file", l_file));
		}

		public void logSiteAuditTrail(Exception a_exception, AuditLogParameter a_param)
		{
			audit(a_param.func_code, a_param.control_id, a_param.action, a_param.control_key_value, a_exception == null ? null : a_exception.Message);
		}
	}
}
