-- Stand-in application server: database schema (SQLite), run once when the database file is created.
-- Declared types decide the .NET column types the client receives: varchar/char -> String,
-- decimal -> Decimal, datetime -> DateTime, int -> Int32.

create table station (
  site_id varchar(10) not null, station_id varchar(20) not null, remark varchar(50), active char(1) default 'Y',
  primary key (site_id, station_id));

create table users (
  user_code varchar(20) not null primary key, name varchar(60), user_status char(1) default 'A', access_all char(1) default 'N',
  disable_report_print char(1) default 'N', disable_report_save char(1) default 'N', license_type varchar(10),
  load_desktop_from_user varchar(20), policy_code varchar(20) default 'DEFAULT',
  pwd_hash varchar(100), hash_method varchar(10) default 'SHA1', pwd_change_time datetime, failure_count int default 0,
  force_change_pwd char(1) default 'N', pwd_never_expire char(1) default 'N', alpha_numeric_pwd char(1) default 'N',
  last_login_time datetime, initial_pwd varchar(50), sys_user varchar(20), sys_updtime datetime);

create table password_policy (
  policy_code varchar(20) not null primary key, name varchar(60), min_pwd_length decimal, max_pwd_length decimal,
  min_digit_length decimal, pwd_alert_day decimal, pwd_expiry_day decimal, max_failure_count decimal,
  change_pwd_on_next_login char(1), pwd_history_size decimal, change_pwd_on_alert char(1), inactive_day decimal,
  change_pwd_with_alphanumeric_only char(1), sys_user varchar(20), sys_updtime datetime);

create table password_history (user_code varchar(20), pwd_hash varchar(100), change_time datetime);

create table usergroup (
  usergroup_code varchar(20) not null primary key, name varchar(60), access_all char(1) default 'N', web_user_group char(1) default 'N',
  default_web_user_group char(1) default 'N', sys_user varchar(20), sys_updtime datetime);
create table usergroup_member (usergroup_code varchar(20) not null, user_code varchar(20) not null, primary key (usergroup_code, user_code));
create table user_access (user_code varchar(20) not null, func_code varchar(50) not null, primary key (user_code, func_code));
create table usergroup_access (usergroup_code varchar(20) not null, func_code varchar(50) not null, primary key (usergroup_code, func_code));
create table user_remark (user_code varchar(20) not null, remark_code varchar(20) not null, remark varchar(200), primary key (user_code, remark_code));

-- the menu: folders (func_code empty) and separators (name_eng '-') sit in the tree by menu_id / parent_menu_id
create table sys_function (
  menu_id varchar(20) not null primary key, parent_menu_id varchar(20), seq int, func_code varchar(50),
  name_eng varchar(100), name_big5 varchar(100), name_gb varchar(100), max_num int default 0, password char(1) default 'N',
  hide char(1) default 'N', func_class varchar(200), init_param varchar(200), init_param_2 varchar(200));

create table login_session (
  session_id varchar(40) not null primary key, site_id varchar(10), user_code varchar(20), station_id varchar(20),
  login_machine_ip varchar(40), language varchar(10), login_station_remark varchar(50), last_login_time datetime,
  logout_time datetime, status char(1));
create table login_log (
  log_time datetime, site_id varchar(10), user_code varchar(20), station_id varchar(20), session_id varchar(40),
  action varchar(20), remark varchar(200));

create table system_setting (
  setting_id int not null primary key, login_msg varchar(500), display_today_news char(1), load_setting_on_login char(1),
  email_from varchar(100), email_server varchar(100), fax_server varchar(100), company_name varchar(100),
  tel_no varchar(40), save_key_code varchar(20), clear_key_code varchar(20), delete_key_code varchar(20),
  open_key_code varchar(20), exit_key_code varchar(20), report_export_path varchar(200),
  sys_user varchar(20), sys_updtime datetime);
create table system_feature (
  feature_key varchar(50) not null primary key, feature_value varchar(200), description varchar(200),
  sys_user varchar(20), sys_updtime datetime);

create table ccy (
  ccy varchar(3) not null primary key, name varchar(60), rate decimal, base_ccy char(1) default 'N', bid_rate decimal,
  ask_rate decimal, sys_user varchar(20), sys_updtime datetime);
create table code_table_master (code_table_type varchar(20) not null primary key, description varchar(100), sys_user varchar(20), sys_updtime datetime);
create table code_table (
  code_table_type varchar(20) not null, code_table_key varchar(50) not null, description varchar(200), value_1 varchar(200),
  value_2 varchar(200), value_3 varchar(200), value_4 varchar(200), sys_user varchar(20), sys_updtime datetime,
  primary key (code_table_type, code_table_key));
create table sys_lookup (
  lookup_type varchar(30) not null, code varchar(30) not null, seq int, name_eng varchar(100), name_big5 varchar(100), name_gb varchar(100),
  primary key (lookup_type, code));

create table user_setting (
  setting_id varchar(40) not null primary key, user_code varchar(20), setting_name varchar(200), desktop int, window_state varchar(20),
  x int, y int, width int, height int, misc_setting varchar(4000), fore_color int, back_color int, scale_size decimal,
  group_code varchar(50), locked char(1), profile_name varchar(60), sys_user varchar(20), sys_updtime datetime);

create table today_news (
  news_id varchar(40) not null primary key, subject varchar(200), content varchar(4000), to_all char(1) default 'N',
  sys_user varchar(20), sys_updtime datetime);
create table user_today_news (news_id varchar(40) not null, user_code varchar(20) not null, primary key (news_id, user_code));
create table usergroup_today_news (news_id varchar(40) not null, usergroup_code varchar(20) not null, primary key (news_id, usergroup_code));

create table report_job (job_code varchar(20) not null primary key, name varchar(100));
create table report_jobs_item (
  job_item_code varchar(20) not null primary key, job_code varchar(20), description varchar(200), func_code varchar(50),
  print_report char(1), export_report char(1), export_file_name varchar(200), export_file_format varchar(20),
  email varchar(500), report_param varchar(4000), sys_user varchar(20), sys_updtime datetime);
-- criteria of a report: "default" is e.g. SYSDATE, SYSDATE-n, MTHBEGIN
create table report_param (
  report_key varchar(100) not null, seq int, col_name varchar(50) not null, data_type char(1), caption varchar(100), lookup_key varchar(50),
  lookup_con varchar(50), in_list char(1), "default" varchar(50), where_cond varchar(200), chk_value varchar(20),
  hide char(1), class_name varchar(200), primary key (report_key, col_name));
create table report_sort (report_key varchar(100) not null, seq int, name varchar(50) not null, caption varchar(100), order_by varchar(200),
  primary key (report_key, name));

create table sys_control (
  control_key varchar(50) not null primary key, pk_fields varchar(200), lookup_key varchar(50), auto_key varchar(500),
  auto_field varchar(50), validation_rule text);
create table sys_sequence (seq_key varchar(50) not null primary key, next_value decimal);
create table audit_trail (
  log_time datetime, site_id varchar(10), user_code varchar(20), session_id varchar(40), func_code varchar(50),
  control_id varchar(50), action varchar(20), control_key_value varchar(500), remark varchar(1000));
create table mail_outbox (
  seq integer primary key autoincrement, kind char(1), mail_from varchar(200), mail_to varchar(1000), cc varchar(1000),
  bcc varchar(1000), subject varchar(500), body text, attachments varchar(2000), sys_user varchar(20), sys_updtime datetime);
