<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WxModiMSTxt" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>文本群发消息</title></head>
<body>
<form id="form1" runat="server">
    <p>标题：<input type="text" id="Key" runat="server" /> <input type="checkbox" id="EffN" runat="server" style="display:none" /></p>
    <textarea id="Tmplt" runat="server" rows="12" cols="60"></textarea>
    <div id="Btn" runat="server">
        <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
        <asp:Button ID="BtnMS" runat="server" Text="群发" OnClick="BtnMS_Click" />
        <a href="WxMassSend.aspx?Page=<%= HttpUtility.UrlEncode(strPage) %>&Sel=<%= HttpUtility.UrlEncode(strSel) %>">返回</a></div>
    <asp:HiddenField ID="HdnHas" runat="server" />
    <input type="hidden" id="HdnOldKey" runat="server" />
</form>
</body>
</html>
