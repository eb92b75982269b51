-- Stand-in application server, reports area: report SQL (report:KEY, ORDER BY from report_sort
-- through {sort}), the report job item control, the job runner's keys and the lookups the report screens use.
-- Figures are total(), always real: a column typed by a whole first row would cut the fractions of the rest.

--@ report:obmeno.report.RptCaccCashPosition
select t.account_no, t.ccy,
  total(case when date(t.txn_date) < date(:a_from_date) then t.amount else 0 end) opening_balance,
  total(case when date(t.txn_date) >= date(:a_from_date) then t.amount else 0 end) movement,
  total(t.amount) closing_balance
from cacc_cash_txn t
where date(t.txn_date) <= date(:a_to_date) and (:a_ccy is null or t.ccy = :a_ccy)
group by t.account_no, t.ccy
order by {sort}

--@ report:obmeno.report.RptCaccStockPosition
select t.account_no, t.stock_code, total(t.quantity) quantity, total(t.quantity * t.price) cost_amount
from cacc_stock_txn t
where t.trade_time <= date(:a_date) || ' ' || :a_cut_off_time and (:a_account_no is null or t.account_no = :a_account_no)
group by t.account_no, t.stock_code
having sum(t.quantity) <> 0
order by {sort}

--@ control:REPORT_JOB_ITEM/report_jobs_item
select job_item_code, job_code, description, func_code, print_report, export_report, export_file_name, export_file_format,
  email, report_param, sys_user, sys_updtime
from report_jobs_item where job_item_code = :job_item_code

--@ UIViewReportJobRunner.GetJob
select job_item_code, job_code, description, func_code, func_code report_name, print_report, export_report, export_file_name,
  export_file_format, email, case when coalesce(email, '') <> '' then 'Y' else 'N' end email_report, report_param
from report_jobs_item where :job_code is null or job_code = :job_code
order by job_item_code

--@ UIViewReportJobRunner.GetExportPath
select report_export_path from system_setting where setting_id = 1

--@ UIViewReportJobRunner.UpdateExportPath
update system_setting set report_export_path = :report_export_path where setting_id = 1

--@ lookup:REPORT_JOB
select job_code, name from report_job order by job_code

--@ lookup:REPORT_JOB_ITEM
select job_item_code, description from report_jobs_item order by job_item_code

--@ lookup:SYS_LOOKUP
select code, name_eng, name_big5, name_gb from sys_lookup where lookup_type = :lookup_cond order by seq

--@ lookup:USER
select user_code, name from users order by user_code
