<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.OutOrNextLink" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>栏目链接</title></head>
<body>
<form id="form1" runat="server"><p><%= strText %></p></form>
</body>
</html>
