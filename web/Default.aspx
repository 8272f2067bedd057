<%@ Page Language="C#" Inherits="_Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body style="margin:0">
    <iframe name="menu" src="MenuPage.aspx" style="float:left;width:19%;height:90vh;border:0"></iframe>
    <iframe name="content" src="Home.aspx" style="width:80%;height:90vh;border:0"></iframe>
    <iframe name="footer" src="footer.aspx" style="width:100%;height:8vh;border:0"></iframe>
</body>
</html>
