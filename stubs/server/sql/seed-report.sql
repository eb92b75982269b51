-- Stand-in application server, reports area: report criteria and sorts, account movements,
-- a report job with its items. Runs after seed.sql; dates are relative to the day the database is made.

-- Cash Position: a date range (MTHBEGIN .. SYSDATE) and a currency lookup ((All) when empty)
insert into report_param (report_key, seq, col_name, data_type, caption, lookup_key, lookup_con, in_list, "default", where_cond, chk_value, hide) values
 ('obmeno.report.RptCaccCashPosition', 1, 'a_from_date', 'D', 'From Date', null, null, null, 'MTHBEGIN', null, null, 'N'),
 ('obmeno.report.RptCaccCashPosition', 2, 'a_to_date', 'D', 'To Date', null, null, null, 'SYSDATE', null, null, 'N'),
 ('obmeno.report.RptCaccCashPosition', 3, 'a_ccy', 'S', 'Currency', 'CCY', null, 'Y', null, 'ccy', null, 'N');
insert into report_sort (report_key, seq, name, caption, order_by) values
 ('obmeno.report.RptCaccCashPosition', 1, 'Account', 'Account', 'account_no, ccy'),
 ('obmeno.report.RptCaccCashPosition', 2, 'Currency', 'Currency', 'ccy, account_no'),
 ('obmeno.report.RptCaccCashPosition', 3, 'Balance', 'Closing Balance', 'closing_balance desc, account_no');

-- Stock Position: a date (SYSDATE-1), a cut-off time (HH:mm:ss) and an optional account
insert into report_param (report_key, seq, col_name, data_type, caption, lookup_key, lookup_con, in_list, "default", where_cond, chk_value, hide) values
 ('obmeno.report.RptCaccStockPosition', 1, 'a_date', 'D', 'Position Date', null, null, null, 'SYSDATE-1', null, null, 'N'),
 ('obmeno.report.RptCaccStockPosition', 2, 'a_cut_off_time', 'S', 'Cut-off Time', null, null, null, '23:59:59', null, 'TIME', 'N'),
 ('obmeno.report.RptCaccStockPosition', 3, 'a_account_no', 'S', 'Account', null, null, null, null, null, 'OPTIONAL', 'N');
insert into report_sort (report_key, seq, name, caption, order_by) values
 ('obmeno.report.RptCaccStockPosition', 1, 'Stock', 'Stock', 'stock_code, account_no'),
 ('obmeno.report.RptCaccStockPosition', 2, 'Cost', 'Cost', 'cost_amount desc, stock_code');

-- Today's News as a menu report: the day and the user
insert into report_param (report_key, seq, col_name, data_type, caption, lookup_key, lookup_con, in_list, "default", where_cond, chk_value, hide) values
 ('lib.report.RptTodayNews', 1, 'a_today', 'D', 'Date', null, null, null, 'SYSDATE', null, null, 'N'),
 ('lib.report.RptTodayNews', 2, 'a_user_code', 'S', 'User', 'USER', null, 'Y', null, null, 'OPTIONAL', 'N');

insert into cacc_cash_txn (txn_id, account_no, ccy, txn_date, amount, remark) values
 ('C0001', 'A1001', 'HKD', date('now', 'localtime', 'start of month', '-5 days'), 100000, 'Opening deposit'),
 ('C0002', 'A1001', 'HKD', date('now', 'localtime', 'start of month'), -2500.50, 'Fees'),
 ('C0003', 'A1001', 'USD', date('now', 'localtime', 'start of month', '-2 days'), 5000, 'Deposit'),
 ('C0004', 'A1001', 'USD', date('now', 'localtime'), 1200, 'Dividend'),
 ('C0005', 'A1002', 'HKD', date('now', 'localtime', 'start of month', '-40 days'), 20000, 'Opening deposit'),
 ('C0006', 'A1002', 'HKD', date('now', 'localtime'), -7000, 'Withdrawal');
insert into cacc_stock_txn (txn_id, account_no, stock_code, trade_time, quantity, price) values
 ('S0001', 'A1001', '0005', datetime(date('now', 'localtime', '-10 days'), '+10 hours'), 2000, 60.5),
 ('S0002', 'A1001', '0700', datetime(date('now', 'localtime', '-3 days'), '+11 hours'), 300, 350),
 ('S0003', 'A1001', '0700', datetime(date('now', 'localtime', '-1 days'), '+15 hours'), -100, 365),
 ('S0004', 'A1002', '0005', datetime(date('now', 'localtime', '-1 days'), '+9 hours'), 1000, 62);

-- report jobs: the daily job exports the cash position as PDF and mails it
insert into report_job (job_code, name) values ('DAILY', 'Daily reports');
insert into report_jobs_item (job_item_code, job_code, description, func_code, print_report, export_report, export_file_name,
  export_file_format, email, report_param, sys_user, sys_updtime) values
 ('CASH_PDF', 'DAILY', 'Cash position for the operations desk', 'RPT.CaccCashPosition', 'N', 'Y', null, 'pdf',
  'ops@localhost', '<NewDataSet><sort><name>Currency</name></sort></NewDataSet>', 'SYSTEM', '2026-01-01 00:00:00');

insert into sys_control (control_key, pk_fields, lookup_key) values ('REPORT_JOB_ITEM', 'job_item_code', 'REPORT_JOB_ITEM');
