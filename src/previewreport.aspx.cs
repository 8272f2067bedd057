/*
 * Shows one report in a Crystal Reports viewer, chosen by which DataTable is found in session: a
 * customer ledger, a bill or a complaint register, checked in that order. The chosen table gets
 * image byte columns filled from files on disk, is merged into a typed dataset, and the matching
 * report file is loaded and given parameters from the query string and session. The report
 * document is a field so that Page_Unload can close and dispose it after rendering.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Web;
using System.Data.SqlClient;

public class Bill_Management_PreviewReport : MyDataPage
{
    #region Variables
    protected CrystalReportViewer CrystalReportViewer1;
    protected HtmlForm form1;
    ComplaintRegister complaintRegister = new ComplaintRegister();
    FunctionClass FunctionClassObj = new FunctionClass();
    Ledger dsLedger = new Ledger();
    ViewBill dsViewBill = new ViewBill();
    ReportDocument myReport = new ReportDocument();
    #endregion
    #region Properties
    new protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    new protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    #endregion
    /// <summary>
    /// The empty override replaces the base check, which throws when a control renders outside a
    /// server form.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
        /* Confirms that an HtmlForm control is rendered for the specified ASP.NET
        server control at run time. */
        return;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Branch order decides the report: if a ledger table is in session, any bill or
            // complaint table also stored there is not shown.
            if (Session["Print_LedgerDt"] != null)
            {
                DataTable dt = (DataTable)Session["Print_LedgerDt"];
                // When the session returns a table that already has this column, the image is not
                // read from disk again.
                if (!dt.Columns.Contains("image_stream"))
                {
                    dt.Columns.Add("image_stream", Type.GetType("System.Byte[]"));
                    // Only the first row gets the image bytes; other rows keep DBNull. A table
                    // with no rows makes Rows[0] throw, and the catch below handles it.
                    LoadImage(dt.Rows[0], "image_stream", Server.MapPath("~/Report/Images/sunlogo.jpg"));
                }
                // With MissingSchemaAction.Ignore, only columns that the typed _Ledger table
                // defines are copied, so session columns it lacks never reach the report.
                dsLedger._Ledger.Merge(dt, true, MissingSchemaAction.Ignore);
                myReport.Load(Server.MapPath("../Report/Ledger/CustomerLedger.rpt"));
                myReport.SetDataSource(dsLedger);
                // A missing query string key makes ToString throw a NullReferenceException, which
                // ends up in the catch below.
                myReport.SetParameterValue("FromDate", Request.QueryString["FromDate"].ToString());
                myReport.SetParameterValue("ToDate", Request.QueryString["ToDate"].ToString());
                myReport.SetParameterValue("AccountName", Request.QueryString["AccountName"].ToString());
                myReport.SetParameterValue("UserAddress", Session["UserAddress"].ToString());
                // Keeps the viewer from prompting for the report parameters again when it
                // refreshes or pages.
                CrystalReportViewer1.ReuseParameterValuesOnRefresh = true;
                CrystalReportViewer1.ReportSource = myReport;
                CrystalReportViewer1.Width = 1000;
            }
            else if (Session["Print_BillDt"] != null && Session["UserAddress"] != null)
            {
                DataTable dt = (DataTable)Session["Print_BillDt"];
                if (!dt.Columns.Contains("image_stream1"))
                {
                    dt.Columns.Add("image_stream1", Type.GetType("System.Byte[]"));
                    LoadImage(dt.Rows[0], "image_stream1", Server.MapPath("~/Report/Images/sign.bmp"));
                }
                if (!dt.Columns.Contains("image_stream2"))
                {
                    dt.Columns.Add("image_stream2", Type.GetType("System.Byte[]"));
                    LoadImage(dt.Rows[0], "image_stream2", Server.MapPath("~/Report/Images/Sun_Bill.jpg"));
                }
                dsViewBill._ViewBill.Merge(dt, true, MissingSchemaAction.Ignore);
                myReport.Load(Server.MapPath("../Report/Bill/ViewBill.rpt"));
                myReport.SetDataSource(dsViewBill);
                myReport.SetParameterValue("AccountName", Request.QueryString["AccountName"].ToString());
                myReport.SetParameterValue("UserAddress", Session["UserAddress"].ToString());
                CrystalReportViewer1.ReuseParameterValuesOnRefresh = true;
                CrystalReportViewer1.ReportSource = myReport;
                CrystalReportViewer1.Width = 1000;
            }
            else if (Session["Print_dtComplaintRegister"] != null)
            {
                DataTable dt = (DataTable)Session["Print_dtComplaintRegister"];
                if (!dt.Columns.Contains("image_stream"))
                {
                    dt.Columns.Add("image_stream", Type.GetType("System.Byte[]"));
                    LoadImage(dt.Rows[0], "image_stream", Server.MapPath("~/Report/Images/sunlogo.jpg"));
                }
                complaintRegister._Complaint.Merge(dt, true, MissingSchemaAction.Ignore);
                myReport.Load(Server.MapPath("../Report/Complaint/ComplaintRegister.rpt"));
                myReport.SetDataSource(dt);
                CrystalReportViewer1.ReuseParameterValuesOnRefresh = true;
                CrystalReportViewer1.ReportSource = myReport;
                CrystalReportViewer1.Width = 1000;

            }
        }
        catch (Exception ex)
        {
            // Any failure writes only the exception text to the response, and the viewer is left
            // without a report source.
            Response.Write(ex.Message);
        }
    }
    /// <summary>
    /// Stores the whole file as a byte array in the named column of the row, which must already
    /// exist with a byte[] type. On failure the field stays unset and a red message is written.
    /// </summary>
    private void LoadImage(DataRow objDataRow, string strImageField, string FilePath)
    {
        try
        {
            FileStream MyFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
            byte[] ImageData = new byte[MyFileStream.Length];
            MyFileStream.Read(ImageData, 0, Convert.ToInt32(MyFileStream.Length));
            MyFileStream.Close();
            objDataRow[strImageField] = ImageData;
        }
        catch (Exception ex1)
        {
            Response.Write("<font color=red>" + ex1.Message + "</font>");
        }
    }
    /// <summary>
    /// Runs after rendering; closing and disposing the report releases the report engine's
    /// resources for this request.
    /// </summary>
    void Page_Unload(object sender, EventArgs e)
    {
        if (myReport != null)
        {
            myReport.Close();
            myReport.Dispose();
            GC.Collect();
        }
    }
}
