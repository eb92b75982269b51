/*
 * Excel export of report data: lib.util.ExcelLib with UIViewReport's own formatter, read back through NPOI.
 */
using System.Data;
using System.IO;
using lib.info;
using lib.ui.appform;
using lib.util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace tests
{
	/// <summary>
	/// Runs in the same xUnit collection as the UI tests, so it never runs in parallel with them.
	/// </summary>
	[Collection("WinForms")]
	public class ExcelLibTests
	{
		[Fact]
		public void exportToExcel_writes_a_sheet_per_table_under_the_report_header()
		{
			DataSet l_data = new DataSet();
			DataTable l_cash = l_data.Tables.Add("cash");
			l_cash.Columns.Add("ccy");
			l_cash.Columns.Add("amount", typeof(decimal));
			l_cash.Rows.Add("HKD", 1250.5m);
			// A null amount, which must leave its cell empty rather than write a zero.
			l_cash.Rows.Add("USD", null);
			DataTable l_stock = l_data.Tables.Add("stock");
			l_stock.Columns.Add("code");
			l_stock.Rows.Add("0005");

			ReportData l_report = new ReportData();
			l_report.reportParam = new ReportParam();
			l_report.reportParam.reportTitle = "Cash Position";
			l_report.reportParam.reportCriteria = "Date: 2026-12-18";
			UIViewReport.ReportExcelFormatter l_formatter = new UIViewReport.ReportExcelFormatter(l_report);
			string l_file = Path.Combine(Path.GetTempPath(), "ExcelLibTests.xls");

			// The export calls the formatter through the ExcelFileFormatter delegate, so the
			// report title and criteria head every sheet.
			ExcelLib.exportToExcel(l_data, l_file, new ExcelLib.ExcelFileFormatter(l_formatter.formatReportExcel));

			HSSFWorkbook l_book;
			// The stream is closed before the file is deleted; the workbook is already fully read
			// into memory.
			using (FileStream l_stream = File.OpenRead(l_file)) {
				l_book = new HSSFWorkbook(l_stream);
			}
			File.Delete(l_file);
			// One sheet per table, named after the table: "cash" and "stock".
			Assert.Equal(2, l_book.NumberOfSheets);
			ISheet l_sheet = l_book.GetSheet("cash");
			ICell l_title = l_sheet.GetRow(0).GetCell(0);
			Assert.Equal("Cash Position", l_title.StringCellValue);
			Assert.True(l_title.CellStyle.GetFont(l_book).IsBold);
			// Rows 0 to 2 hold the title, a blank row and the criteria; row 3 holds the column
			// names and the data starts at row 4.
			Assert.Null(l_sheet.GetRow(1));
			Assert.Equal("Date: 2026-12-18", l_sheet.GetRow(2).GetCell(0).StringCellValue);
			Assert.Equal("amount", l_sheet.GetRow(3).GetCell(1).StringCellValue);
			Assert.Equal(1250.5, l_sheet.GetRow(4).GetCell(1).NumericCellValue);
			// The second cash row, with the null amount, has no cell in the amount column.
			Assert.Null(l_sheet.GetRow(5).GetCell(1));
			Assert.Equal("0005", l_book.GetSheet("stock").GetRow(4).GetCell(0).StringCellValue);
			Assert.Equal("Cash Position", l_book.GetSheet("stock").GetRow(0).GetCell(0).StringCellValue);
		}
	}
}
