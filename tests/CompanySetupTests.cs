/*
 * Exercises the admin's Company Setup page: reading and saving the Company row from different
 * tabs, uploading a logo, and sending a test mail and SMS. Saves go through the page, and the
 * database is read through AdminDb to check what the page never shows, such as stored passwords
 * and User_Log rows. Upload posts a multipart form outside WebFormClient, but with its cookies and
 * last rendered fields, and Jpeg builds the images it sends. Eventually polls Outbox instead of
 * checking mail and SMS once.
 */
using Xunit;
using Form = System.Collections.Generic.Dictionary<string, string>;

namespace BillingSite.Tests
{
    // Company setup: the Company row across its tabs, saving it, the logo upload, test mail and test SMS.
    public class CompanySetupTests
    {
        const string P = "ctl00$ContentPlaceHolder1$";
        const string Refused = "Only GIF or JPEG files are allowed for Company Logo.";

        /// <summary>
        /// Counts log rows of user '1' with exactly this text. Tests compare counts taken before
        /// and after a save, so rows left by earlier runs don't matter.
        /// </summary>
        static int Logged(string text) => Convert.ToInt32(AdminDb.Scalar("SELECT COUNT(1) FROM User_Log WHERE User_Id = '1' AND Log_Text = @t", ("@t", text)));

        [Fact]
        public void ShowsTheCompanyRowAndSavesItLoggingTheActiveTab()
        {
            using var web = MasterTests.Admin("Master/CompanySetup.aspx");
            Assert.Equal("Example Telecom Billing", web.Field(P + "txtCompanyName"));
            Assert.Equal("billing@localhost", web.Field(P + "Company_EMailId"));
            Assert.Equal("LOCAL-SMS-KEY", web.Field(P + "Authentication_String"));
            Assert.Equal("testuser", web.Field(P + "txtUserID"));
            // Both stored passwords are read so the test can show the page never renders them and
            // the saves below leave them unchanged.
            var passwords = (AdminDb.Scalar("SELECT EMail_Password FROM Company"), AdminDb.Scalar("SELECT PG_Password FROM Company"));
            Assert.DoesNotContain((string)passwords.Item1, web.Html);
            Assert.DoesNotContain((string)passwords.Item2, web.Html);
            string website = web.Field(P + "Website");
            // The log text a save writes depends on the active tab, so both counts are taken
            // first.
            int mailTab = Logged("Company Setup : Email Account Setting Changed"), companyTab = Logged("Company Setup : Company Set Up Changed");
            try
            {
                // Makes tab 1 active before saving, so the save is logged as an email account
                // change.
                web.PostBack(P + "TabContainer1", "1");
                web.ClickImage(P + "imgBtnSave", new Form { [P + "Website"] = "http://example.test/" });
                Assert.Equal("Record Updated Sucessfully.", MasterTests.Message(web));
                web.Get("Master/CompanySetup.aspx");
                Assert.Equal("http://example.test/", web.Field(P + "Website"));
                Assert.Equal(mailTab + 1, Logged("Company Setup : Email Account Setting Changed"));
            }
            finally
            {
                // A fresh Get returns to the first tab, so the restoring save is logged as a
                // company setup change.
                web.Get("Master/CompanySetup.aspx");
                web.ClickImage(P + "imgBtnSave", new Form { [P + "Website"] = website });
            }
            Assert.Equal(website, web.Field(P + "Website"));
            Assert.Equal(companyTab + 1, Logged("Company Setup : Company Set Up Changed"));
            // Neither save posted the passwords, yet both stored values come back unchanged.
            Assert.Equal(passwords, (AdminDb.Scalar("SELECT EMail_Password FROM Company"), AdminDb.Scalar("SELECT PG_Password FROM Company")));
        }

