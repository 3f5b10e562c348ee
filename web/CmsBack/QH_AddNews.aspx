<%@ Page Language="C#" Inherits="CmsApp.CmsBack.QH_AddNews" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>添加新闻</title>
<script src="Content.js"></script>
</head>
<body>
<form id="form1" runat="server">
<table>
    <tr><td>排序</td><td><input type="text" id="no_order" runat="server" /></td></tr>
    <tr><td>标题</td><td><input type="text" id="title" name="title" /></td></tr>
    <tr><td>副标题</td><td><input type="text" id="subtitle" name="subtitle" /></td></tr>
    <tr><td>属性</td><td><input type="checkbox" name="Fps_ok" />首页 <input type="checkbox" name="top_ok" />固顶 <input type="checkbox" name="Recommend" />推荐
        <span id="Weixin" runat="server" style="display:none"><input type="checkbox" name="Weixin_ok" />微信</span>
        <input type="checkbox" id="Passed" runat="server" checked="checked" />审核通过</td></tr>
    <tr><td>作者</td><td><input type="text" id="Author" runat="server" /> 点击<input type="text" name="hits" value="0" /></td></tr>
    <tr><td>发布时间</td><td><input type="text" id="addtime" runat="server" /> 更新时间<input type="text" id="updatetime" runat="server" /></td></tr>
    <tr><td>阅读权限</td><td><select name="access"><option value="0">不限</option><option value="1">普通会员</option><option value="2">高级会员</option><option value="3">管理员</option></select></td></tr>
    <tr><td>标签</td><td><input type="text" id="Tags" name="Tags" /><asp:DropDownList ID="DDLTags" runat="server" onchange="$('Tags').value+=(this.value+',')" /></td></tr>
    <tr><td>新闻图片</td><td><input type="text" id="columnimg" runat="server" /><input type="file" id="upload1" runat="server" /></td></tr>
    <tr><td>摘要</td><td><textarea name="BriefIntro"></textarea></td></tr>
    <tr><td>外部链接</td><td><input type="text" name="LinkUrl" /></td></tr>
    <tr><td>网页标题</td><td><input type="text" id="ctitle" runat="server" /></td></tr>
    <tr><td>关键词</td><td><input type="text" id="keywords" runat="server" /></td></tr>
    <tr><td>描述</td><td><textarea id="description" runat="server"></textarea></td></tr>
    <tr><td>内容</td><td><textarea id="TxtContent" runat="server"></textarea></td></tr>
    <tr id="MobileTr" runat="server"><td>手机版</td><td><table>
        <tr id="ContentMbl" runat="server"><td>手机内容</td><td><textarea id="TxtContentMbl" runat="server"></textarea></td></tr></table></td></tr>
</table>
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" OnClientClick="if($('title').value==''){alert('请输入标题！');return false;}" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
