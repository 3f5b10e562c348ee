<%@ Page Language="C#" Inherits="ZhaoPin_Add" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>添加招聘</title></head>
<body>
<form id="form1" runat="server">
    <table>
        <tr><td>职位名称</td><td><asp:TextBox ID="TxtTitle" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TxtTitle" ErrorMessage="请输入职位名称" /></td></tr>
        <tr><td>工作地点</td><td><asp:TextBox ID="TextBoxPlace" runat="server" /></td></tr>
        <tr><td>工资待遇</td><td><asp:TextBox ID="TextBoxSalary" runat="server" /></td></tr>
        <tr><td>需求人数</td><td><asp:TextBox ID="TextBoxNumber" runat="server" /></td></tr>
        <tr><td>发布日期</td><td><asp:TextBox ID="TextBoxdate" runat="server" /><asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="TextBoxdate" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="日期格式：2024-01-31" /></td></tr>
        <tr><td>有效期限</td><td><asp:TextBox ID="TextBoxPeriod" runat="server" /><asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="TextBoxPeriod" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="日期格式：2024-01-31" /></td></tr>
        <tr id="Content" runat="server"><td>具体要求</td><td><textarea id="TxtContent" runat="server" rows="8" cols="60"></textarea></td></tr>
    </table>
    <asp:Button ID="BtnSubmit" runat="server" Text="提交" OnClick="BtnSubmit_Click" />
    <asp:Button ID="BtnReset" runat="server" Text="重置" OnClick="Btnreset_Click" CausesValidation="false" />
    <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Btncancel_Click" CausesValidation="false" />
</form>
</body>
</html>
