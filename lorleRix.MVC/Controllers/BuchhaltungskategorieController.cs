/*
 * Serves the settings pages that list, show, create, edit and delete accounting categories for the
 * signed-in user. Each action opens a Buchhaltungskategorien object bound to User.Identity.Name
 * inside a using block and hands the work to it. Details, Create and Edit all render the shared
 * "Edit" view, which reads three select lists from ViewBag, so every path returning that view
 * calls createAuswahl first, failure paths included. Every action carries BerechtigungFilter for
 * the module "Buchhaltungskategorie".
 */
using System;
using System.Web.Mvc;
using lorleRix.Logik.Buchhaltungskategorien;
using lorleRix.DatenVertrag;
using lorleRix.MVC.Filters;

namespace lorleRix.MVC.Controllers
{
    public class BuchhaltungskategorieController : Controller
    {
        public BuchhaltungskategorieController()
        {
            // The breadcrumb is set in the constructor, so every action of this controller shows
            // the same trail.
            BCHelper.SetBcNames(ViewBag, new string[2] { "Einstellungen", "Buchhaltungskategorien" });
            BCHelper.SetBcLinks(ViewBag, new string[2] { "Einstellungen", "Buchhaltungskategorie" });
        }

        /// <summary>
        /// Fills the three select lists the Edit view needs; each is built from Key/Value pairs,
        /// with Key as the submitted value and Value as the shown text.
        /// </summary>
        private void createAuswahl()
        {
            createVorgangAuswahl();
            createKontoAuswahl();
            createMwStAuswahl();
        }

        private void createVorgangAuswahl()
        {
            ViewBag.VorgangAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Vorgang.getVorgaenge(),
                                                    "Key",
                                                    "Value");
        }
        private void createKontoAuswahl()
        {
            
            // SelectList enumerates its items when the view renders, after k is disposed, so the
            // list from getAuswahlListe has to be materialized data rather than something still
            // bound to k.
            using (lorleRix.Logik.Konten.Konten k = new lorleRix.Logik.Konten.Konten(User.Identity.Name))
            {
                ViewBag.KontoAuswahl = new SelectList(k.getAuswahlListe(),
                                                    "Key",
                                                    "Value");
            }
        }

        private void createMwStAuswahl()
        {
            using (lorleRix.Logik.MwSt.MwSt m = new lorleRix.Logik.MwSt.MwSt(User.Identity.Name))
            {
                ViewBag.MwStAuswahl = new SelectList(m.getMwStAuswahlListe(),
                                                    "Key",
                                                    "Value");
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltungskategorie")]
        public ActionResult Index(string filter)
        {

            // Handed back to the view so it can show the current filter; null when the request
            // carries none.
            ViewBag.Filter = filter;

            using (Buchhaltungskategorien v = new Buchhaltungskategorien(User.Identity.Name))
            {
                // The overview rows come back as string arrays and are used directly as the view
                // model.
                string[][] Kategorien = v.kategorieUebersicht(filter);
                return View(Kategorien);
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltungskategorie")]
        public ActionResult Details(int id)
        {
            using (Buchhaltungskategorien v = new Buchhaltungskategorien(User.Identity.Name))
            {
                ViewBag.Title = "Details";
                createAuswahl();
                // Details reuses the Edit form under its own title, so the select lists are built
                // here as well.
                return View("Edit",v.kategorieDetail(id));
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltungskategorie")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";

            // A new, empty Kategorie supplies the form's default values.
            Kategorie k = new Kategorie();
            createAuswahl();

            return View("Edit", k);
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Buchhaltungskategorie")]
        public ActionResult Create(Kategorie kategorie)
        {
            
            // Both failure paths return the form with the posted data: a false result from
            // kategorieAnlegen adds a message, an exception returns the form without one. The
            // select lists are rebuilt because ViewBag starts empty on each request.
            try
            {
                using (Buchhaltungskategorien v = new Buchhaltungskategorien(User.Identity.Name))
                {

                    if( !v.kategorieAnlegen(kategorie) )
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", kategorie);
                    }
                }
                // Redirecting after a successful save means a browser refresh does not post the
                // form again.
                return RedirectToAction("Index");
            }
            catch
            {
                createAuswahl();
                return View("Edit", kategorie);
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltungskategorie")]
        public ActionResult Edit(int id)
        {
            using (Buchhaltungskategorien v = new Buchhaltungskategorien(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                Kategorie k = v.kategorieDetail(id);
                return View("Edit", k);
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Buchhaltungskategorie")]
        public ActionResult Edit(int id, Kategorie kategorie)
        {
            // Same handling as Create: a false result or an exception keeps the user on the form
            // with their input.
            try
            {
                using (Buchhaltungskategorien v = new Buchhaltungskategorien(User.Identity.Name))
                {
                    if(!v.kategorieAendern(kategorie))
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", kategorie);
                    }
                }
                return RedirectToAction("Index");
            }
            catch
            {
                createAuswahl();
                return View("Edit", kategorie);
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltungskategorie")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Deletion needs a POST carrying the anti-forgery token; whatever kategorieLoeschen
            // returns, the request ends with a redirect to the list.
            using (Buchhaltungskategorien v = new Buchhaltungskategorien(User.Identity.Name))
            {
                if (v.kategorieLoeschen(id))
                    ViewBag.Success = "Buchhaltungskategorie erfolgreich gelöscht";
                else
                    ViewBag.Error = "Buchhaltungskategorie nicht erfolgreich gelöscht";

            }
            return RedirectToAction("Index");
        }

        [HttpGet]
        [BerechtigungFilter(Modul = "Buchhaltungskategorie")]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
