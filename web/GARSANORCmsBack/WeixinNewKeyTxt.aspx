<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinNewKeyTxt" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>新建文本回复</title></head>
<body>
<form id="form1" runat="server">
    <p>关键字：<asp:Label ID="LblKey" runat="server" /> <input type="checkbox" id="EffN" runat="server" />有效</p>
    <textarea id="Tmplt" runat="server" rows="12" cols="60"></textarea>
    <div id="Btn" runat="server"><asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" /> <a href="WeixinBackAuto.aspx">返回</a></div>
    <asp:HiddenField ID="HdnHas" runat="server" />
</form>
</body>
</html>
