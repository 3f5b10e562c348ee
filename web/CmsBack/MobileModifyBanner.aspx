<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.MobileModifyBanner" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改手机横幅</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<table>
<tr><td>排序</td><td><input type="text" id="no_order" runat="server" /></td></tr>
<tr id="titletd" runat="server"><td>标题</td><td><input type="text" id="title" runat="server" /></td></tr>
<tr id="Img1" runat="server"><td>图片</td><td><input type="text" id="ImgUrl" runat="server" /><input type="file" id="Img" runat="server" /></td></tr>
<tr id="LinkUrl" runat="server"><td>链接地址</td><td><input type="text" id="img_link" runat="server" /></td></tr>
</table>
<asp:HiddenField ID="HdnNum" runat="server" />
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
<asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
