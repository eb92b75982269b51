/*
 * Parameter rows as cache keys, DBEngineCache over an engine fake, and AppException across
 * serialization.
 */
using System;
using System.Collections;
using System.Data;
using lib.data;
using lib.exception;
using lib.info;
using lib.service;
using lib.util;
using Xunit;

namespace tests
{
	public class DataTests
	{
		[Fact]
		public void toDataString_is_equal_for_equal_contents_only()
		{
			ParameterRow l_a = new ParameterRow();
			l_a.addParameter("user", "amy");
			l_a.addParameter("from", new DateTime(2026, 1, 2));
			ParameterRow l_b = new ParameterRow();
			l_b.addParameter("from", new DateTime(2026, 1, 2));
			l_b.addParameter("user", "amy");
			// The same two parameters added in the opposite order must give the same string, so
			// the key does not depend on the order in which parameters were added.
			Assert.Equal(l_a.toDataString(), l_b.toDataString());
			// A different value under a name already present must change the string.
			l_b.addParameter("user", "bob");
			Assert.NotEqual(l_a.toDataString(), l_b.toDataString());
			// With the value set back, a parameter added as null must still make the strings
			// differ, so a null entry is not treated like an absent one.
			l_b.addParameter("user", "amy");
			l_b.addNullParameter("site");
			Assert.NotEqual(l_a.toDataString(), l_b.toDataString());

			SqlParameterRow l_c = new SqlParameterRow();
			l_c.addSqlReplaceParameter("table_name", "users");
			SqlParameterRow l_d = new SqlParameterRow();
			l_d.addSqlReplaceParameter("table_name", "users");
			Assert.Equal(l_c.toDataString(), l_d.toDataString());
			// The lookup generate mode is part of the string, so two rows with equal replace
			// values but different modes give different keys.
			l_d.lookupGenerateMode = SqlParameterRow.LookupGenerateMode.TEXT;
			Assert.NotEqual(l_c.toDataString(), l_d.toDataString());
			// The mode is copied back first, so that only the replace value differs for the last
			// comparison.
			l_d.lookupGenerateMode = l_c.lookupGenerateMode;
			l_d.addSqlReplaceParameter("table_name", "groups");
			Assert.NotEqual(l_c.toDataString(), l_d.toDataString());
		}

		// the server side of DBEngineCache: counts reads and keeps its own table cache, as the server does
		class FakeEngine : IDBEngine
		{
			/// <summary>
			/// Counts of calls that reached this engine, which show how many reads DBEngineCache
			/// let through.
			/// </summary>
			public int schemaReads, tableReads;
			/// <summary>
			/// Holds one table per key and ignores the parameter row, so repeated reads of a key
			/// return the same instance until removeTableCache drops it.
			/// </summary>
			public Hashtable tableCache = new Hashtable();

			/// <summary>
			/// Builds a new table named after the key with the one column "code", which the test
			/// reads back from the copy it is handed.
			/// </summary>
			static DataTable table(string a_name)
			{
				DataTable l_table = new DataTable(a_name);
				l_table.Columns.Add("code");
				return l_table;
			}
			/// <summary>
			/// Returns a new table on every call, so any sameness or sharing seen by the test comes
			/// from DBEngineCache.
			/// </summary>
			public DataTable retrieveTableSchema(string a_key, SqlParameterRow a_sql_param) { schemaReads++; return table(a_key); }
			public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param, int a_max_record)
			{
				tableReads++;
				if (!tableCache.ContainsKey(a_key)) tableCache[a_key] = table(a_key);
				return (DataTable)tableCache[a_key];
			}
			/// <summary>
			/// This is the only way an entry leaves tableCache, so a new instance after removal
			/// shows the call was passed on to the engine.
			/// </summary>
			public void removeTableCache(string a_sql_key, ParameterRow a_row) { tableCache.Remove(a_sql_key); }

