/*
 * Form view for editing code table entries. Its dataset holds a master table and a code_table
 * table; a read-only text box shows the master's code_table_type, and a grid lists code_table rows
 * with a key, a description and four value columns. The dataset control opens the data on init
 * under the key CODE_TABLE_EDIT, with clearAfterSave off. Adding and deleting rows is turned off
 * in both the toolbar and the grid, and rows that already exist keep their code_table_key column
 * protected.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using lib.ui.control;
using lib.util;
using lib.info;
using lib.ui;
using lib.data;
using lib.rule;
using lib.client;

namespace lib.ui.appform {
  /**
   * View : Code Tables Edit
   * <PRE>
   * Control
   *   datasetControl  UIDataSetControl
   *
   * gridData            UIGrid
   * gridData.gridAttribute.columnStyles
   *   gsKey             UIGridColumnStyle
   *   gsDesc            UIGridColumnStyle
   * </PRE>
   */
  public class UIViewCodeTablesEdit : UIControlFormView {
    private UIGrid        gridData;
    private DataColumn    dataColumn1;
    private DataColumn dataColumn2;
    private System.ComponentModel.IContainer components;
    private DataTable tableCode;
    private UIGridColumnStyle gsKey;
    private UIGridColumnStyle gsDesc;
    private DataTable tableMaster;
    private DataColumn dataColumn3;
    private DataColumn dataColumn4;
    private DataColumn dataColumn5;
    private DataColumn dataColumn6;
    private lib.ui.control.UITextBox uiTextBox1;
    private UIGridColumnStyle gsValue1;
    private UIGridColumnStyle gsValue2;
    private UIGridColumnStyle gsValue3;
    private UIGridColumnStyle gsValue4;
    private lib.ui.control.UILabel uiLabel1;

    /// <summary>
    /// InitializeComponent has to run first so that init sees the controls the designer builds;
    /// init has an empty body.
    /// </summary>
    public UIViewCodeTablesEdit() {
      InitializeComponent();

      init();
    }
    private void init() {
    }
    /// <summary>
    /// Disposing the designer container also releases the column styles, since they were created
    /// with it, and then the base view is disposed.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewCodeTablesEdit));
      this.gridData = new lib.ui.control.UIGrid();
      this.gsKey = new lib.ui.control.UIGridColumnStyle(this.components);
      this.gsDesc = new lib.ui.control.UIGridColumnStyle(this.components);
      this.tableCode = new System.Data.DataTable();
      this.dataColumn1 = new System.Data.DataColumn();
      this.dataColumn2 = new System.Data.DataColumn();
      this.dataColumn3 = new System.Data.DataColumn();
      this.dataColumn4 = new System.Data.DataColumn();
      this.dataColumn5 = new System.Data.DataColumn();
      this.dataColumn6 = new System.Data.DataColumn();
      this.tableMaster = new System.Data.DataTable();
      this.uiTextBox1 = new lib.ui.control.UITextBox();
      this.uiLabel1 = new lib.ui.control.UILabel();
      this.gsValue1 = new lib.ui.control.UIGridColumnStyle(this.components);
      this.gsValue2 = new lib.ui.control.UIGridColumnStyle(this.components);
      this.gsValue3 = new lib.ui.control.UIGridColumnStyle(this.components);
      this.gsValue4 = new lib.ui.control.UIGridColumnStyle(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tableCode)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tableMaster)).BeginInit();
      this.SuspendLayout();
      // 
      // dataSet
      // 
      this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
                                                                 this.tableMaster,
                                                                 this.tableCode});

      this.datasetControl.clearAfterSave = false;
      this.datasetControl.controlKey = "CODE_TABLE_EDIT";
      this.datasetControl.openWhenInit = true;
      this.datasetControl.DataSetOpenBefore += new UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.DataSetControl_DataSetOpenBefore);
      this.datasetControl.DataSetSaveBefore += new UIDataSetControl.UIDataSetControlDataSetCancelEventHandler(this.DataSetControl_DataSetSaveBefore);
      this.tbNew.visible = false;
      this.tbDelete.visible = false;
      // 
      // gridData
      // 
      this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
      this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.gridData.DataMember = "code_table";
      this.gridData.DataSource = this.dataSet;
      gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
      this.gridData.DesignTimeLayout = gridEXLayout1;
      this.gridData.gridAttribute.allowAddNew = false;
      this.gridData.gridAttribute.allowDelete = false;
      this.gridData.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
                                                                                                  this.gsKey,
                                                                                                  this.gsDesc,
                                                                                                  this.gsValue1,
                                                                                                  this.gsValue2,
                                                                                                  this.gsValue3,
                                                                                                  this.gsValue4});
      this.gridData.gridAttribute.protectOldRowColumns = "code_table_key";
      this.gridData.Location = new System.Drawing.Point(8, 36);
      this.gridData.Name = "gridData";
      this.gridData.Size = new System.Drawing.Size(687, 276);
      this.gridData.TabIndex = 0;
      // 
      // gsKey
      // 
      this.gsKey.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
      this.gsKey.headerText = "=Code";
      this.gsKey.key = "code_table_key";
      // 
      // gsDesc
      // 
      this.gsDesc.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
      this.gsDesc.headerText = "=Description";
      this.gsDesc.key = "description";
      // 
      // tableCode
      // 
      this.tableCode.Columns.AddRange(new System.Data.DataColumn[] {
                                                                     this.dataColumn1,
                                                                     this.dataColumn2,
                                                                     this.dataColumn3,
                                                                     this.dataColumn4,
                                                                     this.dataColumn5,
                                                                     this.dataColumn6});
      this.tableCode.TableName = "code_table";
      this.dataColumn1.Caption = "Code";
      this.dataColumn1.ColumnName = "code_table_key";
      this.dataColumn2.ColumnName = "description";
      this.dataColumn3.ColumnName = "value_1";
      this.dataColumn4.ColumnName = "value_2";
      this.dataColumn5.ColumnName = "value_3";
      this.dataColumn6.ColumnName = "value_4";
      // 
      // tableMaster
      // 
      this.tableMaster.TableName = "code_table_master";
      // 
      // uiTextBox1
      // 
      this.uiTextBox1.bindingDataMember = "code_table_type";
      this.uiTextBox1.bindingDataSource = this.tableMaster;
      this.uiTextBox1.Location = new System.Drawing.Point(78, 8);
      this.uiTextBox1.Name = "uiTextBox1";
      this.uiTextBox1.ReadOnly = true;
      this.uiTextBox1.Size = new System.Drawing.Size(96, 22);
      this.uiTextBox1.TabIndex = 1;
      // 
      // uiLabel1
      // 
      this.uiLabel1.Location = new System.Drawing.Point(6, 6);
      this.uiLabel1.Name = "uiLabel1";
      this.uiLabel1.Size = new System.Drawing.Size(66, 23);
      this.uiLabel1.TabIndex = 2;
      this.uiLabel1.Text = "=Code";
      // 
      // gsValue1
      // 
      this.gsValue1.headerText = "[Value]1";
      this.gsValue1.key = "value_1";
      // 
      // gsValue2
      // 
      this.gsValue2.headerText = "[Value]2";
      this.gsValue2.key = "value_2";
      // 
      // gsValue3
      // 
      this.gsValue3.headerText = "[Value]3";
      this.gsValue3.key = "value_3";
      // 
      // gsValue4
      // 
      this.gsValue4.headerText = "[Value]4";
      this.gsValue4.key = "value_4";
      // 
      // UIViewCodeTablesEdit
      // 
      this.Controls.Add(this.uiLabel1);
      this.Controls.Add(this.uiTextBox1);
      this.Controls.Add(this.gridData);
      this.Name = "UIViewCodeTablesEdit";
      this.Size = new System.Drawing.Size(703, 320);
      this.Controls.SetChildIndex(this.gridData, 0);
      this.Controls.SetChildIndex(this.uiTextBox1, 0);
      this.Controls.SetChildIndex(this.uiLabel1, 0);
      ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tableCode)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tableMaster)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Wired to DataSetOpenBefore and DataSetSaveBefore; both bodies are empty and leave the event
    /// args as they are.
    /// </summary>
    private void DataSetControl_DataSetOpenBefore(object sender, UIDataSetControlDataSetCancelEventArgs e) {
    }
    private void DataSetControl_DataSetSaveBefore(object sender, UIDataSetControlDataSetCancelEventArgs e) {
    }
  }
}
