/*
 * Serves the birthday pages: Index renders the birthdays from today through 31 days ahead,
 * optionally narrowed by a search string, and getGeburtstagsTermine returns one month's birthday
 * dates as JSON. Both actions require the Geburtstag module permission and open a Geburtstage
 * object for the signed-in user, which is disposed once its result has been obtained.
 */
using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik.Geburtstage;
using lorleRix.MVC.Filters;

namespace lorleRix.MVC.Controllers
{
    /// <summary>Der Controller für die Übersicht der anstehenden Geburtstage.</summary>
    public class GeburtstagController : Controller
    {
        /// <summary>Initialisiert einen neuen Instanz des GeburtstagController-Controllers.</summary>
        public GeburtstagController()
        {
            // Breadcrumb name and link are set in the constructor, so every action of this
            // controller shares them.
            BCHelper.SetBcNames(base.ViewBag, "Geburtstage");
            BCHelper.SetBcLinks(base.ViewBag, "Geburtstag");
        }

        /// <summary>Gibt den View mit den anstehenden Geburtstagen zurück.</summary>
        /// <param name="filter">Optional ein Filter, um das Suchergebnis zu filtern (Name, Email, ...).</param>
        /// <returns>Der View mit den anstehenden Geburtstagen</returns>
        [BerechtigungFilter(Modul = "Geburtstag")]
        public ActionResult Index(string filter)
        {
            ViewBag.Filter = filter;
            string[][] gebtagListe;
            DateTime abJetzt = DateTime.Today;
            // For example, today as March 1 gives an end date of April 1, and the title shows both
            // dates in the server's short date format.
            DateTime bisDatum = abJetzt.AddDays(31D);
            ViewBag.Title = abJetzt.ToShortDateString() + " bis " + bisDatum.ToShortDateString();
            using (Geburtstage g = new Geburtstage(User.Identity.Name))
                gebtagListe = g.geburtstagUebersicht(abJetzt, bisDatum, filter);
            return View(gebtagListe);
        }
        /// <summary>Gibt die Geburtstage im angegebenen Monat zurück.</summary>
        /// <param name="month">Monat um 1-basiert, also von 1 bis 12</param>
        /// <param name="showInactive">Gibt an, ob auch alte Termine angezeigt und gezählt werden sollen</param>
        /// <returns>Json mit den Geburtstagsterminen des Monats.</returns>
        [BerechtigungFilter(Modul = "Geburtstag")]
        public JsonResult getGeburtstagsTermine(int month, bool showInactive)
        {
            // The result is built inside the using block, so the Geburtstage object is disposed
            // only after the call returns; because Json is called without
            // JsonRequestBehavior.AllowGet, MVC refuses this result on GET requests.
            using(Geburtstage g = new Geburtstage(User.Identity.Name))
                return Json(g.getGeburtstagsTermine(month, showInactive));
        }
    }
}
