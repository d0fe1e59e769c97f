/*
 * Serves the seminar pages: an overview list, an edit form, saving of an edited seminar and
 * deletion. Each action opens its own Logik.Seminare.Seminare instance for the current user name
 * inside a using block, so it is disposed before the action ends. The edit form needs four
 * selection lists that are put into the ViewBag by createAuswahl, and that method is called again
 * whenever the form is shown.
 */
using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag;

namespace lorleRix.MVC.Controllers
{
    public class SeminarController : Controller
    {
        //
        // GET: /Seminar/

        #region Konstruktoren

        /// <summary>
        /// Der Seite den Titel etc. setzen
        /// </summary>
        public SeminarController()
        {
            // The constructor runs before every action, so each page of this controller gets the
            // same breadcrumb name and link.
            BCHelper.SetBcNames(ViewBag, new string[] { "Seminare" });
            BCHelper.SetBcLinks(ViewBag, new string[] { "Seminar" });
        }

        #endregion

        /// <summary>
        /// ViewBag values last only for one request, so every path that renders the Edit view has
        /// to call this first.
        /// </summary>
        private void createAuswahl()
        {
            createAusbildungsartAuswahl();
            createFilialAuswahl();
            createFahrlehrerAuswahl();
            createSeminarartAuswahl();
        }

        private void createAusbildungsartAuswahl()
        {
            ViewBag.AusbildungsartAuswahl = new SelectList(
                Logik.AuswahlfelderFest.Ausbildungsart.getausbildungsart(), "Key", "Value");
        }

        private void createFilialAuswahl()
        {
            // The selection list is built while the Filialen instance, created for the logged-in
            // user, is still open.
            using (lorleRix.Logik.Filialen.Filialen dv = new Logik.Filialen.Filialen(User.Identity.Name))
            {
                ViewBag.FilialAuswahl = new SelectList(
                    dv.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createFahrlehrerAuswahl()
        {
            using (lorleRix.Logik.Fahrlehrer.Fahrlehrer dv = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                ViewBag.FahrlehrerAuswahl = new SelectList(
                    dv.getAuswahlListe(-1), "Key", "Value");
            }
        }

        private void createSeminarartAuswahl()
        {
            ViewBag.SeminarartAuswahl = new SelectList(
                Logik.AuswahlfelderFest.Seminarart.GetSeminarart(), "Key", "Value");
        }

        [Filters.BerechtigungFilter(Modul = "Seminar")]
        public ActionResult Index(string filter)
        {
            // The filter is handed back to the view so it can show the filter that was applied.
            ViewBag.Filter = filter;

            string[][] seminarUebersicht;
            using (Logik.Seminare.Seminare krPfl = new Logik.Seminare.Seminare(User.Identity.Name))
            {
                seminarUebersicht = krPfl.Uebersicht(filter);
            }

            return View(seminarUebersicht);
        }

        [Filters.BerechtigungFilter(Modul = "Seminar")]
        public ActionResult Edit(int? id)
        {
            using (Logik.Seminare.Seminare seminare = new Logik.Seminare.Seminare(User.Identity.Name))
            {
                ViewBag.Title = "Seminar bearbeiten";
                createAuswahl();
                Seminar s = null;
                // Without an id an empty Seminar is shown for entry; with an id the existing
                // seminar is loaded.
                if (!id.HasValue)
                {
                    s = new Seminar();
                }
                else
                {
                    s = seminare.Detail(id.Value);
                }

                return View("Edit", s);
            }
        }

        [Filters.BerechtigungFilter(Modul = "Seminar")]
        [HttpPost]
        public ActionResult Edit(lorleRix.DatenVertrag.Seminar seminar)
        {
            try
            {
                using (Logik.Seminare.Seminare seminare = new Logik.Seminare.Seminare(User.Identity.Name))
                {
                    seminare.Aendern(seminar);
                }

                return RedirectToAction("Index");
            }
            catch (Exception e)
            {
                // On any exception the message goes to TempData, the selection lists are rebuilt
                // and the posted seminar is shown again, so the entries are not lost.
                this.TempData["Error"] = "Fehler beim Bearbeiten: " + e.Message;
                createAuswahl();
                return View("Edit", seminar);
            }
        }


        [Filters.BerechtigungFilter(Modul = "Seminar")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            using (lorleRix.Logik.Seminare.Seminare s = new lorleRix.Logik.Seminare.Seminare(User.Identity.Name))
            {
                // The message is put into TempData because it has to survive the redirect to
                // Index.
                s.Loeschen(id);
                this.TempData["Message"] = "Das Seminar wurde gelöscht";
            }
            return RedirectToAction("Index");
        }

    }
}
