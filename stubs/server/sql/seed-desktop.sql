-- Stand-in application server: seed of the desktop area, run after seed.sql.
-- sys_control: the control key of UIViewSendTodayNews (a new news_id comes from the screen, no lookup).

insert into sys_control (control_key, pk_fields, lookup_key) values ('TODAY_NEWS', 'news_id', null);
