/*
 * A base user control for views: it initializes child controls that implement UIControl, gives
 * buttons their tooltips, and can reset tab order. Up, Down and Return are turned into focus moves
 * by sending Tab or Shift+Tab keystrokes, and the last dialog key is recorded. Form-level key
 * events pass through overridable handlers to subscribers, and exceptions are reported through
 * ClientLib.errHandle. The view can show itself as a modal dialog and offers helpers to end or
 * cancel the current edit of a bound data source.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.ui.form;
using lib.ui.util;
using lib.util;

namespace lib.ui.control {
	/// <summary>
	/// View Base
	/// </summary>
	[ToolboxBitmapAttribute(typeof(System.Windows.Forms.Panel))]
	public class UIView : System.Windows.Forms.UserControl, UIControl {
		/// <summary>
		/// Set at the start of every ProcessDialogKey call, before any handling, so lastKeyDown
		/// reports keys that became focus moves too.
		/// </summary>
		private Keys _lastKeyDown;

		/// <summary>
		/// Raised from onFormKeyDown, reached through processFormKeyDown, and skipped once
		/// e.Handled is true.
		/// </summary>
		public event KeyEventHandler FormKeyDown = null;
		public event KeyPressEventHandler FormKeyPress = null;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolTip toolTip;

		public UIView() {
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		//UserControl overrides dispose to clean up the component list.
		protected override void Dispose( bool disposing ) {
			if ( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Declaration
		[DefaultValueAttribute(AutoScaleMode.Font)]
		new public AutoScaleMode AutoScaleMode {
			get {
				return base.AutoScaleMode;
			}
			set {
				base.AutoScaleMode = value;
			}
		}

		/// <summary>
		/// When true, initializeUI resets the tab order of Controls after the children are
		/// initialized.
		/// </summary>
		private bool _autoTabOrder = true;
		[DefaultValueAttribute(true)]
		public bool autoTabOrder {
			get {
				return _autoTabOrder;
			}
			set {
				_autoTabOrder = value;
			}
		}
		#endregion Declaration

		#region Method
		/// <summary>
		/// The setter also copies the text to the hosting form's caption, but only if the control
		/// is already on a form.
		/// </summary>
		[DefaultValueAttribute((string)null)]
		new public string Text {
			get {
				return base.Text;
			}
			set {
				base.Text = value;
				if( FindForm() != null )
					FindForm().Text = value;
			}
		}

		/// <summary>
		/// UIFormの初期化
		/// </summary>
		virtual public void initializeUIForm() {
		}

		/// <summary>
		/// 初期化
		/// </summary>
		virtual public void initializeUI() {
			// Only direct children implementing UIControl are visited, and each is initialized
			// before its tooltip is set.
			foreach( Control ctrl in Controls ){
				UIControl crtl = ctrl as UIControl;
				if( crtl != null ) {
					crtl.initializeUI();

					UIButton btn = crtl as UIButton;
					// Buttons whose toolTipText is empty get no tooltip.
					if (btn != null && Library.isEmpty(btn.toolTipText) == false) {
						setToolTip(btn, btn.toolTipText);
					}
				}
			}

			if( autoTabOrder )
				UILib.resetControlsTabOrder(Controls);
		}

		public void setToolTip(Control a_control, String a_text) {
			toolTip.SetToolTip(a_control, a_text);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// UIView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "UIView";
			this.Tag = "";
			this.ResumeLayout(false);

		}

		private void debugOut( Object a_msg, params Object[] a_param ) {
			Library.debugOut( this, a_msg, a_param );
		}

		/// <summary>
		/// KeyDownイベント
		/// </summary>
		public void processFormKeyDown( object sender, KeyEventArgs e ) {
			// A handler's exception is reported instead of propagating out of the form's key
			// event, and the cursor is always reset to default afterwards.
			try {
				this.onFormKeyDown(e);
			}
			catch(Exception ex) {
				ClientLib.errHandle(this, ex);
			}
			finally {
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// KeyPressイベント
		/// </summary>
		public void processFormKeyPress( object sender, KeyPressEventArgs e ) {
			try {
				this.onFormKeyPress(e);
			}
			catch(Exception ex) {
				ClientLib.errHandle(this, ex);
			}
			finally{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// keydownイベント
		/// </summary>
		protected virtual void onFormKeyDown( KeyEventArgs e ) {
			if( !e.Handled && FormKeyDown != null ) {
				FormKeyDown(this, e);
			}
		}

		/// <summary>
		/// keypressイベント
		/// </summary>
		protected virtual void onFormKeyPress( KeyPressEventArgs e ) {
			if( !e.Handled && FormKeyPress != null ) {
				FormKeyPress(this, e);
			}
		}

		/// <summary>
		/// The owner window is the form that ClientLib.findForm returns for this control.
		/// </summary>
		public DialogResult ShowDialog() {
			return ShowDialog(ClientLib.findForm(this));
		}

		/// <summary>
		/// With no hosting form, UIForm.createDialog wraps this view in one; an existing host form
		/// is shown modally as it is.
		/// </summary>
		public virtual DialogResult ShowDialog(IWin32Window a_window) {
			Form form = this.FindForm();
			if (form == null) {
				form = UIForm.createDialog(this);
			}
			return form.ShowDialog( a_window );
		}

		/// <summary>
		/// フォーカスな必要とするキーの選択
		/// </summary>
		protected override bool IsInputKey(Keys keyData) {
			// Up and Down are not input keys here, so they reach ProcessDialogKey and become focus
			// moves.
			switch( keyData ) {
				case Keys.Up:
				case Keys.Down:
					return false;
			}
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// 入力中だった行を取得
		/// </summary>
		public DataRow currentEditingRow( System.ComponentModel.IListSource a_datasource ) {
			// Returns null when the bound list is empty or its current item is not a DataRowView.
			if( BindingContext[a_datasource].Count > 0 ) {
				DataRowView view = BindingContext[a_datasource].Current as DataRowView;
				return view != null ? view.Row : null;
			}
			else
				return null;
		}

		/// <summary>
		/// 行の編集終了を行う
		/// </summary>
		public void endCurrentEdit( System.ComponentModel.IListSource a_datasource ) {
			// The row's EndEdit runs first; the currency manager's EndCurrentEdit runs even when
			// the list is empty.
			if( BindingContext[a_datasource].Count > 0 ) {
				DataRowView view = BindingContext[a_datasource].Current as DataRowView;
				if( view != null )
					view.EndEdit();
			}

			// バインド管理を編集終了させる
			BindingContext[a_datasource].EndCurrentEdit();
		}
		/// <summary>
		/// 行の編集終了を行う
		/// </summary>
		public void cancelCurrentEdit( System.ComponentModel.IListSource a_datasource ) {
			if( BindingContext[a_datasource].Count > 0 ) {
				DataRowView view = BindingContext[a_datasource].Current as DataRowView;
				if( view != null )
					view.CancelEdit();
			}

			// バインド管理を編集終了させる
			BindingContext[a_datasource].CancelCurrentEdit();
		}

		/// <summary>
		/// フォーカス移動処理用
		/// </summary>
		virtual public bool isFocusPreviousKey( Keys keyData ) {
			return keyData == Keys.Up;
		}

		/// <summary>
		/// フォーカス移動処理用
		/// </summary>
		virtual public bool isFocusNextKey( Keys keyData ) {
			return keyData == Keys.Down || 
					   keyData == Keys.Return;
		}

		/// <summary>
		/// アクセサ
		/// </summary>
		public Keys lastKeyDown {
			get { return _lastKeyDown; }
		}

		/// <summary>
		/// エンターとタブをFocus移動にする
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData) {
			// Example with the default overrides: Return sends {TAB} and Up sends Shift+Tab, and
			// both return true, so the key is consumed. Right and Left return false without base
			// processing.
			_lastKeyDown = keyData;
			// コントロール判定
			if( isFocusPreviousKey(keyData) ) {
				SendKeys.Send("+{TAB}");
				return true;
			}
			else if( isFocusNextKey(keyData) ) {
				SendKeys.Send("{TAB}");
				return true;
			}
			else {
				switch( keyData ) {
					case Keys.Right:
					case Keys.Left:
					case Keys.Up:
					case Keys.Down:
						return false;
				}
			}

			// Keys not handled above get the standard dialog-key handling.
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// keydata処理コール用
		/// </summary>
		public bool callProcessDialogKey(Keys keyData) {
			// Exposes the protected ProcessDialogKey so other code can run the same key handling.
			return this.ProcessDialogKey( keyData );
		}

		/// <summary>
		/// フォームを閉じる
		/// （ダイヤログ表示時にはシステムよりDispose呼び出し）
		/// </summary>
		public void closeForm() {
			// Disposing the host form also disposes this control; with no form, only the control
			// is disposed.
			if( FindForm() != null )
				FindForm().Dispose();
			else
				Dispose();
		}
		#endregion Method
	}
}
