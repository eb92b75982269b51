/*
 * Localizes the text of each top-level item in the strip; items that are UIControls run their own
 * initializeUI instead. Drop-down children of the items are not visited.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.util;



namespace lib.ui.control
{
  [ToolboxBitmap(typeof(ContextMenuStrip))]
  public class UIContextMenuStrip : ContextMenuStrip, UIControl
  {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UIContextMenuStrip()
    {

    } //end UIContextMenuStrip()

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UIContextMenuStrip(System.ComponentModel.IContainer container)
      : base(container)
    {

    } // end UIContextMenuStrip

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void initializeUI()
    {
      UIControl control;
      foreach (ToolStripItem item in Items) {
        control = item as UIControl;
        if (control == null) {
          // Only non-UIControl items have their text localized here.
          item.Text = ClientLib.getLocalizedString(item.Text);
        } else {
          control.initializeUI();
        }
      } // foreach
    } // end initializeUI()

  } // end UIContextMenuStrip
}
