-- Stand-in application server, interface files area: keys of UIViewInterfaceFile, ViewInterfaceFileUpload,
-- UIViewInterfaceFileUploadProcess and UIViewUploadPreview, and the scripts runFoxScript runs (script:<program>).
-- {table_name} is an import item's upload_program: script:<it> loads the file into upload_<it>, whose rows the
-- processing checks (upload_<it>_check) and posts into <it> (upload_<it>_post). ignore_error: Y posts the rows
-- without error, N posts only a file without errors, T (preview) only checks. Result rows: sortorder > 0 a row
-- in error, -1 a file not posted, 0 the summary. An import script also stamps the item's upload_time (a_seq).

--@ UIViewInterfaceFile.GetUploadStatus
select seq, upload_key, upload_name, upload_type, upload_files, filename_mask, upload_program, upload_program_param,
  upload_time, process_time
from upload_setting order by seq

--@ UIViewInterfaceFileUpload.GetStatus
select seq, upload_key, upload_name, upload_type, upload_files, filename_mask, upload_program, upload_program_param,
  upload_time, process_time
from upload_setting order by seq

--@ UIViewInterfaceFile.GetExportStatus
select seq, download_key, download_name, download_type, download_files, download_program, download_time
from download_setting order by seq

--@ UIViewInterfaceFile.GetExportParams
select seq, param_key, name, param_value from download_param where seq = :seq order by param_key

--@ UIViewInterfaceFile.GetLog
select sys_updtime, sys_user, remark, success_cnt from interface_log where sys_updtime >= :today order by log_id desc

--@ UIViewInterfaceFileUpload.GetLog
select sys_updtime, sys_user, remark, success_cnt from interface_log where sys_updtime >= :today order by log_id desc

--@ UIViewInterfaceFileUpload.GetDownloadInfo
select download_type, download_program from download_setting where download_key = :download_key

--@ UIViewInterfaceFile.SetUploadFile
update upload_setting set upload_files = :upload_files where seq = :seq

--@ UIViewInterfaceFile.SetExportFile
update download_setting set download_files = :download_files where seq = :seq

--@ UIViewInterfaceFile.UpdateExportParams
update download_param set param_value = :param_value where seq = :seq and param_key = :param_key

--@ UIViewInterfaceFile.SetUploadTime
update upload_setting set upload_time = :upload_time where seq = :seq

--@ UIViewInterfaceFile.SetExportTime
update download_setting set download_time = :download_time where seq = :seq

--@ UIViewInterfaceFileUploadProcess.GetUploadCount
select count(*) cnt from upload_{table_name}

--@ UIViewInterfaceFileUploadProcess.CheckProcessed
select seq from upload_setting where seq = :seq and process_time >= upload_time

--@ UIViewInterfaceFile.PNSUpload
update upload_{table_name} set error_msg = (select c.error_msg from upload_{table_name}_check c where c.sortorder = upload_{table_name}.sortorder);
insert or replace into {table_name} select * from upload_{table_name}_post
where :ignore_error = 'Y' or not exists (select 1 from upload_{table_name} where error_msg is not null);
update upload_setting set process_time = datetime('now', 'localtime') where seq = :seq;
insert into interface_log (sys_updtime, sys_user, remark, success_cnt)
select datetime('now', 'localtime'), :user, '{table_name}: ' || count(*) || ' rows, ' || count(error_msg) || ' in error',
  case when :ignore_error = 'Y' or count(error_msg) = 0 then count(*) - count(error_msg) else 0 end
from upload_{table_name};
select sortorder, error_msg from upload_{table_name} where error_msg is not null
union all select -1, n || ' rows in error, the file is not posted'
  from (select count(error_msg) n from upload_{table_name}) where n > 0 and :ignore_error <> 'Y'
union all select 0, success_cnt || ' rows posted' from interface_log where log_id = last_insert_rowid()
order by 1

--@ UIViewInterfaceFile.PNSExport
update {download_program} set export_time = datetime('now', 'localtime') where date(trade_date) = date(:tradedate);
select changes() cnt

--@ UIViewUploadPreview.PurgeUpload
delete from upload_{table_name}

--@ UIViewUploadPreview.ProcessFile
update upload_{table_name} set error_msg = (select c.error_msg from upload_{table_name}_check c where c.sortorder = upload_{table_name}.sortorder);
insert or replace into {table_name} select * from upload_{table_name}_post
where :ignore_error = 'Y' or :ignore_error = 'N' and not exists (select 1 from upload_{table_name} where error_msg is not null);
insert into interface_log (sys_updtime, sys_user, remark, success_cnt)
select datetime('now', 'localtime'), :user, '{system_id} {table_name}: ' || count(*) || ' rows, ' || count(error_msg) || ' in error',
  case when :ignore_error = 'Y' or count(error_msg) = 0 then count(*) - count(error_msg) else 0 end
from upload_{table_name} having :ignore_error <> 'T'

--@ UIViewUploadPreview.Get
select * from upload_{table_name} order by sortorder

--@ script:trade
-- import upload_trade
delete from upload_trade;
update upload_setting set upload_time = datetime('now', 'localtime') where seq = :a_seq

--@ script:cash_move
-- import upload_cash_move
delete from upload_cash_move;
update upload_setting set upload_time = datetime('now', 'localtime') where seq = :a_seq

--@ script:trade_export
-- export
select trade_no, strftime('%Y-%m-%d', trade_date) trade_date, account_no, stock_code, quantity, price from trade
where strftime('%Y%m%d', trade_date) = :a_date and (coalesce(:a_account, '') = '' or account_no = :a_account)
order by trade_no

--@ script:cash_move_export
-- export
select move_no, strftime('%Y-%m-%d', trade_date) trade_date, account_no, ccy, amount from cash_move
where strftime('%Y%m%d', trade_date) = :a_date and (coalesce(:a_account, '') = '' or account_no = :a_account)
order by move_no
