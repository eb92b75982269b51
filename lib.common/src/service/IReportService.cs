/*
 * Report contract: reports come from a ReportParam, or from a SQL key with a parameter row, and
 * files and directories are listed, found, downloaded or uploaded by name.
 */
using lib.data;
using lib.info;

namespace lib.service
{
	public interface IReportService : IService
	{
		ReportData getReport(ReportParam a_param);
		ReportData getReport(string a_sqlkey, ParameterRow a_param_row, ReportParam a_param);
		byte[] downloadFile(string a_tempfile_type, string a_filename);
		byte[] findFirstFile(string[] a_filenames);
		string[] getDirectories(string a_path, string a_pattern);
		string[] getFiles(string a_path, string a_pattern);
		void uploadFile(byte[] a_data, string a_tempfile_type, string a_dest_filename);
		string runFoxScript(string a_command, ParameterRow a_param);
	}
}
