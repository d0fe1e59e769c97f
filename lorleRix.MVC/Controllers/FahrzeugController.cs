/*
 * Serves the vehicle pages (list, details, create, edit, delete) behind a permission filter for
 * the "Fahrzeug" module. Each action opens a Fahrzeuge object for the signed-in user's name in a
 * using block, makes its calls, and lets it be disposed before or while returning. Details, Create
 * and Edit all render the shared "Edit" view, so each of them calls createAuswahl first to fill
 * the licence-class selection that view reads from ViewBag. Saves that fail re-render "Edit" with
 * the posted model, and successful saves and deletes redirect to Index.
 */
using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik.Fahrzeuge;
using lorleRix.DatenVertrag;
using lorleRix.MVC.Filters;
using lorleRix.Import;
using lorleRix.Logik.FuehrerscheinKlassen;

namespace lorleRix.MVC.Controllers
{
    public class FahrzeugController : Controller
    {
        //
        // GET: /fahrzeuge/

        public FahrzeugController()
        {
            // Set in the constructor so that every action's view gets the same two ViewBag entries
            // without setting them itself.
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Fahrzeuge");
            BCHelper.SetBcLinks(ViewBag, "Hauptmenü", "Fahrzeug");

        }

        /// <summary>
        /// Every path that returns the "Edit" view calls this, including the failure and exception
        /// paths of the POST actions.
        /// </summary>
        private void createAuswahl()
        {
            createKlassenAuswahl();
        }

        private void createKlassenAuswahl()
        {
            using (FuehrerscheinKlassen klassen = new FuehrerscheinKlassen(User.Identity.Name))
            {
                // "Key" and "Value" name the properties of each list item used as option value and
                // display text.
                ViewBag.KlassenAuswahl = new MultiSelectList(klassen.getStandardAuswahlListe(),"Key","Value");
            }
        }

        [BerechtigungFilter(Modul = "Fahrzeug")]
        public ActionResult Index(string filter,Boolean? aktiv)
        {
            ViewBag.Filter = filter;
            string[][] fahrzeugListe;
            using (Fahrzeuge fahrzeuge = new Fahrzeuge(User.Identity.Name))
            {
                fahrzeugListe = fahrzeuge.fahrzeugUebersicht(filter, aktiv);
            }
            // Turns the nullable filter into a label for the view: true gives "Aktiv", false gives
            // "Inaktiv", and null (no filter given) gives "Alle". The same value has already been
            // passed to fahrzeugUebersicht.
            if (aktiv != null){
                if ((bool)aktiv)
                {
                    ViewBag.Aktiv = "Aktiv";
                }
                else
                {
                    ViewBag.Aktiv = "Inaktiv";
                }
            }
            else
            {
                ViewBag.Aktiv = "Alle";

            }

            return View(fahrzeugListe);
        }

        //
        // GET: /fahrzeuge/Details/5

        [BerechtigungFilter(Modul = "Fahrzeug")]
        public ActionResult Details(int id)
        {
            using (Fahrzeuge fahrzeuge = new Fahrzeuge(User.Identity.Name))
            {
                ViewBag.Title = "Details";
                createAuswahl();
                // Details reuses the edit form and differs from Edit only in its title.
                return View("Edit",fahrzeuge.fahrzeugDetail(id));
            }

        }

        //
        // GET: /Fahrzeug/Create
        [BerechtigungFilter(Modul = "Fahrzeug")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";
            Fahrzeug fahrzeug = new Fahrzeug();
            using (Fahrzeuge fahrzeuge = new Fahrzeuge(User.Identity.Name))
            {
                // The new vehicle gets a number proposed by getNaechsteNr, but nothing is stored
                // until the form is posted back.
                fahrzeug.FahrzeugNr = fahrzeuge.getNaechsteNr();
            }
            createAuswahl();


            return View("Edit",fahrzeug);
        }


        //
        // POST: /Fahrzeug/Create
        [HttpPost]
        [BerechtigungFilter(Modul = "Fahrzeug")]
        public ActionResult Create(Fahrzeug fahrzeug)
        {
            // A false result from fahrzeugAnlegen re-renders with a message, while an exception
            // re-renders the posted data without one.
            try
            {
                using (Fahrzeuge fahrzeuge = new Fahrzeuge(User.Identity.Name))
                {
                    if (!fahrzeuge.fahrzeugAnlegen(fahrzeug))
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit",fahrzeug);
                    }
                }
                // Redirecting after a successful save means a browser refresh of the result page
                // does not post the form again.
                return RedirectToAction("Index");
            }
            catch
            {
                createAuswahl();
                return View("Edit",fahrzeug);
            }
        }

        //
        // GET: /Fahrzeug/Edit/5
        [BerechtigungFilter(Modul = "Fahrzeug")]
        public ActionResult Edit(int id)
        {
            using (Fahrzeuge fahrzeuge = new Fahrzeuge(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                Fahrzeug fahrzeug = fahrzeuge.fahrzeugDetail(id);
                return View("Edit",fahrzeuge.fahrzeugDetail(id));
            }
        }

        //
        // POST: /Fahrzeug/Edit/5

        [HttpPost]
        [BerechtigungFilter(Modul = "Fahrzeug")]
        public ActionResult Edit(int id, Fahrzeug fahrzeug)
        {
            try
            {
                using (Fahrzeuge fahrzeuge = new Fahrzeuge(User.Identity.Name))
                {
                    // The update works from the bound fahrzeug object alone; the route id is not
                    // passed to fahrzeugAendern.
                    if (!fahrzeuge.fahrzeugAendern(fahrzeug))
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit",fahrzeug);
                    }
                }
                    return RedirectToAction("Index");

            }
            catch
            {
                createAuswahl();
                return View("Edit",fahrzeug);
            }
        }

        //
        // POST: /Fahrzeug/Delete/5
        [BerechtigungFilter(Modul = "Fahrzeug")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Deleting is only reachable by POST with a valid anti-forgery token, and the outcome
            // text is placed in ViewBag before redirecting.
            using (Fahrzeuge fahrzeuge = new Fahrzeuge(User.Identity.Name))
            {
                if (fahrzeuge.fahrzeugLoeschen(id))
                {
                    ViewBag.Success = "Fahrzeug erfolgreich gelöscht";
                }
                else
                {
                    ViewBag.Error = "Fahrzeug nicht erfolgreich gelöscht";
                }
            }

            return RedirectToAction("Index");
        }

        //
        // GET: /Fahrzeug/Delete/5

        [HttpGet]
        [BerechtigungFilter(Modul = "Fahrzeug")]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                // This GET variant deletes nothing and always sends the browser back to the list.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
