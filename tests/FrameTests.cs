/*
 * Signs in as admin or as customer, opens the framed main page and its menu frame, and checks the
 * menu groups and links each role gets. For the admin, it also opens the footer and every menu
 * link and requires each to answer 200.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace BillingSite.Tests
{
    public class FrameTests
    {
        [Fact]
        public void AdminFrameMenuOpensEveryPage()
        {
            using var web = new WebFormClient();
            Assert.True(web.SignIn("Admin", "admin123"));
            var (menuUrl, frames) = OpenMenu(web);
            Assert.Equal("Home.aspx", frames["content"]);
            Assert.Equal("footer.aspx", frames["footer"]);
            Assert.Equal(new[] { "Home", "Bill Management", "Master", "System" }, Groups(web.Html));
            var links = Links(web.Html);
            Assert.Equal(new[] { "Home", "Bill Register", "Call Reports", "Complaint Entry", "State Master", "City Master", "Company Setup",
                "Import Master", "Transaction Log", "Update Software", "Change Password", "Logout" }, links.Select(l => l.Text));
            // Logout comes last: opening it signs the user out.
            foreach (var url in links.Select(l => new Uri(menuUrl, l.Href)).Prepend(new Uri(WebFormClient.Site, frames["footer"])))
            {
                // All pages are fetched with the same client, and a failing status puts the
                // address and status in the message.
                web.Get(url.ToString());
                Assert.True(web.Status == HttpStatusCode.OK, url + " answered " + web.Status);
            }
        }

        [Fact]
        public void CustomerMenuHasBillPagesAndLogoutOnly()
        {
            using var web = new WebFormClient();
            Assert.True(web.SignIn("2001", "pass2001"));
            OpenMenu(web);
            Assert.Equal(new[] { "Home", "Bill Management", "System" }, Groups(web.Html));
            Assert.Equal(new[] { "Home", "Bill Register", "Call Reports", "Complaint Entry", "My Profile", "Pay Bill", "Logout" },
                Links(web.Html).Select(l => l.Text));
        }

        // Opens the main frame, checks its title, then opens the page of the frame named menu.
        static (Uri, Dictionary<string, string>) OpenMenu(WebFormClient web)
        {
            web.Get("Default.aspx");
            Assert.Matches(@"<title>\s*Telephone Billing\s*</title>", web.Html);
            // Maps each iframe's name to its src, so the content, menu and footer frames can be
            // looked up by name.
            var frames = Regex.Matches(web.Html, @"<iframe name=""(\w+)"" src=""([^""]*)""").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            // The menu's address is kept because its links are relative to the menu page, not to
            // Default.aspx.
            var menuUrl = new Uri(WebFormClient.Site, frames["menu"]);
            web.Get(menuUrl.ToString());
            return (menuUrl, frames);
        }

        /// <summary>
        /// Group headings are the HTML-decoded texts of span elements, in page order.
        /// </summary>
        static List<string> Groups(string html) =>
            Regex.Matches(html, @"<span>([^<]*)</span>").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();

        /// <summary>
        /// Only anchors whose sole attribute is href match. Address and text are HTML-decoded, so
        /// an "&amp;amp;" in a query string becomes "&amp;" before the address is built.
        /// </summary>
        static List<(string Href, string Text)> Links(string html) =>
            Regex.Matches(html, @"<a href=""([^""]*)"">([^<]*)</a>")
                .Select(m => (WebUtility.HtmlDecode(m.Groups[1].Value), WebUtility.HtmlDecode(m.Groups[2].Value))).ToList();
    }
}
