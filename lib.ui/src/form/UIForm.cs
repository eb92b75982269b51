/*
 * A base form that hosts a single UIView and sizes itself to fit. The static factories build a
 * form, call initializeUI on the view, place the view with addViewToForm, and copy the view's Text
 * into the title. createDialog also centres the form on its parent and drops the minimise and
 * maximise boxes; its overload can move the form to given coordinates. addViewToForm routes the
 * form's key events to the view and calls initializeUIForm last, once the view is on the form.
 */
#region

using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.info;
using lib.ui.control;

#endregion

namespace lib.ui.form {
	/**
	 * Base class for common form functions inherited from System.Windows.Form
	 */
	public class UIForm : Form {
		/// <summary>
		/// Added to the view's width and height in addViewToForm to get the outer form size.
		/// </summary>
		protected const int OffsetFormBorderWidth = 8;
		protected const int OffsetFormBorderHeight = 27;

		/** default constructor */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIForm() { 
			InitializeComponent();
		}

		/** initialize UI */
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent() {
			this.SuspendLayout();
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(408, 237);
			this.Name = "UIForm";
			this.ResumeLayout(false);
		}

		[
			DefaultValue(System.Windows.Forms.AutoScaleMode.Font)
		]
		public new System.Windows.Forms.AutoScaleMode AutoScaleMode {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return base.AutoScaleMode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				base.AutoScaleMode = value;
			}
		}

		/**
		 * static method to create form 
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static UIForm createForm(UIView a_view) {
			UIForm aForm = new UIForm();
			aForm.Icon = ClientInfo.IconForm;
			// Runs before addViewToForm reads the view's size, so any size initializeUI sets
			// decides the form's size.
			a_view.initializeUI();
			aForm.addViewToForm(a_view);
			aForm.Text = a_view.Text;
			return aForm;
		}

		/**
		 * static method to create dialog form 
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static UIForm createDialog(UIView a_view) {
			UIForm aForm = new UIForm();
			aForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			aForm.MinimizeBox = false;
			aForm.MaximizeBox = false;
			aForm.Icon = ClientInfo.IconForm;
			a_view.initializeUI();
			aForm.addViewToForm(a_view);
			aForm.Text = a_view.Text;
			return aForm;
		}

		/**
		 * static method to create dialog form with location
			 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static UIForm createDialog(UIView a_view, int a_X, int a_Y) {
			UIForm aForm = createDialog(a_view);
			// Both coordinates must be non-zero. If either is 0, the centred position from
			// createDialog is kept, so a dialog cannot be placed on the x=0 or y=0 edge this way.
			if (a_X != 0 && a_Y != 0) {
				aForm.StartPosition = FormStartPosition.Manual;
				aForm.Location = new Point(a_X, a_Y);
			}
			return aForm;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void addViewToForm(UIView a_view) {
			// A null view leaves the form empty, at its default size, with no key handlers.
			if (a_view != null) {
				// For example, a 508×324 view gives a 516×351 form.
				this.Size = new Size(a_view.Width + OffsetFormBorderWidth, a_view.Height + OffsetFormBorderHeight);
				a_view.Location = new Point(0, 0);
				a_view.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
				this.Controls.Add(a_view);
				// KeyPreview makes the form receive key events before the focused child control,
				// so the view's handlers see keystrokes from anywhere inside it.
				this.KeyPreview = true;
				this.KeyDown += new System.Windows.Forms.KeyEventHandler(a_view.processFormKeyDown);
				this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(a_view.processFormKeyPress);
				a_view.initializeUIForm();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void debugOut(object a_msg) {
			lib.util.Library.debugOut(this, a_msg);
		}
	}
}
