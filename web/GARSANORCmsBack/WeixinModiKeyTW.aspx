<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinModiKeyTW" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改图文回复</title>
<script src="Weixin.js"></script><style>.ND { display: none; }</style></head>
<body onload="ShowOld('WeixinKeyTWEdit.aspx?K=' + encodeURIComponent(document.getElementById('LblKey').innerText) + '&id=')">
<form id="form1" runat="server">
    <p>关键字：<asp:Label ID="LblKey" runat="server" style="display:none" /><input type="text" id="Key" runat="server" />
        <input type="checkbox" id="EffN" runat="server" />有效 <input type="checkbox" id="EffNOld" runat="server" style="display:none" /></p>
    <div id="Old"></div>
    <table><%= strTrLM %><%= strTrNews %><%= strTrPt %><%= strTrImg %></table>
    <input type="hidden" id="HdnJson" runat="server" value="[]" />
    <input type="hidden" id="HdnEmpty" runat="server" />
    <input type="hidden" id="HdnOldJson" runat="server" />
    <input type="hidden" id="HdnOldDelId" runat="server" />
    <input type="hidden" id="HdnDelPic" runat="server" />
    <input type="hidden" id="HdnDfltPic" runat="server" />
    <div id="Btn" runat="server"><asp:Button ID="BtnSave" runat="server" Text="保存" OnClientClick="Picked()" OnClick="BtnSave_Click" /> <a href="WeixinBackAuto.aspx">返回</a></div>
    <asp:HiddenField ID="HdnHas" runat="server" />
</form>
</body>
</html>
