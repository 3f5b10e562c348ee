<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.Admin_Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员重新登录</title></head>
<body>
<form id="form1" runat="server">
    <p>用户名：<input type="text" id="UserName" runat="server" /></p>
    <p>密　码：<input type="password" id="UserPwd" runat="server" /></p>
    <asp:Button ID="BtnLogin" runat="server" Text="登录" OnClick="BtnLogin_Click" />
</form>
</body>
</html>
