<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WxMSDel" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>删除群发消息</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
