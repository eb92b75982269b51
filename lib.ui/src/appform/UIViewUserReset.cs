using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;

using lib.util;
using lib.info;
using lib.data;
using lib.rule;

namespace lib.ui.appform {
  /**
   * Reset Password UI.
   */
  public class UIViewUserReset : UIViewUser {
    private System.ComponentModel.IContainer components;

    public UIViewUserReset() {
      InitializeComponent();
      
      this.resetPwdOnly = true;
    }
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
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }
    #endregion
  }
}
