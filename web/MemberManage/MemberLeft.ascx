<%@ Control Language="C#" Inherits="CmsApp20.MemberManage.MemberLeft" %>
<div class="member-left">
    <ul>
        <li><a href="Member_ModifyInfo.aspx">修改资料</a></li>
        <li><a href="Member_ModifyPsw.aspx">修改密码</a></li>
        <li><a href="Member_News.aspx">会员新闻</a></li>
        <li><a href="Member_OnlineMessage.aspx">在线留言</a></li>
        <li><a href="Member_Message.aspx">我的留言</a></li>
        <li><a href="Member_BuyProduct.aspx">产品订购</a></li>
        <li><a href="Shopping_Cart.aspx">购物车</a></li>
        <li><a href="Member_OrderSheetAll.aspx">我的订单</a></li>
    </ul>
</div>
