<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.Left_WebAppManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>微信管理</title></head>
<body>
<ul>
    <li><a href="WeixinFuwuSet.aspx" target="mainFrame">公众号设置</a></li>
    <li><a href="WeixinBackAuto.aspx" target="mainFrame">自动回复</a></li>
    <li><a href="WeixinFuwuMenu.aspx" target="mainFrame">自定义菜单</a></li>
    <li><a href="WxMassSend.aspx" target="mainFrame">群发消息</a></li>
    <li><a href="WeixinGuest.aspx" target="mainFrame">粉丝</a></li>
    <li><a href="WeixinSet.aspx" target="mainFrame">开发者凭据</a></li>
</ul>
</body>
</html>
