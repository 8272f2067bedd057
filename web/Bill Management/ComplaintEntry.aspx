<%@ Page Language="C#" MasterPageFile="~/ReportMaster.master" Inherits="Bill_Management_ComplaintEntry" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Complaint Entry</h3>
    <table>
        <tr>
            <td><asp:Label ID="lblExtensionNo" runat="server" Text="Extension No" /></td>
            <td><asp:TextBox ID="txtExtensionNo" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblComplaintType" runat="server" /></td>
            <td><asp:DropDownList ID="ddlCType" runat="server" /></td>
        </tr>
        <tr>
            <td>Complaint</td>
            <td><asp:TextBox ID="txtComplaint" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td>
        </tr>
    </table>
    <asp:Button ID="btnEntryComplaint" runat="server" Text="Submit" OnClick="btnEntryComplaint_Click" />
    <asp:Button ID="Print" runat="server" Text="Complaint Register" OnClick="Print_Click" />
    <asp:Button ID="Pending" runat="server" Text="Pending Complaints" OnClick="Pending_Click" />
    <p><asp:Label ID="lblCMsg" runat="server" ForeColor="Red" /></p>
</asp:Content>
