/*
 * Parses a delimited string such as "a=1,b=2" into a StringDictionary of settings, lets callers
 * read and set them by key, merges another set on top, and writes them back out using the same
 * delimiter.
 */
using System;
using System.Collections.Specialized;
using System.Text;

namespace lib.util
{
    public class NameValuePairs
    {
        public NameValuePairs():this(null)
        {
        }

        public NameValuePairs(String a_str):this(a_str, ',')
        {
        }

        private char token = ',';
        /// <summary>
        /// StringDictionary stores keys in lowercase, so lookups ignore case and ToString writes
        /// lowercase keys.
        /// </summary>
        private StringDictionary values = new StringDictionary();

        public NameValuePairs(String a_str, char a_token)
        {
            token = a_token;
            initValues(a_str);
        }
        
        public void initValues(String a_str)
        {
            initValues(a_str, token);
        }

        public void initValues(String a_str, char a_token)
        {
            // Parsing replaces all earlier entries. With ',' the string "a=1,b=2,c,d=x=y" keeps
            // a→1 and b→2, while "c" and "d=x=y" are dropped because they do not split into
            // exactly two parts. A repeated key keeps its last value.
            values.Clear();
            if (!Library.isEmpty(a_str))
            {
                foreach (String item in a_str.Split(a_token))
                {
                    String[] keyValue = item.Split('=');
                    if (keyValue.Length == 2)
                    {
                        values[keyValue[0]] = keyValue[1];
                    }
                }
            }
        }

        public String this[String a_key]
        {
            get
            {
                return values[a_key];
            }
            set
            {
                values[a_key] = value;
            }
        }

        public void mergeValues(NameValuePairs a_new_pairs)
        {
            // Keys from a_new_pairs overwrite matching keys here, and keys found only here are
            // kept.
            foreach (String key in a_new_pairs.values.Keys)
            {
                this[key] = a_new_pairs[key];
            }
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            int nameValueIndex = 0;
            foreach (String key in values.Keys)
            {
                if (nameValueIndex > 0)
                {
                    sb.Append(token);
                }
                sb.Append(key).Append("=").Append(this[key]);
                nameValueIndex++;
            }
            return sb.ToString();
        }
    }
}
