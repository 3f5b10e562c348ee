<%@ Page Language="C#" Inherits="QH_TagsDel" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>删除标签</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
