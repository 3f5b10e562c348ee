<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinModiKeyTxt" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改文本回复</title></head>
<body>
<form id="form1" runat="server">
    <p>关键字：<input type="text" id="Key" runat="server" /> <input type="checkbox" id="EffN" runat="server" />有效</p>
    <textarea id="Tmplt" runat="server" rows="12" cols="60"></textarea>
    <div id="Btn" runat="server"><asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" /> <a href="WeixinBackAuto.aspx">返回</a></div>
    <asp:HiddenField ID="HdnHas" runat="server" />
    <input type="hidden" id="HdnOldKey" runat="server" />
</form>
</body>
</html>
