<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>[GALVEBEX:Title] - [GALVEBEX:SiteTitle]</title>
<meta content="[GALVEBEX:SiteKeyword]" name="keywords" />
</head>
<body>
<p><a href="../index.html">[GALVEBEX:SiteTitle]</a></p>
<h1>[GALVEBEX:Title]</h1>
<p>[GALVEBEX:AddDate]</p>
<div>[GALVEBEX:Content]</div>
<p>[GALVEBEX:GARSANORLink]</p>
[GALVEBEX:JSStatistic]
</body>
</html>
