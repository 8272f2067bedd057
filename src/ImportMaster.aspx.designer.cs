public partial class ImportMaster
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ShowError;
    protected global::System.Web.UI.WebControls.Label ErrorMessage;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ShowMessage;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.LinkButton LinkButton2;
    protected global::System.Web.UI.WebControls.DropDownList Import_Type;
    protected global::System.Web.UI.WebControls.CheckBox chkDeleteAllPrevious;
    protected global::System.Web.UI.WebControls.DropDownList ImportFromType;
    protected global::System.Web.UI.WebControls.Label lblFileName;
    protected global::System.Web.UI.WebControls.Label lblInsertDate;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.FileUpload FileToUpload;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender2;
    protected global::System.Web.UI.WebControls.GridView gvDatabaseTable;
    protected global::System.Web.UI.WebControls.Label lblAddRight;
    protected global::System.Web.UI.WebControls.Label lblEditRight;
    protected global::System.Web.UI.WebControls.Label lblDelRight;
}
