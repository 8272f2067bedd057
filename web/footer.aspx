<%@ Page Language="C#" Inherits="Footer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body style="text-align:center;font-size:small">
    <%= Server.HtmlEncode(FunctionClassObj.getSWTitle()) %> &copy; <%= DateTime.Now.Year %>
</body>
</html>
