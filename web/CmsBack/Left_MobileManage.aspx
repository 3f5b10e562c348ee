<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.Left_MobileManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>手机网站</title></head>
<body>
    <p><a href="TemplateShowMobile.aspx" target="main-frame">手机模板选择</a></p>
    <p><a href="TemplateMng_Mobile.aspx?Mdl=0" target="main-frame">首页模板</a></p>
    <p><a href="TemplateMng_Mobile.aspx?Mdl=ND" target="main-frame">新闻内容页模板</a></p>
    <p><a href="TemplateMng_Mobile.aspx?Mdl=PD" target="main-frame">产品内容页模板</a></p>
    <p><a href="TemplateMng_Mobile.aspx?Mdl=MD" target="main-frame">图片内容页模板</a></p>
    <p><a href="TemplateMng_Mobile.aspx?Mdl=6" target="main-frame">留言模块模板</a></p>
    <p><a href="../GARSANORCmsBack/TMCreateMsg_Mobile.aspx" target="main-frame">生成手机留言页</a></p>
</body>
</html>
