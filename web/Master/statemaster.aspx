<%@ Page Language="C#" MasterPageFile="~/Administrator_MasterPage.master" Inherits="State_Master" Title="State Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="PnlIMage" runat="server">
        <asp:ImageButton ID="imgBtnAdd" runat="server" ImageUrl="~/images/add.png" AlternateText="Add" OnClick="imgBtnAdd_Click" />
        <asp:ImageButton ID="imgBtnSave" runat="server" ImageUrl="~/images/save.png" AlternateText="Save" OnClick="imgBtnSave_Click" />
        <asp:ImageButton ID="imgBtnCancel" runat="server" ImageUrl="~/images/cancel.gif" AlternateText="Cancel" OnClick="imgBtnCancel_Click" />
        <asp:ImageButton ID="imgBtnDelete" runat="server" ImageUrl="~/images/delete2.png" AlternateText="Delete" OnClick="imgBtnDelete_Click" />
        <asp:ImageButton ID="imgBtnFirst" runat="server" ImageUrl="~/images/previous.png" AlternateText="First" OnClick="imgBtnFirst_Click" />
        <asp:ImageButton ID="imgBtnPrevious" runat="server" ImageUrl="~/images/right.png" AlternateText="Previous" OnClick="imgBtnPrevious_Click" />
        <asp:ImageButton ID="imgBtnNext" runat="server" ImageUrl="~/images/left.png" AlternateText="Next" OnClick="imgBtnNext_Click" />
        <asp:ImageButton ID="imgBtnLast" runat="server" ImageUrl="~/images/last.png" AlternateText="Last" OnClick="imgBtnLast_Click" />
        <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="~/images/search.png" AlternateText="Search" OnClick="ImageButton1_Click" />
    </asp:Panel>
    <asp:Panel ID="PnlText" runat="server">
        <asp:LinkButton ID="lnkNew" runat="server" Text="New" OnClick="lnkNew_Click" />
        <asp:LinkButton ID="lnkSave" runat="server" Text="Save" OnClick="lnkNew_Click" />
        <asp:LinkButton ID="lnkCancel" runat="server" Text="Cancel" OnClick="lnkNew_Click" />
        <asp:LinkButton ID="lnkDelete" runat="server" Text="Delete" OnClick="lnkNew_Click" />
        <asp:LinkButton ID="lnkFirst" runat="server" Text="First" OnClick="lnkNew_Click" />
        <asp:LinkButton ID="lnkPrevious" runat="server" Text="Previous" OnClick="lnkNew_Click" />
        <asp:LinkButton ID="lnkNext" runat="server" Text="Next" OnClick="lnkNew_Click" />
        <asp:LinkButton ID="lnkLast" runat="server" Text="Last" OnClick="lnkNew_Click" />
        <asp:LinkButton ID="lnkSearch" runat="server" Text="Search" OnClick="lnkNew_Click" />
    </asp:Panel>
    <asp:Panel ID="Panel2" runat="server" Visible="false">
        <asp:DropDownList ID="ddSearch" runat="server">
            <asp:ListItem>--Select--</asp:ListItem>
            <asp:ListItem Value="nState_Id" Text="State Id" />
            <asp:ListItem Value="sState_Name" Text="State Name" />
            <asp:ListItem Value="sState_Zone" Text="State Zone" />
        </asp:DropDownList>
        <asp:DropDownList ID="Search_Opr1" runat="server">
            <asp:ListItem>Start With</asp:ListItem><asp:ListItem>End With</asp:ListItem><asp:ListItem>Like</asp:ListItem>
            <asp:ListItem>=</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="txtSearch" runat="server" />
        <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value=" AND " Text="AND" Selected="True" />
            <asp:ListItem Value=" OR " Text="OR" />
        </asp:RadioButtonList>
        <asp:DropDownList ID="ddSearch1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddSearch1_SelectedIndexChanged">
            <asp:ListItem>--Select--</asp:ListItem>
            <asp:ListItem Value="nState_Id" Text="State Id" />
            <asp:ListItem Value="sState_Name" Text="State Name" />
            <asp:ListItem Value="sState_Zone" Text="State Zone" />
        </asp:DropDownList>
        <asp:DropDownList ID="Search_Opr2" runat="server">
            <asp:ListItem>Start With</asp:ListItem><asp:ListItem>End With</asp:ListItem><asp:ListItem>Like</asp:ListItem>
            <asp:ListItem>=</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="txtSearch1" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtSearch1" ErrorMessage="Enter the second search value." Text="*" Enabled="false" ValidationGroup="Search" />
        <asp:Button ID="BtnSearch" runat="server" Text="Search" ValidationGroup="Search" OnClick="BtnSearch_Click" />
    </asp:Panel>
    <ajax:TabContainer ID="TabContainer1" runat="server" ActiveTabIndex="0" AutoPostBack="true" OnActiveTabChanged="TabContainer1_ActiveTabChanged">
        <ajax:TabPanel ID="TabPanel1" runat="server" HeaderText="State">
            <ContentTemplate>
                <table>
                    <tr><td>State Name</td><td><asp:TextBox ID="State_Name" runat="server" MaxLength="30" /></td></tr>
                    <tr><td>State Zone</td><td><asp:DropDownList ID="State_Zone" runat="server">
                        <asp:ListItem>--Select--</asp:ListItem><asp:ListItem>East</asp:ListItem><asp:ListItem>West</asp:ListItem>
                        <asp:ListItem>North</asp:ListItem><asp:ListItem>South</asp:ListItem>
                    </asp:DropDownList></td></tr>
                </table>
            </ContentTemplate>
        </ajax:TabPanel>
        <ajax:TabPanel ID="TabPanel2" runat="server" HeaderText="Search">
            <ContentTemplate>
                <asp:ImageButton ID="printButton" runat="server" ImageUrl="~/images/print.png" AlternateText="Print" OnClick="printButton_Click" />
                <asp:ImageButton ID="printExcel" runat="server" ImageUrl="~/images/excel.png" AlternateText="Excel" OnClick="printExcel_Click" />
                <asp:ImageButton ID="printWord" runat="server" ImageUrl="~/images/word.png" AlternateText="Word" OnClick="printWord_Click" />
                <asp:DataGrid ID="dgvSearchGrid" runat="server" AutoGenerateColumns="true" OnItemCommand="dgvSearchGrid_ItemCommand">
                    <Columns><asp:ButtonColumn CommandName="Edit" Text="Select" /></Columns>
                </asp:DataGrid>
            </ContentTemplate>
        </ajax:TabPanel>
    </ajax:TabContainer>
    <asp:Label ID="lblUniqueId" runat="server" Style="display:none" />
    <asp:Label ID="lblCurrentPosition" runat="server" Text="1" Style="display:none" />
    <asp:Label ID="lblRowId" runat="server" Text="0" Style="display:none" />
    <asp:Label ID="lblMode" runat="server" Text="Edit" Style="display:none" />
    <asp:Label ID="lblAddRight" runat="server" Style="display:none" />
    <asp:Label ID="lblEditRight" runat="server" Style="display:none" />
    <asp:Label ID="lblDelRight" runat="server" Style="display:none" />
    <asp:Label ID="Tool_Bar_Option" runat="server" Style="display:none" />
</asp:Content>
