<%@ Page Language="C#" Inherits="Updates" Title="Software Update" %>
<html>
<head runat="server"><title>Software Update</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
        <div id="ShowError" runat="server" style="color:Red"><asp:Label ID="ErrorMessage" runat="server" /></div>
        <div id="export" runat="server">
            <asp:Label ID="Label1" runat="server" Text="Software Update" Font-Bold="true" /><br />
            <asp:Label ID="Label2" runat="server" Text="Last updated on :" /> <asp:Label ID="lblUpdatedOn" runat="server" /><br />
            <asp:Label ID="Label3" runat="server" Text="Updated by :" /> <asp:Label ID="lblUpdatedBy" runat="server" /><br />
            <asp:Label ID="Label4" runat="server" Text="Available update :" /> <asp:Label ID="lblUpdate" runat="server" /><br />
            <asp:Label ID="Label5" runat="server" Text="Do you want to update the software now?" /><br />
            <asp:Button ID="btnOk" runat="server" Text="OK" CausesValidation="false" OnClick="btnOk_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnCancel_Click" />
            <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/Home.aspx" Text="Home" />
        </div>
        <ajax:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="HiddenField1" PopupControlID="export" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate>
        <div id="confirm" runat="server">
            <asp:ImageButton ID="ImageButton12" runat="server" ImageUrl="~/images/cancel.gif" AlternateText="Close" CausesValidation="false" />
            <asp:Label ID="Label22" runat="server" Text="Confirm Update" Font-Bold="true" /><br />
            <asp:Label ID="Label52" runat="server" Text="Admin Password :" />
            <asp:TextBox ID="Admin_Password" runat="server" TextMode="Password" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="Admin_Password" ErrorMessage="Enter the admin password." Text="*" ValidationGroup="Confirm" /><br />
            <asp:Button ID="btnConfirmOk" runat="server" Text="OK" ValidationGroup="Confirm" OnClick="btnConfirmOk_Click" />
            <asp:Button ID="btnConfirmCancel" runat="server" Text="Cancel" CausesValidation="false" />
        </div>
        <ajax:ModalPopupExtender ID="Modalpopupextender2" runat="server" TargetControlID="HiddenField1" PopupControlID="confirm" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>Please wait...</ProgressTemplate></asp:UpdateProgress>
</form>
</body>
</html>
