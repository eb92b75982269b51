/*
 * Edits the code_table entries of one type in a grid. The type passed to the constructor is sent
 * as the code_table_type parameter when the data set opens, and it is written onto new or edited
 * rows before saving. New and Delete are hidden, and the key column of existing rows is protected.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using lib.ui.control;

namespace lib.ui.appform {
  public class UIViewCodeTables : UIControlFormView {
    private lib.ui.control.UIGrid gridData;
		private System.Data.DataTable tableCode;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
    private lib.ui.control.UIGridColumnStyle uiGridColumnStyle1;
    private lib.ui.control.UIGridColumnStyle uiGridColumnStyle2;
    private System.ComponentModel.IContainer components;
    private string codeTableType;

    public UIViewCodeTables() {
      this.InitializeComponent();
      this.init();
    }

    public UIViewCodeTables(string a_table_type) {
      this.InitializeComponent();
      codeTableType = a_table_type;
      this.init();
    }

    /// <summary>
    /// Returns the type given to the constructor; this is null when the parameterless constructor
    /// was used.
    /// </summary>
    public override string getInitParameter() {
      return codeTableType;
    }

    private void init() {
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      Janus.Windows.GridEX.GridEXLayout UIGrid_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
      this.gridData = new lib.ui.control.UIGrid();
      this.tableCode = new System.Data.DataTable();
      this.dataColumn1 = new System.Data.DataColumn();
      this.dataColumn2 = new System.Data.DataColumn();
      this.uiGridColumnStyle1 = new lib.ui.control.UIGridColumnStyle(this.components);
      this.uiGridColumnStyle2 = new lib.ui.control.UIGridColumnStyle(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tableCode)).BeginInit();
      this.SuspendLayout();
      // 
      // dataSet
      // 
      this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableCode});
      // 
      // datasetControl
      // 
      this.datasetControl.clearAfterSave = false;
      this.datasetControl.controlKey = "CODE_TABLE";
      this.datasetControl.editStyle = UIDataSetControlEditStyle.MultipleMasterRecord;
      this.datasetControl.openWhenInit = true;
      this.datasetControl.DataSetOpenBefore += new UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.DataSetControl_DataSetOpenBefore);
      this.datasetControl.DataSetSaveBefore += new UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.DataSetControl_DataSetSaveBefore);
      // 
      // tbNew
      // 
      this.tbNew.visible = false;
      // 
      // tbDelete
      // 
      this.tbDelete.visible = false;
      // 
      // gridData
      // 
      this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      this.gridData.DataMember = "code_table";
      this.gridData.DataSource = this.dataSet;
      UIGrid_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>code_table</Caption><Columns Collection=\"t" +
          "rue\"><Column0 ID=\"code_table_key\"><Caption>code_table_key</Caption><DataMember>c" +
          "ode_table_key</DataMember><Key>code_table_key</Key><Position>0</Position></Colum" +
          "n0><Column1 ID=\"description\"><Caption>description</Caption><DataMember>descript" +
          "ion</DataMember><Key>description</Key><Position>1</Position></Column1></Columns>" +
          "<GroupCondition ID=\"\" /><Key>code_table</Key></RootTable></GridEXLayoutData>";
      this.gridData.DesignTimeLayout = UIGrid_DesignTimeLayout;
      this.gridData.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.uiGridColumnStyle1,
            this.uiGridColumnStyle2});
      this.gridData.gridAttribute.protectOldRowColumns = "code_table_key";
      this.gridData.Location = new System.Drawing.Point(8, 8);
      this.gridData.Name = "gridData";
      this.gridData.Size = new System.Drawing.Size(504, 304);
      this.gridData.TabIndex = 0;
      // 
      // tableCode
      // 
      this.tableCode.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2});
      this.tableCode.TableName = "code_table";
      // 
      // dataColumn1
      // 
      this.dataColumn1.Caption = "Code";
      this.dataColumn1.ColumnName = "code_table_key";
      // 
      // dataColumn2
      // 
      this.dataColumn2.ColumnName = "description";
      // 
      // uiGridColumnStyle1
      // 
      this.uiGridColumnStyle1.headerText = "=Code";
      this.uiGridColumnStyle1.key = "code_table_key";
      // 
      // uiGridColumnStyle2
      // 
      this.uiGridColumnStyle2.headerText = "=Description";
      this.uiGridColumnStyle2.key = "description";
      // 
      // UIViewCodeTables
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.gridData});
      this.Name = "UIViewCodeTables";
      this.Size = new System.Drawing.Size(520, 320);
      ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tableCode)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    #region dataset event handler
    private void DataSetControl_DataSetOpenBefore(object sender, UIDataSetControlDataSetCancelEventArgs e) {
      e.parameterRow.addParameter("code_table_type", codeTableType);
    }

    private void DataSetControl_DataSetSaveBefore(object sender, UIDataSetControlDataSetCancelEventArgs e) {
      // The empty filter and sort with Added|ModifiedCurrent select only new and edited rows, so
      // unchanged and deleted rows keep their values. The designed schema has no code_table_type
      // column, so this relies on the loaded data supplying it.
      foreach (DataRow modify_row in tableCode.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.ModifiedCurrent)) {
        modify_row["code_table_type"] = codeTableType;
      }
    }
    #endregion
  }
}
