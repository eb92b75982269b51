/*
 * Runs the login screen and the client start-up around it. On construction it deletes old .rpt,
 * .pdf and .xls files from the working directory and applies an optional StationAppearance.xml. On
 * load it reads the station licence, the connection list and the last-used settings from XML files
 * in the setup directory. The login button resolves the chosen connection and asks the security
 * service for version and remoting details. It then logs in with a password encrypted against a
 * key built from server-supplied login info, and writes the results into static AppInfo and
 * ClientInfo values. Finally it builds the main form by reflection, runs it on a new STA thread
 * and disposes the login form; a too-old version instead offers to launch an external upgrade
 * program.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Collections;
using System.Threading;
using System.Text;

using lib.exception;
using lib.info;
using lib.remote;
using lib.security;
using lib.convert;
using lib.ui.form;
using lib.util;
using lib.service;

namespace lib.ui.appform
{
	/// <summary>
	/// login page
	/// </summary>
	public class UIViewLogin : lib.ui.control.UIView
	{
		/// <summary>
		/// Signature for turning the typed password into the value loginServer sends; login passes
		/// the virtual getEncryptPassword through it, so a subclass can replace the hashing.
		/// </summary>
		public delegate string EncryptPasswordEncryptor(string a_site, lib.security.SecurityServiceBeforeLoginInfo a_login_info, string a_user, string a_pwd);
		/// <summary>
		/// Item type of comboLanguage: ToString returns text, so the combo shows text while the
		/// change handler copies code into ClientInfo.CurrentLanguage.
		/// </summary>
		public class LanguageOption
		{
			public string code;
			public string text;
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			public LanguageOption(string a_code, string a_text)
			{
				code = a_code;
				text = a_text;
			}
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			public override string ToString()
			{
				return text;
			}
		}

		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UILabel uiLabel2;
		private lib.ui.control.UIButton btnLogin;
		private lib.ui.control.UIButton btnExit;
		private lib.ui.control.UITextBox txtPassword;
		private lib.ui.control.UITextBox txtUser;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private lib.ui.control.UILabel uiLabel3;

		/// <summary>
		/// Listed in connections as "Custom Server..." only when the config allows it;
		/// getSelectedConnection overwrites its server and port from txtServer and txtPort each
		/// time it is chosen.
		/// </summary>
		private ClientConnectionInfo customConnection = new ClientConnectionInfo();
		private ComboBox comboConfig;
		private lib.ui.control.UILabel uiLabel4;
		private ComboBox comboLanguage;
		private lib.ui.control.UILinkLabel labelStation;
		/// <summary>
		/// Loaded from License.xml on load and replaced through the licence dialog; null when the
		/// file is missing, which getValidStationInfo rejects.
		/// </summary>
		private lib.info.StationInfo station;
		/// <summary>
		/// Stays null when StationAppearance.xml is absent, so every later use checks it for null
		/// first.
		/// </summary>
		private lib.info.StationAppearance appear;
		private lib.ui.control.UILinkLabel labelUpgrade;
		private lib.ui.control.UITextBox txtServer;
		private lib.ui.control.UITextBox txtPort;
		private lib.ui.appform.UIViewBrowser viewBrowser;
		private lib.ui.control.UIPanel panelLogin;
		private System.Windows.Forms.Panel panelStatus;
		/// <summary>
		/// Copies installer files in startSystemUpgrade.
		/// </summary>
		private lib.util.WebFileLoader loader;

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public UIViewLogin()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must run after InitializeComponent, because it moves panelLogin and panelStatus and
			// hides labelStation, which only exist once the designer code has created them.
			init();
		}

		/// <summary>
		/// Type name that getMainForm resolves with Library.getType and instantiates after a
		/// successful login.
		/// </summary>
		private string _mainFormClassName = "lib.ui.appform.UIMainForm";
		[DefaultValue("lib.ui.appform.UIMainForm")]
		public string mainFormClassName
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get { return _mainFormClassName; }
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			set { _mainFormClassName = Library.toNonZeroLengthString(value); }
		}

		/// <summary>
		/// Keyed by the same strings added to comboConfig, so comboConfig.Text is the lookup key in
		/// getSelectedConnection and comboConfig_SelectedValueChanged.
		/// </summary>
		private IDictionary connections = new Hashtable();
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		private void init()
		{
			// Recorded here so startSystemUpgrade can restore the working directory before copying
			// into ".\\".
			AppInfo.CurrentDirectory = System.Environment.CurrentDirectory;

			// A failed delete is reported and the loop moves on to the next file; an error while
			// listing a directory is swallowed and skips the remaining patterns.
			try
			{
				string[] reports = Directory.GetFiles(AppInfo.CurrentDirectory, "*.rpt");
				foreach (string file in reports)
				{
					try {File.Delete(file);}
					catch (Exception e) {Library.errHandle(this, e);}
				}
				reports = Directory.GetFiles(AppInfo.CurrentDirectory, "*.pdf");
				foreach (string file in reports)
				{
					try {File.Delete(file);}
					catch (Exception e) {Library.errHandle(this, e);}
				}
				reports = Directory.GetFiles(AppInfo.CurrentDirectory, "*.xls");
				foreach (string file in reports)
				{
					try {File.Delete(file);}
					catch (Exception e) {Library.errHandle(this, e);}
				}
			}
			catch (Exception) {}

			Library.logConsole(AppInfo.CurrentDirectory, "ClientLog.", 7);
			debugOut("Project Path = "+AppInfo.CurrentDirectory);

			try
			{
				// Default title from the entry assembly's version; a non-empty appear.titlebar
				// overwrites it below.
				Text = "v" + Library.getAssemblyVersionInfo(Assembly.GetEntryAssembly()).getVersionNoAndRevisionNo();
                try
                {
                    // A missing appearance file is ignored and leaves appear null; any other error
                    // is reported, and the settings after the failing step are not applied.
                    appear = (StationAppearance)Library.readObjectFromXmlFile(AppInfo.DirectorySystemSetup + "/StationAppearance.xml", typeof(StationAppearance));
                    if (appear != null)
                    {
                        // Size is applied only when both sides are positive, while positions need
                        // both coordinates >= 0, so a negative value in either keeps the designer
                        // layout.
                        if (appear.width > 0 && appear.height > 0)
                        {
                            this.Size = new System.Drawing.Size(appear.width, appear.height);
                        }

                        if (appear.login_x >= 0 && appear.login_y >= 0)
                        {
                            panelLogin.Location = new Point(appear.login_x, appear.login_y);
                        }
                        if (appear.status_x >= 0 && appear.status_y >= 0)
                        {
                            panelStatus.Location = new Point(appear.status_x, appear.status_y);
                        }

                        if (!Library.isEmpty(appear.picFile))
                        {
                            // The picture file name is taken relative to the setup directory.
                            this.BackgroundImage = Image.FromFile(AppInfo.DirectorySystemSetup + "/" + appear.picFile);
                        }

                        // Kept for labelStation_LinkClicked, which passes it to the licence
                        // dialog.
                        readyOnlyStationIdInput = appear.readOnlySiteStation;

                        labelStation.Visible = !appear.hideSiteStation;

                        if (!Library.isEmpty(appear.titlebar))
                        {
                            Text = appear.titlebar;
                        }

                    }
                }
                catch (System.IO.FileNotFoundException) { }
                catch (Exception e) { Library.errHandle(this, e); }
			}
			catch (Exception e) {Library.errHandle(this, e);}
		}

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtUser = new lib.ui.control.UITextBox();
			this.txtPassword = new lib.ui.control.UITextBox();
			this.btnLogin = new lib.ui.control.UIButton();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.btnExit = new lib.ui.control.UIButton();
            this.uiLabel3 = new lib.ui.control.UILabel();
            this.comboConfig = new System.Windows.Forms.ComboBox();
            this.uiLabel4 = new lib.ui.control.UILabel();
            this.comboLanguage = new System.Windows.Forms.ComboBox();
            this.labelStation = new lib.ui.control.UILinkLabel();
            this.loader = new lib.util.WebFileLoader(this.components);
            this.labelUpgrade = new lib.ui.control.UILinkLabel();
            this.txtServer = new lib.ui.control.UITextBox();
            this.txtPort = new lib.ui.control.UITextBox();
            this.viewBrowser = new lib.ui.appform.UIViewBrowser();
            this.panelLogin = new lib.ui.control.UIPanel();
            this.panelStatus = new System.Windows.Forms.Panel();
            this.panelLogin.SuspendLayout();
            this.panelStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtUser
            // 
            this.txtUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtUser.Location = new System.Drawing.Point(116, 64);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(104, 22);
            this.txtUser.TabIndex = 1;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(116, 92);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(104, 22);
            this.txtPassword.TabIndex = 2;
            // 
            // btnLogin
            // 
            this.btnLogin.imageSize = new System.Drawing.Size(24, 24);
            this.btnLogin.Location = new System.Drawing.Point(65, 148);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 25);
            this.btnLogin.TabIndex = 3;
            this.btnLogin.Tag = "BTN";
            this.btnLogin.Text = "=Btn.Login";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // uiLabel1
            // 
            this.uiLabel1.Location = new System.Drawing.Point(4, 60);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(104, 23);
            this.uiLabel1.TabIndex = 2;
            this.uiLabel1.Tag = "";
            this.uiLabel1.Text = "=UserCode";
            // 
            // uiLabel2
            // 
            this.uiLabel2.BackColor = System.Drawing.Color.Transparent;
            this.uiLabel2.Location = new System.Drawing.Point(4, 90);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.Size = new System.Drawing.Size(104, 23);
            this.uiLabel2.TabIndex = 3;
            this.uiLabel2.Tag = "";
            this.uiLabel2.Text = "=UserPwd";
            // 
            // btnExit
            // 
            this.btnExit.imageSize = new System.Drawing.Size(24, 24);
            this.btnExit.Location = new System.Drawing.Point(145, 148);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.TabIndex = 4;
            this.btnExit.Tag = "BTN";
            this.btnExit.Text = "=Btn.Exit";
            this.btnExit.Click += new System.EventHandler(this.uiButton2_Click);
            // 
            // uiLabel3
            // 
            this.uiLabel3.Location = new System.Drawing.Point(4, 4);
            this.uiLabel3.Name = "uiLabel3";
            this.uiLabel3.Size = new System.Drawing.Size(104, 23);
            this.uiLabel3.TabIndex = 4;
            this.uiLabel3.Tag = "";
            this.uiLabel3.Text = "=Server";
            // 
            // comboConfig
            // 
            this.comboConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConfig.Location = new System.Drawing.Point(116, 8);
            this.comboConfig.Name = "comboConfig";
            this.comboConfig.Size = new System.Drawing.Size(160, 20);
            this.comboConfig.TabIndex = 0;
            this.comboConfig.SelectedValueChanged += new System.EventHandler(this.comboConfig_SelectedValueChanged);
            // 
            // uiLabel4
            // 
            this.uiLabel4.Location = new System.Drawing.Point(4, 118);
            this.uiLabel4.Name = "uiLabel4";
            this.uiLabel4.Size = new System.Drawing.Size(104, 23);
            this.uiLabel4.TabIndex = 7;
            this.uiLabel4.Tag = "";
            this.uiLabel4.Text = "=Language";
            // 
            // comboLanguage
            // 
            this.comboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLanguage.Location = new System.Drawing.Point(116, 120);
            this.comboLanguage.Name = "comboLanguage";
            this.comboLanguage.Size = new System.Drawing.Size(160, 20);
            this.comboLanguage.TabIndex = 8;
            this.comboLanguage.SelectedValueChanged += new System.EventHandler(this.comboLanguage_SelectedValueChanged);
            // 
            // labelStation
            // 
            this.labelStation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStation.Location = new System.Drawing.Point(4, 4);
            this.labelStation.Name = "labelStation";
            this.labelStation.Size = new System.Drawing.Size(232, 28);
            this.labelStation.TabIndex = 0;
            this.labelStation.Tag = "";
            this.labelStation.Text = "";
            this.labelStation.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.labelStation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelStation_LinkClicked);
            // 
            // labelUpgrade
            // 
            this.labelUpgrade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelUpgrade.Location = new System.Drawing.Point(236, 4);
            this.labelUpgrade.Name = "labelUpgrade";
            this.labelUpgrade.Size = new System.Drawing.Size(136, 28);
            this.labelUpgrade.TabIndex = 9;
            this.labelUpgrade.TabStop = true;
            this.labelUpgrade.Tag = "";
            this.labelUpgrade.Text = "=UIViewLogin.UpgradeSystem";
            this.labelUpgrade.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelUpgrade_LinkClicked);
            // 
            // txtServer
            // 
            this.txtServer.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtServer.Location = new System.Drawing.Point(116, 36);
            this.txtServer.Name = "txtServer";
            this.txtServer.Size = new System.Drawing.Size(104, 22);
            this.txtServer.TabIndex = 10;
            this.txtServer.Tag = "CUSTOM_SERVER";
            this.txtServer.Visible = false;
            // 
            // txtPort
            // 
            this.txtPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtPort.dataType = ((lib.info.DataType)((int)(lib.info.DataType.INTEGER)));
            this.txtPort.decimalPlace = 0;
            this.txtPort.Location = new System.Drawing.Point(224, 36);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(52, 22);
            this.txtPort.TabIndex = 11;
            this.txtPort.Tag = "CUSTOM_SERVER";
            this.txtPort.Visible = false;
            // 
            // viewBrowser
            // 
            this.viewBrowser.Location = new System.Drawing.Point(4, 4);
            this.viewBrowser.Name = "viewBrowser";
            this.viewBrowser.Size = new System.Drawing.Size(28, 20);
            this.viewBrowser.TabIndex = 12;
            this.viewBrowser.Tag = "";
            this.viewBrowser.Visible = false;
            // 
            // panelLogin
            // 
            this.panelLogin.BackColor = System.Drawing.Color.Transparent;
            this.panelLogin.Controls.Add(this.uiLabel3);
            this.panelLogin.Controls.Add(this.btnExit);
            this.panelLogin.Controls.Add(this.btnLogin);
            this.panelLogin.Controls.Add(this.txtServer);
            this.panelLogin.Controls.Add(this.uiLabel1);
            this.panelLogin.Controls.Add(this.uiLabel4);
            this.panelLogin.Controls.Add(this.txtPort);
            this.panelLogin.Controls.Add(this.comboConfig);
            this.panelLogin.Controls.Add(this.txtUser);
            this.panelLogin.Controls.Add(this.txtPassword);
            this.panelLogin.Controls.Add(this.uiLabel2);
            this.panelLogin.Controls.Add(this.comboLanguage);
            this.panelLogin.Location = new System.Drawing.Point(44, 8);
            this.panelLogin.Name = "panelLogin";
            this.panelLogin.Size = new System.Drawing.Size(284, 175);
            this.panelLogin.TabIndex = 13;
            this.panelLogin.Tag = "LABEL";
            // 
            // panelStatus
            // 
            this.panelStatus.BackColor = System.Drawing.Color.Transparent;
            this.panelStatus.Controls.Add(this.labelStation);
            this.panelStatus.Controls.Add(this.labelUpgrade);
            this.panelStatus.Location = new System.Drawing.Point(4, 189);
            this.panelStatus.Name = "panelStatus";
            this.panelStatus.Size = new System.Drawing.Size(376, 36);
            this.panelStatus.TabIndex = 14;
            this.panelStatus.Tag = "LABEL";
            // 
            // UIViewLogin
            // 
            this.Controls.Add(this.panelStatus);
            this.Controls.Add(this.viewBrowser);
            this.Controls.Add(this.panelLogin);
            this.Name = "UIViewLogin";
            this.Size = new System.Drawing.Size(384, 228);
            this.Load += new System.EventHandler(this.UIViewLogin_Load);
            this.panelLogin.ResumeLayout(false);
            this.panelLogin.PerformLayout();
            this.panelStatus.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		private void uiButton2_Click(object sender, System.EventArgs e)
		{
			quit();
		}

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		private void quit()
		{
			// Closes the console writer before disposing the hosting form, which ends the login
			// window.
			Library.closeConsoleWriter();
			FindForm().Dispose();
		}

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		private StationInfo getValidStationInfo()
		{
			// stationId is tested before site, so when both are missing the error names StationId.
			if (station == null || Library.isEmpty(station.stationId))
			{
				throw new AppException("Error.InvalidValue", ClientInfo.msg("StationId"));
			}
			if (station == null || Library.isEmpty(station.site))
			{
				throw new AppException("Error.InvalidValue", ClientInfo.msg("Site"));
			}
			return station;
		}
		private bool readyOnlyStationIdInput = false;
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		private void btnLogin_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Throws before any server contact if no connection matches the combo text or the
				// station is incomplete.
				ClientConnectionInfo info = getSelectedConnection();
				string site_id = getValidStationInfo().site;

				//preload all services before ISecurityService is created
                //that, so ... ISecurityService can register to ObjectRepository 
				ObjectRepository.preloadAllServerServices(info.serverName, info.servicePort); 

				// Fetched only after the preload above, as the existing comment requires.
				ISecurityService service = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY, info.serverName, info.servicePort);
				// Read outside the inner try so the VersionTooOldException handler below can hand
				// this version to startSystemUpgrade.
				AppVersion version = service.getVersionInfo(site_id);
				
				try
				{
					//check version immediately
					lib.util.Library.checkVersion(version.filesVersion);

					debugOut("connect mode = "+info.connectMode);

					RemoteInfo remote = service.getConnectionInfo(site_id, info.connectMode);
					
					// Server-supplied values win only when set; for example, remote.servicePort 0
					// keeps info.servicePort, and an empty remote.channel keeps info.channel.
					AppInfo.HostRemoting = Library.isEmpty(remote.serverName) ? info.serverName : remote.serverName; 
					AppInfo.ChannelRemoting = Library.isEmpty(remote.channel) ? info.channel : remote.channel;
					AppInfo.PortRemoting = remote.servicePort == 0 ? info.servicePort : remote.servicePort;

					ClientInfo.CurrentConnectMode = info.connectMode;

					//don't remark this line
					service = null;

					Library.logMessage(this, "{0}, {1}, {2}, {3}", site_id, AppInfo.HostRemoting, AppInfo.ChannelRemoting, AppInfo.PortRemoting);

                    string user = txtUser.Text;
                    string pwd = txtPassword.Text;
                    string language = ClientInfo.CurrentLanguage;
                    string station_id = getValidStationInfo().stationId;

                    // login also stores the session, logon user, station and transport flags in
                    // AppInfo and ClientInfo, which the steps below read, e.g.
                    // ClientInfo.CurrentLogonUser.
                    SecurityServiceLoginInfo result = login(site_id, station_id, language, user, pwd);
                    
                    if(result.alertChangePassword)
                    {
                        string msg_expiry_date = string.Empty;

                        // The date is added only when expiry is less than 30 days away; otherwise
                        // the message receives an empty string.
                        if(result.expiryDate<DateTime.Now.AddDays(30))
                        {
                            msg_expiry_date = "("+result.expiryDate.ToString("yyyy-MM-dd")+")";
                        }
                        
                        ClientLib.showMessage(this, ClientInfo.msg("Msg.AlertChangePassword", msg_expiry_date));
                    }

					// Called after login; the returned cache is handed to the main form's initForm
					// in getMainForm.
					IDictionary preload_cache = ClientInfo.initSetupSetting();

                    if (result.forceChangePassword)
                    {
                        UIForm f = UIForm.createDialog(new UIViewChangePassword());
                        f.StartPosition = FormStartPosition.CenterScreen;
                        // Cancelling the forced change returns and leaves the login form open,
                        // although the session values set by login remain in place.
                        if (f.ShowDialog(this) != DialogResult.OK)
                        {
                            return;
                        }
                    }
					
					// Only runtimes with major version below 2 compare the server's CLR major and
					// minor; a mismatch only warns and login continues.
					if (Environment.Version.Major < 2)
					{
						if (result.serverCLRVersion.Major != Environment.Version.Major || 
							result.serverCLRVersion.Minor != Environment.Version.Minor)
						{
							ClientLib.showMessage(this, ClientInfo.msg("Msg.DifferentCLRVersion", 
								result.serverCLRVersion.ToString(), Environment.Version.ToString()));
						}
					}

					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
					try
					{
						// Saves user, language, custom server, port and connection name (not the
						// password) to StationConfig.xml for the next UIViewLogin_Load; a write
						// failure is reported and login goes on.
						StationConfig config = new StationConfig();
						config.userId = ClientInfo.CurrentLogonUser;
						config.language = ClientInfo.CurrentLanguage;
						config.customServer = txtServer.Text;
						config.customPort = Library.toInt(txtPort.Text);
						config.connection = info.name;
						Library.writeXmlFile(AppInfo.DirectorySystemSetup+"/StationConfig.xml", config);
					}
					catch (Exception ex)
					{
						Library.errHandle(this, ex);
					}

					string clientVersion = Library.getAssemblyVersionInfo(Assembly.GetEntryAssembly()).getVersionNo();
					try
					{
                        // The icon file is named after result.systemName; if it cannot be loaded
                        // this is only logged and ClientInfo.IconForm is left as it was.
                        Icon formIcon = new Icon(AppInfo.DirectorySystemSetup + "/" + result.systemName + ".ico");
                        ClientInfo.IconForm = formIcon;
					}
					catch (Exception)
					{
						debugOut("Cannot find icon file "+AppInfo.DirectorySystemSetup+"/"+result.systemName+".ico");
					}
 
					UIViewBrowerPageDialog browser = new UIViewBrowerPageDialog();
					// The disclaimer is picked by language code and shown modally only when the
					// URL for that language is non-empty.
					if(ClientInfo.CurrentLanguage=="eng" && appear != null && !Library.isEmpty(appear.urlDisclaimer_eng))
					{
						browser.setUrl(appear.urlDisclaimer_eng);
						browser.ShowDialog(this);
					}
					else if(ClientInfo.CurrentLanguage=="big5" && appear != null && !Library.isEmpty(appear.urlDisclaimer_big5))
					{
						browser.setUrl(appear.urlDisclaimer_big5);
						browser.ShowDialog(this);
					}
					else if(ClientInfo.CurrentLanguage=="gb" && appear != null && !Library.isEmpty(appear.urlDisclaimer_gb))
					{
						browser.setUrl(appear.urlDisclaimer_gb);
						browser.ShowDialog(this);
					}
					// Optional login message from the system settings, shown only when non-empty.
					String msg = ClientInfo.systemSetting()["login_msg"].ToString();
					if (!Library.isEmpty(msg))
						ClientLib.showMessage(this, msg);
					// The main form is created and initialised here, on the login thread, before
					// the new thread runs it.
					UIMainForm.activeMainForm = getMainForm(preload_cache);
					UIMainForm.activeMainForm.Text = string.Format("{0} - {1} v{2} ({3}, {4})", 
						ClientInfo.CurrentLogonUser,
						result.systemName,
                        clientVersion,
						AppInfo.HostRemoting,
						AppInfo.CurrentSecuritySession.site_id);
					// A custom titlebar replaces the formatted title and sets allowsetTile to
					// false.
					if (appear != null && !Library.isEmpty(appear.titlebar) )
					{
						UIMainForm.activeMainForm.Text=appear.titlebar + " Terminal";
						UIMainForm.activeMainForm.allowsetTile=false;
					}

					// SetApartmentState has to be called before Start; the new thread then runs
					// the main form's message loop.
					Thread thread = new Thread(new ThreadStart(startMainForm));
					thread.SetApartmentState(ApartmentState.STA);
					thread.Start();

					// Closes the login window; the main form keeps running on the thread just
					// started.
					FindForm().Dispose();
				}
				catch(VersionTooOldException exVer)
				{
					// Yes launches the upgrade with the version already fetched; with either
					// answer the application then quits.
					if(lib.util.ClientLib.showConfirm(this, 
                        ClientLib.getLocalizedExceptionMessage(exVer), 
                        MessageBoxButtons.YesNo)==DialogResult.Yes)
					{
						startSystemUpgrade(info, version);
					}
					quit();
				}
			}
			catch (Exception ex)
			{
				// Reports failures from every step above, including the connection lookup and
				// server calls, and keeps the login window open.
				ClientLib.errHandle (this, ex);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static string getDefaultEncryptPassword(string a_site, 
            SecurityServiceBeforeLoginInfo a_login_info, string a_user, string a_pwd)
		{
            // An empty password becomes the sentinel "NO_PWD", which loginServer turns into an
            // empty string; otherwise the password is hashed with the server-chosen hashMethod and
            // the user code.
            return Library.isEmpty(a_pwd) ? "NO_PWD" : Library.encryptPassword(
                a_login_info.hashMethod, a_user, a_pwd);
		}

        /// <summary>
        /// Override point; login passes it to loginServer through EncryptPasswordEncryptor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual string getEncryptPassword(string a_site,
            SecurityServiceBeforeLoginInfo a_login_info, string a_user, string a_pwd)
        {
            return getDefaultEncryptPassword(a_site, a_login_info, a_user, a_pwd);
        }

        /// <summary>
        /// Static, so a caller can log in without a view; login calls it with a null host and port
        /// 0 rather than the selected connection's values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static SecurityServiceLoginInfo loginServer(string a_server_host, int a_server_port,
            string a_site, string a_station, string a_lang, 
            string a_user, string a_pwd,
            EncryptPasswordEncryptor a_encrypt)
		{
			Library.debugOut("UIViewLogin", "login server, "+a_server_host+":"+a_server_port+
                ",site="+a_site+",station="+a_station+",user="+a_user);
			
            ISecurityService service = (ISecurityService)ObjectRepository.getServerService(
                ServiceNames.SECURITY, a_server_host, a_server_port);
            // Fetched first because its hashMethod feeds the encryptor and its other fields form
            // the session key below.
            SecurityServiceBeforeLoginInfo login_info=service.getLoginInfo(a_site, a_station, a_user, a_lang);
            string pwd;
            // A null encryptor falls back to getDefaultEncryptPassword.
            if (a_encrypt == null)
            {
                pwd = getDefaultEncryptPassword(a_site, login_info, a_user, a_pwd);
            }
            else
            {
                pwd = a_encrypt(a_site, login_info, a_user, a_pwd);
            }

            string encrypt_password;

            // "NO_PWD" from the encryptor sends an empty string, whereas an empty result is
            // encrypted with "NO_PWD" as the key: pwd "" gives key "NO_PWD", pwd "NO_PWD" gives
            // encrypt_password "".
            if (pwd != "NO_PWD")
            {
                string encrypt_key = pwd;
                if (Library.isEmpty(encrypt_key))
                {
                    encrypt_key = "NO_PWD";
                }
                // createTime, hashMethod, sessionId, site_id and user joined by colons, which ties
                // the encrypted value to the same login_info passed to service.login.
                string encrypt_session_key = login_info.createTime + ":" + login_info.hashMethod + 
                    ":" + login_info.sessionId + ":" + login_info.site_id + ":" + login_info.user;

                // Key, session string and encrypted bytes are all converted with ASCII encoding.
                encrypt_password = Encoding.ASCII.GetString(Library.encryptBytes(
                    Encoding.ASCII.GetBytes(encrypt_key), Encoding.ASCII.GetBytes(encrypt_session_key)));
            }
            else
            {
                encrypt_password = string.Empty;
            }
            SecurityServiceLoginInfo result = service.login(login_info, encrypt_password);
            return result;
		}

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual SecurityServiceLoginInfo login(string a_site, string a_station, string a_lang, 
            string a_user, string a_pwd)
        {
            // Passing getEncryptPassword as the delegate lets a subclass change the password
            // hashing without overriding login itself.
            SecurityServiceLoginInfo result = loginServer(null, 0, a_site, a_station, a_lang, a_user, a_pwd, 
                new EncryptPasswordEncryptor(getEncryptPassword));

            // These static values are read by btnLogin_Click and by the main form afterwards, so
            // login must finish before either uses them.
            AppInfo.DefaultSecuritySession = result.session.createClientSecuritySession();
            ClientInfo.CurrentLogonUser = AppInfo.DefaultSecuritySession.user;

            ClientInfo.CurrentStationRemark = result.session.login_station_remark;
            // Assumes the returned session is a ClientSecuritySession.
            ClientInfo.CurrentStation = ((ClientSecuritySession)result.session).station;

            AppInfo.CurrentEncryptionKey = result.encryptionKey;
            AppInfo.isRemotingDataCompressed = result.compressed;
            AppInfo.isRemotingDataEncrypted = result.encrypted;
            AppInfo.isFastSerialization = result.fastSerialization;

            debugOut("remoteData c/e = " + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            debugOut("fast serialization = "+ AppInfo.isFastSerialization);
            
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private UIMainForm getMainForm(object a_preload_cache)
        {
            // An unresolvable class name raises a plain Exception, which btnLogin_Click reports.
            Type type = Library.getType(mainFormClassName);
            if (type == null)
            {
                throw new Exception("No MainForm Cannot Be Found : " + mainFormClassName);
            }
            // The type needs a public parameterless constructor and must derive from UIMainForm;
            // isRunTimeMode is set before initForm runs.
            UIMainForm result = (UIMainForm)Activator.CreateInstance(type);
            result.isRunTimeMode = true;
            result.initForm(a_preload_cache);
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void startMainForm()
        {
            try
            {
                // Blocks this thread until the main form closes; exceptions escaping its loop are
                // reported here.
                Application.Run(UIMainForm.activeMainForm);
            }
            catch (Exception e)
            {
                ClientLib.errHandle (this, e);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void refreshStation()
        {
            if (station == null || Library.isEmpty(station.stationId))
            {
                labelStation.Text = "=Msg.NoStationId";
            }
            else
            {
                labelStation.Text = station.stationId+" ("+station.site+")";
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void UIViewLogin_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing License.xml leaves station null, so refreshStation shows the
                // no-station text.
                station = (StationInfo)Library.readObjectFromXmlFile(AppInfo.DirectorySystemSetup + "/License.xml", typeof(StationInfo));
            }
            catch (FileNotFoundException) { }
            catch (Exception ex) { Library.errHandle(this, ex); }
            refreshStation();

            try
            {
                // The custom entry is offered only if every configured connection has
                // showCustomServer set; an empty list also keeps it true.
                bool showCustom = true;
                ClientConnectionInfo[] infos = (ClientConnectionInfo[])Library.readObjectFromXmlFile(AppInfo.DirectorySystemSetup + "/ClientConfig.xml", typeof(ClientConnectionInfo[]));
                foreach (ClientConnectionInfo info in infos)
                {
                    debugOut("{0}, {1}, {2} {3} {4}", info.name, info.channel, info.servicePort, info.serverName, info.loginHost);
                    // A duplicate name replaces the earlier dictionary entry, but both names are
                    // added to the combo.
                    connections[info.name] = info;
                    comboConfig.Items.Add(info.name);
                    if (!info.showCustomServer)
                        showCustom = false;
                }

                if (showCustom)
                {
                    customConnection.name = "Custom Server...";
                    connections[customConnection.name] = customConnection;
                    comboConfig.Items.Add(customConnection.name);
                }

                comboLanguage.Items.Add(new LanguageOption("eng", "English"));
                comboLanguage.Items.Add(new LanguageOption("big5", "繁體中文"));
                comboLanguage.Items.Add(new LanguageOption("gb", "简体中文"));
                // Selecting an item raises SelectedValueChanged, which sets the current language
                // and refreshes texts and colours before the saved config is applied.
                comboLanguage.SelectedItem = comboLanguage.Items[0];
            }
            catch (Exception ex) { Library.errHandle(this, ex); }

            try
            {
                // Restores the last saved values; a missing file is ignored. With DropDownList,
                // setting Text selects a matching item only, and the language loop selects the
                // option whose code matches.
                StationConfig config = (StationConfig)Library.readObjectFromXmlFile(AppInfo.DirectorySystemSetup + "/StationConfig.xml", typeof(StationConfig));
                txtUser.Text = config.userId;
                txtServer.Text = config.customServer;
                txtPort.Text = config.customPort.ToString();
                comboConfig.Text = config.connection;
                foreach (LanguageOption option in comboLanguage.Items)
                {
                    if (option.code == config.language)
                    {
                        debugOut(option.code + "=" + config.language);
                        comboLanguage.SelectedItem = option;
                    }
                }
            }
            catch (System.IO.FileNotFoundException) { }
            catch (Exception ex) { Library.errHandle(this, ex); }

            // Falls back to the first connection when nothing saved matched.
            if (comboConfig.SelectedIndex < 0 && comboConfig.Items.Count > 0)
            {
                comboConfig.Text = comboConfig.Items[0].ToString();
            }

            ClientLib.setFocus(this, txtUser);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        protected ClientConnectionInfo getSelectedConnection()
        {
            // An unknown name throws "Error.NoRemoteInfo"; the shared custom entry is updated in
            // place, with the port converted by Library.toInt.
            ClientConnectionInfo info = connections[comboConfig.Text] as ClientConnectionInfo;
            if (info != null)
            {
                if (info == customConnection)
                {
                    info.serverName = txtServer.Text;
                    info.servicePort = Library.toInt(txtPort.Text);
                }
                return info;
            }
            throw new lib.exception.AppException("Error.NoRemoteInfo");
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void comboLanguage_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Switching the language immediately re-localises the texts of the found UILabel,
                // UIButton and UILinkLabel controls.
                LanguageOption li = (LanguageOption)comboLanguage.SelectedItem;
                ClientInfo.CurrentLanguage = li.code;
                foreach (Control c in Library.findControlsByTag(this))
                {
                    lib.ui.control.UILabel label = c as lib.ui.control.UILabel;
                    if (label != null)
                    {
                        label.refreshLanguage();
                    }
                    lib.ui.control.UIButton button = c as lib.ui.control.UIButton;
                    if (button != null)
                    {
                        button.refreshLanguage();
                    }
                    lib.ui.control.UILinkLabel labellink = c as lib.ui.control.UILinkLabel;
                    if (labellink!=null)
                    {
                        labellink.refreshLanguage();
                    }
                }
                if (appear != null)
                {
                    string url = null;
                    // Picks the background URL for the language code; an unknown code leaves it
                    // null, which hides the browser.
                    if (ClientInfo.CurrentLanguage == "eng")
                    {
                        url = appear.urlBg_eng;
                    }
                    else if (ClientInfo.CurrentLanguage == "big5")
                    {
                        url = appear.urlBg_big5;
                    }
                    else if (ClientInfo.CurrentLanguage == "gb")
                    {
                        url = appear.urlBg_gb;
                    }
                    // The stored foreColor is cast to int and read as an ARGB value.
                    Color fore = Color.FromArgb((int)appear.foreColor);
                    Color lback;
                    Color bback;
                    // With no URL, labels get transparent and buttons system-coloured backgrounds;
                    // with a URL, the browser fills the view behind all controls and labels and
                    // buttons get solid white and light grey.
                    if (Library.isEmpty(url))
                    {
                        viewBrowser.Visible = false;
                        lback = Color.Transparent;
                        bback = SystemColors.Control;
                    }
                    else
                    {
                        viewBrowser.browser.ScrollBarsEnabled = false;
                        viewBrowser.Dock = DockStyle.Fill;
                        viewBrowser.gotoURL(url);
                        viewBrowser.SendToBack();
                        viewBrowser.Visible = true;
                        lback = Color.White;
                        bback = Color.LightGray;
                    }
                    // The designer tags both panels "LABEL" and both buttons "BTN", which selects
                    // the controls recoloured here.
                    foreach (Control c in Library.findControlsByTag(this, "LABEL"))
                    {
                        c.ForeColor = fore;
                        c.BackColor = lback;
                    }
                    foreach (Control c in Library.findControlsByTag(this, "BTN"))
                    {
                        c.ForeColor = System.Drawing.SystemColors.ControlText;
                        c.BackColor = bback;
                    }

                }
            }
            catch (Exception ex)
            {
                Library.errHandle(this, ex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void labelStation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UIViewLicenseInfo dialog = new UIViewLicenseInfo();
            // Whether the station fields can be edited comes from the appearance file.
            dialog.setReadOnly(readyOnlyStationIdInput);
            dialog.stationInfo = station;
            // Cancel keeps the current station; an accepted change is kept in memory and not
            // written back to License.xml here.
            if (dialog.ShowDialog(this) != DialogResult.OK) return;
            station = dialog.stationInfo;
            refreshStation();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void labelUpgrade_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.AskContinue"), MessageBoxButtons.YesNo)==DialogResult.Yes)
            {
                startSystemUpgrade();
                quit();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private IDictionary createUpgradeMappingDict(string a_server)
        {
            // TemplateConvertor fills the "HostRemoting" placeholder in the upgrade URLs with the
            // selected server name.
            IDictionary result = new Hashtable();
            result["HostRemoting"] = a_server;
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void startSystemUpgrade()
        {
            // Unlike btnLogin_Click, this path asks for the version without preloading server
            // services first.
            ClientConnectionInfo info = getSelectedConnection();
            string site_id = getValidStationInfo().site;
            ISecurityService service = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY, info.serverName, info.servicePort);
            AppVersion version = service.getVersionInfo(site_id);
            startSystemUpgrade(info, version);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void startSystemUpgrade(ClientConnectionInfo a_info, AppVersion a_version)
        {
            AppVersion version = a_version;
            IDictionary mapping = createUpgradeMappingDict(a_info.serverName);

            // version.info is read as a dictionary with clr_version, url, installer_url and
            // program_name entries.
            IDictionary hashtable = (IDictionary)version.info;
            string clr_version = hashtable["clr_version"] as string;
            
            // Only runtimes below 2 check; the comparison uses a "major.minor" string, e.g.
            // runtime 1.1 gives "1.1".
            if (Environment.Version.Major < 2 && 
                clr_version != Environment.Version.Major + "." + Environment.Version.Minor)
            {
                throw new AppException("Msg.DifferentCLRVersion", 
                    clr_version, Environment.Version.Major + "." + Environment.Version.Minor);
            }
            
            string url = hashtable["url"] as string;
            url = TemplateConvertor.convertTemplate(url, mapping);
			
            string installer_url = hashtable["installer_url"] as string; 
            installer_url = TemplateConvertor.convertTemplate(installer_url, mapping);
			
			string program_name = hashtable["program_name"] as string;

			// Restores the directory recorded in init, because the installer copy targets the
			// relative path ".\\".
			System.Environment.CurrentDirectory = AppInfo.CurrentDirectory;
			debugOut("upgrade = "+program_name+", "+installer_url);
			
            // A failed installer copy is reported, but the upgrade program is still started.
            if (!Library.isEmpty(installer_url))
            {
                try
                {
                    loader.CopyDirectory(installer_url, ".\\", true);
                }
                catch (Exception e)
                {
                    ClientLib.errHandle(this, e);
                }
            }
            // Starts program_name with the converted URL plus upgradePathSuffix as its argument; a
            // null suffix adds nothing.
            Process.Start(program_name, url+upgradePathSuffix);
        }
		/// <summary>
		/// Optional text appended to the upgrade URL passed to the upgrade program.
		/// </summary>
		public string upgradePathSuffix;

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void comboConfig_SelectedValueChanged(object sender, EventArgs e)
        {
            // Shows the "CUSTOM_SERVER"-tagged server and port boxes only while the custom entry
            // is selected.
            ClientConnectionInfo info = connections[comboConfig.Text] as ClientConnectionInfo;
            lib.util.Library.setControlsVisible(this, "CUSTOM_SERVER", info == customConnection);
        }
	}
}