			/// <summary>
			/// These members throw, so a test that reaches any of them fails instead of getting an
			/// empty result.
			/// </summary>
			public int executeRemoteTransaction(string a_remote_site, Transaction a_tran) { throw new NotSupportedException(); }
			public DataTable retrieveRemoteTable(string a_remote_site, string a_key, ParameterRow a_row, SqlParameterRow a_replace_row) { throw new NotSupportedException(); }
			public int executeTransaction(Transaction a_tran) { throw new NotSupportedException(); }
			public IDictionary retrieveTables(IDictionary a_list) { throw new NotSupportedException(); }
			public DataTable retrieveTableByToken(string a_token, string a_site, string a_sql_key, ParameterRow a_row) { throw new NotSupportedException(); }
			public DataTable retrieveTable(string a_key, ParameterRow a_row) { throw new NotSupportedException(); }
			public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param) { throw new NotSupportedException(); }
			public DataTable retrieveTableSchema(string a_key) { throw new NotSupportedException(); }
			public DateTime getSysDate() { throw new NotSupportedException(); }
			public DateTime getSysDateTime() { throw new NotSupportedException(); }
			public string newSeqGuid() { throw new NotSupportedException(); }
			public DataSet initControlDataSet(string a_control_key) { throw new NotSupportedException(); }
			public DataSet retrieveControlDataSet(string a_control_key, ParameterRow a_row) { throw new NotSupportedException(); }
			public string getControlValidationRule(string a_control_key) { throw new NotSupportedException(); }
			public IDictionary retrieveLookupTables(IDictionary a_list) { throw new NotSupportedException(); }
			public DataTable retrieveLookupTable(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_param) { throw new NotSupportedException(); }
			public DataTable retrieveLookupTableSchema(string a_lookup_key, SqlParameterRow a_sql_param) { throw new NotSupportedException(); }
			public ReportCriteria retrieveReportCriteria(string a_report_key, string a_lang) { throw new NotSupportedException(); }
			public DataTable retrieveControlMasterInfo(string a_control_key) { throw new NotSupportedException(); }
			public void removeLookupCache(string a_lookup_key, ParameterRow a_param, SqlParameterRow a_sql_param) { throw new NotSupportedException(); }
			public void backupDb() { throw new NotSupportedException(); }
			public void logSiteAuditTrail(Exception a_exception, AuditLogParameter a_param) { throw new NotSupportedException(); }
		}

		[Fact]
		public void DBEngineCache_serves_a_repeated_schema_read_and_rereads_a_table_after_removeTableCache()
		{
			FakeEngine l_engine = new FakeEngine();
			DBEngineCache l_cache = new DBEngineCache(l_engine);
			SqlParameterRow l_sql = new SqlParameterRow();
			l_sql.addSqlReplaceParameter("table_name", "users");
			// Two reads with the same key and the same replace row must be served with one engine
			// read.
			DataTable l_first = l_cache.retrieveTableSchema("User.Get", l_sql);
			DataTable l_again = l_cache.retrieveTableSchema("User.Get", l_sql);
			Assert.Equal(1, l_engine.schemaReads);
			// The second result is a different object from the first, which the engine returned,
			// so the cache hands out its own table rather than the engine's.
			Assert.NotSame(l_first, l_again);
			Assert.Equal("code", l_again.Columns[0].ColumnName);
			// An empty replace row gives a different cache key, so this read goes to the engine
			// and the count becomes 2.
			l_cache.retrieveTableSchema("User.Get", new SqlParameterRow());
			Assert.Equal(2, l_engine.schemaReads);

			DataTable l_table = l_cache.retrieveTable("SystemSetting.Get", null);
			// The same instance here comes from the engine's own table cache, not from
			// DBEngineCache.
			Assert.Same(l_table, l_cache.retrieveTable("SystemSetting.Get", null));
			l_cache.removeTableCache("SystemSetting.Get", null);
			Assert.NotSame(l_table, l_cache.retrieveTable("SystemSetting.Get", null));
			// Reads on the three lines above each reached the engine (1 + 1 + 1 = 3), so
			// DBEngineCache passes table reads through without keeping them.
			Assert.Equal(3, l_engine.tableReads);
		}

		[Fact]
		public void AppException_keeps_its_key_and_values_through_serialization()
		{
			// A resource key followed by two values, which must survive the copy unchanged and in
			// order.
			AppException l_error = new AppException("Error.InvalidPassword", "amy", "3");
			AppException l_back = (AppException)Library.cloneObject(l_error);
			Assert.Equal("Error.InvalidPassword", l_back.getReskey());
			Assert.Equal(new[] { "amy", "3" }, l_back.getValues());
		}
	}
}
