<%@ Page Language="C#" MasterPageFile="~/ReportMaster.master" Inherits="Bill_Management_BillRegister" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Bill Register</h3>
    <table>
        <tr id="tradmin" runat="server">
            <td><asp:Label ID="lblextno" runat="server" Text="Extension No" /></td>
            <td><asp:TextBox ID="txtExtensionNo" runat="server" AutoPostBack="true" OnTextChanged="ExtensionNo_OnTextChanged" /></td>
        </tr>
        <tr>
            <td>Bill</td>
            <td><asp:DropDownList ID="ddlBilllst" runat="server" />
                <asp:Button ID="ViewBill" runat="server" Text="View Bill" OnClick="ViewBill_Click" /></td>
        </tr>
    </table>
    <asp:Label ID="lblLedgerFinYearText" runat="server" Visible="false" />
</asp:Content>
