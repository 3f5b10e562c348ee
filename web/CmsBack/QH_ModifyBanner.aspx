<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_ModifyBanner" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改横幅</title>
<script>
function $(id) { return document.getElementById(id); }
function AllSel() { for (var i = 0, c; c = document.getElementsByName('Chk_' + i)[0]; i++) c.checked = $('all').checked; if ($('Home')) $('Home').checked = $('all').checked; }
</script>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<table>
<tr><td>类型</td><td><select id="BnrMode" runat="server"><option value="0">图片</option><option value="1">Flash</option></select></td></tr>
<tr><td>排序</td><td><input type="text" id="no_order" runat="server" /></td></tr>
<tr id="titletd" runat="server"><td>标题</td><td><input type="text" id="title" runat="server" /></td></tr>
<tr id="Img1" runat="server"><td>图片</td><td><input type="text" id="ImgUrl" runat="server" /><input type="file" id="Img" runat="server" /></td></tr>
<tr id="LinkUrl" runat="server"><td>链接地址</td><td><input type="text" id="img_link" runat="server" /></td></tr>
<tr id="Flsh" runat="server"><td>Flash</td><td><input type="text" id="flashUrl" runat="server" /><input type="file" id="Flash" runat="server" /></td></tr>
<tr><td>显示栏目</td><td id="clmnDsp" runat="server"></td></tr>
</table>
<asp:HiddenField ID="HdnNum" runat="server" />
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
<asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
