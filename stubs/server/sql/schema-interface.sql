-- Stand-in application server, interface files area: import items (upload_setting), export items
-- (download_setting, download_param), the interface log, the target tables trade and cash_move, and per
-- target a staging table upload_<target> (sortorder = file row, error_msg, the file's columns as text) with
-- two views: upload_<target>_check (the row's error) and upload_<target>_post (the target's columns of the
-- rows without error). UIViewInterfaceFile.PNSUpload and UIViewUploadPreview.ProcessFile use them by name.

create table upload_setting (
  seq int not null primary key, upload_key varchar(20), upload_name varchar(100), upload_type varchar(10),
  upload_files varchar(4000), filename_mask varchar(100), upload_program varchar(50), upload_program_param varchar(200),
  upload_time datetime, process_time datetime);
create table download_setting (
  seq int not null primary key, download_key varchar(20), download_name varchar(100), download_type varchar(10),
  download_files varchar(4000), download_program varchar(50), download_time datetime);
create table download_param (
  seq int not null, param_key varchar(50) not null, name varchar(100), param_value varchar(200), primary key (seq, param_key));
create table interface_log (
  log_id integer primary key autoincrement, sys_updtime datetime, sys_user varchar(20), remark varchar(500), success_cnt int);

create table trade (
  trade_no varchar(20) not null primary key, trade_date datetime, account_no varchar(20), stock_code varchar(20),
  quantity decimal, price decimal, export_time datetime);
create table cash_move (
  move_no varchar(20) not null primary key, trade_date datetime, account_no varchar(20), ccy varchar(3), amount decimal,
  export_time datetime);

create table upload_trade (
  sortorder integer primary key, error_msg varchar(200), trade_no varchar(20), trade_date varchar(20),
  account_no varchar(20), stock_code varchar(20), quantity varchar(20), price varchar(20));
create view upload_trade_check as select sortorder,
  case when coalesce(trade_no, '') = '' then 'Row ' || sortorder || ': no trade number'
    when date(trade_date) is null then 'Row ' || sortorder || ': invalid trade date ' || coalesce(trade_date, '')
    when coalesce(account_no, '') = '' or coalesce(stock_code, '') = '' then 'Row ' || sortorder || ': no account or stock'
    when coalesce(quantity, '') in ('', '.') or quantity glob '*[^0-9.]*' then 'Row ' || sortorder || ': invalid quantity ' || coalesce(quantity, '')
    when coalesce(price, '') in ('', '.') or price glob '*[^0-9.]*' then 'Row ' || sortorder || ': invalid price ' || coalesce(price, '')
  end error_msg
from upload_trade;
create view upload_trade_post as select trade_no, date(trade_date), account_no, stock_code,
  cast(quantity as decimal), cast(price as decimal), null
from upload_trade where error_msg is null;

create table upload_cash_move (
  sortorder integer primary key, error_msg varchar(200), move_no varchar(20), trade_date varchar(20),
  account_no varchar(20), ccy varchar(3), amount varchar(20));
create view upload_cash_move_check as select sortorder,
  case when coalesce(move_no, '') = '' then 'Row ' || sortorder || ': no movement number'
    when date(trade_date) is null then 'Row ' || sortorder || ': invalid date ' || coalesce(trade_date, '')
    when coalesce(account_no, '') = '' then 'Row ' || sortorder || ': no account'
    when not exists (select 1 from ccy c where c.ccy = upload_cash_move.ccy) then 'Row ' || sortorder || ': unknown currency ' || coalesce(ccy, '')
    when coalesce(ltrim(amount, '-'), '') in ('', '.') or ltrim(amount, '-') glob '*[^0-9.]*' then 'Row ' || sortorder || ': invalid amount ' || coalesce(amount, '')
  end error_msg
from upload_cash_move;
create view upload_cash_move_post as select move_no, date(trade_date), account_no, ccy, cast(amount as decimal), null
from upload_cash_move where error_msg is null;
