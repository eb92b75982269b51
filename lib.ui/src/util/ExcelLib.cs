/*
 * Excel (.xls) export of report data: a sheet per table with a header row of column captions and the
 * rows below it, then the caller's formatter, then saved; and the layout with a header block (company,
 * title, print time and user, criteria, report id) above the table for the cash and stock position reports.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

namespace lib.util
{
	public static class ExcelLib
	{
		public delegate void ExcelFileFormatter(ExcelFile a_excel);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void exportToExcel(DataSet a_data, string a_file, ExcelFileFormatter a_formatter)
		{
			ExcelFile l_excel = new ExcelFile();
			foreach (DataTable l_table in a_data.Tables) {
				writeTable(l_excel.Worksheets.Add(l_table.TableName), 0, l_table);
			}
			if (a_formatter != null)
				a_formatter(l_excel);
			l_excel.SaveXls(a_file);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void exportToExcel_RptCaccCashPosition(DataTable a_table, string a_file, string a_company_name, string a_report_title, string a_print_date_time, string a_export_user, string a_report_criteria, string a_report_id)
		{
			exportToExcelWithHeader(a_table, a_file, a_company_name, a_report_title, a_print_date_time, a_export_user, a_report_criteria, a_report_id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void exportToExcel_RptCaccStockPosition(DataTable a_table, string a_file, string a_company_name, string a_report_title, string a_print_date_time, string a_export_user, string a_report_criteria, string a_report_id)
		{
			exportToExcelWithHeader(a_table, a_file, a_company_name, a_report_title, a_print_date_time, a_export_user, a_report_criteria, a_report_id);
		}

		// Company and title in bold, then print time with the user, the criteria and the report id; a blank row; the table.
		private static void exportToExcelWithHeader(DataTable a_table, string a_file, string a_company_name, string a_report_title, string a_print_date_time, string a_export_user, string a_report_criteria, string a_report_id)
		{
			ExcelFile l_excel = new ExcelFile();
			ExcelWorksheet l_sheet = l_excel.Worksheets.Add(a_table.TableName);
			string[] l_header = { a_company_name, a_report_title, a_print_date_time + a_export_user, a_report_criteria, a_report_id };
			for (int i = 0; i < l_header.Length; i++) {
				l_sheet.Cells[i, 0].Value = l_header[i];
			}
			l_sheet.Cells[0, 0].Style.Font.Weight = ExcelFont.BoldWeight;
			l_sheet.Cells[1, 0].Style.Font.Weight = ExcelFont.BoldWeight;
			writeTable(l_sheet, l_header.Length + 1, a_table);
			l_excel.SaveXls(a_file);
		}

		private static void writeTable(ExcelWorksheet a_sheet, int a_row, DataTable a_table)
		{
			for (int c = 0; c < a_table.Columns.Count; c++) {
				a_sheet.Cells[a_row, c].Value = a_table.Columns[c].Caption;
			}
			for (int r = 0; r < a_table.Rows.Count; r++) {
				for (int c = 0; c < a_table.Columns.Count; c++) {
					object l_value = a_table.Rows[r][c];
					a_sheet.Cells[a_row + 1 + r, c].Value = l_value == DBNull.Value ? null : l_value;
				}
			}
		}
	}
}
