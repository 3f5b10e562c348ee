<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_ModifyPsw" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<form id="form1" runat="server">
    <p>会员：<asp:Literal ID="LUserName2" runat="server" /></p>
    <p>原密码：<input type="password" id="OldPasswordIn" runat="server" /><asp:Label ID="Label1" runat="server" /></p>
    <p>新密码：<input type="password" id="NewPassword" runat="server" /><asp:Label ID="LabelPassword" runat="server" /></p>
    <p>确认新密码：<input type="password" id="NewPwdConfirm" runat="server" /><asp:Label ID="LabelPwdConfirm" runat="server" /></p>
    <input type="hidden" id="HiddenCheckErr" runat="server" />
    <asp:Button ID="Regist" runat="server" Text="修改" OnClick="Modify_Click" />
</form>
</body>
</html>
