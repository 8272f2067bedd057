using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Footer : System.Web.UI.Page
{
    protected FunctionClass FunctionClassObj;
    protected void Page_Load(object sender, EventArgs e)
    {

    }

    public Footer()
    {
       // Web Forms builds a new page per request, so each request gets its own FunctionClass.
       FunctionClassObj=new FunctionClass();
    }
}
