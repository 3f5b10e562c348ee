// Script of the admin content pages: what their code-behind reads from hidden fields and calls back in the page.
function $(id) { return document.getElementById(id); }

// Joins the given inputs with '`' into HdnValue (a checkbox gives 1 or 0), and the gallery rows into HdnImg.
function Save(ids) {
    if ($('title').value == '') { alert('请输入标题！'); return false; }
    var d = new Date(), now = d.getFullYear() + '-' + (d.getMonth() + 1) + '-' + d.getDate() + ' ' + d.getHours() + ':' + d.getMinutes() + ':' + d.getSeconds();
    if ($('addtime').value == '') $('addtime').value = now;
    if ($('updatetime').value == '') $('updatetime').value = now;
    var v = [], a = ids.split(',');
    for (var i = 0; i < a.length; i++) { var e = $(a[i]); v.push(e.type == 'checkbox' ? (e.checked ? 1 : 0) : e.value); }
    $('HdnValue').value = v.join('`');
    var m = [];
    for (var n = 1; n <= Number($('HdnUpNum').value); n++) if ($('ImgUrl' + n)) m.push($('dspName' + n).value, $('ImgUrl' + n).value);
    $('HdnImg').value = m.join('`');
    return true;
}

// Posts the form to an upload page in the hidden frame UpFrame; without __VIEWSTATE it is no postback there.
function Post(url, wait) {
    var f = document.forms[0], act = f.action, vs = $('__VIEWSTATE');
    $(wait).style.display = ''; vs.disabled = true;
    f.action = url; f.target = 'UpFrame'; f.submit();
    f.action = act; f.target = ''; vs.disabled = false;
}
function Up(type) { Post('UpForm/UpPdFile.aspx?Type=' + type, 'Wait' + type); }
function CheckUp(file, n) { Post('UpForm/UpImg.aspx?Num=' + n, 'UpWt' + n); }

// Gallery rows (UpImg): a new row, and removing one with its file.
function AddImg() {
    var n = Number($('HdnUpNum').value) + 1, r = $('ImgList').insertRow(-1);
    $('HdnUpNum').value = n; r.id = 'Up' + n;
    r.innerHTML = '<td>展示图片' + n + '：<br /><a href=javascript:CancelImg(' + n + ')>删除</a></td><td><input id="dspName' + n + '" name="dspName' + n + '" /> '
        + '<input id="ImgUrl' + n + '" name="ImgUrl' + n + '" /> <input type="file" id="File' + n + '" name="File' + n + '" onchange="CheckUp(\'File' + n + '\',' + n + ')" />'
        + '<span id="UpWt' + n + '" style="display:none">上传中…</span><span id="UOk' + n + '"></span></td>';
}
function CancelImg(n) {
    if ($('ImgUrl' + n).value != '') new Image().src = 'UpForm/DelImg.aspx?FName=' + encodeURIComponent($('ImgUrl' + n).value);
    $('Up' + n).parentNode.removeChild($('Up' + n));
}

// Product detail tabs: TxtContent1 edits tab HdnUENum, UE1..UE5 keep the others.
function Now(n) {
    var c = $('HdnUENum').value;
    $('UE' + c).value = $('TxtContent1').value; $('TxtContent1').value = $('UE' + n).value; $('HdnUENum').value = n;
}
function SelB(e) { $('Brand').value = e.innerHTML; }
function B(e) { e.style.color = 'red'; }
function G(e) { e.style.color = ''; }

// Inline reordering in the lists.
function Order(type, id, order) {
    var x = new XMLHttpRequest();
    x.open('GET', '../GARSANORCmsBack/ModifyOrderAjax.ashx?Type=' + type + '&id=' + id + '&Order1=' + encodeURIComponent(order), true);
    x.onload = function () { if (x.responseText != '1') alert(x.responseText); };
    x.send();
}
