/*
 * Main runs single-threaded apartment as Windows Forms requires and leaves all real startup work
 * to GTSLiteClientStartup.startup().
 */
using obmeno.ui;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace obmeno
{
    /// <summary>
    /// Program start-up.
    /// </summary>
    class StartClientLite
    {
        /// <summary>
        /// Program Entry Point. 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Set before startup so the wait cursor shows while startup runs.
                Cursor.Current = Cursors.WaitCursor;

                (new GTSLiteClientStartup()).startup();
            }
            catch (Exception exc)
            {
                // The console gets the full exception text, including the stack trace.
                Console.WriteLine(exc);
                // The user sees only the exception's message.
                MessageBox.Show(exc.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StartClientLite()
        {
        }
    }
}