        [Fact]
        public void LogoUploadTakesOnlySmallGifOrJpeg()
        {
            using var web = MasterTests.Admin("Master/CompanySetup.aspx");
            string images = Path.Combine(WebFormClient.RepoRoot, "web", "images");
            var gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");
            var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
            try
            {
                // A GIF and a 1 x 1 JPEG are each accepted and stored as Company_Logo plus the
                // uploaded extension, byte for byte.
                foreach (var (file, type, data) in new[] { ("logo.gif", "image/gif", gif), ("logo.jpg", "image/jpeg", Jpeg(1, 1)) })
                {
                    string html = Upload(web, file, type, data);
                    string saved = "Company_Logo" + Path.GetExtension(file);
                    Assert.Contains("Record Updated Sucessfully.", html);
                    Assert.Contains(@"src=""../images/" + saved + @"""", html);
                    Assert.Equal(data, File.ReadAllBytes(Path.Combine(images, saved)));
                }
                // The bytes held in png are refused under a .png name and under a .jpg name, and a
                // text file is refused too, so the check looks past the file name and content
                // type.
                Assert.Contains(Refused, Upload(web, "logo.png", "image/png", png));
                Assert.Contains(Refused, Upload(web, "notes.txt", "text/plain", "not an image"u8.ToArray()));
                Assert.Contains(Refused, Upload(web, "png.jpg", "image/jpeg", png));
                // A 201 x 56 JPEG is a valid image, but it draws the size message instead.
                Assert.Contains("Maximum size height and width of the uploaded logo", Upload(web, "big.jpg", "image/jpeg", Jpeg(201, 56)));
                web.Get("Master/CompanySetup.aspx");
                // After the refused uploads, the page still shows the last accepted logo, the
                // JPEG.
                Assert.Contains(@"src=""../images/Company_Logo.jpg""", web.Html);
            }
            finally
            {
                // Points Company_Logo back at the default image and removes both saved files, even
                // after a failure.
                AdminDb.Scalar("UPDATE Company SET Company_Logo = '~/images/logo.jpg'");
                File.Delete(Path.Combine(images, "Company_Logo.gif"));
                File.Delete(Path.Combine(images, "Company_Logo.jpg"));
            }
        }

        [Fact]
        public void TestMailAndSmsReachTheirServersOrAskForAnAddress()
        {
            using var web = MasterTests.Admin("Master/CompanySetup.aspx");
            // With an empty address, the page asks for one.
            web.Click(P + "btnsendtestemail", new Form { [P + "txtSendEmail"] = "" });
            Assert.Equal("Please enter the valied email id.", MasterTests.Message(web));
            // Eight random hex digits make the address unique, so Outbox.Mail finds this mail
            // alone.
            string to = "setup" + Guid.NewGuid().ToString("N")[..8] + "@example.test";
            web.Click(P + "btnsendtestemail", new Form { [P + "txtSendEmail"] = to });
            Assert.Equal("E-Mail has been sent successfully.", MasterTests.Message(web));
            Assert.True(Eventually(() => Outbox.Mail(to)));

            web.Click(P + "btnTestSMSApi", new Form { [P + "txtmobile"] = "", [P + "txtSMSText"] = "hello" });
            Assert.Equal("Please enter the valied mobile number.", MasterTests.Message(web));
            string text = "Setup test " + Guid.NewGuid().ToString("N")[..8];
            // A successful SMS leaves lblMessage empty, so only the SMS outbox proves it was sent.
            web.Click(P + "btnTestSMSApi", new Form { [P + "txtmobile"] = "919800000001", [P + "txtSMSText"] = text });
            Assert.Equal("", MasterTests.Message(web));
            Assert.True(Eventually(() => Outbox.Sms("919800000001", text)));
        }

        static bool Eventually(Func<bool> check)
        {
            // Tries up to 50 times with 100 ms pauses, about 5 seconds in all, then returns one
            // last check, so a condition met during the final pause still passes.
            for (int i = 0; i < 50 && !check(); i++) Thread.Sleep(100);
            return check();
        }

        // Saves the page (last fetched by web) as a multipart post with a logo file; returns the answer.
        static string Upload(WebFormClient web, string file, string type, byte[] data)
        {
            using var form = new MultipartFormDataContent();
            // Every field the last response rendered is posted, so the server sees a postback of
            // that page. web itself is not updated, so each Upload reuses the same fields.
            foreach (var f in web.Fields()) form.Add(new StringContent(f.Value), f.Key);
            // An image button posts its name with .x and .y click coordinates, and these two
            // values make the server treat the post as a press of imgBtnSave.
            form.Add(new StringContent("1"), P + "imgBtnSave.x");
            form.Add(new StringContent("1"), P + "imgBtnSave.y");
            var part = new ByteArrayContent(data);
            part.Headers.ContentType = new(type);
            form.Add(part, P + "FileUploadLogo", file);
            // The new HttpClient shares web's cookie container, so the post runs in the signed-in
            // session. The response body is returned, not stored in web.
            using var http = new HttpClient(new HttpClientHandler { CookieContainer = web.Cookies });
            return http.PostAsync(new Uri(WebFormClient.Site, "Master/CompanySetup.aspx"), form).Result.Content.ReadAsStringAsync().Result;
        }

        // A grey baseline JPEG of w x h (one component, one-code Huffman tables: every block is DC 0, EOB).
        static byte[] Jpeg(int w, int h)
        {
            // Starts with the SOI marker. Each segment Seg writes is 0xFF, a marker, a big-endian
            // length that counts its own two bytes, and then the data.
            var s = new List<byte> { 0xFF, 0xD8 };
            void Seg(byte marker, params byte[] d) => s.AddRange(new byte[] { 0xFF, marker, (byte)((d.Length + 2) >> 8), (byte)(d.Length + 2) }.Concat(d));
            // One quantisation table, number 0, with 8-bit precision and all 64 values set to 1.
            Seg(0xDB, new byte[] { 0 }.Concat(Enumerable.Repeat((byte)1, 64)).ToArray());
            // Baseline frame: 8-bit samples, height then width as 16-bit big-endian, and one
            // component with id 1, 1x1 sampling and quantisation table 0.
            Seg(0xC0, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 1, 1, 0x11, 0);
            // A DC table (0x00) and an AC table (0x10), each with one code of length 1 for symbol
            // 0. In the DC table that symbol means a difference of 0, and in the AC table it means
            // end of block.
            foreach (byte table in new byte[] { 0x00, 0x10 }) Seg(0xC4, new byte[] { table, 1 }.Concat(new byte[16]).ToArray());
            // Scan of component 1 using DC and AC tables 0, with spectral range 0 to 63.
            Seg(0xDA, 1, 1, 0, 0, 0x3F, 0);
            // Each 8 x 8 block costs two one-bit codes. For example, 201 x 56 gives 26 x 7 = 182
            // blocks and 364 bits, and 1 x 1 gives one block and 2 bits.
            int bits = (w + 7) / 8 * ((h + 7) / 8) * 2;
            s.AddRange(new byte[bits / 8]);
            // The last partial byte is padded with 1 bits: 364 bits leave 4, giving 0x0F, and 2
            // bits leave 6, giving 0x3F. Every code bit is 0, so no 0xFF byte appears that would
            // need stuffing.
            if (bits % 8 != 0) s.Add((byte)((1 << (8 - bits % 8)) - 1));
            // The EOI marker closes the image.
            s.AddRange(new byte[] { 0xFF, 0xD9 });
            return s.ToArray();
        }
    }
}
