/*
 * Defines an MVC controller type that adds no behaviour of its own to the framework's Controller.
 */
namespace lorleRix.MVC.App_Code
{
    using System.Security.Principal;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Mvc.Async;
    using System.Web.Mvc.Ajax;
    using System.Web.ApplicationServices;
    using lorleRix;

    public class lorleRixController : System.Web.Mvc.Controller
    {
        /// <summary>
        /// A public parameterless constructor lets the default MVC controller factory create
        /// instances.
        /// </summary>
        public lorleRixController()
        {
        }
    }
}
