/*
 * Shows a button under the site title; a click returns the user to the URL kept in session as
 * LastPage, or hides the button if none is kept.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.UI.DataVisualization.Charting;
using System.Net.Mail;
using System.Data.Sql;

public class UnAuthorize : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected ImageButton ImageButton1;
    protected UpdatePanel UpdatePanel1;

    protected void Page_Load(object sender, EventArgs e)
    {
        ImageButton1.Visible = true;
        FunctionClass fc = new FunctionClass();
        // Runs on every load, postbacks included.
        Title = fc.getSWTitle();
    }
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        if (Session["LastPage"] != null)
        {
            Response.Redirect(Session["LastPage"].ToString());
        }
        else
        {
            // Page_Load makes the button visible again on the next request.
            ImageButton1.Visible = false;
        }
    }
}
