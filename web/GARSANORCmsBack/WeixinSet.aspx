<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinSet" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>开发者凭据</title></head>
<body>
<form id="form1" runat="server">
    <p><input type="checkbox" id="WeixinOn" runat="server" />开启微信功能</p>
    <p>AppId：<input type="text" id="AppId" runat="server" /></p>
    <p>AppSecret：<input type="text" id="AppSecret" runat="server" /></p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
</form>
</body>
</html>
