/*
 * Builds a SQL SELECT over incoming or outgoing call data from the search controls, runs it
 * through ODBCGetData, and shows the rows in a paged grid or exports them as CallReport.xls.
 * filterData is the only place the query is built. LoadGridData, the pager and the Excel handler
 * each call it again, so every request uses the current control values. Session UserId "1" gets
 * the extension range boxes and must enter both dates, while other users are filtered by their
 * Session ClientID. When validation fails, filterData returns an empty query and leaves its
 * message in noRecordMsg.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Bill_Management_CallReports : MyDataPage
{
    /// <summary>
    /// One helper per page instance, used both for the ODBC query and for ConvertMdy on the date
    /// boxes.
    /// </summary>
    FunctionClass FunctionClassObj = new FunctionClass();

    protected void Page_Load(object sender, EventArgs e)
    {
         
        if (!IsPostBack)
        {
            // When ClientID or Current_Comp_code is missing, only a UserId other than "1" is
            // redirected to login; user "1" stays on the page.
            if (Session["ClientID"] != "" && Session["ClientID"] != null && Session["Current_Comp_code"] != "" && Session["Current_Comp_code"] != null)
            {
                if (Convert.ToString(Session["UserId"]) == "1")
                {
                    lblExtensionFrm.Visible = true;
                    txtExtensionFrm.Visible = true;
                    lblExtensionTo.Visible = true;
                    txtExtensionTo.Visible = true;
                    star1.Visible = true;
                    star2.Visible = true;
                }
                else
                {
                    lblExtensionFrm.Visible = false;
                    txtExtensionFrm.Visible = false;
                    lblExtensionTo.Visible = false;
                    txtExtensionTo.Visible = false;
                    star1.Visible = false;
                    star2.Visible = false;
                }
            }
            else if (Convert.ToString(Session["UserId"]).Trim() != "1")
            {
                Response.Redirect("~//Login.aspx");
            }
            // The grid panel starts hidden and is shown only after a search returns rows.
            gvPanel.Visible = false;
        }
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        
        LoadGridData();
    }

    /// <summary>
    /// An empty override skips the base Page check that a control is rendered inside a runat=server
    /// form, which otherwise throws when a control is rendered on its own.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
        /* Tell .NET that we verified server control is rendered */
    }    


    private void LoadGridData()
    {
        DataTable dt = new DataTable();
        try
        {
            // filterData runs up to three times here, and each run rebuilds the same string. A
            // validation failure returns "", which leaves dt as the empty new table.
            if (filterData()!="" && filterData()!=null)
            {
                dt = FunctionClassObj.ODBCGetData(filterData());
            }
            if (dt.Rows.Count > 0)
            {
                gvPanel.Visible = true;
                gvData.AllowPaging = true;
                gvData.PageSize = 200;
                gvData.DataSource = dt;
                gvData.DataBind();
                noRecordMsg.Text = "";
            }
            else
            {
                gvPanel.Visible = false;
                dt.Clear();
                // The "No Record Found." text is written only when the label is empty, so a
                // validation message set by filterData takes precedence.
                if (noRecordMsg.Text=="")
                    noRecordMsg.Text = "No Record Found.";
            }
        }
        catch (Exception ex)
        {
            // Any query or binding error is shown to the user as its message text instead of
            // propagating.
            noRecordMsg.Text = ex.Message;
        }
    }

    private string filterData()
    {
        string frm;
        string SQLString = "";
        frm = "";
        if (Convert.ToString(Session["UserId"]) == "1")
        {
            if (txtExtensionFrm.Text != "")
            {
                if (txtExtensionTo.Text != "")
                {
                    // The "1 = 1" lets every later filter start with " and ". For example, From
                    // "100" and To "199" yields " where 1 = 1 and phone_no between '100' and
                    // '199'".
                    frm = " where 1 = 1 and phone_no between '" + txtExtensionFrm.Text.Replace("'", "") + "' and '" + txtExtensionTo.Text.Replace("'", "") + "'";
                }
                else
                {
                    frm = " where 1 = 1 and phone_no='" + txtExtensionFrm.Text.Replace("'", "") + "'";
                }
            }
            else
            {
                noRecordMsg.Text = "Extension number not found.";
                return SQLString = "";
            }
        }
        else
        {
            // Other users are limited to phone_no equal to their own ClientID, and the extension
            // boxes are not read.
            frm = " where 1 = 1 and phone_no='" + Session["ClientID"].ToString().Trim() + "'";
        }
        if (Convert.ToString(Session["UserId"]) == "1")
        {
            SQLString = "SELECT RECNO() as [SLNO],phone_no,trunk_no as [Trunk],dt as [Date_and_Time],called_no as  [Called_No],city_name,durn as [Dum],equ_call as [Pulse],call_amt as [Call_Amt]  FROM ";
        }
        else
        {
            SQLString = "SELECT RECNO() as [SLNO],phone_no,trunk_no as [Trunk],dt as [Date_and_Time],called_no as  [Called_No],city_name,durn as [Dum],equ_call as [Pulse],call_amt as [Call_Amt]  FROM ";        
        }
        // The selected radio button picks which table the FROM clause reads.
        if (rbtincoming.Checked == true)
        {
            SQLString += "data\\incoming";
        }
        else if (rbtOutgoing.Checked == true)
        {
            SQLString += "data\\outgoing";
        }
        if (phoneNumber.Text.Trim() != "" && phoneNumber.Text != null)
        {
            frm = frm + " and called_no='" + phoneNumber.Text.Trim().Replace("'", "") + "'";
        }
        if (frmDate.Text.Trim() != "" && frmDate.Text != null)
        {
            frm = frm + " and date >= ctod('" + FunctionClassObj.ConvertMdy(frmDate.Text.Trim().Replace("'", "")) + "')";
        }
        else
        {
            // Dates are mandatory only for user "1". Other users may leave them blank, which
            // leaves that side of the date range open.
            if (Convert.ToString(Session["UserId"]) == "1")
            {
                noRecordMsg.Text = "Please enter from date.";
                return SQLString = "";
            }
        }
        if (ToDate.Text.Trim() != "" && ToDate.Text != null)
        {
            frm = frm + " and date <= ctod('" + FunctionClassObj.ConvertMdy(ToDate.Text.Trim().Replace("'", "")) + "')";
        }
        else
        {
            if (Convert.ToString(Session["UserId"]) == "1")
            {
                noRecordMsg.Text = "Please enter to date.";
                return SQLString = "";
            }
        }
        if (frm != "" && frm != null)
        {
            SQLString = SQLString + frm;
        }
        if (SQLString != "" && SQLString != null)
        {
            return SQLString;
        }
        else
        {
            return SQLString = "";
        }
    }

    /// <summary>
    /// Paging re-runs the whole query and rebinds at the new index, because the data is not kept
    /// between requests.
    /// </summary>
    protected void gvData_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gvData.PageIndex = e.NewPageIndex;
        LoadGridData();
    }


    protected void btnReset_Click(object sender, EventArgs e)
    {
        frmDate.Text = "";
        ToDate.Text = "";
        phoneNumber.Text = "";
        // Reset restores outgoing as the default call direction.
        rbtOutgoing.Checked = true;
        rbtincoming.Checked = false;
        gvPanel.Visible = false;
        noRecordMsg.Text = "";
        txtExtensionFrm.Text = "";
        txtExtensionTo.Text = "";
    }

    protected void printExcel_Click(object sender, EventArgs e)
    {
        DataTable dt1 = new DataTable();

        if (filterData() != "" && filterData() != null)
        {
            dt1 = FunctionClassObj.ODBCGetData(filterData());
        }

        if (dt1.Rows.Count > 0)
        {
            // Paging is switched off before binding so the export holds every matching row, not
            // just one page of 200.
            gvData.AllowPaging = false;
            gvData.DataSource = dt1;
            gvData.DataBind();

            ExportData(gvData, "CallReport.xls", "Excel");
        }
        else
        { 
            if (noRecordMsg.Text == "")
            {
                noRecordMsg.Text = "No Record Found.";
            }

        }
    }
}
