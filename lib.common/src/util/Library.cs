/*
 * Static helpers of the whole client: logging, value conversion, DataRow/DataTable helpers, XML,
 * file and resource IO, type lookup, version check, the message catalogue and WinForms helpers.
 * The wire part (serialize, compress, encrypt, byte conversions) is in LibraryWire.cs.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using lib.data;
using lib.exception;
using lib.info;

namespace lib.util
{
	public static partial class Library
	{
		#region logging
		private static StreamWriter consoleWriter;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string formatMessage(object a_msg, object[] a_param)
		{
			string l_msg = a_msg == null ? "" : a_msg.ToString();
			if (a_param != null && a_param.Length > 0)
			{
				try { l_msg = string.Format(l_msg, a_param); }
				catch (FormatException) { l_msg = l_msg + " " + string.Join(", ", Array.ConvertAll(a_param, p => Convert.ToString(p))); }
			}
			return l_msg;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string senderName(object a_sender)
		{
			if (a_sender == null) return "";
			if (a_sender is string) return (string)a_sender;
			if (a_sender is Type) return ((Type)a_sender).Name;
			return a_sender.GetType().Name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void writeLog(string a_level, object a_sender, string a_msg)
		{
			Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + a_level + " [" + senderName(a_sender) + "] " + a_msg);
		}

		/// <summary>
		/// debug trace: a_msg is formatted with a_param like string.Format
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void debugOut(object a_sender, object a_msg, params object[] a_param)
		{
			writeLog("DEBUG", a_sender, formatMessage(a_msg, a_param));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void logMessage(object a_sender, string a_msg, params object[] a_param)
		{
			writeLog("INFO", a_sender, formatMessage(a_msg, a_param));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void errHandle(object a_sender, Exception a_e)
		{
			writeLog("ERROR", a_sender, a_e == null ? "" : a_e.ToString());
		}

		/// <summary>
		/// write the console also into a_dir/a_prefix yyyyMMdd.log; log files older than a_days are deleted
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void logConsole(string a_dir, string a_prefix, int a_days)
		{
			closeConsoleWriter();
			foreach (string l_file in Directory.GetFiles(a_dir, a_prefix + "*.log"))
				if (File.GetLastWriteTime(l_file) < DateTime.Today.AddDays(-a_days))
					try { File.Delete(l_file); } catch (IOException) { }
			string l_path = Path.Combine(a_dir, a_prefix + DateTime.Today.ToString("yyyyMMdd") + ".log");
			ConsoleFileStream l_stream = new ConsoleFileStream(l_path, FileMode.Append);
			// finalizers still log at exit: the log file must not be finalized before them
			GC.SuppressFinalize(l_stream);
			consoleWriter = new StreamWriter(l_stream);
			consoleWriter.AutoFlush = true;
			Console.SetOut(consoleWriter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void closeConsoleWriter()
		{
			if (consoleWriter == null) return;
			// finalizers still log at exit: the console goes back to a standard output that is not finalized before them
			Stream l_stdout = Console.OpenStandardOutput();
			GC.SuppressFinalize(l_stdout);
			StreamWriter l_writer = new StreamWriter(l_stdout);
			l_writer.AutoFlush = true;
			Console.SetOut(l_writer);
			consoleWriter.Close();
			consoleWriter = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void showInstalledCLR()
		{
			logMessage("Library", "CLR {0}, runtime directory {1}", Environment.Version, RuntimeEnvironment.GetRuntimeDirectory());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void showAssemblyInfo(string a_sender)
		{
			foreach (Assembly l_asm in AppDomain.CurrentDomain.GetAssemblies())
				logMessage(a_sender, l_asm.FullName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void displayAllColumnNames(object a_datasource)
		{
			if (a_datasource is DataView) a_datasource = ((DataView)a_datasource).Table;
			if (a_datasource is DataSet)
				foreach (DataTable l_table in ((DataSet)a_datasource).Tables) displayAllColumnNames(l_table);
			else if (a_datasource is DataTable)
				foreach (DataColumn l_col in ((DataTable)a_datasource).Columns) debugOut("Library", ((DataTable)a_datasource).TableName + "." + l_col.ColumnName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void displayAllValues(DataRow a_row)
		{
			foreach (DataColumn l_col in a_row.Table.Columns)
				debugOut("Library", l_col.ColumnName + " = " + (a_row.RowState == DataRowState.Deleted ? a_row[l_col, DataRowVersion.Original] : a_row[l_col]));
		}
		#endregion

		#region values
		/// <summary>
		/// null, DBNull and "" are empty
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool isEmpty(this object a_obj)
		{
			return a_obj == null || a_obj == DBNull.Value || (a_obj is string && ((string)a_obj).Length == 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool isEmpty(string a_str)
		{
			return string.IsNullOrEmpty(a_str);
		}

		/// <summary>
		/// "" -> null
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string toNonZeroLengthString(this string a_str)
		{
			return a_str == "" ? null : a_str;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string toString(object a_obj)
		{
			return a_obj == null || a_obj == DBNull.Value ? "" : a_obj.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int toInt(object a_obj)
		{
			if (isEmpty(a_obj)) return 0;
			if (a_obj is string) return toInt((string)a_obj);
			return Convert.ToInt32(a_obj);
		}

		/// <summary>
		/// "" or text that is no number -> 0
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int toInt(string a_str)
		{
			decimal l_value;
			if (a_str == null || !decimal.TryParse(a_str.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out l_value)) return 0;
			return toInt(l_value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int toInt(decimal a_value)
		{
			return decimal.ToInt32(a_value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal toDecimal(object a_obj)
		{
			if (isEmpty(a_obj)) return 0;
			if (a_obj is string) return decimal.Parse(((string)a_obj).Trim(), NumberStyles.Number, CultureInfo.CurrentCulture);
			return Convert.ToDecimal(a_obj);
		}

		/// <summary>
		/// empty -> DateTime.MinValue
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime toDateTime(object a_obj)
		{
			if (isEmpty(a_obj)) return DateTime.MinValue;
			if (a_obj is DateTime) return (DateTime)a_obj;
			return Convert.ToDateTime(a_obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime toDateTime(string a_str, string a_format)
		{
			return DateTime.ParseExact(a_str, a_format, CultureInfo.InvariantCulture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string newGuid()
		{
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// append a_value, after a_sep when a_sb is not empty
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void joinString(StringBuilder a_sb, string a_sep, string a_value)
		{
			if (a_sb.Length > 0) a_sb.Append(a_sep);
			a_sb.Append(a_value);
		}

		/// <summary>
		/// a_value formatted with a_format (DateTime, numbers); null -> ""
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string formatObject(this object a_value, string a_format)
		{
			if (isEmpty(a_value)) return "";
			if (!isEmpty(a_format) && a_value is IFormattable) return ((IFormattable)a_value).ToString(a_format, null);
			return a_value.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal round(this decimal a_value, int a_decimals)
		{
			return Math.Round(a_value, a_decimals, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// empty, a DateTime, or text in a_format
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool isValidDateTimeFormat(object a_value, string a_format)
		{
			if (isEmpty(a_value) || a_value is DateTime) return true;
			DateTime l_date;
			return DateTime.TryParseExact(a_value.ToString(), a_format, CultureInfo.InvariantCulture, DateTimeStyles.None, out l_date);
		}

		/// <summary>
		/// designer text as a value of a_type; empty -> null
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object parseObject(string a_value, DataType a_type)
		{
			if (isEmpty(a_value)) return null;
			switch (a_type)
			{
				case DataType.NUMBER: return decimal.Parse(a_value, CultureInfo.InvariantCulture);
				case DataType.DATETIME: return DateTime.Parse(a_value, CultureInfo.InvariantCulture);
				case DataType.BOOLEAN: return bool.Parse(a_value);
				default: return a_value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type toDataType(DataType a_type)
		{
			switch (a_type)
			{
				case DataType.NUMBER: return typeof(decimal);
				case DataType.DATETIME: return typeof(DateTime);
				case DataType.BOOLEAN: return typeof(bool);
				default: return typeof(string);
			}
		}

		/// <summary>
		/// addresses of a list separated by ; , or spaces
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string[] getEmails(string a_list)
		{
			if (a_list == null) return new string[0];
			return a_list.Split(new char[] { ';', ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		}
		#endregion

		#region DataRow / DataTable
		/// <summary>
		/// copy the values of the columns both rows have
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void copyDataRow(DataRow a_src, DataRow a_dest)
		{
			foreach (DataColumn l_col in a_dest.Table.Columns)
				if (a_src.Table.Columns.Contains(l_col.ColumnName) && !l_col.ReadOnly && isEmpty(l_col.Expression))
					a_dest[l_col] = a_src[l_col.ColumnName];
		}

		/// <summary>
		/// copy the values of the listed columns ("a, b")
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void copyDataRow(DataRow a_src, DataRow a_dest, string a_columns)
		{
			foreach (string l_col in a_columns.Split(','))
			{
				string l_name = l_col.Trim();
				if (l_name.Length > 0) a_dest[l_name] = a_src[l_name];
			}
		}

		/// <summary>
		/// delete from a_src the rows whose a_key_col value is in a_dest
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void removeDataRow(DataTable a_src, DataTable a_dest, string a_key_col)
		{
			Hashtable l_keys = new Hashtable();
			foreach (DataRow l_row in a_dest.Rows)
				if (l_row.RowState != DataRowState.Deleted && !l_row.IsNull(a_key_col)) l_keys[l_row[a_key_col]] = l_row;
			foreach (DataRow l_row in a_src.Select())
				if (!l_row.IsNull(a_key_col) && l_keys.ContainsKey(l_row[a_key_col])) l_row.Delete();
		}

		/// <summary>
		/// sys_user and sys_updtime of the added and modified rows
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void setSysColumnValues(DataSet a_ds, string a_user, DateTime a_time)
		{
			foreach (DataTable l_table in a_ds.Tables)
			{
				bool l_user = l_table.Columns.Contains("sys_user"), l_time = l_table.Columns.Contains("sys_updtime");
				if (!l_user && !l_time) continue;
				foreach (DataRow l_row in l_table.Rows)
				{
					if (l_row.RowState != DataRowState.Added && l_row.RowState != DataRowState.Modified) continue;
					if (l_user) l_row["sys_user"] = a_user;
					if (l_time) l_row["sys_updtime"] = a_time;
				}
			}
		}

		/// <summary>
		/// null numeric fields -> 0
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void setDataRowNumericFieldZero(DataRow a_row)
		{
			foreach (DataColumn l_col in a_row.Table.Columns)
			{
				TypeCode l_code = Type.GetTypeCode(l_col.DataType);
				if (l_code >= TypeCode.SByte && l_code <= TypeCode.Decimal && a_row.IsNull(l_col) && !l_col.ReadOnly && isEmpty(l_col.Expression))
					a_row[l_col] = Convert.ChangeType(0, l_col.DataType);
			}
		}

		/// <summary>
		/// column of a binding: DataSet with "table.column", DataTable or DataView with "column"
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DataColumn getDataColumn(object a_datasource, string a_datamember)
		{
			DataTable l_table = null;
			string l_col = a_datamember;
			if (a_datasource is DataView) l_table = ((DataView)a_datasource).Table;
			else if (a_datasource is DataTable) l_table = (DataTable)a_datasource;
			else if (a_datasource is DataSet && a_datamember != null && a_datamember.IndexOf('.') > 0)
			{
				int l_dot = a_datamember.LastIndexOf('.');
				l_table = ((DataSet)a_datasource).Tables[a_datamember.Substring(0, l_dot)];
				l_col = a_datamember.Substring(l_dot + 1);
			}
			if (l_table == null || l_col == null || !l_table.Columns.Contains(l_col)) return null;
			return l_table.Columns[l_col];
		}

		/// <summary>
		/// first table of an XML data set (embedded lookup setting files)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DataTable getDataTableFromFileStream(Stream a_stream)
		{
			DataSet l_ds = new DataSet();
			l_ds.ReadXml(a_stream);
			return l_ds.Tables[0];
		}

		/// <summary>
		/// value of a_key_col -> row
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IDictionary getFileSetting(DataTable a_table, string a_key_col)
		{
			IDictionary l_dict = new Hashtable();
			foreach (DataRow l_row in a_table.Rows) l_dict[l_row[a_key_col].ToString()] = l_row;
			return l_dict;
		}

		/// <summary>
		/// value of a_key_col -> IList of rows
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IDictionary getFileSettingList(DataTable a_table, string a_key_col)
		{
			IDictionary l_dict = new Hashtable();
			foreach (DataRow l_row in a_table.Rows)
			{
				string l_key = l_row[a_key_col].ToString();
				IList l_list = (IList)l_dict[l_key];
				if (l_list == null) l_dict[l_key] = l_list = new ArrayList();
				l_list.Add(l_row);
			}
			return l_dict;
		}

		/// <summary>
		/// a_table as CSV (header line of column names) into a_stream, which is closed
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void exportCsv(FileStream a_stream, DataTable a_table, Encoding a_encoding)
		{
			using (StreamWriter l_writer = new StreamWriter(a_stream, a_encoding))
			{
				string[] l_fields = new string[a_table.Columns.Count];
				for (int i = 0; i < l_fields.Length; i++) l_fields[i] = csvField(a_table.Columns[i].ColumnName);
				l_writer.WriteLine(string.Join(",", l_fields));
				foreach (DataRow l_row in a_table.Rows)
				{
					if (l_row.RowState == DataRowState.Deleted) continue;
					for (int i = 0; i < l_fields.Length; i++) l_fields[i] = csvField(toString(l_row[i]));
					l_writer.WriteLine(string.Join(",", l_fields));
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string csvField(string a_value)
		{
			if (a_value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0) return a_value;
			return "\"" + a_value.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// SYS_LOOKUP rows: column name = name_&lt;lang&gt; (name_eng when that is empty)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void processSysLookupTable(string a_lang, DataTable a_table)
		{
			if (!a_table.Columns.Contains("name")) a_table.Columns.Add("name", typeof(string));
			string l_col = "name_" + a_lang;
			foreach (DataRow l_row in a_table.Rows)
			{
				object l_name = a_table.Columns.Contains(l_col) ? l_row[l_col] : null;
				if (isEmpty(l_name) && a_table.Columns.Contains("name_eng")) l_name = l_row["name_eng"];
				l_row["name"] = toString(l_name);
			}
			a_table.AcceptChanges();
		}

		/// <summary>
		/// null for an empty condition, else replace parameter lookup_cond = a_condition
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SqlParameterRow lookupCondSqlParameterRow(string a_condition)
		{
			if (isEmpty(a_condition)) return null;
			SqlParameterRow l_row = new SqlParameterRow();
			l_row.addSqlReplaceParameter("lookup_cond", a_condition);
			return l_row;
		}
		#endregion

		#region files, XML, resources, types
		/// <summary>
		/// XmlSerializer from a file; FileNotFoundException escapes
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object readObjectFromXmlFile(string a_file, Type a_type)
		{
			using (FileStream l_stream = new FileStream(a_file, FileMode.Open, FileAccess.Read))
				return new XmlSerializer(a_type).Deserialize(l_stream);
		}

		/// <summary>
		/// XmlSerializer from text; a_default when the text is empty
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object readObjectFromXml(string a_xml, Type a_type, object a_default)
		{
			if (isEmpty(a_xml)) return a_default;
			using (StringReader l_reader = new StringReader(a_xml))
				return new XmlSerializer(a_type).Deserialize(l_reader);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void writeXmlFile(string a_file, object a_obj)
		{
			using (StreamWriter l_writer = new StreamWriter(a_file, false, Encoding.UTF8))
				new XmlSerializer(a_obj.GetType()).Serialize(l_writer, a_obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string toXml(object a_obj)
		{
			using (StringWriter l_writer = new StringWriter())
			{
				new XmlSerializer(a_obj.GetType()).Serialize(l_writer, a_obj);
				return l_writer.ToString();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] readBinaryFile(string a_file)
		{
			return File.ReadAllBytes(a_file);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void writeBinaryFile(string a_file, byte[] a_data)
		{
			File.WriteAllBytes(a_file, a_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void writeTextFile(string a_file, string a_text)
		{
			File.WriteAllText(a_file, a_text);
		}

		/// <summary>
		/// text of an embedded resource of lib.common (e.g. lib.util.EvaluatorTemplate.txt)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string readExecutingAssemblyTextFile(string a_name)
		{
			Stream l_stream = typeof(Library).Assembly.GetManifestResourceStream(a_name);
			if (l_stream == null) throw new FileNotFoundException("resource not found", a_name);
			using (StreamReader l_reader = new StreamReader(l_stream))
				return l_reader.ReadToEnd();
		}

		/// <summary>
		/// type by full name in the loaded assemblies; null when absent
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type getType(string a_name)
		{
			if (isEmpty(a_name)) return null;
			Type l_type = Type.GetType(a_name);
			if (l_type != null) return l_type;
			foreach (Assembly l_asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				l_type = l_asm.GetType(a_name);
				if (l_type != null) return l_type;
			}
			return null;
		}

		/// <summary>
		/// as getType; also loads the assembly of an assembly-qualified name
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type findType(string a_name)
		{
			Type l_type = getType(a_name);
			if (l_type == null && a_name != null && a_name.IndexOf(',') > 0) l_type = Type.GetType(a_name, false);
			return l_type;
		}

		/// <summary>
		/// deep copy of a serializable object
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object cloneObject(object a_obj)
		{
			return deserializeFromByteArray(serializeToByteArray(a_obj, false, false), false, false);
		}

		/// <summary>
		/// a_files_version: library name ("lib.common" or "lib.common.dll") -> server version text;
		/// throws VersionTooOldException when the loaded library of that name is older
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void checkVersion(IDictionary a_files_version)
		{
			if (a_files_version == null) return;
			foreach (DictionaryEntry l_entry in a_files_version)
			{
				string l_name = Regex.Replace(l_entry.Key.ToString(), @"\.(dll|exe)$", "", RegexOptions.IgnoreCase);
				Version l_server;
				if (!Version.TryParse(toString(l_entry.Value), out l_server)) continue;
				foreach (Assembly l_asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (!string.Equals(l_asm.GetName().Name, l_name, StringComparison.OrdinalIgnoreCase)) continue;
					Version l_client = l_asm.GetName().Version;
					if (l_client < l_server) throw new VersionTooOldException(l_name, l_server.ToString(), l_client.ToString());
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static AssemblyVersionInfo getAssemblyVersionInfo(Assembly a_assembly)
		{
			return new AssemblyVersionInfo(a_assembly);
		}
		#endregion

		#region messages
		private static Hashtable msgResources = new Hashtable();  // key -> (lang -> text)
		private static readonly Regex msgKeyPattern = new Regex(@"\[([^\[\]]+)\]");

		/// <summary>
		/// add or replace the text of a key in a language
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void addMsgResItem(MsgResItem a_item)
		{
			lock (msgResources)
			{
				Hashtable l_texts = (Hashtable)msgResources[a_item.key];
				if (l_texts == null) msgResources[a_item.key] = l_texts = new Hashtable();
				l_texts[a_item.lang] = a_item.text;
			}
		}

		/// <summary>
		/// text of a_key in a_lang, else in eng, else null
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string findMsg(string a_lang, string a_key)
		{
			lock (msgResources)
			{
				Hashtable l_texts = a_key == null ? null : (Hashtable)msgResources[a_key];
				if (l_texts == null) return null;
				string l_text = a_lang == null ? null : (string)l_texts[a_lang];
				return l_text != null ? l_text : (string)l_texts["eng"];
			}
		}

		/// <summary>
		/// message of a_key with {0}, {1}… replaced by a_values ("=Key" and "[Key]" values are
		/// localised first); a missing key shows the key (and the values)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string msg(string a_lang, string a_key, params string[] a_values)
		{
			string l_text = findMsg(a_lang, a_key);
			string[] l_values = a_values == null ? new string[0] : new string[a_values.Length];
			for (int i = 0; i < l_values.Length; i++) l_values[i] = getLocalizedString(a_lang, a_values[i]);
			if (l_text == null)
				return l_values.Length == 0 ? a_key : a_key + " (" + string.Join(", ", l_values) + ")";
			for (int i = 0; i < l_values.Length; i++) l_text = l_text.Replace("{" + i + "}", l_values[i]);
			return l_text;
		}

		/// <summary>
		/// "=Key" -> text of Key; "[Key] rest" -> each [Key] replaced; other text unchanged
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string getLocalizedString(string a_lang, string a_text)
		{
			if (isEmpty(a_text)) return a_text;
			if (a_text.StartsWith("=")) return msg(a_lang, a_text.Substring(1));
			if (a_text.IndexOf('[') < 0) return a_text;
			return msgKeyPattern.Replace(a_text, delegate(Match m) { return msg(a_lang, m.Groups[1].Value); });
		}

		/// <summary>
		/// AppException: its message with its values; other exceptions: Message
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string getLocalizedExceptionMessage(string a_lang, Exception a_e)
		{
			AppException l_app = a_e as AppException;
			if (l_app == null && a_e != null) l_app = a_e.InnerException as AppException;
			if (l_app != null) return msg(a_lang, l_app.getReskey(), l_app.getValues());
			return a_e == null ? "" : a_e.Message;
		}
		#endregion

		#region WinForms
		/// <summary>
		/// a_root and all controls nested in it
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IList findControlsByTag(Control a_root)
		{
			return findControlsByTag(a_root, null);
		}

		/// <summary>
		/// a_root and the nested controls whose Tag is a_tag (all when a_tag is null)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IList findControlsByTag(Control a_root, string a_tag)
		{
			IList l_list = new ArrayList();
			addControlsByTag(a_root, a_tag, l_list);
			return l_list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void addControlsByTag(Control a_ctrl, string a_tag, IList a_list)
		{
			if (a_tag == null || a_tag.Equals(a_ctrl.Tag)) a_list.Add(a_ctrl);
			foreach (Control l_child in a_ctrl.Controls) addControlsByTag(l_child, a_tag, a_list);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void setControlsVisible(Control a_root, string a_tag, bool a_visible)
		{
			foreach (Control l_ctrl in findControlsByTag(a_root, a_tag))
				if (l_ctrl != a_root) l_ctrl.Visible = a_visible;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void setControlsEnabled(Control a_root, string a_tag, bool a_enabled)
		{
			foreach (Control l_ctrl in findControlsByTag(a_root, a_tag))
				if (l_ctrl != a_root) l_ctrl.Enabled = a_enabled;
		}

		/// <summary>
		/// "Ctrl+Shift+Alt+Key"; Keys.None -> ""
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string keyCodeToText(Keys a_keys)
		{
			StringBuilder l_sb = new StringBuilder();
			if ((a_keys & Keys.Control) != 0) joinString(l_sb, "+", "Ctrl");
			if ((a_keys & Keys.Shift) != 0) joinString(l_sb, "+", "Shift");
			if ((a_keys & Keys.Alt) != 0) joinString(l_sb, "+", "Alt");
			Keys l_code = a_keys & Keys.KeyCode;
			if (l_code != Keys.None && l_code != Keys.ControlKey && l_code != Keys.ShiftKey && l_code != Keys.Menu)
				joinString(l_sb, "+", l_code.ToString());
			return l_sb.ToString();
		}

		/// <summary>
		/// "name;size;style" (invariant size)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string convertFontToString(Font a_font)
		{
			if (a_font == null) return null;
			return a_font.Name + ";" + a_font.Size.ToString(CultureInfo.InvariantCulture) + ";" + a_font.Style;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Font convertStringToFont(string a_text)
		{
			if (isEmpty(a_text)) return null;
			string[] l_parts = a_text.Split(';');
			FontStyle l_style = l_parts.Length > 2 ? (FontStyle)Enum.Parse(typeof(FontStyle), l_parts[2]) : FontStyle.Regular;
			return new Font(l_parts[0], float.Parse(l_parts[1], CultureInfo.InvariantCulture), l_style);
		}

		/// <summary>
		/// send through a_smtp ("host" or "host:port"); a_user_pwd "user/password" (empty: no login);
		/// a_security_mode SSL or TLS: encrypted connection
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void sendEmail(string a_smtp, string a_user_pwd, string a_security_mode, MailMessage a_msg)
		{
			string[] l_host = a_smtp.Split(':');
			SmtpClient l_client = l_host.Length > 1 ? new SmtpClient(l_host[0].Trim(), toInt(l_host[1])) : new SmtpClient(l_host[0].Trim());
			if (!isEmpty(a_user_pwd))
			{
				int l_sep = a_user_pwd.IndexOf('/');
				l_client.Credentials = l_sep < 0 ? new NetworkCredential(a_user_pwd, "") : new NetworkCredential(a_user_pwd.Substring(0, l_sep), a_user_pwd.Substring(l_sep + 1));
			}
			string l_mode = toString(a_security_mode).Trim().ToUpper();
			l_client.EnableSsl = l_mode == "SSL" || l_mode == "TLS";
			if (a_msg.Body == null) a_msg.Body = "";   // Mono's SmtpClient refuses attachments beside a null body
			l_client.Send(a_msg);
		}
		#endregion
	}
}
