-- Stand-in application server: seed data, run once after schema.sql.
-- Users carry initial_pwd; at first start the server stores Library.encryptPassword(hash_method, user, pwd)
-- in pwd_hash and clears initial_pwd.

insert into station (site_id, station_id, remark, active) values ('HK', 'ST01', 'OFFICE', 'Y');

insert into password_policy values ('DEFAULT', 'Default policy', 6, 20, 1, 7, 90, 5, 'N', 3, 'N', 0, 'N', 'SYSTEM', '2026-01-01 00:00:00');
insert into password_policy values ('INTERNET', 'Internet policy', 8, 20, 2, 7, 60, 3, 'N', 5, 'N', 0, 'Y', 'SYSTEM', '2026-01-01 00:00:00');

insert into users (user_code, name, user_status, access_all, initial_pwd, pwd_change_time, sys_user, sys_updtime)
  values ('ADMIN', 'Administrator', 'A', 'Y', 'admin123', datetime('now', 'localtime'), 'SYSTEM', '2026-01-01 00:00:00');
insert into users (user_code, name, user_status, access_all, initial_pwd, pwd_change_time, sys_user, sys_updtime)
  values ('USER1', 'Plain User', 'A', 'N', 'user1234', datetime('now', 'localtime'), 'SYSTEM', '2026-01-01 00:00:00');

insert into usergroup (usergroup_code, name, access_all) values ('ADMIN', 'Administrators', 'Y');
insert into usergroup (usergroup_code, name, access_all) values ('STAFF', 'Staff', 'N');
insert into usergroup_member values ('ADMIN', 'ADMIN');
insert into usergroup_member values ('STAFF', 'USER1');
insert into usergroup_access (usergroup_code, func_code) select 'STAFF', func_code from (
  select 'SYS.Desktop1' func_code union all select 'SYS.Desktop2' union all select 'SYS.Desktop3'
  union all select 'SYS.SaveSetting' union all select 'SYS.LoadSetting' union all select 'SYS.ClearSetting'
  union all select 'SYS.LockScreen' union all select 'SYS.TodayNewsViewer' union all select 'SYS.ChangePassword'
  union all select 'TLS.Clock');
insert into user_access values ('USER1', 'RPT.TodayNews');
insert into user_remark values ('ADMIN', 'DEPT', 'IT');

