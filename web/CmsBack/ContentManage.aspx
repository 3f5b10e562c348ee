<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>内容管理</title></head>
<frameset rows="60,*">
    <frame name="topFrame" src="../ZennoNo/topframe.aspx?in=content" scrolling="no" />
    <frameset cols="190,*">
        <frame name="menu-frame" src="Left_ContentNew.aspx" />
        <frameset rows="0,*">
            <frame name="Nav-frame" id="Nav-frame" src="about:blank" />
            <frame name="main-frame" id="main-frame" src="column.aspx" />
        </frameset>
    </frameset>
</frameset>
</html>
