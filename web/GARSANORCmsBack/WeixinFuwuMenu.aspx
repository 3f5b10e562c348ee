<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinFuwuMenu" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>微信自定义菜单</title>
<script>
function $(id) { return document.getElementById(id); }
function Save(n, id) { $('HdSave').value = n + '|' + id; $('BSave1').click(); }
function Del(id, pid, num) { if (confirm('确定删除？')) { $('HdDel').value = id + '|' + pid + '|' + num; $('BDel').click(); } }
function AddMenu(n, num, id, pid, order) { $('HdSaveN').value = id + '|' + pid + '|' + num; $('TOrN').value = order; $('New').style.display = ''; }
function AddTop() { $('HdSaveN').value = '0|-1|0'; $('TOrN').value = '<%= strMenu1MaxOrder %>'; $('New').style.display = ''; }
</script></head>
<body>
<form id="form1" runat="server">
    <table>
        <tr><th>选择</th><th>排序</th><th>名称</th><th>操作</th></tr>
        <%= strMenu %>
        <tr id="New" style="display:none"><td><input type="checkbox" name="CkN" id="CkN" /></td>
            <td><input type="text" name="TOrN" id="TOrN" maxlength="3" /></td><td><input type="text" name="TNmN" id="TNmN" /></td>
            <td><a href="javascript:$('BSaveN').click()">保存</a></td></tr>
    </table>
    <p><a href="javascript:AddTop()">添加菜单</a>（一级菜单 <%= strChildNum1 %> 个，最多 3 个）</p>
    <asp:HiddenField ID="HdSave" runat="server" /><asp:HiddenField ID="HdSaveN" runat="server" />
    <asp:HiddenField ID="HdDel" runat="server" /><asp:HiddenField ID="HdSaveID" runat="server" />
    <div style="display:none">
        <asp:Button ID="BSave1" runat="server" OnClick="BSave1_Click" />
        <asp:Button ID="BSaveN" runat="server" OnClick="BSaveN_Click" />
        <asp:Button ID="BDel" runat="server" OnClick="BDel_Click" />
    </div>
    <asp:Button ID="BSaveA" runat="server" Text="保存选中" OnClick="BSave_Click" />
    <asp:Button ID="BtnWeixinMenuCreate" runat="server" Text="发布菜单" OnClick="BtnWeixinMenuCreate_Click" />
    <asp:Button ID="BtnWeixinMenuD" runat="server" Text="删除微信菜单" OnClientClick="location='WeixinCreateMenu.aspx';return false;" />
    <a href="WeixinFuwuSet.aspx">菜单回复设置</a>
</form>
<%= strAlertJS %>
</body>
</html>
