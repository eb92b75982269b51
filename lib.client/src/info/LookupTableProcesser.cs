/*
 * Default source of the lookup definitions that ClientInfo reads. It loads two XML tables embedded
 * as resources beside the concrete type. It also offers virtual hooks that a subclass can override
 * to post-process lookup rows or to change how default parameter strings are resolved.
 */
using System;
using System.Data;
using System.Reflection;
using lib.util;
using System.IO;

namespace lib.info
{
	public class LookupTableProcesser
  {
     public virtual void processLookupTable(string a_lookup_key, DataTable a_table) {
     }

     public virtual DataTable getLookupDataTable() {
        // The resource name comes from this.GetType(), so a subclass in another assembly or
        // namespace must embed its own lookup_client.xml there.
        Stream tmp_stream = this.GetType().Assembly.GetManifestResourceStream(this.GetType().Namespace + "." + "lookup_client.xml");
        DataTable tmp_table = Library.getDataTableFromFileStream(tmp_stream);
        return tmp_table;
     }
     public virtual DataTable getLookupParamDataTable() {
        Stream tmp_stream = this.GetType().Assembly.GetManifestResourceStream(this.GetType().Namespace + "." + "lookup_param.xml");
        return Library.getDataTableFromFileStream(tmp_stream);
     }
     /// <summary>
     /// For data type D, SYSDATE-7 gives the server date minus seven days as yyyy-MM-dd HH:mm:ss,
     /// and MTHBEGIN on the 15th steps back 14 days to the 1st, keeping the time; other D values
     /// give null, and any other data type returns a_default unchanged.
     /// </summary>
     public virtual string getLookupParamDefaultString(string a_data_type, string a_default) {
        if( a_data_type == "N") {
           return a_default;
        } else if( a_data_type == "D") {
           if( a_default == "SYSDATE") {
               DateTime tmp_date = ClientLib.getServerSysDate();
               return tmp_date.ToString("yyyy-MM-dd HH:mm:ss");
           } else if( a_default.StartsWith("SYSDATE-") ) {
               int tmp_day = Library.toInt( a_default.Substring("SYSDATE-".Length));
               DateTime tmp_date = ClientLib.getServerSysDate();
               DateTime tmp_date2 = tmp_date.AddDays(-tmp_day);
               return tmp_date2.ToString("yyyy-MM-dd HH:mm:ss");
           } else if( a_default == "MTHBEGIN") {
               DateTime tmp_date = ClientLib.getServerSysDate();
               return tmp_date.AddDays(-tmp_date.Day + 1).ToString("yyyy-MM-dd HH:mm:ss");
           } else {
              return null;
           }
        } else {
           return a_default;
        }
     }
  }
}
