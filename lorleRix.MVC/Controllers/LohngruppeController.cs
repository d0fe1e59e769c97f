/*
 * Serves the pages for maintaining wage groups (Lohngruppe) and the wages per licence class under
 * them. Each action opens a Lohngruppe logic object for the signed-in user's name and disposes it
 * when done. Saving actions redirect on success and pass a message through TempData, so it still
 * shows after the redirect. On failure they put the exception text into TempData["Error"] and show
 * the form again. The class selection list that the forms need is rebuilt before each form is
 * shown.
 */
using Lohngruppe = lorleRix.Logik.Lohngruppen.Lohngruppe;
using lorleRix.DatenVertrag;
using lorleRix.MVC.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    public class LohngruppeController : Controller
    {
        public LohngruppeController()
        {
            // Every action of this controller shows the same breadcrumb, so it is set once for
            // each controller instance.
            BCHelper.SetBcNames(ViewBag, "Einstellungen", "Lohngruppe");
        }

        #region Lohngruppe
        [BerechtigungFilter(Modul = "Lohngruppe")]
        public ActionResult Index(string filter)
        {
            // The filter goes back to the view, so the search box keeps what was entered.
            ViewBag.Filter = filter;
            using (Lohngruppe logik = new Lohngruppe(User.Identity.Name))
            {
                return View(logik.lohngruppeUebersicht(filter, null));
            }
        }

        /// <summary>
        /// Fills ViewBag.KlassenAuswahl with the licence classes and puts an entry with key 0
        /// first. Key 0 stands for "independent of class", so a wage group does not have to be tied
        /// to one class.
        /// </summary>
        private void createKlassenAuswahl()
        {
            using (lorleRix.Logik.FuehrerscheinKlassen.FuehrerscheinKlassen logik = new lorleRix.Logik.FuehrerscheinKlassen.FuehrerscheinKlassen(User.Identity.Name))
            {
                var klassen = logik.getAuswahlListe().ToList();
                // Inserted at index 0 so the "Klassenunabhängig" choice is always the first,
                // default entry.
                klassen.Insert(0, new AuswahlItem<int, String> { Key = 0, Value = "Klassenunabhängig" });
                ViewBag.KlassenAuswahl = klassen;
            }
        }

        [BerechtigungFilter(Modul = "Lohngruppe")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Lohngruppe";
            using (Lohngruppe logik = new Lohngruppe(User.Identity.Name))
            {
                this.createKlassenAuswahl();
                // Uses the "Edit" view, filled with a new, empty group from the logic, so creating
                // and editing share one form.
                return View("Edit", logik.neueLohngruppe());
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Lohngruppe")]
        public ActionResult Create(lorleRix.DatenVertrag.Lohngruppe lohngruppe)
        {
            try
            {
                using (Lohngruppe logik = new Lohngruppe(User.Identity.Name))
                {
                    // A new group is saved through the same lohngruppeAendern call that the Edit
                    // POST uses.
                    logik.lohngruppeAendern(lohngruppe);
                    TempData["Message"] = "Lohngruppe erfolgreich gespeichert!";
                    return RedirectToAction("Index");
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Fehler beim Speichern der Lohngruppe: " + ex.Message;
                // The list is rebuilt because ViewBag does not survive the failed post, and the
                // form needs it again.
                this.createKlassenAuswahl();
                return View();
            }
        }

        /// <summary>
        /// Shows the wages of one group for one class; klassenID may be null. Only lohngruppeID and
        /// klassenID are read.
        /// </summary>
        [BerechtigungFilter(Modul = "Lohngruppe")]
        public ActionResult LohnBearbeiten(int lohngruppeID, int? klassenID, int? lohngruppeNr, string lohngruppeName, String gueltigAb)
        {
            ViewBag.Title = "Lohn bearbeiten";
            using (Lohngruppe logik = new Lohngruppe(User.Identity.Name))
            {
                ViewBag.lohngruppeID = lohngruppeID;
                ViewBag.Klasse = logik.getKlasseName(klassenID);
                ViewBag.Lohngruppe = logik.getLohngruppeName(lohngruppeID);
                ViewBag.LohngruppeID = lohngruppeID;
                this.createKlassenAuswahl();
                // The wages are loaded for this group and class pair and become the model of the
                // view.
                var loehne = logik.getLohnleistung(lohngruppeID, klassenID);
                return View(loehne);
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Lohngruppe")]
        public ActionResult LohnBearbeiten(int lohngruppeID, IEnumerable<lorleRix.DatenVertrag.LohnLeistung> loehne)
        {
            try
            {
                using (Lohngruppe logik = new Lohngruppe(User.Identity.Name))
                {
                    // Saves the whole posted list; afterwards the user goes back to the edit page
                    // of the group.
                    logik.setLohnleistung(loehne);
                    return RedirectToAction("Edit", new { id = lohngruppeID });
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Fehler beim Speichern der Loehne: " + ex.Message;
                this.createKlassenAuswahl();
                // The posted list is shown again, so the entries are not lost when the save fails.
                return View(loehne);
            }
        }

        [BerechtigungFilter(Modul = "Lohngruppe")]
        public ActionResult Edit(int id)
        {
            ViewBag.Title = "Bearbeiten";
            using (Lohngruppe logik = new Lohngruppe(User.Identity.Name))
            {
                this.createKlassenAuswahl();
                return View(logik.lohngruppeDetail(id));
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Lohngruppe")]
        public ActionResult Edit(lorleRix.DatenVertrag.Lohngruppe lohngruppe)
        {
            try
            {
                using (Lohngruppe logik = new Lohngruppe(User.Identity.Name))
                {
                    // Saves the posted group; on success the user lands on the overview with a
                    // message.
                    logik.lohngruppeAendern(lohngruppe);
                    TempData["Message"] = "Lohngruppe erfolgreich gespeichert!";
                    return RedirectToAction("Index");

                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Fehler beim Speichern der Lohngruppe: " + ex.Message;
                this.createKlassenAuswahl();
                return View();
            }
        }


        /// <summary>
        /// Reachable only by POST with a valid anti-forgery token.
        /// </summary>
        [BerechtigungFilter(Modul = "Lohngruppe")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            try
            {
                using (Lohngruppe logik = new Lohngruppe(User.Identity.Name))
                {
                    logik.lohngruppeLoeschen(id);
                    TempData["Message"] = "Die Lohngruppe wurde gelöscht";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Löschen fehlgeschlagen: " + ex.Message;
            }

            // Both success and failure end on the overview; the outcome travels in TempData.
            return RedirectToAction("Index");

        }
        #endregion
    }
}
