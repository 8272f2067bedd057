/*
 * Drives the customer and admin Bill Management pages through WebFormClient and checks the HTML
 * they answer with: the bill list and its report, call search, filters, paging and export, and the
 * admin's lookup by extension. BillPages holds the steps the tests repeat: building form fields,
 * signing in, following the report window a postback registers, and making a client whose session
 * is gone. Fields left out of a Click keep the values the last response rendered, so later steps
 * in a test rely on what earlier steps set.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace BillingSite.Tests
{
    // Helpers of the customer pages (Bill Management), shared by BillTests, ComplaintProfileTests and PaymentTests.
    internal static class BillPages
    {
        /// <summary>
        /// ASP.NET gives this name prefix to controls inside the master page's content placeholder,
        /// so form posts must use the full names.
        /// </summary>
        public const string P = "ctl00$ContentPlaceHolder1$";

        // Form fields from name/value pairs; names get the content placeholder's prefix.
        public static Dictionary<string, string> F(params string[] nv)
        {
            var d = new Dictionary<string, string>();
            // Names and values alternate, so nv must hold an even count; with an odd count, nv[i +
            // 1] reads past the end and throws. A repeated name keeps its last value. For example,
            // F("ddlBilllst", "2") gives { "ctl00$ContentPlaceHolder1$ddlBilllst": "2" }.
            for (int i = 0; i < nv.Length; i += 2) d[P + nv[i]] = nv[i + 1];
            return d;
        }

        // Opens the report window the last response registered (asserting its address) and returns the report.
        public static string Preview(WebFormClient web, string expected = "PreviewReport.aspx")
        {
            // Takes the first window.open call whose address starts with PreviewReport.aspx and
            // captures up to the closing quote, so any query string is part of the match.
            var m = Regex.Match(web.Html, @"window\.open\('(PreviewReport\.aspx[^']*)'");
            Assert.True(m.Success, "no report window opened");
            // The address must equal expected exactly, query string included, e.g.
            // "PreviewReport.aspx?AccountName=Ravi+Kumar".
            Assert.Equal(expected, m.Groups[1].Value);
            // The captured address is relative, so it is resolved against the page that rendered
            // it before it is fetched.
            return web.Get(new Uri(web.Url, m.Groups[1].Value).ToString());
        }

        public static WebFormClient SignedIn(string user, string password)
        {
            var web = new WebFormClient();
            // A failed sign-in fails the calling test here, not at its first page.
            Assert.True(web.SignIn(user, password));
            return web;
        }

        // A client still signed in as web is, whose session has expired.
        public static WebFormClient SessionExpired(WebFormClient web)
        {
            var expired = new WebFormClient();
            // Every cookie except the session id is copied. The other cookies still go with each
            // request, but the server gets no session id and so has no session state for this
            // client.
            foreach (Cookie c in web.Cookies.GetAllCookies()) if (c.Name != "ASP.NET_SessionId") expired.Cookies.Add(c);
            return expired;
        }
    }

    public class BillTests
    {
        const string P = BillPages.P;
        static Dictionary<string, string> F(params string[] nv) => BillPages.F(nv);

        [Fact]
        public void CustomerViewsOwnBillInReport()
        {
            using var web = BillPages.SignedIn("2001", "pass2001");
            web.Get("Bill Management/BillRegister.aspx");
            // Each bill is listed as "Bill No n", two spaces, then a date range of digits and
            // slashes. Customer 2001 sees bills 1 and 2, while bill 3 turns up later under
            // extension 2002.
            Assert.Matches(@">Bill No 1  [\d/]+-[\d/]+<", web.Html);
            Assert.Contains(">Bill No 2  ", web.Html);
            Assert.DoesNotContain("Bill No 3", web.Html);

            // Choosing bill 2 makes the page register a report window whose query string carries
            // the account name.
            web.Click(P + "ViewBill", F("ddlBilllst", "2"));
            var html = BillPages.Preview(web, "PreviewReport.aspx?AccountName=Ravi+Kumar");
            Assert.Contains("ViewBill.rpt", html);
            Assert.Contains("AccountName = Ravi Kumar", html);
            Assert.Contains("UserAddress = 12 Park Street", html);
            // Exactly one data row, that of bill 2, reaches the report.
            Assert.Single(Regex.Matches(html, "<tr><td>"));
            Assert.Contains("<tr><td>2</td>", html);
            Assert.Contains("<td>598.90</td>", html);
            Assert.Equal(2, Regex.Matches(html, @"<td>\(\d+ bytes\)</td>").Count);
            Assert.DoesNotContain("color=red", html);
        }

        [Fact]
        public void AdminPicksBillsByExtension()
        {
            using var web = BillPages.SignedIn("Admin", "admin123");
            web.Get("Bill Management/BillRegister.aspx");
            // For the admin, ViewBill with no extension entered shows the not-found message and
            // registers no report window.
            web.Click(P + "ViewBill");
            Assert.Contains("Extension number not found.", web.Html);
            Assert.DoesNotContain("PreviewReport.aspx", web.Html);

            // A change in txtExtensionNo posts back at once. An unknown extension keeps the
            // message, while 2002 reloads the list with that extension's bills only.
            web.PostBack(P + "txtExtensionNo", "", F("txtExtensionNo", "9999"));
            Assert.Contains("Extension number not found.", web.Html);

            web.PostBack(P + "txtExtensionNo", "", F("txtExtensionNo", "2002"));
            Assert.Contains(">Bill No 3  ", web.Html);
            Assert.DoesNotContain("Bill No 1", web.Html);
            web.Click(P + "ViewBill", F("ddlBilllst", "3"));
            var html = BillPages.Preview(web, "PreviewReport.aspx?AccountName=Asha+Mehta");
            Assert.Contains("UserAddress = 7 Lake Road", html);
            Assert.Contains("<tr><td>3</td>", html);
        }

        [Fact]
        public void CustomerListsOwnCalls()
        {
            using var web = BillPages.SignedIn("2001", "pass2001");
            web.Get("Bill Management/CallReports.aspx");
            web.Click(P + "btnSearch");
            // With no filters, the search lists all three outgoing numbers of extension 2001, and
            // 01724501234 must stay out of this customer's list.
            foreach (var no in new[] { "02025501234", "07926401234", "02612201234" }) Assert.Contains(no, web.Html);
            Assert.DoesNotContain("01724501234", web.Html);
        }

        [Fact]
        public void CallReportsSendsAnExpiredSessionToLogin()
        {
            using var web = BillPages.SignedIn("2001", "pass2001");
            using var expired = BillPages.SessionExpired(web);
            expired.Get("Bill Management/CallReports.aspx");
            // A request without session state is answered with a 302 to the login page instead of
            // the call list.
            Assert.Equal(HttpStatusCode.Found, expired.Status);
            Assert.Contains("Login.aspx", expired.Location);
        }

        [Fact]
        public void CustomerFiltersCallsAndExports()
        {
            using var web = BillPages.SignedIn("2001", "pass2001");
            web.Get("Bill Management/CallReports.aspx");
            // Incoming calls are filtered to the caller 9898022222, so other incoming numbers drop
            // out.
            web.Click(P + "btnSearch", F("CallType", "rbtincoming", "phoneNumber", "9898022222"));
            Assert.Contains(">9898022222<", web.Html);
            Assert.DoesNotContain("9822011111", web.Html);

            // dd/MM/yyyy: 10 to 30 April holds only the call of the 15th.
            web.Click(P + "btnSearch", F("CallType", "rbtOutgoing", "phoneNumber", "", "frmDate", "10/04/2026", "ToDate", "30/04/2026"));
            Assert.Contains("07926401234", web.Html);
            Assert.DoesNotContain("02025501234", web.Html);
            Assert.DoesNotContain("02612201234", web.Html);

            // Only the phone number changes here. Call type and dates keep what the last response
            // rendered, and no call matches "000".
            web.Click(P + "btnSearch", F("phoneNumber", "000"));
            Assert.Contains("No Record Found.", web.Html);

            // The number and both dates are cleared before exporting, so the file holds
            // 02612201234, which the April range left out.
            web.Click(P + "btnExcel", F("phoneNumber", "", "frmDate", "", "ToDate", ""));
            Assert.Equal(HttpStatusCode.OK, web.Status);
            // The export comes back as a download named CallReport.xls, and its body is still
            // readable as text through web.Html.
            Assert.Contains("filename=CallReport.xls", web.Header("Content-Disposition"));
            Assert.Contains("02612201234", web.Html);
        }

        [Fact]
        public void CallGridPagesAt200Rows()
        {
            // No page adds calls: 201 calls of a made-up extension go straight into the FoxPro data, and out again.
            AdminDb.Fox(@"WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 201)
                   INSERT INTO ""data\outgoing"" SELECT '2998', 'T9', '2026-07-01 10:00:00', '2026-07-01', '0' || i, 'Pune', 1, 1, 1.0 FROM n");
            // The recursive query counts i from 1 to 201, giving 201 calls for 2998 on one day
            // with numbers "01" to "0201". The finally removes them by that value even when an
            // assertion fails.
            try
            {
                using var web = BillPages.SignedIn("Admin", "admin123");
                web.Get("Bill Management/CallReports.aspx");
                web.Click(P + "btnSearch", F("txtExtensionFrm", "2998", "frmDate", "01/07/2026", "ToDate", "01/07/2026"));
                // The grid shows 200 rows per page, so page 1 holds 200 of the 201 calls and the
                // Page$2 postback shows the last one.
                Assert.Equal(200, Regex.Matches(web.Html, "<td>2998</td>").Count);
                web.PostBack(P + "gvData", "Page$2");
                Assert.Single(Regex.Matches(web.Html, "<td>2998</td>"));
            }
            finally
            {
                AdminDb.Fox(@"DELETE FROM ""data\outgoing"" WHERE phone_no = '2998'");
            }
        }

        [Fact]
        public void AdminCallReportNeedsExtensionAndDates()
        {
            using var web = BillPages.SignedIn("Admin", "admin123");
            web.Get("Bill Management/CallReports.aspx");
            // Checks run in a fixed order: extension, then from date, then to date, and each is
            // reported only once the ones before it are present.
            web.Click(P + "btnSearch");
            Assert.Contains("Extension number not found.", web.Html);
            web.Click(P + "btnSearch", F("txtExtensionFrm", "2002"));
            // Extension 2002 from the last click is still in the form, so only the from date is
            // now reported missing.
            Assert.Contains("Please enter from date.", web.Html);
            web.Click(P + "btnSearch", F("frmDate", "01/05/2026"));
            Assert.Contains("Please enter to date.", web.Html);
            // With all three present, no validation message remains, and extension 2009 simply has
            // no calls from 01/05/2026 to 30/06/2026.
            web.Click(P + "btnSearch", F("txtExtensionFrm", "2009", "ToDate", "30/06/2026"));
            Assert.Contains("No Record Found.", web.Html);
            Assert.DoesNotContain("Please enter", web.Html);

            // The range 2001 to 2002, with the carried dates, lists calls of both extensions, yet
            // 01724501234 still stays out.
            web.Click(P + "btnSearch", F("txtExtensionFrm", "2001", "txtExtensionTo", "2002"));
            Assert.Contains("02612201234", web.Html);
            Assert.Contains("02025509876", web.Html);
            Assert.DoesNotContain("01724501234", web.Html);

            web.Click(P + "btnReset");
            // Reset empties all four filter boxes and the results grid.
            foreach (var f in new[] { "txtExtensionFrm", "txtExtensionTo", "frmDate", "ToDate" }) Assert.Equal("", web.Field(P + f));
            Assert.DoesNotContain("02612201234", web.Html);
        }
    }
}
