<%@ Page Language="C#" Inherits="Admin_QH_FriendLinkDel" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>删除友情链接</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
