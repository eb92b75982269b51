/*
 * Binds a toolbar of New, Open, Copy-new, Save and Delete actions, plus configurable shortcut
 * keys, to a dataset control that owns this view's DataSet. initializeUI runs the dataset setup
 * before the base initialization and key-field setup after it, then opens the data only when asked
 * to. In MoveNewRecord edit style, the clear and open events turn Delete and Copy-new off and back
 * on. Closing the view can be cancelled when unsaved changes exist.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Data;

using lib.data;
using lib.ui.control;
using lib.ui.form;
using lib.exception;
using lib.util;
using lib.info;

namespace lib.ui.appform {
	public class UIControlFormView : UIFunctionFormView {
		public UIControlFormView() {
			InitializeComponent();
			init();
		}

		private void init() {
			// This must run after InitializeComponent, which sets containerControl to null;
			// otherwise the control would not point back at this view.
			DataSetControl.containerControl = this;
		}

		/// <summary>
		/// Order matters here: initDataSet runs before base.initializeUI, initKeyFields runs after
		/// it, and the open comes last. The designer sets openWhenInit to false, so the automatic
		/// open happens only if that flag is changed afterwards. The dataset steps are skipped in
		/// design mode.
		/// </summary>
		public override void initializeUI() {
            if (!ClientLib.isDesignMode(this)) {
                DataSetControl.initDataSet();
            }
			base.initializeUI();
			DataSetControl.initKeyFields();
			if (!ClientLib.isDesignMode(this) && DataSetControl.openWhenInit) {
				this.DataSetControl.openDataSet();
			}
		}

		#region UI
		#region Designer

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private IContainer components;

		#region Component Designer generated code
		protected UIDataSetControl datasetControl;
		protected DataSet dataSet;
		protected UITaskAction tbNew;
		protected UITaskAction tbOpen;
		protected UITaskAction tbSave;
		private UITaskActions controlTaskActions;
		protected UITaskAction tbCopyNew;
		private UITaskAction tbSpace1;
		protected UITaskAction tbDelete;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.datasetControl = new UIDataSetControl(this.components);
			this.dataSet = new System.Data.DataSet();
			this.tbNew = new lib.ui.form.UITaskAction(this.components);
			this.tbOpen = new lib.ui.form.UITaskAction(this.components);
			this.tbSave = new lib.ui.form.UITaskAction(this.components);
			this.tbDelete = new lib.ui.form.UITaskAction(this.components);
			this.controlTaskActions = new lib.ui.form.UITaskActions(this.components);
			this.tbCopyNew = new lib.ui.form.UITaskAction(this.components);
			this.tbSpace1 = new lib.ui.form.UITaskAction(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// datasetControl
			// 
			this.datasetControl.containerControl = null;
			this.datasetControl.dataSet = this.dataSet;
			this.datasetControl.openWhenInit = false;
			this.datasetControl.DataSetClearAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetClearAfter);
			this.datasetControl.DataSetOpenAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetOpenAfter);
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "formDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("");
			// 
			// tbNew
			// 
			this.tbNew.imageName = "new.ico";
			this.tbNew.text = "";
			this.tbNew.toolTipText = "=ToolTip.New";
			this.tbNew.ActionPerformed += new System.EventHandler(this.tbNew_ActionPerformed);
			// 
			// tbOpen
			// 
			this.tbOpen.imageName = "search.ico";
			this.tbOpen.text = "";
			this.tbOpen.toolTipText = "=ToolTip.Open";
			this.tbOpen.ActionPerformed += new System.EventHandler(this.tbOpen_ActionPerformed);
			// 
			// tbSave
			// 
			this.tbSave.imageName = "save.ico";
			this.tbSave.text = "";
			this.tbSave.toolTipText = "=ToolTip.Save";
			this.tbSave.ActionPerformed += new System.EventHandler(this.tbSave_ActionPerformed);
			// 
			// tbDelete
			// 
			this.tbDelete.imageName = "delete.ico";
			this.tbDelete.text = "";
			this.tbDelete.toolTipText = "=ToolTip.Delete";
			this.tbDelete.ActionPerformed += new System.EventHandler(this.tbDelete_ActionPerformed);
			// 
			// controlTaskActions
			// 
			this.controlTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
            this.tbNew,
            this.tbOpen,
            this.tbCopyNew,
            this.tbSave,
            this.tbSpace1,
            this.tbDelete});
			// 
			// tbCopyNew
			// 
			this.tbCopyNew.imageName = "copy1.ico";
			this.tbCopyNew.toolTipText = "=Btn.CopyNewRec";
			this.tbCopyNew.visible = false;
			this.tbCopyNew.ActionPerformed += new System.EventHandler(this.tbCopyNew_ActionPerformed);
			// 
			// tbSpace1
			// 
			this.tbSpace1.enabled = false;
			// 
			// UIControlFormView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.Name = "UIControlFormView";
			this.Size = new System.Drawing.Size(392, 273);
			this.Load += new System.EventHandler(this.UIPanelForm_Load);
			this.BeforeExit += new System.ComponentModel.CancelEventHandler(this.UIControlFormView_BeforeExit);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
        #endregion

        #endregion

        /// <summary>
        /// A new collection is built on every read, with the inherited actions first and then this
        /// view's six in designer order. Within those six, Copy-new starts hidden and the spacer is
        /// disabled.
        /// </summary>
        protected override UITaskActions taskActionsObject {
			get {
                UITaskActions _ret = new UITaskActions();
				_ret.addTaskActions(base.taskActionsObject);
				_ret.addTaskActions(controlTaskActions);
				return _ret;
			}
		}

        private void UIPanelForm_Load(object sender, EventArgs e) {

        }

		private void datasetControl_DataSetClearAfter(object sender, UIDataSetControlDataSetEventArgs e) {
			// Right after a clear there is no loaded record to delete or copy. Other edit styles
			// leave both actions as they were.
			if (DataSetControl.editStyle == UIDataSetControlEditStyle.MoveNewRecord) {
				tbDelete.enabled = false;
				tbCopyNew.enabled = false;
			}
		}

		private void datasetControl_DataSetOpenAfter(object sender, UIDataSetControlDataSetEventArgs e) {
			if (DataSetControl.editStyle == UIDataSetControlEditStyle.MoveNewRecord) {
				tbDelete.enabled = true;
				tbCopyNew.enabled = true;
			}
		}

		private void tbDelete_ActionPerformed(object sender, EventArgs e) {
			DataSetControl.deleteDataSet();
		}

		private void tbNew_ActionPerformed(object sender, EventArgs e) {
			DataSetControl.clearDataSet();
		}

		private void tbOpen_ActionPerformed(object sender, EventArgs e) {
			DataSetControl.openDataSet();
			// After the open, a focused control that implements IStoreOldValue takes the freshly
			// loaded value as its old value.
			if (this.ActiveControl != null) {
				IStoreOldValue _ctrl = this.ActiveControl as IStoreOldValue;
				if (_ctrl != null) {
					_ctrl.updateOldValue();
				}
			}
		}

		private void tbSave_ActionPerformed(object sender, EventArgs e) {
			DataSetControl.saveDataSet();
		}

		public UIDataSetControl DataSetControl { get { return datasetControl; }}

        private void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// Keys are compared as text against the system-setting columns, and only when the base
		/// handler has not already handled the key. The first match wins, so if save_key_code and
		/// open_key_code hold the same text, Save runs. The finally block restores the cursor even
		/// when a task throws.
		/// </summary>
		protected override void onFormKeyDown(KeyEventArgs e) {
			base.onFormKeyDown(e);
			if (!e.Handled) {
				DataRow _sys = ClientInfo.systemSetting();
				string _key = Library.keyCodeToText(e.KeyData);
				try {
					if (_key == _sys["save_key_code"].ToString()) {
						// save key
						Cursor.Current = Cursors.WaitCursor;
						performTask(tbSave); e.Handled = true;
					} else if (_key == _sys["clear_key_code"].ToString()) {
						// clear key
						Cursor.Current = Cursors.WaitCursor;
						performTask(tbNew); e.Handled = true;
					} else if (_key == _sys["delete_key_code"].ToString()) {
						// delete key
						Cursor.Current = Cursors.WaitCursor;
						performTask(tbDelete); e.Handled = true;
					} else if (_key == _sys["open_key_code"].ToString()) {
						// search key
						Cursor.Current = Cursors.WaitCursor;
						performTask(tbOpen); e.Handled = true;
					}
				}
				finally {
					Cursor.Current = Cursors.Default;
				}
			}
		}


		private void UIControlFormView_BeforeExit(object sender, CancelEventArgs e) {
			// GetChanges returns null when nothing has changed, so the prompt appears only for
			// pending edits. Any answer other than Yes cancels the exit.
			if (datasetControl.displayExitBeforeSaveWarning && dataSet.GetChanges() != null) {
				if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.ExitBeforeSave"), MessageBoxButtons.YesNo) != DialogResult.Yes) {
					e.Cancel = true;
				}
			}
		}

        private void tbCopyNew_ActionPerformed(object sender, EventArgs e) {
			DataSetControl.copyDataSet();
		}
		#endregion
	}
}
