<%@ Page Language="C#" Inherits="Admin_Admin_User" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员</title></head>
<body>
<form id="form1" runat="server">
    <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
        OnDeleteCommand="DataGrid1_DeleteCommand" OnItemCreated="dgBoxList_ItemCreated" OnItemDataBound="DataGrid1_ItemDataBound"
        OnEditCommand="DataGrid1_EditCommand" OnCancelCommand="DataGrid1_CancelCommand" OnUpdateCommand="DataGrid1_UpdateCommand"
        OnPageIndexChanged="DataGrid1_PageIndexChanged">
        <Columns>
            <asp:BoundColumn DataField="id" HeaderText="编号" ReadOnly="true" />
            <asp:BoundColumn DataField="admin" HeaderText="用户名" ReadOnly="true" />
            <asp:BoundColumn DataField="pwd" HeaderText="密码" />
            <asp:TemplateColumn HeaderText="修改">
                <ItemTemplate><asp:LinkButton ID="editLButton" runat="server" CommandName="Edit" Text="修改密码" /></ItemTemplate>
                <EditItemTemplate><asp:Button ID="BtnUpdate" runat="server" CommandName="Update" Text="更新" /><asp:Button ID="BtnCancel" runat="server" CommandName="Cancel" Text="取消" /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
        </Columns>
    </asp:DataGrid>
    <p>用户名：<asp:TextBox ID="UserName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="UserName" ErrorMessage="请输入用户名" />
        <asp:CustomValidator ID="CustomValidator1" runat="server" ControlToValidate="UserName" OnServerValidate="CustomValidator1_ServerValidate" ErrorMessage="该用户名已存在" /></p>
    <p>密　码：<asp:TextBox ID="UserPwd" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="UserPwd" ErrorMessage="请输入密码" /></p>
    <p>确认密码：<asp:TextBox ID="UserPwd2" runat="server" TextMode="Password" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="UserPwd2" ControlToCompare="UserPwd" ErrorMessage="两次密码不一致" /></p>
    <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="重置" CausesValidation="false" OnClick="Button2_Click" />
</form>
</body>
</html>
