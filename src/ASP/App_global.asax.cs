/*
 * Handles ASP.NET application events: registers the EO.Web runtime license at startup, copies the
 * root exception of each unhandled error into a static FunctionClass field, and stores every new
 * session's client address.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;

namespace ASP
{
    public class global_asax : System.Web.HttpApplication
    {
        void Application_Start(object sender, EventArgs e)
        {
            EO.Web.Runtime.AddLicense("YOUR_EO_WEB_LICENSE_KEY");
        }

        void Application_End(object sender, EventArgs e)
        {
            //  在应用程序关闭时运行的代码

        }

        void Application_Error(object sender, EventArgs e)
        {
            // 在出现未处理的错误时运行的代码

            FunctionClass.LastException = Server.GetLastError().GetBaseException();

        }

        void Session_Start(object sender, EventArgs e)
        {
            // 在新会话启动时运行的代码
            Session["IPAddress"] = Request.ServerVariables["remote_addr"].ToString();
        }

        void Session_End(object sender, EventArgs e)
        {
            //// 在会话结束时运行的代码。 
            //// 注意: 只有在 Web.config 文件中的 sessionstate 模式设置为
            //// InProc 时，才会引发 Session_End 事件。如果会话模式 
            //// 设置为 StateServer 或 SQLServer，则不会引发该事件。

        }
    }
}
