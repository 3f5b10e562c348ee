<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<meta name="viewport" content="width=device-width, initial-scale=1.0" />
<title>[GALVEBEX:SiteTitle]</title>
<meta content="[GALVEBEX:SiteDescription]" name="description" />
<meta content="[GALVEBEX:SiteKeyword]" name="keywords" />
</head>
<body>
<h1>[GALVEBEX:SiteTitle]</h1>
<p>[GALVEBEX:loopLanmu IDMark=guestbook]</p>
[GALVEBEX:loopList Module=2 IDMark=cnews|inews Num=5]
<p>[GALVEBEX:loopProductListBig IDMark=products]</p>
<p>[GALVEBEX:GARSANORLink]</p>
[GALVEBEX:JSStatistic]
</body>
</html>
