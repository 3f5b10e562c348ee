<%@ Page Language="C#" Inherits="CmsApp.CmsBack.ColumnEdit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>栏目修改</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<p>修改<%= strType %>栏目 <%= strID %></p>
<table>
<tr><td>栏目名称</td><td><input type="text" id="name" runat="server" /> <%= strType %></td></tr>
<tr><td>排序</td><td><input type="text" id="no_order" runat="server" /></td></tr>
<tr><td>ID标识</td><td><input type="text" id="IDMark" runat="server" /></td></tr>
<tr><td>导航位置</td><td>
    <input type="radio" id="nav0" name="nav" value="0" runat="server" />不显示
    <input type="radio" id="nav1" name="nav" value="1" runat="server" />主导航
    <input type="radio" id="nav2" name="nav" value="2" runat="server" />底部导航
    <input type="radio" id="nav3" name="nav" value="3" runat="server" />都显示</td></tr>
<tr><td>新窗口打开</td><td>
    <input type="radio" id="new_win1" name="new_win" value="1" runat="server" />是
    <input type="radio" id="new_win2" name="new_win" value="0" runat="server" />否</td></tr>
<tr id="list_order" runat="server"><td>列表排序</td><td><span id="POrder" runat="server">
    <input type="radio" id="list_order1" name="list_order" value="0" runat="server" />排序号
    <input type="radio" id="list_order2" name="list_order" value="1" runat="server" />时间倒序
    <input type="radio" id="list_order3" name="list_order" value="2" runat="server" />时间正序
    <input type="radio" id="list_order4" name="list_order" value="3" runat="server" />点击倒序
    <input type="radio" id="list_order5" name="list_order" value="4" runat="server" />点击正序
    <input type="radio" id="list_order6" name="list_order" value="5" runat="server" />ID倒序</span></td></tr>
<tr id="ListContent" runat="server"><td>列表内容</td><td>
    <input type="radio" id="ListContent1" name="ListContent" value="0" runat="server" />本栏目
    <input type="radio" id="ListContent2" name="ListContent" value="1" runat="server" />含子栏目
    <input type="radio" id="ListContent3" name="ListContent" value="2" runat="server" />仅子栏目</td></tr>
<tr id="trDspPrice" runat="server"><td>显示价格</td><td>
    <input type="radio" id="DspPrice1" name="DspPrice" value="1" runat="server" />是
    <input type="radio" id="DspPrice2" name="DspPrice" value="0" runat="server" />否</td></tr>
<tr><td>是否显示</td><td>
    <input type="radio" id="isshow1" name="isshow" value="1" runat="server" />显示
    <input type="radio" id="isshow0" name="isshow" value="0" runat="server" />隐藏</td></tr>
<tr><td>访问权限</td><td><select id="access" runat="server">
    <option value="0">所有人</option><option value="1">会员</option><option value="2">高级会员</option><option value="3">管理员</option></select></td></tr>
<tr id="PtIDPre" runat="server" style="display:none"><td>产品编号前缀</td><td><input type="text" id="TIDPre" runat="server" /></td></tr>
<tr><td>SEO标题</td><td><input type="text" id="ctitle" runat="server" /></td></tr>
<tr><td>关键词</td><td><input type="text" id="keywords" runat="server" /></td></tr>
<tr><td>描述</td><td><textarea id="description" runat="server"></textarea></td></tr>
<tr><td>列表模板</td><td><input type="text" id="TemplateName" runat="server" /></td></tr>
<tr id="ProductTMInherit" runat="server" style="display:none"><td>模板继承</td><td>
    <input type="radio" id="Inherit1" name="isInherit" value="1" runat="server" />是
    <input type="radio" id="Inherit0" name="isInherit" value="0" runat="server" />否</td></tr>
<tr id="DetailTM" runat="server" style="display:none"><td>详细页模板</td><td><input type="text" id="DetailTemplate" runat="server" /></td></tr>
<tr><td>外部链接</td><td><input type="text" id="outLink" runat="server" /></td></tr>
<tr><td>文件名</td><td><input type="text" id="filename" runat="server" /></td></tr>
<tr id="DspNum" runat="server" style="display:none"><td>每页条数</td><td><input type="text" id="TDspNum" runat="server" /></td></tr>
<tr id="DspThumb" runat="server" style="display:none"><td>缩略图尺寸</td><td><input type="text" id="img_x" runat="server" />x<input type="text" id="img_y" runat="server" /></td></tr>
<tr><td>导航图片</td><td><input type="text" id="columnimg" runat="server" /><input type="file" id="upload1" runat="server" /></td></tr>
<tr><td>栏目图片</td><td><input type="text" id="columnimg2" runat="server" /><input type="file" id="upload2" runat="server" /></td></tr>
<tr><td>简介</td><td><textarea id="BriefIntro" runat="server"></textarea></td></tr>
<tr><td>英文标题</td><td><input type="text" id="C_EnTitle" runat="server" /></td></tr>
<tr id="Content" runat="server"><td>内容</td><td><textarea id="TxtContent" runat="server"></textarea></td></tr>
<tr id="MblDsp" runat="server" style="display:none"><td colspan="2">手机版</td></tr>
<tr id="MblImg" runat="server" style="display:none"><td>手机栏目图片</td><td><input type="text" id="Mbl_Img" runat="server" /><input type="file" id="upload3" runat="server" /></td></tr>
</table>
<asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="BtnSave_Click" />
</form>
</body>
</html>
