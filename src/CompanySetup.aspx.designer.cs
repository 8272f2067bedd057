public partial class CompanySetup
{
    protected global::System.Web.UI.WebControls.ImageButton imgBtnSave;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnCancel;
    protected global::System.Web.UI.WebControls.Panel PnlImage;
    protected global::System.Web.UI.WebControls.LinkButton lnkSave;
    protected global::System.Web.UI.WebControls.LinkButton lnkCancel;
    protected global::System.Web.UI.WebControls.Panel PnlText;
    protected global::System.Web.UI.WebControls.Label lblCompanyId;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorcompany;
    protected global::System.Web.UI.WebControls.TextBox txtCompanyName;
    protected global::System.Web.UI.WebControls.TextBox Product_Name;
    protected global::System.Web.UI.WebControls.TextBox Company_Address;
    protected global::System.Web.UI.WebControls.TextBox Contact_No;
    protected global::System.Web.UI.WebControls.TextBox Email_Id;
    protected global::System.Web.UI.WebControls.TextBox Website;
    protected global::System.Web.UI.WebControls.Image CompanyLogo;
    protected global::System.Web.UI.WebControls.FileUpload FileUploadLogo;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label lblTool_Bar_Option;
    protected global::AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender13;
    protected global::AjaxControlToolkit.TabPanel TabPanel1;
    protected global::System.Web.UI.WebControls.TextBox Company_EMailId;
    protected global::System.Web.UI.WebControls.TextBox EMail_Password;
    protected global::System.Web.UI.WebControls.TextBox EMail_Password_Old;
    protected global::System.Web.UI.WebControls.TextBox EMail_Server;
    protected global::System.Web.UI.WebControls.TextBox EMail_Server_Old;
    protected global::System.Web.UI.WebControls.TextBox SMTP_Port;
    protected global::System.Web.UI.WebControls.CheckBox Enable_SSL;
    protected global::System.Web.UI.WebControls.TextBox SMTP_Port_Old;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;
    protected global::AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender14;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;
    protected global::AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender15;
    protected global::System.Web.UI.WebControls.TextBox txtSendEmail;
    protected global::System.Web.UI.WebControls.Button btnsendtestemail;
    protected global::System.Web.UI.WebControls.Label lblCurrentPosition;
    protected global::System.Web.UI.WebControls.Label lblRowId;
    protected global::System.Web.UI.WebControls.Label lblMode;
    protected global::System.Web.UI.WebControls.Label lblAddRight;
    protected global::System.Web.UI.WebControls.Label lblEditRight;
    protected global::System.Web.UI.WebControls.Label lblDelRight;
    protected global::AjaxControlToolkit.TabPanel TabPanel2;
    protected global::System.Web.UI.WebControls.TextBox Authentication_String;
    protected global::System.Web.UI.WebControls.TextBox txtsms_complaint_entry;
    protected global::System.Web.UI.WebControls.TextBox txtBillPaymentReceiving;
    protected global::System.Web.UI.WebControls.TextBox txtmobile;
    protected global::System.Web.UI.WebControls.TextBox txtSMSText;
    protected global::System.Web.UI.WebControls.Button btnTestSMSApi;
    protected global::AjaxControlToolkit.TabPanel TabPanel3;
    protected global::System.Web.UI.WebControls.CheckBox chkEnableGetawaySettings;
    protected global::System.Web.UI.WebControls.TextBox txtUserID;
    protected global::System.Web.UI.WebControls.TextBox txtPassword;
    protected global::System.Web.UI.WebControls.TextBox txtProductID;
    protected global::System.Web.UI.WebControls.TextBox txtPortNo;
    protected global::System.Web.UI.WebControls.TextBox txtGetawayCharges;
    protected global::AjaxControlToolkit.TabPanel TabPanel4;
    protected global::AjaxControlToolkit.TabContainer TabContainer1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;

    public new Administrator_MasterPage Master
    {
        get
        {
            return (Administrator_MasterPage)base.Master;
        }
    }
}
