<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsRegistOption" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>注册选项</title></head>
<body>
<form id="form1" runat="server">
    <p>勾选注册时的必填项：</p>
    <p><input type="checkbox" id="CheckboxUserName" runat="server" />会员名 <asp:Label ID="LabelUserName" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxPassword" runat="server" />密码 <asp:Label ID="LabelPassword" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxPwdConfirm" runat="server" />确认密码 <asp:Label ID="LabelPwdConfirm" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxQuestion" runat="server" />密码问题 <asp:Label ID="LabelQuestion" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxAnswer" runat="server" />问题答案 <asp:Label ID="LabelAnswer" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxEmail" runat="server" />电子邮件 <asp:Label ID="LabelEmail" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxHomePage" runat="server" />主页 <asp:Label ID="LabelHomePage" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxCompanyName" runat="server" />公司名称 <asp:Label ID="LabelCompanyName" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxAdd" runat="server" />地址 <asp:Label ID="LabelAdd" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxReceiver" runat="server" />收货人 <asp:Label ID="LabelReceiver" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxPostcode" runat="server" />邮编 <asp:Label ID="LabelPostcode" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxPhone" runat="server" />电话 <asp:Label ID="LabelPhone" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxMobile" runat="server" />手机 <asp:Label ID="LabelMobile" runat="server" /></p>
    <p><input type="checkbox" id="CheckboxFax" runat="server" />传真 <asp:Label ID="LabelFax" runat="server" /></p>
    <asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
</form>
</body>
</html>
