/*
 * Lets the signed-in user view and edit the phone and email held in the fax and E_mail columns of
 * their company's mast table. Page_Load fills both boxes on first load, and btnUpdate_Click writes
 * them back, re-reads the row and copies the stored values into session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class Bill_Management_MyProfile : MyDataPage, System.Web.SessionState.IRequiresSessionState
{
    protected Label lblPhoneNo;
    protected TextBox txtPhoneNo;
    protected Label lblEmailId;
    protected TextBox txtEmailId;
    protected Button btnUpdate;

    private string TableName;
    private DataTable dt = new DataTable();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Filling only on first load keeps the user's edits from being overwritten before
        // btnUpdate_Click reads them.
        if (!IsPostBack)
        {
            TableName = Session["Current_Comp_code"].ToString() + "\\" + "mast";

            dt = FunctionClassObj.ODBCGetData("SELECT fax,E_mail FROM " + TableName + " WHERE user_id='" + Session["UserID"].ToString().Trim().Replace("'", string.Empty) + "'");
            if (dt.Rows.Count > 0)
            {
                txtPhoneNo.Text = dt.Rows[0]["fax"].ToString().Trim();
                txtEmailId.Text = dt.Rows[0]["E_mail"].ToString().Trim();
            }
        }
    }
    protected void btnUpdate_Click(object sender, EventArgs e)
    {
        // Runs if either box has text; the check is on untrimmed text, so a spaces-only entry
        // passes and is saved as empty.
        if (txtPhoneNo.Text != "" || txtEmailId.Text != "")
        {
            // Rebuilt here because field values don't survive between requests; company code C01
            // gives C01\mast.
            TableName = Session["Current_Comp_code"].ToString() + "\\" + "mast";
            // Single quotes are stripped from each value before it is concatenated, so O'Neil is
            // stored as ONeil.
            FunctionClassObj.ODBCExecuteCommand("Update " + TableName + " set fax='" + txtPhoneNo.Text.Trim().Replace("'", string.Empty) + "' , E_mail='" + txtEmailId.Text.Trim().Replace("'", string.Empty) + "' WHERE user_id='" + Session["UserID"].ToString().Trim().Replace("'", string.Empty) + "'");
            DisplayMessage("Record updated sucessfully.");
            dt = FunctionClassObj.ODBCGetData("SELECT fax,E_mail FROM " + TableName + " WHERE user_id='" + Session["UserID"].ToString().Trim().Replace("'", string.Empty) + "'");
            if (dt.Rows.Count > 0)
            {
                txtPhoneNo.Text = dt.Rows[0]["fax"].ToString().Trim();
                txtEmailId.Text = dt.Rows[0]["E_mail"].ToString().Trim();
                // A stored fax of 9876543210 becomes the session value 919876543210.
                Session["UserMobileNumber"] = "91" + dt.Rows[0]["fax"].ToString().Trim();
                Session["UserEmailID"] = dt.Rows[0]["E_mail"].ToString().Trim();
            }
        }
    }
}
