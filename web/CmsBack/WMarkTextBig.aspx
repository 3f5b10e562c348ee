<%@ Page Language="C#" Inherits="CmsApp.WMarkTextBig" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>大图文字水印预览</title></head>
<body><form id="form1" runat="server"><asp:Image ID="ImgBigT" runat="server" /></form></body>
</html>
