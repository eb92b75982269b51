/*
 * Fills {name} place holders of a template from a dictionary, from the columns of a DataRow, or
 * with a date in the format the place holder names ({yyyyMMdd}). A place holder with no value,
 * and every other brace (C# source), is left as it is, so templates can be filled in steps.
 */
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace lib.convert
{
	public class TemplateConvertor
	{
		private static readonly Regex namePattern = new Regex(@"\{([A-Za-z_][A-Za-z0-9_.]*)\}");
		private static readonly Regex datePattern = new Regex(@"\{([yMdHhmsft][yMdHhmsftz _:/.\-]*)\}");

		/// <summary>
		/// {key} -> a_values[key]; keys not in a_values stay
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string convertTemplate(string a_template, IDictionary a_values)
		{
			if (a_template == null) return null;
			return namePattern.Replace(a_template, delegate(Match m) {
				string l_key = m.Groups[1].Value;
				return a_values.Contains(l_key) ? Convert.ToString(a_values[l_key]) : m.Value;
			});
		}

		/// <summary>
		/// {column} -> value of that column of a_row; other names stay
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string convertTemplate(string a_template, DataRow a_row)
		{
			if (a_template == null) return null;
			return namePattern.Replace(a_template, delegate(Match m) {
				string l_col = m.Groups[1].Value;
				return a_row.Table.Columns.Contains(l_col) ? Convert.ToString(a_row[l_col]) : m.Value;
			});
		}

		/// <summary>
		/// {format} -> a_date.ToString(format), for date/time formats such as {yyyyMMdd} or {MMMyy}
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string convertTemplate(string a_template, DateTime a_date)
		{
			if (a_template == null) return null;
			return datePattern.Replace(a_template, delegate(Match m) {
				return a_date.ToString(m.Groups[1].Value);
			});
		}
	}
}
