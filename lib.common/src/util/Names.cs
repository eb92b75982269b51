/*
 * Reads three language names (eng, big5, gb) from XML through Library and looks one up by language
 * key, falling back to a default the caller gives. getName builds a Names from the XML, turns it
 * into a dictionary keyed by those three field names, and returns the entry for the requested key.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace lib.util
{
    public class Names
    {
        public String eng;
        public String big5;
        public String gb;

        public Names()
        {

        }

        public Names(string a_xml)
        {
            // Passes this as an argument; the three fields are then copied from whatever object
            // the call returns.
            Names names = (Names)Library.readObjectFromXml(a_xml, typeof(Names), this);

            this.eng = names.eng;
            this.big5 = names.big5;
            this.gb = names.gb;
        }

        public IDictionary toDictionary()
        {
            IDictionary dict = new Hashtable();
            dict["eng"] = this.eng;
            dict["big5"] = this.big5;
            dict["gb"] = this.gb;
            return dict;
        }

        public String toXml()
        {
            return Library.toXml(this);
        }

        /// <summary>
        /// Will return matched lang name. If not found, will return the default name.
        /// </summary>
        public static String getName(String a_xml, String a_lang, String a_default_name)
        {
            Names names = new Names(a_xml);
            IDictionary nameDict = names.toDictionary();
            if (Library.isEmpty(a_lang))
            {
                return a_default_name;
            }
            // A key other than eng, big5 or gb, such as "fr", gets null from the Hashtable, so it
            // also falls back to a_default_name.
            String name = (String)nameDict[a_lang];
            if (!Library.isEmpty(name))
            {
                return name;
            }

            return a_default_name;
        }
    }
}
