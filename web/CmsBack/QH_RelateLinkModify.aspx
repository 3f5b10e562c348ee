<%@ Page Language="C#" Inherits="QH_RelateLinkModify" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改相关链接</title></head>
<body>
<form id="form1" runat="server">
<p>链接文字：<asp:TextBox ID="TagsName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TagsName" ErrorMessage="链接文字不能为空" /></p>
<p>链接地址：<asp:TextBox ID="TbLink" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="TbLink" ErrorMessage="链接地址不能为空" /></p>
<asp:Button ID="BtnSubmit" runat="server" Text="提交" OnClick="BtnSubmit_Click" />
<asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="Btnreset_Click" CausesValidation="false" />
<asp:Button ID="Button2" runat="server" Text="取消" OnClick="Btncancel_Click" CausesValidation="false" />
</form>
</body>
</html>
