<%@ Page Language="C#" MasterPageFile="~/ReportMaster.master" Inherits="Bill_Management_CallReports" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Call Reports</h3>
    <table>
        <tr>
            <td><asp:Label ID="lblExtensionFrm" runat="server" Text="Extension From" /></td>
            <td><asp:TextBox ID="txtExtensionFrm" runat="server" /></td>
            <td><asp:Label ID="lblExtensionTo" runat="server" Text="Extension To" /></td>
            <td><asp:TextBox ID="txtExtensionTo" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="frmDt" runat="server" Text="From Date" /><asp:Label ID="star1" runat="server" Text="*" ForeColor="Red" /></td>
            <td><asp:TextBox ID="frmDate" runat="server" />
                <ajax:CalendarExtender ID="frmDate_CalendarExtender" runat="server" TargetControlID="frmDate" Format="dd/MM/yyyy" /></td>
            <td><asp:Label ID="toDt" runat="server" Text="To Date" /><asp:Label ID="star2" runat="server" Text="*" ForeColor="Red" /></td>
            <td><asp:TextBox ID="ToDate" runat="server" />
                <ajax:CalendarExtender ID="ToDate_CalendarExtender" runat="server" TargetControlID="ToDate" Format="dd/MM/yyyy" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="phoneNo" runat="server" Text="Called No" /></td>
            <td><asp:TextBox ID="phoneNumber" runat="server" /></td>
            <td colspan="2">
                <asp:RadioButton ID="rbtOutgoing" runat="server" GroupName="CallType" Text="Outgoing" Checked="true" />
                <asp:RadioButton ID="rbtincoming" runat="server" GroupName="CallType" Text="Incoming" /></td>
        </tr>
    </table>
    <asp:Label ID="Label4" runat="server" Text="Dates as dd/MM/yyyy" />
    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
    <asp:Button ID="btnExcel" runat="server" Text="Excel" OnClick="printExcel_Click" />
    <asp:Label ID="noRecordMsg" runat="server" ForeColor="Red" EnableViewState="false" />
    <asp:UpdatePanel ID="up" runat="server">
        <ContentTemplate>
            <asp:Panel ID="gvPanel" runat="server">
                <asp:GridView ID="gvData" runat="server" AllowPaging="true" PageSize="200" OnPageIndexChanging="gvData_PageIndexChanging" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
