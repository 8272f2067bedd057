public partial class Master_TransactionLog
{
    protected global::System.Web.UI.WebControls.Label lblExtensionFrm;
    protected global::System.Web.UI.WebControls.TextBox txtExtensionFrm;
    protected global::System.Web.UI.WebControls.Label star1;
    protected global::System.Web.UI.WebControls.Label lblExtensionTo;
    protected global::System.Web.UI.WebControls.TextBox txtExtensionTo;
    protected global::System.Web.UI.WebControls.Label star2;
    protected global::System.Web.UI.WebControls.TextBox frmDate;
    protected global::System.Web.UI.WebControls.TextBox ToDate;
    protected global::System.Web.UI.WebControls.Label noRecordMsg;
    protected global::System.Web.UI.WebControls.Panel gvPanel;
    protected global::System.Web.UI.WebControls.GridView gvData;
}
