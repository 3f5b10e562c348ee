<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.MultiLLangAdd" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>添加语言版本</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<p>语言名称：<asp:TextBox ID="TagsName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TagsName" ErrorMessage="语言名称不能为空" /></p>
<p>目录：<asp:TextBox ID="TbLink" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="TbLink" ErrorMessage="目录不能为空" /></p>
<p>标识：<asp:TextBox ID="IDMark" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="IDMark" ErrorMessage="标识不能为空" /></p>
<p>图标：<input type="text" name="LogoUrl" value="" /><input type="file" id="myFile" runat="server" /></p>
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSubmit_Click" />
<asp:Button ID="Btnreset" runat="server" Text="重置" OnClick="Btnreset_Click" CausesValidation="false" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Btncancel_Click" CausesValidation="false" />
</form>
</body>
</html>