-- menu: folders have no func_code; a row named '-' is a separator
insert into sys_function (menu_id, parent_menu_id, seq, func_code, name_eng, func_class, init_param, init_param_2, max_num, password, hide) values
 ('M1', null, 1, null, 'System', null, null, null, 0, 'N', 'N'),
 ('M1.1', 'M1', 1, null, 'Desktop', null, null, null, 0, 'N', 'N'),
 ('M1.1.1', 'M1.1', 1, 'SYS.Desktop1', 'Desktop 1', null, null, null, 0, 'N', 'N'),
 ('M1.1.2', 'M1.1', 2, 'SYS.Desktop2', 'Desktop 2', null, null, null, 0, 'N', 'N'),
 ('M1.1.3', 'M1.1', 3, 'SYS.Desktop3', 'Desktop 3', null, null, null, 0, 'N', 'N'),
 ('M1.2', 'M1', 2, 'SYS.SaveSetting', 'Save Desktop Setting', null, null, null, 0, 'N', 'N'),
 ('M1.3', 'M1', 3, 'SYS.LoadSetting', 'Load Desktop Setting', null, null, null, 0, 'N', 'N'),
 ('M1.4', 'M1', 4, 'SYS.ClearSetting', 'Clear Desktop Setting', null, null, null, 0, 'N', 'N'),
 ('M1.5', 'M1', 5, null, '-', null, null, null, 0, 'N', 'N'),
 ('M1.6', 'M1', 6, 'SYS.TodayNewsViewer', 'Today''s News', null, null, null, 0, 'N', 'N'),
 ('M1.7', 'M1', 7, 'SYS.ChangePassword', 'Change Password', 'lib.ui.appform.UIViewChangePassword', null, null, 1, 'N', 'N'),
 ('M1.8', 'M1', 8, 'SYS.LockScreen', 'Lock Screen', null, null, null, 0, 'N', 'N'),
 ('M2', null, 2, null, 'Security', null, null, null, 0, 'N', 'N'),
 ('M2.1', 'M2', 1, 'SEC.User', 'Users', 'lib.ui.appform.UIViewUser', null, null, 1, 'N', 'N'),
 ('M2.2', 'M2', 2, 'SEC.UserReset', 'Reset Password', 'lib.ui.appform.UIViewUserReset', null, null, 1, 'Y', 'N'),
 ('M2.3', 'M2', 3, 'SEC.UserGroup', 'User Groups', 'lib.ui.appform.UIViewUserGroup', null, null, 1, 'N', 'N'),
 ('M2.4', 'M2', 4, 'SEC.PasswordPolicy', 'Password Policy', 'lib.ui.appform.UIViewPasswordPolicy', null, null, 1, 'N', 'N'),
 ('M2.5', 'M2', 5, 'SEC.ForceLogout', 'Force Logout', 'lib.ui.appform.UIViewForceLogout', null, null, 1, 'N', 'N'),
 ('M3', null, 3, null, 'Setup', null, null, null, 0, 'N', 'N'),
 ('M3.1', 'M3', 1, 'SET.SystemSetting', 'System Setting', 'lib.ui.appform.UIViewSystemSetting', null, null, 1, 'N', 'N'),
 ('M3.2', 'M3', 2, 'SET.SystemFeature', 'System Feature', 'lib.ui.appform.UIViewSystemFeature', null, null, 1, 'N', 'N'),
 ('M3.3', 'M3', 3, 'SET.Ccy', 'Currency', 'lib.ui.appform.UIViewCcy', null, null, 1, 'N', 'N'),
 ('M3.4', 'M3', 4, 'SET.CodeTable.CONNECT', 'Connection Codes', 'lib.ui.appform.UIViewCodeTables', 'CONNECT', null, 1, 'N', 'N'),
 ('M3.5', 'M3', 5, 'SET.CodeTablesEdit', 'Code Tables', 'lib.ui.appform.UIViewCodeTablesEdit', null, null, 1, 'N', 'N'),
 ('M3.6', 'M3', 6, 'SET.SendTodayNews', 'Send Today''s News', 'lib.ui.appform.UIViewSendTodayNews', null, null, 1, 'N', 'N'),
 ('M3.7', 'M3', 7, null, '-', null, null, null, 0, 'N', 'N'),
 ('M3.8', 'M3', 8, 'SET.SystemBackup', 'Database Backup', 'lib.ui.appform.UIViewSystemBackup', null, null, 1, 'Y', 'N'),
 ('M4', null, 4, null, 'Reports', null, null, null, 0, 'N', 'N'),
 ('M4.1', 'M4', 1, 'RPT.TodayNews', 'Today''s News Report', 'lib.ui.appform.UIViewReport', 'lib.report.RptTodayNews', null, 0, 'N', 'N'),
 ('M4.2', 'M4', 2, 'RPT.CaccCashPosition', 'Cash Position', 'lib.ui.appform.UIViewReport', 'obmeno.report.RptCaccCashPosition', null, 0, 'N', 'N'),
 ('M4.3', 'M4', 3, 'RPT.CaccStockPosition', 'Stock Position (Excel)', 'lib.ui.appform.UIViewReportExcelExport', 'obmeno.report.RptCaccStockPosition', null, 0, 'N', 'N'),
 ('M4.4', 'M4', 4, 'RPT.ReportViewer', 'Saved Report Viewer', 'lib.ui.appform.UIViewReportViewer', null, null, 0, 'N', 'N'),
 ('M4.5', 'M4', 5, null, '-', null, null, null, 0, 'N', 'N'),
 ('M4.6', 'M4', 6, 'RPT.ReportJobItem', 'Report Job Items', 'lib.ui.appform.UIViewReportJobItem', null, null, 1, 'N', 'N'),
 ('M4.7', 'M4', 7, 'SYS.ReportJob', 'Run Report Jobs', 'lib.ui.appform.UIViewReportJobRunner', null, null, 1, 'N', 'N'),
 ('M5', null, 5, null, 'Interface', null, null, null, 0, 'N', 'N'),
 ('M5.1', 'M5', 1, 'INT.InterfaceFile', 'Interface Files', 'lib.ui.appform.UIViewInterfaceFile', null, null, 1, 'N', 'N'),
 ('M5.2', 'M5', 2, 'INT.InterfaceFileScheduler', 'Interface Scheduler', 'lib.ui.appform.UIViewInterfaceFileScheduler', null, null, 1, 'N', 'N'),
 ('M5.3', 'M5', 3, 'INT.InterfaceFileUpload', 'File Upload', 'lib.ui.appform.ViewInterfaceFileUpload', null, null, 1, 'N', 'N'),
 ('M5.4', 'M5', 4, 'INT.InterfaceFileUploadProcess', 'Upload Process', 'lib.ui.appform.UIViewInterfaceFileUploadProcess', null, null, 1, 'N', 'N'),
 ('M6', null, 6, null, 'Tools', null, null, null, 0, 'N', 'N'),
 ('M6.1', 'M6', 1, 'TLS.Email', 'E-mail', 'lib.ui.appform.UIViewEmail', null, null, 0, 'N', 'N'),
 ('M6.2', 'M6', 2, 'TLS.Fax', 'Fax', 'lib.ui.appform.UIViewFax', null, null, 0, 'N', 'N'),
 ('M6.3', 'M6', 3, 'TLS.SendDoc', 'Send Document', 'lib.ui.appform.UIViewSendDoc', null, null, 0, 'N', 'N'),
 ('M6.4', 'M6', 4, 'TLS.Dial', 'Dial', 'lib.ui.appform.UIViewDial', null, null, 1, 'N', 'N'),
 ('M6.5', 'M6', 5, 'TLS.Browser', 'Browser', 'lib.ui.appform.UIViewBrowser', null, null, 0, 'N', 'N'),
 ('M6.6', 'M6', 6, 'TLS.Clock', 'Clock', 'lib.ui.appform.UIViewClock', null, null, 1, 'N', 'N');

