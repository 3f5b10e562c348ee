<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsMember_ModifyNews" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改会员新闻</title></head>
<body>
<form id="form1" runat="server">
<table>
    <tr><td>标题：</td><td><input type="text" id="title" runat="server" /></td></tr>
    <tr><td>作者：</td><td><input type="text" id="Author" runat="server" /></td></tr>
    <tr><td>点击数：</td><td><input type="text" id="hits" runat="server" /></td></tr>
    <tr><td>添加时间：</td><td><input type="text" id="addtime" runat="server" /></td></tr>
    <tr><td>更新时间：</td><td><input type="text" id="updatetime" runat="server" /></td></tr>
    <tr id="Content" runat="server"><td>内容：</td><td><textarea id="TxtContent" runat="server"></textarea></td></tr>
</table>
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
<asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
</form>
</body>
</html>
