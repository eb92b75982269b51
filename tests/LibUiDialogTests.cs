/*
 * lib.ui dialogs and views as another program calls them, under a display (Xvfb): each test shows
 * the dialog modally and drives it from a timer the way a user would, through its own buttons.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.design;
using lib.ui.form;
using lib.util;
using Xunit;

namespace tests
{
	/// <summary>
	/// Every test in the "WinForms" collection runs one at a time. Each test shows a dialog modally
	/// on the test thread and drives it from timer ticks that run inside the dialog's own message
	/// loop.
	/// </summary>
	[Collection("WinForms")]
	public class LibUiDialogTests : IDisposable
	{
		/// <summary>
		/// Keeps only the first exception thrown by a dialog step. A step runs inside ShowDialog,
		/// so the exception cannot reach the test directly, and check() rethrows it after
		/// ShowDialog returns.
		/// </summary>
		Exception failure;
		// last resort: a dialog left open 20 s (a step that never came) is closed, so no test hangs
		System.Threading.Timer watchdog = new System.Threading.Timer(delegate(object a_state) {
			foreach (Form f in new List<Form>(modalForms(true)))
				f.BeginInvoke((MethodInvoker)delegate { f.DialogResult = DialogResult.Abort; });
		}, null, 20000, 2000);

		public void Dispose()
		{
			watchdog.Dispose();
		}

		// Runs a_act on the next modal dialog this thread shows. Each call arms its own timer, so a
		// step can arm the next one before it clicks the button that opens a nested dialog. A dialog
		// that is still open 5 s later is closed (Abort), so a test never hangs.
		void onDialog(Action<Form> a_act)
		{
			// Forms already open (for example, the parent of a nested dialog) are recorded, so the
			// tick only acts on a dialog that appears later.
			List<Form> l_before = modalForms();
			System.Windows.Forms.Timer l_timer = new System.Windows.Forms.Timer();
			// Ticks every 50 ms, so the 100-tick limit is about 5 s, both for finding the dialog
			// and for waiting until it closes.
			l_timer.Interval = 50;
			int l_ticks = 0;
			Form l_form = null;
			l_timer.Tick += delegate(object s, EventArgs e) {
				l_ticks++;
				// The action runs once, on the first tick that finds the new dialog. Later ticks
				// only wait for it to close, or abort it at the limit, and then stop the timer.
				if (l_form == null)
				{
					l_form = modalForms().Find(f => !l_before.Contains(f));
					if (l_form == null)
					{
						// If no dialog appears within about 5 s, the timer stops without acting.
						if (l_ticks > 100) l_timer.Stop();
						return;
					}
					try
					{
						a_act(l_form);
					}
					catch (Exception ex)
					{
						// Aborting the dialog makes ShowDialog return, so check() can report the
						// failure instead of the test waiting for the watchdog.
						if (failure == null) failure = ex;
						l_form.DialogResult = DialogResult.Abort;
					}
				}
				else if (!l_form.Visible || l_ticks > 100)
				{
					if (l_form.Visible) l_form.DialogResult = DialogResult.Abort;
					l_timer.Stop();
					l_timer.Dispose();
				}
			};
			l_timer.Start();
		}

		/// <summary>
		/// By default, only this thread's modal forms are returned (InvokeRequired is false), so
		/// the watchdog is the only caller that passes true.
		/// </summary>
		static List<Form> modalForms(bool a_any_thread = false)
		{
			List<Form> l_forms = new List<Form>();
			foreach (Form f in Application.OpenForms)
				if (f.Modal && f.Visible && (a_any_thread || !f.InvokeRequired)) l_forms.Add(f);
			return l_forms;
		}

		void check()
		{
			// The first failed step is attached as the inner exception.
			if (failure != null) throw new Exception("dialog step failed", failure);
		}

		static T find<T>(Control a_root, string a_name) where T : Control
		{
			// Searches all nested controls. If nothing matches, indexing [0] throws, which fails
			// the step.
			return (T)a_root.Controls.Find(a_name, true)[0];
		}

		static UIView viewOf(Form a_form)
		{
			// Only direct children are checked, and the first UIView found is returned.
			foreach (Control c in a_form.Controls)
				if (c is UIView) return (UIView)c;
			return null;
		}

		// as a user: focus the field, then change it; the click below moves the focus on, which
		// writes the field into its bound row
		static void enter(Control a_field, Action a_change)
		{
			a_field.Focus();
			a_change();
		}

		static void click(Control a_root, string a_button)
		{
			Button l_button = find<Button>(a_root, a_button);
			// Focusing the button first takes the focus off the edited field before the button's
			// handler runs.
			l_button.Focus();
			l_button.PerformClick();
		}

		// answers the confirmation box the next step asks
		void answer(DialogResult a_result)
		{
			// This must be called before the step that opens the box, because onDialog records the
			// forms already open at the moment it is called.
			onDialog(box => box.DialogResult = a_result);
		}

		// closes the error box a step provokes and counts it
		void expectErrorBox(List<string> a_boxes)
		{
			// The box's title is recorded, and OK closes it.
			onDialog(box => { a_boxes.Add(box.Text); box.DialogResult = DialogResult.OK; });
		}

		static DataTable codeTable()
		{
			DataTable l_table = new DataTable("data");
			l_table.Columns.Add("code");
			l_table.Columns.Add("name");
			l_table.Rows.Add("A", "Apple");
			l_table.Rows.Add("B", "Banana");
			// AcceptChanges makes the rows Unchanged. A Delete then only marks a row Deleted and
			// leaves it in Rows, which countDeleted and Select rely on.
			l_table.AcceptChanges();
			return l_table;
		}

		[Fact]
		public void UIViewMessageBox_answers_by_its_buttons_and_escape()
		{
			UIViewMessageBox l_box = new UIViewMessageBox();
			l_box.messageText = "first\nsecond";
			// YesNo hides the OK button. Escape then answers No, and the "\n" is shown as
			// Environment.NewLine.
			l_box.setButton(MessageBoxButtons.YesNo);
			string l_text = null;
			bool l_ok_shown = true;
			onDialog(f => {
				l_text = find<TextBox>(f, "txtBoxMessage").Text;
				l_ok_shown = find<Button>(f, "btnOK").Visible;
				l_box.processFormKeyDown(f, new KeyEventArgs(Keys.Escape));
			});
			Assert.Equal(DialogResult.No, l_box.ShowDialog());
			check();
			Assert.Equal("first" + Environment.NewLine + "second", l_text);
			Assert.False(l_ok_shown);
			// A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
			// disposed here.
			l_box.FindForm().Dispose();

			l_box = new UIViewMessageBox();
			l_box.messageText = "?";
			l_box.setButton(MessageBoxButtons.YesNo);
			onDialog(f => click(f, "btnYes"));
			Assert.Equal(DialogResult.Yes, l_box.ShowDialog());
			l_box.FindForm().Dispose();

			l_box = new UIViewMessageBox();
			l_box.messageText = "done";
			// With no button set, Escape answers OK.
			onDialog(f => l_box.processFormKeyDown(f, new KeyEventArgs(Keys.Escape)));
			Assert.Equal(DialogResult.OK, l_box.ShowDialog());
			check();
			l_box.FindForm().Dispose();
		}

		[Fact]
		public void UITimeIntervalEditDetail_adds_a_checked_range_in_its_row_dialog()
		{
			UITimeIntervalEditDetail l_detail = new UITimeIntervalEditDetail();
			// The editor starts with one range, 13:00 to 17:00.
			l_detail.timeInterval = "13:00:00-17:00:00";
			List<string> l_errors = new List<string>();
			onDialog(f => {
				// The inner step is armed before btnAdd is clicked, because the click blocks
				// inside the row dialog's ShowDialog until that dialog closes.
				onDialog(input => {
					UIDateTimePicker l_from = find<UIDateTimePicker>(input, "txtFromTime");
					UIDateTimePicker l_to = find<UIDateTimePicker>(input, "txtToTime");
					// the start must be before the end
					enter(l_from, () => l_from.Value = DateTime.Today.AddHours(12));
					enter(l_to, () => l_to.Value = DateTime.Today.AddHours(8));
					// 12:00 to 08:00 ends before it starts, so the error box is expected and
					// closed.
					expectErrorBox(l_errors);
					click(input, "btnOK");
					// a range already in the list is refused
					enter(l_from, () => l_from.Value = DateTime.Today.AddHours(13));
					enter(l_to, () => l_to.Value = DateTime.Today.AddHours(17));
					expectErrorBox(l_errors);
					click(input, "btnOK");
					// 08:00 to 12:00 is new and in order, so OK is accepted and the row dialog
					// closes.
					enter(l_from, () => l_from.Value = DateTime.Today.AddHours(8));
					enter(l_to, () => l_to.Value = DateTime.Today.AddHours(12));
					click(input, "btnOK");
				});
				click(f, "btnAdd");
				click(f, "btnOK");
			});
			Assert.Equal(DialogResult.OK, l_detail.ShowDialog());
			check();
			Assert.Equal(2, l_errors.Count);
			// Ranges come back comma-separated in no fixed order, so they are sorted before
			// comparing.
			List<string> l_ranges = new List<string>(l_detail.timeInterval.Split(','));
			l_ranges.Sort();
			Assert.Equal(new string[] { "08:00:00-12:00:00", "13:00:00-17:00:00" }, l_ranges);
			l_detail.FindForm().Dispose();
		}

		[Fact]
		public void UIOtherLanguageNames_edits_its_names_in_the_one_line_and_the_remark_dialog()
		{
			// The host form is shown so the button is visible and enabled, since
			// Button.PerformClick does nothing otherwise.
			Form l_host = new Form();
			UIOtherLanguageNames l_button = new UIOtherLanguageNames();
			Label l_label = new Label();
			l_host.Controls.Add(l_button);
			l_host.Controls.Add(l_label);
			l_button.labelOtherNames = l_label;
			Names l_names = new Names();
			l_names.eng = "Apple";
			l_button.Value = l_names.toXml();
			l_host.Show();
			try
			{
				string l_shown = null;
				// In single-line mode the click opens UIViewOtherLanguageNames, whose OK button is
				// named txtOK.
				onDialog(f => {
					Assert.IsType<UIViewOtherLanguageNames>(viewOf(f));
					l_shown = find<TextBox>(f, "txtEng").Text;
					find<TextBox>(f, "txtBig5").Text = "蘋果";
					click(f, "txtOK");
				});
				l_button.PerformClick();
				check();
				Assert.Equal("Apple", l_shown);
				Assert.Equal("蘋果", Names.getName(l_button.Value, "big5", null));
				// The label shows the big5 name first, then the English name, comma-separated.
				Assert.Equal("蘋果, Apple", l_label.Text);

				// remark dialog: Escape cancels, OK keeps the edit
				l_button.multipleLines = true;
				string l_before = l_button.Value;
				onDialog(f => {
					Assert.IsType<UIViewOtherLanguageRemark>(viewOf(f));
					find<TextBox>(f, "txtGb").Text = "x";
					viewOf(f).processFormKeyDown(f, new KeyEventArgs(Keys.Escape));
				});
				l_button.PerformClick();
				Assert.Equal(l_before, l_button.Value);
				onDialog(f => {
					// The remark dialog must show the big5 name kept from the first edit.
					Assert.Equal("蘋果", find<TextBox>(f, "txtBig5").Text);
					find<TextBox>(f, "txtGb").Text = "苹果\r\n水果";
					click(f, "txtOK");
				});
				l_button.PerformClick();
				check();
				// (XML reads a line break back as \n)
				Assert.Equal("苹果\n水果", Names.getName(l_button.Value, "gb", null).Replace("\r", ""));
				Assert.Equal("Apple", Names.getName(l_button.Value, "eng", null));
			}
			finally
			{
				l_host.Dispose();
			}
		}

		[Fact]
		public void UIDetailView_lists_its_rows_and_gives_the_selected_one()
		{
			UIDetailView l_view = new UIDetailView();
			DataTable l_table = codeTable();
			l_view.dataSource = l_table;
			DataRow l_first = null, l_second = null;
			int l_visible = -1;
			onDialog(f => {
				UIGrid l_grid = find<UIGrid>(f, "gridData");
				// Leaving only "name" visible must give exactly one visible grid column.
				l_view.setColumnsVisible("name");
				l_visible = 0;
				foreach (DataGridViewColumn c in l_grid.Columns) if (c.Visible) l_visible++;
				// getSelectedRow returns the table's own DataRow for the grid's current row, which
				// follows grid.Row.
				l_first = l_view.getSelectedRow();
				l_grid.Row = 1;
				l_second = l_view.getSelectedRow();
				f.DialogResult = DialogResult.OK;
			});
			l_view.ShowDialog();
			check();
			Assert.Equal(1, l_visible);
			Assert.Same(l_table.Rows[0], l_first);
			Assert.Same(l_table.Rows[1], l_second);
			l_view.FindForm().Dispose();
		}

		[Fact]
		public void UIDetailSelectView_deletes_the_selected_row_after_asking_and_locks_add_when_read_only()
		{
			UIDetailSelectView l_view = new UIDetailSelectView();
			DataTable l_table = codeTable();
			l_view.dataSource = l_table;
			bool l_add_enabled = true;
			onDialog(f => {
				// Selects row 1, "B". The first delete is answered No and keeps it; the second is
				// answered Yes and deletes it.
				find<UIGrid>(f, "gridData").Row = 1;
				answer(DialogResult.No);
				click(f, "btnDelete");
				answer(DialogResult.Yes);
				click(f, "btnDelete");
				// Making the view read-only must disable Add.
				l_view.ReadOnly = true;
				l_add_enabled = find<Button>(f, "btnAdd").Enabled;
				f.DialogResult = DialogResult.OK;
			});
			l_view.ShowDialog();
			check();
			// Deleted rows stay in Rows, so they are subtracted. Select() skips them, leaving only
			// "A".
			Assert.Equal(1, l_table.Rows.Count - countDeleted(l_table));
			Assert.Equal("A", l_table.Select()[0]["code"]);
			Assert.False(l_add_enabled);
			l_view.FindForm().Dispose();
		}

		static int countDeleted(DataTable a_table)
		{
			int l_count = 0;
			foreach (DataRow r in a_table.Rows) if (r.RowState == DataRowState.Deleted) l_count++;
			return l_count;
		}

		// one-row editor: a text box bound to the name column of the row being edited
		class NameInput : UIDetailDataRowInputView
		{
			/// <summary>
			/// The text box edits the name column of tableData, the row copy the dialog works on.
			/// protects counts ProtectKeyFields events.
			/// </summary>
			public UITextBox txtName = new UITextBox();
			public int protects;
			public NameInput()
			{
				txtName.Name = "txtName";
				txtName.bindingDataSource = tableData;
				txtName.bindingDataMember = "name";
				Controls.Add(txtName);
				ProtectKeyFields += delegate(object s, EventArgs e) { protects++; };
			}
		}

		class NameList : UIDetailInputView
		{
			public NameInput lastInput;
			protected override UIDetailDataRowInputView createInputView()
			{
				// The most recently created input view is kept so the test can read its protects
				// count.
				return lastInput = new NameInput();
			}
		}

		[Fact]
		public void UIDetailInputView_adds_edits_and_deletes_rows_through_its_row_dialog()
		{
			NameList l_view = new NameList();
			DataTable l_table = codeTable();
			l_view.dataSource = l_table;
			// With name as the key field, adding "Apple", which is already in the table, must
			// raise one error box. "Cherry" is then accepted.
			l_view.keyFields = "name";
			int l_changes = 0;
			l_view.DataRowValuesChanged += delegate(object s, EventArgs e) { l_changes++; };
			// The new row's code is set to "C" from the AddButtonClick handler, so it sorts last
			// below.
			l_view.AddButtonClick += delegate(object s, lib.events.StateEventArgs e) { ((DataRow)e.state)["code"] = "C"; };
			List<string> l_errors = new List<string>();
			onDialog(f => {
				onDialog(input => {
					TextBox l_name = find<TextBox>(input, "txtName");
					enter(l_name, () => l_name.Text = "Apple");
					expectErrorBox(l_errors);
					click(input, "btnOK");
					enter(l_name, () => l_name.Text = "Cherry");
					click(input, "btnOK");
				});
				click(f, "btnAdd");
				// The row dialog for editing is armed before btnEdit is clicked, which opens it.
				find<UIGrid>(f, "gridData").Row = 1;
				onDialog(input => {
					enter(find<TextBox>(input, "txtName"), () => find<TextBox>(input, "txtName").Text = "Blueberry");
					click(input, "btnOK");
				});
				click(f, "btnEdit");
				find<UIGrid>(f, "gridData").Row = 0;
				answer(DialogResult.Yes);
				click(f, "btnDelete");
				f.DialogResult = DialogResult.OK;
			});
			l_view.ShowDialog();
			check();
			Assert.Single(l_errors);
			// Sorts the rows by code and skips the deleted "A" row, leaving B (Blueberry) and C
			// (Cherry).
			DataRow[] l_rows = l_table.Select("", "code");
			Assert.Equal(2, l_rows.Length);
			Assert.Equal("Blueberry", l_rows[0]["name"]);
			Assert.Equal("C", l_rows[1]["code"]);
			Assert.Equal("Cherry", l_rows[1]["name"]);
			Assert.Equal(1, l_view.lastInput.protects);
			// The test expects one DataRowValuesChanged each for the add, the edit and the delete.
			Assert.Equal(3, l_changes);
			l_view.FindForm().Dispose();
		}

		[Fact]
		public void UIDetailDataRowInputView_returns_the_edited_copy_on_OK_and_null_on_cancel()
		{
			DataTable l_table = codeTable();
			DataRow l_row = l_table.Rows[0];
			NameInput l_input = new NameInput();
			int l_before_ok = 0, l_before_cancel = 0;
			l_input.BeforeOK += delegate(object s, EventArgs e) { l_before_ok++; };
			l_input.BeforeCancel += delegate(object s, EventArgs e) { l_before_cancel++; };
			onDialog(f => {
				Assert.Equal("Apple", find<TextBox>(f, "txtName").Text);
				enter(find<TextBox>(f, "txtName"), () => find<TextBox>(f, "txtName").Text = "Apricot");
				click(f, "btnCancel");
			});
			// Cancel must return null and leave the original row untouched.
			Assert.Null(l_input.showDataRowDialog(null, l_row));
			check();
			onDialog(f => {
				enter(find<TextBox>(f, "txtName"), () => find<TextBox>(f, "txtName").Text = "Apricot");
				click(f, "btnOK");
			});
			DataRow l_copy = l_input.showDataRowDialog(null, l_row);
			check();
			// OK must return a separate copy with the edited name and the original code, while the
			// source row keeps "Apple".
			Assert.NotSame(l_row, l_copy);
			Assert.Equal("Apricot", l_copy["name"]);
			Assert.Equal("A", l_copy["code"]);
			Assert.Equal("Apple", l_row["name"]);
			Assert.Equal(1, l_before_ok);
			Assert.Equal(1, l_before_cancel);
		}

		class CodeListEdit : UIListEditFormView
		{
			public int saves, refreshes;
			public CodeListEdit(DataTable a_table)
			{
				// Merge copies the rows into the view's own tableData.
				tableData.Merge(a_table);
				editView = new NameInput();
				FormSave += delegate(object s, EventArgs e) { saves++; };
				FormRefresh += delegate(object s, EventArgs e) { refreshes++; };
			}
			public DataTable table { get { return tableData; } }
			public void run(string a_task)
			{
				// Maps a task name to its toolbar item. Any name other than add, edit or delete
				// runs search.
				performTask(a_task == "add" ? tbAdd : a_task == "edit" ? tbEdit : a_task == "delete" ? tbDelete : tbSearch);
			}
		}

		[Fact]
		public void UIListEditFormView_adds_edits_deletes_and_refreshes_its_list()
		{
			CodeListEdit l_view = new CodeListEdit(codeTable());
			onDialog(f => {
				// Adds "Cherry", changes row 0 ("Apple") to "Avocado", deletes row 1 after
				// answering Yes, and then searches.
				onDialog(input => { enter(find<TextBox>(input, "txtName"), () => find<TextBox>(input, "txtName").Text = "Cherry"); click(input, "btnOK"); });
				l_view.run("add");
				find<UIGrid>(f, "gridData").Row = 0;
				onDialog(input => { enter(find<TextBox>(input, "txtName"), () => find<TextBox>(input, "txtName").Text = "Avocado"); click(input, "btnOK"); });
				l_view.run("edit");
				find<UIGrid>(f, "gridData").Row = 1;
				answer(DialogResult.Yes);
				l_view.run("delete");
				l_view.run("search");
				f.DialogResult = DialogResult.OK;
			});
			l_view.ShowDialog();
			check();
			DataRow[] l_rows = l_view.table.Select("", "name");
			Assert.Equal(new object[] { "Avocado", "Cherry" }, new object[] { l_rows[0]["name"], l_rows[1]["name"] });
			// The test expects one FormSave each for the add, the edit and the delete, and one
			// FormRefresh for the search.
			Assert.Equal(3, l_view.saves);
			Assert.Equal(1, l_view.refreshes);
			l_view.FindForm().Dispose();
		}

		// a label item the test drags with the left button, as the mouse would
		class DragLabel : UILabelDesignerItem
		{
			public void drag(int a_dx, int a_dy)
			{
				// Presses 2 px inside the item, moves by (dx, dy) and releases. The item is
				// expected to move by the same offset, for example from (10, 10) to (40, 50) for a
				// drag of (30, 40).
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
				OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 2 + a_dx, 2 + a_dy, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 2 + a_dx, 2 + a_dy, 0));
			}
		}

		// a grid item the test widens by dragging its right edge
		class DragGrid : UIDataGridDesignerItem
		{
			public void widen(int a_width)
			{
				// Presses 2 px inside the right edge (x = 198 for a width of 200) and drags to x =
				// a_width. The saved width of 250 below shows that the new width follows the
				// release point.
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, Width - 2, 10, 0));
				OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, a_width, 10, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, a_width, 10, 0));
			}
		}

		/// <summary>
		/// Builds the same layout on every call, so settings saved from one designer can be applied
		/// to a fresh one.
		/// </summary>
		static UIDesignerView designer(out DragLabel a_label, out DragGrid a_grid)
		{
			UIDesignerView l_designer = new UIDesignerView();
			a_label = new DragLabel();
			a_label.Name = "lblCode";
			a_label.Text = "Code";
			a_label.Location = new Point(10, 10);
			a_label.Size = new Size(60, 20);
			a_grid = new DragGrid();
			a_grid.Name = "gridCodes";
			a_grid.DataSource = codeTable();
			a_grid.Location = new Point(10, 40);
			a_grid.Size = new Size(200, 100);
			a_grid.gridAttribute.columnAutoResize = false;   // columns keep the widths set (no fill, which Mono applies at a later layout)
			l_designer.getDesignerView().Controls.Add(a_label);
			l_designer.getDesignerView().Controls.Add(a_grid);
			return l_designer;
		}

		[Fact]
		public void UIDesignerView_saves_moved_resized_and_hidden_items_and_lays_them_out_again()
		{
			DragLabel l_label;
			DragGrid l_grid;
			UIDesignerView l_designer = designer(out l_label, out l_grid);
			l_designer.initDraggingItem();
			onDialog(f => {
				l_label.drag(30, 40);
				l_grid.widen(250);
				l_grid.RootTable.Columns["code"].Visible = false;
				l_grid.RootTable.Columns["name"].Width = 120;
				onDialog(visible => {
					// The visibility dialog lists the items in the "setting" table of its grid's
					// DataSet. Clearing visible for lblCode hides the label.
					DataTable l_list = ((DataSet)find<UIGrid>(visible, "gridSetting").DataSource).Tables["setting"];
					l_list.Select("setting_name = 'lblCode'")[0]["visible"] = false;
					click(visible, "btnOK");
				});
				click(f, "btnSetVisible");
				click(f, "btnOK");
			});
			Assert.Equal(DialogResult.OK, l_designer.ShowDialog());
			check();
			// saveViewSettings fills a caller-made table. Position and size columns are decimals,
			// and misc_setting, visible and setting_name are text, with a hidden item saved as
			// "N".
			DataTable l_settings = new DataTable("setting");
			foreach (string c in new string[] { "x", "y", "width", "height" }) l_settings.Columns.Add(c, typeof(decimal));
			foreach (string c in new string[] { "misc_setting", "visible", "setting_name" }) l_settings.Columns.Add(c);
			l_designer.saveViewSettings(l_settings);
			l_designer.FindForm().Dispose();
			DataRow l_saved = l_settings.Select("setting_name = 'lblCode'")[0];
			Assert.Equal(40m, l_saved["x"]);
			Assert.Equal(50m, l_saved["y"]);
			Assert.Equal("N", l_saved["visible"]);
			DataRow l_saved_grid = l_settings.Select("setting_name = 'gridCodes'")[0];
			Assert.Equal(250m, l_saved_grid["width"]);
			// The grid's column settings are stored in misc_setting. Only the name column's width
			// appears there.
			Assert.Equal("name=120", l_saved_grid["misc_setting"]);

			DragLabel l_label2;
			DragGrid l_grid2;
			UIDesignerView l_second = designer(out l_label2, out l_grid2);
			// Loading the saved rows into a fresh designer must restore the label's position and
			// hidden state, the grid's width, and its column visibility and width.
			l_second.populateViewSettings(l_settings);
			Assert.Equal(new Point(40, 50), l_label2.Location);
			Assert.False(l_label2.Visible);
			Assert.Equal(250, l_grid2.Width);
			Assert.False(l_grid2.RootTable.Columns["code"].Visible);
			Assert.Equal(120, l_grid2.RootTable.Columns["name"].Width);
			l_second.Dispose();
		}
	}
}
