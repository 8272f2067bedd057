<%@ Page Language="C#" MasterPageFile="~/ReportMaster.master" Inherits="Bill_Management_PayBill" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Pay Bill</h3>
    <table>
        <tr>
            <td>Bill Amount</td>
            <td><asp:TextBox ID="txtBillAmount" runat="server" ReadOnly="true" /></td>
        </tr>
        <tr>
            <td>Gateway Charges<asp:Label ID="lblGetawayCharges" runat="server" /></td>
            <td><asp:TextBox ID="txtGetawayCharges" runat="server" ReadOnly="true" /></td>
        </tr>
        <tr>
            <td>Amount to Pay</td>
            <td><asp:TextBox ID="txtPayAmt" runat="server" /></td>
        </tr>
    </table>
    <asp:Button ID="btnPayAmt" runat="server" Text="Pay" OnClick="btnPayAmt_Click" />
</asp:Content>
