<%@ Page Language="C#" Inherits="CmsApp20.CmsBack.PageSet" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>页面设置</title></head>
<body>
<div id="Mdl7" runat="server" style="display:none">系统默认频道，不能设置页面布局。</div>
<div id="Mdl" runat="server" style="display:none">
    <p>上部：<select id="UpMdl" runat="server"><option>单页</option><option>新闻</option><option>产品</option><option>下载</option><option>图片</option><option>留言</option><option>系统</option><option>招聘</option></select></p>
    <p>左侧：<select id="LeftMdl" runat="server"><option>单页</option><option>新闻</option><option>产品</option><option>下载</option><option>图片</option><option>留言</option><option>系统</option><option>招聘</option></select></p>
    <p>右侧：<select id="RightMdl" runat="server"><option>单页</option><option>新闻</option><option>产品</option><option>下载</option><option>图片</option><option>留言</option><option>系统</option><option>招聘</option></select></p>
</div>
</body>
</html>
