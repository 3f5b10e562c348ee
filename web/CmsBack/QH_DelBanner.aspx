<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_DelBanner" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>删除横幅</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
