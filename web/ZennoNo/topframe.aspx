<%@ Page Language="C#" %>
<script runat="server">
    // In the content manager (ContentManage.aspx, ?in=content) there is no leftFrame or mainFrame: the link opens the
    // back office in place, with its menu in the left frame.
    string Link(string url, string frame)
    {
        if (Request.QueryString["in"] != "content") return "href=\"" + url + "\" target=\"" + frame + "\"";
        return "href=\"MainFrameNew.aspx" + (frame == "leftFrame" ? "?left=" + Server.UrlEncode(url) : "") + "\" target=\"_top\"";
    }
</script>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>网站管理后台</title></head>
<body>
    <a <%= Link("../CmsBack/ClientNewsFrom95c.aspx", "mainFrame") %>>后台首页</a> |
    <a href="../CmsBack/ContentManage.aspx" target="_top">内容管理</a> |
    <a <%= Link("UserManage_Left.aspx", "leftFrame") %>>系统管理</a> |
    <a <%= Link("../CmsBack/Left_Statistics.aspx", "leftFrame") %>>流量统计</a> |
    <a <%= Link("../GARSANORCmsBack/Left_WebAppManage.aspx", "leftFrame") %>>微信管理</a>
</body>
</html>
