<%@ Page Language="C#" Inherits="CmsApp20.MemberManage.Member_ModifyInfo" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Left" Src="MemberLeft.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改资料-<%= strTitle %></title></head>
<body>
<uc:Top ID="Top1" runat="server" />
<uc:Left ID="Left1" runat="server" />
<form id="form1" runat="server">
    <p>会员 <%= strUserName %></p>
    <p>会员名：<input type="text" id="UserName1" readonly="readonly" runat="server" /><asp:Button ID="CheckName" runat="server" Text="检测会员名" OnClick="CheckName_Click" /><asp:Label ID="LabelUserName" runat="server" /></p>
    <p>性别：<input type="radio" id="Sex1" name="Sex" value="1" runat="server" />男 <input type="radio" id="Sex2" name="Sex" value="2" runat="server" />女</p>
    <p>Email：<input type="text" id="Email1" runat="server" /><asp:Label ID="LabelEmail" runat="server" /></p>
    <p>网址：<input type="text" id="HomePage1" runat="server" /><asp:Label ID="LabelHomePage" runat="server" /></p>
    <p>公司名称：<input type="text" id="CompanyName1" runat="server" /><asp:Label ID="LabelCompanyName" runat="server" /></p>
    <p>地址：<input type="text" id="Add1" runat="server" /><asp:Label ID="LabelAdd" runat="server" /></p>
    <p>收货人：<input type="text" id="Receiver1" runat="server" /><asp:Label ID="LabelReceiver" runat="server" /></p>
    <p>邮编：<input type="text" id="Postcode1" runat="server" /><asp:Label ID="LabelPostcode" runat="server" /></p>
    <p>电话：<input type="text" id="Phone1" runat="server" /><asp:Label ID="LabelPhone" runat="server" /></p>
    <p>手机：<input type="text" id="Mobile1" runat="server" /><asp:Label ID="LabelMobile" runat="server" /></p>
    <p>传真：<input type="text" id="Fax1" runat="server" /><asp:Label ID="LabelFax" runat="server" /></p>
    <input type="hidden" id="HiddenCheckErr" runat="server" />
    <asp:Button ID="Regist" runat="server" Text="修改" OnClick="Regist_Click" />
    <asp:Button ID="Reset" runat="server" Text="重填" OnClick="Reset_Click" />
</form>
</body>
</html>
