<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinDelKey" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>删除关键字</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
