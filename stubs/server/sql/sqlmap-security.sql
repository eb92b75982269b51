-- Stand-in application server: key -> SQL of the security administration screens (users, password reset,
-- user groups, password policy) and their lookups. Format as in sqlmap.sql.

--@ control:USER/users
select user_code, name, user_status, access_all, disable_report_print, disable_report_save, license_type,
  load_desktop_from_user, sys_user, sys_updtime
from users where user_code = :user_code

--@ control:USER/usergroup_member
select m.user_code, m.usergroup_code, g.name from usergroup_member m
  join usergroup g on g.usergroup_code = m.usergroup_code
where m.user_code = :user_code order by m.usergroup_code

--@ control:USER/user_access
select user_code, func_code from user_access where user_code = :user_code

--@ control:USER/user_remark
select user_code, remark_code, remark from user_remark where user_code = :user_code order by remark_code

--@ control:USER_GROUP/usergroup
select usergroup_code, name, access_all, web_user_group, default_web_user_group, sys_user, sys_updtime
from usergroup where usergroup_code = :usergroup_code

--@ control:USER_GROUP/usergroup_member
select m.usergroup_code, m.user_code, u.name from usergroup_member m
  left join users u on u.user_code = m.user_code
where m.usergroup_code = :usergroup_code order by m.user_code

--@ control:USER_GROUP/usergroup_access
select usergroup_code, func_code from usergroup_access where usergroup_code = :usergroup_code

--@ control:PWD_POLICY/password_policy
select policy_code, name, min_pwd_length, max_pwd_length, min_digit_length, pwd_alert_day, pwd_expiry_day,
  max_failure_count, change_pwd_on_next_login, pwd_history_size, change_pwd_on_alert, inactive_day,
  change_pwd_with_alphanumeric_only, sys_user, sys_updtime
from password_policy where policy_code = :policy_code

--@ lookup:USER_GROUP
select usergroup_code, name from usergroup order by usergroup_code

--@ lookup:USER_REMARK
select code remark_code, name_eng name from sys_lookup where lookup_type = 'USER_REMARK' order by seq

--@ lookup:PWD_POLICY
select policy_code, name from password_policy order by policy_code
