<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_OnlineMessage" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>在线留言-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<form id="form2" runat="server">
    <p>会员 <%= strUserName %></p>
    <p>标题：<input type="text" id="title" runat="server" /></p>
    <p>内容：<textarea id="Content" runat="server" rows="6" cols="50"></textarea></p>
    <p>验证码：<input type="text" id="CheckCode" runat="server" /> <img src="ValidateCode.aspx" alt="验证码" onclick="this.src='ValidateCode.aspx?'+Math.random()" /></p>
    <asp:Button ID="Button1" runat="server" Text="提交留言" OnClick="Button1_Click" />
</form>
</body>
</html>
