<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Home</title>
</head>
<body>
    <h2>Welcome <%= Server.HtmlEncode(Convert.ToString(Session["UserName"])) %></h2>
    <p>Choose a page from the menu.</p>
</body>
</html>
