/*
 * Runs the main MDI window of the client. initForm must be called before the form loads: it builds
 * three virtual desktops, turns the user's accessible functions into task actions keyed by
 * function code, builds the menu from the same rows, connects the broadcast socket and creates
 * serverClock, all of which OnLoad and later calls depend on. Functions open as MDI child forms
 * created by reflection from the class name stored in their row, with an audit entry per show.
 * Saved desktop layouts are written to and read from the database per user and profile. Broadcast
 * messages show alerts or force a logout, and closing asks for confirmation, optionally saves the
 * layout and then logs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.exception;
using lib.info;
using lib.ui.control;
using lib.ui.form;
using lib.service;
using lib.streaming;
using lib.ui.util;
using lib.util;
using lib.data;


namespace lib.ui.appform
{
    /// <summary>
    /// MDI shell holding the function table, the virtual desktops, the broadcast connection and the
    /// list of recently activated views; all of these are per instance and only filled once
    /// initForm has run.
    /// </summary>
    public class UIMainForm : UIForm 
    {
        /// <summary>
        /// Pairs a function form built by loadSettings with its misc setting string and target
        /// desktop, so that forms can be created and configured first and shown only after every
        /// row has been read.
        /// </summary>
        public class SaveFormSetting
        {
            public UIFunctionForm form;
            public string miscSetting;
            /// <summary>
            /// 1-based desktop number from the saved row; loadSettings sets it right after
            /// construction, and if it stayed 0, the currentDeskTop setter would throw when the
            /// form is laid out.
            /// </summary>
            public short desktop;

            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            public SaveFormSetting(UIFunctionForm a_form, string a_setting)
            {
                form = a_form;
                miscSetting = a_setting;
            }
        }

        /// <summary>
        /// Keep-alive job for the broadcast socket; connectSocketConnector wraps it in a
        /// TimerProcess and starts it, and logout ends that process.
        /// </summary>
        public class KeepAliveTimer : ITimerProcess
        {
            private StreamingSocketConnector socketConnector;

            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            public KeepAliveTimer(StreamingSocketConnector a_socketConnector)
            {
                socketConnector = a_socketConnector;
            }

            /// <summary>
            /// Sends a single byte, which is zero because new arrays are zero-filled, and only
            /// while the connector reports a connection; a dropped connection is skipped silently,
            /// with no reconnect here.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            public void run()
            {
                if (socketConnector.isConnected()) {
                    socketConnector.sendMessage(new byte [1]);
                }
            }

            /// <summary>
            /// Returns 1000 × 60 = 60000 as the interval handed to TimerProcess.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            public int getInterval()
            {
                return 1000 * 60;
            }
        }

        /// <summary>
        /// setting_name that marks the row holding the main window's own geometry; every other
        /// row's setting_name is a function code.
        /// </summary>
        private const  String MAINFORM_SETTING_NAME = "MAINFORM";

        /// <summary>
        /// logout sets this to null only when it still refers to this instance, so a reference to
        /// another main form is left alone.
        /// </summary>
        public static UIMainForm activeMainForm;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// One MdiClient per virtual desktop, where index = desktop number − 1. It stays null until
        /// initVirtualDestop runs in initForm.
        /// </summary>
        private System.Windows.Forms.MdiClient[] virtualDesktopForm;
        /// <summary>
        /// Backing field for currentDeskTop, 1-based, starting on desktop 1.
        /// </summary>
        private int p_desktop = 1;
        // contains Instance of UIMainFormTaskAction keyed by function_code
        private System.Collections.IDictionary functions = new System.Collections.Hashtable();

        private System.Collections.IDictionary singleFunctions = new System.Collections.Hashtable();

        // contains Instance of UIMainFormTaskAction for custom menu item 
        private UIMainFormTaskActions customTaskActions;
        /// <summary>
        /// Built-in actions for the SYS.* function codes. setSpecifiedFunction puts them into
        /// functions in place of the generic actions, and their handlers are wired in
        /// InitializeComponent.
        /// </summary>
        private UIMainFormTaskAction taskDesktop1;
        private UIMainFormTaskAction taskDesktop2;
        private UIMainFormTaskAction taskDesktop3;
        private UIMainFormTaskAction taskSaveSetting;
        private UIMainFormTaskAction taskLoadSetting;
        private UIMainFormTaskAction taskClearSetting;
        private UIMainFormTaskAction taskTodayNewsViewer;
        private UIMainFormTaskAction taskLockScreen;

        /// <summary>
        /// Broadcast connection. initForm sets isSetFilterDisabled to true before connecting, and
        /// OnLoad clears it and refreshes the filter once startup work is done.
        /// </summary>
        public StreamingSocketConnector socketConnector;
        private BroadcastReceiver broadcastReceiver;
        private TimerProcess timer;
        /// <summary>
        /// Set only by an AlertLogout message. It skips the quit confirmation in askQuit and hides
        /// errors raised during logout.
        /// </summary>
        private bool forceExit = false;

        // used to indicate running from main() 
        public bool isRunTimeMode = false;

        /// <summary>
        /// Started in OnLoad only when the feature's sync interval is above zero; each tick
        /// calibrates serverClock.
        /// </summary>
        private System.Windows.Forms.Timer clockSyncTimer;
        /// <summary>
        /// Created at the end of initForm; getTodayNewsReport reads the server date from it, so the
        /// news report can't be fetched before initForm.
        /// </summary>
        public ServerClock serverClock;


        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public UIMainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Runs after InitializeComponent so that the designer settings exist before the window
            // is maximized.
            init();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void init()
        {
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
        }

        /// <summary>
        /// At load in run-time mode, applies startup options in a fixed order: the saved layout,
        /// the broadcast filter, the news report, the clock sync timer and the keyboard hook.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad(System.EventArgs e)
        {
            // Set before base.OnLoad so the wait cursor shows during the layout restore and the
            // report query below.
            Cursor.Current = Cursors.WaitCursor;
            base.OnLoad(e);
            // Outside run-time mode nothing here touches the server, the socket or the clock.
            if (isRunTimeMode)
            {
                // Passes a null profile, which loadSettings converts with
                // Library.toNonZeroLengthString before the query.
                if (ClientInfo.systemSetting()["load_setting_on_login"].ToString() == "Y")
                    loadSettings(null); 

                // The filter stays disabled from initForm until this point, so the refreshed
                // filter applies only after the layout has been restored.
                socketConnector.isSetFilterDisabled = false;
                socketConnector.refreshBroadcastReceiverFilter();

                // Display news
                if (ClientInfo.systemSetting()["display_today_news"].ToString() == "Y")
                {
                    ReportData data = getTodayNewsReport();
                    // In this startup path the news is shown only when the report has data; the
                    // menu action shows it either way.
                    if(!data.isNoData)
                        UIViewReportPreview.showReport(data);
                }

                // Periodically calibrate the server clock
                if (ClientInfo.CurrentFeature.ServerClockSyncInterval > 0)
                {
                    // Converts minutes to the milliseconds that Timer.Interval expects: 5 gives 5
                    // × 60 × 1000 = 300000. Values above 35791 minutes overflow int.
                    int interval = ClientInfo.CurrentFeature.ServerClockSyncInterval * 60 * 1000;
                    debugOut("will sync with server clock every " + ClientInfo.CurrentFeature.ServerClockSyncInterval + "min = " + interval + "ms");
                    clockSyncTimer.Interval = interval;
                    clockSyncTimer.Start();
                }

                // The hook installed here is stopped in Dispose.
                if (ClientInfo.CurrentFeature.BlockPrintScreen)
                {
                    debugOut("Blocking PrintScreen...");
                    UIKeyboardHook.StartKeyboardHook();
                }
            }                       
        }


        #region class initializaton
        /// <summary>
        /// Second stage of construction that must run before the form loads. The desktops come
        /// first so that currentDesktopForm exists, the function table before the menu because
        /// attachTaskActions looks menu ids up in it, custom messages after the standard resources,
        /// and the socket and serverClock last.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        virtual public void initForm(object a_preload_cache)
        {
            this.Icon = ClientInfo.IconForm;            

            // currentDeskTop is still its default of 1 here, so desktop 1's MdiClient is the one
            // attached to the form.
            initVirtualDestop(3);
            activateVirtualDesktop(currentDeskTop);

            ISecurityService security = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);

            debugOut("current lang = " + ClientInfo.CurrentLanguage);

            // The same per-language table feeds both the function actions and the menu hierarchy.
            System.Data.DataTable functionList = security.getUserAccessFunction(ClientInfo.CurrentLanguage);

            initFunctions(functionList);
            MainMenu parentMenu = createMainMenu(functionList);
            this.Menu = parentMenu;

            // Custom messages
            System.Collections.IDictionary result = security.getClientCustomization();
            // With no customization returned, no custom messages are added.
            if (result != null)
            {
                // Entries under resource_key are cast to MsgResItem by the foreach loop, so an
                // element of any other type throws.
                System.Collections.IList msgResItems = result["resource_key"] as System.Collections.IList;
                if (msgResItems != null)
                {
                    // must load custom message after all message resources are loaded
                    foreach (MsgResItem item in msgResItems)
                        Library.addMsgResItem(item);
                }
            }

            socketConnector.isSetFilterDisabled = true;
            connectSocketConnector();

            // Created last; the news report in OnLoad reads from it.
            serverClock = new ServerClock();
        }

        /// <summary>
        /// Prunes menu groups, meaning items with no id that aren't separators, when they have no
        /// visible child with an id or non-separator text. It walks backwards so that removing an
        /// item doesn't shift the indexes still to be visited, and it recurses first so that nested
        /// empty groups are gone before the parent is checked. For example, a group holding only a
        /// separator and a hidden function item is removed, and separators themselves are never
        /// removed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void removeEmptyMenuItem(UIMenuItem a_menu)
        {
             for(int i = a_menu.MenuItems.Count - 1; i >= 0 ; i--)
            {
                UIMenuItem item = (UIMenuItem)a_menu.MenuItems[i];
                removeEmptyMenuItem(item);

                if (Library.isEmpty(item.id) && item.Text != "-")
                {
                    bool hasValidChildren = false;
                    
                    foreach(UIMenuItem child in item.MenuItems)
                    {
                        if (child.Visible)
                        {
                            // A visible separator alone doesn't keep a group. Children hidden
                            // through isHideMenu count as absent.
                            if(!Library.isEmpty(child.id) || child.Text != "-")
                                hasValidChildren = true;
                        }
                    }

                    if (!hasValidChildren)
                        item.Parent.MenuItems.Remove(item);
                }
            }
        }

        /// <summary>
        /// Required to initialize this class completely
        /// </summary>
        /// <returns>Main Menu</returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private MainMenu createMainMenu(DataTable a_table)
        {           
            // Task actions are attached before pruning because attachTaskActions sets Visible from
            // isHideMenu, and the pruning reads Visible. The Exit item is appended after the
            // merged function menu, so it always comes last.
            UIMenuItem rootMenu = new UIMenuItem();
            UILib.constructFunctionHierachy(a_table, rootMenu);

            attachTaskActions(rootMenu);   
            removeEmptyMenuItem(rootMenu);

            MainMenu mainMenu = new MainMenu();
            
            mainMenu.MergeMenu(rootMenu);

            UIMenuItem menuExit = new UIMenuItem();
            menuExit.Text = ClientInfo.msg("Exit");
            menuExit.Click +=new System.EventHandler(this.menuExit_Click);

            mainMenu.MenuItems.Add(menuExit);

            return mainMenu;
        }

        /// <summary>
        /// Walks the whole menu tree and links every item whose id is a key in functions to that
        /// task, hiding it when the task has isHideMenu. If two items share an id, the task's
        /// menuItem ends up as the one visited last.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void attachTaskActions(UIMenuItem a_menu)
        {
            foreach (UIMenuItem item in a_menu.MenuItems)
            {
                UIMainFormTaskAction task = functions[item.id] as UIMainFormTaskAction;

                if (task != null)
                {
                    task.menuItem = item;
                    
                    if (task.isHideMenu)
                        item.Visible = false;
                }

                attachTaskActions(item);
            }
        }

        /// <summary>
        /// The clients are only created here; none is added to Controls until
        /// activateVirtualDesktop attaches the current one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void initVirtualDestop(int a_num_of_desktop)
        {
            this.virtualDesktopForm = new System.Windows.Forms.MdiClient[a_num_of_desktop];
            for (int i = 0; i < a_num_of_desktop; i++)
            {
                MdiClient temp = new MdiClient();
                virtualDesktopForm[i] = temp;
            }
        }

        /// <summary>
        /// The keyboard hook is stopped after base disposal whatever the disposing flag, including
        /// when BlockPrintScreen never started it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);

            UIKeyboardHook.StopKeyboardHook();
        }

        /// <summary>
        /// Every component is registered in components, so Dispose disposes them all together. The
        /// eight built-in actions are grouped in customTaskActions, the receiver reads from
        /// socketConnector, and setting IsMdiContainer makes the form create its own MdiClient,
        /// which activateVirtualDesktop later replaces with a desktop from virtualDesktopForm.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.customTaskActions = new UIMainFormTaskActions(this.components);
            this.taskDesktop1 = new UIMainFormTaskAction(this.components);
            this.taskDesktop2 = new UIMainFormTaskAction(this.components);
            this.taskDesktop3 = new UIMainFormTaskAction(this.components);
            this.taskSaveSetting = new UIMainFormTaskAction(this.components);
            this.taskLoadSetting = new UIMainFormTaskAction(this.components);
            this.taskClearSetting = new UIMainFormTaskAction(this.components);
            this.taskTodayNewsViewer = new UIMainFormTaskAction(this.components);
            this.taskLockScreen = new UIMainFormTaskAction(this.components);
            this.socketConnector = new StreamingSocketConnector(this.components);
            this.broadcastReceiver = new BroadcastReceiver(this.components);
            this.clockSyncTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
            this.taskDesktop1,
            this.taskDesktop2,
            this.taskDesktop3,
            this.taskSaveSetting,
            this.taskLoadSetting,
            this.taskClearSetting,
            this.taskTodayNewsViewer,
            this.taskLockScreen});
            this.taskDesktop1.ActionPerformed += new System.EventHandler(this.taskDesktop1_ActionPerformed);
            this.taskDesktop2.ActionPerformed += new System.EventHandler(this.taskDesktop2_ActionPerformed);
            this.taskDesktop3.ActionPerformed += new System.EventHandler(this.taskDesktop3_ActionPerformed);
            this.taskSaveSetting.ActionPerformed += new System.EventHandler(this.taskSaveSetting_ActionPerformed);
            this.taskLoadSetting.ActionPerformed += new System.EventHandler(this.taskLoadSetting_ActionPerformed);
            this.taskClearSetting.ActionPerformed += new System.EventHandler(this.taskClearSetting_ActionPerformed);
            this.taskTodayNewsViewer.ActionPerformed += new System.EventHandler(this.taskTodayNewsViewer_ActionPerformed);
            this.taskLockScreen.ActionPerformed += new System.EventHandler(this.taskLockScreen_ActionPerformed);
            this.socketConnector.parentControl = this;
            this.broadcastReceiver.socketReceiver = this.socketConnector;
            this.broadcastReceiver.MessageReceived += new lib.streaming.BroadcastReceiverEventHandler(this.broadcastReceiver_MessageReceived);
            this.clockSyncTimer.Tick += new System.EventHandler(this.clockSyncTimer_Tick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(632, 528);
            this.IsMdiContainer = true;
            this.Name = "UIMainForm";
            this.MdiChildActivate += new System.EventHandler(this.UIMainForm_MdiChildActivate);
            this.ResumeLayout(false);

        }

        #endregion

        #region Class variables

        /// <summary>
        /// Maps the 1-based desktop number to the array index: desktop 3 reads
        /// virtualDesktopForm[2]. It returns null before initVirtualDestop, and a number above the
        /// array length throws IndexOutOfRangeException.
        /// </summary>
        public System.Windows.Forms.MdiClient currentDesktopForm
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.virtualDesktopForm != null)
                {
                    return virtualDesktopForm[currentDeskTop - 1];
                }

                return null;
            }
        }

        /// <summary>
        /// The setter activates the desktop every time, even when the value is unchanged. Zero or a
        /// negative value throws, leaving p_desktop as it was. Only the lower bound is checked: 4
        /// is stored and then fails inside activateVirtualDesktop when currentDesktopForm indexes
        /// past the three desktops.
        /// </summary>
        public int currentDeskTop
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return p_desktop;
            }

            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value > 0)
                {
                    this.p_desktop = value;
                    activateVirtualDesktop(this.p_desktop);
                }
                else
                {
                    throw new Exception("Error.InvalidDesktopNo");
                }
            }
        }

        #endregion

        #region class methods

        /// <summary>
        /// Forwards to Library.debugOut with this form as the source.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// Builds one task per row that has a non-empty func_code; if a code appears in two rows,
        /// the later row replaces the earlier one. The password and hide flags are true only for
        /// "Y", and each generic task starts its own function when performed. After that, the SYS.*
        /// codes the user can reach are switched to the built-in actions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void initFunctions(System.Data.DataTable a_table)
        {
            UIMainFormTaskAction task;

            foreach (DataRow row in a_table.Rows)
            {
                if (!Library.isEmpty(row["func_code"]))
                {
                    task = new UIMainFormTaskAction();
                    task.mainForm = this;
                    task.func_code = row["func_code"].ToString();
                    task.text = row["name"].ToString();

                    task.eng_name = row["eng_name"].ToString();
                    task.maxNumOfWindow = Library.toInt(row["max_num"]);
                    task.isPasswordProtected = row["password"].ToString() == "Y";
                    task.isHideMenu = row["hide"].ToString() == "Y";
                    task.func_class_name = row["func_class"].ToString();
                    task.func_class_init_param = row["init_param"].ToString();
                    task.func_class_init_param_2 = row["init_param_2"].ToString();
                    task.ActionPerformed += new System.EventHandler(task.startFunction);
                    
                    functions[task.func_code] = task;
                }
            }


            // Only codes present in the user's rows are replaced, so a built-in action the user
            // has no access to never enters functions.
            setSpecifiedFunction("SYS.Desktop1", taskDesktop1);
            setSpecifiedFunction("SYS.Desktop2", taskDesktop2);
            setSpecifiedFunction("SYS.Desktop3", taskDesktop3);
            setSpecifiedFunction("SYS.ClearSetting", taskClearSetting);
            setSpecifiedFunction("SYS.SaveSetting", taskSaveSetting);
            setSpecifiedFunction("SYS.LoadSetting", taskLoadSetting);
            setSpecifiedFunction("SYS.LockScreen", taskLockScreen);
            setSpecifiedFunction("SYS.TodayNewsViewer", taskTodayNewsViewer);
        }

        /// <summary>
        /// Copies only text, eng_name, maxNumOfWindow and mainForm from the generated task. The
        /// password, hide and class fields are not carried over, and performing the replacement
        /// runs the form's own handler instead of startFunction. A code not in functions is left
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void setSpecifiedFunction(string a_func_code, UIMainFormTaskAction a_task)
        {
            UIMainFormTaskAction taskOri = functions[a_func_code] as UIMainFormTaskAction;

            if (taskOri != null)
            {
                a_task.func_code = a_func_code;
                a_task.text = taskOri.text;
                a_task.eng_name = taskOri.eng_name;
                a_task.maxNumOfWindow = taskOri.maxNumOfWindow;
                a_task.mainForm = taskOri.mainForm;

                functions[a_func_code] = a_task;
            }
        }

        /// <summary>
        /// Shows the form at its own size with a manual start position.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void showForm(Form a_form)
        {
            showForm(a_form, false);
        }

        /// <summary>
        /// Shows the form with a manual start position.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void showForm(Form a_form, bool a_full_screen)
        {
            showForm(a_form, a_full_screen, FormStartPosition.Manual);
        }

        /// <summary>
        /// With a_full_screen, the child is placed at 0,0 and sized to the parent's client area
        /// less 5 pixels, so a 632×528 client gives 627×523. The size read just before Show is put
        /// back afterwards when the window is Normal. The finally block writes an Enquiry audit
        /// entry for any UIFunctionForm whose view has a function id, passing the caught exception,
        /// or null on success, so failed shows are logged too before the exception is rethrown
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void showForm(Form a_form, bool a_full_screen, FormStartPosition a_pos)
        {
            Exception err = null;
            try
            {
                // Major purpose is to calculate the correct size from defined percentage
                if (a_full_screen)
                {
                    debugOut("max size = " + a_form.Size);
                    Size form_default_size = a_form.Size;
                    a_form.Left = 0;
                    a_form.Top = 0;
                    a_form.WindowState = FormWindowState.Normal;
                    a_form.Size = new Size(this.ClientSize.Width - 5, this.ClientSize.Height - 5);
                }

                a_form.MdiParent = this;
                a_form.StartPosition = a_pos;
                a_form.SelectNextControl(null, true, true, true, false);
                Size org_size = a_form.Size;
                a_form.Show();
                if (a_form.WindowState == FormWindowState.Normal)
                {
                    a_form.Size = new Size(org_size.Width, org_size.Height);
                }
            }
            catch (Exception ex)
            {
                err = ex;
                throw;
            }
            finally
            {
                UIFunctionForm form = a_form as UIFunctionForm;
                
                if (form != null && form.view != null)
                {
                    if (!Library.isEmpty(form.view.functionId))
                    {
                        AuditLogParameter logParam = new AuditLogParameter();
                        logParam.action = "Enquiry";
                        logParam.func_code = form.view.functionId;
                        ClientInfo.CurrentDBEngine.logSiteAuditTrail(err, logParam);
                    }
                }
            }
        }

        /// <summary>
        /// Single alert view reused for every message; addAlertMsg makes a new one once the old one
        /// is disposed.
        /// </summary>
        UIViewAlertDialog viewAlert;

        /// <summary>
        /// Runs under lock(this) so concurrent callers add to one dialog. Each message is appended
        /// to the existing view, a dialog is created only when the view has no parent form, and the
        /// dialog is made topmost and shown again on every call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void addAlertMsg(string a_msg)
        {
            lock (this)
            {
                if (UILib.isDisposedView(viewAlert))
                    viewAlert = new UIViewAlertDialog();
                viewAlert.addAlert(a_msg);
                Form viewFormParent = viewAlert.FindForm();

                if (viewFormParent == null)
                {
                    viewFormParent = UIForm.createDialog(viewAlert);
                }

                viewFormParent.TopMost = true;
                viewFormParent.Show();
            }
        }

        /// <summary>
        /// Checks the window limit and the password before creating the form. A limit of 0 means
        /// unlimited; with a limit of 2 and two open views whose functionId equals the code
        /// exactly, ExceedMaxWindow is thrown with "2". If the password dialog doesn't return OK,
        /// null is returned and nothing is created. A code missing from functions skips both
        /// checks, but getFunctionForm then throws Error.FunctionNotAccessible through
        /// checkFunctionAccess.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public Form startFunction(string a_func_code, bool a_show_form)
        {
            UIMainFormTaskAction task = this.getFunctionAccessAction(a_func_code);

            if (task != null)
            {
                if (task.maxNumOfWindow > 0)
                {
                    if (findOpenedUIFunctionFormsView(a_func_code).Count >= task.maxNumOfWindow)
                    {
                        int maxNum = task.maxNumOfWindow;
                        throw new lib.exception.AppException("Error.ExceedMaxWindow", maxNum.ToString());
                    }
                }

                if (task.isPasswordProtected)
                {
                    UIViewCheckPassword inputForm = new UIViewCheckPassword(ClientInfo.getStationPasswordPolicy(), ClientInfo.CurrentLogonUser);
                    
                    if (inputForm.ShowDialog(this) != DialogResult.OK)
                        return null;
                }
            }

            UIFunctionForm form = this.getFunctionForm(a_func_code);

            if (a_show_form && form != null)
            {
                showForm(form);
            }

            return form;
        }

        /// <summary>
        /// Starts the function and shows its form, discarding the returned form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void startFunction(string a_func_code)
        {
            startFunction(a_func_code, true);
        }

        /// <summary>
        /// Throws an AppException carrying the localized "Func." + code text when the code is not
        /// in the user's function table.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void checkFunctionAccess(string a_func_code)
        {
            UIMainFormTaskAction task = this.getFunctionAccessAction(a_func_code);
            if (task == null)
            {
                throw new lib.exception.AppException("Error.FunctionNotAccessible", ClientInfo.msg("Func." + a_func_code));
            }
        }

        /// <summary>
        /// Returns null for codes the user lacks and for rows whose func_code was empty. Hashtable
        /// rejects a null key with ArgumentNullException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public UIMainFormTaskAction getFunctionAccessAction(string a_func_code)
        {
            return functions[a_func_code] as UIMainFormTaskAction;
        }

		/// <summary>
		/// Find the last activated fucntion form group IFunctionFormView, which also downcastable to type a_type
		/// </summary>
		/// <param name="a_form_grp"> group to be find</param>
        /// <param name="a_type"> return type</param>
        /// return instance of IFunctionFormView which also downcastable to type a_type is returned, otherwise, method returns null 
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public UIFunctionFormView findLastActivatedFunctionFormViews(int a_form_grp, System.Type a_type)
		{
			UIFunctionFormView defaultView = null;
            // With no type, the newest entry is returned without checking its group or whether it
            // is disposed. An empty list returns null here and through the loop. Otherwise the
            // loop stops at the newest view that is not disposed, is of the type and is in the
            // group.
            if (a_type == null && lastActivatedViews.Count > 0)
                return (UIFunctionFormView) lastActivatedViews[0];
            
			for(int index = 0; index < this.lastActivatedViews.Count && defaultView == null ; index++)
			{
                UIFunctionFormView view = (UIFunctionFormView)this.lastActivatedViews[index];

                if(!UILib.isDisposedView(view))
					if(a_type.IsInstanceOfType(view))
						if ((int)view.formGroupCode == a_form_grp)
							defaultView = view;               
			}
			return defaultView;
		}

		/// <summary>
		/// Find the MDI form which form gui and group no match a_form_grp
		/// </summary>
		/// <param name="a_form_grp">group no to be find</param>
		/// return list of matching UIFunctionForm
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public IList findOpenedUIFunctionForms(int a_form_grp){
			// Child windows that aren't UIFunctionForm are skipped through the swallowed
			// InvalidCastException, the only exception caught here.
			IList view_list= new ArrayList();				
			for (int num = 0; num < this.MdiChildren.Length; num ++)
			{
                try
                {
                    UIFunctionForm form = (UIFunctionForm)this.MdiChildren[num];
                    if (form != null && form.view.formGroupCode == a_form_grp)
                        view_list.Add(form);
                }
                catch (InvalidCastException)
                {
                }
			}			
			return view_list;
		}
		
		/// <summary>
		/// Find any other free form group that form not in a_form_grp 
		/// </summary>
		/// <param name="a_form_grp">group no </param>
		/// return int
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public int findnextFormGroup(int a_form_grp){
			// Slots 0 to 9 stand for groups; the given group and every group in use are marked 99.
			// The search starts one after a_form_grp, wraps modulo 10 and skips group 0: with
			// a_form_grp 2 and groups 1 and 3 open, it returns 4. When groups 1 to 9 are all
			// taken, the 12 steps end on (a_form_grp + 3) % 10, e.g. 5 for 2. A group code outside
			// 0 to 9 throws IndexOutOfRangeException.
			int[] array = new int[10];

			array[a_form_grp] = 99; //ignore current group
			int num = 0;
			
			//Get those group already used, 0: unuse, 1: used
			for (num = 0; num < this.MdiChildren.Length; num ++)
			{
                try
                {
                    UIFunctionForm form;
                    form = (UIFunctionForm)this.MdiChildren[num];
                    array[form.view.formGroupCode] = 99; //guaranteed to be set 
                }
                catch (InvalidCastException)
                {
                }
	
			}	
			
			//find the next unused group
			num = (a_form_grp + 1) % 10;
		
			for (int i = 0; i <= 11; i ++)
			{
                if (array[num] == 0 && num != 0)
                    break;
                num = (num + 1) % 10;
			}
			return num;
		}
		
		/// <summary>
		/// Find the MDI which form type instance of a_type, also downcastable to parameter type, (min. PaitentInfoView)
		/// </summary>
		/// <param name="a_type">type of the control</param>
 
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IList findOpenedUIFunctionFormsView(int a_form_grp, System.Type a_type)
		{
			// Collects views, not forms, that have a function id, are not disposed, are of a_type
			// and are in the group. The cast to UIForm is not guarded here, so a child window of
			// another type throws InvalidCastException.
			IList view_list = new ArrayList();
			
			foreach (Form child_form in this.MdiChildren)
			{
                UIForm form = (UIForm)child_form;
                UIFunctionForm uiform = form as UIFunctionForm;

                if (uiform != null && uiform.view != null)
                    if (!Library.isEmpty(uiform.view.functionId))
                        if (!UILib.isDisposedView(uiform.view))
							if (a_type.IsInstanceOfType(uiform.view))
								if ((int)uiform.view.formGroupCode  == a_form_grp)
							    {
								    view_list.Add(uiform.view); 
							    }
			}

			return view_list;			
		}

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the test means an exact match when
        /// a_start_with_match is false and a prefix match when it is true: "ABC" then also matches
        /// "ABC.01". Disposed views are not filtered here. startFunction uses the exact form to
        /// count open windows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IList findOpenedUIFunctionFormsView(string a_func_code, bool a_start_with_match)
        {
            IList view_list = new ArrayList();
            foreach (Form child_form in this.MdiChildren)
            {
                UIForm form = (UIForm)child_form;
                UIFunctionForm uiform = form as UIFunctionForm;
 
                if (uiform != null && uiform.view != null)
                    if (!Library.isEmpty(uiform.view.functionId))
                        if (!a_start_with_match && uiform.view.functionId == a_func_code || a_start_with_match && uiform.view.functionId.StartsWith(a_func_code))
                            view_list.Add(uiform.view);
            }

            return view_list;
        }

        /// <summary>
        /// Exact function-code match.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IList findOpenedUIFunctionFormsView(string a_func_code)
        {
            return findOpenedUIFunctionFormsView(a_func_code, false);
        }

        /// <summary>
        /// Checks access first, then builds the class named in the task row by reflection. It uses
        /// two string arguments when init_param_2 is set, even if init_param is empty, one argument
        /// when only init_param is set, and the parameterless constructor otherwise. Errors are
        /// reported through Library.errHandle and then rethrown, with a TargetInvocationException
        /// replaced by its inner exception so callers see what the constructor threw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public object getFunctionObject(string a_func_code)
        {
            try
            {
                checkFunctionAccess(a_func_code);

                UIMainFormTaskAction task = functions[a_func_code] as UIMainFormTaskAction;

                Type tp = Library.getType(task.func_class_name);
                object obj;

                if (!Library.isEmpty(task.func_class_init_param_2))
                {
                    obj = Activator.CreateInstance(tp, task.func_class_init_param, task.func_class_init_param_2);
                }
                else if (!Library.isEmpty(task.func_class_init_param))
                {
                    obj = Activator.CreateInstance(tp, task.func_class_init_param);
                }
                else
                {
                    obj = Activator.CreateInstance(tp);
                }

                return obj;
            }
            catch (Exception ex)
            {
                Library.errHandle(this, ex);
                
                if (ex is System.Reflection.TargetInvocationException)
                    throw ex.InnerException;
                else
                    throw ex;
            }
        }

        /// <summary>
        /// Accepts only a UIFunctionFormView. functionId is set before the form is created, and
        /// both the form and the view take the task's text as their title; any other object throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public UIFunctionForm getFunctionForm(string a_func_code, object a_obj)
        {
            if (a_obj is UIFunctionFormView)
            {
                UIFunctionFormView view = (UIFunctionFormView)a_obj;

                view.functionId = a_func_code;
                UIFunctionForm form = UIFunctionForm.createForm(view);
                UIMainFormTaskAction task = functions[a_func_code] as UIMainFormTaskAction;
                form.Text = task.text;
                view.Text = task.text;                
                return form;
            }            
            throw new Exception("Application Form is not instance of " + typeof(UIFunctionFormView).FullName);
        }

        /// <summary>
        /// Creates the function object and wraps it in a titled form; both access and type failures
        /// surface as exceptions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public UIFunctionForm getFunctionForm(string a_func_code)
        {
            object form = getFunctionObject(a_func_code);
            return getFunctionForm(a_func_code, form);
        }

        /// <summary>
        /// When the main form isn't the active form, it is hidden, minimized and shown again to
        /// bring it to the front, then its window state is restored. A minimized window comes back
        /// as Normal and a maximized one stays maximized.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public void activateMainForm()
        {
		    if(!Object.ReferenceEquals(Form.ActiveForm, this))
            {
                debugOut("activate main form");

                // Preserve window state
                FormWindowState state = this.WindowState;

                // Place main form on top
                if (state == FormWindowState.Minimized)
                    state = FormWindowState.Normal;

                this.Hide();
                this.WindowState = FormWindowState.Minimized;
                this.Show();
                this.WindowState = state;
            }
            else
            {
                debugOut("skip activate main form");
            }
        }

        /// <summary>
        /// Reflection lookup of a private mdi_container field on Form. It is non-null only where
        /// Form declares that field, and its presence picks the branch taken in
        /// activateVirtualDesktop.
        /// </summary>
        private static readonly System.Reflection.FieldInfo monoMdiContainer = typeof(Form).GetField("mdi_container", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        /// <summary>
        /// Marks only the matching desktop button as pushed; an index outside 1 to 3 leaves all
        /// three unpushed. It then finds the MdiClient currently in Controls, keeping the last one
        /// found, and either switches visibility and the container field or swaps the MdiClient in
        /// Controls. In the swap, child windows stay inside their own MdiClient, so each desktop
        /// keeps its windows while hidden.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void activateVirtualDesktop(int a_index)
        {
			// reset all the pushed button to danactivated, then, activate the appointing button
			this.taskDesktop1.pushed = false;
			this.taskDesktop2.pushed = false;
			this.taskDesktop3.pushed = false;

            switch (a_index)
            {
                case 1: this.taskDesktop1.pushed = true;
                    break;
                case 2: this.taskDesktop2.pushed = true;
                    break;
                case 3: this.taskDesktop3.pushed = true;
                    break;
            }

			//get the current MDI client
            MdiClient temp = null;
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is MdiClient)
                {
                    temp = ctrl as MdiClient;
                }
            }

            // Mono: child windows of an MdiClient taken off the form fail, and the form keeps the MdiClient it made
            // itself as its MDI container; so every desktop stays on the form, only the one shown is visible and
            // is made the form's MDI container
            if (monoMdiContainer != null)
            {
                // Removes the MdiClient the form created itself, so only the desktops from the
                // array remain in Controls.
                if (temp != null && Array.IndexOf(virtualDesktopForm, temp) < 0) this.Controls.Remove(temp);
                foreach (MdiClient desktop in virtualDesktopForm)
                {
                    if (desktop.Parent != this) this.Controls.Add(desktop);
                    desktop.Visible = desktop == currentDesktopForm;
                }
                // Points the form's MDI container at the desktop being shown, so MdiChildren and
                // newly shown children refer to it.
                monoMdiContainer.SetValue(this, this.currentDesktopForm);
                // Keeps the desktop behind the form's other controls.
                this.currentDesktopForm.SendToBack();
            }
            else
			//if requested MDI client is not equal to the current MDI client
            if (currentDesktopForm != temp)
            {
				//remove the current MDI form, put the requested MDI form
                this.Controls.Remove(temp);

                // Attaches the requested desktop's client after the old one is taken off, so only
                // one MdiClient is in Controls at a time.
                this.Controls.Add(this.currentDesktopForm);
			}
	    }

        #endregion

        #region event handlers

        /// <summary>
        /// Close goes through OnClosing, so the quit confirmation still applies; errors are
        /// reported, not thrown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void menuExit_Click(object sender, System.EventArgs e)
        {
            try 
            {
                Close();
            }
            catch (Exception ex)
            {                
                ClientLib.errHandle(this, ex);
            }
        }

        #endregion

        #region init session
        /// <summary>
        /// An empty connect mode uses the default connection; otherwise the "BC" host from
        /// ClientInfo is passed together with the remoting host and port. The filter is built once
        /// from the user, the groups and the session, and then the keep-alive job starts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void connectSocketConnector()
        {
            if (Library.isEmpty(ClientInfo.CurrentConnectMode))
            {
                socketConnector.connect(ServiceNames.BROADCAST);
            }
            else
            {
                HostInfo bcHostInfo = ClientInfo.getConnectHost("BC");
                socketConnector.connect(ServiceNames.BROADCAST, AppInfo.HostRemoting, AppInfo.PortRemoting, bcHostInfo.serverName, bcHostInfo.servicePort);
            }

            // assume station never change
            this.broadcastReceiver.setFilter(new InboxMessageFilter(ClientInfo.CurrentLogonUser, ClientInfo.CurrentLogonUserGroups, AppInfo.CurrentSecuritySession.session_id));

            // Replaces any earlier timer reference; logout ends the one stored here.
            this.timer = new TimerProcess(new KeepAliveTimer(socketConnector));
            this.timer.start();
        }
        #endregion

        #region taskaction event listener
        /// <summary>
        /// Restores a profile in two passes. First it disposes every child on each desktop, then it
        /// creates and configures one form per row; afterwards it shows each form on its saved
        /// desktop and returns to desktop 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void loadSettings(string a_profile)
        {
            ParameterRow param = new ParameterRow();
            string profile = Library.toNonZeroLengthString(a_profile);
            param.addParameter("user_code", ClientInfo.CurrentLogonUser);
            param.addParameter("profile_name", profile);

            DataTable setting_table = ClientInfo.CurrentDBEngine.retrieveTable("UIMainForm.GetUserSettings", param);

            // Each desktop is activated before its current MDI children are disposed. The cast to
            // UIForm is outside the try block, so a child of another type throws out of
            // loadSettings.
            for (int index = 1; index <= this.virtualDesktopForm.Length; index++)
            {
                currentDeskTop = index;
                foreach (System.Windows.Forms.Form a_form in this.MdiChildren)
                {
                    UIForm lib_form = (UIForm)a_form;

                    if (lib_form != null)
                        lib_form.Dispose();
                }
            }

            // Remember the loaded forms, they are shown after all settings are applied
            IList<SaveFormSetting> customizedDesignTimeSettings = new List<SaveFormSetting>();

            // Each row runs in its own try block, so a failing row is reported and the remaining
            // rows are still read.
            foreach (DataRow row in setting_table.Rows)
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // The MAINFORM row is read as main window geometry only when the
                    // SaveMainFormSetting feature is on.
                    if (row["setting_name"].ToString() == MAINFORM_SETTING_NAME && ClientInfo.CurrentFeature.SaveMainFormSetting)
                    {
                        WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), row["window_state"].ToString());

                        if (this.WindowState == FormWindowState.Normal)
                        {
                            this.Left = Convert.ToInt32(row["x"]);
                            this.Top = Convert.ToInt32(row["y"]);
                            this.Width = Convert.ToInt32(row["width"]);
                            this.Height = Convert.ToInt32(row["height"]);
                        }
                    }
                    else
                    {
                        // getFunctionForm rechecks access, so a saved function the user can no
                        // longer reach throws and is reported for that row alone.
                        UIFunctionForm form = this.getFunctionForm(row["setting_name"].ToString());
                        if (form != null)
                        {
                            form.view.scale_size = Library.toInt(row["scale_size"]);
                            form.StartPosition = FormStartPosition.Manual;
                            form.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), row["window_state"].ToString());

                            if (form.WindowState == FormWindowState.Normal)
                            {
                                form.Left = Convert.ToInt32(row["x"]);
                                form.Top = Convert.ToInt32(row["y"]);
                                form.Width = Convert.ToInt32(row["width"]);
                                form.Height = Convert.ToInt32(row["height"]);
                            }

                            form.view.locked = row["locked"].ToString() == "Y";
                            form.view.formGroupCode = Library.toInt(row["group_code"]);
                            // Switches desktops while the form is still hidden; the layout pass
                            // below switches again before each show.
                            short desktop = Convert.ToInt16(row["desktop"]);
                            currentDeskTop = desktop;

                            // A colour is applied only when the field is non-empty and differs
                            // from the system default. A stored ControlText ARGB value, for
                            // instance, is not applied.
                            int fg = Library.toInt(row["fore_color"]);
                            if (!Library.isEmpty(row["fore_color"]))
                            {
                                if (fg != SystemColors.ControlText.ToArgb())
                                {
                                    form.view.setControlForeColor(Color.FromArgb(fg));
                                }
                            }

                            int bg = Library.toInt(row["back_color"]);
                            if (!Library.isEmpty(row["back_color"]))
                            {
                                if (bg != SystemColors.Control.ToArgb())
                                {
                                    form.view.setControlBackColor(Color.FromArgb(bg));
                                }
                            }

                            form.setMiscSettings(row["misc_setting"].ToString());
                            // Saved window bounds are applied only for the Normal state; Maximized
                            // or Minimized forms keep their default bounds.
                            customizedDesignTimeSettings.Add(new SaveFormSetting(form, row["misc_setting"].ToString()));
                            customizedDesignTimeSettings[customizedDesignTimeSettings.Count - 1].desktop = desktop;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ClientLib.errHandle(this, ex);
                }
            }

            // Layout the windows
            foreach (SaveFormSetting save in customizedDesignTimeSettings)
            {
                try
                {
                    UIFunctionForm form = save.form;
                    // Activating the saved desktop first makes showForm place the child on that
                    // desktop.
                    currentDeskTop = save.desktop;
                    showForm(form);

                }
                catch (Exception ex)
                {
                    ClientLib.errHandle(this, ex);
                }
            }

            // Whatever desktop the last row used, desktop 1 is shown at the end.
            currentDeskTop = 1;
        }


        /// <summary>
        /// Builds a user_setting table with one row per function form on every desktop, read
        /// directly from virtualDesktopForm without switching desktops, plus an optional MAINFORM
        /// row. It then runs one transaction that deletes the user's rows for the profile and
        /// inserts the new ones, so the profile is replaced as a whole.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void saveSettings(string a_profile)
        {
            string profile = Library.toNonZeroLengthString(a_profile);

            DataSet seting_data = new DataSet();

            DataTable table = seting_data.Tables.Add("user_setting");
            table.Columns.Add("user_code", typeof(string));
            table.Columns.Add("setting_id", typeof(string));
            table.Columns.Add("setting_name", typeof(string));
            table.Columns.Add("desktop", typeof(decimal));
            table.Columns.Add("window_state", typeof(string));
            table.Columns.Add("x", typeof(decimal));
            table.Columns.Add("y", typeof(decimal));
            table.Columns.Add("width", typeof(decimal));
            table.Columns.Add("height", typeof(decimal));
            table.Columns.Add("misc_setting", typeof(string));
            table.Columns.Add("fore_color", typeof(string));
            table.Columns.Add("back_color", typeof(string));
            table.Columns.Add("scale_size", typeof(decimal));
            table.Columns.Add("group_code", typeof(string));
            table.Columns.Add("locked", typeof(string));
            table.Columns.Add("profile_name", typeof(string));
            for (int index = 0; index < this.virtualDesktopForm.Length; index++)
            {
                System.Windows.Forms.MdiClient client = virtualDesktopForm[index];

                // Each control of an MdiClient is read as a Form by the foreach loop. Forms
                // without a function id are not saved.
                foreach (System.Windows.Forms.Form form in client.Controls)
                {
                    UIFunctionForm lib_form = form as UIFunctionForm;

                    // NULL = function template master
                    if (lib_form != null && !Library.isEmpty(lib_form.getFunctionId())) 
                    {
                        DataRow row = table.NewRow();

                        row["user_code"] = ClientInfo.CurrentLogonUser;
                        row["setting_id"] = Library.newGuid();
                        row["setting_name"] = lib_form.getFunctionId();
                        // Stored 1-based, so array index 0 is saved as desktop 1, matching what
                        // loadSettings assigns to currentDeskTop.
                        row["desktop"] = index + 1;
                        row["window_state"] = lib_form.WindowState.ToString();
                        row["x"] = lib_form.Left;
                        row["y"] = lib_form.Top;
                        row["width"] = lib_form.Width;
                        row["height"] = lib_form.Height;

                        // An empty misc setting is stored as DBNull.
                        row["misc_setting"] = Library.isEmpty(lib_form.getMiscSettings()) ? (object)DBNull.Value : lib_form.getMiscSettings();
                        // Colours are stored as ARGB integers in text, which loadSettings reads
                        // back with Library.toInt and compares with the system defaults.
                        row["fore_color"] = lib_form.view.ForeColor.ToArgb().ToString();
                        row["back_color"] = lib_form.view.BackColor.ToArgb().ToString();                        
                        row["scale_size"] = lib_form.view.scale_size;
                        row["group_code"] = lib_form.view.formGroupCode.ToString();
                        row["locked"] = lib_form.view.locked ? "Y" : "N";
                        row["profile_name"] = profile;

                        table.Rows.Add(row);
                    }
                }
            }

            if (ClientInfo.CurrentFeature.SaveMainFormSetting)
            {
                DataRow formSettingRow = table.NewRow();

                formSettingRow["user_code"] = ClientInfo.CurrentLogonUser;
                formSettingRow["setting_id"] = Library.newGuid();
                formSettingRow["setting_name"] = MAINFORM_SETTING_NAME;
                // Desktop 0 marks the main window row, which has no misc setting, colours or
                // group.
                formSettingRow["desktop"] = 0;
                formSettingRow["window_state"] = WindowState.ToString();
                formSettingRow["x"] = this.Left;
                formSettingRow["y"] = this.Top;
                formSettingRow["width"] = this.Width;
                formSettingRow["height"] = this.Height;
                formSettingRow["profile_name"] = profile;
              

                table.Rows.Add(formSettingRow);
            }


            Transaction trans = new Transaction();
            
            ParameterRow param = new ParameterRow();
            param.addParameter("a_user_code", ClientInfo.CurrentLogonUser);
            param.addParameter("a_profile_name", profile);
            

            // Runs before the inserts from the DataSet, within the same transaction.
            trans.addSqlStatement("UIMainForm.DeleteUserSettings", param);

            trans.addDataSet(seting_data);

            ClientInfo.CurrentDBEngine.executeTransaction(trans);
        }

        /// <summary>
        /// forceExit skips the dialog; otherwise only Yes allows quitting.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private bool askQuit()
        {
            if (forceExit)
                return true;

            if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.AskQuit"), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                return true;

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Stop the MDIContainer(or MainForm) from closing unless the user confirms
            e.Cancel = !askQuit();

            // asked here, not in OnClosed: Mono has closed the child windows by then, so there would be no desktop to save
            if (!e.Cancel && ClientInfo.CurrentFeature.AskSaveDesktopWhenQuit && ClientLib.showConfirm(this, ClientInfo.msg("Msg.SaveDesktopSettingWhenQuit"), MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    // Any exception from saving propagates out of OnClosing.
                    Cursor.Current = Cursors.WaitCursor;
                    saveSettings(null);
            }

            base.OnClosing(e);
            
        }

        /// <summary>
        /// Logs out after the base handler so the closed event has been raised first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e); // allow parent to handle this event

            logout(); // Close the app, any exeptions throwns away
        }

        /// <summary>
        /// Loads the profile picked in the dialog; cancelling changes nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void taskLoadSetting_ActionPerformed(object sender, System.EventArgs e)
        {
            UIViewUserDesktopProfile view = new UIViewUserDesktopProfile();
            view.setData(this.taskLoadSetting.text, ClientInfo.CurrentLogonUser, true);
            
            if (view.ShowDialog(this) == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                loadSettings(view.getProfileName());
            }
        }

        /// <summary>
        /// Saves under the chosen profile name and confirms with a message.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void taskSaveSetting_ActionPerformed(object sender, System.EventArgs e)
        {
            UIViewUserDesktopProfile view = new UIViewUserDesktopProfile();
            view.setData(this.taskSaveSetting.text, ClientInfo.CurrentLogonUser, false);

            if (view.ShowDialog(this) == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                saveSettings(view.getProfileName());
                ClientLib.showMessage(this, ClientInfo.msg("Msg.SaveCompleted"));
            }
        }

        /// <summary>
        /// Runs the same delete statement that saveSettings uses, without inserting, and leaves the
        /// open windows untouched.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void taskClearSetting_ActionPerformed(object sender, System.EventArgs e)
        {
            UIViewUserDesktopProfile view = new UIViewUserDesktopProfile();
            view.setData(this.taskClearSetting.text, ClientInfo.CurrentLogonUser, true);

            if (view.ShowDialog(this) == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;

                Transaction trans = new Transaction();

                lib.data.ParameterRow param = new lib.data.ParameterRow();
                param.addParameter("a_user_code", ClientInfo.CurrentLogonUser);
                param.addParameter("a_profile_name", view.getProfileName());


                // Deletes the rows for the current user and the chosen profile.
                trans.addSqlStatement("UIMainForm.DeleteUserSettings", param);
                ClientInfo.CurrentDBEngine.executeTransaction(trans);

                ClientLib.showMessage(this, ClientInfo.msg("Msg.DesktopSettingCleared"));
            }
        }

        /// <summary>
        /// The desktop handlers assign currentDeskTop, and its setter updates the buttons and swaps
        /// the visible desktop.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void taskDesktop1_ActionPerformed(object sender, System.EventArgs e)
        {            
                currentDeskTop = 1;

        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void taskDesktop2_ActionPerformed(object sender, System.EventArgs e)
        {                
                currentDeskTop = 2;               
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void taskDesktop3_ActionPerformed(object sender, System.EventArgs e)
        {
                currentDeskTop = 3;          
        }

        /// <summary>
        /// Shows the report even when it has no data, unlike the startup path in OnLoad.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void taskTodayNewsViewer_ActionPerformed(object sender, System.EventArgs e)
        {
                UIViewReportPreview.showReport(getTodayNewsReport());
        }

        /// <summary>
        /// Modal lock dialog owned by the main form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void taskLockScreen_ActionPerformed(object sender, System.EventArgs e)
        {
                UIViewLockScreen view = new UIViewLockScreen();
                view.ShowDialog(this);
        }

        /// <summary>
        /// Report for the current user and the server's date; it needs serverClock, which initForm
        /// creates.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private ReportData getTodayNewsReport()
        {
            ReportParam reportParam = new ReportParam();
            reportParam.reportKey = "lib.report.RptTodayNews";
            reportParam.reportParam.addParameter("a_user_code", ClientInfo.CurrentLogonUser);
            reportParam.reportParam.addParameter("a_today", serverClock.getServerDate());
            return UIViewReportPreview.getReportData(reportParam);
        }

        /// <summary>
        /// Only InboxMessage payloads are handled and other types are ignored. An Alert with an
        /// interval of 0 joins the persistent alert dialog, while any other interval shows a
        /// message that closes on its own after that interval. AlertLogout shows an auto-closing
        /// message with interval 15, then sets forceExit and closes, so the quit question is
        /// skipped and logout errors are not shown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void broadcastReceiver_MessageReceived(object sender, BroadcastReceiverEventArgs e)
        {
            if (e.data!= null)
            {
                debugOut("data received = " + e.data.GetType());
                InboxMessage message = e.data as InboxMessage;

                // Only InboxMessage is supported
                if (message != null)
                {
                    string msg = message.alertMessage;
                    if (message.isMessageResKey)
                    {
                        msg = ClientInfo.msg(message.alertMessage, message.alertMessageParameters);
                    }

                    if (message.messageType == "Alert")
                    {
                        if (message.autoCloseAlertInterval == 0)
                            addAlertMsg(msg);
                        else
                            UILib.showAutoClosesMessage(this, msg, message.autoCloseAlertInterval);
                    }
                    else if (message.messageType == "AlertLogout")
                    {
                        // Always looks up alertMessage as a resource key, whatever isMessageResKey
                        // says.
                        UILib.showAutoClosesMessage(this, ClientInfo.msg(message.alertMessage, message.alertMessageParameters), 15);
                        forceExit = true;
                        this.Close();
                    }
                }
            }           
        }


        #endregion

        #region logout
        /// <summary>
        /// Disposes child windows one by one, with each failure reported separately, then ends the
        /// keep-alive timer, disposes the receiver and logs out on the server. An exception in
        /// those later steps skips the rest of the try block and is shown only when forceExit is
        /// false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void logout()
        {
            try
            {
                debugOut("start logout");
                Cursor.Current = Cursors.WaitCursor;

                foreach (System.Windows.Forms.Form childForm in this.MdiChildren)
                {
                    try
                    {
                        if (!childForm.IsDisposed)
                            childForm.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Library.errHandle(this, ex);
                    }
                }

                // close broadcast connection
                timer.endProcess();
                broadcastReceiver.Dispose();

                // trigger logout trans
                ISecurityService security = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
                security.logout();
                debugOut("logout completed");
            }
            catch (Exception ex)
            {
                if (!forceExit)
                    ClientLib.errHandle(this, ex);
            }

            // Cleared only when the static still points at this instance.
            if (Object.ReferenceEquals(activeMainForm, this))
                activeMainForm = null;

            // Wait BroadcastReceiver release the connection
            System.Threading.Thread.Sleep(500); 

            Library.closeConsoleWriter();
        }
        #endregion

        /// <summary>
        /// Views in most-recent-first order, at most 5; findLastActivatedFunctionFormViews scans it
        /// from index 0.
        /// </summary>
        private IList lastActivatedViews = new System.Collections.ArrayList();

        /// <summary>
        /// The activated view is inserted at the front and the oldest entries are trimmed to 5. A
        /// view activated twice appears twice, so activating A, B, A gives A, B, A. The view is
        /// then told of its activation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void UIMainForm_MdiChildActivate(object sender, EventArgs e)
        {
			UIFunctionForm form = this.ActiveMdiChild as UIFunctionForm;
			if(form != null)
				if (form.view != null)
				{
					this.lastActivatedViews.Insert(0,form.view);
					while(this.lastActivatedViews.Count > 5)
						this.lastActivatedViews.RemoveAt(lastActivatedViews.Count - 1);
					form.view.onMdiFormActivate(sender, e);
				}
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void clockSyncTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                debugOut("calibrate server clock");
                // Calibration errors are reported and not thrown, so the timer keeps ticking.
                if (serverClock != null)
                    serverClock.calibrate(false);
            }
            catch (Exception ex)
            {
                Library.errHandle(this, ex);
            }
        }

        public bool allowsetTile = true;
	}
}
