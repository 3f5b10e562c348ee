<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinNewKeyTW" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>新建图文回复</title>
<script src="Weixin.js"></script><style>.ND { display: none; }</style></head>
<body>
<form id="form1" runat="server">
    <p>关键字：<asp:Label ID="LblKey" runat="server" /> <input type="checkbox" id="EffN" runat="server" />有效</p>
    <table><%= strTrLM %><%= strTrNews %><%= strTrPt %><%= strTrImg %></table>
    <input type="hidden" id="HdnJson" runat="server" />
    <div id="Btn" runat="server"><asp:Button ID="BtnSave" runat="server" Text="保存" OnClientClick="Picked()" OnClick="BtnSave_Click" /> <a href="WeixinBackAuto.aspx">返回</a></div>
    <asp:HiddenField ID="HdnHas" runat="server" />
</form>
</body>
</html>
