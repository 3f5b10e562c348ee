<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WxModiMSTW" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>图文群发消息</title>
<script src="Weixin.js"></script><style>.ND { display: none; }</style></head>
<body onload="ShowOld('WxMSTWEdit.aspx?MID=<%= HttpUtility.UrlEncode(ssID) %>&state=<%= HttpUtility.UrlEncode(sState) %>&Page=<%= HttpUtility.UrlEncode(strPage) %>&Sel=<%= HttpUtility.UrlEncode(strSel) %>&id=')">
<form id="form1" runat="server">
    <p>标题：<input type="text" id="Key" runat="server" /> <input type="hidden" id="HdnOldKey" runat="server" />
        <input type="checkbox" id="EffN" runat="server" style="display:none" /><input type="checkbox" id="EffNOld" runat="server" style="display:none" /></p>
    <div id="Old"></div>
    <table><%= strTrLM %><%= strTrNews %><%= strTrPt %><%= strTrImg %></table>
    <input type="hidden" id="HdnJson" runat="server" value="[]" />
    <input type="hidden" id="HdnEmpty" runat="server" />
    <input type="hidden" id="HdnOldJson" runat="server" />
    <input type="hidden" id="HdnOldDelId" runat="server" />
    <input type="hidden" id="HdnDelPic" runat="server" />
    <div id="Btn" runat="server">
        <asp:Button ID="BtnSave" runat="server" Text="保存" OnClientClick="Picked()" OnClick="BtnSave_Click" />
        <asp:Button ID="BtnMS" runat="server" Text="群发" OnClick="BtnMS_Click" />
        <a href="WxMassSend.aspx?Page=<%= HttpUtility.UrlEncode(strPage) %>&Sel=<%= HttpUtility.UrlEncode(strSel) %>">返回</a></div>
    <asp:HiddenField ID="HdnHas" runat="server" />
</form>
</body>
</html>
