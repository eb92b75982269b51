/*
 * Edits the currency table "ccy" in a grid, with one row per currency holding its code, name,
 * rate, bid rate, ask rate and a base-currency flag. datasetControl loads the table under the key
 * "CCY" when the view initialises and lets many master rows be edited at once; the New and Delete
 * toolbar buttons are hidden. While a grid record is added or updated, a row flagged as base
 * currency has its rate set to 1. Before a save, exactly one row must carry the flag "Y". After a
 * save, the "CCY" entry of the station lookup cache is set with null arguments.
 */
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using lib.exception;
using lib.data;
using lib.dataset;
using lib.ui.control;
using lib.util;
using lib.info;

namespace lib.ui.appform
{
    /// <summary>
    /// Summary description for UIViewCcy.
    /// </summary>
    public class UIViewCcy : UIControlFormView
    {
        protected DataTable tableMaster;
		private UIGridColumnStyle gsCcy;
		private UIGridColumnStyle gsName;
		private UIGridColumnStyle gsRate;
		private UIGridColumnStyle gsBaseCcy;
        private DataColumn dataColumn1;
        private DataColumn dataColumn2;
        private DataColumn dataColumn3;
        private DataColumn dataColumn4;
        private UIGrid grid;
        private DataColumn dataColumn5;
        private DataColumn dataColumn6;
        private UIGridColumnStyle gsBidRate;
        private UIGridColumnStyle gsAskRate;
        private System.ComponentModel.IContainer components;

        public UIViewCcy()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewCcy));
            this.grid = new lib.ui.control.UIGrid();
            this.tableMaster = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.gsCcy = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsName = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsRate = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsBaseCcy = new lib.ui.control.UIGridColumnStyle(this.components);
            this.dataColumn5 = new System.Data.DataColumn();
            this.dataColumn6 = new System.Data.DataColumn();
            this.gsBidRate = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsAskRate = new lib.ui.control.UIGridColumnStyle(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableMaster)).BeginInit();
            this.SuspendLayout();
            // 
            // dataSet
            // 
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableMaster});
            // 
            // datasetControl
            // 
            this.datasetControl.clearAfterSave = false;
            this.datasetControl.controlKey = "CCY";
            this.datasetControl.editStyle = UIDataSetControlEditStyle.MultipleMasterRecord;
            this.datasetControl.openWhenInit = true;
            this.datasetControl.DataSetSaveAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetSaveAfter);
            this.datasetControl.DataSetClearAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetClearAfter);
            this.datasetControl.DataSetSaveBefore += new UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.datasetControl_DataSetSaveBefore);
            // 
            // tbNew
            // 
            this.tbNew.visible = false;
            // 
            // tbDelete
            // 
            this.tbDelete.visible = false;
            // 
            // grid
            // 
            this.grid.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grid.DataSource = this.tableMaster;
            gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
            this.grid.DesignTimeLayout = gridEXLayout1;
            this.grid.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsCcy,
            this.gsName,
            this.gsRate,
            this.gsBidRate,
            this.gsAskRate,
            this.gsBaseCcy});
            this.grid.Location = new System.Drawing.Point(8, 8);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(607, 280);
            this.grid.TabIndex = 1;
            this.grid.UpdatingRecord += new System.ComponentModel.CancelEventHandler(this.grid_UpdatingRecord);
            this.grid.AddingRecord += new System.ComponentModel.CancelEventHandler(this.grid_UpdatingRecord);
            // 
            // tableMaster
            // 
            this.tableMaster.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3,
            this.dataColumn4,
            this.dataColumn5,
            this.dataColumn6});
            this.tableMaster.TableName = "ccy";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "ccy";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "name";
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "rate";
            this.dataColumn3.DataType = typeof(decimal);
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "base_ccy";
            // 
            // gsCcy
            // 
            this.gsCcy.characterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.gsCcy.headerText = "=CcyCode";
            this.gsCcy.key = "ccy";
            // 
            // gsName
            // 
            this.gsName.headerText = "=Name";
            this.gsName.key = "name";
            // 
            // gsRate
            // 
            this.gsRate.dataType = lib.info.DataType.NumberType;
            this.gsRate.decimalPlaces = 6;
            this.gsRate.headerText = "=ExRate";
            this.gsRate.key = "rate";
            // 
            // gsBaseCcy
            // 
            this.gsBaseCcy.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
            this.gsBaseCcy.headerText = "=BaseCcy?";
            this.gsBaseCcy.key = "base_ccy";
            // 
            // dataColumn5
            // 
            this.dataColumn5.ColumnName = "bid_rate";
            this.dataColumn5.DataType = typeof(decimal);
            // 
            // dataColumn6
            // 
            this.dataColumn6.ColumnName = "ask_rate";
            this.dataColumn6.DataType = typeof(decimal);
            // 
            // gsBidRate
            // 
            this.gsBidRate.dataType = lib.info.DataType.NumberType;
            this.gsBidRate.decimalPlaces = 6;
            this.gsBidRate.headerText = "=BidRate";
            this.gsBidRate.key = "bid_rate";
            // 
            // gsAskRate
            // 
            this.gsAskRate.dataType = lib.info.DataType.NumberType;
            this.gsAskRate.decimalPlaces = 6;
            this.gsAskRate.headerText = "=AskRate";
            this.gsAskRate.key = "ask_rate";
            // 
            // UIViewCcy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.grid);
            this.Name = "UIViewCcy";
            this.Size = new System.Drawing.Size(623, 296);
            this.Controls.SetChildIndex(this.grid, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableMaster)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// object initializeUI
        /// </summary>
        public override void initializeUI()
        {
            base.initializeUI();
            // New rows start with "N", so the flag always has a value; the save check counts only
            // the exact value "Y".
            this.tableMaster.Columns["base_ccy"].DefaultValue = "N";
        }

        private void datasetControl_DataSetSaveBefore(object sender, UIDataSetControlDataSetCancelEventArgs e)
        {
            int numBase = 0;
            // Select() with no filter returns the current rows, so rows deleted in this session
            // are not counted. For example, USD "Y", HKD "N" and EUR "Y" give 2, and no "Y" at all
            // gives 0; both throw and stop the save.
            foreach (DataRow row in tableMaster.Select())
            {
                if (row["base_ccy"].ToString()=="Y")
                    numBase++;
            }
            if (numBase!=1)
                throw new AppException("Error.OneBaseCcy");
        }

        private void grid_UpdatingRecord(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The same handler serves AddingRecord and UpdatingRecord, and it acts on the selected
            // grid row as the record being edited. Only the rate is pinned to 1; the bid and ask
            // rates are left as entered.
            UIGridRow row = grid.getSelectedGridRow();
            if (row["base_ccy"].ToString()=="Y")
                row["rate"]=1;
        }

		private void datasetControl_DataSetClearAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
		}

		private void datasetControl_DataSetSaveAfter(object sender, UIDataSetControlDataSetEventArgs e)
		{
			ClientInfo.setLookupStationCache("CCY",null,null,null);
		}

    }
}
