<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.CreateDetails" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>生成静态页</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
