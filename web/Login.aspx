<%@ Page Language="C#" Inherits="login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <link id="Link1" runat="server" rel="icon" type="image/jpeg" href="~/images/logo.jpg" />
    <link id="Link2" runat="server" rel="shortcut icon" type="image/jpeg" href="~/images/logo.jpg" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:Image ID="Company_Logo" runat="server" AlternateText="Logo" />
                <h2><asp:Label ID="LblCompanyName" runat="server" /></h2>
                <div id="ShowError" runat="server" visible="false" style="color:red">
                    <asp:Label ID="ErrorMessage" runat="server" />
                </div>
                <table>
                    <tr>
                        <td>User Name</td>
                        <td><asp:TextBox ID="UserName" runat="server" />
                            <asp:RequiredFieldValidator ID="RequiredFieldAdminUserName" runat="server" ControlToValidate="UserName" ErrorMessage="Enter the user name" Display="None" />
                            <ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender3" runat="server" TargetControlID="RequiredFieldAdminUserName" /></td>
                    </tr>
                    <tr>
                        <td>Password</td>
                        <td><asp:TextBox ID="Password" runat="server" TextMode="Password" />
                            <asp:RequiredFieldValidator ID="RequiredFieldAdminPassword" runat="server" ControlToValidate="Password" ErrorMessage="Enter the password" Display="None" />
                            <ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender4" runat="server" TargetControlID="RequiredFieldAdminPassword" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="lblMessage1" runat="server" /></td>
                        <td><asp:Button ID="Login" runat="server" Text="Login" OnClick="AdminLogin_Click" />
                            <asp:Button ID="Cancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="this.form.reset();return false;" /></td>
                    </tr>
                </table>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
