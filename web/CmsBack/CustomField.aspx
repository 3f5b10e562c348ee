<%@ Page Language="C#" Inherits="CmsApp.CmsBack.CustomField" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>自定义字段</title></head>
<body>
    <asp:Repeater ID="RepeaterField" runat="server"><ItemTemplate>
        <p><%# Eval("name") %>
        <%# "|1|3|4|".Contains("|" + Eval("type") + "|") ? "<a href=\"ListEdit.aspx?id=" + Eval("id") + "&Mdl=" + Server.UrlEncode(strMdl) + "\">选项</a>" : "" %></p>
    </ItemTemplate></asp:Repeater>
</body>
</html>
