/*
 * Startup of the client: AppInfo defaults, ClientInfo settings, the message catalogue of the settings
 * folder, the lookup processer and setup setting, then the login view in a form.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

using lib.info;
using lib.ui.appform;
using lib.ui.form;
using lib.util;

namespace obmeno.ui
{
    /// <summary>
    /// Program start-up, called by StartClientLite.Main.
    /// </summary>
    public class GTSLiteClientStartup
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void startup()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            ClientInfo.initSetting();
            loadMessages(AppInfo.DirectorySystemSetup + "/Messages.xml");

            ClientInfo.LookupProcesser = new GTSLiteLookupTableProcesser();
            ClientInfo.ClientSetupSetting = new GTSLiteClientSetupSetting();

            UIViewLogin view = new UIViewLogin();
            UIForm form = UIForm.createForm(view);
            form.StartPosition = FormStartPosition.CenterScreen;
            form.FormBorderStyle = FormBorderStyle.FixedSingle;
            form.MaximizeBox = false;

            Cursor.Current = Cursors.Default;
            Application.Run(form);
        }

        /// <summary>
        /// adds every MsgResItem of the catalogue (XmlSerializer MsgResItem[])
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void loadMessages(string a_file)
        {
            MsgResItem[] items = (MsgResItem[])Library.readObjectFromXmlFile(a_file, typeof(MsgResItem[]));
            foreach (MsgResItem item in items)
            {
                Library.addMsgResItem(item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // shown over the main window once it runs (Form.ActiveForm can be null, e.g. without a window manager)
            ClientLib.errHandle(UIMainForm.activeMainForm, e.Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Library.errHandle("GTSLiteClientStartup", e.ExceptionObject as Exception);
        }
    }
}
