public partial class Bill_Management_PayBill
{
    protected global::System.Web.UI.WebControls.TextBox txtBillAmount;
    protected global::System.Web.UI.WebControls.Label lblGetawayCharges;
    protected global::System.Web.UI.WebControls.TextBox txtGetawayCharges;
    protected global::System.Web.UI.WebControls.TextBox txtPayAmt;
    protected global::System.Web.UI.WebControls.Button btnPayAmt;
}
