<%@ Page Language="C#" Inherits="ResumeDetails" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>简历详情</title></head>
<body>
<form id="form1" runat="server">
    <table>
        <tr><td>应聘职位</td><td><asp:Label ID="jobname" runat="server" /></td></tr>
        <tr><td>姓名</td><td><asp:Label ID="LabelName" runat="server" /></td><td>性别</td><td><asp:Label ID="LabelSex" runat="server" /></td></tr>
        <tr><td>婚否</td><td><asp:Label ID="LabelMarry" runat="server" /></td><td>出生日期</td><td><asp:Label ID="LabelBirthday" runat="server" /></td></tr>
        <tr><td>身高</td><td><asp:Label ID="LabelStature" runat="server" /></td><td>毕业学校</td><td><asp:Label ID="LabelSchool" runat="server" /></td></tr>
        <tr><td>学历</td><td><asp:Label ID="LabelStudydegree" runat="server" /></td><td>专业</td><td><asp:Label ID="LabelSpecialty" runat="server" /></td></tr>
        <tr><td>毕业时间</td><td><asp:Label ID="LabelGradyear" runat="server" /></td><td>户籍</td><td><asp:Label ID="LabelResidence" runat="server" /></td></tr>
        <tr><td>教育经历</td><td colspan="3"><textarea id="Edulevel1" runat="server" rows="4" cols="60"></textarea></td></tr>
        <tr><td>工作经历</td><td colspan="3"><textarea id="Experience1" runat="server" rows="4" cols="60"></textarea></td></tr>
        <tr><td>电话</td><td><asp:Label ID="LabelPhone" runat="server" /></td><td>手机</td><td><asp:Label ID="LabelMobile" runat="server" /></td></tr>
        <tr><td>邮箱</td><td><asp:Label ID="LabelEmail" runat="server" /></td><td>邮编</td><td><asp:Label ID="LabelPostcode" runat="server" /></td></tr>
        <tr><td>地址</td><td colspan="3"><asp:Label ID="LabelAdd" runat="server" /></td></tr>
        <tr><td>状态</td><td><asp:Label ID="Labelstate" runat="server" /></td>
            <td colspan="2"><select id="SubState" runat="server"><option value="0">未处理</option><option value="1">已处理</option></select>
            <asp:Button ID="ChangeState" runat="server" Text="修改状态" OnClick="ChangeState_Click" /></td></tr>
    </table>
    <asp:Button ID="ButtonDel" runat="server" Text="删除" OnClick="ButtonDel_Click" OnClientClick="return confirm('确认删除?')" />
    <asp:Button ID="ButtonReturn" runat="server" Text="返回" OnClick="ButtonReturn_Click" />
</form>
</body>
</html>
