/*
 * Stand-in application server: the report service. getReport runs report:<key> (or the given key) and
 * returns the DataSet with a report document in the shared text format ("RPTDOC 1", "PAGE" lines,
 * 50 lines a page) or, for dataset/EXCEL, the serialized DataSet. Files live under the files folder;
 * a path that leaves it is refused. runFoxScript runs script:<command> from sqlmap.sql.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using lib.data;
using lib.exception;
using lib.info;
using lib.service;
using lib.util;

namespace standin
{
	public class ReportImpl : IReportService
	{
		const int PAGE_LINES = 50;

		public void connectServerService() { }

		public ReportData getReport(ReportParam a_param)
		{
			return getReport("report:" + a_param.reportKey, a_param.reportParam, a_param);
		}

		public ReportData getReport(string a_sqlkey, ParameterRow a_param_row, ReportParam a_param)
		{
			string l_sql = Db.sql(a_sqlkey);
			string l_order = "1";
			foreach (DataRow l_sort in Db.query("db:ReportSort", Db.row("report_key", a_param.reportKey)).Rows)
				if (l_order == "1" || l_sort["name"].ToString() == a_param.reportSortName) l_order = l_sort["order_by"].ToString();
			DataTable l_table = Db.querySql(l_sql.Replace("{sort}", l_order), a_param_row, null, 0);
			l_table.TableName = "report";
			DataSet l_ds = new DataSet("report");
			l_ds.Tables.Add(l_table);

			StringBuilder l_criteria = new StringBuilder();
			foreach (DataRow l_row in Db.query("db:ReportParam", Db.row("report_key", a_param.reportKey)).Rows)
				Library.joinString(l_criteria, "\n", l_row["caption"] + ": " + Library.toString(a_param_row == null ? null : a_param_row[l_row["col_name"].ToString()]));
			a_param.reportCriteria = l_criteria.ToString();
			a_param.companyName = Db.query("SystemSetting.Get", null).Rows[0]["company_name"].ToString();

			ReportData l_data = new ReportData();
			l_data.datasource = l_ds;
			l_data.isNoData = l_table.Rows.Count == 0;
			l_data.reportParam = a_param;
			l_data.savedFileName = a_param.reportKey + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
			l_data.data = a_param.exportFormat == ReportParam.ExportFormat.rpt ? document(a_param, l_table) : Library.serializeToByteArray(l_ds, true, false);
			return l_data;
		}

		/// <summary>
		/// title, criteria lines, a blank line, the column captions and one line per row, cut into pages
		/// </summary>
		static byte[] document(ReportParam a_param, DataTable a_table)
		{
			IList l_lines = new ArrayList();
			l_lines.Add(Library.isEmpty(a_param.reportTitle) ? a_param.reportKey : a_param.reportTitle);
			if (a_param.reportCriteria.Length > 0) foreach (string l_line in a_param.reportCriteria.Split('\n')) l_lines.Add(l_line);
			l_lines.Add("");
			string[] l_values = new string[a_table.Columns.Count];
			for (int i = 0; i < l_values.Length; i++) l_values[i] = a_table.Columns[i].Caption;
			l_lines.Add(string.Join("  ", l_values));
			foreach (DataRow l_row in a_table.Rows)
			{
				for (int i = 0; i < l_values.Length; i++) l_values[i] = Library.toString(l_row[i]);
				l_lines.Add(string.Join("  ", l_values));
			}
			StringBuilder l_doc = new StringBuilder("RPTDOC 1\n");
			for (int i = 0; i < l_lines.Count; i++)
			{
				if (i % PAGE_LINES == 0) l_doc.Append("PAGE\n");
				l_doc.Append(((string)l_lines[i]).Replace("\n", " ")).Append('\n');
			}
			return Encoding.UTF8.GetBytes(l_doc.ToString());
		}

		/// <summary>
		/// a path under the files folder; a rooted path or one that leaves the folder is refused
		/// </summary>
		static string filePath(params string[] a_parts)
		{
			string l_root = Path.GetFullPath(Config.filesDir);
			string l_path = l_root;
			foreach (string l_part in a_parts)
			{
				if (Library.isEmpty(l_part)) continue;
				if (Path.IsPathRooted(l_part)) throw new AppException("Error.InvalidPath", l_part);
				l_path = Path.Combine(l_path, l_part.Replace('\\', '/'));
			}
			l_path = Path.GetFullPath(l_path);
			if (l_path != l_root && !l_path.StartsWith(l_root + Path.DirectorySeparatorChar)) throw new AppException("Error.InvalidPath", string.Join("/", a_parts));
			return l_path;
		}

		public void uploadFile(byte[] a_data, string a_tempfile_type, string a_dest_filename)
		{
			string l_file = filePath(a_tempfile_type, a_dest_filename);
			Directory.CreateDirectory(Path.GetDirectoryName(l_file));
			File.WriteAllBytes(l_file, a_data);
		}

		public byte[] downloadFile(string a_tempfile_type, string a_filename)
		{
			string l_file = filePath(a_tempfile_type, a_filename);
			if (!File.Exists(l_file)) throw new AppException("Error.FileNotFound", a_filename);
			return File.ReadAllBytes(l_file);
		}

		public byte[] findFirstFile(string[] a_filenames)
		{
			foreach (string l_name in a_filenames)
			{
				string l_file = filePath(l_name);
				if (File.Exists(l_file)) return File.ReadAllBytes(l_file);
			}
			return null;
		}

		public string[] getDirectories(string a_path, string a_pattern)
		{
			string l_dir = filePath(a_path);
			return Directory.Exists(l_dir) ? names(Directory.GetDirectories(l_dir, Library.isEmpty(a_pattern) ? "*" : a_pattern)) : new string[0];
		}

		public string[] getFiles(string a_path, string a_pattern)
		{
			string l_dir = filePath(a_path);
			return Directory.Exists(l_dir) ? names(Directory.GetFiles(l_dir, Library.isEmpty(a_pattern) ? "*" : a_pattern)) : new string[0];
		}

		static string[] names(string[] a_paths)
		{
			for (int i = 0; i < a_paths.Length; i++) a_paths[i] = Path.GetFileName(a_paths[i]);
			Array.Sort(a_paths, StringComparer.Ordinal);
			return a_paths;
		}

		/// <summary>
		/// script:<command> in one transaction. First line "-- export": the SELECT's rows as CSV to
		/// interface_file/export/:a_file; "-- import <table>": the script's other lines, then CSV
		/// interface_file/import/:a_file into the table; else plain SQL. Returns "OK n".
		/// </summary>
		public string runFoxScript(string a_command, ParameterRow a_param)
		{
			string l_sql = Db.sql("script:" + a_command);
			string l_first = l_sql.Split('\n')[0].Trim();
			string l_file = a_param == null ? null : Library.toString(a_param["a_file"]);
			int l_count = Db.inTransaction(delegate {
				if (l_first == "-- export")
				{
					DataTable l_table = Db.querySql(l_sql, a_param, null, 0);
					string l_path = filePath("interface_file/export", l_file);
					Directory.CreateDirectory(Path.GetDirectoryName(l_path));
					using (FileStream l_stream = new FileStream(l_path, FileMode.Create))
						Library.exportCsv(l_stream, l_table, Encoding.UTF8);
					return l_table.Rows.Count;
				}
				if (l_first.StartsWith("-- import "))
				{
					// the lines after the directive run first, e.g. emptying a staging table
					if (l_sql.IndexOf('\n') > 0) Db.executeSql(l_sql.Substring(l_sql.IndexOf('\n')), a_param, null);
					return importCsv(l_first.Substring(10).Trim(), filePath("interface_file/import", l_file));
				}
				return Db.executeSql(l_sql, a_param, null);
			});
			return "OK " + l_count;
		}

		/// <summary>
		/// a CSV file (header line of column names) into a table; columns the table lacks are skipped
		/// </summary>
		static int importCsv(string a_table, string a_file)
		{
			IList l_cols = Db.tableColumns(a_table, null);
			DataTable l_table = new DataTable(a_table);
			string[] l_lines = File.ReadAllLines(a_file);
			string[] l_header = splitCsv(l_lines[0]);
			foreach (string l_name in l_header) l_table.Columns.Add(l_name);
			for (int i = 1; i < l_lines.Length; i++)
				if (l_lines[i].Trim().Length > 0) l_table.Rows.Add(splitCsv(l_lines[i]));
			if (l_cols.Count == 0) throw new AppException("Error.InvalidParameter", a_table);
			return Db.applyTable(l_table, false);
		}

		static string[] splitCsv(string a_line)
		{
			IList l_values = new ArrayList();
			StringBuilder l_value = new StringBuilder();
			bool l_quoted = false;
			for (int i = 0; i < a_line.Length; i++)
			{
				char l_c = a_line[i];
				if (l_c == '"' && l_quoted && i + 1 < a_line.Length && a_line[i + 1] == '"') { l_value.Append('"'); i++; }
				else if (l_c == '"') l_quoted = !l_quoted;
				else if (l_c == ',' && !l_quoted) { l_values.Add(l_value.ToString()); l_value.Length = 0; }
				else l_value.Append(l_c);
			}
			l_values.Add(l_value.ToString());
			string[] l_array = new string[l_values.Count];
			l_values.CopyTo(l_array, 0);
			return l_array;
		}
	}
}
