-- Stand-in application server: seed of the reference data screens, run after seed.sql.
-- sys_control: the control keys of UIViewCcy, UIViewCodeTables, UIViewCodeTablesEdit, UIViewSystemSetting and
-- UIViewSystemFeature (no validation rule: their checks are in the screens).

insert into sys_control (control_key, pk_fields, lookup_key) values
 ('CCY', 'ccy', null),
 ('CODE_TABLE', 'code_table_type,code_table_key', null),
 ('CODE_TABLE_EDIT', 'code_table_type', 'CODE_TABLE_TYPE'),
 ('SYS_SETTING', 'setting_id', null),
 ('SYS_FEATURE', 'feature_key', null);

insert into ccy (ccy, name, rate, base_ccy, bid_rate, ask_rate) values ('EUR', 'Euro', 8.5, 'N', 8.49, 8.51);

insert into code_table_master values ('COUNTRY', 'Countries', 'SYSTEM', '2026-01-01 00:00:00');
insert into code_table (code_table_type, code_table_key, description) values ('COUNTRY', 'HK', 'Hong Kong');
insert into code_table (code_table_type, code_table_key, description) values ('COUNTRY', 'SG', 'Singapore');
