using System.Net;
using Xunit;

namespace BillingSite.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void LoginPageAnswersWithItsForm()
        {
            using var web = new WebFormClient();
            web.Get("Login.aspx");
            Assert.Equal(HttpStatusCode.OK, web.Status);
            Assert.Contains("<form", web.Html);
            Assert.NotNull(web.Field("__VIEWSTATE"));
            Assert.NotNull(web.Input("UserName", "name"));
            Assert.NotNull(web.Input("Password", "name"));
            Assert.Equal("Login", web.Input("Login", "value"));
        }
    }
}
