<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<meta name="viewport" content="width=device-width, initial-scale=1.0" />
<title>[GALVEBEX:Title] - [GALVEBEX:SiteTitle]</title>
<meta content="[GALVEBEX:SiteKeyword]" name="keywords" />
</head>
<body>
<p><a href="../index.html">[GALVEBEX:SiteTitle]</a></p>
<h1>[GALVEBEX:Title]</h1>
<p>价格：[GALVEBEX:Price]</p>
<p><img src="../[GALVEBEX:ImageUrl]" alt="" /></p>
<div>[GALVEBEX:ContentMobile]</div>
<p>[GALVEBEX:GARSANORLink]</p>
[GALVEBEX:JSStatistic]
</body>
</html>
