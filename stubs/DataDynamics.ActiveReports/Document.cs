/*
 * Stand-in for the vendor's ActiveReports document: no report engine, only a finished document made
 * of pages of text lines, in the project's own format that the stand-in report service writes
 * (UTF-8 text; line 1 "RPTDOC 1"; each page starts with a line "PAGE", its text lines follow).
 * Loads and saves that format, draws a page with GDI+ (shared by the viewer, printing and the image
 * exports) and prints through PrintDocument. Only the members the program calls, plus what the stand-in needs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DataDynamics.ActiveReports.Document
{
	public class Page
	{
		private readonly List<string> lines = new List<string>();

		public List<string> Lines
		{
			get { return lines; }
		}
	}

	public class Document
	{
		public const string FormatHeader = "RPTDOC 1";
		public const string PageMark = "PAGE";

		// A page is drawn in hundredths of an inch on A4 paper.
		internal const int PageWidth = 827;
		internal const int PageHeight = 1169;
		private const int Margin = 50;

		private readonly List<Page> pages = new List<Page>();
		private string name;
		private PrinterSettings printerSettings = new PrinterSettings();
		private float fontSize;

		internal event EventHandler Loaded;

		public Document(string a_name)
		{
			name = a_name;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public List<Page> Pages
		{
			get { return pages; }
		}

		public void Load(Stream a_stream)
		{
			StreamReader l_reader = new StreamReader(a_stream, new UTF8Encoding(false));
			if (l_reader.ReadLine() != FormatHeader)
				throw new FormatException("Not a report document (" + FormatHeader + " expected)");
			pages.Clear();
			string l_line;
			while ((l_line = l_reader.ReadLine()) != null) {
				if (l_line == PageMark)
					pages.Add(new Page());
				else if (pages.Count == 0)
					throw new FormatException("Report document text before the first " + PageMark + " line");
				else
					pages[pages.Count - 1].Lines.Add(l_line);
			}
			fontSize = 0;
			if (Loaded != null)
				Loaded(this, EventArgs.Empty);
		}

		public void Load(string a_file)
		{
			using (FileStream l_stream = File.OpenRead(a_file)) {
				Load(l_stream);
			}
		}

		public void Save(string a_file)
		{
			using (StreamWriter l_writer = new StreamWriter(a_file, false, new UTF8Encoding(false))) {
				l_writer.NewLine = "\n";
				l_writer.WriteLine(FormatHeader);
				foreach (Page l_page in pages) {
					l_writer.WriteLine(PageMark);
					foreach (string l_line in l_page.Lines)
						l_writer.WriteLine(l_line);
				}
			}
		}

		public void ResetPrinter()
		{
			printerSettings = new PrinterSettings();
		}

		public void Print(bool a_show_print_dialog, bool a_show_progress)
		{
			PrintDocument l_print = new PrintDocument();
			l_print.DocumentName = name;
			l_print.PrinterSettings = printerSettings;
			l_print.PrintController = a_show_progress
				? (PrintController)new PrintControllerWithStatusDialog(new StandardPrintController())
				: new StandardPrintController();
			printerSettings.FromPage = 1;
			printerSettings.ToPage = pages.Count;
			if (a_show_print_dialog) {
				PrintDialog l_dialog = new PrintDialog();
				l_dialog.Document = l_print;
				l_dialog.AllowSomePages = true;
				if (l_dialog.ShowDialog() != DialogResult.OK)
					return;
			}
			int l_from = printerSettings.PrintRange == PrintRange.SomePages ? Math.Max(printerSettings.FromPage, 1) : 1;
			int l_to = printerSettings.PrintRange == PrintRange.SomePages ? Math.Min(printerSettings.ToPage, pages.Count) : pages.Count;
			if (l_from > l_to)
				return;
			int l_next = l_from;
			l_print.PrintPage += delegate(object a_sender, PrintPageEventArgs a_e) {
				// The printer's Graphics works in hundredths of an inch, the unit pages are drawn in.
				drawPage(a_e.Graphics, l_next - 1, null);
				l_next++;
				a_e.HasMorePages = l_next <= l_to;
			};
			l_print.Print();
		}

		// Draws a page in hundredths of an inch at the Graphics' current transform; lines holding a_mark are marked.
		internal void drawPage(Graphics a_g, int a_index, string a_mark)
		{
			a_g.FillRectangle(Brushes.White, 0, 0, PageWidth, PageHeight);
			if (a_index < 0 || a_index >= pages.Count)
				return;
			List<string> l_lines = pages[a_index].Lines;
			float l_height = Math.Min(20f, (PageHeight - 2 * Margin) / (float)Math.Max(l_lines.Count, 1));
			using (Font l_font = new Font(FontFamily.GenericMonospace, Math.Min(getFontSize(), l_height * 0.8f), GraphicsUnit.World)) {
				for (int i = 0; i < l_lines.Count; i++) {
					float l_y = Margin + i * l_height;
					if (!string.IsNullOrEmpty(a_mark) && l_lines[i].IndexOf(a_mark, StringComparison.OrdinalIgnoreCase) >= 0)
						a_g.FillRectangle(Brushes.Yellow, Margin, l_y, PageWidth - 2 * Margin, l_height);
					a_g.DrawString(l_lines[i], l_font, Brushes.Black, Margin, l_y, StringFormat.GenericTypographic);
				}
			}
		}

		// One font size for the whole document, small enough for its widest line (wide characters count twice).
		private float getFontSize()
		{
			if (fontSize == 0) {
				int l_widest = 1;
				foreach (Page l_page in pages) {
					foreach (string l_line in l_page.Lines) {
						int l_width = 0;
						foreach (char l_char in l_line)
							l_width += l_char >= '\u1100' ? 2 : 1;
						l_widest = Math.Max(l_widest, l_width);
					}
				}
				fontSize = Math.Min(14f, (PageWidth - 2 * Margin) / (l_widest * 0.6f));
			}
			return fontSize;
		}

		// The page as a picture of a_dpi dots per inch, as the image exports need it.
		internal Bitmap renderPage(int a_index, int a_dpi)
		{
			Bitmap l_bitmap = new Bitmap(PageWidth * a_dpi / 100, PageHeight * a_dpi / 100);
			l_bitmap.SetResolution(a_dpi, a_dpi);
			using (Graphics l_g = Graphics.FromImage(l_bitmap)) {
				l_g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				l_g.ScaleTransform(a_dpi / 100f, a_dpi / 100f);
				drawPage(l_g, a_index, null);
			}
			return l_bitmap;
		}
	}
}
