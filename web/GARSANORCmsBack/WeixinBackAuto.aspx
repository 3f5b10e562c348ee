<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.WeixinBackAuto" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>微信自动回复</title>
<script>
function ChangeEff(k, n) {
    var x = new XMLHttpRequest();
    x.open('GET', 'WeixinAjaxKeyEff1.aspx?K=' + encodeURIComponent(k) + '&C=' + document.getElementById('Eff' + n).checked);
    x.onload = function () { alert(x.responseText); };
    x.send();
}
function Edit(k, t) { location = (t == 1 ? 'WeixinModiKeyTxt.aspx?K=' : 'WeixinModiKeyTW.aspx?K=') + encodeURIComponent(k); }
function Del(k, t) { if (confirm('确定删除？')) location = 'WeixinDelKey.aspx?K=' + encodeURIComponent(k) + '&t=' + t; }
function NewKey() {
    var k = document.getElementById('NewK').value;
    if (k == '' || JSON.parse(document.getElementById('HdnKey').value).indexOf(k) >= 0) { alert('关键字为空或已存在！'); return; }
    location = (document.getElementById('NewT').value == '1' ? 'WeixinNewKeyTW.aspx' : 'WeixinNewKeyTxt.aspx') + '?K=' + encodeURIComponent(k) + '&C=' + document.getElementById('NewC').checked;
}
</script>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <p>关注时回复：<asp:Literal ID="Welcome" runat="server" /> <a href="WeixinAuto.aspx?t=1">编辑</a></p>
    <p>默认回复：<asp:Literal ID="Defaulte" runat="server" /> <a href="WeixinAuto.aspx?t=2">编辑</a>
        <input type="radio" name="DefaulteOn" value="1" <%= strWOn %> />开启 <input type="radio" name="DefaulteOn" value="0" <%= strWOff %> />关闭
        <asp:Button ID="BtnSaveDfltOn" runat="server" Text="保存" OnClick="BtnSaveDfltOn_Click" /></p>
    <p>默认图片：<input type="text" id="PicUrl" runat="server" /> <input type="file" id="myFile" runat="server" />
        <asp:Button ID="BtnSavePic" runat="server" Text="保存图片" OnClick="BtnSavePic_Click" /></p>
    <input type="hidden" id="HdnKey" runat="server" />
    <table>
        <tr><th>序号</th><th>有效</th><th>关键字</th><th>类型</th><th>操作</th></tr>
        <%= strTr %>
    </table>
    <p>新关键字：<input type="text" id="NewK" /> <select id="NewT"><option value="0">文本</option><option value="1">图文</option></select>
        <input type="checkbox" id="NewC" checked="checked" />有效 <input type="button" value="添加" onclick="NewKey()" /></p>
    <p><a href="WeixinFuwuMenu.aspx">自定义菜单</a> <a href="WxMassSend.aspx">群发消息</a></p>
</form>
</body>
</html>
