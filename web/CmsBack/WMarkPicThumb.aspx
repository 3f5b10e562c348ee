<%@ Page Language="C#" Inherits="CmsApp.WMarkPicThumb" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>缩略图图片水印预览</title></head>
<body><form id="form1" runat="server">
    <p><%= strPSize %><br /><asp:Image ID="ImageP" runat="server" /></p>
    <p><%= strISize %><br /><asp:Image ID="ImageI" runat="server" /></p>
    <p><%= strNSize %><br /><asp:Image ID="ImageN" runat="server" /></p>
</form></body>
</html>
