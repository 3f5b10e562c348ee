<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinFuwuSet" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>微信菜单回复设置</title>
<%= strJS %>
<script>
function $(id) { return document.getElementById(id); }
function Send(type, data, done) {
    var x = new XMLHttpRequest();
    x.open('POST', 'WeixinMenuAjax.aspx?Type=' + type);
    x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    x.onload = function () { if (x.responseText == 'Wrong') alert('操作失败！'); else done(x.responseText); };
    x.send(data);
}
function Fields(p, names) { return names.map(function (n) { return n + '=' + encodeURIComponent($(p + n).value); }).join('&'); }
function SaveMenu() { Send('SaveNewMenu', 'class=1&' + Fields('N', ['Order', 'Title', 'Type', 'Content']), function () { location.reload(); }); }
var tmp = [], tid = '';
function SaveTemp(type) { Send(type, Fields('T', ['Order', 'Title', 'Descrpt', 'PicUrl', 'Url']), ShowTemp); }
function ShowTemp(s) {
    var h = ''; tmp = s.split('|'); tid = '';
    for (var i = 0; i + 5 < tmp.length; i += 6) h += '<p>' + tmp[i + 1] + ' ' + tmp[i + 2] + ' <a href="javascript:EditTemp(' + i + ')">修改</a> <a href="javascript:DelTemp(' + tmp[i] + ')">删除</a></p>';
    $('Temp').innerHTML = h;
}
function EditTemp(i) { tid = tmp[i]; ['Order', 'Title', 'Descrpt', 'PicUrl', 'Url'].forEach(function (n, k) { $('T' + n).value = tmp[i + 1 + k]; }); }
function DelTemp(id) { if (confirm('确定删除？')) Send('DelTemp&id=' + id, '', ShowTemp); }
function del1(id) { if (confirm('确定删除？')) Send('DelMenu1&id=' + id, '', function () { location.reload(); }); }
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
