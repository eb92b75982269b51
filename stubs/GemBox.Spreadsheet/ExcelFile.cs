/*
 * Stand-in for the vendor's GemBox.Spreadsheet library: a workbook held in memory (sheets, rows,
 * cells with a value and a bold/normal font weight) and written as a real .xls (BIFF8) through NPOI HSSF.
 * Only the members the program and lib.util.ExcelLib call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace GemBox.Spreadsheet
{
	public class ExcelFile
	{
		private readonly ExcelWorksheetCollection worksheets = new ExcelWorksheetCollection();

		public ExcelWorksheetCollection Worksheets
		{
			get { return worksheets; }
		}

		public void SaveXls(string a_file)
		{
			HSSFWorkbook l_book = new HSSFWorkbook();
			Dictionary<string, ICellStyle> l_styles = new Dictionary<string, ICellStyle>();
			foreach (ExcelWorksheet l_sheet in worksheets) {
				ISheet l_out = l_book.CreateSheet(WorkbookUtil.CreateSafeSheetName(l_sheet.Name));
				for (int r = 0; r < l_sheet.Rows.Count; r++) {
					IList<ExcelCell> l_cells = l_sheet.Rows[r].cells;
					IRow l_row = null;
					for (int c = 0; c < l_cells.Count; c++) {
						ExcelCell l_cell = l_cells[c];
						if (l_cell.Value == null && l_cell.Style.Font.Weight == ExcelFont.NormalWeight)
							continue;
						if (l_row == null)
							l_row = l_out.CreateRow(r);
						writeCell(l_book, l_styles, l_row.CreateCell(c), l_cell);
					}
				}
			}
			using (FileStream l_stream = new FileStream(a_file, FileMode.Create, FileAccess.Write)) {
				l_book.Write(l_stream);
			}
		}

		private static void writeCell(HSSFWorkbook a_book, Dictionary<string, ICellStyle> a_styles, ICell a_out, ExcelCell a_cell)
		{
			object l_value = a_cell.Value;
			bool l_date = l_value is DateTime;
			if (l_value is string)
				a_out.SetCellValue((string)l_value);
			else if (l_value is bool)
				a_out.SetCellValue((bool)l_value);
			else if (l_date)
				a_out.SetCellValue((DateTime)l_value);
			else if (l_value is byte || l_value is short || l_value is int || l_value is long || l_value is float || l_value is double || l_value is decimal)
				a_out.SetCellValue(Convert.ToDouble(l_value));
			else if (l_value != null)
				a_out.SetCellValue(l_value.ToString());

			// A weight of 700 or more is written as plain bold and any lower weight as normal, so
			// only two weights reach the file, whereas a BIFF8 font record can keep the weight as
			// set.
			bool l_bold = a_cell.Style.Font.Weight >= ExcelFont.BoldWeight;
			if (!l_bold && !l_date)
				return;
			string l_key = l_bold + "/" + l_date;
			ICellStyle l_style;
			if (!a_styles.TryGetValue(l_key, out l_style)) {
				l_style = a_book.CreateCellStyle();
				if (l_date)
					l_style.DataFormat = a_book.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm:ss");
				if (l_bold) {
					IFont l_font = a_book.CreateFont();
					l_font.IsBold = true;
					l_style.SetFont(l_font);
				}
				a_styles[l_key] = l_style;
			}
			a_out.CellStyle = l_style;
		}
	}

	public class ExcelWorksheetCollection : CollectionBase
	{
		public ExcelWorksheet Add(string a_name)
		{
			ExcelWorksheet l_sheet = new ExcelWorksheet(a_name);
			List.Add(l_sheet);
			return l_sheet;
		}

		public ExcelWorksheet this[int a_index]
		{
			get { return (ExcelWorksheet)List[a_index]; }
		}
	}

	public class ExcelWorksheet
	{
		private readonly string name;
		private readonly ExcelRowCollection rows = new ExcelRowCollection();
		private readonly CellRange cells;

		internal ExcelWorksheet(string a_name)
		{
			name = a_name;
			cells = new CellRange(rows);
		}

		public string Name
		{
			get { return name; }
		}

		public ExcelRowCollection Rows
		{
			get { return rows; }
		}

		public CellRange Cells
		{
			get { return cells; }
		}
	}

	public class ExcelRowCollection
	{
		internal readonly List<ExcelRow> rows = new List<ExcelRow>();

		public int Count
		{
			get { return rows.Count; }
		}

		// A row that is asked for exists from then on, with the empty rows before it.
		public ExcelRow this[int a_index]
		{
			get {
				while (rows.Count <= a_index)
					rows.Add(new ExcelRow(this));
				return rows[a_index];
			}
		}
	}

	public class ExcelRow
	{
		private readonly ExcelRowCollection owner;
		internal readonly List<ExcelCell> cells = new List<ExcelCell>();

		internal ExcelRow(ExcelRowCollection a_owner)
		{
			owner = a_owner;
		}

		// Inserts a_count empty rows before this one; this row and the ones below move down.
		public void InsertEmpty(int a_count)
		{
			int l_index = owner.rows.IndexOf(this);
			for (int i = 0; i < a_count; i++)
				owner.rows.Insert(l_index, new ExcelRow(owner));
		}

		internal ExcelCell cell(int a_column)
		{
			while (cells.Count <= a_column)
				cells.Add(new ExcelCell());
			return cells[a_column];
		}
	}

	public class CellRange
	{
		private readonly ExcelRowCollection rows;

		internal CellRange(ExcelRowCollection a_rows)
		{
			rows = a_rows;
		}

		public ExcelCell this[int a_row, int a_column]
		{
			get { return rows[a_row].cell(a_column); }
		}
	}

	public class ExcelCell
	{
		private readonly CellStyle style = new CellStyle();

		public object Value { get; set; }

		public CellStyle Style
		{
			get { return style; }
		}
	}

	public class CellStyle
	{
		private readonly ExcelFont font = new ExcelFont();

		public ExcelFont Font
		{
			get { return font; }
		}
	}

	public class ExcelFont
	{
		public const int NormalWeight = 400;
		public const int BoldWeight = 700;

		private int weight = NormalWeight;

		public int Weight
		{
			get { return weight; }
			set { weight = value; }
		}
	}
}
