/*
 * Button that asks for a save path before running its Click handlers. A click raises BeforeExport,
 * shows the save dialog, and only on OK runs the handlers through callOnClick and then shows the
 * completion message; Cancel runs nothing. The chosen path is read back through exportFileName,
 * and exportFileExt drives the dialog's default extension and filter, starting at xls.
 */
namespace lib.ui.control
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using lib.util;
    using lib.info;

    [System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.Button))]
    public class UIButtonExport : UIButton
    {
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private string _exportFileExt;

        /// <summary>
        /// Raised on every click before the dialog opens, so handlers can still set exportFileName
        /// or exportFileExt for the dialog about to appear.
        /// </summary>
        private System.EventHandler BeforeExportHandler;
        public event System.EventHandler BeforeExport
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                BeforeExportHandler += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                BeforeExportHandler -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIButtonExport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The dialog is created first, because setExtension writes to it and would hit a null
        /// field otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            //
            // saveFileDialog
            //
            this._exportFileExt = "xls";
            setExtension(this._exportFileExt);
            // 
            this.ResumeLayout(false);
        }

        [DefaultValue("xls")]
        public string exportFileExt
        {
            get
            {
                return _exportFileExt;
            }
            set
            {
                _exportFileExt = value;
                setExtension(value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setExtension(string a_ext)
        {
            saveFileDialog.DefaultExt = a_ext;
            // The filter is label|pattern with both parts the same; for xls it becomes
            // "*.xls|*.xls".
            saveFileDialog.Filter = "*." + a_ext + "|*." + a_ext;
        }

        [DefaultValue(null)]
        public string exportFileName
        {
            get
            {
                return this.saveFileDialog.FileName;
            }
            set
            {
                this.saveFileDialog.FileName = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClick(EventArgs e)//override event Click
        {
            try
            {
                // Calls callOnClick rather than base.OnClick, so UIButton's confirmation step is
                // skipped and the dialog alone decides whether handlers run; exceptions from
                // BeforeExport handlers are handled here too.
                if (BeforeExportHandler != null)
                {
                    BeforeExportHandler(this, e);
                }
                if (this.saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    callOnClick(e);
                    showCompleteMessage();
                }
            }
            catch (Exception fe)
            {
                ClientLib.errHandle(this, fe);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
