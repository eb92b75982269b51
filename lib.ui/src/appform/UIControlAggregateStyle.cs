using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using lib.ui.control;
using lib.util;
using lib.info;

namespace lib.ui.appform {
  /**
   * Control : a UIGridColumnStyle for Table Aggregates. 
   * 
   * Typical use: if a UIGrid does not display the entire
   * data table, use this control to calculate the aggregates 
   * for the table.
   *
   * <PRE>
   * Member variables:
   *   dataTable      the data table containing this column
   *   aggregateMode  function to perform (sum, average, custom)
   *   expression     custom aggregate (ie, aggregateMode == Custom)
   *   textBox        where to disply the results
   * </PRE>
   */
  [Serializable]
  [DesignTimeVisible(false)]
  public class UIControlAggregateStyle : System.ComponentModel.Component {
    private System.ComponentModel.Container components;

    public UIControlAggregateStyle(System.ComponentModel.IContainer container) {
      container.Add(this);
      InitializeComponent();
    }

    public UIControlAggregateStyle() {
      InitializeComponent();
    }

    #region Properties
    string _expression;
    [DefaultValue(null)]
    /**
     * Custom expression for Aggregate (as used in DataTable.Compute).
     *
     * aggregateMode must be Custom to use this property.
     */
    public string expression {
      get { return _expression; }
      set { _expression = Library.toNonZeroLengthString(value); }
    }

    DataTable _dataTable = null;
    [DefaultValue(null)]
    /**
     * Table to which this column belongs.
     */
    public DataTable dataTable {
      get { return _dataTable; }
      set { _dataTable = value; }
    }

    private UIControlTableAggregateMode _aggregateMode=UIControlTableAggregateMode.Sum;
    [DefaultValue(UIControlTableAggregateMode.Sum)]
    /**
     * Summarization function to perform on a Table witha field.
     */
    public UIControlTableAggregateMode aggregateMode {
      get { return _aggregateMode; }
      set { _aggregateMode = value; }
    }

    private UINumericTextBox _textBox = null;
    [DefaultValue(null)]
    /**
     * Name of textbox to display the result of the summarization.
     */
    public UINumericTextBox textBox {
      get { return _textBox; }
      set { _textBox = value; }
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
    }
    #endregion
  }
}
