<%@ Page Language="C#" Inherits="CmsApp.WMarkPicBig" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>大图图片水印预览</title></head>
<body><form id="form1" runat="server"><asp:Image ID="ImgBigP" runat="server" /></form></body>
</html>
