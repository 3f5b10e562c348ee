<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.TemplateDetail" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>模板详情</title></head>
<body>
<form id="form1" runat="server">
    <h1><%= strName %></h1>
    <p><img src="<%= strImageUrl %>" alt="" /></p>
    <p>设计：<%= strDesigner %> 日期：<%= strDate %></p>
    <p><%= strAbstract %></p>
    <div><%= strDetail %></div>
    <asp:Button ID="BtnApply" runat="server" Text="使用此模板" OnClick="BtnApply_Click" />
    <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="删除" OnClick="Button2_Click" />
</form>
</body>
</html>
