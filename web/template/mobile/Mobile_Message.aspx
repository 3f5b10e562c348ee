<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<meta name="viewport" content="width=device-width, initial-scale=1.0" />
<title>[GALVEBEX:ColumnName] - [GALVEBEX:SiteTitle]</title>
</head>
<body>
<h1>[GALVEBEX:ColumnName]</h1>
<form method="post" action="../../AjaxGuestBook.aspx">
<p>姓名：<input type="text" name="UserName" /></p>
<p>手机：<input type="text" name="Mbl" /></p>
<p>标题：<input type="text" name="title" /></p>
<p>内容：<textarea name="content"></textarea></p>
<p><input type="submit" value="提交留言" /></p>
</form>
<p>[GALVEBEX:GARSANORLink]</p>
[GALVEBEX:JSStatistic]
</body>
</html>
