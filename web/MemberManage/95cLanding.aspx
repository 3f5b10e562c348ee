<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Landing" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员重新登录</title></head>
<body>
<form id="form1" runat="server">
    <p>会员名：<input type="text" id="UserName1" runat="server" /></p>
    <p>密　码：<input type="password" id="Password1" runat="server" /></p>
    <asp:Button ID="BtnLogin" runat="server" Text="登录" OnClick="BtnLogin_Click" />
    <a href="Member_Registration.aspx">注册新会员</a>
</form>
</body>
</html>
