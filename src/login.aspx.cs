/*
 * Checks a user's login against two stores and starts a forms-authenticated session. On the first
 * request it fills the page title, company label and logo. On login it reads the default company
 * code and financial year over ODBC into session. It then tries the User_Master table, comparing
 * the decrypted stored password in code. If no active row matches, it falls back to that company's
 * mast table, which also puts contact details into session.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;


public partial class login : MyDataPage, System.Web.SessionState.IRequiresSessionState
{
    #region Page Events

    protected void Page_Load(object sender, EventArgs e)
    {
        // Pressing Enter in either textbox submits through the Login button.
        Page.Form.DefaultButton = Login.UniqueID;
        UserName.Focus();

        // Runs only on the first request, so the title and logo lookups are not repeated on each
        // postback.
        if (!IsPostBack)
        {
            Title = LblCompanyName.Text = FunctionClassObj.getSWTitle();
            Company_Logo.ImageUrl = FunctionClassObj.ExecuteScalarString("SELECT TOP 1 Company_Logo FROM Company");
        }
    }

    #endregion

    protected void AdminLogin_Click(object sender, EventArgs e)
    {
        try
        {
            // Sorting descending makes Rows[0] the highest comp_code among the matching rows. An
            // empty result stops the login before any user is checked.
            DataTable dtTemp2 = FunctionClassObj.ODBCGetData("SELECT comp_code,fin_year FROM data\\company WHERE defa_comp = .t. order BY comp_code desc");
            if (dtTemp2.Rows.Count > 0)
            {
                Session["Current_Comp_code"] = dtTemp2.Rows[0]["comp_code"].ToString();
                Session["Current_fin_year"] = dtTemp2.Rows[0]["fin_year"].ToString();
            }
            else
            {
                ErrorMessage.Text = "Please verify your Current Year Company Code with admin then login!!";
                return;
            }
            // Apostrophes are stripped from the login id before it is bound. The Password column
            // comes back decrypted with the configured passphrase.
            dtTemp = FunctionClassObj.GetData("SELECT Login_Id,User_Id,User_Name,CONVERT(Varchar(30),DECRYPTBYPASSPHRASE(@passphrase,Login_Password)) Password,User_Type FROM User_Master WHERE User_Status = 'Active' AND Login_Id = @loginId", "@passphrase", System.Configuration.ConfigurationManager.AppSettings["PasswordPassphrase"], "@loginId", UserName.Text.Trim().Replace("'", ""));
            if (dtTemp.Rows.Count > 0)
            {
                // This is an exact, case-sensitive comparison against the untrimmed textbox. A
                // known login with a wrong password returns here and never reaches the mast
                // fallback.
                if (dtTemp.Rows[0]["Password"].ToString() != Password.Text)
                {
                    DisplayMessage("Invalid User Name or Password !!");
                    return;
                }

                Session["UserId"] = dtTemp.Rows[0]["User_Id"].ToString();
                Session["UserName"] = UserName.Text.Trim().Replace("'", "");
                Session["ClientID"] = dtTemp.Rows[0]["User_Id"].ToString();
                // Passing false makes the authentication cookie non-persistent. The explicit
                // redirect after it sends the user to Default.aspx.
                FormsAuthentication.RedirectFromLoginPage(dtTemp.Rows[0]["User_Name"].ToString().Trim().Replace("'", ""), false);
                Response.Redirect("~/Default.aspx", false);
            }
            else
            {
                // Repeats the company lookup from the top of the handler and overwrites the same
                // two session keys.
                dtTemp2 = FunctionClassObj.ODBCGetData("SELECT comp_code,fin_year FROM data\\company WHERE defa_comp = .t. order BY comp_code desc");
                if (dtTemp2.Rows.Count > 0)
                {
                    Session["Current_Comp_code"] = dtTemp2.Rows[0]["comp_code"].ToString();
                    Session["Current_fin_year"] = dtTemp2.Rows[0]["fin_year"].ToString();
                }
                else
                {
                    DisplayMessage("Please verify your Current Year Company Code with admin then login!!");
                    return;
                }

                DataTable DtUser = new DataTable();
                // Both fields must be non-empty after trimming and removing quotes; otherwise
                // nothing is shown.
                if (UserName.Text.Trim().Replace("'", "") != "" && Password.Text.Trim().Replace("'", "") != "")
                {
                    // The table path is built from the session company code. For example, code 001
                    // gives 001\mast.
                    string SessComp_Master = Session["Current_Comp_code"].ToString() + "\\mast";
                    // Both values are trimmed and stripped of apostrophes before being joined into
                    // the query text.
                    DtUser = FunctionClassObj.ODBCGetData("SELECT user_id,ac_desc,fax,E_mail,Ac_add1 FROM " + SessComp_Master + " WHERE user_id='" + UserName.Text.Trim().Replace("'", "") + "' and password='" + Password.Text.Trim().Replace("'", "") + "'");

                    if (DtUser.Rows.Count > 0)
                    {
                        Session["UserId"] = DtUser.Rows[0]["user_id"].ToString().Trim();
                        Session["UserName"] = DtUser.Rows[0]["user_id"].ToString().Trim();
                        Session["ClientID"] = DtUser.Rows[0]["user_id"].ToString().Trim();
                        Session["AccountName"] = DtUser.Rows[0]["ac_desc"].ToString().Trim();
                        // The stored fax value gets a 91 prefix, so 12345 becomes 9112345.
                        Session["UserMobileNumber"] = "91" + DtUser.Rows[0]["fax"].ToString().Trim();
                        Session["UserEmailID"] = DtUser.Rows[0]["E_mail"].ToString().Trim();
                        Session["UserAddress"] = DtUser.Rows[0]["Ac_add1"].ToString().Trim();
                        FormsAuthentication.RedirectFromLoginPage(Session["UserName"].ToString().Trim().Replace("'", ""), false);
                        Response.Redirect("~/Default.aspx", false);
                    }
                    else
                    {
                        // Clears UserId before showing the message and sending the user back to
                        // Login.aspx.
                        Session["UserId"] = "";
                        DisplayMessage("Invalid User Name or Password !!");
                        Response.Redirect("~/Login.aspx", false);
                    }
                }
            }
        }
        catch (Exception Ex)
        {
            // Any exception from the queries or session access is shown in the error panel instead
            // of failing the page.
            ShowError.Visible = true;
            ErrorMessage.Text = "Error : " + Ex.Message;
        }
    }

    protected void DisplayMessage(string msg)
    {
        ShowError.Visible = true;
        ErrorMessage.Text = msg;
    }
}
