/*
 * Code-behind for a complaint entry page that stores a complaint in the data\comp table and
 * notifies the complainant. Page_Load fills the complaint-type list and shows extra controls only
 * to user "1", who files complaints on behalf of an extension number. The other users file under
 * their own UserId. After a successful insert, one of two SendEmail/SendSMS pairs builds messages
 * from Company settings and reports failures through lblCMsg. The print handlers put a complaint
 * register DataTable in Session["Print_dtComplaintRegister"] and open PreviewReport.aspx to show
 * it.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Bill_Management_ComplaintEntry : System.Web.UI.Page
{
    /// <summary>
    /// Shared helper for the ODBC and SQL queries, the mail sending and the SMS sending.
    /// </summary>
    FunctionClass FunctionClassObj = new FunctionClass();
    /// <summary>
    /// Scratch table shared by the handlers and send methods; each SendEmail/SendSMS call replaces
    /// its contents with Company rows.
    /// </summary>
    DataTable dtTemp = new DataTable();
    // Complaint numbers are the highest number + 1: one submission at a time reads and uses it.
    static readonly object ComplaintNumberLock = new object();
    /// <summary>
    /// Sets up the page only on the first request; on postbacks the dropdown and visibility
    /// settings persist through view state.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack == false)
        {
            // Both ClientID and Current_Comp_code must be present before the form is prepared;
            // without them the page is not set up.
            if (Session["ClientID"] != null && Session["ClientID"].ToString() != ""
                && Session["Current_Comp_code"] != "" && Session["Current_Comp_code"] != null) 
            {
                lblComplaintType.Text = "Complaint Type";
                lblCMsg.Text = "";
                // Values come from comp_code and texts from comp_type; btnEntryComplaint_Click
                // later treats a value of "--Select--" as no selection.
                FunctionClassObj.ODBCBindDropDown(ref ddlCType, "SELECT comp_code,comp_type from data\\comp_type");
                // Only user "1" can type an extension number and see the Pending report button;
                // everyone else files under their own UserId.
                if (Convert.ToString(Session["UserId"]) == "1")
                {
                    lblExtensionNo.Visible = true;
                    txtExtensionNo.Visible = true;
                    Pending.Visible = true;
                }
                else
                {
                    lblExtensionNo.Visible = false;
                    txtExtensionNo.Visible = false;
                    Pending.Visible = false;
                }
            }

            else
            {
                // When the session is incomplete, users other than "1" are sent to the login page;
                // user "1" stays on the page without the form being set up.
                if (Convert.ToString(Session["UserId"]).Trim() != "1")
                {
                    Response.Redirect("~//Login.aspx");
                }
            } 
        }
    }
    protected void btnEntryComplaint_Click(object sender, EventArgs e)
    {
        // Hiding the button blocks a second click while this request runs; each normal exit path
        // below makes it visible again.
        btnEntryComplaint.Visible = false;
        lblCMsg.Text = "";
        DataTable dt = new DataTable();
        if (ddlCType.SelectedValue != "--Select--")
        {
            if (txtComplaint.Text != "")
            {
                // The static lock keeps the read of the next number and the insert together, so
                // two submissions in this application process cannot get the same sl_no.
                lock (ComplaintNumberLock)
                {
                    // NVL turns the max of an empty table into 0, so the first complaint is
                    // numbered 1; if the highest sl_no is 41, the next one is 42.
                    dt = FunctionClassObj.ODBCGetData("SELECT NVL(max(sl_no),0)+1 max_complaint_no FROM data\\comp");
                    if (dt.Rows.Count > 0)
                    {
                        string strInsertQuery;
                        int intRowAffected;
                        // For user "1", phone_no holds the typed extension number; for everyone
                        // else it holds their UserId, which Print_Click later filters on.
                        if (Convert.ToString(Session["UserId"]) == "1")
                        {
                            if (txtExtensionNo.Text != "")
                            {
                                strInsertQuery = "INSERT INTO data\\comp (sl_no,dt,phone_no,ac_desc,comp_type,comp_code) VALUES ("
                                            + Convert.ToInt32(dt.Rows[0]["max_complaint_no"]) + ",DATETIME(),'" + txtExtensionNo.Text.Replace("'", "")
                                            + "','" + txtComplaint.Text.Replace("'", "").Trim() + "','" + ddlCType.SelectedItem.Text.Replace("'", "") + "'," + ToSqlNumber(ddlCType.SelectedValue) + ")";
                            }
                            else
                            {
                                // An empty extension ends the request before any insert, so no
                                // complaint number is used.
                                lblCMsg.Text = "Extension number not found.";
                                btnEntryComplaint.Visible = true;
                                return;
                            }
                        }
                        else
                        {
                            strInsertQuery = "INSERT INTO data\\comp (sl_no,dt,phone_no,ac_desc,comp_type,comp_code) VALUES ("
                                            + Convert.ToInt32(dt.Rows[0]["max_complaint_no"]) + ",DATETIME(),'" + Session["Userid"].ToString().Replace("'", "")
                                            + "','" + txtComplaint.Text.Replace("'", "").Trim() + "','" + ddlCType.SelectedItem.Text.Replace("'", "") + "'," + ToSqlNumber(ddlCType.SelectedValue) + ")";
                        }
                        // A return value of -1 is taken as a failed insert: no notification is
                        // sent and the form keeps its text.
                        intRowAffected = FunctionClassObj.ODBCExecuteScalar(strInsertQuery);

                        if (intRowAffected != -1)
                        {
                            // The complaint number is read again from the same row that supplied
                            // the inserted sl_no, so the message matches the stored record.
                            if (Convert.ToString(Session["UserId"]) != "1")
                            {
                                int intComplaintNo = Convert.ToInt32(dt.Rows[0]["max_complaint_no"]);
                                SendEmail(intComplaintNo);
                                SendSMS(intComplaintNo);
                                // Any error text set by SendEmail or SendSMS is already in
                                // lblCMsg, so it is appended after the confirmation rather than
                                // lost.
                                lblCMsg.Text = "Your complaint no. " + Convert.ToString(intComplaintNo) + " regarding " + ddlCType.SelectedItem + " has been received.It will be attend shortly. " + lblCMsg.Text;
                            }
                            else if (txtExtensionNo.Text != "")
                            {
                                // Account details for the extension live in a per-company table
                                // whose name starts with the session's company code.
                                string strMastTable = Session["Current_Comp_code"].ToString() + "\\mast";
                                dtTemp = FunctionClassObj.ODBCGetData("SELECT user_id,fax,E_mail FROM " + strMastTable + " WHERE user_id='" + txtExtensionNo.Text.Trim().Replace("'", "") + "'");
                                // If no account matches the extension, the complaint stays saved
                                // but no notification or confirmation is shown; the form is still
                                // cleared.
                                if (dtTemp.Rows.Count > 0)
                                {
                                    string strUserId;
                                    string strMobileNo;
                                    string strEmailId;
                                    int intComplaintNo;
                                    // These values are copied out before SendEmail runs, because
                                    // SendEmail overwrites dtTemp with Company rows.
                                    strUserId = dtTemp.Rows[0]["user_id"].ToString();
                                    // The fax column is what gets passed as the mobile number for
                                    // the SMS.
                                    strMobileNo = dtTemp.Rows[0]["fax"].ToString();
                                    strEmailId = dtTemp.Rows[0]["E_mail"].ToString();
                                    intComplaintNo = Convert.ToInt32(dt.Rows[0]["max_complaint_no"]);
                                    SendEmail(intComplaintNo, strUserId, strMobileNo, strEmailId);
                                    SendSMS(intComplaintNo, strUserId, strMobileNo, strEmailId);
                                    lblCMsg.Text = "Complaint no. " + Convert.ToString(intComplaintNo)
                                                   + " regarding " + ddlCType.SelectedItem + " has been successfully registered for "
                                                   + txtExtensionNo.Text + ". " + lblCMsg.Text;
                                }
                            }
                            // Clearing the form only after success leaves the entered text in
                            // place when the insert fails.
                            txtComplaint.Text = "";
                            ddlCType.SelectedValue = "--Select--";
                            btnEntryComplaint.Visible = true;
                        }
                    }
                }
            }
            else
            {
                lblCMsg.Text = "Please enter the complaint";
            }
            btnEntryComplaint.Visible = true;
        }
        else
        {
            lblCMsg.Text = "Please select the complaint type";
            btnEntryComplaint.Visible = true;
        }
    }
    /// <summary>
    /// Normalises the selected type code into an invariant-culture number before it is put into the
    /// SQL text. For example, " 12 " becomes "12" and "1,000" becomes "1000". Text that is not a
    /// number throws FormatException, so no insert is built.
    /// </summary>
    private static string ToSqlNumber(string value)
    {
        return decimal.Parse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Builds the complaint register for PreviewReport.aspx and clears the other print keys first,
    /// so that page receives only this table.
    /// </summary>
    protected void Print_Click(object sender, EventArgs e)
    {
        if (Session["ClientID"] != null)
        {
            string strQuery;
            DataTable dt = new DataTable();
            Session["Print_LedgerDt"] = null;
            Session["Print_BillDt"] = null;
            if (Convert.ToString(Session["UserId"]) == "1")
            {
                // Both Status literals are seven characters long; an empty rep_dt means the
                // complaint has not been repaired yet.
                strQuery = "SELECT RECNO() as [SlNo],Sl_no CompNo,dt Date,Phone_no Phone_no,Ac_desc Party_Name,comp_type CompaintType,Line_man LineMan,IIF(EMPTY(rep_dt),'Pending','Ok     ') Status,rep_dt  RepairDate FROM data\\comp";
            }
            else
            {
                string[] strArrUserName = Session["AccountName"].ToString().Split('-');
                // Users other than "1" see only their own rows, which match because their
                // complaints were stored with phone_no set to their UserId.
                strQuery = "SELECT RECNO() as [SlNo],Sl_no CompNo,dt Date,Phone_no Phone_no,Ac_desc Party_Name,comp_type CompaintType,Line_man LineMan,IIF(EMPTY(rep_dt),'Pending','Ok     ') Status,rep_dt  RepairDate FROM data\\comp where Phone_no='" + Session["UserId"].ToString().Replace("'", "") + "'";
            }
            dt = FunctionClassObj.ODBCGetData(strQuery);
            if (dt.Rows.Count > 0 && Session["ClientID"] != null)
            {
                Session["Print_dtComplaintRegister"] = dt;
                // The popup opens only when rows exist; an empty result clears the session key and
                // opens nothing.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "", "window.open('PreviewReport.aspx','Report','channelmode=yes,resizable=yes,titlebar=no,scrollbars=yes')", true);
            }
            else
            {
                Session["Print_dtComplaintRegister"] = null;
            }
        }
    }
    /// <summary>
    /// Same register as Print_Click, limited to rows without a repair date, and produced only for
    /// user "1".
    /// </summary>
    protected void Pending_Click(object sender, EventArgs e)
    {
        if (Session["ClientID"] != null)
        {
            string strQuery;
            DataTable dt = new DataTable();
            Session["Print_LedgerDt"] = null;
            Session["Print_BillDt"] = null;
            if (Convert.ToString(Session["UserId"]) == "1")
            {
                strQuery = "SELECT RECNO() as [SlNo],Sl_no CompNo,dt Date,Phone_no Phone_no,Ac_desc Party_Name,comp_type CompaintType,Line_man LineMan,IIF(EMPTY(rep_dt),'Pending','Ok     ') Status,rep_dt  RepairDate FROM data\\comp where EMPTY(rep_dt)";
                dt = FunctionClassObj.ODBCGetData(strQuery);
                if (dt.Rows.Count > 0 && Session["ClientID"] != null)
                {
                    Session["Print_dtComplaintRegister"] = dt;
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "", "window.open('PreviewReport.aspx','Report','channelmode=yes,resizable=yes,titlebar=no,scrollbars=yes')", true);
                }
                else
                {
                    Session["Print_dtComplaintRegister"] = null;
                }
            }
        }
    }
    /// <summary>
    /// Emails the logged-in user about complaint cno; it does nothing when the session holds no
    /// email address.
    /// </summary>
    protected void SendEmail(int cno)
    {
        try
        {
            if (Session["UserEmailID"] != null)
            {
                // Mail settings come from the first Company row; if there is none, the row access
                // throws and the catch shows the exception text.
                dtTemp = FunctionClassObj.GetData("SELECT Company_EMailId,EMail_Server,EMail_Password,SMTP_Port,Enable_SSl, Company_Logo FROM Company");
                string strSubject = "Complaint received against No: " + cno.ToString().Trim();
                string strMsg = "Dear " + Session["UserId"].ToString().Trim() + ", \n Your complaint no. " + cno.ToString().Trim() + " regarding "
                                + ddlCType.SelectedItem.ToString().Trim() + " has been received.It will be attend shortly.\n Thanks \n Example Cable Services "
                                + " \n (All complaints are solved on best effort basis min. of 24 working hour and your presence at home in "
                                + " office timing is necessary)";
                // HtmlDecode turns any entities in the dropdown text back into characters; the \n
                // breaks are then converted to the platform newline.
                strMsg = Server.HtmlDecode(strMsg);

                strMsg = strMsg.Replace("\n", Environment.NewLine);
                string msg = FunctionClassObj.SendMail(Session["UserEmailID"].ToString().Trim().Replace("'", ""),
                            dtTemp.Rows[0]["Company_EMailId"].ToString(), strSubject,
                            strMsg, dtTemp.Rows[0]["EMail_Server"].ToString(), true,
                            dtTemp.Rows[0]["Company_EMailId"].ToString(),
                            dtTemp.Rows[0]["EMail_Password"].ToString(),
                            dtTemp.Rows[0]["SMTP_Port"].ToString(),
                            Convert.ToBoolean(dtTemp.Rows[0]["Enable_SSL"].ToString()));

                // Success is recognised only by this exact reply text; any other reply from
                // SendMail is shown to the user.
                if (msg != "E-Mail has been sent successfully.")
                {
                    lblCMsg.Text = msg;
                }
            }
        }
        catch (Exception ex)
        {
            lblCMsg.Text = ex.Message;
        }
    }
    /// <summary>
    /// Sends the Company SMS template to the session's mobile number; without a stored number it
    /// only asks the user to update their profile.
    /// </summary>
    protected void SendSMS(int cno)
    {
        try
        {
            if (Session["UserMobileNumber"] != null)
            {
                dtTemp = FunctionClassObj.GetData("select Authentication_String,isnull(sms_complaint_entry,'') sms_complaint_entry from Company");
                if (dtTemp.Rows.Count > 0)
                {
                    // The template comes from Company.sms_complaint_entry, with quotes removed;
                    // isnull makes a missing template an empty string, which then sends an empty
                    // message.
                    string strMsg = dtTemp.Rows[0]["sms_complaint_entry"].ToString().Trim().Replace("'", "");
                    // Placeholders are matched without regard to case. For example, "Dear
                    // ##USER##, no ##ComNo##" with user A12 and cno 42 becomes "Dear A12, no 42".
                    if (strMsg.ToLower().Contains("##user##"))
                    {
                        // An evaluator lambda is used so the inserted text is taken literally; a
                        // plain replacement string would treat "$" sequences as substitution
                        // codes.
                        strMsg = Regex.Replace(strMsg, "##user##", m => Session["UserId"].ToString().Trim(), RegexOptions.IgnoreCase);
                    }
                    if (strMsg.ToLower().Contains("##comno##"))
                    {
                        strMsg = Regex.Replace(strMsg, "##comno##", m => cno.ToString().Trim(), RegexOptions.IgnoreCase);
                    }
                    if (strMsg.ToLower().Contains("##comphead##"))
                    {
                        strMsg = Regex.Replace(strMsg, "##comphead##", m => ddlCType.SelectedItem.ToString().Trim(), RegexOptions.IgnoreCase);
                    }

                    // The filled-in message is HTML-encoded before it is handed to the SMS helper
                    // along with the Company authentication string.
                    string msg = FunctionClassObj.SendSMS(dtTemp.Rows[0]["Authentication_String"].ToString().Trim().Replace("'", ""),
                             Session["UserMobileNumber"].ToString(), Server.HtmlEncode(strMsg));
                    // Any reply that does not contain "Message Submitted" is treated as a failure
                    // and shown in lblCMsg.
                    if (!msg.Contains("Message Submitted"))
                    {
                        lblCMsg.Text = msg;
                    }
                }
            }
            else
            {
                lblCMsg.Text = "Please update your moblie number in My Profile.";
            }
        }
        catch (Exception ex)
        {
            lblCMsg.Text = ex.Message;
        }
    }
    /// <summary>
    /// Same email as the session-based overload, but addressed to an account found by extension
    /// number, using that account's user id in the greeting.
    /// </summary>
    protected void SendEmail(int cno, string uid, string mno, string email)
    {
        try
        {
            // This checks only for null; the value read from the mast row is a string, so an empty
            // address still reaches SendMail.
            if (email != null)
            {
                dtTemp = FunctionClassObj.GetData("SELECT Company_EMailId,EMail_Server,EMail_Password,SMTP_Port,Enable_SSl, Company_Logo FROM Company");
                string strSubject = "Complaint received against No: " + cno.ToString().Trim();
                string strMsg = "Dear " + uid.Trim() + ", \n Your complaint no. " + cno.ToString().Trim() + " regarding "
                                + ddlCType.SelectedItem.ToString().Trim() + " has been received.It will be attend shortly.\n Thanks \n Example Cable Services "
                                + " \n (All complaints are solved on best effort basis min. of 24 working hour and your presence at home in "
                                + " office timing is necessary)";
                strMsg = Server.HtmlDecode(strMsg);

                strMsg = strMsg.Replace("\n", Environment.NewLine);
                string msg = FunctionClassObj.SendMail(email.Trim().Replace("'", ""),
                            dtTemp.Rows[0]["Company_EMailId"].ToString(), strSubject,
                            strMsg, dtTemp.Rows[0]["EMail_Server"].ToString(), true,
                            dtTemp.Rows[0]["Company_EMailId"].ToString(),
                            dtTemp.Rows[0]["EMail_Password"].ToString(),
                            dtTemp.Rows[0]["SMTP_Port"].ToString(),
                            Convert.ToBoolean(dtTemp.Rows[0]["Enable_SSL"].ToString()));

                if (msg != "E-Mail has been sent successfully.")
                {
                    lblCMsg.Text = msg;
                }
            }
        }
        catch (Exception ex)
        {
            lblCMsg.Text = ex.Message;
        }
    }
    /// <summary>
    /// Same SMS as the session-based overload, but sent to mno with uid in place of ##user##; the
    /// email argument is not used here.
    /// </summary>
    protected void SendSMS(int cno, string uid, string mno, string email)
    {
        try
        {
            if (mno != null)
            {
                dtTemp = FunctionClassObj.GetData("select Authentication_String,isnull(sms_complaint_entry,'') sms_complaint_entry from Company");
                if (dtTemp.Rows.Count > 0)
                {
                    string strMsg = dtTemp.Rows[0]["sms_complaint_entry"].ToString().Trim().Replace("'", "");
                    if (strMsg.ToLower().Contains("##user##"))
                    {
                        strMsg = Regex.Replace(strMsg, "##user##", m => uid.Trim(), RegexOptions.IgnoreCase);
                    }
                    if (strMsg.ToLower().Contains("##comno##"))
                    {
                        strMsg = Regex.Replace(strMsg, "##comno##", m => cno.ToString().Trim(), RegexOptions.IgnoreCase);
                    }
                    if (strMsg.ToLower().Contains("##comphead##"))
                    {
                        strMsg = Regex.Replace(strMsg, "##comphead##", m => ddlCType.SelectedItem.ToString().Trim(), RegexOptions.IgnoreCase);
                    }
                    string msg = FunctionClassObj.SendSMS(dtTemp.Rows[0]["Authentication_String"].ToString().Trim().Replace("'", ""),
                             mno, Server.HtmlEncode(strMsg));
                    if (!msg.Contains("Message Submitted"))
                    {
                        lblCMsg.Text = msg;
                    }
                }
            }
            else
            {
                // The same profile prompt is shown even though the number here came from the
                // extension's account row.
                lblCMsg.Text = "Please update your moblie number in My Profile.";
            }
        }
        catch (Exception ex)
        {
            lblCMsg.Text = ex.Message;
        }
    }
}
