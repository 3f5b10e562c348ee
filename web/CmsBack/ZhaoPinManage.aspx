<%@ Page Language="C#" Inherits="ZhaoPinManage" AutoEventWireup="false" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>招聘管理</title></head>
<body>
<form id="form1" runat="server">
    <p><a href="ZhaoPin_Add.aspx">添加招聘</a> <a href="ZhaoPin_Set.aspx">招聘设置</a></p>
    <asp:DataGrid ID="GgGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" ShowFooter="true"
        OnDeleteCommand="GgGrid_DeleteCommand" OnItemCommand="GgGrid_ItemCommand" OnItemDataBound="GgGrid_ItemDataBound" OnPageIndexChanged="GgGrid_PageIndexChanged">
        <PagerStyle Visible="false" />
        <Columns>
            <asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkdeletornot" runat="server" /></ItemTemplate></asp:TemplateColumn>
            <asp:BoundColumn DataField="id" HeaderText="编号" />
            <asp:BoundColumn DataField="职位名称" HeaderText="职位名称" />
            <asp:BoundColumn DataField="工作地点" HeaderText="工作地点" />
            <asp:BoundColumn DataField="工资待遇" HeaderText="工资待遇" />
            <asp:BoundColumn DataField="发布日期" HeaderText="发布日期" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:BoundColumn DataField="有效期限" HeaderText="有效期限" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="LBtnModify" runat="server" CommandName="XiuGai" Text="修改" /></ItemTemplate></asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" />
        </Columns>
    </asp:DataGrid>
    <asp:CheckBox ID="Checkboxslctall" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="Checkboxslctall_CheckedChanged" />
    <asp:Button ID="Buttondelete" runat="server" Text="删除所选" OnClick="Buttondelete_Clicked" OnClientClick="return confirm('确认删除?')" />
    共<asp:Literal ID="LtlRecordCount" runat="server" />条 每页<asp:Literal ID="LtlPageSize" runat="server" />条
    第<asp:Literal ID="LtlPageIndex" runat="server" />/<asp:Literal ID="LtlPageCount" runat="server" />页
    <asp:LinkButton ID="LBtnFirst" runat="server" CommandName="First" Text="首页" />
    <asp:LinkButton ID="LBtnPrev" runat="server" CommandName="Prev" Text="上一页" />
    <asp:LinkButton ID="LBtnNext" runat="server" CommandName="Next" Text="下一页" />
    <asp:LinkButton ID="LBtnLast" runat="server" CommandName="Last" Text="末页" />
</form>
</body>
</html>
