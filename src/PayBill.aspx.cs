/*
 * Runs a payment page that works out a minimum payment and hands a logged-in user off to an
 * external payment gateway. The page shows a fixed base amount of 100 plus a percentage gateway
 * charge read from the company table. On the button click it recomputes that minimum and validates
 * the typed amount. It then posts a form request to a live or a test gateway URL from app
 * settings, choosing by a company flag. Both senders parse the XML reply for a temporary
 * transaction id and token, then redirect the browser to the gateway with them.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;

public partial class Bill_Management_PayBill : MyDataPage, IRequiresSessionState
{
    /// <summary>
    /// These public fields are filled per request, so the click handler recomputes them rather than
    /// relying on values from Page_Load.
    /// </summary>
    public decimal pgcharges;
    public decimal bill_amt;
    public decimal GetawayCharges;
    public decimal MinPay_amt;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            pgcharges = Convert.ToDecimal(FunctionClassObj.ExecuteScalarString("select isnull(PG_GetawayCharges,0) PG_GetawayCharges  from company"));
            bill_amt = 100;
            // The charge is a percentage of the base amount, rounded to two places. For example,
            // with pgcharges 1.5 it is 100 / 100 * 1.5 = 1.50, so the minimum payment is 101.50.
            GetawayCharges =Math.Round( (bill_amt / 100 * pgcharges),2);
            lblGetawayCharges.Text = " (" + pgcharges + " %) ";
            txtBillAmount.Text = bill_amt.ToString();
            txtGetawayCharges.Text = GetawayCharges.ToString();
            MinPay_amt = Math.Round((bill_amt + GetawayCharges),2);
            txtPayAmt.Text = MinPay_amt.ToString();
        }
    }

    protected void btnPayAmt_Click(object sender, EventArgs e)
    {
        // Nothing runs without a session user, and user id "1" is also excluded from paying.
        if (Session["UserId"] != null && Session["UserId"].ToString() != "1")
        {
            pgcharges = Convert.ToDecimal(FunctionClassObj.ExecuteScalarString("select isnull(PG_GetawayCharges,0) PG_GetawayCharges  from company"));
            bill_amt = 100;
            GetawayCharges = Math.Round((bill_amt / 100 * pgcharges), 2);
            MinPay_amt = Math.Round((bill_amt + GetawayCharges), 2);
            // The checks short-circuit, so IsDecimal rejects non-numeric text before
            // Convert.ToDecimal can throw. Any amount below the recomputed minimum stops the
            // request.
            if (txtPayAmt.Text == "" || !FunctionClassObj.IsDecimal(txtPayAmt.Text) || Convert.ToDecimal(txtPayAmt.Text) < MinPay_amt || txtPayAmt.Text == "0")
             {
                 DisplayMessage("Your minimun payment amount is : " + MinPay_amt);
                 txtPayAmt.Focus();
                 return;
             }
             // The button is hidden while the gateway call runs and shown again afterwards on the
             // same response.
             btnPayAmt.Visible = false;
            dtTemp = FunctionClassObj.GetData("select PG_UserID,PG_Password,PG_ProductID,PG_PortNo,PG_Enable_Setting from Company");
            bool requested = false;
            // If the company table has no row, no request is sent and requested stays false, so no
            // message appears.
            if (dtTemp.Rows.Count > 0)
            {
                // Only the text "TRUE" (case-insensitive, trimmed) selects the live gateway with
                // stored credentials; any other value uses the test gateway.
                if (dtTemp.Rows[0]["PG_Enable_Setting"].ToString().Trim().ToUpper() == "TRUE")
                {
                    // Apostrophes are stripped from each stored gateway setting before it is
                    // URL-encoded into the request body.
                    requested = SendPostRequestNew(Convert.ToDecimal(txtPayAmt.Text), dtTemp.Rows[0]["PG_UserID"].ToString().Trim().Replace("'", ""), dtTemp.Rows[0]["PG_Password"].ToString().Trim().Replace("'", ""), dtTemp.Rows[0]["PG_ProductID"].ToString().Trim().Replace("'", ""), dtTemp.Rows[0]["PG_PortNo"].ToString().Trim().Replace("'", ""));
                }
                else
                {
                    requested = SendPostRequestNewTestServer(Convert.ToDecimal(txtPayAmt.Text));
                }
            }
            btnPayAmt.Visible = true;
            if (requested)
                DisplayMessage("Your payment has been done successfully.");
        }
    }
    protected bool SendPostRequestNewTestServer(decimal payamt)
    {
        try
        {
            DateTime time = DateTime.Now;
            int transaction_Month = time.Month;
            int transaction_Year = time.Year;
            HttpWebRequest httpreq = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["PG_TestUrl"]);
            httpreq.Method = "POST";
            httpreq.ContentType = "application/x-www-form-urlencoded";
            httpreq.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            // The client code is the user id as UTF-8 then Base64, URL-encoded and followed by a
            // literal "=". The txnid is the current month, four-digit year and user id joined with
            // no separators or padding, so month 3 gives "3" then the year then the id.
            string param = "login=YOUR_TEST_LOGIN&pass=YOUR_TEST_PASSWORD&ttype=NBFundTransfer&prodid=NSE&amt=" + payamt + "&txncurr=INR&txnscamt=0&clientcode=" +
            HttpUtility.UrlEncode(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Session["UserId"].ToString()))) + "=&txnid="
            + transaction_Month + transaction_Year + Session["UserId"].ToString().Trim() + "&date=" + HttpUtility.UrlEncode(time.ToString()) + "&custacc=123456789012&ru=http://payportal.example:8077/VerifyPayment.aspx";
            byte[] data = UTF8Encoding.UTF8.GetBytes(param);
            httpreq.ContentType = "application/x-www-form-urlencoded";
            // ContentLength must equal the byte count of the UTF-8 body written below.
            httpreq.ContentLength = data.Length;
            httpreq.AllowAutoRedirect = true;
            httpreq.Proxy.Credentials = CredentialCache.DefaultCredentials;
            Stream stream = httpreq.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();
            WebResponse httpResponse = httpreq.GetResponse();

            XmlDocument xmlResult = new XmlDocument();
            stream = httpResponse.GetResponseStream();

            xmlResult.Load(stream);

            // The status and token are read by position: the third and fourth child of the root's
            // first grandchild. A reply with a different shape throws and lands in the catch,
            // which shows the exception message and returns false.
            string resultstatus = xmlResult.DocumentElement.ChildNodes[0].ChildNodes[0].ChildNodes[2].InnerText;

            string resulttoken = xmlResult.DocumentElement.ChildNodes[0].ChildNodes[0].ChildNodes[3].InnerText;
            string redirecturl;

            //concatenating 'tempTxnId' & 'token' with url and redirecting user to aggregator
            redirecturl = "ttype=NBFundTransfer" + "&txnStage=1" + "&tempTxnId=" + resultstatus + "&token=" + resulttoken;

            stream.Close();

            httpResponse.Close();
            // The browser is sent back to the same configured test URL, carrying the gateway's id
            // and token as query parameters.
            Response.Redirect(System.Configuration.ConfigurationManager.AppSettings["PG_TestUrl"] + "?" + redirecturl);
            return true;
        }
        catch (Exception ex)
        {
            DisplayMessage(ex.Message);
            return false;
        }
    }
    protected bool SendPostRequestNew(decimal payamt, string PG_UserID, string PG_Password, string PG_ProductID, string PG_PortNo)
    {
        try
        {
            // A new Random per call yields a suffix from 1 to 9998, since the upper bound is
            // exclusive. It is appended after "_" so repeated payments in one period get distinct
            // txnids.
            Random rnd = new Random();
            int random = rnd.Next(1, 9999);
            DateTime time = System.DateTime.Now;
            // Month and year come from UTC, while the date field below uses local time.
            int transaction_Month = DateTime.UtcNow.Month;
            int transaction_Year = DateTime.UtcNow.Year;
            // The txnid uses the previous month. UTC month 1 becomes 12 of the prior year, and
            // month 5 becomes 4.
            if (transaction_Month == 1)
            {
                transaction_Month = 12;
                transaction_Year -= 1;
            }
            else
            {
                transaction_Month -= 1;
            }
            HttpWebRequest httpreq = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["PG_LiveUrl"]);
            httpreq.Method = "POST";
            httpreq.ContentType = "application/x-www-form-urlencoded";
            httpreq.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            // Unlike the test request, the login, password and product id come from the company
            // row and are URL-encoded. The txnid also gains the random suffix.
            string param = "login=" + HttpUtility.UrlEncode(PG_UserID) + "&pass=" + HttpUtility.UrlEncode(PG_Password) + "&ttype=NBFundTransfer&prodid=" + HttpUtility.UrlEncode(PG_ProductID) + "&amt=" + payamt + "&txncurr=INR&txnscamt=0&clientcode=" +
            HttpUtility.UrlEncode(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Session["UserId"].ToString()))) + "=&txnid="
            + transaction_Month + transaction_Year + Session["UserId"].ToString().Trim() + "_" + random + "&date=" + HttpUtility.UrlEncode(time.ToString()) + "&custacc=123456789012&ru=http://payportal.example:8077/VerifyPayment.aspx";
            byte[] data = UTF8Encoding.UTF8.GetBytes(param);
            httpreq.ContentType = "application/x-www-form-urlencoded";
            httpreq.ContentLength = data.Length;
            httpreq.AllowAutoRedirect = true;
            httpreq.Proxy.Credentials = CredentialCache.DefaultCredentials;
            Stream stream = httpreq.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();
            WebResponse httpResponse = httpreq.GetResponse();

            XmlDocument xmlResult = new XmlDocument();
            stream = httpResponse.GetResponseStream();
            xmlResult.Load(stream);
            // The same positional parse as the test server path is used, so both gateways must
            // return the same XML layout.
            string resultstatus = xmlResult.DocumentElement.ChildNodes[0].ChildNodes[0].ChildNodes[2].InnerText;
            string resulttoken = xmlResult.DocumentElement.ChildNodes[0].ChildNodes[0].ChildNodes[3].InnerText;
            string redirecturl;

            //concatenating 'tempTxnId' & 'token' with url and redirecting user to aggregator
            redirecturl = "ttype=NBFundTransfer" + "&txnStage=1" + "&tempTxnId=" + resultstatus + "&token=" + resulttoken;

            stream.Close();

            httpResponse.Close();
            // The redirect targets the live URL setting with the temporary transaction id and
            // token appended.
            Response.Redirect(System.Configuration.ConfigurationManager.AppSettings["PG_LiveUrl"] + "?" + redirecturl);
            return true;
        }
        catch (Exception ex)
        {
            DisplayMessage(ex.Message);
            return false;
        }
    }
}
