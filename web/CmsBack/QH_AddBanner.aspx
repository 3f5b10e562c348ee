<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_AddBanner" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>添加横幅</title>
<script>
function $(id) { return document.getElementById(id); }
function AllSel() { for (var i = 0, c; c = document.getElementsByName('Chk_' + i)[0]; i++) c.checked = $('all').checked; if ($('Home')) $('Home').checked = $('all').checked; }
// the columns that take the chosen mode come from AjaxBannerClmn.aspx: "flag,mode,0,0|id,name,BnrMode,margin|..."
function ChangeMode(m) {
    $('title').style.display = $('Img1').style.display = $('LinkUrl').style.display = m == '0' ? '' : 'none';
    $('Flsh').style.display = m == '0' ? 'none' : '';
    var x = new XMLHttpRequest(); x.open('GET', '../AjaxBannerClmn.aspx?Mode=' + m, false); x.send();
    var r = x.responseText.split('|'), ok = m == '0' ? /[13]/ : /2/, h = '', n = 0;
    if (r[0].charAt(0) == '1' || r.length > 1) h = '<p><input name="all" id="all" type="checkbox" onclick="AllSel()"> 以下所有栏目(除默认栏目外)</p><p><input name="default" type="checkbox" value="D"> 默认栏目</p>';
    if (r[0].charAt(0) == '1') h += '<p><input name="Home" id="Home" type="checkbox" value="0"> 网站首页</p>';
    for (var i = 1; i < r.length; i++) { var c = r[i].split(','); h += '<p style="margin-left:' + c[3] + 'px">' + (ok.test(c[2]) ? '<input name="Chk_' + (n++) + '" type="checkbox" value="' + c[0] + '"> ' : '') + c[1] + '</p>'; }
    $('clmnDsp').innerHTML = h || '<font color=red>暂时没有设置为该类型的栏目，请设置后再编辑</font>'; $('HdnNum').value = n;
}
</script>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<table>
<tr><td>类型</td><td><select id="BnrMode" runat="server" onchange="ChangeMode(this.value)"><option value="0">图片</option><option value="1">Flash</option></select></td></tr>
<tr><td>排序</td><td><input type="text" name="no_order" value="1" /></td></tr>
<tr id="title" runat="server"><td>标题</td><td><input type="text" name="title" /></td></tr>
<tr id="Img1" runat="server"><td>图片</td><td><input type="text" id="ImgUrl" runat="server" /><input type="file" id="Img" runat="server" /></td></tr>
<tr id="LinkUrl" runat="server"><td>链接地址</td><td><input type="text" name="img_link" /></td></tr>
<tr id="Flsh" runat="server" style="display:none"><td>Flash</td><td><input type="text" id="flashUrl" runat="server" /><input type="file" id="Flash" runat="server" /></td></tr>
<tr><td>显示栏目</td><td id="clmnDsp" runat="server"></td></tr>
</table>
<asp:HiddenField ID="HdnNum" runat="server" />
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
