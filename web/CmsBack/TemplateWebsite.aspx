<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.TemplateWebsite" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>网站模板</title></head>
<body>
<form id="form1" runat="server">
    <asp:Repeater ID="RB" runat="server" OnItemDataBound="RB_ItemDataBound" OnItemCommand="RB_ItemCommand">
        <ItemTemplate>
            <p><a href="TemplateDetail.aspx?ID=<%# Eval("id") %>&amp;UsedID=<%# new OleDbHelper.DAL().ExecuteScalar("select id from TemplateInfo where IsUsed=true and IsMobile=" + ((bool)Eval("IsMobile") ? "true" : "false")) %>"><%# Eval("TemplateName") %></a>
            <%# Eval("TemplateType") %> <%# Eval("Designer") %> <%# Eval("adddate1") %> <%# Eval("Abstract") %></p>
        </ItemTemplate>
    </asp:Repeater>
    <div id="PagerNew" runat="server"></div>
</form>
</body>
</html>
