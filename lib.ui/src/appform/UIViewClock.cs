/*
 * Shows the server time in a small resizable window: a 500 ms timer writes it as HH:mm:ss into the
 * hosting form's title and into a label. The timer starts in initializeUI. Load shows the time
 * once, hides the maximize and minimize boxes, and re-renders on every resize so the font follows
 * the window height. Every step goes through FindForm, so the view must already be hosted in a
 * form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lib.ui.control;
using lib.ui.form;

namespace lib.ui.appform {
  public class UIViewClock : UIFunctionFormView {
    private System.Windows.Forms.Timer timer;
    private System.ComponentModel.IContainer components;
    private UILabel labelTime;

    public UIViewClock() {
      InitializeComponent();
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
      this.timer = new System.Windows.Forms.Timer(this.components);
      this.labelTime = new lib.ui.control.UILabel();
      this.SuspendLayout();
      // 
      // timer
      // 
      this.timer.Interval = 500;
      this.timer.Tick += new System.EventHandler(this.timer_Tick);
      // 
      // labelTime
      // 
      this.labelTime.AutoSize = true;
      this.labelTime.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
      this.labelTime.Location = new System.Drawing.Point(25, 0);
      this.labelTime.Name = "labelTime";
      this.labelTime.Size = new System.Drawing.Size(64, 16);
      this.labelTime.TabIndex = 1;
      this.labelTime.Text = "88:88:88";
      this.labelTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // UIViewClock
      // 
      this.autoCreateToolBar = false;
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
      this.AutoScroll = false;
      this.Controls.Add(this.labelTime);
      this.Font = new System.Drawing.Font("PMingLiU", 10F);
      this.Name = "UIViewClock";
      this.Size = new System.Drawing.Size(105, 25);
      this.Load += new System.EventHandler(this.UIViewClock_Load);
      this.Controls.SetChildIndex(this.labelTime, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #region event handler
    /// <summary>
    /// Reads the time through the active main form's serverClock, so a main form must exist before
    /// the first tick.
    /// </summary>
    private void timer_Tick(object sender, EventArgs e) {
      this.FindForm().Text = UIMainForm.activeMainForm.serverClock.getServerTime().ToString("HH:mm:ss");
      this.labelTime.Text = this.FindForm().Text;
    }
    #endregion

    #region overriden method
    public override void initializeUI() {
      base.initializeUI();
      timer.Start();
    }
    #endregion

    private void debugOut(object a_msg, params object[] a_param) {
      lib.util.Library.debugOut(this, a_msg, a_param);
    }

    private void UIViewClock_Load(object sender, EventArgs e) {
      this.timer_Tick(this, EventArgs.Empty);
      this.FindForm().MaximizeBox = false;
      this.FindForm().MinimizeBox = false;
      this.FindForm().Resize += new EventHandler(this.UIViewClock_Resize);
      this.UIViewClock_Render();
    }

    private void UIViewClock_Resize(object sender, EventArgs e) {
      this.UIViewClock_Render();
    }

    private void UIViewClock_Render() {
      // The font grows half a point per pixel of height above 45 and never drops below 10: height
      // 85 gives 8 + 40/2 = 28, and height 45 gives 8, which is raised to 10.
      int size = (int)(8 + (this.FindForm().Height - 45) / 2f);
      if (size < 10) {
        size = 10;
      }
      Font oldFont = this.labelTime.Font;
      this.labelTime.Font = new Font(oldFont.FontFamily, (float)size);
      oldFont.Dispose();
      System.Drawing.Size minimumSize = System.Windows.Forms.TextRenderer.MeasureText("88:88:88", this.labelTime.Font);
      // Centres the widest possible text rather than the current text, so the label does not shift
      // as the digits change; the 10 px shift to the left is clamped at 0.
      int x = (this.FindForm().Width - minimumSize.Width) / 2 - 10;
      this.labelTime.Left = x < 0 ? 0 : x;
    }

    #region 資源AP參數設定
    public override void setMiscSettings(string a_setting) {
      base.setMiscSettings(a_setting);
    }

    public override string getMiscSettings() {
      return base.getMiscSettings();
    }
    #endregion
  }
}
