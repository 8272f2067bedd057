<%@ Page Language="C#" MasterPageFile="~/Administrator_MasterPage.master" Inherits="CompanySetup" Title="Company Setup" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
    <asp:Panel ID="PnlImage" runat="server">
        <asp:ImageButton ID="imgBtnSave" runat="server" ImageUrl="~/images/save.png" AlternateText="Save" OnClick="imgBtnSave_Click" />
        <asp:ImageButton ID="imgBtnCancel" runat="server" ImageUrl="~/images/cancel.gif" AlternateText="Cancel" CausesValidation="false" OnClick="imgBtnCancel_Click" />
    </asp:Panel>
    <asp:Panel ID="PnlText" runat="server">
        <asp:LinkButton ID="lnkSave" runat="server" Text="Save" OnClick="lnkSave_Click" />
        <asp:LinkButton ID="lnkCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="lnkCancel_Click" />
    </asp:Panel>
    <ajax:TabContainer ID="TabContainer1" runat="server" ActiveTabIndex="0">
        <ajax:TabPanel ID="TabPanel1" runat="server" HeaderText="Company">
            <ContentTemplate>
                <asp:Label ID="lblCompanyId" runat="server" Style="display:none" />
                <table>
                    <tr><td>Company Name</td><td><asp:TextBox ID="txtCompanyName" runat="server" MaxLength="100" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidatorcompany" runat="server" ControlToValidate="txtCompanyName" ErrorMessage="Enter the company name." Text="*" />
                        <ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender13" runat="server" TargetControlID="RequiredFieldValidatorcompany" /></td></tr>
                    <tr><td>Product Name</td><td><asp:TextBox ID="Product_Name" runat="server" /></td></tr>
                    <tr><td>Address</td><td><asp:TextBox ID="Company_Address" runat="server" TextMode="MultiLine" /></td></tr>
                    <tr><td>Contact No</td><td><asp:TextBox ID="Contact_No" runat="server" /></td></tr>
                    <tr><td>E-Mail Id</td><td><asp:TextBox ID="Email_Id" runat="server" /></td></tr>
                    <tr><td>Website</td><td><asp:TextBox ID="Website" runat="server" /></td></tr>
                    <tr><td>Logo</td><td><asp:Image ID="CompanyLogo" runat="server" AlternateText="Company logo" /><br />
                        <asp:FileUpload ID="FileUploadLogo" runat="server" />
                        <asp:Label ID="Label2" runat="server" Text="(GIF or JPEG, at most 200 x 55)" />
                        <asp:Label ID="lblTool_Bar_Option" runat="server" Style="display:none" /></td></tr>
                </table>
            </ContentTemplate>
        </ajax:TabPanel>
        <ajax:TabPanel ID="TabPanel2" runat="server" HeaderText="E-Mail Account">
            <ContentTemplate>
                <table>
                    <tr><td>E-Mail Id</td><td><asp:TextBox ID="Company_EMailId" runat="server" />
                        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="Company_EMailId" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*(\.\w+)*" ErrorMessage="Enter a valid e-mail id." Text="*" />
                        <ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender15" runat="server" TargetControlID="RegularExpressionValidator3" /></td></tr>
                    <tr><td>Password</td><td><asp:TextBox ID="EMail_Password" runat="server" TextMode="Password" />
                        <asp:TextBox ID="EMail_Password_Old" runat="server" Style="display:none" /></td></tr>
                    <tr><td>Mail Server</td><td><asp:TextBox ID="EMail_Server" runat="server" />
                        <asp:TextBox ID="EMail_Server_Old" runat="server" Style="display:none" /></td></tr>
                    <tr><td>SMTP Port</td><td><asp:TextBox ID="SMTP_Port" runat="server" />
                        <asp:TextBox ID="SMTP_Port_Old" runat="server" Style="display:none" />
                        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="SMTP_Port" ValidationExpression="\d+" ErrorMessage="Enter a numeric port." Text="*" />
                        <ajax:ValidatorCalloutExtender ID="ValidatorCalloutExtender14" runat="server" TargetControlID="RegularExpressionValidator4" /></td></tr>
                    <tr><td>Enable SSL</td><td><asp:CheckBox ID="Enable_SSL" runat="server" /></td></tr>
                    <tr><td>Send test e-mail to</td><td><asp:TextBox ID="txtSendEmail" runat="server" />
                        <asp:Button ID="btnsendtestemail" runat="server" Text="Send Test E-Mail" CausesValidation="false" OnClick="btnsendTestemail_Click" /></td></tr>
                </table>
                <asp:Label ID="lblCurrentPosition" runat="server" Text="1" Style="display:none" />
                <asp:Label ID="lblRowId" runat="server" Text="0" Style="display:none" />
                <asp:Label ID="lblMode" runat="server" Style="display:none" />
                <asp:Label ID="lblAddRight" runat="server" Style="display:none" />
                <asp:Label ID="lblEditRight" runat="server" Style="display:none" />
                <asp:Label ID="lblDelRight" runat="server" Style="display:none" />
            </ContentTemplate>
        </ajax:TabPanel>
        <ajax:TabPanel ID="TabPanel3" runat="server" HeaderText="SMS API">
            <ContentTemplate>
                <table>
                    <tr><td>Authentication String</td><td><asp:TextBox ID="Authentication_String" runat="server" /></td></tr>
                    <tr><td>Complaint Entry SMS<br />(##user##, ##comno##, ##comphead##)</td><td><asp:TextBox ID="txtsms_complaint_entry" runat="server" TextMode="MultiLine" /></td></tr>
                    <tr><td>Bill Payment SMS<br />(##user##, ##Payamt##, ##TID##, ##paymenttype##)</td><td><asp:TextBox ID="txtBillPaymentReceiving" runat="server" TextMode="MultiLine" /></td></tr>
                    <tr><td>Test Mobile No</td><td><asp:TextBox ID="txtmobile" runat="server" /></td></tr>
                    <tr><td>Test SMS Text</td><td><asp:TextBox ID="txtSMSText" runat="server" />
                        <asp:Button ID="btnTestSMSApi" runat="server" Text="Test SMS API" CausesValidation="false" OnClick="btnTestSMSApi_Click" /></td></tr>
                </table>
            </ContentTemplate>
        </ajax:TabPanel>
        <ajax:TabPanel ID="TabPanel4" runat="server" HeaderText="Payment Gateway">
            <ContentTemplate>
                <table>
                    <tr><td>Enable Gateway</td><td><asp:CheckBox ID="chkEnableGetawaySettings" runat="server" /></td></tr>
                    <tr><td>User Id</td><td><asp:TextBox ID="txtUserID" runat="server" /></td></tr>
                    <tr><td>Password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
                    <tr><td>Product Id</td><td><asp:TextBox ID="txtProductID" runat="server" /></td></tr>
                    <tr><td>Port No</td><td><asp:TextBox ID="txtPortNo" runat="server" /></td></tr>
                    <tr><td>Gateway Charges</td><td><asp:TextBox ID="txtGetawayCharges" runat="server" /></td></tr>
                </table>
            </ContentTemplate>
        </ajax:TabPanel>
    </ajax:TabContainer>
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>Please wait...</ProgressTemplate></asp:UpdateProgress>
</asp:Content>
