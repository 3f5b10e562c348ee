<%@ Page Language="C#" Inherits="QH_RelateLinkDel" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>删除相关链接</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
