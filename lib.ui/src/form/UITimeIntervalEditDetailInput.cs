/*
 * Edits one time range through two time pickers bound to from_time and to_time of the current row.
 * Before OK is accepted, BeforeOK checks that the start is strictly earlier than the end and
 * throws an AppException otherwise. If the check passes, it writes the derived time_interval text
 * into the row.
 */
#region

using System;
using lib.ui.appform;
using lib.util;

#endregion

namespace lib.ui.form
{
    public class UITimeIntervalEditDetailInput : UIDetailDataRowInputView
    {
        #region Private Variables

        #endregion

        #region Event Handler

        private void UITimeIntervalEditViewInput_BeforeOK(object sender, EventArgs e)
        {
            // Only the time of day is compared, so a range that crosses midnight, such as 22:00:00
            // to 02:00:00, is rejected.
            string fromTime = txtFromTime.Value.ToString("HH:mm:ss");
            string toTime = txtToTime.Value.ToString("HH:mm:ss");
            // Fixed-width "HH:mm:ss" strings compare in time order. For example, 08:30:00 against
            // 17:00:00 is negative and passes, while equal times give 0 and are refused.
            if(fromTime.CompareTo(toTime) >= 0)
            {
                throw new lib.exception.AppException("Error.Value1<=Value2", "[From] [Time]", "[To] [Time]");
            }


            // time_interval is not bound to a picker, so it is set here. The list sorts and keys
            // on this value.
            dataRow["time_interval"] = fromTime + "-" + toTime;

            
        }

        private void UITimeIntervalEditViewInput_ProtectKeyFields(object sender, EventArgs e)
        {
           
        }

        #endregion

        #region Private Functions

        #endregion

        #region Component Designer generated code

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
            this.txtFromTime = new lib.ui.control.UIDateTimePicker();
            this.txtToTime = new lib.ui.control.UIDateTimePicker();
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.uiLabel2 = new lib.ui.control.UILabel();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(210, 60);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(106, 60);
            // 
            // txtFromTime
            // 
            this.txtFromTime.BindableValue = new System.DateTime(2009, 11, 23, 0, 0, 0, 0);
            this.txtFromTime.bindingDataMember = "from_time";
            this.txtFromTime.bindingDataSource = this.tableData;
            this.txtFromTime.CustomFormat = "HH:mm:ss";
            this.txtFromTime.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
            this.txtFromTime.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.txtFromTime.DropDownCalendar.Name = "";
            this.txtFromTime.DropDownCalendar.Size = new System.Drawing.Size(166, 171);
            this.txtFromTime.DropDownCalendar.TabIndex = 0;
            this.txtFromTime.Location = new System.Drawing.Point(106, 20);
            this.txtFromTime.Name = "txtFromTime";
            this.txtFromTime.ShowDropDown = false;
            this.txtFromTime.Size = new System.Drawing.Size(75, 22);
            this.txtFromTime.TabIndex = 76;
            // 
            // txtToTime
            // 
            this.txtToTime.BindableValue = new System.DateTime(2009, 11, 23, 0, 0, 0, 0);
            this.txtToTime.bindingDataMember = "to_time";
            this.txtToTime.bindingDataSource = this.tableData;
            this.txtToTime.CustomFormat = "HH:mm:ss";
            this.txtToTime.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
            this.txtToTime.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.txtToTime.DropDownCalendar.Name = "";
            this.txtToTime.DropDownCalendar.Size = new System.Drawing.Size(166, 171);
            this.txtToTime.DropDownCalendar.TabIndex = 0;
            this.txtToTime.Location = new System.Drawing.Point(207, 20);
            this.txtToTime.Name = "txtToTime";
            this.txtToTime.ShowDropDown = false;
            this.txtToTime.Size = new System.Drawing.Size(75, 22);
            this.txtToTime.TabIndex = 77;
            // 
            // uiLabel1
            // 
            this.uiLabel1.Location = new System.Drawing.Point(3, 19);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(97, 23);
            this.uiLabel1.TabIndex = 78;
            this.uiLabel1.Text = "[TimeInterval]";
            // 
            // uiLabel2
            // 
            this.uiLabel2.Location = new System.Drawing.Point(187, 20);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.Size = new System.Drawing.Size(14, 23);
            this.uiLabel2.TabIndex = 79;
            this.uiLabel2.Text = "-";
            // 
            // UITimeIntervalEditDetailInput
            // 
            this.Controls.Add(this.uiLabel2);
            this.Controls.Add(this.uiLabel1);
            this.Controls.Add(this.txtToTime);
            this.Controls.Add(this.txtFromTime);
            this.Name = "UITimeIntervalEditDetailInput";
            this.Size = new System.Drawing.Size(298, 97);
            this.ProtectKeyFields += new System.EventHandler(this.UITimeIntervalEditViewInput_ProtectKeyFields);
            this.BeforeOK += new System.EventHandler(this.UITimeIntervalEditViewInput_BeforeOK);
            this.Controls.SetChildIndex(this.txtFromTime, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.txtToTime, 0);
            this.Controls.SetChildIndex(this.uiLabel1, 0);
            this.Controls.SetChildIndex(this.uiLabel2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Public Functions

        #endregion

        #region Constructors

        public UITimeIntervalEditDetailInput()
        {
            InitializeComponent();
        }

        #endregion

        #endregion
        #region Windows Varibles

        /// <summary>
        /// Both pickers show only HH:mm:ss, and both take their values from the bound columns.
        /// </summary>
        private lib.ui.control.UIDateTimePicker txtFromTime;
        private lib.ui.control.UIDateTimePicker txtToTime;
        private lib.ui.control.UILabel uiLabel1;
        private lib.ui.control.UILabel uiLabel2;

        #endregion

    }
}
