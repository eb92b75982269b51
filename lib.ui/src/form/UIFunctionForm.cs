/*
 * Hosts a UIFunctionFormView in a window. The static factories initialize the view, and then
 * setFunctionFormView builds a toolbar from the view's task actions, links each button to its
 * action, routes form keys to the view and places the view below the toolbar. A toolbar click is
 * matched back to its action and run through the view's performTask. Closing and closed events go
 * to the view's exit hooks, and while the view is locked, WndProc drops the close command and
 * caption drags. The forwarding methods return null or do nothing until a view has been set.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using lib.info;
using lib.util;
using lib.error;

namespace lib.ui.form
{
	/// <summary>
	/// Summary description for UIForm.
	/// </summary>
	public class UIFunctionForm : UIForm
	{
		public UIFunctionFormView view;
		/// <summary>
		/// Vertical space kept above the view when the toolbar shows, both when the form is built
		/// and in setToolbarVisible.
		/// </summary>
		private const int TOOL_BAR_HEIGHT = 32;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		public UIFunctionForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public bool toolBarVisible
		{
			get { return toolBar != null && toolBar.Visible; }
		}

		/// <summary>
		/// Moves and resizes the view to fill the client area, starting below the toolbar strip
		/// when it shows; for example, a 400x300 client area gives the view 400x268 at (0,32).
		/// </summary>
		public void setToolbarVisible(bool a_visible)
		{
			if(toolBar != null) toolBar.Visible = a_visible;
			else a_visible = false;
			if(view != null)
			{
				int toolBarH = TOOL_BAR_HEIGHT;
				if(a_visible)
				{
					view.Location = new Point(0, toolBarH);
					view.Size = new System.Drawing.Size(ClientSize.Width, ClientSize.Height - toolBarH);
				}
				else
				{
					view.Location = new Point(0, 0);
					view.Size = new System.Drawing.Size(ClientSize.Width, ClientSize.Height);
				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItem1,
																						this.menuItem2,
																						this.menuItem3,
																						this.menuItem4,
																						this.menuItem5,
																						this.menuItem6});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "None";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "1";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "2";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "3";
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 4;
			this.menuItem5.Text = "4";
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 5;
			this.menuItem6.Text = "5";
			// 
			// UIFunctionForm
			// 
			this.ClientSize = new System.Drawing.Size(408, 212);
			this.Name = "UIFunctionForm";
			this.Closed += new System.EventHandler(this.UIFunctionForm_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.UIForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// initializeUI runs before setFunctionFormView, so the view's task actions and size are
		/// ready when the toolbar and form size are derived from them.
		/// </summary>
		public static UIFunctionForm createForm(UIFunctionFormView a_view)
		{
			UIFunctionForm form = new UIFunctionForm();
			form.Icon = ClientInfo.IconForm;
			
			a_view.initializeUI();
			setFunctionFormView(form, a_view);
			form.Text = a_view.Text;
			return form;
		}
		
		public static UIFunctionForm createDialog(UIFunctionFormView a_view)
		{
			UIFunctionForm form = new UIFunctionForm();
			form.StartPosition = FormStartPosition.CenterParent;
			form.MinimizeBox = false;
			form.MaximizeBox = false;
			form.Icon = ClientInfo.IconForm;
			
			a_view.initializeUI();
			setFunctionFormView(form, a_view);
			form.Text = a_view.Text;
			return form;
		}

		/// <summary>
		/// Manual placement is used only when both coordinates are non-zero; for example, (0, 200)
		/// keeps the default start position.
		/// </summary>
		public static UIFunctionForm createDialog(UIFunctionFormView a_view, int a_X, int a_Y)
		{
			UIFunctionForm form = createDialog(a_view);
			if(a_X != 0 && a_Y != 0)
			{
				form.StartPosition = FormStartPosition.Manual;
				form.Location = new Point(a_X, a_Y);
			}
			return form;
		}

		private static void setFunctionFormView(UIFunctionForm a_form, UIFunctionFormView a_view)
		{
			int toolBarH = 0;
			// A toolbar is built only when the view asks for one and has at least one task action;
			// otherwise toolBarH stays 0 and the view sits at the top of the form.
			if(a_view != null && a_view.autoCreateToolBar && a_view.allTaskActions().Count > 0)
			{
				if (a_form.components == null) 
				{
					a_form.components = new System.ComponentModel.Container();
				} 

				// The image list is registered in the form's components container, which is
				// created here on first use.
				ImageList toolbarImageList = new ImageList(a_form.components);
				int imageSize = 24;
				toolbarImageList.ImageSize = new Size(imageSize ,imageSize);
				toolbarImageList.ColorDepth = ColorDepth.Depth16Bit;
				toolbarImageList.TransparentColor = Color.Transparent;

				a_form.toolBar = new ToolBar();
				a_form.toolBar.TabStop = false; //do not work
				a_form.toolBar.TabIndex = 9999; //it works to prevent onfocus
				a_form.toolBar.CausesValidation = true;
				a_form.toolBar.ButtonClick += new ToolBarButtonClickEventHandler(a_form.toolBar_ButtonClick);
				a_form.toolBar.Appearance = ToolBarAppearance.Flat;
				a_form.toolBar.DropDownArrows = true;
				a_form.toolBar.ImageList = toolbarImageList;
				a_form.toolBar.ShowToolTips = true;
				a_form.toolBar.TextAlign = ToolBarTextAlign.Right;
				a_form.toolBar.Wrappable = false;

				System.Collections.IEnumerator iter = a_view.allTaskActions().GetEnumerator();
				int imageIndex = 0;
				while(iter.MoveNext())
				{
					UITaskAction taskAction = iter.Current as UITaskAction;
					if(taskAction != null)
					{
						if(taskAction.showToolBarButton)
						{
							ToolBarButton toolBarButton = new ToolBarButton();
							// The button is stored on the action so that toolBar_ButtonClick can
							// find the action by button reference.
							taskAction.toolBarButton = toolBarButton;
							Image menuImage = ClientLib.getImage(taskAction.imageName, 96);
							if(menuImage != null)
							{
								toolbarImageList.Images.Add(menuImage);
								// The index advances only when an image is found, so the images
								// stay packed in order and buttons without one show no image.
								toolBarButton.ImageIndex = imageIndex++;
							}
							a_form.toolBar.Buttons.Add(toolBarButton);
						}
					}
				}
				a_form.Controls.Add(a_form.toolBar);
				toolBarH += TOOL_BAR_HEIGHT;
			}
			
			// KeyPreview lets the form's KeyDown and KeyPress reach the view's handlers before the
			// focused control handles them.
			a_form.KeyPreview = true;
			a_form.KeyDown += new KeyEventHandler(a_view.processFormKeyDown);
			a_form.KeyPress += new KeyPressEventHandler(a_view.processFormKeyPress);
			// For a 400x300 view with a toolbar, this gives a 408x359 form.
			a_form.Size = new Size(a_view.Width + 8, a_view.Height + 27 + toolBarH);
			a_form.StartPosition = FormStartPosition.CenterScreen;
			
			a_view.Location = new Point(0, toolBarH);
			a_view.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			a_form.view = a_view;
			a_form.Controls.Add(a_view);
			if(a_view!=null) a_view.initializeUIForm();
			
		}

		/// <summary>
		/// Runs the action whose button matches the clicked one by reference; any exception is
		/// reported through errHandle instead of leaving the event, and the finally block always
		/// restores the cursor.
		/// </summary>
		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			System.Collections.IEnumerator iter = view.allTaskActions().GetEnumerator();
			while(iter.MoveNext())
			{
				UITaskAction taskAction = iter.Current as UITaskAction;
				if(taskAction != null && (taskAction.toolBarButton == e.Button))
				{
					try
					{
						Cursor.Current = Cursors.WaitCursor;
						view.performTask(taskAction);
					}
					catch(Exception err)
					{
						ClientLib.errHandle(this, err);
					}
					finally
					{
						Cursor.Current = Cursors.Default;
					}
				}
			}
		}

		private void UIForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// The view receives the form's CancelEventArgs, so its exit hook can keep the window open;
				// the close is also cancelled when onBeforeExit throws, after the error has been reported.
				if(view != null)
					view.onBeforeExit(this, e);
			}
			catch(Exception err)
			{
				ClientLib.errHandle(this, err);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Forwards to the view; with no view the setting is ignored, and the getters below return
		/// null.
		/// </summary>
		public void setMiscSettings(string a_setting)
		{
			if(view != null)
			{
				view.setMiscSettings(a_setting);
			}
		}

		public string getMiscSettings()
		{
			if(view != null)
			{
				return view.getMiscSettings();
			}
			return null;
		}

		public string getFunctionId()
		{
			if(view != null)
			{
				return view.functionId;
			}
			return null;
		}
		private void debugOut(object a_msg)
		{
			Library.debugOut(this, a_msg);
		}

		private void UIFunctionForm_Closed(object sender, System.EventArgs e)
		{
			// Errors from onAfterExit are reported but cannot keep the window open, because it has
			// already closed.
			try
			{
				if(view != null)
					view.onAfterExit(this, System.EventArgs.Empty);
			}
			catch(Exception err)
			{
				ClientLib.errHandle(this, err);
			}
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			if(view != null)
			{
				// Returning before base.WndProc discards the message, so a locked view keeps its
				// window open and cannot be dragged by the caption.
				if(view.locked)
				{
					if (m.Msg == 0x0112) // WM_SYSCOMMAND
					{
						// SC_CLOSE, user may not close a locked view
						if (m.WParam.ToInt32() == 0xF060) return;
					}

					if(m.Msg == 0xA1) // WM_NCLBUTTONDOWN
					{
						// HTCAPTION
						if (m.WParam.ToInt32() == 0x0002) return;
					}
				}

				// A right click on the caption shows the view's context menu at the cursor,
				// converted to form client coordinates; the message still passes on to
				// base.WndProc.
				if (view.ContextMenu != null && m.Msg == 0x00A4) // WM_NCRBUTTONDOWN
				{
					if (m.WParam.ToInt32() == 0x0002) // HTCAPTION
					{
						view.ContextMenu.Show(this, this.PointToClient(Cursor.Position));
					}
				}
			}
			base.WndProc(ref m);
		}
	}
}
