using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>Master page of the customer pages (and base of the staff pages' master): script manager and message area.</summary>
public class ReportMaster : System.Web.UI.MasterPage
{
    protected ScriptManager ScriptManager1;
    protected Label lblMessage;

    public void DisplayMessage(string message)
    {
        lblMessage.ForeColor = Color.Green;
        lblMessage.Text = message;
    }

    public void DisplayError(string error)
    {
        lblMessage.ForeColor = Color.Red;
        lblMessage.Text = error;
    }
}
