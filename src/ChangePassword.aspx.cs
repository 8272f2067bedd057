/*
 * Lets the signed-in user change their password. The stored password is decrypted in SQL with the
 * configured passphrase and compared with the typed current one. When the new and confirmation
 * boxes agree and are not empty, the new password is stored, encrypted with the same passphrase.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web.UI.WebControls;

public class ChangePassword : MyDataPage
{
    protected TextBox txtCurrentPassword;
    protected TextBox txtNewPassword;
    protected TextBox txtConfirmPassword;
    protected Button btnChange;
    protected Label lblMessage;

    protected void Page_Load(object sender, EventArgs e)
    {
        Title = FunctionClassObj.getSWTitle();
    }

    protected void btnChange_Click(object sender, EventArgs e)
    {
        int userId;
        // TryParse leaves userId at 0 when the session holds no numeric UserId.
        int.TryParse(Convert.ToString(Session["UserId"]), out userId);
        DataTable dt = FunctionClassObj.GetData("SELECT CONVERT(Varchar(30),DECRYPTBYPASSPHRASE(@passphrase,Login_Password)) FROM User_Master WHERE User_Id = @id", "@passphrase", ConfigurationManager.AppSettings["PasswordPassphrase"], "@id", userId);
        // A missing user row counts as a wrong current password. The checks run in this order, so
        // only the first failing one is shown.
        if (dt.Rows.Count == 0 || dt.Rows[0][0].ToString() != txtCurrentPassword.Text)
        {
            lblMessage.Text = "Current password is incorrect.";
        }
        else if (txtNewPassword.Text != txtConfirmPassword.Text)
        {
            lblMessage.Text = "New password and confirmation do not match.";
        }
        else if (txtNewPassword.Text == "")
        {
            lblMessage.Text = "Please enter the new password.";
        }
        else
        {
            // The password goes through Varchar(30) here and in the SELECT above, so CONVERT cuts
            // longer input to 30 characters.
            FunctionClassObj.ExecuteCommand("UPDATE User_Master SET Login_Password = ENCRYPTBYPASSPHRASE(@passphrase, CONVERT(Varchar(30), @pwd)) WHERE User_Id = @id", "@passphrase", ConfigurationManager.AppSettings["PasswordPassphrase"], "@pwd", txtNewPassword.Text, "@id", userId);
            lblMessage.Text = "Password changed successfully.";
        }
    }
}
