/*
 * Tests complaint entry by customers and by the admin, the complaint register and pending reports,
 * complaint numbering under concurrent posts, and the customer's profile update. Outbox reads what
 * the mail and SMS services wrote under .run: mail as .eml files, and SMS as one JSON object per
 * line. A lodged complaint is checked three ways: the number in the page message, a mail to the
 * account's address, and an SMS to its mobile, both carrying that number.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace BillingSite.Tests
{
    // What the mail, SMS and payment gateway stand-ins kept (under <RepoRoot>/.run).
    internal static class Outbox
    {
        static string Run(string name) => Path.Combine(WebFormClient.RepoRoot, ".run", name);

        /// <summary>
        /// True only when some .eml file contains every given text. A missing mail folder gives
        /// false instead of throwing, and each call rereads all files.
        /// </summary>
        public static bool Mail(params string[] parts) =>
            Directory.Exists(Run("mail")) && Directory.GetFiles(Run("mail"), "*.eml").Any(f => parts.All(File.ReadAllText(f).Contains));

        /// <summary>
        /// Blank lines are skipped and every other line is parsed as its own JSON document. A
        /// missing file yields an empty list, so a check against it is simply false.
        /// </summary>
        public static List<JsonElement> Lines(string file) =>
            File.Exists(Run(file)) ? File.ReadAllLines(Run(file)).Where(l => l.Trim() != "").Select(l => JsonDocument.Parse(l).RootElement).ToList() : new();

        /// <summary>
        /// The mobile is matched by its ending, so "9876500002" also finds a number stored with a
        /// leading country code. The message must match in full.
        /// </summary>
        public static bool Sms(string mobileEnd, string message) =>
            Lines("sms/messages.jsonl").Any(m => m.GetProperty("mobile").GetString().EndsWith(mobileEnd) && m.GetProperty("message").GetString() == message);
    }

    public class ComplaintProfileTests
    {
        const string P = BillPages.P;
        static Dictionary<string, string> F(params string[] nv) => BillPages.F(nv);
        /// <summary>
        /// Eight hex digits of a new Guid make each complaint text distinct, so a report row can be
        /// tied to this run.
        /// </summary>
        static string Unique(string text) => text + " " + Guid.NewGuid().ToString("N")[..8];

        [Fact]
        public void CustomerLodgesComplaintAndSeesItInRegister()
        {
            using var web = BillPages.SignedIn("2001", "pass2001");
            web.Get("Bill Management/ComplaintEntry.aspx");
            foreach (var t in new[] { ">Dead Phone<", ">Noisy Line<", ">Billing Query<" }) Assert.Contains(t, web.Html);
            var text = Unique("Line hums");
            // Type 2 is Noisy Line, as the confirmation names it, and the complaint number is read
            // from that confirmation.
            web.Click(P + "btnEntryComplaint", F("ddlCType", "2", "txtComplaint", text));
            var no = Regex.Match(web.Html, @"Your complaint no\. (\d+) regarding Noisy Line has been received").Groups[1].Value;
            Assert.NotEqual("", no);
            // The mail and the SMS both carry the new number, and the SMS check expects 91 in
            // front of the mobile.
            Assert.True(Outbox.Mail("To: ravi@example.test", "Subject: Complaint received against No: " + no));
            Assert.True(Outbox.Sms("919876500001", $"Dear 2001, complaint no {no} regarding Noisy Line received."));

            // Print registers the complaint register report. Its row must hold this number, a date
            // cell skipped by [^<]*, the extension, the text and the type.
            web.Click(P + "Print");
            var html = BillPages.Preview(web);
            Assert.Contains("ComplaintRegister.rpt", html);
            Assert.Matches($@"<td>{no}</td><td>[^<]*</td><td>2001</td><td>{text}</td><td>Noisy Line</td>", html);
            Assert.DoesNotContain("Crackling noise", html);
        }

        [Fact]
        public void ComplaintNumbersGrowPastShortRangeAndStayUnique()
        {
            // A seeded row with sl_no 40000, above the 32767 a C# short can hold, makes the next
            // number 40001.
            AdminDb.Fox(@"INSERT INTO ""data\comp"" (sl_no, dt, phone_no, ac_desc, comp_type, comp_code) VALUES (40000, '2026-07-01 10:00:00', '2998', 'x', 'Dead Phone', 1)");
            // Six clients alternate between extensions 2001 and 2002 and are all signed in before
            // the concurrent part.
            var clients = Enumerable.Range(0, 6).Select(i => BillPages.SignedIn(i % 2 == 0 ? "2001" : "2002", i % 2 == 0 ? "pass2001" : "pass2002")).ToList();
            try
            {
                clients[0].Get("Bill Management/ComplaintEntry.aspx");
                clients[0].Click(P + "btnEntryComplaint", F("ddlCType", "1", "txtComplaint", Unique("Dead line")));
                Assert.Contains("Your complaint no. 40001 regarding Dead Phone", clients[0].Html);

                // Every client loads the form first, so the six submissions below only post.
                clients.ForEach(c => c.Get("Bill Management/ComplaintEntry.aspx"));
                // The six complaints are posted at once, and each must get a number with no two
                // the same.
                Parallel.ForEach(clients, c => c.Click(P + "btnEntryComplaint", F("ddlCType", "2", "txtComplaint", Unique("Same time"))));
                var numbers = clients.Select(c => Regex.Match(c.Html, @"Your complaint no\. (\d+)").Groups[1].Value).ToList();
                Assert.DoesNotContain("", numbers);
                Assert.Equal(6, numbers.Distinct().Count());
            }
            finally
            {
                clients.ForEach(c => c.Dispose());
                // Removes the seeded row and every complaint this test numbered, all at 40000 or
                // above.
                AdminDb.Fox(@"DELETE FROM ""data\comp"" WHERE sl_no >= 40000");
            }
        }

        [Fact]
        public void AdminLodgesForExtensionAndListsPending()
        {
            using var web = BillPages.SignedIn("Admin", "admin123");
            web.Get("Bill Management/ComplaintEntry.aspx");
            var text = Unique("No dial tone");
            web.Click(P + "btnEntryComplaint", F("txtComplaint", text));
            // The admin form checks the type, then the text, then the extension, and saves nothing
            // until all three pass.
            Assert.Contains("Please select the complaint type", web.Html);
            web.Click(P + "btnEntryComplaint", F("ddlCType", "3", "txtComplaint", ""));
            Assert.Contains("Please enter the complaint", web.Html);
            web.Click(P + "btnEntryComplaint", F("ddlCType", "3", "txtComplaint", text));
            Assert.Contains("Extension number not found.", web.Html);

            web.Click(P + "btnEntryComplaint", F("ddlCType", "3", "txtComplaint", text, "txtExtensionNo", "2002"));
            // The admin's confirmation is worded differently from the customer's and names the
            // extension it was lodged for.
            var no = Regex.Match(web.Html, @"Complaint no\. (\d+) regarding Billing Query has been successfully registered for 2002\.").Groups[1].Value;
            Assert.NotEqual("", no);
            Assert.True(Outbox.Mail("To: asha@example.test", "Subject: Complaint received against No: " + no));
            // Only the tail of the mobile is given, so a stored country code doesn't matter.
            Assert.True(Outbox.Sms("9876500002", $"Dear 2002, complaint no {no} regarding Billing Query received."));

            web.Click(P + "Pending");
            var html = BillPages.Preview(web);
            Assert.Contains(text, html);
            Assert.Contains("Crackling noise on the line", html);
            Assert.DoesNotContain("Phone dead since morning", html);
        }

        [Fact]
        public void ProfileUpdateReachesMastAndNextSms()
        {
            using var web = BillPages.SignedIn("2002", "pass2002");
            web.Get("Bill Management/MyProfile.aspx");
            // The profile opens with the mobile and mail address on file for 2002.
            Assert.Equal("9876500002", web.Field(P + "txtPhoneNo"));
            Assert.Equal("asha@example.test", web.Field(P + "txtEmailId"));
            try
            {
                web.Click(P + "btnUpdate", F("txtPhoneNo", "9000022222", "txtEmailId", "asha.new@example.test"));
                Assert.Contains("Record updated sucessfully.", web.Html);
                web.Get("Bill Management/MyProfile.aspx");
                Assert.Equal("9000022222", web.Field(P + "txtPhoneNo"));
                Assert.Equal("asha.new@example.test", web.Field(P + "txtEmailId"));

                // A complaint lodged after the update shows the contact details are read when the
                // complaint is sent: the SMS goes to the new mobile and the mail to the new
                // address.
                web.Get("Bill Management/ComplaintEntry.aspx");
                web.Click(P + "btnEntryComplaint", F("ddlCType", "1", "txtComplaint", Unique("Dead after update")));
                var no = Regex.Match(web.Html, @"Your complaint no\. (\d+)").Groups[1].Value;
                Assert.True(Outbox.Sms("919000022222", $"Dear 2002, complaint no {no} regarding Dead Phone received."));
                Assert.True(Outbox.Mail("To: asha.new@example.test", "Subject: Complaint received against No: " + no));
            }
            finally
            {
                // Reloads the page and writes the original details back even when an assertion
                // failed, and the check after the finally confirms they took.
                web.Get("Bill Management/MyProfile.aspx");
                web.Click(P + "btnUpdate", F("txtPhoneNo", "9876500002", "txtEmailId", "asha@example.test"));
            }
            Assert.Equal("9876500002", web.Field(P + "txtPhoneNo"));
        }
    }
}
