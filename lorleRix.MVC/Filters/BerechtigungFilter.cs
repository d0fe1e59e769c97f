using System;
using System.Linq;
using System.Web.Mvc;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.Logik;

namespace lorleRix.MVC.Filters
{
    /// <summary>
    /// Lets the logged-in user run the action only with the right for Modul, as
    /// Logik.Berechtigungen.Berechtigungen decides from the user's permission profile. With
    /// berechtigungDurchRolePrüfen the user's Rolle decides instead: only Rolle.Admin passes, as
    /// the school-wide modules (Fahrschulverwaltung, FormularEditor) are no part of any profile.
    /// A refused user is sent to the main menu with an error message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class BerechtigungFilter : ActionFilterAttribute
    {
        public string Modul { get; set; }

        public bool berechtigungDurchRolePrüfen { get; set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var user = filterContext.HttpContext.User;
            if (user == null || !user.Identity.IsAuthenticated)
            {
                filterContext.Result = new HttpUnauthorizedResult();
                return;
            }
            if (!HatBerechtigung(user.Identity.Name))
            {
                filterContext.Controller.TempData["Error"] = "Keine Berechtigung für " + Modul + "!";
                filterContext.Result = new RedirectToRouteResult(new System.Web.Routing.RouteValueDictionary(new { controller = "Home", action = "Index" }));
            }
        }

        /// <summary>
        /// Whether the user (Benutzername@Fahrschule) may use Modul; any failure counts as no.
        /// </summary>
        public bool HatBerechtigung(string benutzer)
        {
            try
            {
                if (!berechtigungDurchRolePrüfen)
                    return new Logik.Berechtigungen.Berechtigungen(benutzer).getBerechtigung(Modul);
                string[] teile = LogikBase.ParseBenutzer(benutzer);
                string name = teile[0], fahrschule = teile[1];
                using (var context = new braneliaContext())
                {
                    Rolle rolle = context.Benutzer.Where(b => b.Benutzername == name && b.Fahrschulname == fahrschule).Select(b => b.Rolle).First();
                    return (rolle & Rolle.Admin) == Rolle.Admin;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
