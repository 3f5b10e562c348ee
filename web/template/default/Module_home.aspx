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
<h2>产品</h2>
<p>[GALVEBEX:loopProductListBig IDMark=products]</p>
[GALVEBEX:loopList Module=3 IDMark=series1 Num=8]
<p>[GALVEBEX:GARSANORLink]</p>
[GALVEBEX:JSStatistic]
</body>
</html>
