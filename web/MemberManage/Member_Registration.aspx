<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_Registration" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员注册 - <%= strTitle %></title></head>
<body>
<p><img src="<%= strLogoUrl %>" alt="" /> <%= strCompany %></p>
<form id="form1" runat="server">
    <p>会员名（E-mail）：<input type="text" id="UserName1" runat="server" /> <asp:Button ID="CheckName" runat="server" Text="检查会员名" OnClick="CheckName_Click" /></p>
    <p>密码：<input type="password" id="Password1" runat="server" /></p>
    <p>确认密码：<input type="password" id="PwdConfirm1" runat="server" /></p>
    <p>验证码：<input type="text" id="CheckCode" runat="server" /></p>
    <p>防注册机随机码：<span id="PreventCode" runat="server"></span> <input type="text" id="PreventCodeIn" runat="server" /></p>
    <input type="hidden" id="HiddenCheckErr" runat="server" />
    <asp:Button ID="Regist" runat="server" Text="注册" OnClick="Regist_Click" />
</form>
</body>
</html>
