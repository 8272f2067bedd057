<%@ Page Language="C#" %>
<%@ Register TagPrefix="uc" TagName="Menu" Src="~/MenuControl/MenuControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Menu</title>
    <base target="content" />
</head>
<body>
    <form id="form1" runat="server">
        <uc:Menu ID="MainMenu" runat="server" />
    </form>
</body>
</html>
