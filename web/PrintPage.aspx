<%@ Page Language="C#" EnableViewState="false" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <title>Print</title>
</head>
<body onload="window.print();">
    <%= Convert.ToString(Session["PrintMe"]) %>
</body>
</html>
