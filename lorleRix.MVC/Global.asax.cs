namespace lorleRix.MVC
{
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Routing;

    /// <summary>
    /// The web application: registers the global filters and the routes when it starts.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        /// <summary>
        /// Runs once when the application starts.
        /// </summary>
        protected void Application_Start()
        {
            GlobalFilters.Filters.Add(new HandleErrorAttribute());
            RegisterRoutes(RouteTable.Routes);
        }

        /// <summary>
        /// Mono's HttpResponse names the charset in Content-Type only when it is set explicitly
        /// (ASP.NET on .NET always names it); the responses are UTF-8.
        /// </summary>
        protected void Application_BeginRequest()
        {
            Response.Charset = "utf-8";
        }

        /// <summary>
        /// {controller}/{action}/{id}, Home/Index by default; *.axd resources are left to ASP.NET.
        /// </summary>
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
