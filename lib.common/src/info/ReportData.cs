using System;

namespace lib.info
{
	/// <summary>
	/// report result: the document (or serialized DataSet) and the data it was made from
	/// </summary>
	[Serializable]
	public class ReportData
	{
		public byte[] data;
		public object datasource;
		public bool isNoData;
		public ReportParam reportParam;
		public string savedFileName;
	}
}
