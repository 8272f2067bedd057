/*
 * Shows transaction log rows in a paged grid and exports them to an Excel file. Page_Load shows
 * the extension range inputs to session user "1" and sends other users without client and company
 * session values to the login page. Search, paging and export each call filterData to build a
 * SELECT over Transaction_Log_Master and pass it to GetData with the session user id bound to
 * @userId. User "1" filters by extension text and must give both dates, while other users see only
 * their own User_ID and may leave dates blank. Validation messages written by filterData into
 * noRecordMsg are kept by LoadGridData.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Profile;
using System.Data;
using System.Data.SqlClient;

public partial class Master_TransactionLog : MyDataPage
{
    FunctionClass FunctionClassObj = new FunctionClass();

    /// <summary>
    /// An empty override turns off ASP.NET's check that a server control renders inside a form
    /// element, so gvData can be rendered on its own.
    /// </summary>
    public override void VerifyRenderingInServerForm(System.Web.UI.Control control)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Session["ClientID"] != "" && Session["ClientID"] != null && Session["Current_Comp_code"] != "" && Session["Current_Comp_code"] != null)
            {
                // Only session user "1" gets the extension range inputs and their required-field
                // stars, and filterData requires the From extension for that user.
                if(Convert.ToString(Session["UserId"])=="1")
                {
                    lblExtensionFrm.Visible = true;
                    txtExtensionFrm.Visible = true;
                    lblExtensionTo.Visible = true;
                    txtExtensionTo.Visible = true;
                    star1.Visible = true;
                    star2.Visible = true;
                }
            }
            else
            {
                if (Convert.ToString(this.Session["UserId"]).Trim() != "1")
                {
                    Response.Redirect("~//Login.aspx");
                }
            }
            // The results panel stays hidden until a search returns rows.
            gvPanel.Visible = false;
        }
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        LoadGridData();
    }

    private void LoadGridData()
    {
        string filterString = "";
        // This starts empty so the row count check below still works when filterData returns ""
        // and no query runs.
        DataTable dtb = new DataTable();
        try
        {
            filterString = filterData();
            if (filterString != "" && filterString != null)
            {
                dtb = FunctionClassObj.GetData(filterString, "@userId", Convert.ToString(Session["UserId"]));
            }

            if (dtb.Rows.Count > 0)
            {
                this.gvPanel.Visible = true;
                this.gvData.AllowPaging = true;
                this.gvData.PageSize = 200;
                this.gvData.DataSource = dtb;
                this.gvData.DataBind();
                noRecordMsg.Text = "";
            }
            else
            {
                this.gvPanel.Visible = false;
                dtb.Clear();
                // A message already set by filterData, such as "Please enter from date.", is kept,
                // and only a blank label gets the generic text.
                if (noRecordMsg.Text == "")
                {
                    noRecordMsg.Text = "No Record Found.";
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception from filterData or GetData appears as its message in the label, and
            // the panel keeps whatever visibility it had.
            noRecordMsg.Text = ex.Message;

        }
    }

    private static string EscapeSql(string value)
    {
        // Each single quote is doubled so the text stays inside its quoted literal, so O'Brien
        // becomes O''Brien, and null gives an empty string.
        return value == null ? "" : value.Replace("'", "''");
    }

    private string filterData()
    {
        string filterString1 = "";

        string filterString = "";
        if (Convert.ToString(Session["UserId"]) == "1")
        {
            if (txtExtensionFrm.Text != "")
            {
                if (txtExtensionTo.Text != "")
                {
                    filterString1 = " where 1 = 1 and User_ID between '" + EscapeSql(txtExtensionFrm.Text) + "' and '" + EscapeSql(txtExtensionTo.Text) + "'";
                }
                else
                {
                    filterString1 = " where 1 = 1 and User_ID='" + EscapeSql(txtExtensionFrm.Text) + "'";                    
                }
            }
            else
            {                
                noRecordMsg.Text = "Extension number not found.";
                return filterString = "";
            }
        }
        else
        {
            filterString1 = " where 1 = 1 and User_ID = @userId";
        }
        filterString = "select User_ID,TDateTime,Payment_Getaway_TID,Payment_Status,Bank_TID,Paid_Amount,Bank_Name,Payment_Channel,Card_Number,Customer_Name,Customer_Email_ID,Customer_Mobile_No,Billing_Address,Reason,IsTransactionSynchronize from Transaction_Log_Master ";
        if (frmDate.Text.Trim() != "" && frmDate.Text != null)
        {
            // Dates pass through ConvertMdy before quoting, and the cast drops the time part so
            // rows from the boundary day match.
            filterString1 = filterString1 + " and cast(TDateTime as date) >= '" + EscapeSql(FunctionClassObj.ConvertMdy(frmDate.Text.Trim())) + "'";
        }
        else if (Convert.ToString(Session["UserId"]) == "1")
        {
            noRecordMsg.Text = "Please enter from date.";
            return filterString = "";
        }
        if (ToDate.Text.Trim() != "" && ToDate.Text != null)
        {
            filterString1 = filterString1 + " and cast(TDateTime as date) <= '" + EscapeSql(FunctionClassObj.ConvertMdy(ToDate.Text.Trim())) + "'";
        }
        else if (Convert.ToString(Session["UserId"]) == "1")
        {
            noRecordMsg.Text = "Please enter to date.";
            return filterString = "";
        }
    
        if (filterString1 != "" && filterString1 != null)
            filterString = filterString + filterString1;

        if (filterString != "" && filterString != null)
            return filterString;

        return filterString = "";
    }

    protected void gvData_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The grid holds no data between postbacks, so the new page index is set and the query
        // runs again.
        gvData.PageIndex = e.NewPageIndex;
        LoadGridData();
    }
    protected void btnReset_Click(object sender, EventArgs e)
    {
        frmDate.Text = "";
        ToDate.Text = "";
        gvPanel.Visible = false;
        noRecordMsg.Text = "";        
        txtExtensionFrm.Text = "";
        txtExtensionTo.Text = "";
    }
    protected void printExcel_Click(object sender, EventArgs e)
    {
        DataTable dtb = new DataTable();
        string filterString = filterData();
        if (filterString != "" && filterString != null)
        {
            dtb = FunctionClassObj.GetData(filterString, "@userId", Convert.ToString(Session["UserId"]));
        }
        if (dtb.Rows.Count > 0)
        {
            // Paging is switched off so the export holds every matching row instead of one 200-row
            // page.
            this.gvData.AllowPaging = false;
            this.gvData.DataSource = dtb;
            this.gvData.DataBind();
            base.ExportData(gvData, "TransactionLog.xls", "Excel");
        }
        else
        {
            noRecordMsg.Text = "No Record Found.";
        }
    }
}
