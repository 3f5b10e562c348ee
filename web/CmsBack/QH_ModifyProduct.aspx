<%@ Page Language="C#" Inherits="CmsApp.CmsBack.QH_ModifyProduct" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改产品</title>
<script src="Content.js"></script>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<input type="hidden" id="HdnTSize" name="HdnTSize" />
<table>
    <tr><td>排序</td><td><input type="text" id="no_order" runat="server" /></td></tr>
    <tr><td>产品名称</td><td><input type="text" id="title" /></td></tr>
    <tr><td>编号</td><td><input type="text" id="Product_id" runat="server" /> 别名<input type="text" id="SpecialName" runat="server" /></td></tr>
    <tr><td>属性</td><td><input type="checkbox" id="Fps_ok" />首页 <input type="checkbox" id="top_ok" />幻灯 <input type="checkbox" id="New_ok" />最新 <input type="checkbox" id="Hot_ok" />特价
        <span id="Weixin" runat="server" style="display:none"><input type="checkbox" id="Weixin_ok" />微信</span>
        <input type="checkbox" id="Passed" runat="server" />审核通过</td></tr>
    <tr><td>作者</td><td><input type="text" id="Author" /> 点击<input type="text" id="hits" value="0" /></td></tr>
    <tr><td>发布时间</td><td><input type="text" id="addtime" /> 更新时间<input type="text" id="updatetime" /></td></tr>
    <tr><td>阅读权限</td><td><select id="access"><option value="0">不限</option><option value="1">普通会员</option><option value="2">高级会员</option><option value="3">管理员</option></select></td></tr>
    <tr><td>标签</td><td><input type="text" id="Tags" runat="server" /><asp:DropDownList ID="DDLTags" runat="server" onchange="$('Tags').value+=(this.value+',')" /></td></tr>
    <tr><td>价格</td><td><input type="text" id="Price" runat="server" /></td></tr>
    <tr><td>品牌</td><td><input type="text" id="Brand" runat="server" /><div id="BrandList" runat="server"></div></td></tr>
    <tr><td>核心参数</td><td><input type="text" id="subtitle" /></td></tr>
    <tr><td>简评</td><td><textarea id="Memo1" runat="server"></textarea></td></tr>
    <tr><td>产品图片</td><td><input type="text" id="columnimg" name="columnimg" /><input type="file" id="upload1" name="upload1" onchange="Up(1)" /><span id="Wait1" style="display:none">上传中…</span><span id="Ok1"></span></td></tr>
    <tr><td>缩略图</td><td><input type="text" id="Thumbimg" name="Thumbimg" /><input type="file" id="Thumb1" name="Thumb1" onchange="Up(3)" /><span id="Wait3" style="display:none">上传中…</span><span id="Ok3"></span></td></tr>
    <tr><td>附件</td><td><input type="text" id="Annex" name="Annex" /><input type="file" id="FileAnnex" name="FileAnnex" onchange="Up(2)" /><span id="Wait2" style="display:none">上传中…</span><span id="Ok2"></span></td></tr>
    <tr><td>外部链接</td><td><input type="text" id="LinkUrl" runat="server" /></td></tr>
    <%= strSelf %>
    <tr><td>展示图片 <a href="javascript:AddImg()">添加</a></td><td><table id="ImgList"><%= strImgList %></table></td></tr>
    <tr><td>网页标题</td><td><input type="text" id="ctitle" runat="server" /></td></tr>
    <tr><td>关键词</td><td><input type="text" id="keywords" runat="server" /></td></tr>
    <tr><td>描述</td><td><textarea id="description" runat="server"></textarea></td></tr>
    <tr id="Content" runat="server"><td>介绍 <a href="../GARSANORCmsBack/ProductContentFL.aspx">详细分类</a></td><td><textarea id="TxtContent" runat="server"></textarea></td></tr>
    <tr id="MainUE" runat="server" style="display:none"><td id="PCList" runat="server" style="display:none"></td><td><textarea id="TxtContent1" runat="server"></textarea>
        <span style="display:none"><textarea id="UE1" runat="server"></textarea><textarea id="UE2" runat="server"></textarea><textarea id="UE3" runat="server"></textarea><textarea id="UE4" runat="server"></textarea><textarea id="UE5" runat="server"></textarea></span></td></tr>
    <tr id="MobileTr" runat="server"><td>手机版</td><td><table>
        <tr id="ContentMbl" runat="server"><td>手机内容</td><td><textarea id="TxtContentMbl" runat="server"></textarea></td></tr></table></td></tr>
</table>
<asp:HiddenField ID="HdID" runat="server" /><asp:HiddenField ID="HdnPlist" runat="server" /><asp:HiddenField ID="HdnValue" runat="server" />
<asp:HiddenField ID="HdnUpNum" runat="server" Value="0" /><asp:HiddenField ID="HdnImg" runat="server" /><asp:HiddenField ID="HdnUENum" runat="server" Value="1" />
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" OnClientClick="return Save('title,Fps_ok,top_ok,Author,hits,addtime,updatetime,access,columnimg,Annex,Thumbimg,New_ok,Hot_ok,Weixin_ok,subtitle,no_order')" />
<asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
</form>
<iframe name="UpFrame" style="display:none"></iframe>
</body>
</html>
