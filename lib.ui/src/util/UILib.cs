/*
 * Helpers shared by the views and controls: the function menu/tree built from the function table,
 * read-only switching of a whole view, the tab order by position, and the auto-closing message.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.form;
using lib.util;

namespace lib.ui.util
{
	public static class UILib
	{
		/// <summary>
		/// Renumbers TabIndex by position on screen: top to bottom, then left to right.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void resetControlsTabOrder(this Control.ControlCollection a_controls)
		{
			ArrayList list = new ArrayList(a_controls);
			list.Sort(new TabOrderComparer());
			for (int i = 0; i < list.Count; i++)
			{
				((Control)list[i]).TabIndex = i;
			}
		}

		private class TabOrderComparer : IComparer
		{
			public int Compare(object a_x, object a_y)
			{
				Control x = (Control)a_x;
				Control y = (Control)a_y;
				return x.Top != y.Top ? x.Top.CompareTo(y.Top) : x.Left.CompareTo(y.Left);
			}
		}

		/// <summary>
		/// Sets every input control under a_parent read-only (or editable again), except those in
		/// a_except: text boxes, pickers, combos and check boxes through their ReadOnly, grids through
		/// AllowEdit/AddNew/Delete (back to their grid attribute when editable), radio buttons
		/// through Enabled. Buttons stay as they are, so a dialog can still be closed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void setControlsReadOnly(Control a_parent, ICollection a_except, bool a_readonly)
		{
			foreach (Control ctrl in a_parent.Controls)
			{
				if (a_except != null && new ArrayList(a_except).Contains(ctrl))
				{
					continue;
				}
				if (ctrl is TextBoxBase)
				{
					((TextBoxBase)ctrl).ReadOnly = a_readonly;
				}
				else if (ctrl is UIDateTimePicker)
				{
					((UIDateTimePicker)ctrl).ReadOnly = a_readonly;
				}
				else if (ctrl is UICombo)
				{
					((UICombo)ctrl).ReadOnly = a_readonly;
				}
				else if (ctrl is UIWinCombo)
				{
					((UIWinCombo)ctrl).ReadOnly = a_readonly;
				}
				else if (ctrl is UICheckBox)
				{
					((UICheckBox)ctrl).ReadOnly = a_readonly;
				}
				else if (ctrl is RadioButton || ctrl is CheckBox)
				{
					ctrl.Enabled = !a_readonly;
				}
				else if (ctrl is UIDetailInputView)
				{
					((UIDetailInputView)ctrl).ReadOnly = a_readonly;
				}
				else if (ctrl is UIGrid)
				{
					UIGridAttribute attr = ((UIGrid)ctrl).gridAttribute;
					setGridReadOnly((GridEX)ctrl, !a_readonly && attr.allowEdit, !a_readonly && attr.allowAddNew, !a_readonly && attr.allowDelete);
				}
				else if (ctrl is GridEX)
				{
					setGridReadOnly((GridEX)ctrl, !a_readonly, !a_readonly, !a_readonly);
				}
				setControlsReadOnly(ctrl, a_except, a_readonly);
			}
		}

		private static void setGridReadOnly(GridEX a_grid, bool a_edit, bool a_add, bool a_delete)
		{
			a_grid.AllowEdit = JanusLib.toInheritableBoolean(a_edit);
			a_grid.AllowAddNew = JanusLib.toInheritableBoolean(a_add);
			a_grid.AllowDelete = JanusLib.toInheritableBoolean(a_delete);
		}

		/// <summary>
		/// A view that was never created (null) counts as disposed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool isDisposedView(Control a_view)
		{
			return a_view == null || a_view.IsDisposed;
		}

		/// <summary>
		/// Shows a_msg in a modal dialog that closes itself after a_seconds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void showAutoClosesMessage(Control a_owner, string a_msg, int a_seconds)
		{
			UIViewAutoCloseDialog view = new UIViewAutoCloseDialog();
			view.setMessage(a_msg);
			using (UIForm form = UIForm.createDialog(view))
			{
				view.setTimeToClose(a_seconds);
				form.ShowDialog(a_owner);
			}
			// the view disposes its form (UIView.closeForm); Mono then leaves the owner disabled
			if (a_owner != null) a_owner.Enabled = true;
		}

		/// <summary>
		/// Builds the function menu (UIMenuItem) or tree (UITreeNode) under a_root: one child of
		/// a_root's type per row, with id = func_code (empty for a folder) and text = name; a row
		/// named "-" is a separator. Function table columns (ISecurityService.getAllFunction and
		/// getUserAccessFunction of the stand-in server):
		///   menu_id        - id of the row in the hierarchy
		///   parent_menu_id - menu_id of its folder; empty (or null) at the top level
		///   seq            - order among the rows of one folder
		///   func_code, name, eng_name, max_num, password, hide, func_class, init_param, init_param_2
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void constructFunctionHierachy(DataTable a_functions, IHierarchyControl a_root)
		{
			DataView view = new DataView(a_functions);
			view.Sort = "seq";
			IDictionary map = new Hashtable();

			foreach (DataRowView row in view)
			{
				IHierarchyControl child = (IHierarchyControl)Activator.CreateInstance(a_root.GetType());
				child.setId(row["func_code"].ToString());
				child.setText(row["name"].ToString());
				map[row["menu_id"].ToString()] = child;
			}

			foreach (DataRowView row in view)
			{
				IHierarchyControl child = (IHierarchyControl)map[row["menu_id"].ToString()];
				string parent_id = row["parent_menu_id"].ToString();
				IHierarchyControl parent = Library.isEmpty(parent_id) ? a_root : map[parent_id] as IHierarchyControl;
				if (parent == null)
				{
					throw new Exception("Parent Menu cannot be found : " + parent_id);
				}
				parent.addChildControl(child);
			}
		}
	}
}
