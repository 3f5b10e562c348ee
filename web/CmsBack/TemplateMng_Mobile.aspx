<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.TemplateMng_Mobile" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>手机模板管理</title>
<script>function $(id) { return document.getElementById(id); }</script>
</head>
<body>
<form id="form1" runat="server">
    <p><%= strTemplate %></p>
    <p><%= strMdlFName %></p>
    <h3>列表</h3>
    <p><%= strList %></p>
    <asp:HiddenField ID="HdnNumList" runat="server" />
    <asp:Button ID="BtnSaveList" runat="server" Text="保存列表" OnClick="BtnSaveList_Click" />
    <h3>栏目显示</h3>
    <p><%= strLanmu %></p>
    <asp:HiddenField ID="HdnNumLM" runat="server" />
    <asp:Button ID="BtnSaveLM" runat="server" Text="保存栏目" OnClick="BtnSaveLM_Click" />
    <h3>分类显示</h3>
    <p><%= strClass %></p>
    <asp:HiddenField ID="HdnNumClass" runat="server" />
    <asp:Button ID="BtnSaveClass" runat="server" Text="保存分类" OnClick="BtnSaveClass_Click" />
    <div id="Btn" runat="server"><asp:Button ID="BtnEdit" runat="server" Text="编辑模板代码" OnClick="BtnEdit_Click" /></div>
    <asp:HiddenField ID="HdnPath" runat="server" />
    <asp:Button ID="BtnCreateEmp" runat="server" Text="生成空白模板" OnClick="BtnCreateEmp_Click" style="display:none" />
</form>
</body>
</html>
