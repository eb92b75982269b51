-- Stand-in application server: key -> SQL of the desktop area: desktop profiles (user_setting; the
-- default profile has no profile_name) and today's news. Format as in sqlmap.sql.

--@ UIViewUserDesktopProfile.GetProfile
select distinct profile_name from user_setting where user_code = :user_code and profile_name is not null
order by profile_name

--@ UIMainForm.GetUserSettings
select setting_name, desktop, window_state, x, y, width, height, scale_size, locked, group_code, fore_color,
  back_color, misc_setting
from user_setting where user_code = :user_code and coalesce(profile_name, '') = coalesce(:profile_name, '')
order by rowid

--@ UIMainForm.DeleteUserSettings
delete from user_setting where user_code = :a_user_code and coalesce(profile_name, '') = coalesce(:a_profile_name, '')

--@ control:TODAY_NEWS/today_news
select news_id, subject, content, to_all, sys_user, sys_updtime from today_news where news_id = :news_id

--@ control:TODAY_NEWS/user_today_news
select n.news_id, n.user_code, u.name from user_today_news n left join users u on u.user_code = n.user_code
where n.news_id = :news_id order by n.user_code

--@ control:TODAY_NEWS/usergroup_today_news
select n.news_id, n.usergroup_code, g.name from usergroup_today_news n
  left join usergroup g on g.usergroup_code = n.usergroup_code
where n.news_id = :news_id order by n.usergroup_code

--@ UIViewSendTodayNews.RetrieveSentUser
select user_code from user_today_news where news_id = :news_id
union
select m.user_code from usergroup_today_news g join usergroup_member m on m.usergroup_code = g.usergroup_code
where g.news_id = :news_id

--@ UIViewSendTodayNews.GetNews
-- action: the screen's tick column ('Y' marks a news to delete)
select action, news_id, subject, content, sys_updtime, sys_user from today_news where date(sys_updtime) = date(:today)
order by sys_updtime desc

--@ UIViewSendTodayNews.DeleteNews
delete from user_today_news where news_id = :news_id;
delete from usergroup_today_news where news_id = :news_id;
delete from today_news where news_id = :news_id
