using System;
using System.Data;

namespace lib.info
{
	/// <summary>
	/// criteria (caption, col_name, chk_value, data_type, where_cond, lookup_key, in_list, default)
	/// and sort names (name) of a report
	/// </summary>
	[Serializable]
	public class ReportCriteria
	{
		public DataTable reportParam;
		public DataTable reportSort;
	}
}
