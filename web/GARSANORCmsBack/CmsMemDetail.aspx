<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsMemDetail" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>会员资料</title></head>
<body>
<form id="form1" runat="server">
    <p>会员名：<asp:Label ID="UserName" runat="server" /> <asp:Image ID="HeadPhoto" runat="server" /></p>
    <p>密码：<asp:Button ID="BtnNewPW" runat="server" Text="生成新密码" OnClick="BtnNewPW_Click" /> <asp:Label ID="NewPassword" runat="server" /></p>
    <p>性别：<asp:Label ID="Sex" runat="server" /></p>
    <p>电话：<asp:TextBox ID="Phone" runat="server" /></p>
    <p>手机：<asp:TextBox ID="Mobile" runat="server" /></p>
    <p>电子邮件：<asp:TextBox ID="Email" runat="server" /></p>
    <p>公司名称：<asp:TextBox ID="CompanyName" runat="server" /></p>
    <p>主页：<asp:TextBox ID="Homepage" runat="server" /></p>
    <p>收货人：<asp:TextBox ID="Receiver" runat="server" /></p>
    <p>地址：<asp:TextBox ID="Add" runat="server" /></p>
    <p>邮编：<asp:TextBox ID="Postcode" runat="server" /></p>
    <p>传真：<asp:TextBox ID="Fax" runat="server" /></p>
    <p>登录次数：<asp:Label ID="logins" runat="server" /> 注册日期：<asp:Label ID="RegDate" runat="server" /></p>
    <p><asp:CheckBox ID="LockUser" runat="server" Text="锁定会员" /></p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
    <asp:Button ID="BtnGenCode" runat="server" Text="返回" OnClientClick="history.back();return false;" />
</form>
</body>
</html>
