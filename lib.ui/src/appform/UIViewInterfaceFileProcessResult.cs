/*
 * Shows an import result as a read-only grid of rows, with a message above it that reports whether
 * the import partly succeeded or failed. The grid is bound to the "result" table, whose
 * "error_msg" column appears as the remark. ShowDialog loads a caller's table into that table
 * before showing the view. The OK button ends the dialog.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace lib.ui.appform
{

    public class UIViewInterfaceFileProcessResult : lib.ui.control.UIView
    {
        private lib.ui.control.UIGrid uiGrid1;
        private DataSet dataSet;
        private DataTable tableResult;
        private DataColumn dataColumn1;
        private lib.ui.control.UIButton btnOK;
        private lib.ui.control.UIGridColumnStyle uiGridColumnStyle1;
        private lib.ui.control.UILabel lblMessage;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Matches the DefaultValue attribute on ignoreError. The designer sets the label directly,
        /// so the setter does not run at construction.
        /// </summary>
        private bool _ignoreError = true;


        public UIViewInterfaceFileProcessResult()
        {
            InitializeComponent();

        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewInterfaceFileProcessResult));
            this.uiGrid1 = new lib.ui.control.UIGrid();
            this.tableResult = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.uiGridColumnStyle1 = new lib.ui.control.UIGridColumnStyle(this.components);
            this.dataSet = new System.Data.DataSet();
            this.lblMessage = new lib.ui.control.UILabel();
            this.btnOK = new lib.ui.control.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableResult)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // uiGrid1
            // 
            this.uiGrid1.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.uiGrid1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.uiGrid1.DataSource = this.tableResult;
            gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
            this.uiGrid1.DesignTimeLayout = gridEXLayout1;
            this.uiGrid1.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            this.uiGrid1.gridAttribute.allowAddNew = false;
            this.uiGrid1.gridAttribute.allowDelete = false;
            this.uiGrid1.gridAttribute.allowEdit = false;
            this.uiGrid1.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
            this.uiGrid1.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.uiGridColumnStyle1});
            this.uiGrid1.Location = new System.Drawing.Point(8, 40);
            this.uiGrid1.Name = "uiGrid1";
            this.uiGrid1.Size = new System.Drawing.Size(528, 168);
            this.uiGrid1.TabIndex = 0;
            // 
            // tableResult
            // 
            this.tableResult.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1});
            this.tableResult.TableName = "result";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "error_msg";
            // 
            // uiGridColumnStyle1
            // 
            this.uiGridColumnStyle1.headerText = "=Remark";
            this.uiGridColumnStyle1.key = "error_msg";
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "NewDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableResult});
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(8, 8);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(528, 23);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.Text = "=UIViewInterfaceFileProcessResult.Result";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.imageSize = new System.Drawing.Size(24, 24);
            this.btnOK.Location = new System.Drawing.Point(236, 216);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 28);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "=Btn.OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);            
            // 
            // UIViewInterfaceFileProcessResult
            // 
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.uiGrid1);
            this.Name = "UIViewInterfaceFileProcessResult";
            this.Size = new System.Drawing.Size(548, 252);
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableResult)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on the hosting modal form closes it with OK.
            this.FindForm().DialogResult = DialogResult.OK;
        }

        [DefaultValue(true)]
        public bool ignoreError
        {
            get
            {
                return _ignoreError;
            }

            set
            {
                _ignoreError = value;
                // True picks the partial-import message; false picks the failed-import message.
                if (ignoreError)
                {
                    //此筆/些資料只匯入部分正確資料，詳情請看以下匯入結果， 請檢查檔案的資料
                    lblMessage.Text = lib.info.ClientInfo.msg("UIViewInterfaceFileProcessResult.Result");
                }
                else
                {
                    //此檔案匯入失敗，詳情請看以下匯入結果， 請檢查檔案的資料
                    lblMessage.Text = lib.info.ClientInfo.msg("UIViewInterfaceFileProcessResult.Error");
                }
            }
        }

        public string Message
        {
            get { return lblMessage.Text; }
            // Whichever of Message and ignoreError is set last decides the label text.
            set { lblMessage.Text = value; }
        }

        public DialogResult ShowDialog(IWin32Window a_window, DataTable a_result)
        {
            // Removes rows from any earlier call so results do not pile up.
            tableResult.Clear();
            // Working on a copy leaves the caller's table unchanged by the rename and merge.
            DataTable _tablemp = a_result.Copy();
            // Merge matches tables by name, so renaming the copy to "result" makes its rows land
            // in the grid's bound table rather than in a new table.
            _tablemp.TableName = tableResult.TableName;
            dataSet.Merge(_tablemp);
            return base.ShowDialog(a_window);
        }
    }
}
