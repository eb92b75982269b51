/*
 * Button that asks for one or more files to open before running its Click handlers. Each click
 * raises BeforeImport, shows the open dialog, and on OK runs the handlers through callOnClick;
 * unlike the export button it shows no completion message. Handlers read the chosen path from
 * importFileName or, with multiSelect on, all paths from importFileNames. importFileExt sets the
 * dialog's default extension and filter, starting at xls.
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
    public class UIButtonImport : UIButton
    {
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private string _importFileExt;

        /// <summary>
        /// Raised before the dialog on every click, so handlers can set importFileName,
        /// importFileExt or multiSelect for that dialog.
        /// </summary>
        private System.EventHandler BeforeImportHandler;
        public event System.EventHandler BeforeImport
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                BeforeImportHandler += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                BeforeImportHandler -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIButtonImport()
        {
            InitializeComponent();
            // Set after InitializeComponent, because setExtension writes to the dialog created
            // there.
            this._importFileExt = "xls";
            this.setExtension(this._importFileExt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            //
            // openFileDialog
            //
            this.ResumeLayout(false);
        }

        [DefaultValue("xls")]
        public string importFileExt
        {
            get
            {
                return _importFileExt;
            }
            set
            {
                _importFileExt = value;
                setExtension(value);
            }
        }

        [DefaultValue(false)]
        public bool multiSelect
        {
            get
            {
                return this.openFileDialog.Multiselect;
            }
            set
            {
                this.openFileDialog.Multiselect = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setExtension(string a_ext)
        {
            openFileDialog.DefaultExt = a_ext;
            // For an extension of csv the filter becomes "*.csv|*.csv": one entry whose label and
            // pattern match.
            openFileDialog.Filter = "*." + a_ext + "|*." + a_ext;
        }

        [DefaultValue(null)]
        public string importFileName
        {
            get
            {
                return this.openFileDialog.FileName;
            }
            set
            {
                this.openFileDialog.FileName = value;
            }
        }

        /// <summary>
        /// Holds every selected path; with multiSelect off it holds the single chosen file.
        /// </summary>
        public string[] importFileNames
        {
            get
            {
                return this.openFileDialog.FileNames;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClick(EventArgs e)//override event Click
        {
            try
            {
                // callOnClick bypasses UIButton.OnClick, so confirmBeforeProcess has no effect on
                // this button; Cancel leaves the handlers unrun.
                if (BeforeImportHandler != null)
                {
                    BeforeImportHandler(this, e);
                }
                if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    callOnClick(e);
                }
            }
            catch (Exception fe)
            {
                ClientLib.errHandle(this, fe);
            }
            finally
            {
                // Resets the cursor whether the dialog was cancelled, the handlers ran, or an
                // exception was handled.
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
