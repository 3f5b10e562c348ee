<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_AddAdvertise" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>添加广告</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<table>
<tr><td>序号</td><td><input type="text" id="order" runat="server" /></td></tr>
<tr><td>标题</td><td><input type="text" id="title" runat="server" /></td></tr>
<tr><td>类型</td><td>
    <input type="radio" id="LinkType1" name="LinkType" value="1" runat="server" checked="true" />文字
    <input type="radio" id="LinkType2" name="LinkType" value="2" runat="server" />图片
    <input type="radio" id="LinkType3" name="LinkType" value="3" runat="server" />代码</td></tr>
<tr><td>链接地址</td><td><input type="text" id="linkUrl" runat="server" /></td></tr>
<tr><td>文字内容</td><td><input type="text" id="WordContent" runat="server" /></td></tr>
<tr><td>图片</td><td><input type="text" id="ImageUrl" runat="server" /><input type="file" id="upload1" runat="server" /></td></tr>
<tr><td>宽×高</td><td><input type="text" id="Width" runat="server" />×<input type="text" id="Height" runat="server" /></td></tr>
<tr><td>JS代码</td><td><textarea id="JsCode" runat="server"></textarea></td></tr>
</table>
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClientClick="history.back();return false;" />
</form>
</body>
</html>
