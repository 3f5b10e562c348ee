// The rich (图文) reply and mass-message pages: the items picked from the candidate rows (Sel) go to HdnJson,
// the items already saved (HdnOldJson) are listed with links to edit or drop them.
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
