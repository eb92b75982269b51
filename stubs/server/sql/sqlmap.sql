-- Stand-in application server: key -> SQL. Each entry starts with a line "--@ <key>" and runs up to the next one.
-- :name binds a value (ParameterRow, else SqlParameterRow replace value, else NULL); {name} is replaced by an
-- identifier from the SqlParameterRow. Namespaces: plain keys (retrieveTable / transactions), lookup:KEY,
-- control:CKEY/<table> (in DataSet order), report:KEY, script:NAME, security:* (used by the server itself).

--@ SystemSetting.Get
select login_msg, display_today_news, load_setting_on_login, email_from, email_server, fax_server, company_name,
  tel_no, save_key_code, clear_key_code, delete_key_code, open_key_code, exit_key_code
from system_setting where setting_id = 1

--@ SystemFeature.Get
select feature_key, feature_value from system_feature

--@ ClientInfo.GetUserGroups
select usergroup_code from usergroup_member where user_code = :user_code

--@ ClientInfo.GetBaseCcy
select ccy from ccy where base_ccy = 'Y'

--@ ClientInfo.GetCodeTable
select code_table_key, description, value_1, value_2, value_3, value_4 from code_table
where code_table_type = :code_table_type order by code_table_key

--@ SecurityService.GetUser
select user_code, name, disable_report_print, disable_report_save
from users where user_code = :a_user_code

--@ security:Station
select site_id, station_id, remark, active from station where site_id = :site and station_id = :station

--@ security:User
select u.*, p.max_failure_count, p.pwd_alert_day, p.pwd_expiry_day, p.change_pwd_with_alphanumeric_only
from users u left join password_policy p on p.policy_code = :policy where u.user_code = :user

--@ security:Policy
select * from password_policy where policy_code = :policy

--@ security:Functions
select menu_id, parent_menu_id, seq, coalesce(func_code, '') func_code,
  case :lang when 'big5' then coalesce(name_big5, name_eng) when 'gb' then coalesce(name_gb, name_eng) else name_eng end name,
  name_eng eng_name, max_num, password, hide, func_class, init_param, init_param_2
from sys_function order by parent_menu_id, seq

--@ security:UserAccessFunction
select menu_id, parent_menu_id, seq, coalesce(func_code, '') func_code,
  case :lang when 'big5' then coalesce(name_big5, name_eng) when 'gb' then coalesce(name_gb, name_eng) else name_eng end name,
  name_eng eng_name, max_num, password, hide, func_class, init_param, init_param_2
from sys_function f
where coalesce(f.func_code, '') = ''
  or exists (select 1 from users u where u.user_code = :user and u.access_all = 'Y')
  or exists (select 1 from user_access a where a.user_code = :user and a.func_code = f.func_code)
  or exists (select 1 from usergroup_member m join usergroup g on g.usergroup_code = m.usergroup_code
             where m.user_code = :user and (g.access_all = 'Y' or exists (select 1 from usergroup_access ga
               where ga.usergroup_code = g.usergroup_code and ga.func_code = f.func_code)))
order by parent_menu_id, seq

--@ security:Session
select * from login_session where session_id = :session_id

--@ security:ActiveSession
select user_code from login_session where session_id = :session_id and status = 'A'

--@ security:AllSessions
select session_id, user_code, login_machine_ip, station_id, last_login_time from login_session
where status = 'A' order by last_login_time

--@ security:NewSession
insert into login_session (session_id, site_id, user_code, station_id, login_machine_ip, language, login_station_remark,
  last_login_time, status)
values (:session_id, :site_id, :user_code, :station_id, :ip, :language, :remark, :now, 'A')

--@ security:EndSession
update login_session set status = :status, logout_time = :now where session_id = :session_id and status = 'A'

--@ security:Log
insert into login_log (log_time, site_id, user_code, station_id, session_id, action, remark)
values (:now, :site_id, :user_code, :station_id, :session_id, :action, :remark)

--@ security:LoginOk
update users set failure_count = 0, last_login_time = :now where user_code = :user

--@ security:LoginFailed
update users set failure_count = failure_count + 1,
  user_status = case when :max_failure > 0 and failure_count + 1 >= :max_failure then 'L' else user_status end
where user_code = :user

--@ security:SetPassword
update users set pwd_hash = :pwd_hash, hash_method = :hash_method, pwd_change_time = :now, failure_count = 0,
  force_change_pwd = case when :clear_force = 'Y' then 'N' else force_change_pwd end
where user_code = :user;
insert into password_history (user_code, pwd_hash, change_time) values (:user, :pwd_hash, :now)

--@ security:PasswordHistory
select pwd_hash from password_history where user_code = :user order by change_time desc limit :size

--@ security:InitialPasswords
select user_code, hash_method, initial_pwd from users where initial_pwd is not null

--@ security:ResetStatus
update users set failure_count = 0, user_status = case when user_status = 'L' then 'A' else user_status end
where user_code = :user

--@ security:SetPasswordInfo
update users set pwd_never_expire = :never_expire, force_change_pwd = :force_change, alpha_numeric_pwd = :alpha_numeric
where user_code = :user

--@ security:UserRemarks
select remark_code, remark from user_remark where user_code = :user

--@ security:ClearInitialPassword
update users set initial_pwd = null where user_code = :user

--@ db:ControlMaster
select * from sys_control where control_key = :control_key

--@ db:AuditTrail
insert into audit_trail (log_time, site_id, user_code, session_id, func_code, control_id, action, control_key_value, remark)
values (:now, :site_id, :user_code, :session_id, :func_code, :control_id, :action, :control_key_value, :remark)

--@ db:ReportParam
select col_name, data_type, caption, lookup_key, lookup_con, in_list, "default", where_cond, chk_value, hide, class_name
from report_param where report_key = :report_key order by seq

--@ db:ReportSort
select name, caption, order_by from report_sort where report_key = :report_key order by seq

--@ db:Backup
vacuum into :file

--@ seq:Next
insert or ignore into sys_sequence (seq_key, next_value) values (:seq_key, 1);
update sys_sequence set next_value = next_value + 1 where seq_key = :seq_key

--@ seq:Current
select next_value - 1 as value from sys_sequence where seq_key = :seq_key

--@ mail:Outbox
insert into mail_outbox (kind, mail_from, mail_to, cc, bcc, subject, body, attachments, sys_user, sys_updtime)
values (:kind, :mail_from, :mail_to, :cc, :bcc, :subject, :body, :attachments, :sys_user, :now)

--@ report:lib.report.RptTodayNews
select n.subject, n.content, n.sys_user, n.sys_updtime from today_news n
where date(n.sys_updtime) = date(:a_today)
  and (n.to_all = 'Y' or exists (select 1 from user_today_news u where u.news_id = n.news_id and u.user_code = :a_user_code)
    or exists (select 1 from usergroup_today_news g join usergroup_member m on m.usergroup_code = g.usergroup_code
               where g.news_id = n.news_id and m.user_code = :a_user_code))
order by n.sys_updtime desc
