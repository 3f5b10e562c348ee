// The rich (图文) reply and mass-message pages: the items picked from the candidate rows (Sel) go to HdnJson,
// the items already saved (HdnOldJson) are listed with links to edit or drop them.
// The menu pages send their changes to WeixinMenuAjax.aspx; a rich menu reply is built from its temporary items (T*).
var ids = {}, old = [], dels = [], pics = [], editUrl = '';
function Sel(n, T, id) {
    var c = document.getElementById('Eff' + T + '_' + n);
    if (!window.event || window.event.target != c) c.checked = !c.checked;
    ids[T + '_' + n] = id;
}
function Picked() {
    var a = [];
    for (var k in ids) {
        var c = document.getElementById('Eff' + k);
        if (!c.checked) continue;
        var td = c.parentNode.parentNode.cells;
        a.push({ title: td[2].innerText, Des: td[5].innerText, Pic: td[6].innerText, Url: td[7].innerText, Eff: 1, type: +k.split('_')[0], id: ids[k] });
    }
    Val('HdnJson', JSON.stringify(a));
    Val('HdnOldJson', JSON.stringify(old));
    Val('HdnOldDelId', dels.join(','));
    Val('HdnDelPic', pics.join(','));
}
function Val(id, v) {
    var e = document.getElementById(id);
    if (e) e.value = v;
}
function ShowOld(url) {
    old = eval(document.getElementById('HdnOldJson').value || '[]');
    editUrl = url;
    List();
}
function List() {
    var s = '';
    for (var i = 0; i < old.length; i++)
        s += '<p>' + old[i].title + ' <a href="' + editUrl + old[i].id + '">编辑</a> <a href="javascript:Drop(' + i + ')">移除</a></p>';
    document.getElementById('Old').innerHTML = s;
}
function Drop(i) {
    dels.push(old[i].id);
    if (old[i].Pic) pics.push(old[i].Pic);
    old.splice(i, 1);
    List();
}
function $(id) { return document.getElementById(id); }
function Send(type, data, done) {
    var x = new XMLHttpRequest();
    x.open('POST', 'WeixinMenuAjax.aspx?Type=' + type);
    x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    x.onload = function () { if (x.responseText == 'Wrong') alert('操作失败！'); else done(x.responseText); };
    x.send(data);
}
function Fields(p, names) { return names.map(function (n) { return n + '=' + encodeURIComponent($(p + n).value); }).join('&'); }
var tmp = [], tid = '';
function SaveTemp(type) { Send(type, Fields('T', ['Order', 'Title', 'Descrpt', 'PicUrl', 'Url']), ShowTemp); }
function ShowTemp(s) {
    var h = ''; tmp = s.split('|'); tid = '';
    for (var i = 0; i + 5 < tmp.length; i += 6) h += '<p>' + tmp[i + 1] + ' ' + tmp[i + 2] + ' <a href="javascript:EditTemp(' + i + ')">修改</a> <a href="javascript:DelTemp(' + tmp[i] + ')">删除</a></p>';
    $('Temp').innerHTML = h;
}
function EditTemp(i) { tid = tmp[i]; ['Order', 'Title', 'Descrpt', 'PicUrl', 'Url'].forEach(function (n, k) { $('T' + n).value = tmp[i + 1 + k]; }); }
function DelTemp(id) { if (confirm('确定删除？')) Send('DelTemp&id=' + id, '', ShowTemp); }
