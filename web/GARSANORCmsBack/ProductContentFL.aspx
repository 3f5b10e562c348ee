<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.ProductContentFL" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>产品内容分类</title>
<script>
function $(id) { return document.getElementById(id); }
function Save(n, id) { $('HdSave').value = n + '|' + id; $('BSave1').click(); }
function DelF(id) { if (confirm('确定删除？')) { $('HdDel').value = id; $('BDel').click(); } }
</script>
</head>
<body>
<form id="form1" runat="server">
    <table>
        <tr><th>排序</th><th>名称</th><th></th></tr>
        <%= strField %>
        <tr><td id="Add1" runat="server" colspan="3">
            标识<input name="IDMN" maxlength="3" /> 排序<input name="TOrN" maxlength="3" /> 名称<input name="TNmN" />
            <asp:Button ID="BSaveN" runat="server" Text="添加" OnClick="BSaveN_Click" />
        </td></tr>
    </table>
    <asp:HiddenField ID="HdSave" runat="server" /><asp:HiddenField ID="HdSaveN" runat="server" /><asp:HiddenField ID="HdDel" runat="server" />
    <asp:Button ID="BSave1" runat="server" OnClick="BSave1_Click" style="display:none" />
    <asp:Button ID="BDel" runat="server" OnClick="BDel_Click" style="display:none" />
</form>
</body>
</html>
