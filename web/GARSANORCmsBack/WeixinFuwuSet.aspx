<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinFuwuSet" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>微信菜单回复设置</title>
<%= strJS %>
<script src="Weixin.js"></script>
<script>
function Reload() { location.reload(); }
function SaveMenu() { Send('SaveNewMenu', 'class=1&' + Fields('N', ['Order', 'Title', 'Type', 'Content']), Reload); }
function Save1(id) { Send('SaveMenu&id=' + id, 'Order=' + encodeURIComponent($('TOr' + id).value) + '&Title=' + encodeURIComponent($('Title' + id).value), Reload); }
function Save2(id) { Save1(id); }
function AddMenu2(id, order) { var t = prompt('子菜单名称：', ''); if (t) Send('AddMenu2&id=' + id, 'Order=' + order + '&Title=' + encodeURIComponent(t), Reload); }
function del1(id) { if (confirm('确定删除？')) Send('DelMenu1&id=' + id, '', Reload); }
function del2(id) { del1(id); }
function Only5() { alert('子菜单最多 5 个！'); }
function SetAutoMenu(name, link) { $('NTitle').value = name; $('NType').value = '1'; $('NContent').value = link; }
</script></head>
<body onload="Send('ClearTemp', '', function () { })">
<form id="form1" runat="server">
    <div id="clmnDsp" runat="server"></div>
    <%= strMenu %>
    <p>新菜单：排序 <input type="text" id="NOrder" size="3" /> 名称 <input type="text" id="NTitle" />
        <select id="NType"><option value="0">无</option><option value="1">链接</option><option value="2">文本回复</option><option value="3">图文回复</option></select>
        链接或文本 <input type="text" id="NContent" /> <input type="button" value="保存" onclick="SaveMenu()" /></p>
    <p>图文回复的项：排序 <input type="text" id="TOrder" size="3" /> 标题 <input type="text" id="TTitle" /> 描述 <input type="text" id="TDescrpt" />
        图片 <input type="text" id="TPicUrl" /> 链接 <input type="text" id="TUrl" /> <input type="button" value="加入" onclick="SaveTemp('SaveTemp')" />
        <input type="button" value="修改" onclick="SaveTemp('ModifyTemp&id=' + tid)" /></p>
    <p id="Temp"></p>
</form>
</body>
</html>
