<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.RegistrationAll" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>完善注册信息-<%= strTitle %></title></head>
<body>
<div><img src="<%= strLogoUrl %>" alt="" /> <%= strCompany %></div>
<form id="form1" runat="server">
    <p>密码提示问题：<input type="text" id="Question1" runat="server" /></p>
    <p>问题答案：<input type="text" id="Answer1" runat="server" /></p>
    <p>性别：<input type="radio" name="Sex" value="1" />男 <input type="radio" name="Sex" value="2" />女</p>
    <p>Email：<input type="text" id="Email1" runat="server" /></p>
    <p>网址：<input type="text" id="HomePage1" runat="server" /></p>
    <p>公司名称：<input type="text" id="CompanyName1" runat="server" /></p>
    <p>地址：<input type="text" id="Add1" runat="server" /></p>
    <p>收货人：<input type="text" id="Receiver1" runat="server" /></p>
    <p>邮编：<input type="text" id="Postcode1" runat="server" /></p>
    <p>电话：<input type="text" id="Phone1" runat="server" /></p>
    <p>手机：<input type="text" id="Mobile1" runat="server" /></p>
    <p>传真：<input type="text" id="Fax1" runat="server" /></p>
    <p>验证码：<input type="text" id="CheckCode" runat="server" /> <img src="ValidateCode.aspx" alt="验证码" onclick="this.src='ValidateCode.aspx?'+Math.random()" /></p>
    <input type="hidden" id="HiddenCheckErr" runat="server" />
    <asp:Button ID="Regist" runat="server" Text="提交" OnClick="Regist_Click" />
    <a href="Landing.aspx<%= strPID %>">跳过，直接登录</a>
</form>
</body>
</html>
