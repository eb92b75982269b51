/*
 * Named SQL parameters (name -> value) sent with a SQL key to the DB engine. toDataString gives
 * the same text for the same names and values in any order; DBEngineCache uses it in cache keys.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Runtime.CompilerServices;
using lib.util;

namespace lib.data
{
    /// <summary>
    /// Marked Serializable, so a whole row of names and values can be serialized and sent to the DB
    /// engine; every value put in it has to be serializable as well.
    /// </summary>
    [Serializable]
    public class ParameterRow
    {
        /// <summary>
        /// Keys are parameter names, compared case-sensitively by the Hashtable's default string
        /// equality; adding a name again replaces its value.
        /// </summary>
        private Hashtable parameters = new Hashtable();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addParameter(string a_name, object a_value)
        {
            // DBNull is stored as plain null, so a value copied from an empty DataRow cell and one
            // added by addNullParameter are the same, and both print as (null) in toDataString.
            parameters[a_name] = (a_value == DBNull.Value ? null : a_value);
        }

        /// <summary>
        /// add all parameters of a_row (nothing when null)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addParameter(ParameterRow a_row)
        {
            // Values are copied by name, so a name present in both rows takes a_row's value;
            // a_row's values already had DBNull mapped to null when they were added.
            if (a_row == null) return;
            foreach (DictionaryEntry e in a_row.parameters)
                parameters[e.Key] = e.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addNullParameter(string a_name)
        {
            // The name is present afterwards, so containsParameter is true, but its value is null.
            parameters[a_name] = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void removeParameter(string a_name)
        {
            // Removing a name that is not present does nothing.
            parameters.Remove(a_name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int getParameterCount()
        {
            return parameters.Count;
        }

        /// <summary>
        /// parameter names, sorted
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] getParameterNames()
        {
            // A new array is built on each call, so callers may change it without touching the
            // row.
            return sortedNames(parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string[] sortedNames(Hashtable a_table)
        {
            string[] l_names = new string[a_table.Count];
            a_table.Keys.CopyTo(l_names, 0);
            // The ordinal sort ignores the current culture and the Hashtable's bucket order; for
            // example "b", "A", "a" always come out as A, a, b.
            Array.Sort(l_names, StringComparer.Ordinal);
            return l_names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool containsParameter(string a_name)
        {
            // Unlike the indexer, this tells a name stored with a null value apart from an absent
            // name.
            return parameters.ContainsKey(a_name);
        }

        /// <summary>
        /// value of a parameter (null when absent or null)
        /// </summary>
        public object this[string a_name]
        {
            // A missing name gives null here rather than an exception; call containsParameter when
            // that difference matters.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return parameters[a_name]; }
            // The setter goes through addParameter, so assigning DBNull.Value stores null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { addParameter(a_name, value); }
        }

        /// <summary>
        /// name=value pairs sorted by name; DateTime with milliseconds, null as (null)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string toDataString()
        {
            StringBuilder l_sb = new StringBuilder();
            // Names are taken in sorted order, so the pairs appear in the same order for equal
            // contents.
            foreach (string l_name in getParameterNames())
                Library.joinString(l_sb, ";", l_name + "=" + valueToDataString(parameters[l_name]));
            return l_sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string valueToDataString(object a_value)
        {
            if (a_value == null) return "(null)";
            // Milliseconds are kept, so two times in the same second give different text.
            if (a_value is DateTime) return ((DateTime)a_value).ToString("yyyy-MM-dd HH:mm:ss.fff");
            // Invariant culture keeps numbers culture-free: 1.5 prints as [1.5] on any client.
            string l_text = Convert.ToString(a_value, System.Globalization.CultureInfo.InvariantCulture);
            // Each value is bracketed and any "]" inside it doubled, so the text "(null)" prints
            // as [(null)] and cannot match a real null, and "a]b" prints as [a]]b].
            return "[" + l_text.Replace("]", "]]") + "]";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ParameterRow createParameterRow(DataRow a_row)
        {
            // Uses the current values of the row.
            return createParameterRow(a_row, true);
        }

        /// <summary>
        /// one parameter per column of a_row; a_current: current values, else the original ones
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ParameterRow createParameterRow(DataRow a_row, bool a_current)
        {
            ParameterRow l_param = new ParameterRow();
            // Each column becomes a parameter with the column's exact name.
            foreach (DataColumn l_col in a_row.Table.Columns)
                l_param.addParameter(l_col.ColumnName, getRowValue(a_row, l_col.ColumnName, a_current));
            return l_param;
        }

        /// <summary>
        /// one parameter per listed column ("seq, upload_files")
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ParameterRow createParameterRow(DataRow a_row, string a_columns, bool a_current)
        {
            ParameterRow l_param = new ParameterRow();
            // Names are split on commas and trimmed, and empty pieces are skipped, so "seq,
            // upload_files," gives seq and upload_files; a name that is not a column makes the
            // DataRow indexer throw.
            foreach (string l_col in a_columns.Split(','))
            {
                string l_name = l_col.Trim();
                if (l_name.Length > 0) l_param.addParameter(l_name, getRowValue(a_row, l_name, a_current));
            }
            return l_param;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object getRowValue(DataRow a_row, string a_col, bool a_current)
        {
            DataRowVersion l_ver = a_current ? DataRowVersion.Current : DataRowVersion.Original;
            // An added row has no Original version and a deleted row has no Current one, so the
            // version that exists is used instead: a new row read with a_current false gives its
            // current values, and a deleted row read with a_current true gives its original ones.
            if (!a_row.HasVersion(l_ver)) l_ver = a_row.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : DataRowVersion.Original;
            return a_row[a_col, l_ver];
        }
    }
}
