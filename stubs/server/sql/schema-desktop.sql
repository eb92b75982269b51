-- Stand-in application server: schema of the desktop area, run after schema.sql.
-- today_news.action: the tick column of the send-news screen's delete list, always 'N' here; a declared column
-- keeps its type String even when the list is empty (an expression column would come back untyped).
alter table today_news add column action char(1) default 'N';
