using System.Data;

namespace lib.convert
{
	/// <summary>
	/// templates of a file's header, detail lines (one per row of dataTable) and footer; null ones are skipped
	/// </summary>
	public class FileTemplateConvertorParams
	{
		public string headerTemplate;
		public string detailTemplate;
		public string footerTemplate;
		public DataTable dataTable;
	}
}
