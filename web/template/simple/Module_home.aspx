<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>[GALVEBEX:SiteTitle]</title>
<meta content="[GALVEBEX:SiteDescription]" name="description" />
<meta content="[GALVEBEX:SiteKeyword]" name="keywords" />
<link rel="icon" type="image/x-icon" href="[GALVEBEX:Favicon]" />
</head>
<body>
<h1>[GALVEBEX:SiteTitle]</h1>
<p>[GALVEBEX:loopLanmu IDMark=profile]</p>
<h2>新闻</h2>
[GALVEBEX:loopList Module=2 IDMark=cnews|inews Num=10]
<p>简洁模板</p>
<p>[GALVEBEX:GARSANORLink]</p>
[GALVEBEX:JSStatistic]
</body>
</html>
