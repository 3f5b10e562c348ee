<%@ Page Language="C#" Inherits="CmsApp.CmsBack.Left_ContentNew" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>栏目</title></head>
<body>
    <p><a href="column.aspx" target="main-frame">栏目管理</a> <a href="Left_MobileManage.aspx">手机网站</a></p>
    <%= strTree %>
    <p>模板：<a href="TemplateShow.aspx" target="main-frame">模板选择</a> <a href="ModuleTmplt.aspx?Mdl=0" target="main-frame">模板编辑</a></p>
    <p>标签：<a href="QH_TagsType.aspx?Mdl=2" target="main-frame">新闻</a> <a href="QH_TagsType.aspx?Mdl=3" target="main-frame">产品</a>
        <a href="QH_TagsType.aspx?Mdl=4" target="main-frame">下载</a> <a href="QH_TagsType.aspx?Mdl=5" target="main-frame">图片</a></p>
    <p>搜索词：<a href="QH_TagsType.aspx?Mdl=21" target="main-frame">新闻</a> <a href="QH_TagsType.aspx?Mdl=20" target="main-frame">产品</a></p>
    <p>自定义字段：<a href="CustomField.aspx?Mdl=3" target="main-frame">产品</a> <a href="CustomField.aspx?Mdl=4" target="main-frame">下载</a>
        <a href="CustomField.aspx?Mdl=5" target="main-frame">图片</a></p>
</body>
</html>
