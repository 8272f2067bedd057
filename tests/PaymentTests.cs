/*
 * Exercises the bill-payment flow end to end by driving the site's pages with WebFormClient and
 * checking what the site records in Outbox and the database. Paying on PayBill must redirect to
 * the gateway URL, and the request posted to the gateway is read back from pay/requests.jsonl by
 * its tempTxnId. Gateway answers are built here, optionally HMAC-SHA512 signed, and posted to
 * VerifyPayBill. The tests then check the page, mail, SMS and the admin transaction log. Tests
 * that change Company settings restore them in finally blocks, and the assembly disables test
 * parallelization, so these shared rows are never changed by two tests at once.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace BillingSite.Tests
{
    public class PaymentTests
    {
        /// <summary>
        /// Prepended to server control names such as btnPayAmt to form the names the page actually
        /// posts.
        /// </summary>
        const string P = BillPages.P;
        /// <summary>
        /// Pay asserts that the redirect Location starts with this prefix.
        /// </summary>
        const string Gateway = "http://127.0.0.1:8092/paynetz/epi/fts?";
        static Dictionary<string, string> F(params string[] nv) => BillPages.F(nv);

        // Pays on PayBill and returns what the gateway stand-in was posted for the transaction it redirected to.
        static Dictionary<string, string> Pay(WebFormClient web, string amount)
        {
            web.Get("Bill Management/PayBill.aspx");
            web.Click(P + "btnPayAmt", F("txtPayAmt", amount));
            // A valid amount must answer with a 302 redirect, not re-render PayBill.
            Assert.Equal(HttpStatusCode.Found, web.Status);
            Assert.StartsWith(Gateway, web.Location);
            // Both values are read from the redirect query string, and each must consist of word
            // characters only.
            var m = Regex.Match(web.Location, @"tempTxnId=(\w+)&token=(\w+)");
            Assert.True(m.Success);
            // Single fails unless exactly one recorded request carries this tempTxnId, so a
            // missing or duplicated request both fail here.
            var sent = Outbox.Lines("pay/requests.jsonl").Single(r => r.GetProperty("tempTxnId").GetString() == m.Groups[1].Value);
            Assert.Equal(m.Groups[2].Value, sent.GetProperty("token").GetString());
            // Flattens the JSON object to strings; JsonElement.GetString throws if a recorded
            // value is not a string or null.
            return sent.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetString());
        }

        static void SetLiveGateway(WebFormClient admin, bool live)
        {
            admin.Get("Master/CompanySetup.aspx");
            // A null checkbox value makes Post drop the field, which is how an unchecked box is
            // sent.
            admin.PostBack(P + "lnkSave", "", F("chkEnableGetawaySettings", live ? "on" : null));
            Assert.Contains("Record Updated Sucessfully.", admin.Html);
            // Re-reads the re-rendered checkbox to confirm the setting was stored.
            Assert.Equal(live, admin.Input(P + "chkEnableGetawaySettings", "checked") != null);
        }

        static string TransactionLog(string extension)
        {
            using var admin = BillPages.SignedIn("Admin", "admin123");
            admin.Get("Master/TransactionLog.aspx");
            // Both search bounds are today, so only entries dated today are listed.
            var today = DateTime.Now.ToString("dd/MM/yyyy");
            return admin.Click(P + "btnSearch", F("txtExtensionFrm", extension, "frmDate", today, "ToDate", today));
        }

        // The gateway's signature of its answer, keyed by web.config's PG_ResponseHashKey.
        internal static Dictionary<string, string> Signed(Dictionary<string, string> fields)
        {
            // Missing keys give null, which Concat treats as empty; with mmp_txn MMP1, mer_txn
            // BNK1, f_code Ok, discriminator NB, amt 150.50 and no prod or bank_txn, the text is
            // MMP1BNK1OkNB150.50.
            var text = string.Concat(new[] { "mmp_txn", "mer_txn", "f_code", "prod", "discriminator", "amt", "bank_txn" }.Select(k => fields.GetValueOrDefault(k)));
            // Lower-case hex HMAC-SHA512 of the UTF-8 text; the same dictionary is changed and
            // returned.
            fields["signature"] = Convert.ToHexString(HMACSHA512.HashData(Encoding.UTF8.GetBytes("LOCAL-PG-RESPONSE-KEY"), Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
            return fields;
        }

        static string Return(WebFormClient web, string code, string tid, string bankTid, string desc = "", bool signed = true)
        {
            var answer = new Dictionary<string, string>
            {
                ["mmp_txn"] = tid, ["f_code"] = code, ["mer_txn"] = bankTid, ["amt"] = "150.50", ["bank_name"] = "Test Bank",
                ["discriminator"] = "NB", ["CardNumber"] = "", ["udf1"] = "Ravi Kumar", ["udf2"] = "ravi@example.test",
                ["udf3"] = "9876500001", ["udf4"] = "12 Park Street", ["desc"] = desc,
            };
            // With signed false no signature field is sent at all.
            if (signed) Signed(answer);
            // The gateway posts only its own fields (none of the last page's form): the page's first load.
            var form = web.Fields().Select(f => f.Key).Distinct().ToDictionary(k => k, k => (string)null);
            foreach (var f in answer) form[f.Key] = f.Value;
            // Posts to VerifyPayBill directly instead of the form's action.
            return web.Post("Thanks/VerifyPayBill.aspx", form);
        }

        [Fact]
        public void CustomerPaysThroughTestGateway()
        {
            using var web = BillPages.SignedIn("2001", "pass2001");
            web.Get("Bill Management/PayBill.aspx");
            // The bill is 100 and the charge is 2.00 %, so the charge is 2.00 and the suggested
            // payment is 102.00.
            Assert.Equal("100", web.Field(P + "txtBillAmount"));
            Assert.Contains("(2.00 %)", web.Html);
            Assert.Equal("2.00", web.Field(P + "txtGetawayCharges"));
            Assert.Equal("102.00", web.Field(P + "txtPayAmt"));

            var sent = Pay(web, "150");
            Assert.Equal("150", sent["amt"]);
            Assert.Equal("YOUR_TEST_LOGIN", sent["login"]);
            web.Follow();
            Assert.Contains("not paid", web.Html);
        }

        [Fact]
        public void BelowMinimumOrAdminPostsNothing()
        {
            // Counted first so the test can show that nothing was appended.
            int before = Outbox.Lines("pay/requests.jsonl").Count;
            using var web = BillPages.SignedIn("2001", "pass2001");
            web.Get("Bill Management/PayBill.aspx");
            // 101.99 is one paisa below the 102.00 minimum, so the page re-renders with no
            // redirect.
            web.Click(P + "btnPayAmt", F("txtPayAmt", "101.99"));
            Assert.Contains("Your minimun payment amount is : 102.00", web.Html);
            Assert.Null(web.Location);
            web.Click(P + "btnPayAmt", F("txtPayAmt", "abc"));
            Assert.Contains("Your minimun payment amount is : 102.00", web.Html);

            using var admin = BillPages.SignedIn("Admin", "admin123");
            admin.Get("Bill Management/PayBill.aspx");
            // Clicks without an amount; the admin gets a 200 page instead of a redirect.
            admin.Click(P + "btnPayAmt");
            Assert.Equal(HttpStatusCode.OK, admin.Status);
            Assert.Equal(before, Outbox.Lines("pay/requests.jsonl").Count);
        }

        [Fact]
        public void LiveSettingPostsCompanyCredentials()
        {
            using var admin = BillPages.SignedIn("Admin", "admin123");
            using var web = BillPages.SignedIn("2001", "pass2001");
            // The + and & in the password check that the value survives form encoding.
            AdminDb.Scalar("UPDATE Company SET PG_Password = 'te+st&pass'");
            try
            {
                SetLiveGateway(admin, true);
                var sent = Pay(web, "120.50");
                // The tuple compares all four posted values in one assertion.
                Assert.Equal(("testuser", "te+st&pass", "TEST", "120.50"), (sent["login"], sent["pass"], sent["prodid"], sent["amt"]));
            }
            finally
            {
                SetLiveGateway(admin, false);
                AdminDb.Scalar("UPDATE Company SET PG_Password = 'testpass'");
            }
        }

        [Fact]
        public void GatewayOkNotifiesAndIsLogged()
        {
            using var web = BillPages.SignedIn("2001", "pass2001");
            // Ticks give each run fresh IDs, so the log checks cannot match rows left by earlier
            // runs.
            string tid = "MMP" + DateTime.Now.Ticks, bank = "BNK" + DateTime.Now.Ticks;
            Return(web, "Ok", tid, bank);
            Assert.Contains("Transaction proceed successfully", web.Html);
            // Each value must be the whole text of an element; the NB discriminator is shown as
            // Net banking.
            foreach (var s in new[] { tid, bank, "150.50", "Test Bank", "Net banking", "12 Park Street" }) Assert.Contains(">" + s + "<", web.Html);
            Assert.True(Outbox.Mail("To: ravi@example.test", "no." + bank));
            // The SMS goes to udf3 with 91 prepended.
            Assert.True(Outbox.Sms("919876500001", $"Dear 2001, payment of Rs.150.50 received, ref {bank} by Net banking."));

            var log = TransactionLog("2001");
            Assert.Matches($"<td>{tid}</td><td>Ok</td><td>{bank}</td><td>150.50</td>", log);

            // The answer arrives on an expired session; it must still be accepted, and its IDs
            // carry an e suffix so it is logged exactly once under its own TID.
            using var expired = BillPages.SessionExpired(web);
            Return(expired, "Ok", tid + "e", bank + "e");
            Assert.Contains("Transaction proceed successfully", expired.Html);
            Assert.Equal(1L, AdminDb.Scalar("SELECT COUNT(1) FROM Transaction_Log_Master WHERE Payment_Getaway_TID = @t", ("@t", tid + "e")));
        }

        [Fact]
        public void GatewayFailureShowsReasonAndLogsNothing()
        {
            using var web = BillPages.SignedIn("2001", "pass2001");
            string tid = "MMP" + DateTime.Now.Ticks;
            // The angle brackets in desc check that the reason is HTML-encoded when shown.
            Return(web, "F", tid, "BNK" + DateTime.Now.Ticks, "Cancelled by user <limit 5000>");
            Assert.Contains("Transaction Failed", web.Html);
            Assert.Contains(">Cancelled by user &lt;limit 5000&gt;<", web.Html);
            Assert.DoesNotContain("Transaction proceed", web.Html);

            string unsigned = "MMP" + DateTime.Now.Ticks, bank = "BNK" + DateTime.Now.Ticks;
            // A correct Ok answer without a signature must be treated as a failure.
            Return(web, "Ok", unsigned, bank, signed: false);
            Assert.Contains("Transaction Failed", web.Html);
            // No receipt mail was sent for the unsigned answer.
            Assert.False(Outbox.Mail("no." + bank));
            var log = TransactionLog("2001");
            Assert.DoesNotContain(tid, log);
            Assert.DoesNotContain(unsigned, log);
        }

        [Fact]
        public void GatewayOkSmsNamesTheBilledMonth()
        {
            // Saved so the finally block can put the template back.
            var template = AdminDb.Scalar("SELECT sms_BillPayment_Receiving FROM Company");
            AdminDb.Scalar("UPDATE Company SET sms_BillPayment_Receiving = 'Dear ##user##, Rs.##Payamt## for ##month## ref ##TID##'");
            try
            {
                using var web = BillPages.SignedIn("2001", "pass2001");
                string bank = "BNK" + DateTime.Now.Ticks;
                Return(web, "Ok", "MMP" + DateTime.Now.Ticks, bank);
                // The billed month is the month before the current one in invariant English; a run
                // in March expects February.
                string month = DateTime.Now.AddMonths(-1).ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture);
                Assert.True(Outbox.Sms("919876500001", $"Dear 2001, Rs.150.50 for {month} ref {bank}"));
            }
            finally
            {
                AdminDb.Scalar("UPDATE Company SET sms_BillPayment_Receiving = @t", ("@t", template));
            }
        }
    }
}
