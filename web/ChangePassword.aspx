<%@ Page Language="C#" Inherits="ChangePassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Change Password</h3>
        <table>
            <tr><td>Current password</td><td><asp:TextBox ID="txtCurrentPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td>New password</td><td><asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td>Confirm new password</td><td><asp:TextBox ID="txtConfirmPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnChange" runat="server" Text="Change Password" OnClick="btnChange_Click" /></td></tr>
        </table>
        <asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
    </form>
</body>
</html>
