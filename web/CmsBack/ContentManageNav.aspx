<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.ContentManageNav" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>内容管理导航</title></head>
<body>
<form id="form1" runat="server">
    <p>当前栏目：<%= strColumn %></p>
    <p>二级栏目：<%= strScndColumn %></p>
    <p><%= strThrdColumn %></p>
</form>
</body>
</html>
