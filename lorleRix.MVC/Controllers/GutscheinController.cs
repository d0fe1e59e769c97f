/*
 * MVC controller for vouchers that lists, shows, creates, deletes and redeems them through the
 * Gutscheine logic class, which each action opens with the signed-in user's name and disposes at
 * the end of its using block. GET actions fill a model and dropdown lists for the view. POST
 * actions call the logic and redirect to Index on success, or redisplay the form with the
 * exception message on failure. Details and Create share the Edit view, and every path that
 * renders Edit or Einloesen calls createAuswahl first so the dropdowns are present.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using lorleRix.DataAccess;
using lorleRix.DatenVertrag;
using lorleRix.Logik;
using lorleRix.Logik.AuswahlfelderFest;
using lorleRix.Logik.Gutscheine;
using lorleRix.Logik.MwSt;
using lorleRix.Logik.Schueler;
using lorleRix.MVC.Filters;
using lorleRix.MVC.Models.Gutscheine;

namespace lorleRix.MVC.Controllers
{
    public class GutscheinController: Controller
    {

        /// <summary>
        /// Constructor, der die entsprechenden Eintraege in der Breadcrumb setzt.
        /// </summary>
        public GutscheinController()
        {
            // Breadcrumb entries are set once in the constructor, so every action of this
            // controller shows the same trail.
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Gutscheine");
            BCHelper.SetBcLinks(ViewBag, "Hauptmenü", "Gutschein");
        }

        /// <summary>
        /// Fills three ViewBag SelectLists from Key/Value pairs; the posted form does not carry
        /// these lists back, so error paths must rebuild them before rendering again.
        /// </summary>
        private void createAuswahl()
        {
            createSchuelerAuswahl();
            createZahlungsartAuswahl();
            createMwStAuswahl();
        }

        private void createSchuelerAuswahl()
        {
            // The student list depends on the user name passed to SchuelerVerwaltung, and the
            // manager is disposed right after the list is built.
            using (SchuelerVerwaltung sv = new SchuelerVerwaltung(User.Identity.Name))
            {
                ViewBag.SchuelerAuswahl = new SelectList(sv.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createZahlungsartAuswahl()
        {
            // Payment types come from a static list and need no user context or disposal.
            ViewBag.ZahlungsartAuswahl = new SelectList(Logik.AuswahlfelderFest.Zahlungsart.getZahlungsarten(), "Key", "Value");
        }

        private void createMwStAuswahl()
        {
            using (Logik.MwSt.MwSt mwst = new Logik.MwSt.MwSt(User.Identity.Name))
            {
                ViewBag.MwStAuswahl = new SelectList(mwst.getMwStAuswahlListe(), "Key", "Value");
            }
        }

        /// <summary>
        /// Übersicht der Gutscheine
        /// </summary> 
        [BerechtigungFilter(Modul = "Gutschein")]
        public ActionResult Index(string filter)
        {
            // The filter is echoed back so the overview can show the active filter.
            ViewBag.Filter = filter;
            String[][] uebersicht;

            using (var gutscheine = new Logik.Gutscheine.Gutscheine(User.Identity.Name))
            {
                uebersicht = gutscheine.gutscheinUebersicht(filter);
                // Both the overview rows and the voucher-account flag are read from the same logic
                // instance before it is disposed.
                ViewBag.hatGutscheinkonto = gutscheine.isGutscheinKontoVorhanden();
            }
            
            return View(uebersicht);
        }

        /// <summary>
        /// Details eines Gutscheins
        /// </summary>
        [BerechtigungFilter(Modul = "Gutschein")]
        public ActionResult Details(int id)
        {
            using (Logik.Gutscheine.Gutscheine gutscheine = new Logik.Gutscheine.Gutscheine(User.Identity.Name))
            {
                ViewBag.Title = "Details";
                createAuswahl();
                // Details reuses the Edit form, and only the title marks it as a detail view.
                return View("Edit", gutscheine.gutscheinDetail(id));
            }
        }

        /// <summary>
        /// formular um einen neuen gutschein anzulegen
        /// </summary>
        [BerechtigungFilter(Modul = "Gutschein")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";
            Gutschein gutschein = new Gutschein();
            // DateTime.Today carries no time part, so a new voucher defaults to today's date at
            // midnight.
            gutschein.Datum = DateTime.Today;

            using (Logik.Gutscheine.Gutscheine gutscheine = new Logik.Gutscheine.Gutscheine(User.Identity.Name))
            {
                // The next voucher number is fetched only to prefill the form; the actual creation
                // happens in the POST action.
                gutschein.GutscheinNr = gutscheine.getNaechsteNr();
            }

            createAuswahl();
            return View("Edit", gutschein);
        }

        /// <summary>
        /// gutschein wird hier angelegt.
        /// </summary>
        [HttpPost]
        [BerechtigungFilter(Modul = "Gutschein")]
        public ActionResult Create(Gutschein gutschein)
        {
            try
            {
                using (Logik.Gutscheine.Gutscheine gutscheine = new Logik.Gutscheine.Gutscheine(User.Identity.Name))
                {
                    gutscheine.gutscheinAnlegen(gutschein);
                    return RedirectToAction("Index");
                }
            }
            catch (System.Exception e)
            {
                // The form is rendered directly rather than redirected, so the posted values stay
                // in the fields and the message travels in TempData.
                TempData["Error"] = e.Message;
                createAuswahl();
                return View("Edit", gutschein);
            }
        }

        /// <summary>
        /// Gutschein löschen.
        /// </summary>
        [BerechtigungFilter(Modul = "Gutschein")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            try
            {
                using (Logik.Gutscheine.Gutscheine gutscheine = new Logik.Gutscheine.Gutscheine(User.Identity.Name))
                {
                    gutscheine.gutscheinLoeschen(id);
                    // The success message is set only when no exception occurred; both outcomes
                    // redirect to Index, where the message or error is shown.
                    TempData["Message"] = "Gutschein erfolgreich gelöscht";
                }
            }
            catch (System.Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Formular um einen Gutschein einzulösen.
        /// </summary>
        [BerechtigungFilter(Modul = "Gutschein")]
        public ActionResult Einloesen(int id)
        {
            using (Logik.Gutscheine.Gutscheine gutscheine = new Logik.Gutscheine.Gutscheine(User.Identity.Name))
            {
                var einzuloesenderGutschein = gutscheine.gutscheinDetail(id);
                // The redemption form is prefilled from the stored voucher; a voucher without a
                // student yields SchuelerID 0 through GetValueOrDefault, and MwStID is left for
                // the user to choose.
                GutscheinEinloesung einloesung = new GutscheinEinloesung()
                {
                    GutscheinID = einzuloesenderGutschein.GutscheinID,
                    Datum = DateTime.Now.Date,
                    Fuer = einzuloesenderGutschein.Fuer,
                    SchuelerID = einzuloesenderGutschein.SchuelerID.GetValueOrDefault()
                };
                createAuswahl();
                return View(einloesung);
            }
        }

        /// <summary>
        /// gutscheint wird eingelöst.
        /// </summary>
        [HttpPost]
        [BerechtigungFilter(Modul = "Gutschein")]
        public ActionResult Einloesen(int id, GutscheinEinloesung einloesung)
        {
            try
            {
                using (Logik.Gutscheine.Gutscheine gutscheine = new Logik.Gutscheine.Gutscheine(User.Identity.Name))
                {
                    gutscheine.gutscheinEinloesen(einloesung.GutscheinID, einloesung.SchuelerID, einloesung.MwStID, einloesung.Datum);
                    TempData["Message"] = "Gutschein wurde eingelöst!";
                    return RedirectToAction("Index");
                }
            }
            catch (System.Exception e)
            {
                createAuswahl();
                // Unlike Create, the error goes into ViewBag with a fixed prefix, and the form is
                // shown again with the posted redemption data.
                ViewBag.Error = "Fehler beim Einlösen des Gutscheins!\n" + e.Message;
                return View(einloesung);
            }
        }
    }
}
