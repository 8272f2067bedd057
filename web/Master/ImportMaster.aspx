<%@ Page Language="C#" MasterPageFile="~/Administrator_MasterPage.master" Inherits="ImportMaster" Title="Import Master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="ShowError" runat="server" style="color:Red"><asp:Label ID="ErrorMessage" runat="server" /></div>
    <div id="ShowMessage" runat="server" style="color:Green"><asp:Label ID="lblMessage" runat="server" />
        <asp:LinkButton ID="LinkButton2" runat="server" Text="View duplicate data" OnClick="LinkButton2_Click" /></div>
    <asp:ImageButton ID="imgBtnSave" runat="server" ImageUrl="~/images/save.png" AlternateText="Import" OnClick="imgBtnSave_Click" />
    <asp:ImageButton ID="imgBtnCancel" runat="server" ImageUrl="~/images/cancel.gif" AlternateText="Cancel" OnClick="imgBtnCancel_Click" />
    <table>
        <tr><td>Import Into</td><td><asp:DropDownList ID="Import_Type" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Import_Type_SelectedIndexChanged">
            <asp:ListItem>--Select--</asp:ListItem>
            <asp:ListItem Value="State_Master" Text="State Master" />
            <asp:ListItem Value="City_Master" Text="City Master" />
        </asp:DropDownList>
            <asp:CheckBox ID="chkDeleteAllPrevious" runat="server" Text="Delete all previous records" Visible="false" /></td></tr>
        <tr><td>Import From</td><td><asp:DropDownList ID="ImportFromType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ImportFromType_SelectedIndexChanged">
            <asp:ListItem>--Select--</asp:ListItem>
            <asp:ListItem Value=".xls" Text="Excel (.xls)" />
            <asp:ListItem Value=".csv" Text="CSV (.csv)" />
            <asp:ListItem Value="Sample" Text="Sample file format" />
        </asp:DropDownList></td></tr>
        <tr><td>File</td><td><asp:Label ID="lblFileName" runat="server" /> <asp:Label ID="lblInsertDate" runat="server" />
            <asp:Label ID="Label4" runat="server" Style="display:none" /></td></tr>
    </table>
    <asp:Panel ID="pnlUpload" runat="server">
        <asp:FileUpload ID="FileToUpload" runat="server" />
        <asp:Button ID="btnUploadOk" runat="server" Text="Upload" OnClick="btnUploadOk_Click" />
        <asp:Button ID="btnUploadCancel" runat="server" Text="Cancel" OnClick="btnUploadCancel_Click" />
    </asp:Panel>
    <ajax:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="Label4" PopupControlID="pnlUpload" />
    <asp:Panel ID="pnlSample" runat="server">
        First row of the file: column names (State Master: State_Name,State_Zone; City Master: State_Name,City_Name).
        <asp:LinkButton ID="LinkButton1" runat="server" Text="Sample file" OnClick="LinkButton1_Click" />
        <input type="submit" value="Close" />
    </asp:Panel>
    <ajax:ModalPopupExtender ID="ModalPopupExtender2" runat="server" TargetControlID="Label4" PopupControlID="pnlSample" />
    <asp:GridView ID="gvDatabaseTable" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvDatabaseTable_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="No Mapping"><ItemTemplate><asp:CheckBox ID="NoMapping" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="tableFieldName" HeaderText="Table Field" />
            <asp:BoundField DataField="Field_Type" HeaderText="Type" />
            <asp:BoundField DataField="Field_Length" HeaderText="Length" />
            <asp:TemplateField HeaderText="File Field"><ItemTemplate><asp:DropDownList ID="fileFieldName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFieldsName_SelectedIndexChanged" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Constant Value"><ItemTemplate><asp:DropDownList ID="constantValue" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Data Filter"><ItemTemplate><asp:CheckBox ID="dataFilter" runat="server" AutoPostBack="true" OnCheckedChanged="dataFilter_CheckedChanged" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Label ID="lblAddRight" runat="server" Style="display:none" />
    <asp:Label ID="lblEditRight" runat="server" Style="display:none" />
    <asp:Label ID="lblDelRight" runat="server" Style="display:none" />
</asp:Content>
