/*
 * Drives the billing site's sign-in, sign-out, password change and rights checks through
 * WebFormClient instances, each acting as a separate browser with its own cookies and server
 * session. Each test signs in, requests pages and inspects the returned HTML, redirect location or
 * status. Tests that change shared data (the admin password, a state record) undo the change in a
 * finally block so later tests can still sign in and find the same rows. Change and Rights are
 * helpers for the password form and for reading the page's rights labels.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace BillingSite.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Name prefix that the content placeholder gives to controls on pages using the master
        /// layout; the login and change-password fields are posted with bare names instead.
        /// </summary>
        const string P = "ctl00$ContentPlaceHolder1$";

        [Fact]
        public void AdminAndCustomerSignInToTheMainFrame()
        {
            using var web = new WebFormClient();
            web.Get("Default.aspx");
            // Location holds the redirect target, so an anonymous request for the main page must
            // be sent to the login page.
            Assert.Contains("/Login.aspx", web.Location);
            web.Get("Login.aspx");
            Assert.Contains("Telephone Billing", web.Html);
            // Every .axd resource the login page references must load without a session; each one
            // is fetched by a fresh cookieless client, and HtmlDecode turns &amp; in its query
            // back into &.
            foreach (Match m in Regex.Matches(web.Html, @"src=""/([^""]*\.axd[^""]*)"""))
            {
                using var anonymous = new WebFormClient();
                anonymous.Get(WebUtility.HtmlDecode(m.Groups[1].Value));
                Assert.Equal(HttpStatusCode.OK, anonymous.Status);
            }
            Assert.True(web.SignIn("Admin", "admin123"));
            Assert.EndsWith("/Default.aspx", web.Location);
            using var customer = new WebFormClient();
            // A customer signs in with the extension number as user name and lands on the same
            // main frame as the admin.
            Assert.True(customer.SignIn("2001", "pass2001"));
            Assert.EndsWith("/Default.aspx", customer.Location);
            customer.Get("Bill Management/BillRegister.aspx");
            // The trailing space keeps this from matching a later bill number that begins with 1,
            // such as Bill No 10.
            Assert.Contains("Bill No 1 ", customer.Html);
        }

        [Fact]
        public void WrongPasswordsDoNotSignIn()
        {
            using var web = new WebFormClient();
            // The admin branch answers on the same page, so the message is in the returned HTML.
            Assert.False(web.SignIn("Admin", "admin12"));
            Assert.Contains("Invalid User Name or Password !!", web.Html);
            // The customer branch sets the same message, then redirects to a fresh Login.aspx.
            Assert.False(web.SignIn("2001", "pass2002"));
            Assert.EndsWith("/Login.aspx", web.Location);
            // Neither failed attempt may leave the client signed in.
            web.Get("Default.aspx");
            Assert.Contains("/Login.aspx", web.Location);
        }

        [Fact]
        public void LogoutNoticeSignsOutAndReceivesUsersWithoutSession()
        {
            using var web = new WebFormClient();
            web.Get("LoginMessage.aspx");
            Assert.Matches(@"<title>\s*Telephone Billing\s*</title>", web.Html);
            // The notice's link targets _top so the whole frameset is replaced, not just the frame
            // holding the notice.
            Assert.Contains(@"href=""Login.aspx"" target=""_top""", web.Html);
            Assert.True(web.SignIn("Admin", "admin123"));
            // Copies every cookie except the session id, so this client keeps the other sign-in
            // cookies but has no server session; the page one folder down then offers
            // ../Login.aspx.
            using var newSession = new WebFormClient();
            foreach (Cookie c in web.Cookies.GetCookies(WebFormClient.Site))
            {
                if (c.Name != "ASP.NET_SessionId") newSession.Cookies.Add(c);
            }
            newSession.Get("Updates/Default.aspx");
            Assert.Contains(@"href=""../Login.aspx"" target=""_top""", newSession.Html);
            web.Get("Updates/Default.aspx");
            Assert.Contains("Last updated on", web.Html);
            // Loading the notice ends the session, which the following Default.aspx redirect
            // proves.
            web.Get("LoginMessage.aspx");
            web.Get("Default.aspx");
            Assert.Contains("/Login.aspx", web.Location);
        }

        [Fact]
        public void ChangePasswordChecksCurrentAndConfirmation()
        {
            using var web = new WebFormClient();
            Assert.True(web.SignIn("Admin", "admin123"));
            try
            {
                // The two failing attempts run first, while the stored password is still the
                // original, so their messages come from the current-password and confirmation
                // checks.
                Assert.Contains("Current password is incorrect.", Change(web, "admin12", "admin456", "admin456"));
                Assert.Contains("do not match", Change(web, "admin123", "admin456", "admin465"));
                Assert.Contains("Password changed successfully.", Change(web, "admin123", "admin456", "admin456"));
                // A new client proves the change reached the stored account and not only the
                // current session.
                using var again = new WebFormClient();
                Assert.False(again.SignIn("Admin", "admin123"));
                Assert.True(again.SignIn("Admin", "admin456"));
            }
            finally
            {
                using var restore = new WebFormClient();
                // Restores the original password; if the change never happened, this sign-in fails
                // and nothing is posted.
                if (restore.SignIn("Admin", "admin456")) Change(restore, "admin456", "admin123", "admin123");
            }
        }

        [Fact]
        public void ClerkWithoutRightsIsSentToUnauthorizeAndRetries()
        {
            using var web = new WebFormClient();
            Assert.True(web.SignIn("Clerk", "clerk123"));
            web.Get("Master/statemaster.aspx");
            // The clerk has no rights on this page, so the request is redirected to the notice
            // page.
            Assert.EndsWith("/unauthorize.aspx", web.Location);
            web.Follow();
            // On the notice page the image button leads back to the refused page.
            web.ClickImage("ImageButton1");
            Assert.EndsWith("/Master/statemaster.aspx", web.Location);
            using var fresh = new WebFormClient();
            Assert.True(fresh.SignIn("Clerk", "clerk123"));
            // Opened directly, with no refused page behind it, the button's postback still answers
            // OK and the button is no longer rendered.
            fresh.Get("unauthorize.aspx");
            fresh.ClickImage("ImageButton1");
            Assert.Equal(HttpStatusCode.OK, fresh.Status);
            Assert.Null(fresh.Input("ImageButton1", "type"));
        }

        [Fact]
        public void RightsComeFromUserRightsAndTheAdminHasAll()
        {
            using var admin = new WebFormClient();
            Assert.True(admin.SignIn("Admin", "admin123"));
            admin.Get("Master/CityMaster.aspx");
            Assert.Equal("True True True", Rights(admin.Html));
            using var clerk = new WebFormClient();
            Assert.True(clerk.SignIn("Clerk", "clerk123"));
            clerk.Get("Master/CityMaster.aspx");
            Assert.Equal("True True False", Rights(clerk.Html));
            // The current city is noted so that, after the refused delete, the admin can confirm
            // the record is unchanged.
            var city = clerk.Input(P + "City_Name", "value");
            clerk.ClickImage(P + "imgBtnDelete");
            Assert.Contains("Access Denied.", clerk.Html);
            admin.Get("Master/CityMaster.aspx");
            Assert.Equal(city, admin.Input(P + "City_Name", "value"));
        }

        [Fact]
        public void UserLogKeepsTheSessionsClientAddress()
        {
            using var web = new WebFormClient();
            Assert.True(web.SignIn("Admin", "admin123"));
            // A unique name keeps repeated or concurrent runs from colliding: "Zz" plus ten hex
            // digits.
            var name = "Zz" + Guid.NewGuid().ToString("N")[..10];
            web.Get("Master/statemaster.aspx");
            // Add puts the form into entry mode before Save posts the new fields.
            web.ClickImage(P + "imgBtnAdd");
            web.ClickImage(P + "imgBtnSave", new Dictionary<string, string> { [P + "State_Name"] = name, [P + "State_Zone"] = "North" });
            try
            {
                Assert.Contains("Record saved", web.Html);
                // The SQLite || operator joins user id and address, so the row must carry user id
                // 1 and the loopback address the test client connects from.
                Assert.Equal("1 127.0.0.1", AdminDb.Scalar("SELECT User_Id || ' ' || IP_Address FROM User_Log WHERE Log_Text = @t", ("@t", "State_Name " + name + " Added")));
            }
            finally
            {
                // Deletes only when the form still shows the new record, so a failed save never
                // removes some other state.
                if (web.Input(P + "State_Name", "value") == name) web.ClickImage(P + "imgBtnDelete");
            }
            Assert.Contains("Record deleted", web.Html);
        }

        static string Change(WebFormClient web, string current, string password, string confirm)
        {
            // The page is loaded first so the click posts back from its current form state.
            web.Get("ChangePassword.aspx");
            return web.Click("btnChange", new Dictionary<string, string>
            {
                ["txtCurrentPassword"] = current, ["txtNewPassword"] = password, ["txtConfirmPassword"] = confirm
            });
        }

        /// <summary>
        /// For Add, Edit and Del, captures the word inside the matching lbl…Right element, giving
        /// for example "True True False"; a missing label contributes an empty string.
        /// </summary>
        static string Rights(string html) => string.Join(" ", new[] { "Add", "Edit", "Del" }
            .Select(r => Regex.Match(html, "lbl" + r + @"Right""[^>]*>(\w*)<").Groups[1].Value));
    }
}
