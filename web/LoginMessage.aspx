<%@ Page Language="C#" Inherits="Admin_LoginMessage" %>
<% FormsAuthentication.SignOut(); Session.Abandon(); %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="ShowError" runat="server">
            <asp:Label ID="ErrorMessage" runat="server" Text="You have been signed out." />
        </div>
        <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/Login.aspx" Target="_top" Text="Sign in again" />
    </form>
</body>
</html>
