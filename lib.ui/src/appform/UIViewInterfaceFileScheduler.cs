/*
 * Sets up a read-only, scheduler-enabled version of the interface file view. The constructor sets
 * `viewOnly` and `enableScheduler` before the designer code runs. The designer code then restyles
 * the inherited data grid: lavender alternating rows, no adding or deleting rows, and no automatic
 * column resizing. It also adjusts the trade-date drop-down calendar.
 */
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using lib.exception;
using lib.util;
using lib.ui;
using lib.ui.control;
using Janus.Windows.GridEX;

namespace lib.ui.appform
{	
	/// <summary>
	/// Summary description for UIViewInterfaceFileScheduler.
	/// </summary>
	public class UIViewInterfaceFileScheduler : UIViewInterfaceFile
	{
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public UIViewInterfaceFileScheduler()
        {            
            // This call is required by the designer.
            this.viewOnly = true;
            // Both flags are assigned before `InitializeComponent`, so they are already set when
            // the designer code configures the inherited grid and date controls.
            this.enableScheduler = true;
            InitializeComponent();
        }

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            // Only the container this class creates is released here; the inherited controls are
            // left to the base `Dispose`.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary> 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewInterfaceFileScheduler));
            GridEXLayout gridEXLayout1 = new GridEXLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
            this.grpImport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableProcessError)).BeginInit();
            this.SuspendLayout();
            // 
            // gridData
            // 
            this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
            this.gridData.DesignTimeLayout = gridEXLayout1;
            this.gridData.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            this.gridData.gridAttribute.allowAddNew = false;
            this.gridData.gridAttribute.allowDelete = false;
            this.gridData.gridAttribute.columnAutoResize = false;
            // 
            // dateTradeDate.DropDownCalendar
            // 
            this.dateTradeDate.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.dateTradeDate.DropDownCalendar.Name = "";
            this.dateTradeDate.DropDownCalendar.Size = new System.Drawing.Size(2, 37);
            this.dateTradeDate.DropDownCalendar.TabIndex = 0;
            // 
            // UIViewInterfaceFileScheduler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "UIViewInterfaceFileScheduler";
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
            this.grpImport.ResumeLayout(false);
            this.grpImport.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tableProcessError)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
