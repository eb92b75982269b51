/*
 * Keeps a list of daily time ranges and converts it to and from comma-separated text of
 * "HH:mm:ss-HH:mm:ss" pairs. The timeInterval setter parses that text into rows of tableData. Each
 * row holds from_time and to_time as DateTime values on today's date, plus a time_interval string.
 * The getter reads the rows back into text. Single rows are edited in the view returned by
 * createInputView. OK and Cancel only set the hosting form's DialogResult, so the caller reads
 * timeInterval once the dialog closes.
 */
#region

using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using lib.ui.appform;
using lib.util;
using ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance;

#endregion

namespace lib.ui.form
{
    public class UITimeIntervalEditDetail : UIDetailInputView
    {
        #region Private Variables

        #endregion

        #region Constructors

        public UITimeIntervalEditDetail()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Functions

        public string timeInterval
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // AcceptChanges commits pending adds, edits and deletions, so the rows read below
                // are the table's current ones. Select() with no arguments ignores the sort set on
                // DefaultView, so the output follows table order rather than the order shown in
                // the grid.
                tableData.AcceptChanges();

                foreach (DataRow row in tableData.Select())
                {
                    // Only the time of day is written and the date part is dropped, so a row
                    // running from 08:00 to 12:00 becomes "08:00:00-12:00:00". Pairs are joined
                    // with ",".
                    lib.util.Library.joinString(builder, ",",
                            lib.util.Library.toDateTime(row["from_time"]).ToString("HH:mm:ss") + "-" +
                            lib.util.Library.toDateTime(row["to_time"]).ToString("HH:mm:ss"));


                }

                return builder.ToString();
            }

            set
            {
                // Clearing first makes assignment replace the list rather than append to it. An
                // empty value leaves the table empty.
                tableData.Clear();

                if (lib.util.Library.isEmpty(value) == false)
                {
                    foreach (string str in value.Split(','))
                    {
                        DataRow row = tableData.NewRow();

                        // Each comma-separated piece must contain a start and an end separated by
                        // '-'.
                        string[] strs = str.Split('-');

                        DateTime fromTime = DateTime.Now;
                        DateTime toTime = DateTime.Now;

                        // Each time is parsed after today's date is put in front of it, because
                        // the columns are DateTime. Only the time part survives the getter. For
                        // example, "09:00:00-12:00:00" becomes from_time today 09:00:00 and
                        // to_time today 12:00:00.
                        fromTime = lib.util.Library.toDateTime(fromTime.ToString("yyyy-MM-dd") + " " + strs[0],
                                                               "yyyy-MM-dd HH:mm:ss");
                        toTime = lib.util.Library.toDateTime(DateTime.Now.ToString("yyyy-MM-dd") + " " + strs[1],
                                                             "yyyy-MM-dd HH:mm:ss");

                        row["from_time"] = fromTime;
                        row["to_time"] = toTime;
                        // time_interval is rebuilt from the parsed values in the same form the row
                        // editor writes, so the sort and key both use one format.
                        row["time_interval"] = fromTime.ToString("HH:mm:ss") + "-" + toTime.ToString("HH:mm:ss");
                        tableData.Rows.Add(row);
                    }
                }

            }
        }

        #endregion

        #region Private Functions
        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }
         
        /// <summary>
        /// Supplies the editor for one row, creating a new instance on every call.
        /// </summary>
        protected override UIDetailDataRowInputView createInputView()
        {
            UITimeIntervalEditDetailInput lView = new UITimeIntervalEditDetailInput();
            return lView;
        }
         

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modally shown form closes it with that result.
            FindForm().DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            FindForm().DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Public Override Functions

        public override void initializeUI()
        {
            base.initializeUI();

            // The sort is textual, but the times are fixed-width and zero-padded, so text order
            // matches start-time order. For example, "08:00:00-12:00:00" sorts before
            // "13:00:00-17:00:00".
            tableData.DefaultView.Sort = "time_interval";
        }

        #endregion

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 清理所有使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UITimeIntervalEditDetail));
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.gsFromTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsToTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.btnOK = new lib.ui.control.UIButton();
            this.btnCancel = new lib.ui.control.UIButton();
            this.dataColumn3 = new System.Data.DataColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
            this.SuspendLayout();
            // 
            // gridData
            // 
            this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridData.AutomaticSort = false;
            gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
            this.gridData.DesignTimeLayout = gridEXLayout1;
            this.gridData.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Flat;
            this.gridData.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.gridData.gridAttribute.allowAddNew = false;
            this.gridData.gridAttribute.allowEdit = false;
            this.gridData.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
            this.gridData.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsFromTime,
            this.gsToTime});
            this.gridData.Size = new System.Drawing.Size(234, 216);
            this.tableData.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3});
            this.dataColumn1.ColumnName = "from_time";
            this.dataColumn1.DataType = typeof(System.DateTime);
            this.dataColumn2.ColumnName = "to_time";
            this.dataColumn2.DataType = typeof(System.DateTime);
            this.gsFromTime.dataType = lib.info.DataType.dtDateTime;
            this.gsFromTime.formatString = "HH:mm:ss";
            this.gsFromTime.headerText = "[From] [Time]";
            this.gsFromTime.key = "from_time";
            this.gsToTime.dataType = lib.info.DataType.dtDateTime;
            this.gsToTime.formatString = "HH:mm:ss";
            this.gsToTime.headerText = "[To] [Time]";
            this.gsToTime.key = "to_time";
            // 
            // btnOK
            // 
            this.btnOK.imageSize = new System.Drawing.Size(24, 24);
            this.btnOK.Location = new System.Drawing.Point(51, 266);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 32);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "=Btn.OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
            this.btnCancel.Location = new System.Drawing.Point(132, 266);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 32);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "=Btn.Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "time_interval";
            // 
            // UITimeIntervalEditDetail
            // 
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.keyFields = "time_interval";
            this.keyFieldsErrorMsg = "[TimeInterval]";
            this.Name = "UITimeIntervalEditDetail";
            this.Size = new System.Drawing.Size(250, 324);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.gridData, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Designer Variables
        private System.Data.DataColumn dataColumn1;
        private System.Data.DataColumn dataColumn2;
        private lib.ui.control.UIGridColumnStyle gsFromTime;
        private lib.ui.control.UIGridColumnStyle gsToTime;
        private lib.ui.control.UIButton btnOK;
        private lib.ui.control.UIButton btnCancel;
        /// <summary>
        /// This column has no DataType set, so it holds strings, which keeps the time_interval sort
        /// textual.
        /// </summary>
        private System.Data.DataColumn dataColumn3;
        #endregion
    }
}
