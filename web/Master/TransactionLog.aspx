<%@ Page Language="C#" MasterPageFile="~/Administrator_MasterPage.master" Inherits="Master_TransactionLog" Title="Transaction Log" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table>
        <tr><td><asp:Label ID="lblExtensionFrm" runat="server" Text="Extension From" Visible="false" /></td>
            <td><asp:TextBox ID="txtExtensionFrm" runat="server" Visible="false" /><asp:Label ID="star1" runat="server" Text="*" ForeColor="Red" Visible="false" /></td>
            <td><asp:Label ID="lblExtensionTo" runat="server" Text="Extension To" Visible="false" /></td>
            <td><asp:TextBox ID="txtExtensionTo" runat="server" Visible="false" /><asp:Label ID="star2" runat="server" Text="*" ForeColor="Red" Visible="false" /></td></tr>
        <tr><td>From Date</td>
            <td><asp:TextBox ID="frmDate" runat="server" /><ajax:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="frmDate" Format="dd/MM/yyyy" /></td>
            <td>To Date</td>
            <td><asp:TextBox ID="ToDate" runat="server" /><ajax:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="ToDate" Format="dd/MM/yyyy" /></td></tr>
    </table>
    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
    <asp:Button ID="printExcel" runat="server" Text="Export to Excel" OnClick="printExcel_Click" />
    <br /><asp:Label ID="noRecordMsg" runat="server" ForeColor="Red" EnableViewState="false" />
    <asp:Panel ID="gvPanel" runat="server">
        <asp:GridView ID="gvData" runat="server" AutoGenerateColumns="true" AllowPaging="true" PageSize="200" OnPageIndexChanging="gvData_PageIndexChanging" />
    </asp:Panel>
</asp:Content>
