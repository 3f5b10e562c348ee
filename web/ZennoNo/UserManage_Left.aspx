<%@ Page Language="C#" Inherits="CmsApp20.ZennoNo.UserManage_Left" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>系统管理</title></head>
<body>
<ul>
    <li><a href="../CmsBack/QH_Config.aspx" target="mainFrame">网站设置</a></li>
    <li><a href="../CmsBack/Admin_User.aspx" target="mainFrame">管理员</a></li>
    <li><a href="../CmsBack/Admin_OnlineCashSet.aspx" target="mainFrame">在线支付设置</a></li>
    <li><a href="../GARSANORCmsBack/UpOrderSet.aspx" target="mainFrame">云订货设置</a></li>
    <li><a href="../CmsBack/MessageManage.aspx?id=11&amp;id1=11&amp;Mdl=6" target="mainFrame">留言管理</a></li>
    <li><a href="../CmsBack/QH_MessageSet.aspx" target="mainFrame">留言设置</a></li>
    <li><a href="../CmsBack/QH_LookGuestBook.aspx" target="mainFrame">旧留言本</a></li>
    <li><a href="../GARSANORCmsBack/CustomMessageManage.aspx" target="mainFrame">自定义表单留言</a></li>
    <li><a href="../GARSANORCmsBack/QH_CustomMessageSet.aspx" target="mainFrame">自定义表单设置</a></li>
    <li><a href="../CmsBack/ZhaoPinManage.aspx" target="mainFrame">招聘管理</a></li>
    <li><a href="../CmsBack/ZhaoPin_Add.aspx" target="mainFrame">添加招聘</a></li>
    <li><a href="../CmsBack/ZhaoPin_Set.aspx" target="mainFrame">招聘设置</a></li>
    <li><a href="../CmsBack/ResumeManage.aspx" target="mainFrame">简历管理</a></li>
    <li><a href="../CmsBack/QH_DataRestore.aspx" target="mainFrame">数据恢复</a></li>
    <li><a href="../CmsBack/QH_BannerManage.aspx" target="mainFrame">横幅管理</a></li>
    <li><a href="../CmsBack/MobileBannerManage.aspx" target="mainFrame">手机横幅</a></li>
    <li><a href="../CmsBack/QH_AdvertiseManage.aspx" target="mainFrame">广告管理</a></li>
    <li><a href="../CmsBack/QH_QQManage.aspx" target="mainFrame">在线客服</a></li>
    <li><a href="../CmsBack/QH_FriendLinkManage.aspx" target="mainFrame">友情链接</a></li>
    <li><a href="../CmsBack/QH_RelateLinkManage.aspx" target="mainFrame">相关链接</a></li>
    <li><a href="../GARSANORCmsBack/MultiLLangManage.aspx" target="mainFrame">语言版本</a></li>
    <li><a href="../GARSANORCmsBack/CmsMemberManage.aspx" target="mainFrame">会员管理</a></li>
    <li><a href="../GARSANORCmsBack/CmsRegistOption.aspx" target="mainFrame">注册选项</a></li>
    <li><a href="../GARSANORCmsBack/CmsMemberOption.aspx" target="mainFrame">会员设置</a></li>
    <li><a href="../GARSANORCmsBack/CmsMemberMessage.aspx" target="mainFrame">会员留言</a></li>
    <li><a href="../GARSANORCmsBack/CmsMemberMessageSet.aspx" target="mainFrame">会员留言设置</a></li>
    <li><a href="../GARSANORCmsBack/CmsMemberNews.aspx" target="mainFrame">会员新闻</a></li>
    <li><a href="../GARSANORCmsBack/CmsOrderManage.aspx" target="mainFrame">订单管理</a></li>
</ul>
</body>
</html>
