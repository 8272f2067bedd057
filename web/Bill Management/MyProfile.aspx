<%@ Page Language="C#" MasterPageFile="~/ReportMaster.master" Inherits="Bill_Management_MyProfile" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>My Profile</h3>
    <table>
        <tr>
            <td><asp:Label ID="lblPhoneNo" runat="server" Text="Mobile No" /></td>
            <td><asp:TextBox ID="txtPhoneNo" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblEmailId" runat="server" Text="E-Mail" /></td>
            <td><asp:TextBox ID="txtEmailId" runat="server" /></td>
        </tr>
    </table>
    <asp:Button ID="btnUpdate" runat="server" Text="Update" OnClick="btnUpdate_Click" />
</asp:Content>
