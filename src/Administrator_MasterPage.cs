using System;
using System.Web.UI;

/// <summary>
/// Master page of the staff pages: the message area of ReportMaster and the PrintOpen() script that
/// opens PrintPage.aspx (it prints Session["PrintMe"]).
/// </summary>
public class Administrator_MasterPage : ReportMaster
{
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        Page.ClientScript.RegisterClientScriptBlock(typeof(Administrator_MasterPage), "PrintOpen",
            "function PrintOpen() { window.open('" + ResolveUrl("~/PrintPage.aspx") + "', 'PrintMe', 'width=800,height=600,resizable=yes,scrollbars=yes'); }", true);
    }

    public void registerpostback(Control control)
    {
        ScriptManager1.RegisterPostBackControl(control);
    }
}
