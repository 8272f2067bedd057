/*
 * Lets a logged-in user pick one of their bills for the current financial year and opens it in a
 * print preview window. On first load it builds the year's date range from the "Current_fin_year"
 * session value. For users other than "1" it fills the bill list straight away from the company's
 * bill and bill1 tables, filtered by the session account name. User "1" instead enters an
 * extension number; its text-changed handler finds the account in the mast table, saves its name
 * and address in session and fills the same list. Viewing a bill runs a detailed join for the
 * chosen number, stores the rows in session as "Print_BillDt" and opens PreviewReport.aspx.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Script.Serialization;
using System.Web.SessionState;

public class Bill_Management_BillRegister : MyDataPage, IRequiresSessionState
{
    #region "Declaration"
    protected Label lblLedgerFinYearText;
    protected Label lblextno;
    protected TextBox txtExtensionNo;
    protected HtmlTableRow tradmin;
    protected DropDownList ddlBilllst;
    protected Button ViewBill;
    FunctionClass FunctionClassObj = new FunctionClass();
    DataTable dt = new DataTable();
    /// <summary>
    /// These fields hold values only for the current request, because a new page instance serves
    /// each postback, so each handler rebuilds the table names it needs.
    /// </summary>
    string TableName1, TableName2, Bill_Sdate, Bill_Edate;
    string[] LYear;
    int YearS; int YearE;
    string lSDate; string lEdate;
    #endregion

    #region "Page Session Property"

    protected new DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)base.Context.Profile;
        }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)base.Context.ApplicationInstance;
        }
    }

    public ReportMaster Master
    {
        get
        {
            return (ReportMaster)base.Master;
        }
    }

    #endregion
    #region "Page Load Event"

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Page.IsPostBack == false)
        {
            if (Session["UserId"] != null && Session["UserId"].ToString() != "" && Session["Current_Comp_code"] != "" && Session["Current_Comp_code"] != null)
            {
                // Expects two hyphen-separated years that parse as Int16; the range runs from 1
                // April of the first year to 31 March of the second, in dd/MM/yyyy form.
                LYear = Session["Current_fin_year"].ToString().Split('-');
                YearS = Convert.ToInt16(LYear[0]);
                YearE = Convert.ToInt16(LYear[1]);
                lSDate = "01/04/" + YearS.ToString().Trim();
                lEdate = "31/03/" + YearE.ToString().Trim();

                Bill_Sdate = "01/04/" + YearS.ToString().Trim();
                Bill_Edate = "31/03/" + YearE.ToString().Trim();

                lblLedgerFinYearText.Visible = true;
                lblLedgerFinYearText.Text = "From " + lSDate + " To " + lEdate;

                // Table names are the company code plus a backslash and the table name, so each
                // company reads its own bill tables.
                TableName1 = Session["Current_Comp_code"].ToString() + "\\bill";
                TableName2 = Session["Current_Comp_code"].ToString() + "\\bill1";
                
                // User "1" gets an empty bill list here; ExtensionNo_OnTextChanged fills it once
                // an extension number is entered.
                if (Convert.ToString(Session["UserId"]) == "1")
                {
                    lblextno.Visible = true;
                    txtExtensionNo.Visible = true;
                }
                else
                {
                    lblextno.Visible = false;
                    txtExtensionNo.Visible = false;
                    // Apostrophes are stripped from the account name before it goes into the SQL
                    // text. Each list item's value is Bill_no and its text is "Bill No", the
                    // number, and the From and to dates, built with the data source's ALLTRIM, STR
                    // and DTOC functions.
                    FunctionClassObj.ODBCBindDropDown(ref ddlBilllst, "SELECT DISTINCT bill.Bill_no,'Bill No ' + ALLTRIM(STR(bill.Bill_no)) + '  ' + DTOC(From) + '-' + DTOC(to) as aa from " + TableName1 + "," + TableName2 + " where bill.bill_no = bill1.bill_no AND ac_desc = '" + Convert.ToString(Session["AccountName"]).Replace("'", "") + "'");
                }
            }
            else
            {
                // With no usable user or company in session, only user "1" stays on the page.
                if (Convert.ToString(Session["UserId"]).Trim() != "1")
                {
                    Response.Redirect("~//Login.aspx");
                }
            }
        }
    }
    #endregion
    protected void ViewBill_Click(object sender, EventArgs e)
    {
        // User "1" must enter an extension number first, because that is what sets the account
        // name in session.
        if (Convert.ToString(Session["UserId"]) == "1" && txtExtensionNo.Text == "")
        {
            lblLedgerFinYearText.Text = "Extension number not found.";
        }
        else
        {
            if (Session["ClientID"] != null && Session["AccountName"] != null)
            {
                Session["Print_LedgerDt"] = null;
                // At this point dt is still the empty table created with the page, so the session
                // holds an empty table until the query result or null replaces it.
                Session["Print_BillDt"] = dt;
                // The preview URL uses the part after the first hyphen, so the account name is
                // expected to contain one.
                String[] AddAcName = Session["AccountName"].ToString().Split('-');
                int BillNo;
                // Skips the placeholder item and any non-numeric value; since BillNo is an int,
                // the SQL below embeds it as a number.
                if (ddlBilllst.SelectedValue != "--Select--" && int.TryParse(ddlBilllst.SelectedValue, out BillNo))
                {
                    TableName1 = Session["Current_Comp_code"].ToString() + "\\bill";
                    TableName2 = Session["Current_Comp_code"].ToString() + "\\bill1";
                    string SqlStr = "SELECT bill.Bill_no,From,to,Due_date,Bill_dt,bill.slab,amount,phone_no ,bill1.local_pul,bill1.std_pul,bill1.isd_pul,bill1.tot_mtr,bill1.dis_mtr,bill1.curr_mtr,bill1.inter_call,bill1.inc_call,bill1.add_amt,bill1.plan_acall,bill1.plan_call ,bill1.rent + a_rent as MRent,bill1.call_chrg,call_det,cli,bill1.o_charges,bill1.dis,vas1_rem,vas1_amt,vas2_rem,vas2_amt,bill1.tax,bill1.e_cess,bill1.p_comm_amt,bill1.sec + bill1.ins as sec_inc,bill1.amount as CrBillCharges,o_label ,pr_b_amt,pr_pmt,pr_dis,pr_bal,amt_due,amt_due_a,pr_pmt_dt from " + TableName1 + "," + TableName2 + " where bill.bill_no = bill1.bill_no AND ac_desc = '" + Session["AccountName"].ToString().Replace("'", "") + "' and bill.Bill_no=" + BillNo + "";
                    
                    dt = FunctionClassObj.ODBCGetData(SqlStr);
                    // The preview opens only if the bill exists and an address is in session.
                    if (dt.Rows.Count > 0 && Session["UserAddress"] != null)
                    {
                        Session["Print_BillDt"] = dt;
                        // The name is URL-encoded first and then escaped so it is safe inside the
                        // single-quoted JavaScript string.
                        ScriptManager.RegisterClientScriptBlock(Page, GetType(), "", "window.open('PreviewReport.aspx?AccountName=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(AddAcName[1].Trim())) + "','Report','channelmode=yes,resizable=yes,titlebar=no,scrollbars=yes')", true);
                    }
                    else
                    {
                        Session["Print_BillDt"] = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeats Page_Load's date and table setup because field values from the first load are lost
    /// on this postback.
    /// </summary>
    protected void ExtensionNo_OnTextChanged(object sender, EventArgs e)
    {
        LYear = Session["Current_fin_year"].ToString().Split('-');
        YearS = Convert.ToInt16(LYear[0]);
        YearE = Convert.ToInt16(LYear[1]);
        lSDate = "01/04/" + YearS.ToString().Trim();
        lEdate = "31/03/" + YearE.ToString().Trim();

        Bill_Sdate = "01/04/" + YearS.ToString().Trim();
        Bill_Edate = "31/03/" + YearE.ToString().Trim();

        lblLedgerFinYearText.Visible = true;
        lblLedgerFinYearText.Text = "From " + lSDate + " To " + lEdate;

        TableName1 = Session["Current_Comp_code"].ToString() + "\\bill";
        TableName2 = Session["Current_Comp_code"].ToString() + "\\bill1";

        if (Convert.ToString(Session["UserId"]) == "1")
        {
            string MastTable = Session["Current_Comp_code"].ToString() + "\\mast";
            // Looks up the account whose user_id equals the entered extension, with apostrophes
            // removed, and takes its name and first address line.
            string CheckData = "SELECT ac_desc,Ac_add1 FROM " + MastTable + " WHERE user_id='" + txtExtensionNo.Text.Trim().Replace("'", "") + "'";
            dt = FunctionClassObj.ODBCGetData(CheckData);
            if (dt.Rows.Count > 0)
            {
                string AccountName = dt.Rows[0]["ac_desc"].ToString().Trim();
                // Replacing the session account name makes later bill views and the list below use
                // this extension's account.
                Session["AccountName"] = dt.Rows[0]["ac_desc"].ToString().Trim();
                Session["UserAddress"] = dt.Rows[0]["Ac_add1"].ToString().Trim();
                

                FunctionClassObj.ODBCBindDropDown(ref ddlBilllst, "SELECT DISTINCT bill.Bill_no,'Bill No ' + ALLTRIM(STR(bill.Bill_no)) + '  ' + DTOC(From) + '-' + DTOC(to) as aa from " + TableName1 + "," + TableName2 + " where bill.bill_no = bill1.bill_no AND ac_desc = '" + AccountName.Trim().Replace("'", "") + "'");

            }
            else
            {
                // The list is left unchanged, and ViewBill_Click shows the same message when the
                // box is empty.
                lblLedgerFinYearText.Text = "Extension number not found.";
            }
        }

    }
}
