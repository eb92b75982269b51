/*
 * Provides a base user control for function forms hosted in a window: it owns an exit action, a
 * shortcut table built from basic and custom task actions, and a context menu that locks the
 * window, picks a form group icon, recolors controls and scales the font. Key presses reach
 * onFormKeyDown, which tries the shortcut table, then the exit key from the system settings, then
 * a client setup hook. A matched action runs through performTask, which may first validate the
 * active control. Exiting raises BeforeExit, which can cancel, then disposes the hosting form or
 * the view itself, then raises AfterExit. The shortcut table is built in initializeUI and the
 * context menu is attached in initializeUIForm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;

using lib.ui.validator;
using lib.ui.control;
using lib.util;
using lib.info;
using lib.exception;

namespace lib.ui.form
{
    public class UIFunctionFormView : UIView
    {
        /// <summary>
        /// The single action placed in basicTaskActions by InitializeComponent; its ActionPerformed
        /// handler runs the exit sequence, and onFormKeyDown also runs it for the configured exit
        /// key.
        /// </summary>
        protected UITaskAction tbExit;
        public UIFunctionFormView()
        {
            // InitializeComponent must run first, because init puts the menu items it creates into
            // menuFormGroups, and the formGroupCode setter indexes that array.
            InitializeComponent();
            init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) 
            {
                // The components container owns basicTaskActions, tbExit and customTaskActions,
                // which InitializeComponent creates with it, so disposing it releases them as
                // well.
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void init()
        {
            this.AutoScroll = true;
            // The array position is the form group code: item 0 is the default group and items 1
            // to 9 are the numbered groups, so valid codes run from 0 to 9.
            this.menuFormGroups = new MenuItem[]
            {
                this.menuFormGroup0, this.menuFormGroup1, this.menuFormGroup2, this.menuFormGroup3,
                this.menuFormGroup4, this.menuFormGroup5, this.menuFormGroup6, this.menuFormGroup7,
                this.menuFormGroup8, this.menuFormGroup9 
            };
        }
        

        //==============================================================================
		//: Form Properties
		//==============================================================================

        public int formGroupCode
        {
            get 
            { 
                return _formGroupCode; 
            }
            set
            {
                // The range check uses the array length, so with ten menu items the accepted
                // values are 0 to 9, and anything else throws before the field or the menu
                // changes.
                if (value >= 0 && value < menuFormGroups.Length)
                {
                    _formGroupCode = value;
                    //set menu checked
                    for (int i = 0; i < menuFormGroups.Length; i++)
                    {
                        MenuItem m = menuFormGroups[i];
                        m.Checked = false ;
                    }
                    // Exactly one group entry stays checked, which keeps the menu in step with the
                    // stored code.
                    menuFormGroups[value].Checked = true ;
                    //set form icon
                    Form f = FindForm();
                    // Without a hosting form only the code and the menu check marks change; the
                    // icon is left alone.
                    if (f != null)
                    {
                        if (value == 0)
                        {
                            f.Icon = ClientInfo.IconForm;
                        }
                        else
                        {
                            // Numbered groups load an icon file named after the code, so group 3
                            // loads "3.ico".
                            f.Icon = ClientLib.getIcon(value.ToString() + ".ico");
                        }
                    }
                }
                else
                {
                    throw new Exception("Invalid Form Group Index : " + value );
                }
            }
        }

        [DefaultValue(false)]
        public bool locked
        {
            get
            {
                return _locked;
            }
            set
            {
                // The flag is stored even when no form hosts the view, but the border, boxes and
                // menu text change only once FindForm finds one.
                _locked = value;
                Form f = FindForm();
                if (f != null)
                {
                    if (value)
                    {
                        f.FormBorderStyle = FormBorderStyle.Fixed3D;
                        f.MaximizeBox = false;
                        f.MinimizeBox = false;
                        // The menu text always offers the opposite of the current state, so a
                        // locked window shows the unlock entry.
                        this.menuLockWindow.Text = ClientInfo.msg("UIView.UnlockWindow");
                    }
                    else
                    {
                        f.FormBorderStyle = FormBorderStyle.Sizable;
                        f.MaximizeBox = true;
                        f.MinimizeBox = true;
                        this.menuLockWindow.Text = ClientInfo.msg("UIView.LockWindow");
                    }
                }
            }
        }

        //==============================================================================
		//: Form Events
		//==============================================================================
		
		public event CancelEventHandler BeforeExit;
		public event EventHandler AfterExit;
		public event EventHandler MdiFormActivate;

		/// <summary>
		/// Any exception from a handler is reported instead of passed on, so exit goes ahead unless
		/// a handler set Cancel before it failed.
		/// </summary>
		public void onBeforeExit(object sender, CancelEventArgs e)
		{
			try
			{
				// The wait cursor covers the time the handlers run; the finally block restores the
				// default cursor even when a handler throws.
				Cursor.Current = Cursors.WaitCursor ;
				if (BeforeExit != null)
				{
					BeforeExit(sender, e);
				}
			}
			catch (Exception exc)
			{
				ClientLib.errHandle(this, exc);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
		
		/// <summary>
		/// Raised by the exit sequence only after the form or view has been disposed, so handlers
		/// should not touch this view's controls.
		/// </summary>
		public void onAfterExit(object sender, EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor ;
				if (AfterExit != null)
				{
					AfterExit(sender, e);
				}
			}
			catch (Exception exc)
			{
				ClientLib.errHandle(this, exc);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
		
        /// <summary>
        /// Has the same cursor and error handling as the two exit raisers, for handlers of
        /// MdiFormActivate.
        /// </summary>
        public void onMdiFormActivate(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (MdiFormActivate != null)
                {
                    MdiFormActivate(sender, e);
                }
            }
            catch (Exception exc)
            {
                ClientLib.errHandle(this, exc);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }


        //==============================================================================
        //: Task Action Handlers
        //==============================================================================
        
        public void exitForm()
		{
			// Runs the same sequence as the exit action, but directly, so it skips the validation
			// check that performTask would make.
			tbExit_ActionPerformed(this, EventArgs.Empty);
		}
		
		private void tbExit_ActionPerformed(object sender, EventArgs e)
		{
		    CancelEventArgs ce = new CancelEventArgs();
		    // BeforeExit handlers can block the exit by setting Cancel, for example with
		    // displayExitBeforeSaveWarning.
		    onBeforeExit(this, ce);
		    if (!ce.Cancel)
		    {
		        // Disposing the hosting form also disposes this view as one of its controls; when
		        // the view is not in a form it disposes itself.
		        if (this.FindForm() != null)
		        {
                    this.FindForm().Dispose();
                }
                else
                {
                    this.Dispose();
                }
                onAfterExit(this, EventArgs.Empty);
		    }
		}

		//==============================================================================
        //: Properties
        //==============================================================================

        [DefaultValue(true)]
        public override bool AutoScroll
        {
            get
            {
                return base.AutoScroll;
            }
            set
            {
                base.AutoScroll = value;
            }
        }

        [DefaultValue(true)]
        public virtual bool autoCreateToolBar
        {
            get
            {
                return _autoCreateToolBar;
            }
            set
            {
                _autoCreateToolBar = value;
            }
        }

        /// <summary>
        /// Subclasses can override this to give their own basic action set; by default it is the
        /// set that holds only tbExit.
        /// </summary>
        protected virtual UITaskActions taskActionsObject
        {
            get
            {
                return basicTaskActions;
            }
        }

        /// <summary>
        /// Basic actions are added before custom ones, and resetTaskShortcutKeys depends on this
        /// order.
        /// </summary>
        public UITaskActionCollection allTaskActions()
        {
            UITaskActions ta = new UITaskActions();
            ta.addTaskActions(this.taskActionsObject);
            ta.addTaskActions(this.customTaskActions);
            return ta.actions;
        }

        //==============================================================================
        //: Methods
        //==============================================================================

        public override void initializeUI()
        {
            base.initializeUI();
            // The shortcut table depends on the actions that exist at this point, so it must be
            // rebuilt if actions are added later.
            this.resetTaskShortcutKeys();
        }

        protected void resetTaskShortcutKeys()
        {
            shortCutKeys.Clear();
            foreach (UITaskAction a in this.allTaskActions())
            {
                if (a.shortCutKey != Keys.None)
                {
                    // Later actions overwrite earlier ones with the same key, so a custom action
                    // with the same shortcut as a basic action replaces it.
                    shortCutKeys[a.shortCutKey] = a;
                }
            }
        }

        public override void initializeUIForm()
        {
            base.initializeUIForm();
            this.createDefaultContextMenu();
        }

        public void onBindingContextChanged()
        {
            // Gives outside callers a public way to raise the protected binding context change
            // notification.
            this.OnBindingContextChanged(EventArgs.Empty);
        }

        protected override void onFormKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                // The Hashtable indexer gives null for a key that is not in the table, so unmapped
                // keys fall through to the next stage.
                UITaskAction a = shortCutKeys[e.KeyData] as UITaskAction;
                if (a != null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    this.performTask(a);
                    e.Handled = true;
                }
            }
            if (!e.Handled)
            {
                if (ClientInfo.CurrentDBEngine != null)
                {
                    // The configured exit key is stored as text, so the pressed key data is turned
                    // into text with the same helper before the comparison.
                    DataRow d = ClientInfo.systemSetting();
                    // The exit key is only looked up when a database engine is current, since the
                    // setting comes from the system settings row.
                    if (d["exit_key_code"].ToString() == Library.keyCodeToText(e.KeyData))
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        performTask(tbExit);
                        e.Handled = true;
                    }
                }
            }

            if (!e.Handled)
            {
                // The client setup hook only sees keys that neither the shortcut table nor the
                // exit key handled.
                ClientInfo.ClientSetupSetting.handleUIFunctionFormViewKeyDown(this, e);
            }
            // The base handler runs in every case, whether or not a stage here handled the key.
            base.onFormKeyDown(e);
        }

        public void performTask(UITaskAction a_action)
        {
            bool perform = true;
            // tbExit has causeValidation set to false, so a failed validation never blocks
            // exiting.
            if (a_action.causeValidation)
            {
                perform = this.validateActiveControl();
            }
            if (perform)
            {
                a_action.onActionPerformed(EventArgs.Empty);
            }
        }

        //==============================================================================
        //: Methods : virtual
        //==============================================================================

        public virtual string getInitParameter()
        {
            return null;
        }

        public virtual string getMiscSettings()
        {
            return null;
        }

        public virtual void setMiscSettings(string a_setting)
        {
        }

        //==============================================================================
        //: Methods : Form
        //==============================================================================

        public bool validateActiveControl()
        {
            Control c = this.ActiveControl;
            // Taking activation away from c makes the framework validate it. If its validation
            // cancels, activation stays on c, the comparison gives false, and the caller skips the
            // action.
            if (c != null)
            {
                // The dummy view must be visible to take activation, and it is hidden again before
                // returning so it never shows between tasks.
                dummyView.Visible = true;
                // activated, not focused: Mono's Focus of a container control such as the dummy view skips the validation of c
                this.ActiveControl = dummyView;
                bool r = this.ActiveControl == dummyView;
                // Focus is returned to the original control whatever the outcome, so the user
                // continues where they were.
                c.Focus();
                dummyView.Visible = false;
                return r;
            }
            // With no active control there is nothing to validate, so the action may run.
            return true;
        }

        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// Walks down through nested UIViews, following each view's active control, and returns the
        /// innermost control that is not a UIView.
        /// </summary>
        private Control getActiveControl()
        {
            Control c = this.ActiveControl;
            UIView v = c as UIView;
            while (v != null)
            {
                c = v.ActiveControl;
                v = c as UIView;
            }
            return c;
        }

        public ContextMenu createDefaultContextMenu()
        {
            // initializeUI is called on the menu before it is attached as this view's context
            // menu.
            defaultContextMenu.initializeUI();
            this.ContextMenu = defaultContextMenu;
            return this.defaultContextMenu;
        }

        public virtual void setControlBackColor(Color a_color)
        {
            this.setControlBackColor(this, a_color);
        }

        public void setControlForeColor(Color a_color)
        {
            this.setControlForeColor(this, a_color);
        }

        /// <summary>
        /// Sets the color on the control itself, then recurses only into children that are
        /// ContainerControls and into the pages of TabControls; other children get no color set
        /// explicitly.
        /// </summary>
        private void setControlBackColor(Control a_control, Color a_color) 
        {
            if (a_control != null)
            {
                a_control.BackColor = a_color;
                foreach (Control c in a_control.Controls)
                {
                    if (c != null)
                    {
                        if (c is ContainerControl)
                        {
                            this.setControlBackColor(c, a_color);
                        }
                        else if (c is TabControl)
                        {
                            TabControl t = (TabControl)c;
                            foreach (TabPage p in t.TabPages)
                            {
                                this.setControlBackColor(p, a_color);
                            }
                        }
                    }
                }
            }
        }

        protected void displayExitBeforeSaveWarning(CancelEventArgs e)
        {
            // Anything but Yes, including closing the box, cancels the pending exit.
            if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.ExitBeforeSave"), MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        private void setControlForeColor(Control a_control, Color a_color)
        {
            if (a_control != null)
            {
                a_control.ForeColor = a_color;
                foreach (Control c in a_control.Controls)
                {
                    if (c != null)
                    {
                        if (c is ContainerControl)
                        {
                            this.setControlForeColor(c, a_color);
                        }
                        else if (c is TabControl)
                        {
                            TabControl t = (TabControl)c;
                            foreach (TabPage p in t.TabPages)
                            {
                                this.setControlForeColor(p, a_color);
                            }
                        }
                    }
                }
            }
        }

        private void menuChooseFG_Click(object sender, EventArgs e)
        {
            try
            {
                ColorDialog dialog = new ColorDialog();
                // The dialog opens on the current color, so pressing OK without a change repaints
                // with the same color.
                dialog.Color = this.ForeColor;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.setControlForeColor(this, dialog.Color);
                }
            }
            catch (Exception exc)
            {
                ClientLib.errHandle(this, exc);
            }
        }

        private void menuLockWindow_Click(object sender, EventArgs e)
        {
            try
            {
                // The toggle goes through the locked setter, so the border style and the menu text
                // are updated together.
                this.locked = !(this.locked);
            }
            catch (Exception exc)
            {
                ClientLib.errHandle(this, exc);
            }
        }

        private void menuChooseBG_Click(object sender, EventArgs e)
        {
            try
            {
                ColorDialog dialog = new ColorDialog();
                dialog.Color = this.BackColor;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.setControlBackColor(this, dialog.Color);
                }
            }
            catch (Exception exc)
            {
                ClientLib.errHandle(this, exc);
            }
        }

        private void menuResetColor_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Resets to the system control colors through the same recursive walk that the
                // custom color choice uses.
                this.setControlForeColor(this, SystemColors.ControlText);
                this.setControlBackColor(this, SystemColors.Control);
            }
            catch (Exception exc)
            {
                ClientLib.errHandle(this, exc);
            }
        }

        public int scale_size
        {
            get
            {
                return _scale_size;
            }

            set
            {
                // Zero and negative values are ignored without an error, while positive values
                // outside 8 to 36 throw an AppException naming the limit they broke.
                if (value > 0)
                {
                    if (value < 8)
                    {
                        throw new AppException("Error.Value1>=Value2", "=UIFunctionFormView.FontSize", "8");
                    }
                    if (value > 36)
                    {
                        throw new AppException("Error.Value1<=Value2", "=UIFunctionFormView.FontSize", "36");
                    }
                    _scale_size = value;
                    
                    Form f = this.FindForm();
                    // The form font keeps its family and takes the new point size, so a value of
                    // 12 gives a 12 point font in the same family.
                    f.Font = new Font(f.Font.FontFamily, (float)value);

                    // After a size is applied the menu entry is disabled, so the menu can scale
                    // the form only once.
                    menuScaleForm.Enabled = false;
                }
            }
        }

        private void menuScaleFont_Click(object sender, EventArgs e)
        {
            try
            {
                Form f = this.FindForm();
                using (UIViewMessageBoxInput dialog = new UIViewMessageBoxInput())
                {
                    dialog.messageText = ClientInfo.msg("Error.NullValue", "=UIFunctionFormView.FontSize") + " (8-36)";
                    // The input starts at the current font size, and the entered decimal is turned
                    // into an int before the scale_size setter checks its range.
                    dialog.inputDecimal = (decimal)(f.Font.Size);
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        this.scale_size = Library.toInt(dialog.inputDecimal);
                    }
                }
            }
            catch (Exception exc)
            {
                ClientLib.errHandle(this, exc);
            }
        }

        private void menuFormGroup_Click(object sender, EventArgs e)
        {
            // The index of the clicked entry in menuFormGroups is the code; a sender that is not
            // in the array leaves it at 0, the default group.
            int fg = 0;
            for (int i = 0; i < this.menuFormGroups.Length; i++)
            {
                MenuItem m = this.menuFormGroups[i];
                if (sender == m)
                {
                    fg = i;
                }
            }
            this.formGroupCode = fg;
        }

        /// <summary>
        /// Filled by init after InitializeComponent has created the menu items; it is null until
        /// then.
        /// </summary>
        private MenuItem[] menuFormGroups;

        private bool _locked;
        private UITaskActions basicTaskActions;
        protected UITaskActions customTaskActions;
        /// <summary>
        /// Maps key data to the UITaskAction bound to it; resetTaskShortcutKeys rebuilds it and
        /// onFormKeyDown reads it.
        /// </summary>
        private IDictionary shortCutKeys = new Hashtable();
        public string functionId;
        /// <summary>
        /// A hidden 8 by 8 child view that validateActiveControl activates briefly to force the
        /// active control to validate.
        /// </summary>
        private UIView dummyView;
        /// <summary>
        /// Holds the last accepted font size; it stays 0 until a valid size has been set.
        /// </summary>
        private int _scale_size;
        private bool _autoCreateToolBar = true;
        /// <summary>
        /// Starts at 0, which matches menuFormGroup0 being checked in InitializeComponent.
        /// </summary>
        private int _formGroupCode;

        private UIContextMenu defaultContextMenu;
        private MenuItem menuLockWindow;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MenuItem menuFormGroup0;
        private MenuItem menuFormGroup1;
        private MenuItem menuFormGroup2;
        private MenuItem menuFormGroup3;
        private MenuItem menuFormGroup4;
        private MenuItem menuFormGroup5;
        private MenuItem menuFormGroup6;
        private MenuItem menuFormGroup7;
        private MenuItem menuFormGroup8;
        private MenuItem menuFormGroup9;
        private MenuItem menuChooseFG;
        private MenuItem menuChooseBG;
        private MenuItem menuResetColor;
        private MenuItem menuItem7;
        private MenuItem menuScaleForm;

		private System.ComponentModel.IContainer components = null;

		# region Component Designer generated code
		/// <summary>
		/// Builds the components, places tbExit as the only basic action, hides dummyView and fills
		/// the context menu. The ten form group entries all share one click handler, which tells
		/// them apart by looking up the sender's position in menuFormGroups.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.basicTaskActions = new lib.ui.form.UITaskActions(this.components);
            this.tbExit = new lib.ui.form.UITaskAction(this.components);
            this.customTaskActions = new lib.ui.form.UITaskActions(this.components);
            this.dummyView = new lib.ui.control.UIView();
            this.defaultContextMenu = new lib.ui.control.UIContextMenu();
            this.menuLockWindow = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup0 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup1 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup2 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup3 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup4 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup5 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup6 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup7 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup8 = new System.Windows.Forms.MenuItem();
            this.menuFormGroup9 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuChooseFG = new System.Windows.Forms.MenuItem();
            this.menuChooseBG = new System.Windows.Forms.MenuItem();
            this.menuResetColor = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuScaleForm = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // basicTaskActions
            // 
            this.basicTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
            this.tbExit});
            // 
            // tbExit
            // 
            this.tbExit.causeValidation = false;
            this.tbExit.imageName = "exit.ico";
            this.tbExit.text = "=Btn.Exit";
            this.tbExit.toolTipText = "=Btn.Exit";
            this.tbExit.ActionPerformed += new System.EventHandler(this.tbExit_ActionPerformed);
            // 
            // dummyView
            // 
            this.dummyView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dummyView.Location = new System.Drawing.Point(376, 8);
            this.dummyView.Name = "dummyView";
            this.dummyView.Size = new System.Drawing.Size(8, 8);
            this.dummyView.TabIndex = 0;
            this.dummyView.Tag = "";
            this.dummyView.Visible = false;
            // 
            // defaultContextMenu
            // 
            this.defaultContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuLockWindow,
            this.menuItem2,
            this.menuItem3,
            this.menuItem4,
            this.menuChooseFG,
            this.menuChooseBG,
            this.menuResetColor,
            this.menuItem7,
            this.menuScaleForm});
            // 
            // menuLockWindow
            // 
            this.menuLockWindow.Index = 0;
            this.menuLockWindow.Text = "=UIView.LockWindow";
            this.menuLockWindow.Click += new System.EventHandler(this.menuLockWindow_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "-";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFormGroup0,
            this.menuFormGroup1,
            this.menuFormGroup2,
            this.menuFormGroup3,
            this.menuFormGroup4,
            this.menuFormGroup5,
            this.menuFormGroup6,
            this.menuFormGroup7,
            this.menuFormGroup8,
            this.menuFormGroup9});
            this.menuItem3.Text = "=UIView.SetFormGroup";
            // 
            // menuFormGroup0
            // 
            this.menuFormGroup0.Checked = true;
            this.menuFormGroup0.Index = 0;
            this.menuFormGroup0.Text = "=(Default)";
            this.menuFormGroup0.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuFormGroup1
            // 
            this.menuFormGroup1.Index = 1;
            this.menuFormGroup1.Text = "1";
            this.menuFormGroup1.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuFormGroup2
            // 
            this.menuFormGroup2.Index = 2;
            this.menuFormGroup2.Text = "2";
            this.menuFormGroup2.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuFormGroup3
            // 
            this.menuFormGroup3.Index = 3;
            this.menuFormGroup3.Text = "3";
            this.menuFormGroup3.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuFormGroup4
            // 
            this.menuFormGroup4.Index = 4;
            this.menuFormGroup4.Text = "4";
            this.menuFormGroup4.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuFormGroup5
            // 
            this.menuFormGroup5.Index = 5;
            this.menuFormGroup5.Text = "5";
            this.menuFormGroup5.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuFormGroup6
            // 
            this.menuFormGroup6.Index = 6;
            this.menuFormGroup6.Text = "6";
            this.menuFormGroup6.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuFormGroup7
            // 
            this.menuFormGroup7.Index = 7;
            this.menuFormGroup7.Text = "7";
            this.menuFormGroup7.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuFormGroup8
            // 
            this.menuFormGroup8.Index = 8;
            this.menuFormGroup8.Text = "8";
            this.menuFormGroup8.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuFormGroup9
            // 
            this.menuFormGroup9.Index = 9;
            this.menuFormGroup9.Text = "9";
            this.menuFormGroup9.Click += new System.EventHandler(this.menuFormGroup_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.Text = "-";
            // 
            // menuChooseFG
            // 
            this.menuChooseFG.Index = 4;
            this.menuChooseFG.Text = "=UIView.ChooseForeground";
            this.menuChooseFG.Click += new System.EventHandler(this.menuChooseFG_Click);
            // 
            // menuChooseBG
            // 
            this.menuChooseBG.Index = 5;
            this.menuChooseBG.Text = "=UIView.ChooseBackground";
            this.menuChooseBG.Click += new System.EventHandler(this.menuChooseBG_Click);
            // 
            // menuResetColor
            // 
            this.menuResetColor.Index = 6;
            this.menuResetColor.Text = "=UIView.ResetColor";
            this.menuResetColor.Click += new System.EventHandler(this.menuResetColor_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 7;
            this.menuItem7.Text = "-";
            // 
            // menuScaleForm
            // 
            this.menuScaleForm.Index = 8;
            this.menuScaleForm.Text = "=UIView.ScaleForm";
            this.menuScaleForm.Click += new System.EventHandler(this.menuScaleFont_Click);
            // 
            // UIFunctionFormView
            // 
            this.Controls.Add(this.dummyView);
            this.Name = "UIFunctionFormView";
            this.Size = new System.Drawing.Size(392, 296);
            this.ResumeLayout(false);

        }
		#endregion
    }
}
