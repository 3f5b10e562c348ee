<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinCreateMenu" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>发布微信菜单</title></head>
<body>
<form id="form1" runat="server">
    <p>AppId：<input type="text" name="AppId" /></p>
    <p>AppSecret：<input type="text" name="AppSecret" /></p>
    <asp:Button ID="BtnWeixinMenuCreate" runat="server" Text="发布菜单" OnClick="BtnWeixinMenuCreate_Click" />
    <asp:Button ID="BtnWeixinMenuD" runat="server" Text="删除菜单" OnClick="BtnWeixinMenuDel_Click" />
    <a href="WeixinFuwuMenu.aspx">返回</a>
</form>
<%= strAlertJS %>
</body>
</html>
