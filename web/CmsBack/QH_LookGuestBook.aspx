<%@ Page Language="C#" Inherits="QH_LookGuestBook" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>留言本</title></head>
<body>
<form id="form1" runat="server">
    <asp:DataGrid ID="GuestList" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" ShowHeader="false"
        OnItemDataBound="GuestList_ItemDataBound" OnPageIndexChanged="GuestList_PageIndexChanged" OnItemCommand="GuestList_ItemCommand">
        <Columns>
            <asp:TemplateColumn>
                <ItemTemplate>
                    <asp:HiddenField ID="HiddenState" runat="server" />
                    <table>
                        <tr><td><%# Eval("title") %>　<%# Eval("Name") %>　<%# Eval("AddDate") %>
                            <asp:Button ID="BtnDelete" runat="server" Text="删除" OnCommand="BtnDelete_Command" CommandArgument='<%# Eval("id") %>' OnClientClick="return confirm('确认删除?')" />
                            <asp:Button ID="BtnChange" runat="server" Text="回复" CommandName="ChangeOrAddReply" /></td></tr>
                        <tr><td><%# Eval("content") %></td></tr>
                        <tr><td id="DspReply" runat="server">回复：<%# Eval("reply") %></td></tr>
                        <tr><td id="modifyReply" runat="server"><asp:TextBox ID="TextBoxReply" runat="server" TextMode="MultiLine" />
                            <asp:Button ID="BtnSubmitReply" runat="server" Text="提交" CommandName="SubmitReply" />
                            <asp:Button ID="BtnCancelReply" runat="server" Text="取消" CommandName="CancelReply" /></td></tr>
                        <tr><td id="WantReply" runat="server"></td></tr>
                    </table>
                </ItemTemplate>
            </asp:TemplateColumn>
        </Columns>
    </asp:DataGrid>
</form>
</body>
</html>
