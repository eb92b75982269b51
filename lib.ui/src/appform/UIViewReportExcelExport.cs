using System.ComponentModel;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIViewReportExcelExport.
	/// </summary>
	public class UIViewReportExcelExport : UIViewReport
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructor/Dispose
        public UIViewReportExcelExport()
            : this(null)
        {
        }
        
		public UIViewReportExcelExport(string a_report_key) : base(a_report_key)
		{
            // This call is required by the designer.
			InitializeComponent();
        }

        public UIViewReportExcelExport(string a_report_key, string a_report_cls) :
            base(a_report_key, a_report_cls)
        {
            // This call is required by the designer.
            InitializeComponent();
        }
        
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            ((System.ComponentModel.ISupportInitialize)(this.tableParam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetParam)).BeginInit();
            this.SuspendLayout();
            // 
            // btnReport
            // 
            this.btnReport.Visible = false;
            // 
            // btnExcelExport
            // 
            this.btnExcelExport.Visible = true;
            // 
            // UIViewReportExcelExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "UIViewReportExcelExport";
            ((System.ComponentModel.ISupportInitialize)(this.tableParam)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetParam)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
