using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Master page of the staff pages: script manager, message area and the PrintOpen() script that
/// opens PrintPage.aspx (it prints Session["PrintMe"]).
/// </summary>
public class Administrator_MasterPage : System.Web.UI.MasterPage
{
    protected ScriptManager ScriptManager1;
    protected Label lblMessage;

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        Page.ClientScript.RegisterClientScriptBlock(typeof(Administrator_MasterPage), "PrintOpen",
            "function PrintOpen() { window.open('" + ResolveUrl("~/PrintPage.aspx") + "', 'PrintMe', 'width=800,height=600,resizable=yes,scrollbars=yes'); }", true);
    }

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

    public void registerpostback(Control control)
    {
        ScriptManager1.RegisterPostBackControl(control);
    }
}
