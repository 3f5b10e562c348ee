<%@ Page Language="C#" Inherits="CmsApp.CmsBack.ListEdit" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>列表选项</title>
<script>
function $(id) { return document.getElementById(id); }
function Save(row, id) { $('HdSave').value = row + '|' + id; $('BSave1').click(); }
function DelF(id) { if (confirm('确定删除吗？')) { $('HdDel').value = id; $('BDel').click(); } }
</script>
</head>
<body>
<form id="form1" runat="server">
<table>
<tr><td></td><td>排序</td><td>选项</td><td>操作</td></tr>
<%= strField %>
<tr><td>新增</td><td><input name="TOrN" id="TOrN" type="text" maxlength="3" /></td><td><input name="TNmN" id="TNmN" type="text" /></td>
    <td><asp:Button ID="BSaveN" runat="server" Text="添加" OnClick="BSaveN_Click" /></td></tr>
</table>
<a href="<%= strMdlBack %>">返回</a>
<div style="display:none">
    <asp:HiddenField ID="HdSave" runat="server" /><asp:Button ID="BSave1" runat="server" OnClick="BSave1_Click" />
    <asp:HiddenField ID="HdSaveN" runat="server" />
    <asp:HiddenField ID="HdDel" runat="server" /><asp:Button ID="BDel" runat="server" OnClick="BDel_Click" />
</div>
</form>
</body>
</html>
