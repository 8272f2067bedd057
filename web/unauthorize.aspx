<%@ Page Language="C#" Inherits="UnAuthorize" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <h3>You are not authorised to open this page.</h3>
                <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="~/images/retry.png" AlternateText="Retry" OnClick="ImageButton1_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
