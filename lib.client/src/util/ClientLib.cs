/*
 * WinForms client helpers: cached image and icon loading with a fallback icon, error and message
 * boxes tied to the owning form, data binding, localization, server dates, deferred focus and
 * sound playback. Most helpers read shared state from ClientInfo: the icon library, the current
 * language or the database engine. Message boxes and error display find their owner through
 * findForm. The two caches are static and shared by every caller in the process.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design;
using lib.icons;
using System.Runtime.InteropServices;
using lib.info;

namespace lib.util
{
    public static class ClientLib
    {
        /// <summary>
        /// Maps a name to the Image loaded for it; entries are never removed, so disposing a
        /// returned image would break every later caller that asks for the same name.
        /// </summary>
        private static IDictionary imageCache = new Hashtable();
        /// <summary>
        /// Maps a name to the Icon loaded for it, with the same sharing and lifetime as imageCache.
        /// </summary>
        private static IDictionary iconCache = new Hashtable();

        /// <summary>
        /// When Name containing "+" then Compose Image. (2007.11.14)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Image getImage(string a_name, Size a_size)
        {
            // A null name gives null, not the fallback image.
            if (a_name == null) { return null; }
            // Parts are drawn in order, later over earlier; for example "a.ico + b.ico" at 16x16
            // gives a new 16x16 bitmap with b drawn over a where b is opaque.
            string[] strs = a_name.Split(new char[] { '+' });
            Image composeImage = null;
            foreach (string subName in strs)
            {
                string trimSubName = subName.Trim();
                // Each trimmed part goes through the cached single-name lookup, so a part that
                // fails to load, an empty one from "a+" included, adds the fallback image instead.
                Image img = getImage(trimSubName);
                if (img != null)
                {
                    // The first loaded part, scaled to a_size, becomes the base bitmap; the result
                    // is new on every call and is not cached.
                    if (composeImage == null)
                    {
                        composeImage = new Bitmap(img, a_size);
                    }
                    // The Graphics is released after each part, before the next one is drawn.
                    Graphics g = Graphics.FromImage(composeImage);
                    g.DrawImage(img, new Rectangle(0, 0, a_size.Width, a_size.Height));
                    g.Dispose();
                }
            }
            return composeImage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Image getImage(string a_name, int a_size)
        {
            // The same value is used for width and height.
            return getImage(a_name, new Size(a_size, a_size));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Image getImage(string a_name)
        {
            if (a_name == null) { return null; }
            // A miss loads from the current icon library and caches the result under the exact
            // name given, so case and spacing differences are loaded and cached separately.
            Image image = imageCache[a_name] as Image;
            if (image == null)
            {
                try
                {
                    // The stream is kept open, because GDI+ needs the source stream for as long as
                    // the Image is alive.
                    image = Image.FromStream(ClientInfo.CurrentIconLibrary.getIconFile(a_name), true);
                    imageCache[a_name] = image;
                }
                catch (Exception ex)
                {
                    // The failing name is not cached, so each later call tries the load again and
                    // logs again.
                    Library.errHandle("ClientLib", ex);
                    Image fallbackImage = imageCache["question.ico"] as Image;
                    if (fallbackImage == null)
                    {
                        // If "question.ico" cannot be loaded either, this exception goes to the
                        // caller.
                        fallbackImage = Image.FromStream(ClientInfo.CurrentIconLibrary.getIconFile("question.ico"), true);
                        imageCache["question.ico"] = fallbackImage;
                    }
                    return fallbackImage;
                }
            }
            return image;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon getIcon(string a_name)
        {
            if (a_name == null) { return null; }
            // Same caching and fallback pattern as getImage(string), but for Icon objects in a
            // separate cache.
            Icon icon = iconCache[a_name] as Icon;
            if (icon == null)
            {
                try
                {
                    icon = new Icon(ClientInfo.CurrentIconLibrary.getIconFile(a_name));
                    iconCache[a_name] = icon;
                }
                catch (Exception ex)
                {
                    Library.errHandle("ClientLib", ex);
                    Icon fallbackIcon = iconCache["question.ico"] as Icon;
                    if (fallbackIcon == null)
                    {
                        fallbackIcon = new Icon(ClientInfo.CurrentIconLibrary.getIconFile("question.ico"));
                        iconCache["question.ico"] = fallbackIcon;
                    }
                    return fallbackIcon;
                }
            }
            return icon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getLocalizedExceptionMessage(Exception a_exception)
        {
            // Uses the language that ClientInfo holds at the time of the call.
            return Library.getLocalizedExceptionMessage(ClientInfo.CurrentLanguage, a_exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void errHandle(this object a_sender, Exception a_exception)
        {
            // The error is always logged; it is shown to the user only when findForm finds a form,
            // and when none is found nothing appears.
            Library.errHandle(a_sender, a_exception);
            Form form = findForm(a_sender);
            string strMessage = getLocalizedExceptionMessage(a_exception);
            if (form != null)
            {
                showError(form, strMessage);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Form findForm(object a_control)
        {
            Form form = null;
            // A sender that is not a Control, such as a plain string, falls through to the active
            // form.
            if (a_control != null && a_control is Control)
            {
                form = ((Control)a_control).FindForm();
            }

            if (form == null)
            {
                // Form.ActiveForm is null when the application is not active, so the result can be
                // null.
                form = Form.ActiveForm;
            }

            // A form that is being disposed is not returned, so no box is shown or owned by a
            // closing form.
            if (form != null && form.Disposing)
            {
                form = null;
            }
            return form;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setDataRowNumericFieldZero(DataRow a_row)
        {
            Library.setDataRowNumericFieldZero(a_row);
        }

        /// <summary>
        /// Target DataRow's DataTime Field Set SytemDate (2007.11.12). 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setDataRowDataTimeFieldSystemDate(DataRow a_row, DateTime a_date)
        {
            // MinValue marks that no value has been taken yet; each column of type exactly
            // DateTime gets a_date, and a row with no such column is left unchanged.
            DateTime dateTime = DateTime.MinValue;
            foreach (DataColumn column in a_row.Table.Columns)
            {
                if (column.DataType.Equals(typeof(DateTime)))
                {
                    if (dateTime == DateTime.MinValue)
                    {
                        dateTime = a_date;
                    }
                    a_row[column] = dateTime;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setDataRowDataTimeFieldSystemDate(DataRow a_row)
        {
            // Asks the database engine for its date on every call, so the row gets the server's
            // date and not the local clock.
            setDataRowDataTimeFieldSystemDate(a_row, getServerSysDate());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult showConfirm(object a_control, string a_msg, MessageBoxButtons a_buttons, MessageBoxDefaultButton a_default_button)
        {
            Form form = findForm(a_control);
            // Caption is empty and the icon is always Question; a null form leaves the box without
            // an owner.
            return MessageBox.Show(form, a_msg, "", a_buttons, MessageBoxIcon.Question, a_default_button);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult showConfirm(object a_control, string a_msg, MessageBoxButtons a_buttons)
        {
            // The first button is the default.
            return showConfirm(a_control, a_msg, a_buttons, MessageBoxDefaultButton.Button1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void showError(object a_control, string a_msg)
        {
            showMessage(a_control, a_msg, MessageBoxIcon.Error);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void debugOut(object a_msg, params object[] a_param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void showMessage(object a_control, string a_msg)
        {
            showMessage(a_control, a_msg, MessageBoxIcon.Information);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void showMessage(object a_control, string a_msg, MessageBoxIcon a_icon)
        {
            Form form = findForm(a_control);
            debugOut("show message form = " + (form != null ? form.Name : ""));
            MessageBox.Show(form, a_msg, "", MessageBoxButtons.OK, a_icon);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void unbindControlDataSource(this Control a_control, string a_bindname)
        {
            // The binding is looked up by property name; if none exists the call does nothing.
            if (a_control.DataBindings[a_bindname] != null)
            {
                a_control.DataBindings.Remove(a_control.DataBindings[a_bindname]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void bindControlDataSource(this Control a_control, string a_bindname, object a_datasource, string a_datamember)
        {
            try
            {
                // A null data source or data member adds no binding and raises no error.
                if (!(a_datasource == null || a_datamember == null))
                {
                    Binding b = new Binding(a_bindname, a_datasource, a_datamember);
                    a_control.DataBindings.Add(b);
                }
            }
            catch (Exception ex)
            {
                // On failure the column names and the source and member are logged before the
                // error, and the exception is then rethrown, so the caller still sees the failure.
                Library.displayAllColumnNames(a_datasource);
                Library.debugOut(a_control, "error in binding datasource " + a_datasource + "," + a_datamember);
                Library.errHandle("ClientLib", ex);
                throw ex;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isDesignMode(IComponent a_control)
        {
            // True only when the component is sited and its designer host has a designer for it,
            // as for a control placed on a form in a designer; at run time Site is normally null,
            // so this returns false.
            if (a_control.Site != null)
            {
                IDesignerHost designerHost = (IDesignerHost)a_control.Site.GetService(typeof(IDesignerHost));
                if (designerHost != null)
                {
                    IDesigner designer = designerHost.GetDesigner(a_control);
                    if (designer != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getLocalizedString(string a_text)
        {
            return Library.getLocalizedString(ClientInfo.CurrentLanguage, a_text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getLocalizedString(this IComponent a_control, string a_text)
        {
            // In design mode the text comes back unchanged and no language lookup through
            // ClientInfo takes place.
            if (isDesignMode(a_control))
            {
                return a_text;
            }
            return getLocalizedString(a_text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime getServerSysDate()
        {
            // No caching: each call asks the database engine again.
            return ClientInfo.CurrentDBEngine.getSysDate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime getServerSysDateTime()
        {
            return ClientInfo.CurrentDBEngine.getSysDateTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setFocus(Control a_current_control, Control a_focus_control)
        {
            // Focus is posted with BeginInvoke so it runs after the current event is handled; the
            // current control's handle is used first, then the target's, and if neither has a
            // handle nothing happens.
            if (a_current_control.IsHandleCreated)
            {
                a_current_control.BeginInvoke(new WaitCallback(focusControl), a_focus_control);
            }
            else
            {
                if (a_focus_control.IsHandleCreated)
                {
                    a_focus_control.BeginInvoke(new WaitCallback(focusControl), a_focus_control);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setFirstControlFocus(Control a_control)
        {
            setFirstControlFocus(a_control, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void setFirstControlFocus(Control a_control, bool a_invoke_mode)
        {
            // BeginInvoke needs a window handle, so a control that has none is skipped.
            if (!a_control.IsHandleCreated)
            {
                return;
            }
            if (a_invoke_mode)
            {
                a_control.BeginInvoke(new WaitCallback(focusFirstControl), a_control);
            }
            else
            {
                // Starting from null, moving forward, tab stops only, nested controls included, no
                // wrap: this selects the first tab-stop control in tab order.
                a_control.SelectNextControl(null, true, true, true, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void focusFirstControl(object a_control)
        {
            Control control = a_control as Control;
            // The handle is checked again because the control may have been destroyed between
            // posting and running.
            if (control != null && control.IsHandleCreated)
            {
                control.SelectNextControl(null, true, true, true, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void focusControl(object a_control)
        {
            Control control = a_control as Control;
            // Same recheck as focusFirstControl, since this runs later on the message queue.
            if (control != null && control.IsHandleCreated)
            {
                control.Focus();
            }
        }

        [DllImport("winmm.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool PlaySound(string pszSound, IntPtr hMod, SoundFlags sf);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void playSound(string a_file)
        {
            try
            {
                // When Library.isEmpty reports the name empty, "ding.wav" is used, resolved as a
                // file name.
                if (Library.isEmpty(a_file))
                {
                    PlaySound("ding.wav", IntPtr.Zero, SoundFlags.SND_FILENAME | SoundFlags.SND_ASYNC);
                }
                else
                {
                    // SND_ASYNC returns at once; the boolean result is ignored, and without
                    // SND_NODEFAULT a file that is not found plays the system default sound
                    // instead.
                    PlaySound(a_file, IntPtr.Zero, SoundFlags.SND_FILENAME | SoundFlags.SND_ASYNC);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the native call, such as a missing winmm.dll, are logged and not
                // rethrown.
                Library.errHandle("ClientLib", ex);
            }
        }
    }
}
