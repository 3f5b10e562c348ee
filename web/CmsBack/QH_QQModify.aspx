<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_QQModify" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改在线客服</title>
<script>
function Show(n) { document.getElementById('trNum').style.display = n == 5 ? 'none' : ''; document.getElementById('trQrcode').style.display = n == 5 ? '' : 'none'; }
</script>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<table>
<tr><td>类型</td><td>
    <input type="radio" id="Type1" name="Type" value="1" runat="server" onclick="Show(1)" />QQ
    <input type="radio" id="Type2" name="Type" value="2" runat="server" onclick="Show(2)" />MSN
    <input type="radio" id="Type3" name="Type" value="3" runat="server" onclick="Show(3)" />旺旺
    <input type="radio" id="Type4" name="Type" value="4" runat="server" onclick="Show(4)" />Skype
    <input type="radio" id="Type5" name="Type" value="5" runat="server" onclick="Show(5)" />二维码</td></tr>
<tr><td>排序</td><td><input type="text" id="no_order" runat="server" /></td></tr>
<tr><td>标题</td><td><input type="text" id="title" runat="server" /></td></tr>
<tr id="trNum" runat="server"><td>号码</td><td><input type="text" id="QQNum" runat="server" /></td></tr>
<tr id="trQrcode" runat="server" style="display:none"><td>二维码图片</td><td><input type="text" id="columnimg" runat="server" /><input type="file" id="upload1" runat="server" /></td></tr>
</table>
<asp:HiddenField ID="HdnNum" runat="server" />
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
<asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
