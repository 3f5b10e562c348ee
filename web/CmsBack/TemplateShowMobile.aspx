<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.TemplateShowMobile" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>模板</title></head>
<body>
    <asp:Repeater ID="RepeaterTemplate" runat="server"><ItemTemplate>
        <p><a href="TemplateDetail.aspx?ID=<%# Eval("id") %>&amp;UsedID=<%= strUsedID %>"><%# Eval("TemplateName") %></a>
        <%# Eval("TemplatePath") %> <%# Eval("id").ToString() == strUsedID ? "（使用中）" : "" %> <%# Eval("Abstract") %></p>
    </ItemTemplate></asp:Repeater>
</body>
</html>
