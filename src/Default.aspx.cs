/*
 * On load, the page sets its title to the string returned by the FunctionClass helper's getSWTitle
 * method.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
public partial class _Default : System.Web.UI.Page 
{
    /// <summary>
    /// Field initializer runs for each page instance, so each request builds its own helper.
    /// </summary>
    FunctionClass FunctionClassObj = new FunctionClass();

    protected void Page_Load(object sender, EventArgs e)
    {
        Title = FunctionClassObj.getSWTitle(); 
    }
}
