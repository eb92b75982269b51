/*
 * Stand-in for the vendor's ActiveReports viewer control: shows the pages of a Document (one page,
 * several pages side by side, or all pages one under the other) with a toolbar of numbered tools
 * (0 contents, 2 print, 4 copy, 6 find, 8/9 one/several pages, 11/12 zoom in/out, 13 zoom,
 * 15/16 previous/next page, 17 page number, 19/20 back/forward) to which the program adds its own;
 * every tool click is raised as ToolClick. Only the members the program calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DataDynamics.ActiveReports.Toolbar;
using ARDocument = DataDynamics.ActiveReports.Document.Document;

namespace DataDynamics.ActiveReports.Viewer
{
	public enum ViewType { Normal, Multipage, Continuous }

	public class ReportViewer
	{
		private readonly Viewer viewer;
		private int currentPage;
		private int multiplePageCols = 3;
		private int multiplePageRows = 2;
		private ViewType viewType = ViewType.Normal;

		internal ReportViewer(Viewer a_viewer)
		{
			viewer = a_viewer;
		}

		// Page number from 1; 0 while the document has no page.
		public int CurrentPage
		{
			get { return currentPage; }
			set { currentPage = Math.Max(0, Math.Min(value, viewer.pageCount())); viewer.showPages(); }
		}

		public int MultiplePageCols
		{
			get { return multiplePageCols; }
			set { multiplePageCols = Math.Max(1, value); viewer.showPages(); }
		}

		public int MultiplePageRows
		{
			get { return multiplePageRows; }
			set { multiplePageRows = Math.Max(1, value); viewer.showPages(); }
		}

		/// <summary>
		/// In this stub the value is only stored: nothing reads it and no ruler is ever drawn,
		/// whereas the ActiveReports viewer shows a ruler beside the page when this is true.
		/// </summary>
		public bool RulerVisible { get; set; }

		public ViewType ViewType
		{
			get { return viewType; }
			set { viewType = value; viewer.showPages(); }
		}
	}

	public class TableOfContents
	{
		private readonly Panel panel;
		private readonly Label title;

		internal TableOfContents(Panel a_panel, Label a_title)
		{
			panel = a_panel;
			title = a_title;
		}

		public string Text
		{
			get { return title.Text; }
			set { title.Text = value; }
		}

		public int Width
		{
			get { return panel.Width; }
			set { panel.Width = value; }
		}
	}

	public class Viewer : UserControl
	{
		private static readonly int[] zooms = { 25, 50, 75, 100, 125, 150, 200, 300, 400 };

		private readonly ToolStrip strip = new ToolStrip();
		private readonly Panel tocPanel = new Panel();
		private readonly ListBox tocList = new ListBox();
		private readonly PagePanel pagePanel = new PagePanel();
		private readonly ToolStripComboBox zoomBox = new ToolStripComboBox();
		private readonly ToolStripTextBox pageBox = new ToolStripTextBox();
		private readonly List<Tool> builtInTools = new List<Tool>();
		private readonly ReportViewer reportViewer;
		private readonly TableOfContents tableOfContents;
		private readonly DataDynamics.ActiveReports.Toolbar.Toolbar toolbar;
		private readonly List<int> history = new List<int>();
		private int historyIndex = -1;
		private ARDocument document;
		private int zoom = 100;
		private string findText;

		public event ToolClickEventHandler ToolClick;

		public Viewer()
		{
			reportViewer = new ReportViewer(this);
			Label l_tocTitle = new Label();
			l_tocTitle.Dock = DockStyle.Top;
			tocList.Dock = DockStyle.Fill;
			tocList.SelectedIndexChanged += delegate { if (tocList.SelectedIndex >= 0) goToPage(tocList.SelectedIndex + 1); };
			tocPanel.Controls.Add(tocList);
			tocPanel.Controls.Add(l_tocTitle);
			tocPanel.Dock = DockStyle.Left;
			tocPanel.Visible = false;
			tableOfContents = new TableOfContents(tocPanel, l_tocTitle);
			pagePanel.viewer = this;
			pagePanel.Dock = DockStyle.Fill;
			strip.Dock = DockStyle.Top;
			// Tools that do not fit wrap onto another row (Mono draws overflowing items over the first ones).
			strip.LayoutStyle = ToolStripLayoutStyle.Flow;
			Controls.Add(pagePanel);
			Controls.Add(tocPanel);
			Controls.Add(strip);

			toolbar = new DataDynamics.ActiveReports.Toolbar.Toolbar(strip, onToolClick);
			foreach (int l_zoom in zooms)
				zoomBox.Items.Add(l_zoom + "%");
			zoomBox.DropDownStyle = ComboBoxStyle.DropDownList;
			zoomBox.SelectedIndexChanged += delegate { if (zoomBox.SelectedIndex >= 0) setZoom(zooms[zoomBox.SelectedIndex]); };
			pageBox.KeyDown += delegate(object a_sender, KeyEventArgs a_e) {
				int l_page;
				if (a_e.KeyCode == Keys.Enter && int.TryParse(pageBox.Text.Split('/')[0].Trim(), out l_page))
					goToPage(l_page);
			};
			string[] l_captions = { "Contents", null, "Print", null, "Copy", null, "Find", null, "Single page", "Multiple pages", null,
				"Zoom in", "Zoom out", null, null, "Previous page", "Next page", null, null, "Back", "Forward" };
			for (int i = 0; i < l_captions.Length; i++) {
				Tool l_tool = i == 13 ? new ToolTool(zoomBox) : i == 17 ? new ToolTool(pageBox)
					: l_captions[i] == null ? new ToolTool(new ToolStripSeparator()) : (Tool)new DataDynamics.ActiveReports.Toolbar.Button();
				l_tool.Id = i;
				l_tool.Caption = l_captions[i] ?? "";
				l_tool.ToolTip = l_captions[i];
				builtInTools.Add(l_tool);
				toolbar.Tools.Add(l_tool);
			}
			Document = new ARDocument("ARNet Document");
			setZoom(100);
		}

		// A built-in tool that is not a button: the zoom box, the page number box or a separator.
		private class ToolTool : Tool
		{
			internal ToolTool(ToolStripItem a_item) : base(a_item)
			{
			}

			internal override void showCaption()
			{
			}
		}

		public ARDocument Document
		{
			get { return document; }
			set {
				if (document != null)
					document.Loaded -= document_Loaded;
				document = value;
				if (document != null)
					document.Loaded += document_Loaded;
				document_Loaded(this, EventArgs.Empty);
			}
		}

		public ReportViewer ReportViewer
		{
			get { return reportViewer; }
		}

		public TableOfContents TableOfContents
		{
			get { return tableOfContents; }
		}

		public int TabTitleLength { get; set; }

		public DataDynamics.ActiveReports.Toolbar.Toolbar Toolbar
		{
			get { return toolbar; }
		}

		internal int pageCount()
		{
			return document == null ? 0 : document.Pages.Count;
		}

		private void document_Loaded(object a_sender, EventArgs a_e)
		{
			tocList.Items.Clear();
			for (int i = 1; i <= pageCount(); i++)
				tocList.Items.Add("Page " + i);
			history.Clear();
			historyIndex = -1;
			goToPage(1);
		}

		private void goToPage(int a_page)
		{
			reportViewer.CurrentPage = a_page;
			if (historyIndex >= 0 && history[historyIndex] == reportViewer.CurrentPage)
				return;
			history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
			history.Add(reportViewer.CurrentPage);
			historyIndex = history.Count - 1;
		}

		private void setZoom(int a_zoom)
		{
			zoom = a_zoom;
			int l_index = Array.IndexOf(zooms, a_zoom);
			if (zoomBox.SelectedIndex != l_index)
				zoomBox.SelectedIndex = l_index;
			showPages();
		}

		internal void showPages()
		{
			pageBox.Text = reportViewer.CurrentPage + " / " + pageCount();
			Size l_size = pagePanel.layout(zoom);
			pagePanel.AutoScrollMinSize = l_size;
			pagePanel.Invalidate();
		}

		private void onToolClick(object a_sender, ToolClickEventArgs a_e)
		{
			if (builtInTools.Contains(a_e.Tool)) {
				int l_page = reportViewer.CurrentPage;
				int l_zoom = Array.IndexOf(zooms, zoom);
				switch ((int)a_e.Tool.Id) {
					case 0: tocPanel.Visible = !tocPanel.Visible; break;
					case 2: document.Print(true, true); break;
					case 4: if (l_page > 0) Clipboard.SetText(string.Join(Environment.NewLine, document.Pages[l_page - 1].Lines.ToArray())); break;
					case 6: find(); break;
					case 8: reportViewer.ViewType = ViewType.Normal; break;
					case 9: reportViewer.ViewType = ViewType.Multipage; break;
					case 11: setZoom(zooms[Math.Min(l_zoom + 1, zooms.Length - 1)]); break;
					case 12: setZoom(zooms[Math.Max(l_zoom - 1, 0)]); break;
					case 15: goToPage(l_page - 1); break;
					case 16: goToPage(l_page + 1); break;
					case 19: if (historyIndex > 0) reportViewer.CurrentPage = history[--historyIndex]; break;
					case 20: if (historyIndex < history.Count - 1) reportViewer.CurrentPage = history[++historyIndex]; break;
				}
			}
			if (ToolClick != null)
				ToolClick(this, a_e);
		}

		// Asks for a text and goes to the next page holding it, from the page after the current one round to it.
		private void find()
		{
			using (Form l_form = new Form()) {
				TextBox l_text = new TextBox();
				System.Windows.Forms.Button l_ok = new System.Windows.Forms.Button();
				l_text.SetBounds(8, 8, 200, 20);
				l_text.Text = findText;
				l_ok.SetBounds(216, 6, 70, 24);
				l_ok.Text = "OK";
				l_ok.DialogResult = DialogResult.OK;
				l_form.Controls.AddRange(new Control[] { l_text, l_ok });
				l_form.AcceptButton = l_ok;
				l_form.ClientSize = new Size(294, 38);
				l_form.FormBorderStyle = FormBorderStyle.FixedDialog;
				l_form.StartPosition = FormStartPosition.CenterParent;
				l_form.Text = "Find";
				if (l_form.ShowDialog(this) != DialogResult.OK || l_text.Text == "")
					return;
				findText = l_text.Text;
			}
			int l_count = pageCount();
			for (int i = 1; i <= l_count; i++) {
				int l_page = (reportViewer.CurrentPage + i - 1) % l_count + 1;
				foreach (string l_line in document.Pages[l_page - 1].Lines) {
					if (l_line.IndexOf(findText, StringComparison.OrdinalIgnoreCase) >= 0) {
						goToPage(l_page);
						return;
					}
				}
			}
			MessageBox.Show(this, "\"" + findText + "\" not found", "Find");
		}

		// The scrolling area the pages are drawn on.
		private class PagePanel : Panel
		{
			private const int Gap = 10;
			internal Viewer viewer;
			private readonly List<Rectangle> places = new List<Rectangle>();
			private readonly List<int> placed = new List<int>();
			private float scale;

			public PagePanel()
			{
				DoubleBuffered = true;
				AutoScroll = true;
				BackColor = SystemColors.AppWorkspace;
			}

			// Places the pages to show and returns the size of the area they take.
			internal Size layout(int a_zoom)
			{
				places.Clear();
				placed.Clear();
				ReportViewer l_rv = viewer.reportViewer;
				int l_count = viewer.pageCount();
				int l_first = Math.Max(l_rv.CurrentPage, 1);
				int l_cols = 1;
				int l_show = Math.Min(1, l_count);
				scale = a_zoom / 100f * 0.96f;
				if (l_rv.ViewType == ViewType.Multipage) {
					l_cols = l_rv.MultiplePageCols;
					l_show = Math.Min(l_cols * l_rv.MultiplePageRows, l_count - l_first + 1);
					scale = Math.Min((ClientSize.Width - Gap) / (float)l_cols / ARDocument.PageWidth,
						(ClientSize.Height - Gap) / (float)l_rv.MultiplePageRows / ARDocument.PageHeight) * 0.95f;
					scale = Math.Max(scale, 0.05f);
				}
				else if (l_rv.ViewType == ViewType.Continuous) {
					l_first = 1;
					l_show = l_count;
				}
				int l_width = (int)(ARDocument.PageWidth * scale);
				int l_height = (int)(ARDocument.PageHeight * scale);
				for (int i = 0; i < l_show; i++) {
					places.Add(new Rectangle(Gap + (i % l_cols) * (l_width + Gap), Gap + (i / l_cols) * (l_height + Gap), l_width, l_height));
					placed.Add(l_first - 1 + i);
				}
				return new Size(Gap + l_cols * (l_width + Gap), Gap + (l_show + l_cols - 1) / l_cols * (l_height + Gap));
			}

			protected override void OnResize(EventArgs a_e)
			{
				base.OnResize(a_e);
				if (viewer != null && viewer.reportViewer.ViewType == ViewType.Multipage)
					viewer.showPages();
			}

			protected override void OnPaint(PaintEventArgs a_e)
			{
				base.OnPaint(a_e);
				Graphics l_g = a_e.Graphics;
				for (int i = 0; i < places.Count; i++) {
					Rectangle l_place = places[i];
					l_place.Offset(AutoScrollPosition);
					l_g.DrawRectangle(Pens.Black, l_place.X - 1, l_place.Y - 1, l_place.Width + 1, l_place.Height + 1);
					System.Drawing.Drawing2D.GraphicsState l_state = l_g.Save();
					l_g.TranslateTransform(l_place.X, l_place.Y);
					l_g.ScaleTransform(scale, scale);
					viewer.document.drawPage(l_g, placed[i], viewer.findText);
					l_g.Restore(l_state);
				}
			}
		}
	}
}
