/*
 * Shows when the software was last updated, as read from the Company table, and lets only the
 * admin user stamp a new update after entering the Admin password. On the first request, Page_Load
 * sends users without a session to the login message page. Otherwise it fills the labels and opens
 * the first popup. btnOk_Click opens the password popup, and btnConfirmOk_Click checks the
 * password and writes the new timestamp. Every outcome, including success, is reported through the
 * ShowError panel and the ErrorMessage label.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class Updates : System.Web.UI.Page
{
    FunctionClass FunctionClassObj = new FunctionClass();
    DataTable dtTemp = new DataTable();
    /// <summary>
    /// Static, so it is set once when the class is first used and is shared by every request until
    /// the application restarts; hh is a 12-hour clock with no AM/PM marker.
    /// </summary>
    private static string Last_Update_Date = DateTime.Now.ToString("dd MMMM yyyy hh:mm:ss:fff");


    protected void Page_Load(object sender, EventArgs e)
    {

        try
        {
            // Cleared on every request so that a message from an earlier postback does not stay
            // visible.
            ShowError.Visible = false;
            ErrorMessage.Text = string.Empty;

            if (!IsPostBack)
            {
                if (Session["UserId"] == null)
                {
                    Server.Transfer("~/LoginMessage.aspx", false);
                }


                // SQL Server style 13 formats the date as day, month name, year and a 24-hour time
                // with milliseconds; the labels stay unchanged when Company has no rows.
                dtTemp = FunctionClassObj.GetData("SELECT TOP 1 Convert(varchar,Last_Updated_On,13),Updated_By FROM Company");
                if (dtTemp.Rows.Count > 0)
                {
                    lblUpdatedOn.Text = dtTemp.Rows[0][0].ToString();
                    lblUpdatedBy.Text = dtTemp.Rows[0][1].ToString();
                    lblUpdate.Text = Last_Update_Date;
                }
                ModalPopupExtender1.Show();
            }
        }
        catch (Exception ex)
        {
            ShowError.Visible = true;
            ErrorMessage.Text = "Error : " + ex.Message;
        }
    }

    protected void btnOk_Click(object sender, EventArgs e)
    {
        // Convert.ToString turns a missing UserName into an empty string, so that case falls to
        // the else branch.
        if (Convert.ToString(Session["UserName"]).ToLower().Equals("admin"))
        {
            Modalpopupextender2.Show();
        }
        else
        {
            DisplayMessage("Only Admin can update software.");
        }
    }
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("~/Home.aspx");
    }

    protected void btnConfirmOk_Click(object sender, EventArgs e)
    {
        try
        {
            // Succeeds only when the Admin row's User_Id equals 1 and its password, decrypted with
            // the configured passphrase, matches the trimmed input with single quotes removed.
            if (this.FunctionClassObj.ExecuteScalar("SELECT User_Id FROM User_Master WHERE Login_Id = 'Admin' AND CONVERT(Varchar(30),DECRYPTBYPASSPHRASE(@passphrase,Login_Password)) = @password", "@passphrase", System.Configuration.ConfigurationManager.AppSettings["PasswordPassphrase"], "@password", Admin_Password.Text.Trim().Replace("'", "")) == 1)
            {
                System.Threading.Thread.Sleep(1000);

                // When the column is absent nothing is written, but success is still reported.
                if (this.FunctionClassObj.IsColumnExist("Company", "Last_Updated_On") == true)
                {
                    // There is no WHERE clause, so every Company row gets the same time and user.
                    this.FunctionClassObj.ExecuteCommand("UPDATE Company SET Last_Updated_On = GETDATE(),Updated_By = '" + Session["UserName"].ToString().Replace("'", "''") + "'");
                }

                ShowError.Visible = true;
                ErrorMessage.Text = " Software Updated Successfully !! Now Please Close Your Browser and Re-Login.";

            }
            else
            {
                DisplayMessage("Invalid Password.Unable to update software.");
            }

        }
        catch (Exception ex)
        {
            ShowError.Visible = true;
            ErrorMessage.Text = "Error : " + ex.Message;
        }
    }

    public void DisplayMessage(string msg)
    {
        ShowError.Visible = true;
        ErrorMessage.Text = msg;
    }

    protected bool isMenuExist(string Form_Url)
    {
        bool isExist = true;

        try
        {
            // Any result of 0 or less counts as absent.
            if (this.FunctionClassObj.ExecuteScalar("SELECT Form_Id from Menu_Master WHERE Form_Url = '" + Form_Url.Replace("'", "''") + "'") > 0)
            {
                isExist = true;
            }
            else
            {
                isExist = false;
            }
        }
        catch
        {
            // A failed query counts as existing, so InsertIntoMenu then skips the insert.
            isExist = true;
        }

        return isExist;
    }

    protected void InsertIntoMenu(string Form_Url, string Menu_Name, string Menu_Type, int Order_No, int Sub_Menu_Type, int RegisteredModule, string LeftIconPath)
    {
        if (this.isMenuExist(Form_Url) == false)
        {
            // RegisteredModule is stored in the Show_In_Menu column.
            this.FunctionClassObj.ExecuteCommand("INSERT INTO Menu_Master (Form_Url,Menu_Name,Menu_Type,Order_No,Sub_Menu_Type,Show_In_Menu,Left_Icon_Path) Values('"+Form_Url.Replace("'", "''")+"','"+Menu_Name.Replace("'", "''")+"','"+Menu_Type.Replace("'", "''")+"',"+Order_No+","+Sub_Menu_Type+","+RegisteredModule+",'"+LeftIconPath.Replace("'", "''")+"')");
        }
    }

}
