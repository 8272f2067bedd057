public partial class Bill_Management_ComplaintEntry
{
    protected global::System.Web.UI.WebControls.Label lblExtensionNo;
    protected global::System.Web.UI.WebControls.TextBox txtExtensionNo;
    protected global::System.Web.UI.WebControls.Label lblComplaintType;
    protected global::System.Web.UI.WebControls.DropDownList ddlCType;
    protected global::System.Web.UI.WebControls.TextBox txtComplaint;
    protected global::System.Web.UI.WebControls.Button btnEntryComplaint;
    protected global::System.Web.UI.WebControls.Button Pending;
    protected global::System.Web.UI.WebControls.Label lblCMsg;
}
