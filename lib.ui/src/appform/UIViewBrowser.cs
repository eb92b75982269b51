/*
 * Shows web pages in a UIBrowser that fills the view, and registers the view as the page's
 * scripting object, so script in the page can call its public methods while callJavaScript calls
 * functions in the page. gotoURL starts navigation under a wait cursor. When the browser raises
 * StartNewWindow, browser_StartNewWindow builds a second UIViewBrowser, passes that view's browser
 * Application object back through the event args, wraps the view in a form the size of the current
 * one and shows it through the active main form. Each new window is handled the same way. Dispose
 * releases the browser together with the designer components.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using lib.info;
using lib.ui.control;
using lib.util;
using lib.ui.form;

namespace lib.ui.appform
{
    /// <summary>
    /// Summary description for UIViewBrowser.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class UIViewBrowser : UIFunctionFormView
    {
        private ArrayList urlsVisited = new ArrayList();
        private DataSet dataSet;
        private DataTable tableUrl;
        private DataColumn dataColumn1;
        private System.Windows.Forms.ImageList imageList;
        public UIBrowser browser;
        private IContainer components;

        public UIViewBrowser()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Windows Forms only accepts a COM-visible object as ObjectForScripting, which is why
            // the class carries ComVisible(true); page script then reaches this view through
            // window.external.
            this.browser.ObjectForScripting = this;
        }

		/// <summary>
		/// object debugOut
		/// </summary>
		/// <param name="a_msg">string a_msg</param>
		/// <param name="a_param">object a_param</param>
		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}
        public void callJavaScript(String a_script, params object[] a_param)
        {
            // Document is only present once the browser holds a page, so calling a script function
            // before any navigation has no document to run it on.
            this.browser.Document.InvokeScript(a_script, a_param);
        }

        public void callJavaScript(String a_script)
        {
            this.browser.Document.InvokeScript(a_script);
        }

        public void gotoURL(string theURL)
        {
            try
            {
                // Navigate returns once navigation has started, not when the page has loaded, so
                // the wait cursor shows only briefly; the finally block restores the default
                // cursor even if Navigate throws.
                Cursor.Current = Cursors.WaitCursor;
                browser.Navigate(theURL);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && browser != null)
            {
                debugOut("browser dispose");
                browser.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewBrowser));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.tableUrl = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataSet = new System.Data.DataSet();
            this.browser = new lib.ui.control.UIBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.tableUrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "");
            this.imageList.Images.SetKeyName(6, "");
            // 
            // tableUrl
            // 
            this.tableUrl.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1});
            this.tableUrl.TableName = "url";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "url";
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "NewDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableUrl});
            // 
            // browser
            // 
            this.browser.AllowWebBrowserDrop = false;
            this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browser.Location = new System.Drawing.Point(0, 0);
            this.browser.Name = "browser";
            this.browser.Size = new System.Drawing.Size(464, 296);
            this.browser.TabIndex = 5;
            this.browser.WebBrowserShortcutsEnabled = false;
            this.browser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.browser_Navigating);
            this.browser.StartNewWindow += new System.EventHandler<lib.ui.control.UIBrowserNavigatingEventArgs>(this.browser_StartNewWindow);
            this.browser.NewWindow += new System.ComponentModel.CancelEventHandler(this.browser_NewWindow);
            // 
            // UIViewBrowser
            // 
            this.Controls.Add(this.browser);
            this.Name = "UIViewBrowser";
            this.Size = new System.Drawing.Size(464, 296);
            this.Controls.SetChildIndex(this.browser, 0);
            ((System.ComponentModel.ISupportInitialize)(this.tableUrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
           
        }

        private void browser_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void browser_BeforeNewWindow(object sender, UIBrowserNavigatingEventArgs e)
        {
        }

        private void browser_StartNewWindow(object sender, UIBrowserNavigatingEventArgs e)
        {
            UIViewBrowser view = new UIViewBrowser();
            // Handing back the new browser's Application object is what ties the requested window
            // to the new view, rather than to a separate browser window.
            e.AutomationObject = view.browser.Application;
            UIForm form = UIForm.createForm(view);
            // The new form copies the size of the form that hosts this view.
            form.Size = this.FindForm().Size;
            UIMainForm.activeMainForm.showForm(form);
        }

    }
}
