using System;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace zallaza
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // This must come before Default, or requests for .axd handlers would be routed as
            // controllers.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }
    }


    public class Global : System.Web.HttpApplication
    {

        protected void Application_Start(object sender, EventArgs e)
        {
            System.Threading.ThreadPool.SetMinThreads(32, 32); // Mono starts with one thread per core: the synchronous calls to the Web API starve it
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false; // the badges' controls must not leave the request thread a context without a message loop
            AreaRegistration.RegisterAllAreas();
            // Web API routes are registered before the MVC catch-all so that api paths reach them
            // first.
            GlobalConfiguration.Configure(WebApiConfig.Register);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
