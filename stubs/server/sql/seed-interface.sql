-- Stand-in application server, interface files area: import and export items, an export parameter
-- and a few trades and cash movements of today. Runs after seed.sql.
-- UIViewInterfaceFileUploadProcess is a dialog of ViewInterfaceFileUpload (it needs the item's row), not a menu function.
delete from sys_function where menu_id = 'M5.4';

insert into upload_setting (seq, upload_key, upload_name, upload_type, upload_files, filename_mask, upload_program, upload_program_param) values
 (1, 'trade', 'Trades', 'csv', '', 'trade_{yyyyMMdd}', 'trade', ''),
 (2, 'cash_move', 'Cash Movements', 'csv', '', 'cash_move_{yyyyMMdd}', 'cash_move', '');

insert into download_setting (seq, download_key, download_name, download_type, download_files, download_program) values
 (1, 'trade', 'Trades', 'csv', '', 'trade_export'),
 (2, 'cash_move', 'Cash Movements', 'csv', '', 'cash_move_export'),
 (3, 'trade_mark', 'Mark Trades Exported', '', '', 'trade');
insert into download_param (seq, param_key, name, param_value) values (1, 'a_account', 'Account (blank: all)', '');

insert into trade (trade_no, trade_date, account_no, stock_code, quantity, price) values
 ('T0001', date('now', 'localtime'), 'A001', '0005', 400, 61.5),
 ('T0002', date('now', 'localtime'), 'A002', '0700', 100, 380);
insert into cash_move (move_no, trade_date, account_no, ccy, amount) values
 ('C0001', date('now', 'localtime'), 'A001', 'HKD', -24600);
