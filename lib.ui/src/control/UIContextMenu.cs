/*
 * Localizes the texts of a ContextMenu's items, descending into submenus. An item that is itself a
 * UIControl runs its own initializeUI, and its submenus are not walked here.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.data;
using lib.util;


namespace lib.ui.control
{
  [ToolboxBitmap(typeof(ContextMenu))]
  public class UIContextMenu : ContextMenu, UIControl
  {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UIContextMenu()
    {

    } // end UIContextMenu()

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void initializeUI()
    {
      initializeMenuItems(MenuItems);
    } // end initializeUI()

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void initializeMenuItems(Menu.MenuItemCollection a_items)
    {
      UIControl control;
      foreach (MenuItem item in a_items) {
        // Every item's text is localized, including UIControl items, before their own initializeUI
        // runs.
        item.Text = ClientLib.getLocalizedString(item.Text);
        control = item as UIControl;
        if (control == null) {
          initializeMenuItems(item.MenuItems);
        } else {
          control.initializeUI();
        }
      } // foreach
    } // end initializeMenuItems()

  } // end UIContextMenu
}
