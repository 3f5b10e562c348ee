<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.QH_AddFriendLink" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>添加友情链接</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<table>
<tr><td>排序</td><td><input type="text" id="no_order" runat="server" /></td></tr>
<tr><td>网站名称</td><td><input type="text" id="SiteName" runat="server" /></td></tr>
<tr><td>网站地址</td><td><input type="text" id="SiteUrl" runat="server" value="http://" /></td></tr>
<tr><td>网站简介</td><td><textarea id="SiteIntro" runat="server"></textarea></td></tr>
<tr><td>链接类型</td><td>
    <input type="radio" id="LinkType1" name="LinkType" value="True" runat="server" />图片链接
    <input type="radio" id="LinkType2" name="LinkType" value="False" runat="server" checked="true" />文字链接</td></tr>
<tr><td>Logo</td><td><input type="text" id="LogoUrl" runat="server" /><input type="file" id="upload1" runat="server" /></td></tr>
</table>
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClientClick="history.back();return false;" />
</form>
</body>
</html>
