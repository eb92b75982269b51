-- Stand-in application server: seed of the security administration screens, run once with the other seed files.

insert into sys_control (control_key, pk_fields, lookup_key) values ('USER', 'user_code', 'USER');
insert into sys_control (control_key, pk_fields, lookup_key) values ('USER_GROUP', 'usergroup_code', 'USER_GROUP');
insert into sys_control (control_key, pk_fields, lookup_key) values ('PWD_POLICY', 'policy_code', 'PWD_POLICY');

-- the remarks a user may carry (UIViewUser shows the message Lookup.USER_REMARK.<code> as the name)
insert into sys_lookup values ('USER_REMARK', 'DEPT', 1, 'Department', null, null);
insert into sys_lookup values ('USER_REMARK', 'TEL', 2, 'Telephone', null, null);
