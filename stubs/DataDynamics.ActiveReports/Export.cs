/*
 * Stand-ins for the vendor's ActiveReports exporters: each writes a real file of its format from the
 * pages of a Document (text lines): PDF and TIFF as page pictures, Excel through the GemBox.Spreadsheet
 * stand-in (a row per line, the values a line holds split at two spaces), HTML, RTF and plain text.
 * Only the members the program calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using ARDocument = DataDynamics.ActiveReports.Document.Document;
using DataDynamics.ActiveReports.Document;

namespace DataDynamics.ActiveReports.Export.Pdf
{
	public enum ImageQuality { Low, Medium, High }

	// Each page is a JPEG picture on an A4 page; the quality sets the picture's resolution and JPEG quality.
	public class PdfExport
	{
		private ImageQuality imageQuality = ImageQuality.Medium;

		public ImageQuality ImageQuality
		{
			get { return imageQuality; }
			set { imageQuality = value; }
		}

		/// <summary>
		/// Text ends up only inside the JPEG page pictures, so a PDF reader cannot select or search
		/// it, unlike the ActiveReports PDF export, which keeps report text as text.
		/// </summary>
		public void Export(ARDocument a_document, string a_file)
		{
			int l_dpi = imageQuality == ImageQuality.Low ? 100 : imageQuality == ImageQuality.High ? 200 : 150;
			long l_quality = imageQuality == ImageQuality.Low ? 50 : imageQuality == ImageQuality.High ? 90 : 75;
			ImageCodecInfo l_jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), delegate(ImageCodecInfo a_codec) { return a_codec.MimeType == "image/jpeg"; });
			EncoderParameters l_params = new EncoderParameters(1);
			l_params.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, l_quality);
			int l_count = Math.Max(a_document.Pages.Count, 1);
			string l_size = "0 0 " + fmt(ARDocument.PageWidth * 0.72) + " " + fmt(ARDocument.PageHeight * 0.72);
			List<long> l_offsets = new List<long>();
			using (FileStream l_out = new FileStream(a_file, FileMode.Create, FileAccess.Write)) {
				write(l_out, "%PDF-1.4\n");
				// Objects: 1 catalog, 2 page tree, then for page i: 3+3i page, 4+3i contents, 5+3i picture.
				startObject(l_out, l_offsets);
				write(l_out, "<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
				startObject(l_out, l_offsets);
				StringBuilder l_kids = new StringBuilder();
				for (int i = 0; i < l_count; i++)
					l_kids.Append(3 + 3 * i).Append(" 0 R ");
				write(l_out, "<< /Type /Pages /Kids [" + l_kids + "] /Count " + l_count + " >>\nendobj\n");
				for (int i = 0; i < l_count; i++) {
					int l_page = 3 + 3 * i;
					startObject(l_out, l_offsets);
					write(l_out, "<< /Type /Page /Parent 2 0 R /MediaBox [" + l_size + "] /Resources << /XObject << /P0 " + (l_page + 2) + " 0 R >> >> /Contents " + (l_page + 1) + " 0 R >>\nendobj\n");
					string l_draw = "q " + fmt(ARDocument.PageWidth * 0.72) + " 0 0 " + fmt(ARDocument.PageHeight * 0.72) + " 0 0 cm /P0 Do Q\n";
					startObject(l_out, l_offsets);
					write(l_out, "<< /Length " + l_draw.Length + " >>\nstream\n" + l_draw + "endstream\nendobj\n");
					byte[] l_picture;
					int l_width, l_height;
					using (Bitmap l_bitmap = a_document.renderPage(i, l_dpi))
					using (MemoryStream l_mem = new MemoryStream()) {
						l_bitmap.Save(l_mem, l_jpeg, l_params);
						l_picture = l_mem.ToArray();
						l_width = l_bitmap.Width;
						l_height = l_bitmap.Height;
					}
					startObject(l_out, l_offsets);
					write(l_out, "<< /Type /XObject /Subtype /Image /Width " + l_width + " /Height " + l_height
						+ " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + l_picture.Length + " >>\nstream\n");
					l_out.Write(l_picture, 0, l_picture.Length);
					write(l_out, "\nendstream\nendobj\n");
				}
				long l_xref = l_out.Position;
				StringBuilder l_table = new StringBuilder("xref\n0 " + (l_offsets.Count + 1) + "\n0000000000 65535 f \n");
				foreach (long l_offset in l_offsets)
					l_table.Append(l_offset.ToString("D10")).Append(" 00000 n \n");
				l_table.Append("trailer\n<< /Size " + (l_offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + l_xref + "\n%%EOF\n");
				write(l_out, l_table.ToString());
			}
		}

		private static void startObject(Stream a_out, List<long> a_offsets)
		{
			a_offsets.Add(a_out.Position);
			write(a_out, a_offsets.Count + " 0 obj\n");
		}

		private static void write(Stream a_out, string a_text)
		{
			byte[] l_bytes = Encoding.ASCII.GetBytes(a_text);
			a_out.Write(l_bytes, 0, l_bytes.Length);
		}

		private static string fmt(double a_value)
		{
			return a_value.ToString("0.##", CultureInfo.InvariantCulture);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Xls
{
	// One sheet, a row per text line; values are split where the line holds two spaces, numbers kept as numbers.
	public class XlsExport
	{
		public void Export(ARDocument a_document, string a_file)
		{
			GemBox.Spreadsheet.ExcelFile l_excel = new GemBox.Spreadsheet.ExcelFile();
			GemBox.Spreadsheet.ExcelWorksheet l_sheet = l_excel.Worksheets.Add(a_document.Name);
			int l_row = 0;
			foreach (Page l_page in a_document.Pages) {
				foreach (string l_line in l_page.Lines) {
					string[] l_values = l_line.Split(new string[] { "  " }, StringSplitOptions.None);
					for (int c = 0; c < l_values.Length; c++) {
						string l_value = l_values[c].Trim();
						double l_number;
						bool l_leadingZero = l_value.Length > 1 && l_value[0] == '0' && l_value[1] != '.';
						if (!l_leadingZero && double.TryParse(l_value, NumberStyles.Number, CultureInfo.InvariantCulture, out l_number))
							l_sheet.Cells[l_row, c].Value = l_number;
						else if (l_value != "")
							l_sheet.Cells[l_row, c].Value = l_value;
					}
					l_row++;
				}
			}
			l_excel.SaveXls(a_file);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Html
{
	// Each page as preformatted text, a page break after each.
	public class HtmlExport
	{
		public void Export(ARDocument a_document, string a_file)
		{
			StringBuilder l_html = new StringBuilder();
			l_html.Append("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>").Append(WebUtility.HtmlEncode(a_document.Name)).Append("</title></head><body>\n");
			foreach (Page l_page in a_document.Pages) {
				l_html.Append("<pre style=\"page-break-after: always\">");
				foreach (string l_line in l_page.Lines)
					l_html.Append(WebUtility.HtmlEncode(l_line)).Append('\n');
				l_html.Append("</pre><hr>\n");
			}
			l_html.Append("</body></html>\n");
			File.WriteAllText(a_file, l_html.ToString(), new UTF8Encoding(false));
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Rtf
{
	// The lines in a fixed-width font, a page break between pages.
	public class RtfExport
	{
		public void Export(ARDocument a_document, string a_file)
		{
			StringBuilder l_rtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fmodern Courier New;}}\\f0\\fs18\n");
			for (int p = 0; p < a_document.Pages.Count; p++) {
				if (p > 0)
					l_rtf.Append("\\page\n");
				foreach (string l_line in a_document.Pages[p].Lines) {
					foreach (char l_char in l_line) {
						if (l_char == '\\' || l_char == '{' || l_char == '}')
							l_rtf.Append('\\').Append(l_char);
						else if (l_char > 127)
							l_rtf.Append("\\u").Append((short)l_char).Append('?');
						else
							l_rtf.Append(l_char);
					}
					l_rtf.Append("\\par\n");
				}
			}
			l_rtf.Append("}\n");
			File.WriteAllText(a_file, l_rtf.ToString(), Encoding.ASCII);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Text
{
	// The lines as UTF-8 text, a form feed between pages.
	public class TextExport
	{
		public void Export(ARDocument a_document, string a_file)
		{
			StringBuilder l_text = new StringBuilder();
			for (int p = 0; p < a_document.Pages.Count; p++) {
				if (p > 0)
					l_text.Append('\f');
				foreach (string l_line in a_document.Pages[p].Lines)
					l_text.Append(l_line).Append("\r\n");
			}
			File.WriteAllText(a_file, l_text.ToString(), new UTF8Encoding(false));
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Tiff
{
	// A multi-page black-and-white TIFF at 200 dpi, PackBits-compressed (the platform's TIFF encoder writes one page only).
	public class TiffExport
	{
		private const int Dpi = 200;

		public void Export(ARDocument a_document, string a_file)
		{
			int l_count = Math.Max(a_document.Pages.Count, 1);
			using (BinaryWriter l_out = new BinaryWriter(new FileStream(a_file, FileMode.Create, FileAccess.Write))) {
				l_out.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
				long l_link = l_out.BaseStream.Position;
				l_out.Write(0);
				for (int i = 0; i < l_count; i++) {
					int l_width, l_height;
					byte[] l_data = packPage(a_document, i, out l_width, out l_height);
					long l_strip = l_out.BaseStream.Position;
					l_out.Write(l_data);
					if (l_out.BaseStream.Position % 2 != 0)
						l_out.Write((byte)0);
					long l_resolution = l_out.BaseStream.Position;
					l_out.Write(Dpi);
					l_out.Write(1);
					long l_ifd = l_out.BaseStream.Position;
					l_out.BaseStream.Position = l_link;
					l_out.Write((int)l_ifd);
					l_out.BaseStream.Position = l_ifd;
					// Tag, type (3 short, 4 long, 5 rational), value.
					int[,] l_tags = {
						{ 254, 4, 2 }, { 256, 4, l_width }, { 257, 4, l_height }, { 258, 3, 1 }, { 259, 3, 32773 }, { 262, 3, 0 },
						{ 273, 4, (int)l_strip }, { 277, 3, 1 }, { 278, 4, l_height }, { 279, 4, l_data.Length },
						{ 282, 5, (int)l_resolution }, { 283, 5, (int)l_resolution }, { 296, 3, 2 }, { 297, 3, i | (l_count << 16) } };
					l_out.Write((short)l_tags.GetLength(0));
					for (int t = 0; t < l_tags.GetLength(0); t++) {
						l_out.Write((short)l_tags[t, 0]);
						l_out.Write((short)l_tags[t, 1]);
						l_out.Write(l_tags[t, 0] == 297 ? 2 : 1);
						l_out.Write(l_tags[t, 0] == 297 ? l_tags[t, 2] : l_tags[t, 1] == 3 ? l_tags[t, 2] & 0xffff : l_tags[t, 2]);
					}
					l_link = l_out.BaseStream.Position;
					l_out.Write(0);
				}
			}
		}

		// The page as rows of bits (1 = black), each row PackBits-coded.
		private static byte[] packPage(ARDocument a_document, int a_index, out int a_width, out int a_height)
		{
			using (Bitmap l_bitmap = a_document.renderPage(a_index, Dpi)) {
				a_width = l_bitmap.Width;
				a_height = l_bitmap.Height;
				BitmapData l_bits = l_bitmap.LockBits(new Rectangle(0, 0, a_width, a_height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				int[] l_pixels = new int[a_width * a_height];
				System.Runtime.InteropServices.Marshal.Copy(l_bits.Scan0, l_pixels, 0, l_pixels.Length);
				l_bitmap.UnlockBits(l_bits);
				MemoryStream l_packed = new MemoryStream();
				byte[] l_row = new byte[(a_width + 7) / 8];
				for (int y = 0; y < a_height; y++) {
					Array.Clear(l_row, 0, l_row.Length);
					for (int x = 0; x < a_width; x++) {
						int l_pixel = l_pixels[y * a_width + x];
						if (((l_pixel >> 16) & 0xff) + ((l_pixel >> 8) & 0xff) + (l_pixel & 0xff) < 384)
							l_row[x / 8] |= (byte)(0x80 >> (x % 8));
					}
					packBits(l_row, l_packed);
				}
				return l_packed.ToArray();
			}
		}

		// Runs of 2 or more equal bytes as (1 - n, byte); other bytes as literals (n - 1, bytes); at most 128 each.
		private static void packBits(byte[] a_row, MemoryStream a_out)
		{
			int i = 0;
			while (i < a_row.Length) {
				int l_run = 1;
				while (i + l_run < a_row.Length && l_run < 128 && a_row[i + l_run] == a_row[i])
					l_run++;
				if (l_run > 1) {
					a_out.WriteByte((byte)(1 - l_run));
					a_out.WriteByte(a_row[i]);
					i += l_run;
					continue;
				}
				int l_start = i;
				while (i < a_row.Length && i - l_start < 128 && (i + 1 >= a_row.Length || a_row[i + 1] != a_row[i]))
					i++;
				if (i == l_start)
					i++;
				a_out.WriteByte((byte)(i - l_start - 1));
				a_out.Write(a_row, l_start, i - l_start);
			}
		}
	}
}
