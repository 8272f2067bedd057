/*
 * Sets the page's title on each load from the value FunctionClass.getSWTitle returns; the declared
 * controls are not touched here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class Admin_LoginMessage : System.Web.UI.Page
{
    protected Label ErrorMessage;
    protected HtmlGenericControl ShowError;
    protected HyperLink HyperLink1;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A new FunctionClass is created on every request, postbacks included, because no
        // IsPostBack check guards this step.
        FunctionClass fc = new FunctionClass();
        this.Title = fc.getSWTitle();
    }
}
