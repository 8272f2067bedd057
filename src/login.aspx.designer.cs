public partial class login
{
    protected global::System.Web.UI.HtmlControls.HtmlLink Link1;

    protected global::System.Web.UI.HtmlControls.HtmlLink Link2;

    protected global::System.Web.UI.ScriptManager ScriptManager1;

    protected global::System.Web.UI.WebControls.Image Company_Logo;

    protected global::System.Web.UI.WebControls.Label LblCompanyName;

    protected global::System.Web.UI.WebControls.Label ErrorMessage;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ShowError;

    protected global::System.Web.UI.WebControls.TextBox UserName;

    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldAdminUserName;

    protected global::AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender3;

    protected global::System.Web.UI.WebControls.TextBox Password;

    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldAdminPassword;

    protected global::AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender4;

    protected global::System.Web.UI.WebControls.Label lblMessage1;

    protected global::System.Web.UI.WebControls.Button Login;

    protected global::System.Web.UI.WebControls.Button Cancel;

    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
