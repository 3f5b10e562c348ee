<%@ Page Language="C#" Inherits="CmsApp.CmsBack.QH_ModifyNews" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改新闻</title>
<script src="Content.js"></script>
</head>
<body>
<form id="form1" runat="server">
<table>
    <tr><td>排序</td><td><input type="text" id="no_order" runat="server" /></td></tr>
    <tr><td>标题</td><td><input type="text" id="title" runat="server" /></td></tr>
    <tr><td>副标题</td><td><input type="text" id="subtitle" runat="server" /></td></tr>
    <tr><td>属性</td><td><input type="checkbox" id="Fps_ok" runat="server" value="1" />首页 <input type="checkbox" id="top_ok" runat="server" value="1" />固顶
        <input type="checkbox" id="Recommend" runat="server" value="1" />推荐
        <span id="Weixin" runat="server" style="display:none"><input type="checkbox" id="Weixin_ok" runat="server" value="1" />微信</span>
        <input type="checkbox" id="Passed" runat="server" />审核通过</td></tr>
    <tr><td>作者</td><td><input type="text" id="Author" runat="server" /> 点击<input type="text" id="hits" runat="server" /></td></tr>
    <tr><td>发布时间</td><td><input type="text" id="addtime" runat="server" /> 更新时间<input type="text" id="updatetime" runat="server" /></td></tr>
    <tr><td>阅读权限</td><td><select id="access" runat="server"><option value="0">不限</option><option value="1">普通会员</option><option value="2">高级会员</option><option value="3">管理员</option></select></td></tr>
    <tr><td>标签</td><td><input type="text" id="Tags" runat="server" /><asp:DropDownList ID="DDLTags" runat="server" onchange="$('Tags').value+=(this.value+',')" /></td></tr>
    <tr><td>新闻图片</td><td><input type="text" id="columnimg" runat="server" /><input type="file" id="upload1" runat="server" /></td></tr>
    <tr><td>摘要</td><td><textarea id="BriefIntro" runat="server"></textarea></td></tr>
    <tr><td>外部链接</td><td><input type="text" id="LinkUrl" runat="server" /></td></tr>
    <tr><td>网页标题</td><td><input type="text" id="ctitle" runat="server" /></td></tr>
    <tr><td>关键词</td><td><input type="text" id="keywords" runat="server" /></td></tr>
    <tr><td>描述</td><td><textarea id="description" runat="server"></textarea></td></tr>
    <tr id="Content" runat="server"><td>内容</td><td><textarea id="TxtContent" runat="server"></textarea></td></tr>
    <tr id="MobileTr" runat="server"><td>手机版</td><td><table>
        <tr id="ContentMbl" runat="server"><td>手机内容</td><td><textarea id="TxtContentMbl" runat="server"></textarea></td></tr></table></td></tr>
</table>
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" OnClientClick="if($('title').value==''){alert('请输入标题！');return false;}" />
<asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="BtnReset_Click" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
</body>
</html>
