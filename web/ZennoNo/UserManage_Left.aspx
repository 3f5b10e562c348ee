<%@ Page Language="C#" Inherits="CmsApp20.ZennoNo.UserManage_Left" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>系统管理</title></head>
<body>
<ul>
    <li><a href="../CmsBack/QH_Config.aspx" target="mainFrame">网站设置</a></li>
    <li><a href="../CmsBack/Admin_User.aspx?A=<%: Server.UrlEncode(Convert.ToString(Session["AdminName"])) %>&amp;P=<%: Session["AdminPwd"] %>" target="mainFrame">管理员</a></li>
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
</ul>
</body>
</html>
