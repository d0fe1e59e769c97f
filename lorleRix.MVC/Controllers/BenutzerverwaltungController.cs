/*
 * MVC controller for user administration: it lists users, shows one edit form for new or existing
 * users, and saves the posted form. Before each action, OnActionExecuting fills ViewBag with
 * select lists for salutations, driving instructors and permissions, built from the current user's
 * name so the views can render dropdowns. Failures from the logic layer are reported through
 * TempData across a redirect.
 */
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.Registrierung;
using lorleRix.Logik.Berechtigungen;
using lorleRix.Logik.Benutzerverwaltung;
using lorleRix.Logik.Fahrlehrer;
using lorleRix.Logik.Schueler;
using lorleRix.MVC.Filters;
using System;
using System.Web.Mvc;
using lorleRix.Logik;
using System.Linq;

namespace lorleRix.MVC.Controllers
{
    public class BenutzerverwaltungController : Controller
    {
        public BenutzerverwaltungController()
        {
            BCHelper.SetBcNames(ViewBag, new[] { "Benutzerverwaltung" });
        }

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            ViewBag.AnredeAuswahl = new SelectList(Logik.AuswahlfelderFest.Anreden.getAnreden());

            var fahrlehrer = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name)
                .getAuswahlListeAlle().ToList();
            
            // "Key" and "Value" name the properties of each list entry, so each option displays
            // Value and posts back Key.
            ViewBag.FahrlehrerAuswahl = new SelectList(fahrlehrer, "Key", "Value");

            var berechtigungen = new Berechtigungen(User.Identity.Name)
                .getAuswahlListe().ToList();

            ViewBag.BerechtigungAuswahl =
                new SelectList(berechtigungen, "Key", "Value");
        }

        [BerechtigungFilter(Modul = "Benutzerverwaltung")]
        public ActionResult Index()
        {
            try
            {
                var benutzverw = new Benutzerverwaltung(User.Identity.Name);
                return View(benutzverw.BenutzerUebersicht());
            }
            catch (Exception ex)
            {
                // TempData survives the redirect, so the Home page can show why the overview
                // failed to load.
                TempData["Error"] = ex.Message;
                return RedirectToAction("Index", "Home");
            }
        }

        [BerechtigungFilter(Modul = "Benutzerverwaltung")]
        public ActionResult CreateFahrlehrerLogin(int fahrlehrerID)
        {
            return null;
        }

        /// <summary>
        /// Bearbeiten des Benutzers
        /// </summary>
        /// <returns> View mit der BenutzerRegistrierung </returns>
        [BerechtigungFilter(Modul = "Benutzerverwaltung")]
        public ActionResult Edit(string benutzername)
        {
            ViewBag.Title = "Benutzer bearbeiten";
            var benutzverw = new Benutzerverwaltung(User.Identity.Name);

            // A missing name means a new user: the same Edit view gets an empty
            // BenutzerRegistrierung instead of loaded details.
            if (benutzername == null) // Neuer Benutzer
            {
                return View("Edit", new BenutzerRegistrierung()); // View für neuen Benutzer
            }
            else 
            {
                return View("Edit", benutzverw.BenutzerDetail(benutzername)); // View für bestehenden Benutzer
            }
        }


        [HttpPost]
        [ValidateAntiForgeryToken]
        [BerechtigungFilter(Modul = "Benutzerverwaltung")]
        public ActionResult Edit(BenutzerRegistrierung benutzer)
        {
            ViewBag.Title = "Benutzer bearbeiten";
            try
            {
                var benutzverw = new Benutzerverwaltung(User.Identity.Name);
                // Any exception from saving is caught below and turned into an error message
                // rather than an error page.
                benutzverw.Speichern(benutzer);

                TempData["Message"] = "Benutzer gespeichert";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Success and failure both redirect to Index, so after an error the posted input is
            // not shown again and only the TempData message remains.
            return RedirectToAction("Index");
        }
    }
}
