using System;
using lib.data;

namespace lib.info
{
	/// <summary>
	/// report request
	/// </summary>
	[Serializable]
	public class ReportParam
	{
		/// <summary>
		/// rpt: report document; dataset, EXCEL: serialized DataSet (compressed, not encrypted)
		/// </summary>
		public enum ExportFormat { rpt, dataset, EXCEL }

		public string reportKey;
		public string reportClassName;
		public string funcCode;
		public string reportTitle;
		public string reportLanguage;
		public string reportSortName;
		public string reportCriteria;
		public string companyName;
		public ParameterRow reportParam = new ParameterRow();
		public ExportFormat exportFormat = ExportFormat.rpt;
	}
}
