/*
 * Stand-in application server: the SQLite database (one connection under one lock), the key -> SQL map
 * (sqlmap.sql), the binder (:name binds a value, {name} takes an identifier only) and the generic save
 * of DataSet tables (DB table = DataTable name, primary key from PRAGMA table_info).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using lib.data;
using lib.exception;
using lib.util;

namespace standin
{
	public static class Db
	{
		static SqliteConnection conn;
		static readonly object dbLock = new object();
		static int tranDepth;
		static IDictionary sqlmap = new Hashtable();
		public static IList sqlKeys = new ArrayList();

		static readonly Regex PARAM = new Regex(@"'[^']*'|--[^\n]*|(?<![:\w]):([A-Za-z_]\w*)");
		static readonly Regex REPLACE = new Regex(@"\{(\w+)\}");
		static readonly Regex IDENT = new Regex(@"^[A-Za-z0-9_.]+$");

		public static void open(string a_file, string a_sql_dir, bool a_init)
		{
			if (a_init && File.Exists(a_file)) File.Delete(a_file);
			bool l_new = !File.Exists(a_file);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(a_file)));
			conn = new SqliteConnection("Data Source=" + a_file + ";Version=3");
			conn.Open();
			// each area of the program has its own files: sqlmap*.sql, schema*.sql, seed*.sql, taken in name order
			foreach (string l_map in sqlFiles(a_sql_dir, "sqlmap")) loadSqlMap(l_map);
			if (l_new)
			{
				inTransaction<object>(delegate {
					foreach (string l_schema in sqlFiles(a_sql_dir, "schema")) executeSql(File.ReadAllText(l_schema), null, null);
					foreach (string l_seed in sqlFiles(a_sql_dir, "seed")) executeSql(File.ReadAllText(l_seed), null, null);
					return null;
				});
			}
		}

		static string[] sqlFiles(string a_sql_dir, string a_kind)
		{
			string[] l_files = Directory.GetFiles(a_sql_dir, a_kind + "*.sql");
			// without the extension, so that e.g. seed.sql comes before seed-<area>.sql
			Array.Sort(l_files, delegate (string a, string b) { return string.CompareOrdinal(Path.GetFileNameWithoutExtension(a), Path.GetFileNameWithoutExtension(b)); });
			return l_files;
		}

		public static void close()
		{
			lock (dbLock) conn.Close();
		}

		static void loadSqlMap(string a_file)
		{
			string l_key = null;
			StringBuilder l_sql = new StringBuilder();
			foreach (string l_line in File.ReadAllLines(a_file))
			{
				if (l_line.StartsWith("--@ "))
				{
					addSql(l_key, l_sql);
					l_key = l_line.Substring(4).Trim();
				}
				else if (l_key != null) l_sql.AppendLine(l_line);
			}
			addSql(l_key, l_sql);
		}

		static void addSql(string a_key, StringBuilder a_sql)
		{
			if (a_key != null)
			{
				sqlmap[a_key] = a_sql.ToString().Trim().TrimEnd(';');
				sqlKeys.Add(a_key);
			}
			a_sql.Length = 0;
		}

		public static bool hasSql(string a_key)
		{
			return sqlmap.Contains(a_key);
		}

		public static string sql(string a_key)
		{
			string l_sql = (string)sqlmap[a_key];
			if (l_sql == null) throw new AppException("Error.SqlKeyNotFound", a_key);
			return l_sql;
		}

		/// <summary>
		/// a ParameterRow from name, value pairs
		/// </summary>
		public static ParameterRow row(params object[] a_pairs)
		{
			ParameterRow l_row = new ParameterRow();
			for (int i = 0; i < a_pairs.Length; i += 2) l_row.addParameter((string)a_pairs[i], a_pairs[i + 1]);
			return l_row;
		}

		public static DataTable query(string a_key, ParameterRow a_row)
		{
			return querySql(sql(a_key), a_row, null, 0);
		}

		public static int execute(string a_key, ParameterRow a_row)
		{
			return executeSql(sql(a_key), a_row, null);
		}

		public static DataTable querySql(string a_sql, ParameterRow a_row, SqlParameterRow a_sql_param, int a_max)
		{
			lock (dbLock)
			{
				using (SqliteCommand l_cmd = command(a_sql, a_row, a_sql_param))
				{
					DataTable l_table = new DataTable("Table");
					SqliteDataAdapter l_adapter = new SqliteDataAdapter(l_cmd);
					if (a_max > 0) l_adapter.Fill(0, a_max, l_table);
					else l_adapter.Fill(l_table);
					return l_table;
				}
			}
		}

		/// <summary>
		/// the typed, empty result of a SELECT
		/// </summary>
		public static DataTable schemaSql(string a_sql, SqlParameterRow a_sql_param)
		{
			return querySql("select * from (" + a_sql + ") where 0", null, a_sql_param, 0);
		}

		public static int executeSql(string a_sql, ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			lock (dbLock)
			{
				using (SqliteCommand l_cmd = command(a_sql, a_row, a_sql_param))
					return l_cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// run a_work in one transaction (joins the running one)
		/// </summary>
		public static T inTransaction<T>(Func<T> a_work)
		{
			lock (dbLock)
			{
				if (tranDepth > 0) return a_work();
				SqliteTransaction l_tran = conn.BeginTransaction();
				tranDepth++;
				try
				{
					T l_result = a_work();
					l_tran.Commit();
					return l_result;
				}
				catch
				{
					l_tran.Rollback();
					throw;
				}
				finally
				{
					tranDepth--;
				}
			}
		}

		static SqliteCommand command(string a_sql, ParameterRow a_row, SqlParameterRow a_sql_param)
		{
			string l_sql = REPLACE.Replace(a_sql, delegate (Match m) {
				string l_value = a_sql_param == null ? null : a_sql_param.getSqlReplaceParameter(m.Groups[1].Value);
				if (Library.isEmpty(l_value)) return "";
				if (!IDENT.IsMatch(l_value)) throw new AppException("Error.InvalidParameter", m.Groups[1].Value);
				return l_value;
			});
			IDictionary l_values = new Hashtable(StringComparer.OrdinalIgnoreCase);
			if (a_sql_param != null)
				foreach (string l_name in a_sql_param.getSqlReplaceParameterNames()) l_values[l_name] = a_sql_param.getSqlReplaceParameter(l_name);
			if (a_row != null)
				foreach (string l_name in a_row.getParameterNames()) l_values[l_name] = a_row[l_name];

			SqliteCommand l_cmd = new SqliteCommand(l_sql, conn);
			foreach (Match m in PARAM.Matches(l_sql))
			{
				string l_name = ":" + m.Groups[1].Value;
				if (m.Groups[1].Success && !l_cmd.Parameters.Contains(l_name))
					l_cmd.Parameters.Add(new SqliteParameter(l_name, toDb(l_values[m.Groups[1].Value])));
			}
			return l_cmd;
		}

		static object toDb(object a_value)
		{
			if (a_value == null) return DBNull.Value;
			if (a_value is DateTime) return ((DateTime)a_value).ToString("yyyy-MM-dd HH:mm:ss");
			return a_value;
		}

		public static void checkIdentifier(string a_name)
		{
			if (a_name == null || !IDENT.IsMatch(a_name)) throw new AppException("Error.InvalidParameter", a_name);
		}

		/// <summary>
		/// columns of a DB table (empty when there is no such table); the primary key columns in a_keys
		/// </summary>
		public static IList tableColumns(string a_table, IList a_keys)
		{
			checkIdentifier(a_table);
			IList l_cols = new ArrayList();
			SortedList l_keys = new SortedList();
			foreach (DataRow l_row in querySql("PRAGMA table_info(" + a_table + ")", null, null, 0).Rows)
			{
				l_cols.Add(l_row["name"].ToString());
				int l_pk = Convert.ToInt32(l_row["pk"]);
				if (l_pk > 0) l_keys[l_pk] = l_row["name"].ToString();
			}
			if (a_keys != null) foreach (object l_key in l_keys.Values) a_keys.Add(l_key);
			return l_cols;
		}

		/// <summary>
		/// save the changed rows of every table: deletes first (last table first), then updates and inserts
		/// </summary>
		public static int applyDataSet(DataSet a_ds)
		{
			return inTransaction(delegate {
				int l_count = 0;
				for (int i = a_ds.Tables.Count - 1; i >= 0; i--) l_count += applyTable(a_ds.Tables[i], true);
				foreach (DataTable l_table in a_ds.Tables) l_count += applyTable(l_table, false);
				return l_count;
			});
		}

		public static int applyTable(DataTable a_table, bool a_deleted)
		{
			IList l_keys = new ArrayList();
			IList l_cols = new ArrayList();
			foreach (string l_col in tableColumns(a_table.TableName, l_keys))
				if (a_table.Columns.Contains(l_col)) l_cols.Add(a_table.Columns[l_col].ColumnName);
			if (l_cols.Count == 0) return 0;

			int l_count = 0;
			foreach (DataRow l_row in a_table.Rows)
			{
				if (a_deleted != (l_row.RowState == DataRowState.Deleted)) continue;
				List<object> l_values = new List<object>();
				StringBuilder l_sql = new StringBuilder();
				if (l_row.RowState == DataRowState.Added)
				{
					StringBuilder l_marks = new StringBuilder();
					foreach (string l_col in l_cols)
					{
						Library.joinString(l_marks, ", ", mark(l_values, l_row[l_col]));
					}
					l_sql.Append("insert into " + a_table.TableName + " (" + string.Join(", ", toArray(l_cols)) + ") values (" + l_marks + ")");
				}
				else if (l_row.RowState == DataRowState.Modified)
				{
					StringBuilder l_set = new StringBuilder();
					foreach (string l_col in l_cols) Library.joinString(l_set, ", ", l_col + " = " + mark(l_values, l_row[l_col]));
					l_sql.Append("update " + a_table.TableName + " set " + l_set + keyCondition(a_table, l_row, l_keys, l_values));
				}
				else if (l_row.RowState == DataRowState.Deleted)
				{
					l_sql.Append("delete from " + a_table.TableName + keyCondition(a_table, l_row, l_keys, l_values));
				}
				else continue;

				lock (dbLock)
				{
					using (SqliteCommand l_cmd = new SqliteCommand(l_sql.ToString(), conn))
					{
						for (int i = 0; i < l_values.Count; i++) l_cmd.Parameters.Add(new SqliteParameter(":p" + i, toDb(l_values[i])));
						l_count += l_cmd.ExecuteNonQuery();
					}
				}
			}
			return l_count;
		}

		static string keyCondition(DataTable a_table, DataRow a_row, IList a_keys, List<object> a_values)
		{
			if (a_keys.Count == 0) throw new AppException("Error.NoPrimaryKey", a_table.TableName);
			StringBuilder l_where = new StringBuilder();
			foreach (string l_key in a_keys)
				Library.joinString(l_where, " and ", l_key + " = " + mark(a_values, a_row[l_key, DataRowVersion.Original]));
			return " where " + l_where;
		}

		static string mark(List<object> a_values, object a_value)
		{
			a_values.Add(a_value == DBNull.Value ? null : a_value);
			return ":p" + (a_values.Count - 1);
		}

		static string[] toArray(IList a_list)
		{
			string[] l_array = new string[a_list.Count];
			a_list.CopyTo(l_array, 0);
			return l_array;
		}
	}
}
