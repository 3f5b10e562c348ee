<%@ Page Language="C#" Inherits="CmsApp.CmsBack.QH_ModifyDownload" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改下载</title>
<script src="Content.js"></script>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<table>
    <tr><td>排序</td><td><input type="text" id="no_order" runat="server" /></td></tr>
    <tr><td>标题</td><td><input type="text" id="title" /></td></tr>
    <tr><td>属性</td><td><input type="checkbox" id="Fps_ok" />首页 <input type="checkbox" id="top_ok" />固顶</td></tr>
    <tr><td>作者</td><td><input type="text" id="Author" /> 点击<input type="text" id="hits" value="0" /></td></tr>
    <tr><td>发布时间</td><td><input type="text" id="addtime" /> 更新时间<input type="text" id="updatetime" /></td></tr>
    <tr><td>阅读权限</td><td><select id="access"><option value="0">不限</option><option value="1">普通会员</option><option value="2">高级会员</option><option value="3">管理员</option></select>
        下载权限<select id="DLAccess"><option value="0">不限</option><option value="1">普通会员</option><option value="2">高级会员</option><option value="3">管理员</option></select></td></tr>
    <tr><td>下载文件</td><td><input type="text" id="Dload" name="Dload" /> 大小<input type="text" id="FSize" />
        <input type="file" id="DLFile" name="DLFile" onchange="Up(4)" /><span id="Wait4" style="display:none">上传中…</span><span id="Ok4"></span></td></tr>
    <tr><td>标签</td><td><input type="text" id="Tags" runat="server" /><asp:DropDownList ID="DDLTags" runat="server" onchange="$('Tags').value+=(this.value+',')" /></td></tr>
    <tr><td>图片</td><td><input type="text" id="columnimg" runat="server" /><input type="file" id="upload1" runat="server" /></td></tr>
    <%= strSelf %>
    <tr><td>摘要</td><td><textarea id="BriefIntro" runat="server"></textarea></td></tr>
    <tr><td>网页标题</td><td><input type="text" id="ctitle" runat="server" /></td></tr>
    <tr><td>关键词</td><td><input type="text" id="keywords" runat="server" /></td></tr>
    <tr><td>描述</td><td><textarea id="description" runat="server"></textarea></td></tr>
    <tr id="Content" runat="server"><td>内容</td><td><textarea id="TxtContent" runat="server"></textarea></td></tr>
</table>
<asp:HiddenField ID="HdID" runat="server" /><asp:HiddenField ID="HdnPlist" runat="server" /><asp:HiddenField ID="HdnValue" runat="server" />
<asp:HiddenField ID="HdnUpNum" runat="server" Value="0" /><asp:HiddenField ID="HdnImg" runat="server" />
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" OnClientClick="return Save('title,Fps_ok,top_ok,Author,hits,addtime,updatetime,access,DLAccess,FSize,Dload,no_order')" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
<iframe name="UpFrame" style="display:none"></iframe>
</body>
</html>
