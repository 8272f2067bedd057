/*
 * Handles the payment gateway's form post after a bill payment and shows the result. Page_Load
 * reads the posted fields and turns the channel code into a display name. It takes the success
 * path only when f_code equals "Ok" and IsSignedByGateway accepts the HMAC signature; any other
 * post fills the failure section. On success it fills the detail labels, then calls SendEmail,
 * then SendSMS, then writes a row to Transaction_Log_Master. All of these report through
 * lblStatus, so a later message replaces an earlier one, and SendEmail and SendSMS each reload
 * company settings into dtTemp before they use it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Configuration;

/// <summary>
/// Result page whose markup holds two sections, success and fail, of which Page_Load makes at most
/// one visible.
/// </summary>
public class Thanks_VerifyPayBill : MyDataPage
{
    /// <summary>
    /// Each lbl* label holds a caption set in code and the matching txt* label holds the posted
    /// value; lblStatus also collects mail, SMS and database errors.
    /// </summary>
    protected Label lblStatus;
    protected Label txtTStatus;
    protected Label lblTransaction_ID_PaymentGetWay;
    protected Label txtTransaction_ID_PaymentGetWay;
    protected Label lblVpaymentStatus;
    protected Label txtVpaymentStatus;
    protected Label lblTransaction_ID;
    protected Label txtTransaction_ID;
    protected Label lblamt;
    protected Label txtamt;
    protected Label lblbankname;
    protected Label txtbankname;
    protected Label lblPayment_channel;
    protected Label txtPayment_channel;
    protected Label lblCardNumber;
    protected Label txtCardNumber;
    protected Label lblCustomer_Name;
    protected Label txtCustomer_Name;
    protected Label lblCustomer_Email_ID;
    protected Label txtCustomer_Email_ID;
    protected Label lblCustomer_Mobile_No;
    protected Label txtCustomer_Mobile_No;
    protected Label lblBilling_Address;
    protected Label txtBilling_Address;
    /// <summary>
    /// Container for the success details, shown only after a signed "Ok" response.
    /// </summary>
    protected HtmlGenericControl success;
    protected Label txtTstatusF;
    protected Label lblTransaction_ID_PaymentGetWayf;
    protected Label txtTransaction_ID_PaymentGetWayf;
    protected Label lblVpaymentStatusf;
    protected Label txtVpaymentStatusf;
    protected Label lblReason_Transaction_fail;
    protected Label txtReason_Transaction_fail;
    /// <summary>
    /// Container for the failure details, shown for every other response.
    /// </summary>
    protected HtmlGenericControl fail;
    protected Panel p1;

    /// <summary>
    /// Helper used for queries, the log insert, mail and SMS; one instance per page request.
    /// </summary>
    FunctionClass FunctionClassObj = new FunctionClass();

    protected global::System.Web.Profile.DefaultProfile Profile
    {
        get { return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax)(this.Context.ApplicationInstance)); }

    }
    /// <summary>
    /// Hides the base Master with a typed cast, which throws if the page's master isn't a
    /// ReportMaster.
    /// </summary>
    public new ReportMaster Master
    {
        get { return (ReportMaster)base.Master; }
    }

    /// <summary>
    /// Works only when the request isn't a postback of this page's own form, so the gateway's post
    /// is handled once per load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Both sections start hidden so a branch below can reveal exactly one.
            success.Visible = false;
            fail.Visible = false;

            // Response params posted back by the payment gateway
            string _GetWay_TransactionID = Request.Form["mmp_txn"];
            // f_code decides the branch; mer_txn and amt feed the details, the messages and the
            // log row.
            string _Vpayment_status = Request.Form["f_code"];
            string _TRANSACTION_ID = Request.Form["mer_txn"];
            string _amount = Request.Form["amt"];
            string _BANK_NAME = Request.Form["bank_name"];
            // Defaulted to "" so the ToUpper calls below can't throw when the field is absent; the
            // other fields may stay null until checked.
            string _discriminator = Request.Form["discriminator"] ?? "";
            string _CardNumber = Request.Form["CardNumber"];
            string _udf1 = Request.Form["udf1"];
            string _udf2 = Request.Form["udf2"];
            string _udf3 = Request.Form["udf3"];
            string _udf4 = Request.Form["udf4"];

            string desc = Request.Form["desc"];

            // The code is compared in upper case, so "nb" or "Nb" both give "Net banking"; an
            // unknown or missing code leaves the channel blank.
            if (_discriminator.ToUpper() == "CC")
            {
                txtPayment_channel.Text = "Credit Cards";
            }
            else if (_discriminator.ToUpper() == "NB")
            {
                txtPayment_channel.Text = "Net banking";
            }
            else if (_discriminator.ToUpper() == "DC")
            {
                txtPayment_channel.Text = "Debit Card";
            }
            else if (_discriminator.ToUpper() == "IM")
            {
                txtPayment_channel.Text = "IMPS";
            }
            else if (_discriminator.ToUpper() == "MX")
            {
                txtPayment_channel.Text = "American Express Cards";
            }
            else
            {
                txtPayment_channel.Text = "";
            }
            // The comparison is case sensitive, and the signature is checked only when f_code is
            // exactly "Ok" because && short-circuits.
            if (_Vpayment_status == "Ok" && IsSignedByGateway())
            {
                success.Visible = true;
                fail.Visible = false;

                lblStatus.Text = "Transaction proceed successfully !!! Thanks";
                txtTStatus.Text = "Transaction Details";
                lblTransaction_ID_PaymentGetWay.Text = "Transaction ID";
                if (!string.IsNullOrEmpty(_GetWay_TransactionID))
                    txtTransaction_ID_PaymentGetWay.Text = Server.HtmlEncode(_GetWay_TransactionID);
                else
                {
                    txtTransaction_ID_PaymentGetWay.Text = "";
                    // Nulls are replaced with "" because the log insert calls Trim() on every one
                    // of these variables.
                    _GetWay_TransactionID = "";
                }
                

                lblVpaymentStatus.Text = "Payment Status";
                lblTransaction_ID.Text = "Bank Transaction ID";
                lblamt.Text = "Amount Paid";
                lblbankname.Text = "Bank Name";
                lblPayment_channel.Text = "Payment Channel";
                lblCardNumber.Text = "Card Number";
                lblCustomer_Name.Text = "Customer Name";
                lblCustomer_Email_ID.Text = "Customer Email ID";
                lblCustomer_Mobile_No.Text = "Customer Mobile No";
                lblBilling_Address.Text = "Billing Address";

                if (!string.IsNullOrEmpty(_Vpayment_status))
                {
                    txtVpaymentStatus.Text = Server.HtmlEncode(_Vpayment_status);
                }
                else
                {
                    txtVpaymentStatus.Text = "";
                    _Vpayment_status = "";
                }



                if (!string.IsNullOrEmpty(_TRANSACTION_ID))
                    txtTransaction_ID.Text = Server.HtmlEncode(_TRANSACTION_ID);
                else
                {
                    txtTransaction_ID.Text = "";
                    _TRANSACTION_ID = "";
                }

                // A quote-free, trimmed amount is rounded to two places, e.g. "99.999" shows as
                // "100.00"; a non-numeric amt throws here, outside any try block.
                if (!string.IsNullOrEmpty(_amount))
                    txtamt.Text = Math.Round(Convert.ToDecimal(_amount.Trim().Replace("'", "")), 2).ToString();
                else
                {
                    txtamt.Text = "0";
                    // Set to "0" so the later Convert.ToDecimal calls in SendEmail and the insert
                    // still get a number.
                    _amount = "0";
                }

                if (!string.IsNullOrEmpty(_BANK_NAME))
                    txtbankname.Text = Server.HtmlEncode(_BANK_NAME);
                else
                {
                    txtbankname.Text = "0";
                    _BANK_NAME = "";
                }

                if (!string.IsNullOrEmpty(_CardNumber))
                    txtCardNumber.Text = Server.HtmlEncode(_CardNumber);
                else
                {
                    txtCardNumber.Text = "";
                    _CardNumber = "";
                }

                if (!string.IsNullOrEmpty(_udf1))
                    txtCustomer_Name.Text = Server.HtmlEncode(_udf1);
                else
                {
                    txtCustomer_Name.Text = "";
                    _udf1 = "";
                }

                if (!string.IsNullOrEmpty(_udf2))
                    txtCustomer_Email_ID.Text = Server.HtmlEncode(_udf2);
                else
                {
                    txtCustomer_Email_ID.Text = "";
                    _udf2 = "";
                }

                if (!string.IsNullOrEmpty(_udf3))
                    txtCustomer_Mobile_No.Text = Server.HtmlEncode(_udf3);
                else
                {
                    txtCustomer_Mobile_No.Text = "";
                    _udf3 = "";
                }

                if (!string.IsNullOrEmpty(_udf4))
                    txtBilling_Address.Text = Server.HtmlEncode(_udf4);
                else
                {
                    txtBilling_Address.Text = "";
                    _udf4 = "";
                }

                // The user id comes from Session["UserId"] (null gives ""), udf3 is used as the
                // mobile number and udf2 as the email address; both messages go out before the
                // insert, so they are sent even if the insert fails.
                SendEmail(Convert.ToString(Session["UserId"]).Trim().Replace("'", ""), _udf3, _udf2, _amount.Trim(), _TRANSACTION_ID, txtPayment_channel.Text);
                SendSMS(Convert.ToString(Session["UserId"]).Trim().Replace("'", ""), _udf3, _udf2, _amount.Trim(), _TRANSACTION_ID, txtPayment_channel.Text);

                string ch_strSQL;
                try
                {
                    // Every value is trimmed and has single quotes removed before it is placed
                    // between quotes in the statement; the amount is rounded to two places again.
                    ch_strSQL = @"insert into Transaction_Log_Master (User_ID,Payment_Getaway_TID,Payment_Status,Bank_TID,Paid_Amount,Bank_Name,Payment_Channel,Card_Number,Customer_Name,Customer_Email_ID,Customer_Mobile_No,Billing_Address) values" +
                   "('" + Convert.ToString(Session["UserId"]).Trim().Replace("'", "") + "','" + _GetWay_TransactionID.Trim().Replace("'", "") + "','" + _Vpayment_status.Trim().Replace("'", "") + "','" + _TRANSACTION_ID.Trim().Replace("'", "") + "','" + Math.Round(Convert.ToDecimal(_amount.Trim().Replace("'", "")), 2) + "','" + _BANK_NAME.Trim().Replace("'", "") + "','" + txtPayment_channel.Text.Trim().Replace("'", "") + "','" + _CardNumber.Trim().Replace("'", "") + "','" + _udf1.Trim().Replace("'", "") + "','" + _udf2.Trim().Replace("'", "") + "','" + _udf3.Trim().Replace("'", "") + "','" + _udf4.Trim().Replace("'", "") + "')";
                   
                    FunctionClassObj.ExecuteCommand(ch_strSQL);
                }
                catch (Exception err)
                {
                    // A failed insert hides the success section and shows the database error
                    // instead.
                    success.Visible = false;
                    lblStatus.Text = err.Message;
                }
            }
            else
            {
                // Reached both for non-"Ok" codes and for "Ok" responses whose signature doesn't
                // match.
                lblStatus.Text = "Transaction Failed";
                txtTstatusF.Text = "Transaction Details";
                fail.Visible = true;
                success.Visible = false;

                lblReason_Transaction_fail.Text = "Reason";
                // desc carries the gateway's reason text and is HTML-encoded before display, like
                // every posted value shown here.
                if (!string.IsNullOrEmpty(desc))
                    txtReason_Transaction_fail.Text = Server.HtmlEncode(desc);
                else
                {
                    txtReason_Transaction_fail.Text = "";
                    desc = "";
                }


                lblTransaction_ID_PaymentGetWayf.Text = "Transaction ID";
                if (!string.IsNullOrEmpty(_GetWay_TransactionID))
                    txtTransaction_ID_PaymentGetWayf.Text = Server.HtmlEncode(_GetWay_TransactionID);
                else
                {
                    txtTransaction_ID_PaymentGetWayf.Text = "";
                    _GetWay_TransactionID = "";
                }
               

                lblVpaymentStatusf.Text = "Payment Status";

                if (!string.IsNullOrEmpty(_Vpayment_status))
                    txtVpaymentStatusf.Text = Server.HtmlEncode(_Vpayment_status);
                else
                {
                    txtVpaymentStatusf.Text = "";
                    _Vpayment_status = "";
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when email is empty; any error, including a Company table with no rows, ends up
    /// in lblStatus.
    /// </summary>
    protected void SendEmail(string uid,string mno, string email, string amt,string Transaction_ID,string paymenttype)
    {
        try
        {


            if (!string.IsNullOrEmpty(email))
            {
                // Only the first row of Company supplies the sender address, server, password,
                // port and SSL flag.
                dtTemp = FunctionClassObj.GetData(@"SELECT Company_EMailId,EMail_Server,EMail_Password,SMTP_Port,Enable_SSl, Company_Logo FROM Company");
                string emailsubject = "";
                string emailText = "";
                string emailMessage;

                emailsubject = "your bill payment received against month of ''";

                // For uid "u1", amt "150.5", Transaction_ID "T9" and "Net banking" the body starts
                // "Dear u1, \n Your bill payment amount Rs.150.5 has been received of no.T9".
                emailText = "Dear "+ uid.Trim() + ", \n Your bill payment amount Rs." + Math.Round(Convert.ToDecimal(amt), 2) + " has been received of no." + Transaction_ID.Trim() + " for the  month '' by " + paymenttype + ".(subject to cheque/neft/online realization)";
                    

                emailText = emailText.Replace("\n", Environment.NewLine);
                // Line breaks become platform newlines first, then HtmlDecode turns any HTML
                // entities back into plain characters.
                emailMessage = Server.HtmlDecode(emailText);


                var responseEm = FunctionClassObj.SendMail(email.Trim().Replace("'", ""), dtTemp.Rows[0]["Company_EMailId"].ToString(), emailsubject, emailMessage, dtTemp.Rows[0]["EMail_Server"].ToString(), true, dtTemp.Rows[0]["Company_EMailId"].ToString(), dtTemp.Rows[0]["EMail_Password"].ToString(), dtTemp.Rows[0]["SMTP_Port"].ToString(), Convert.ToBoolean(dtTemp.Rows[0]["Enable_SSL"].ToString()));

                // Success is recognised only by this exact reply text; any other reply is shown to
                // the user.
                if (responseEm != "E-Mail has been sent successfully.")
                {
                    lblStatus.Text = responseEm;
                }

            }
        }
        catch (Exception EEx)
        {
            lblStatus.Text = EEx.Message;
        }

    }
    /// <summary>
    /// Sends the company's bill-payment SMS template to the mobile number, and writes a prompt to
    /// lblStatus when the number is empty.
    /// </summary>
    protected void SendSMS(string uid,string mno, string email, string amt, string Transaction_ID, string paymenttype)
    {
        try
        {
            if (!string.IsNullOrEmpty(mno))
            {
                // The template column is aliased sms_complaint_entry and isnull turns a null
                // template into "".
                dtTemp = FunctionClassObj.GetData(@"select Authentication_String,isnull(sms_BillPayment_Receiving,'') sms_complaint_entry from Company");
                // With no Company row nothing is sent and no message is set.
                if (dtTemp.Rows.Count > 0)
                {
                    string PaymentTemplateMsg = dtTemp.Rows[0]["sms_complaint_entry"].ToString().Trim().Replace("'", "");

                    // Placeholders match in any case and use a MatchEvaluator, so values go in
                    // literally; "Paid ##PayAmt##" with amt "99.999" becomes "Paid 100.00".
                    PaymentTemplateMsg = PaymentTemplateMsg.ToLower().Contains("##user##") ? Regex.Replace(PaymentTemplateMsg, "##user##", m => uid.Trim(), RegexOptions.IgnoreCase) : PaymentTemplateMsg;
                    PaymentTemplateMsg = PaymentTemplateMsg.ToLower().Contains("##payamt##") ? Regex.Replace(PaymentTemplateMsg, "##payamt##", m => Math.Round(Convert.ToDecimal(amt), 2).ToString(), RegexOptions.IgnoreCase) : PaymentTemplateMsg;
                    PaymentTemplateMsg = PaymentTemplateMsg.ToLower().Contains("##tid##") ? Regex.Replace(PaymentTemplateMsg, "##tid##", m => Transaction_ID.Trim(), RegexOptions.IgnoreCase) : PaymentTemplateMsg;
                    // ##month## becomes the full name of the previous month in the current
                    // culture, e.g. "February" when run in March.
                    PaymentTemplateMsg = PaymentTemplateMsg.ToLower().Contains("##month##") ? Regex.Replace(PaymentTemplateMsg, "##month##", m => DateTime.Now.AddMonths(-1).ToString("MMMM"), RegexOptions.IgnoreCase) : PaymentTemplateMsg;
                    PaymentTemplateMsg = PaymentTemplateMsg.ToLower().Contains("##paymenttype##") ? Regex.Replace(PaymentTemplateMsg, "##paymenttype##", m => paymenttype.Trim(), RegexOptions.IgnoreCase) : PaymentTemplateMsg;

                    // The number gets the prefix "91" and the finished text is HTML-encoded before
                    // it goes to the SMS sender.
                    var response = FunctionClassObj.SendSMS(dtTemp.Rows[0]["Authentication_String"].ToString().Trim().Replace("'", ""), "91" + mno, Server.HtmlEncode(PaymentTemplateMsg));
                    // Any reply that lacks "Message Submitted" is shown in lblStatus.
                    if (!response.Contains("Message Submitted"))
                    {
                        lblStatus.Text = response;
                    }
                }

            }
            else
                lblStatus.Text = "Please update your moblie number in My Profile.";
        }
        catch (Exception EEx)
        {
            // Exceptions from the query, Convert.ToDecimal on amt or the SMS call end up here.
            lblStatus.Text = EEx.Message;
        }
    }

    // The gateway signs its answer: HMAC-SHA512, keyed by its response hash key (web.config PG_ResponseHashKey),
    // of mmp_txn, mer_txn, f_code, prod, discriminator, amt and bank_txn, as lower-case hex in "signature".
    bool IsSignedByGateway()
    {
        // Without a configured key every response counts as unsigned, so the page can only show
        // the failure section.
        string key = ConfigurationManager.AppSettings["PG_ResponseHashKey"];
        if (string.IsNullOrEmpty(key))
            return false;
        // Missing fields concatenate as empty strings; the order must match the gateway's own, or
        // the hashes differ.
        string signed = Request.Form["mmp_txn"] + Request.Form["mer_txn"] + Request.Form["f_code"] + Request.Form["prod"] + Request.Form["discriminator"] + Request.Form["amt"] + Request.Form["bank_txn"];
        // BitConverter gives "AB-0C" style text, which becomes "ab0c"; the signature is
        // lower-cased too, so hex case doesn't matter, and an absent signature compares as "" and
        // never matches.
        using (HMACSHA512 hmac = new HMACSHA512(Encoding.UTF8.GetBytes(key)))
            return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed))).Replace("-", "").ToLower() == (Request.Form["signature"] ?? "").ToLower();
    }

}
