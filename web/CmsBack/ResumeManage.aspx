<%@ Page Language="C#" Inherits="ResumeManage" AutoEventWireup="false" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>简历管理</title></head>
<body>
<form id="form1" runat="server">
    <p>岗位：<asp:DropDownList ID="DropDownListJobs" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListJobs_SelectedIndexChanged" />
        状态：<asp:DropDownList ID="DropDownListState" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownListJobs_SelectedIndexChanged" /></p>
    <asp:DataGrid ID="GgGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" ShowFooter="true"
        OnDeleteCommand="GgGrid_DeleteCommand" OnItemCommand="GgGrid_ItemCommand" OnItemDataBound="GgGrid_ItemDataBound" OnPageIndexChanged="GgGrid_PageIndexChanged">
        <PagerStyle Visible="false" />
        <Columns>
            <asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkdeletornot" runat="server" /></ItemTemplate></asp:TemplateColumn>
            <asp:BoundColumn DataField="id" HeaderText="编号" />
            <asp:BoundColumn DataField="Position" HeaderText="应聘职位" />
            <asp:BoundColumn DataField="Name" HeaderText="姓名" />
            <asp:BoundColumn DataField="Sex" HeaderText="性别" />
            <asp:BoundColumn DataField="age" HeaderText="年龄" />
            <asp:BoundColumn DataField="Studydegree" HeaderText="学历" />
            <asp:BoundColumn DataField="state" HeaderText="状态" />
            <asp:HyperLinkColumn DataNavigateUrlField="id" DataNavigateUrlFormatString="TM_ResumeDetails.aspx?id={0}" Text="查看" />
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
