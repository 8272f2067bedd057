<%@ Page Language="C#" MasterPageFile="~/ReportMaster.master" Inherits="Thanks_VerifyPayBill" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="p1" runat="server">
        <h3><asp:Label ID="lblStatus" runat="server" /></h3>
        <div id="success" runat="server">
            <h4><asp:Label ID="txtTStatus" runat="server" /></h4>
            <table>
                <tr><td><asp:Label ID="lblTransaction_ID_PaymentGetWay" runat="server" /></td><td><asp:Label ID="txtTransaction_ID_PaymentGetWay" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblVpaymentStatus" runat="server" /></td><td><asp:Label ID="txtVpaymentStatus" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblTransaction_ID" runat="server" /></td><td><asp:Label ID="txtTransaction_ID" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblamt" runat="server" /></td><td><asp:Label ID="txtamt" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblbankname" runat="server" /></td><td><asp:Label ID="txtbankname" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblPayment_channel" runat="server" /></td><td><asp:Label ID="txtPayment_channel" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblCardNumber" runat="server" /></td><td><asp:Label ID="txtCardNumber" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblCustomer_Name" runat="server" /></td><td><asp:Label ID="txtCustomer_Name" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblCustomer_Email_ID" runat="server" /></td><td><asp:Label ID="txtCustomer_Email_ID" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblCustomer_Mobile_No" runat="server" /></td><td><asp:Label ID="txtCustomer_Mobile_No" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblBilling_Address" runat="server" /></td><td><asp:Label ID="txtBilling_Address" runat="server" /></td></tr>
            </table>
        </div>
        <div id="fail" runat="server">
            <h4><asp:Label ID="txtTstatusF" runat="server" /></h4>
            <table>
                <tr><td><asp:Label ID="lblTransaction_ID_PaymentGetWayf" runat="server" /></td><td><asp:Label ID="txtTransaction_ID_PaymentGetWayf" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblVpaymentStatusf" runat="server" /></td><td><asp:Label ID="txtVpaymentStatusf" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblReason_Transaction_fail" runat="server" /></td><td><asp:Label ID="txtReason_Transaction_fail" runat="server" /></td></tr>
            </table>
        </div>
    </asp:Panel>
</asp:Content>
