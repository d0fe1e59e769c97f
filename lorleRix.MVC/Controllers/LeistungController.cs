/*
 * Serves the list, detail, create, edit and delete pages for Leistung records, and every action
 * carries a BerechtigungFilter for the module "Leistung". Each action opens a Leistungen object
 * bound to the signed-in user's name, calls one of its methods, and disposes it through using.
 * Form pages reuse the "Edit" or "Edit2" view, and each path that renders one calls createAuswahl
 * first to fill the three ViewBag select lists those views read. Posts redirect to Index on
 * success and show the same form again with the submitted model on a false result or an exception.
 */
using System;
using System.Web;
using System.Web.Mvc;

using lorleRix.DatenVertrag;
using lorleRix.Logik.Leistungen;
using lorleRix.Logik.Konten;
using lorleRix.Logik.MwSt;
using lorleRix.MVC.Filters;



namespace lorleRix.MVC.Controllers
{
    public class LeistungController : Controller
    {
        public LeistungController()
        {
            // The breadcrumb labels and link targets are set once for each controller instance, so
            // every action shares this two-level trail. The two arrays pair by position:
            // "Einstellungen" links to "Einstellungen", and "Leistungsdefinition" links to
            // "Leistung".
            BCHelper.SetBcNames(this.ViewBag, new string[] { "Einstellungen", "Leistungsdefinition" });
            BCHelper.SetBcLinks(this.ViewBag, new string[] { "Einstellungen", "Leistung" });
        }

        #region Hilfsmethoden
        /// <summary>
        /// Fills all three dropdown sources at once. ViewBag lives for one request only, so failed
        /// posts must call this again before they show the form.
        /// </summary>
        private void createAuswahl()
        {
            createErloeskontoAuswahl();
            createStandardleistungenAuswahl();
            createMwStAuswahl();
        }

        private void createErloeskontoAuswahl()
        {
            // Revenue accounts are loaded for the current user's name, and the Konten object is
            // disposed once the SelectList is built. "Key" becomes each option's value and "Value"
            // its displayed text.
            using (lorleRix.Logik.Konten.Konten konto = new lorleRix.Logik.Konten.Konten(User.Identity.Name))
            {
                ViewBag.ErloeskontoAuswahl = new SelectList(konto.getErloesAuswahlListe(), "Key", "Value");
            }
        }

        private void createStandardleistungenAuswahl()
        {
            // Standard services come from a fixed list with no user context, so nothing here needs
            // disposing.
            ViewBag.StandardleistungAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Standardleistungen.getStandardLeistungen(), "Key", "Value");
        }

        private void createMwStAuswahl()
        {
            using (lorleRix.Logik.MwSt.MwSt mwst = new lorleRix.Logik.MwSt.MwSt(User.Identity.Name))
            {
                ViewBag.MwStAuswahl = new SelectList(mwst.getMwStAuswahlListe(), "Key", "Value");
            }
        }
        #endregion

        // GET: /Leistung/

        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Index(string filter)
        {
            // The filter is echoed back so the view can show the search the list was built with.
            ViewBag.Filter = filter;
            string[][] leistungen;
            using (Leistungen leistung = new Leistungen(User.Identity.Name))
            {
                // Passing null here leaves the standard flag open. IndexStandard and
                // IndexNichtStandard pass true and false instead.
                leistungen = leistung.leistungUebersicht(filter, null);
            }
            return View(leistungen);
        }

        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult IndexStandard(string filter)
        {
            ViewBag.Filter = filter;
            ViewBag.Title = "Standard";
            string[][] leistungen;
            using (Leistungen leistung = new Leistungen(User.Identity.Name))
            {
                leistungen = leistung.leistungUebersicht(filter, true);
            }
            // Renders the shared Index view, and only the title tells the standard list apart from
            // the full one.
            return View("Index", leistungen);
        }

        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult IndexNichtStandard(string filter)
        {
            ViewBag.Filter = filter;
            ViewBag.Title = "Nicht Standard";
            string[][] leistungen;
            using (Leistungen leistung = new Leistungen(User.Identity.Name))
            {
                leistungen = leistung.leistungUebersicht(filter, false);
            }
            return View("Index", leistungen);
        }

        // GET: /Leistung/Details/5

        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Details(int id)
        {
            using (lorleRix.Logik.Leistungen.Leistungen leistung = new lorleRix.Logik.Leistungen.Leistungen(User.Identity.Name))
            {
                // Details reuses the Edit view and marks it only by the title "Details".
                ViewBag.Title = "Details";

                createAuswahl();
                return View("Edit", leistung.leistungDetail(id));
            }
        }
       
        // GET: /Leistung/Create

        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu";

