-- Stand-in application server: key -> SQL of the reference data screens (currencies, code tables, system
-- settings and features) and their lookups. Format as in sqlmap.sql.

--@ control:CCY/ccy
select ccy, name, rate, base_ccy, bid_rate, ask_rate, sys_user, sys_updtime from ccy order by ccy

--@ control:CODE_TABLE/code_table
select code_table_type, code_table_key, description, value_1, value_2, value_3, value_4, sys_user, sys_updtime
from code_table where code_table_type = :code_table_type order by code_table_key

--@ control:CODE_TABLE_EDIT/code_table_master
select code_table_type, description, sys_user, sys_updtime from code_table_master where code_table_type = :code_table_type

--@ control:CODE_TABLE_EDIT/code_table
select code_table_type, code_table_key, description, value_1, value_2, value_3, value_4, sys_user, sys_updtime
from code_table where code_table_type = :code_table_type order by code_table_key

--@ control:SYS_SETTING/system_setting
select setting_id, company_name, email_from, tel_no, login_msg, display_today_news, load_setting_on_login,
  save_key_code, clear_key_code, delete_key_code, open_key_code, exit_key_code, sys_user, sys_updtime
from system_setting where setting_id = 1

--@ control:SYS_FEATURE/system_feature
select feature_key, feature_value, description, sys_user, sys_updtime from system_feature order by feature_key

--@ lookup:CCY
select ccy, name from ccy order by ccy

--@ lookup:CODE_TABLE
select code_table_type, code_table_key, description from code_table order by code_table_type, code_table_key

--@ lookup:CODE_TABLE_TYPE
select code_table_type, description from code_table_master order by code_table_type
