<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_Registration" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员注册-<%= strTitle %></title></head>
<body>
<div><img src="<%= strLogoUrl %>" alt="" /> <%= strCompany %></div>
<form id="form1" runat="server">
    <p>会员名：<input type="text" id="UserName1" runat="server" />（字母、数字或汉字） <asp:Button ID="CheckName" runat="server" Text="检测会员名" OnClick="CheckName_Click" /></p>
    <p>密码：<input type="password" id="Password1" runat="server" /></p>
    <p>确认密码：<input type="password" id="PwdConfirm1" runat="server" /></p>
    <p>防注册机码：<span id="PreventCode" runat="server"></span> <input type="text" id="PreventCodeIn" runat="server" /></p>
    <p>验证码：<input type="text" id="CheckCode" runat="server" /> <img src="ValidateCode.aspx" alt="验证码" onclick="this.src='ValidateCode.aspx?'+Math.random()" /></p>
    <input type="hidden" id="HiddenCheckErr" runat="server" />
    <asp:Button ID="Regist" runat="server" Text="注册" OnClick="Regist_Click" />
    <a href="Landing.aspx">已有帐号，登录</a>
</form>
</body>
</html>