            lorleRix.DatenVertrag.Leistung leistung = new lorleRix.DatenVertrag.Leistung();
            using (Leistungen leist = new Leistungen(User.Identity.Name))
            {
                createAuswahl();
                // The next free number is only a suggestion for the form. The post stores whatever
                // LeistungNr the user submits.
                leistung.LeistungNr = leist.getNaechsteNr();
            }
            return View("Edit", leistung);
        }

        //
        // POST: /Leistung/Create

        [HttpPost]
        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Create(DatenVertrag.Leistung leistung)
        {
            try
            {
                using (Leistungen leist = new Leistungen(User.Identity.Name))
                {
                    // A false result from leistungAnlegen keeps the user on the form with a
                    // message instead of redirecting.
                    if (leist.leistungAnlegen(leistung) == false)
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", leistung);
                    }
                }
                // Leistungen is already disposed by the time the redirect is built, because the
                // using block closes first.
                return RedirectToAction("Index");
            }
            catch
            {
                // Any exception, including one from building Leistungen, shows the form again
                // without a message. Only the dropdowns are rebuilt, and the posted values stay in
                // the model.
                createAuswahl();
                return View("Edit", leistung);
            }
        }

        // GET: /Leistung/Create2

        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Create2()
        {
            // Create2 matches Create but uses the Edit2 view, and its post also falls back to
            // Edit2, so each form variant keeps its own layout.
            ViewBag.Title = "Neu";

            lorleRix.DatenVertrag.Leistung leistung = new lorleRix.DatenVertrag.Leistung();
            using (Leistungen leist = new Leistungen(User.Identity.Name))
            {
                createAuswahl();
                leistung.LeistungNr = leist.getNaechsteNr();
            }
            return View("Edit2", leistung);
        }

        //
        // POST: /Leistung/Create2

        [HttpPost]
        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Create2(DatenVertrag.Leistung leistung)
        {
            try
            {
                using (Leistungen leist = new Leistungen(User.Identity.Name))
                {
                    if (leist.leistungAnlegen(leistung) == false)
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit2", leistung);
                    }
                }
                return RedirectToAction("Index");
            }
            catch
            {
                createAuswahl();
                return View("Edit2", leistung);
            }
        }
        
        // GET: /Leistung/Edit/5

        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Edit(int id)
        {
            using (Leistungen leist = new Leistungen(User.Identity.Name))
            {

                ViewBag.Title = "Bearbeiten";

                createAuswahl();
                // createAuswahl runs before leistungDetail, so the dropdowns are filled even if
                // loading the record fails.
                lorleRix.DatenVertrag.Leistung leistung = leist.leistungDetail(id);
                return View("Edit", leistung);
            }
        }

        //
        // POST: /Leistung/Edit/5

        [HttpPost]
        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Edit(DatenVertrag.Leistung leistung)
        {
            try
            {
                using (Leistungen leist = new Leistungen(User.Identity.Name))
                {
                    // leistungAendern reports failure with false, which shows the form again with
                    // the submitted values so the user can correct them.
                    if (leist.leistungAendern(leistung) == false)
                    {
                        createAuswahl();

                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        return View("Edit", leistung);
                    }
                }
                return RedirectToAction("Index");
            }
            catch
            {
                // An exception shows the same form without the "Speichern fehlgeschlagen!" message
                // that the false-result branch adds.
                createAuswahl();
                return View("Edit", leistung);
            }
        }

        // GET: /Leistung/Edit2/5

        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Edit2(int id)
        {
            using (Leistungen leist = new Leistungen(User.Identity.Name))
            {

                ViewBag.Title = "Bearbeiten";

                createAuswahl();
                lorleRix.DatenVertrag.Leistung leistung = leist.leistungDetail(id);
                // Edit2 loads the record the same way as Edit and differs only in the view it
                // renders.
                return View("Edit2", leistung);
            }
        }

        //
        // POST: /Leistung/Edit2/5

        [HttpPost]
        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Edit2(DatenVertrag.Leistung leistung)
        {
            try
            {
                using (Leistungen leist = new Leistungen(User.Identity.Name))
                {
                    if (leist.leistungAendern(leistung) == false)
                    {
                        createAuswahl();

                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        return View("Edit2", leistung);
                    }
                }
                return RedirectToAction("Index");
            }
            catch
            {
                createAuswahl();
                return View("Edit2", leistung);
            }
        }

        /// <summary>
        /// Deletion happens only through this POST, which also requires a valid anti-forgery token.
        /// </summary>
        [BerechtigungFilter(Modul = "Leistung")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            using (Leistungen leist = new Leistungen(User.Identity.Name))
            {
                // The result is written to ViewBag.Message in both branches, and the action
                // redirects to Index whether the delete succeeds or fails.
                if (leist.leistungLoeschen(id) == true)
                {
                    ViewBag.Message = "Leistung löschen erfolgreich!";
                }
                else
                {
                    ViewBag.Message = "Leistung löschen fehlgeschlagen!";
                }
            }
            return RedirectToAction("Index");
        }

        // GET: /Leistung/Delete/5

        [HttpGet]
        [BerechtigungFilter(Modul = "Leistung")]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                // A GET to this overload goes straight back to the list, and it never calls
                // leistungLoeschen.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