insert into system_setting (setting_id, login_msg, display_today_news, load_setting_on_login, email_from, email_server,
  fax_server, company_name, tel_no, save_key_code, clear_key_code, delete_key_code, open_key_code, exit_key_code,
  report_export_path, sys_user, sys_updtime)
  values (1, '', 'N', 'N', 'noreply@localhost', '127.0.0.1', '127.0.0.1', 'Stand-in Company Ltd', '000-0000',
  'Ctrl+S', 'Ctrl+N', 'Ctrl+D', 'Ctrl+O', 'Ctrl+Q', 'report_export', 'SYSTEM', '2026-01-01 00:00:00');

insert into system_feature (feature_key, feature_value, description) values
 ('AskSaveDesktopWhenQuit', 'N', 'Ask to save the desktop when quitting'),
 ('AuditTrailLogger', '', 'Type name of the audit trail logger (empty: off)'),
 ('BlockPrintScreen', 'N', 'Block the Print Screen key'),
 ('CheckPasswordAlphanumeric', 'N', 'Passwords must be alphanumeric'),
 ('DisableUICutCopyPaste', 'N', 'Disable cut, copy and paste'),
 ('FormatReportDateTime', 'yyyy-MM-dd HH:mm:ss', 'Date/time format of reports'),
 ('MaxLookupRecords', '500', 'Most rows a lookup returns'),
 ('PdfImageQuality', '1', '0 low, 1 medium, 2 high'),
 ('PdfReporting', 'N', 'Reports as PDF'),
 ('PrintJobDelay', '0', 'Seconds between print jobs'),
 ('SaveMainFormSetting', 'N', 'Save the main window setting'),
 ('ServerClockSyncInterval', '0', 'Minutes between server clock syncs (0: off)'),
 ('SMTP', '127.0.0.1:17025', 'SMTP server host:port'),
 ('SMTPSecurityMode', '', 'SMTP security mode'),
 ('SMTPUserAndPassword', '', 'SMTP user:password'),
 ('UseInternetPwdPolicyForWebUser', 'N', 'Web users get the INTERNET password policy');

insert into ccy (ccy, name, rate, base_ccy, bid_rate, ask_rate) values ('HKD', 'Hong Kong Dollar', 1, 'Y', 1, 1);
insert into ccy (ccy, name, rate, base_ccy, bid_rate, ask_rate) values ('USD', 'US Dollar', 7.8, 'N', 7.79, 7.81);

insert into code_table_master values ('CONNECT', 'Connection modes', 'SYSTEM', '2026-01-01 00:00:00');
insert into code_table (code_table_type, code_table_key, description, value_1) values ('CONNECT', 'LOCAL', 'This machine', 'BC=127.0.0.1:17002');

insert into sys_lookup values ('USER_STATUS', 'A', 1, 'Active', null, null);
insert into sys_lookup values ('USER_STATUS', 'L', 2, 'Locked', null, null);
insert into sys_lookup values ('USER_STATUS', 'I', 3, 'Inactive', null, null);
insert into sys_lookup values ('LANGUAGE', 'eng', 1, 'English', null, null);
insert into sys_lookup values ('REPORT_EXPORT', 'rpt', 1, 'Report', null, null);
insert into sys_lookup values ('REPORT_EXPORT', 'pdf', 2, 'PDF', null, null);
insert into sys_lookup values ('REPORT_EXPORT', 'xls', 3, 'Excel', null, null);
insert into sys_lookup values ('REPORT_EXPORT', 'html', 4, 'HTML', null, null);
insert into sys_lookup values ('REPORT_EXPORT', 'rtf', 5, 'Rich Text', null, null);
insert into sys_lookup values ('REPORT_EXPORT', 'txt', 6, 'Text', null, null);
insert into sys_lookup values ('REPORT_EXPORT', 'tif', 7, 'TIFF', null, null);

insert into today_news (news_id, subject, content, to_all, sys_user, sys_updtime)
  values ('N0001', 'Welcome', 'The stand-in server is running.', 'Y', 'ADMIN', datetime('now', 'localtime'));
