<%@ Page Language="C#" Inherits="CmsApp20.GARSANORCmsBack.CmsOrderDetailsNew" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>订单详情</title></head>
<body>
<form id="form1" runat="server">
    <p>订单号：<%= sub_number %>　下单时间：<%= sub_date %>　会员：<%= sub_name %>　状态：<%= sub_State %></p>
    <p>订货人：<%= sub_from %>　地址：<%= sub_fromadds %>　邮编：<%= sub_frompost %>　邮件：<%= sub_frommail %>　电话：<%= sub_fromtel %>　手机：<%= sub_frommobile %></p>
    <p>收货人：<%= sub_to %>　地址：<%= sub_toadds %>　邮编：<%= sub_topost %>　邮件：<%= sub_tomail %>　电话：<%= sub_totel %>　手机：<%= sub_tomobile %></p>
    <asp:HiddenField ID="HdnPInfo" runat="server" />
    <table id="PList"><tr><th>商品</th><th>单价</th><th>数量</th><th>小计</th></tr></table>
    <script>
        var ps = eval(document.getElementById('HdnPInfo').value || '[]'), t = document.getElementById('PList');
        for (var i = 0; i < ps.length; i++) {
            var r = t.insertRow(-1);
            r.insertCell(-1).innerHTML = ps[i].Name;
            r.insertCell(-1).innerText = ps[i].Pr;
            r.insertCell(-1).innerText = ps[i].Num;
            r.insertCell(-1).innerText = ps[i].TPr;
        }
    </script>
    <p><span id="TPr" runat="server"></span>　<span id="TPrO" runat="server"></span></p>
    <p>订单状态：<select id="SubState" runat="server">
        <option value="0">未处理</option><option value="2">已付款</option><option value="3">已发货</option><option value="1">已完成</option>
    </select> <asp:Button ID="Button1" runat="server" Text="修改状态" OnClick="ChangeState_Click" /></p>
    <p>回复：<textarea id="Reply" runat="server"></textarea> <asp:Button ID="Button2" runat="server" Text="保存回复" OnClick="Button2_Click" /></p>
    <span id="DelBtn" runat="server"><asp:Button ID="ButtonDel" runat="server" Text="删除订单" OnClick="ButtonDel_Click" /></span>
    <asp:Button ID="Button3" runat="server" Text="返回" OnClientClick="history.back();return false;" />
</form>
</body>
</html>
