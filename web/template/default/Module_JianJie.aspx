<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>[GALVEBEX:ColumnName] - [GALVEBEX:SiteTitle]</title>
<meta content="[GALVEBEX:KeyW]" name="keywords" />
<meta content="[GALVEBEX:Description]" name="description" />
</head>
<body>
<h1>[GALVEBEX:ColumnName]</h1>
<div>[GALVEBEX:content]</div>
<p>[GALVEBEX:GARSANORLink]</p>
[GALVEBEX:JSStatistic]
</body>
</html>
