/*
 * Replace parameters of a SQL text ({table_name} -> value) and how a lookup finds its rows.
 * toDataString holds both, so lookups that differ in either get different cache keys.
 */
using System;
using System.Collections;
using System.Text;
using System.Runtime.CompilerServices;
using lib.util;

namespace lib.data
{
    [Serializable]
    public class SqlParameterRow
    {
        /// <summary>
        /// lookup by code value, by display text, or by either
        /// </summary>
        public enum LookupGenerateMode { CODE, TEXT, Or }

        public LookupGenerateMode lookupGenerateMode = LookupGenerateMode.CODE;
        private Hashtable replaceParameters = new Hashtable();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SqlParameterRow() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addSqlReplaceParameter(string a_key, string a_value)
        {
            replaceParameters[a_key] = a_value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getSqlReplaceParameter(string a_key)
        {
            return (string)replaceParameters[a_key];
        }

        /// <summary>
        /// replace parameter keys, sorted
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] getSqlReplaceParameterNames()
        {
            return ParameterRow.sortedNames(replaceParameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string toDataString()
        {
            StringBuilder l_sb = new StringBuilder("mode=" + lookupGenerateMode);
            foreach (string l_name in getSqlReplaceParameterNames())
                Library.joinString(l_sb, ";", l_name + "=" + ParameterRow.valueToDataString(replaceParameters[l_name]));
            return l_sb.ToString();
        }
    }
}
