-- Stand-in application server, reports area: the cash and stock account movements that the
-- seeded reports obmeno.report.RptCaccCashPosition and RptCaccStockPosition read. Runs after schema.sql.

create table cacc_cash_txn (
  txn_id varchar(20) not null primary key, account_no varchar(20), ccy varchar(3), txn_date datetime, amount decimal,
  remark varchar(100));
create table cacc_stock_txn (
  txn_id varchar(20) not null primary key, account_no varchar(20), stock_code varchar(20), trade_time datetime,
  quantity decimal, price decimal);
