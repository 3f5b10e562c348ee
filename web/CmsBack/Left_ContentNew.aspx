<%@ Page Language="C#" Inherits="CmsApp.CmsBack.Left_ContentNew" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>栏目</title></head>
<body>
    <p><a href="column.aspx" target="main-frame">栏目管理</a> <a href="Left_MobileManage.aspx">手机网站</a></p>
    <%= strTree %>
</body>
</html>
