<%@ Page Language="C#" Inherits="CmsApp.CmsBack.SingleManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>单页管理</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<p>单页栏目：<%= strName %></p>
<table>
<tr><td>SEO标题</td><td><input type="text" id="ctitle" runat="server" /></td></tr>
<tr><td>关键词</td><td><input type="text" id="keywords" runat="server" /></td></tr>
<tr><td>描述</td><td><textarea id="description" runat="server"></textarea></td></tr>
<tr><td>模板文件</td><td><input type="text" id="TemplateName" runat="server" /></td></tr>
<tr><td>文件名</td><td><input type="text" id="filename" runat="server" /></td></tr>
<tr><td>导航图片</td><td><input type="text" id="columnimg" runat="server" /><input type="file" id="upload1" runat="server" /></td></tr>
<tr><td>栏目图片</td><td><input type="text" id="columnimg2" runat="server" /><input type="file" id="upload2" runat="server" /></td></tr>
<tr><td>简介</td><td><textarea id="BriefIntro" runat="server"></textarea></td></tr>
<tr id="Content" runat="server"><td>内容</td><td><textarea id="TxtContent" runat="server"></textarea></td></tr>
<tr id="MobileTr" runat="server"><td>手机版</td><td><table>
    <tr id="ContentMbl" runat="server"><td>手机内容</td><td><textarea id="TxtContentMbl" runat="server"></textarea></td></tr></table></td></tr>
</table>
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
</form>
</body>
</html>
