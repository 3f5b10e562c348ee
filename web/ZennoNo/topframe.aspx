<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站管理后台</title></head>
<body>
    <a href="../CmsBack/ClientNewsFrom95c.aspx" target="mainFrame">后台首页</a> |
    <a href="../CmsBack/ContentManage.aspx" target="_top">内容管理</a> |
    <a href="UserManage_Left.aspx" target="leftFrame">系统管理</a> |
    <a href="../CmsBack/Left_Statistics.aspx" target="leftFrame">流量统计</a> |
    <a href="../GARSANORCmsBack/Left_WebAppManage.aspx" target="leftFrame">微信管理</a>
</body>
</html>
