/*
 * Exercises the admin-only pages (software update, import mapping, transaction log) and checks
 * each result both in the returned HTML and directly in the database through AdminDb. Text and
 * Hidden read a label's text and a div's display state out of raw HTML, and Mapped and Tables read
 * the import grid and the temporary tables. Pay posts a payment gateway callback inside a
 * customer's cookies so that the transaction log gains a row, which the log tests then search by
 * extension and date. Rows the tests change (the Company stamp, a Process_Master entry, leftover
 * temp tables) are put back or dropped by the tests themselves.
 */
using System.Text.RegularExpressions;
using Xunit;
using Form = System.Collections.Generic.Dictionary<string, string>;

namespace BillingSite.Tests
{
    // The admin's tools: software update, import mapping, transaction log.
    public class AdminToolsTests
    {
        /// <summary>
        /// Name prefix of controls inside the master page's content placeholder.
        /// </summary>
        const string P = "ctl00$ContentPlaceHolder1$";

        /// <summary>
        /// The lazy (.*?) with Singleline stops at the first closing span or div, even across line
        /// breaks; an absent id yields an empty string.
        /// </summary>
        static string Text(WebFormClient web, string id) => Regex.Match(web.Html, @"id=""" + id + @"""[^>]*>(.*?)</(span|div)>", RegexOptions.Singleline).Groups[1].Value;

        /// <summary>
        /// [^&gt;]* keeps the search inside the div's opening tag, so only an inline display:none
        /// on that div counts.
        /// </summary>
        static bool Hidden(WebFormClient web, string id) => Regex.IsMatch(web.Html, @"<div id=""" + id + @"""[^>]*display:none");

        [Fact]
        public void SoftwareUpdateAsksTheAdminPasswordAndStampsTheCompany()
        {
            // Snapshot of the Company stamp, used both to check the page's labels and to restore
            // the row afterwards.
            var before = (AdminDb.Scalar("SELECT Last_Updated_On FROM Company"), AdminDb.Scalar("SELECT Updated_By FROM Company"));
            using var web = MasterTests.Admin("Updates/Default.aspx");
            // The page shows the timestamp down to milliseconds, with colon-separated
            // milliseconds, in the invariant culture.
            Assert.Equal(Convert.ToDateTime(before.Item1).ToString("dd MMM yyyy HH:mm:ss:fff", System.Globalization.CultureInfo.InvariantCulture), Text(web, "lblUpdatedOn"));
            Assert.Equal(Convert.ToString(before.Item2), Text(web, "lblUpdatedBy"));
            Assert.True(Hidden(web, "confirm"));
            try
            {
                // btnOk only reveals the password box; the update runs on btnConfirmOk.
                web.Click("btnOk");
                Assert.False(Hidden(web, "confirm"));
                web.Click("btnConfirmOk", new Form { ["Admin_Password"] = "wrong" });
                Assert.Equal("Invalid Password.Unable to update software.", Text(web, "ErrorMessage"));
                // The box is opened again before the second, correct attempt.
                web.Click("btnOk");
                web.Click("btnConfirmOk", new Form { ["Admin_Password"] = "admin123" });
                Assert.Contains("Software Updated Successfully", Text(web, "ErrorMessage"));
                Assert.NotEqual(before.Item1, AdminDb.Scalar("SELECT Last_Updated_On FROM Company"));
                web.Get("Updates/Default.aspx");
                Assert.Equal("Admin", Text(web, "lblUpdatedBy"));
            }
            finally
            {
                // Puts back both columns, since a successful update overwrote them.
                AdminDb.Scalar("UPDATE Company SET Last_Updated_On = @on, Updated_By = @by", ("@on", before.Item1), ("@by", before.Item2));
            }
            web.Click("btnCancel");
            Assert.EndsWith("/Home.aspx", web.Location);
        }

        [Fact]
        public void SoftwareUpdateRefusesStaff()
        {
            using var web = new WebFormClient();
            Assert.True(web.SignIn("Clerk", "clerk123"));
            web.Get("Updates/Default.aspx");
            web.Click("btnOk");
            Assert.Equal("Only Admin can update software.", Text(web, "ErrorMessage"));
            // The refusal happens before the password box is shown.
            Assert.True(Hidden(web, "confirm"));
        }

        [Fact]
        public void ImportMasterMapsTheChosenTableAndShowsTheSampleFile()
        {
            using var web = MasterTests.Admin("Master/ImportMaster.aspx");
            // A state_zone entry makes the grid offer East and West as constant values; it is
            // deleted right after the postback because the grid has already been rendered.
            AdminDb.Scalar("INSERT INTO Process_Master (Field_Name, Combo_Value) VALUES ('state_zone', 'East,West')");
            try
            {
                web.PostBack(P + "Import_Type", "", new Form { [P + "Import_Type"] = "State_Master" });
            }
            finally
            {
                AdminDb.Scalar("DELETE FROM Process_Master WHERE Field_Name = 'state_zone' AND Combo_Value = 'East,West'");
            }
            Assert.Equal(new[] { "state_name 30", "state_zone 20", "state_name 60", "city_name 60" }, Mapped(web));
            Assert.Contains(@"<option selected=""selected"" value=""No Mapping"">No Mapping</option>", web.Html);
            // GridView data rows start at ctl02, so the state_zone row (ctl03) gets the East/West
            // dropdown and the state_name row (ctl02) gets none.
            Assert.Matches(@"gvDatabaseTable\$ctl03\$constantValue""[^>]*>\s*<option[^>]*>--Select--</option>\s*<option value=""East"">", web.Html);
            Assert.DoesNotContain("ctl02$constantValue", web.Html);
            web.PostBack(P + "Import_Type", "", new Form { [P + "Import_Type"] = "City_Master" });
            Assert.Equal(new[] { "city_name 60", "state_name 30", "city_name 60" }, Mapped(web));

            // Save needs rows read from a file (none was uploaded): no temp table stays.
            var tables = Tables();
            web.ClickImage(P + "imgBtnSave", new Form { [P + "ImportFromType"] = ".xls" });
            var left = Tables().Except(tables).ToList();
            // Leftovers are dropped before the assertions so that a failure does not carry them
            // into later runs.
            foreach (var t in left) AdminDb.Scalar("DROP TABLE [" + t + "]");
            Assert.StartsWith("Error", Text(web, "ctl00_ContentPlaceHolder1_ErrorMessage"));
            Assert.DoesNotContain("inserted successfully", web.Html);
            Assert.Empty(left);

            web.PostBack(P + "ImportFromType", "", new Form { [P + "ImportFromType"] = "Sample" });
            Assert.False(Hidden(web, "ctl00_ContentPlaceHolder1_pnlSample"));
            // The link's postback answers with script that opens the sample file in a new window.
            web.PostBack(P + "LinkButton1");
            Assert.Contains("window.open('samplefile.aspx'", web.Html);
            web.Get("Master/samplefile.aspx");
            Assert.Contains("<td>State_Name,State_Zone</td>", web.Html);
            Assert.Contains("<td>State_Name,City_Name</td>", web.Html);
        }

        /// <summary>
        /// Each match is a grid row following its No Mapping radio button: the captured field name,
        /// then the number in the third cell after it.
        /// </summary>
        static string[] Mapped(WebFormClient web) => Regex.Matches(web.Html, @"NoMapping"" /></td><td>(\w+)</td><td>\w+</td><td>(\d+)</td>")
            .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToArray();

        /// <summary>
        /// SQLite's LIKE ignores ASCII case; with no match, group_concat returns null,
        /// Convert.ToString makes it an empty string, and Split then yields an empty array.
        /// </summary>
        static string[] Tables() => Convert.ToString(AdminDb.Scalar("SELECT group_concat(name, '|') FROM sqlite_master WHERE name LIKE 'Temp%'")).Split('|', StringSplitOptions.RemoveEmptyEntries);

        static string Today(int days = 0) => DateTime.Today.AddDays(days).ToString("dd/MM/yyyy");

        // Posts the payment gateway's answer for a paid bill as the signed-in customer, so that the log has a row.
        static void Pay(WebFormClient customer, string tid)
        {
            // Sharing the customer's cookie container makes the callback arrive inside that
            // customer's session, which ties the logged payment to that extension.
            using var http = new HttpClient(new HttpClientHandler { CookieContainer = customer.Cookies });
            var fields = new Form { ["f_code"] = "Ok", ["mmp_txn"] = tid, ["mer_txn"] = "B" + tid, ["amt"] = "10.50", ["bank_name"] = "Test Bank", ["discriminator"] = "NB" };
            Assert.True(http.PostAsync(new Uri(WebFormClient.Site, "Thanks/VerifyPayBill.aspx"), new FormUrlEncodedContent(PaymentTests.Signed(fields))).Result.IsSuccessStatusCode);
        }

        /// <summary>
        /// Fills all four criteria fields on every call; passing printExcel instead of btnSearch
        /// runs the same criteria as an export.
        /// </summary>
        static void Search(WebFormClient web, string from, string to, string fromDate, string toDate, string button = "btnSearch") =>
            web.Click(P + button, new Form { [P + "txtExtensionFrm"] = from, [P + "txtExtensionTo"] = to, [P + "frmDate"] = fromDate, [P + "ToDate"] = toDate });

        [Fact]
        public void TransactionLogFindsAPaymentByExtensionAndDateAndExportsIt()
        {
            using var customer = new WebFormClient();
            Assert.True(customer.SignIn("2001", "pass2001"));
            string tid = "TL" + Guid.NewGuid().ToString("N")[..10];
            Pay(customer, tid);

            using var web = MasterTests.Admin("Master/TransactionLog.aspx");
            // An empty To field searches the single extension; the cases that follow check a range
            // that includes 2001, a range that excludes it, and dates from tomorrow onward.
            Search(web, "2001", "", Today(), Today());
            Assert.Contains("<td>" + tid + "</td>", web.Html);
            Search(web, "2000", "2001", Today(-1), Today(1));
            Assert.Contains("<td>" + tid + "</td>", web.Html);
            Search(web, "2002", "2009", Today(-1), Today(1));
            Assert.DoesNotContain(tid, web.Html);
            Search(web, "2001", "", Today(1), Today(2));
            Assert.DoesNotContain(tid, web.Html);

            using var other = new WebFormClient();
            Assert.True(other.SignIn("2002", "pass2002"));
            Pay(other, tid + "x");
            // A customer searching with no extension sees only their own payments, not those of
            // extension 2002.
            customer.Get("Master/TransactionLog.aspx");
            customer.Click(P + "btnSearch", new Form { [P + "frmDate"] = Today(), [P + "ToDate"] = Today() });
            Assert.Contains("<td>" + tid + "</td>", customer.Html);
            Assert.DoesNotContain(tid + "x", customer.Html);

            Search(web, "2001", "", Today(), Today(), "printExcel");
            // The export returns the same rows as an .xls attachment.
            Assert.Equal("attachment; filename=TransactionLog.xls", web.Header("Content-Disposition"));
            Assert.Contains("<td>" + tid + "</td>", web.Html);

            web.Get("Master/TransactionLog.aspx");
            Search(web, "2001", "", Today(), Today());
            // Reset clears all four fields and drops the grid.
            web.Click(P + "btnReset");
            Assert.All(new[] { "txtExtensionFrm", "txtExtensionTo", "frmDate", "ToDate" }, f => Assert.Equal("", web.Field(P + f)));
            Assert.DoesNotContain("gvData", web.Html);
        }

        [Fact]
        public void TransactionLogAsksForWhatIsMissingAndSaysWhenNothingMatches()
        {
            using var web = MasterTests.Admin("Master/TransactionLog.aspx");
            // Missing input is reported in the order extension, from date, to date; a valid range
            // with no payments reports no record.
            Search(web, "", "", Today(), Today());
            Assert.Equal("Extension number not found.", Text(web, "ctl00_ContentPlaceHolder1_noRecordMsg"));
            Search(web, "2001", "", "", Today());
            Assert.Equal("Please enter from date.", Text(web, "ctl00_ContentPlaceHolder1_noRecordMsg"));
            Search(web, "2001", "", Today(), "");
            Assert.Equal("Please enter to date.", Text(web, "ctl00_ContentPlaceHolder1_noRecordMsg"));
            Search(web, "2001", "", "13/01/2020", "14/01/2020");
            Assert.Equal("No Record Found.", Text(web, "ctl00_ContentPlaceHolder1_noRecordMsg"));
        }

        [Fact]
        public void TransactionLogGridPagesAt200Rows()
        {
            using var web = MasterTests.Admin("Master/TransactionLog.aspx");
            // Counts rows by their "Ok" gateway code cell, re-reading whatever HTML was loaded
            // last.
            int Rows() => Regex.Matches(web.Html, "<td>Ok</td>").Count;
            Search(web, "2001", "2002", Today(), Today());
            // Tops up only when there is no second page: with 150 rows shown, 51 payments bring
            // the total to 201, spread round-robin over four signed-in sessions.
            if (!web.Html.Contains("Page$2"))
            {
                var customers = Enumerable.Range(0, 4).Select(_ => new WebFormClient()).ToList();
                customers.ForEach(c => Assert.True(c.SignIn("2002", "pass2002")));
                Parallel.For(0, 201 - Rows(), new ParallelOptions { MaxDegreeOfParallelism = 4 }, i => Pay(customers[i % 4], "PG" + i));
                customers.ForEach(c => c.Dispose());
                Search(web, "2001", "2002", Today(), Today());
            }
            // The first page holds exactly 200 rows.
            Assert.Equal(200, Rows());
            web.PostBack(P + "gvData", "Page$2");
            // Page 2 holds the rest and links back to page 1.
            Assert.InRange(Rows(), 1, 200);
            Assert.Contains("Page$1", web.Html);
        }
    }
}
