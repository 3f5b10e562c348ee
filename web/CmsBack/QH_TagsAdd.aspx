<%@ Page Language="C#" Inherits="QH_TagsAdd" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>添加<%= strMdlName %></title></head>
<body>
<form id="form1" runat="server">
<p>添加<%= strMdlName %></p>
<p><%= strTagName %>：<asp:TextBox ID="TagsName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TagsName" ErrorMessage="名称不能为空" /></p>
<asp:Button ID="BtnSubmit" runat="server" Text="提交" OnClick="BtnSubmit_Click" />
<asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="Btnreset_Click" CausesValidation="false" />
<asp:Button ID="Button2" runat="server" Text="取消" OnClick="Btncancel_Click" CausesValidation="false" />
</form>
</body>
</html>
