<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinAuto" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>微信自动回复</title></head>
<body>
<form id="form1" runat="server">
    <textarea id="Tmplt" runat="server" rows="12" cols="60"></textarea>
    <div id="Btn" runat="server"><asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" /> <a href="WeixinBackAuto.aspx">返回</a></div>
    <asp:HiddenField ID="HdnHas" runat="server" />
</form>
</body>
</html>
