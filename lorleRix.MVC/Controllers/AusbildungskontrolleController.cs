/*
 * Serves the pages for managing exercise topics, training guidelines and the practice entries that
 * hang off a guideline. Each action builds a logic object from the current user name, calls it
 * inside a using block, and either renders a view or redirects. Every form view first gets its
 * dropdown lists from createAuswahl, because ViewBag does not survive between requests. POST
 * actions redirect on success; on an exception they put the message in TempData["Error"] and
 * re-render the form with the posted model. Practice entries carry their guideline's
 * AusbildungsrichtlinieID, and their actions use it for the breadcrumb and to return to that
 * guideline.
 */
using lorleRix.DatenVertrag;
using lorleRix.Logik.Ausbildungskontrolle;
using lorleRix.Logik.AuswahlfelderFest;
using lorleRix.Logik.Standardwerte;
using lorleRix.Logik.Uebungsthemen;
using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.MVC.Filters;
using lorleRix.MVC.Models.Ausbildungskontrolle;
using lorleRix.Logik.Leistungen;
using lorleRix.Logik.FuehrerscheinKlassen;

namespace lorleRix.MVC.Controllers
{
    public class AusbildungskontrolleController : Controller
    {
        /// <summary>
        /// Runs once per request because MVC creates a new controller each time, so every action
        /// starts with the same two breadcrumb names in ViewBag.
        /// </summary>
        public AusbildungskontrolleController()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Einstellungen", "Ausbildungskontrolle" });
        }

        /// <summary>
        /// Fills all five ViewBag select lists that the edit views bind to. Every action that
        /// returns a form view calls it, including the failure paths, since a re-rendered form
        /// would otherwise have no dropdown items.
        /// </summary>
        private void createAuswahl()
        {
            createLeistungAuswahl();
            createLeistungstufenAuswahl();
            createAntragsartAuswahl();
            createFuehrerscheinKlassenAuswahl();
            createFuehrerscheinKlassenVorbesitzAuswahl();
        }

        private void createLeistungAuswahl()
        {
            // The logic object is created with the user name and disposed immediately after the
            // list is built, so no instance outlives this method.
            using (var auswahlLeistung = new Leistungen(User.Identity.Name))
            {
                // SelectList reads the "Key" property as the option value and "Value" as the
                // display text, so the source items must expose both names.
                ViewBag.LeistungAuswahl = new SelectList(auswahlLeistung.getAuswahlListePraxis(), "Key", "Value");
            }
        }

        private void createLeistungstufenAuswahl()
        {
            // Static list; no user-bound logic object is needed here, unlike the practice and
            // licence-class lists.
            ViewBag.LeistungsstufenAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Leistungsstufe.getLeistungsstufen(), "Key", "Value");
        }

        private void createAntragsartAuswahl()
        {
            ViewBag.AntragsartAuswahl = new SelectList(Antragsarten.getAntragsArten(), "Key", "Value");
        }

        private void createFuehrerscheinKlassenAuswahl()
        {
            // A separate FuehrerscheinKlassen instance is created for each of the two
            // licence-class lists, each disposed after its own list is built.
            using (var auswahlFuehrerScheinKlassen = new FuehrerscheinKlassen(User.Identity.Name))
            {
                ViewBag.FuehrerscheinKlassenAuswahl = new SelectList(auswahlFuehrerScheinKlassen.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createFuehrerscheinKlassenVorbesitzAuswahl()
        {
            using (var auswahlFuehrerScheinKlassen = new FuehrerscheinKlassen(User.Identity.Name))
            {
                // Same logic class as the list above, but it fills the list of previously held
                // classes under its own ViewBag key.
                ViewBag.FuehrerscheinKlassenVorbesitzAuswahl = new SelectList(auswahlFuehrerScheinKlassen.getVorbesitzListe(), "Key", "Value");
            }
        }

        //
        // GET: /Ausbildungskontrolle/

        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult Index(string filter, lorleRix.DatenVertrag.Leistungsstufe? uLeistungsstufe, int? uKlasse, Antragsart? rAntragsart, int? rKlasse, int? rVorhandeneKlasse)
        {
            // Stored so the view can show the filter text again after the page reloads.
            ViewBag.Filter = filter;
            // Both lists below use the same filter string. The u-parameters narrow only the
            // topics, and the r-parameters narrow only the guidelines. A parameter missing from
            // the query string binds to null.
            createAuswahl();

            var auswahl = new AusbildungskontrolleModell();
            using (var auswahlUebung = new Uebungsthemen(User.Identity.Name))
            {
                // Example: /Ausbildungskontrolle?uKlasse=3 passes filter null, uLeistungsstufe
                // null and uKlasse 3 to the topic overview, while the guideline overview gets only
                // nulls apart from the shared filter.
                auswahl.Uebungsthema = auswahlUebung.uebungsthemaUebersicht(filter, uLeistungsstufe, uKlasse);
            }
            using (var auswahlAusbildungsrichtlinie = new Ausbildungskontrolle(User.Identity.Name))
            {
                auswahl.Ausbildungsrichtlinie = auswahlAusbildungsrichtlinie.ausbildungsrichtlinieUebersicht(filter, rAntragsart, rKlasse, rVorhandeneKlasse);
            }

            return View(auswahl);
        }

        //
        // GET: /Ausbildungskontrolle/CreateThema
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult CreateThema()
        {
            ViewBag.Title = "Neues Übungsthema";
            createAuswahl();
            // The empty model lets the create and edit actions share the EditThema view.
            var uebungsthema = new Uebungsthema();
            return View("EditThema", uebungsthema);
        }


        //
        // POST: /Ausbildungskontrolle/CreateThema
        [HttpPost]
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult CreateThema(Uebungsthema uebungsthema)
        {
            // Any exception from the constructor or the save call lands in the catch. The user
            // then stays on the form with the values already entered.
            try
            {
                using (var auswahlUebung = new Uebungsthemen(User.Identity.Name))
                {
                    auswahlUebung.uebungsthemaAnlegen(uebungsthema);
                    return RedirectToAction("Index");
                }
            }
            catch (Exception e)
            {
                createAuswahl();
                // The view is returned directly, not through a redirect, so this TempData entry is
                // read during this same response.
                TempData["Error"] = "Speichern fehlgeschlagen: " + e.Message;
                return View("EditThema", uebungsthema);
            }
        }

        //
        // GET: /Ausbildungskontrolle/EditThema/5
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult EditThema(int id)
        {
            // The title and lists are set before loading the detail, so they are in place for the
            // view.
            using (var auswahlUebung = new Uebungsthemen(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                var uebungsthema = auswahlUebung.uebungsthemaDetail(id);
                return View("EditThema", uebungsthema);
            }
        }

        //
        // POST: /Ausbildungskontrolle/EditThema/5
        [HttpPost]
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult EditThema(int id, Uebungsthema uebungsthema)
        {
            try
            {
                using (var auswahlUebung = new Uebungsthemen(User.Identity.Name))
                {
                    // The topic to change is identified by the bound uebungsthema. The id route
                    // value takes no part in the update.
                    auswahlUebung.uebungsthemaAendern(uebungsthema);
                    return RedirectToAction("Index");
                }
            }
            catch (Exception e)
            {
                createAuswahl();
                TempData["Error"] = "Speichern fehlgeschlagen: " + e.Message;
                return View("EditThema", uebungsthema);
            }
        }

        //
        // POST: /Ausbildungskontrolle/DeleteThema/5
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteThema(int id)
        {
            // Only the delete call is inside the try. Whether it succeeds or fails, the user lands
            // on Index with a Message or an Error in TempData.
            using (var auswahlUebung = new Uebungsthemen(User.Identity.Name))
            {
                try
                {
                    auswahlUebung.uebungsthemaLoeschen(id);
                    TempData["Message"] = "Übungsthema erfolgreich gelöscht";
                }
                catch (Exception e)
                {
                    TempData["Error"] = "Übungsthema nicht erfolgreich gelöscht: " + e.Message;
                }
            }
            return RedirectToAction("Index");
        }

        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult StandardUebungsthemaWiederherstellen()
        {
            // Restores the default topics, exercise topics and classes through Standardwerte, then
            // shows the overview again.
            var standardWert = new Standardwerte(User.Identity.Name);
            standardWert.StandardThemenUeThemenUndKlassenWiederherstellen();
            return RedirectToAction("Index");
        }

        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult StandardRichtlinienWiederherstellen()
        {
            // Same pattern as the topic restore above, applied to the guidelines.
            var standardWert = new Standardwerte(User.Identity.Name);
            standardWert.StandardRichtlinienWiederherstellen();
            return RedirectToAction("Index");
        }

        //
        // GET: /Ausbildungskontrolle/CreateRichtlinie
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult CreateRichtlinie()
        {
            ViewBag.Title = "Neue Ausbildungsrichtlinie";
            createAuswahl();
            var richtlinie = new Ausbildungsrichtlinie();
            return View("EditRichtlinie", richtlinie);
        }


        //
        // POST: /Ausbildungskontrolle/CreateRichtlinie
        [HttpPost]
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult CreateRichtlinie(Ausbildungsrichtlinie richtlinie, string praxisAdd)
        {
            // Set before the try so the re-rendered form keeps its title when saving fails.
            ViewBag.Title = "Neue Ausbildungsrichtlinie";
            try
            {
                using (var auswahlAusbildungsrichtlinie = new Ausbildungskontrolle(User.Identity.Name))
                {
                    // The redirect below reads AusbildungsrichtlinieID from the same object passed
                    // here, so adding practice entries needs this call to set the new ID on it.
                    auswahlAusbildungsrichtlinie.ausbildungsrichtlinieAnlegen(richtlinie);

                    // praxisAdd is null when the request carries no praxisAdd value. Any other
                    // value saves the guideline and then opens the form for its first practice
                    // entry, instead of going back to the overview.
                    if (praxisAdd != null)
                        return RedirectToAction("CreateRichtliniePraxis", new { richtlinieID = richtlinie.AusbildungsrichtlinieID });

                    return RedirectToAction("Index");
                }
            }
            catch (Exception e)
            {
                createAuswahl();
                TempData["Error"] = "Ausbildungsrichtlinie nicht gespeichert: " + e.Message;
                return View("EditRichtlinie", richtlinie);
            }
        }

        //
        // GET: /Ausbildungskontrolle/EditRichtlinie/5
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult EditRichtlinie(int id)
        {
            ViewBag.Title = "Ausbildungsrichtlinie bearbeiten";

            using (var auswahlAusbildungsrichtlinie = new Ausbildungskontrolle(User.Identity.Name))
            {

                createAuswahl();
                // createAuswahl runs inside the using block but does not use this instance; it
                // opens its own logic objects.
                var bearbeiteteRichtlinie = auswahlAusbildungsrichtlinie.ausbildungsrichtlinieDetail(id);

                return View("EditRichtlinie", bearbeiteteRichtlinie);
            }            
        }

        //
        // POST: /Ausbildungskontrolle/EditRichtlinie/5
        [HttpPost]
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult EditRichtlinie(Ausbildungsrichtlinie richtlinie, string praxisAdd)
        {
            ViewBag.Title = "Ausbildungsrichtlinie bearbeiten";
            try
            {
                using (var auswahlAusbildungsrichtlinie = new Ausbildungskontrolle(User.Identity.Name))
                {
                    // Same flow as creating a guideline: save, then either open the practice form
                    // for this guideline or return to the overview.
                    auswahlAusbildungsrichtlinie.ausbildungsrichtlinieAendern(richtlinie);
                    if (praxisAdd != null)
                        return RedirectToAction("CreateRichtliniePraxis", new { richtlinieID = richtlinie.AusbildungsrichtlinieID });

                    return RedirectToAction("Index");
                }
            }
            catch (Exception e)
            {
                createAuswahl();
                TempData["Error"] = "Ausbildungsrichtlinie nicht gespeichert: " + e.Message;
                return View("EditRichtlinie", richtlinie);
            }
        }

        //
        // POST: /Ausbildungskontrolle/DeleteRichtlinie/5
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteRichtlinie(int id)
        {
            using (var auswahlAusbildungsrichtlinie = new Ausbildungskontrolle(User.Identity.Name))
            {
                try
                {
                    auswahlAusbildungsrichtlinie.ausbildungsrichtlinieLoeschen(id);
                    TempData["Message"] = "Ausbildungsrichtlinie erfolgreich gelöscht";
                }
                catch (Exception e)
                {
                    TempData["Error"] = "Ausbildungsrichtlinie nicht erfolgreich gelöscht: " + e.Message;
                }
            }
            return RedirectToAction("Index");
        }

        //
        // GET: /Ausbildungskontrolle/CreateRichtliniePraxis
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult CreateRichtliniePraxis(int richtlinieID)
        {
            // Links the breadcrumb back to the parent guideline's edit page through richtlinieID.
            BCHelper.AddPrevious(ViewBag, "Ausbildungsrichtlinie bearbeiten", "EditRichtlinie", richtlinieID);
            ViewBag.Title = "Praxisrichtlinie anlegen";
            createAuswahl();
            var richtlinie = new AusbildungsrichtliniePraxis();
            // The parent ID is set in advance so the form posts it back. The POST action needs it
            // for the breadcrumb and the redirect.
            richtlinie.AusbildungsrichtlinieID = richtlinieID;
            return View("EditRichtliniePraxis", richtlinie);
        }


        //
        // POST: /Ausbildungskontrolle/CreateRichtliniePraxis
        [HttpPost]
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult CreateRichtliniePraxis(AusbildungsrichtliniePraxis richtlinie)
        {
            // Breadcrumb, title and lists are set before the try, so the failure path can return
            // the view without repeating them.
            BCHelper.AddPrevious(ViewBag, "Ausbildungsrichtlinie bearbeiten", "EditRichtlinie", richtlinie.AusbildungsrichtlinieID);
            ViewBag.Title = "Praxisrichtlinie anlegen";
            createAuswahl();
            try
            {
                using (var auswahlAusbildungsrichtlinie = new Ausbildungskontrolle(User.Identity.Name))
                {
                    auswahlAusbildungsrichtlinie.ausbildungsrichtliniePraxisAnlegen(richtlinie);
                    // Example: a practice entry with AusbildungsrichtlinieID 7 redirects to
                    // /Ausbildungskontrolle/EditRichtlinie/7, back to its guideline.
                    return RedirectToAction("EditRichtlinie", new { id = richtlinie.AusbildungsrichtlinieID });
                }
            }
            catch (Exception e)
            {
                TempData["Error"] = "Praxisrichtlinie nicht gespeichert: " + e.Message;
                return View("EditRichtliniePraxis", richtlinie);
            }
        }

        //
        // GET: /Ausbildungskontrolle/EditRichtliniePraxis/5
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult EditRichtliniePraxis(int id, int richtlinieID)
        {
            // id selects the practice entry to load. richtlinieID is used only for the breadcrumb
            // back to the parent.
            BCHelper.AddPrevious(ViewBag, "Ausbildungsrichtlinie bearbeiten", "EditRichtlinie", richtlinieID);
            ViewBag.Title = "Praxisrichtlinie bearbeiten";
            createAuswahl();

            using (var auswahlAusbildungsrichtlinie = new Ausbildungskontrolle(User.Identity.Name))
            {
                // Loaded by id alone; the parent ID shown in the view comes from the loaded entry.
                var bearbeiteteRichtlinie = auswahlAusbildungsrichtlinie.ausbildungsrichtliniePraxisDetail(id);
                return View("EditRichtliniePraxis", bearbeiteteRichtlinie);
            }
        }

        //
        // POST: /Ausbildungskontrolle/EditRichtliniePraxis/5
        [HttpPost]
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        public ActionResult EditRichtliniePraxis(AusbildungsrichtliniePraxis richtlinie)
        {
            BCHelper.AddPrevious(ViewBag, "Ausbildungsrichtlinie bearbeiten", "EditRichtlinie", richtlinie.AusbildungsrichtlinieID);
            ViewBag.Title = "Praxisrichtlinie bearbeiten";
            createAuswahl();
            try
            {
                using (var auswahlAusbildungsrichtlinie = new Ausbildungskontrolle(User.Identity.Name))
                {
                    // After a successful save the user returns to the parent guideline, not to the
                    // overview.
                    auswahlAusbildungsrichtlinie.ausbildungsrichtliniePraxisAendern(richtlinie);
                    return RedirectToAction("EditRichtlinie", new { id = richtlinie.AusbildungsrichtlinieID });
                }
            }
            catch (Exception e)
            {
                TempData["Error"] = "Praxisrichtlinie nicht gespeichert: " + e.Message;
                return View("EditRichtliniePraxis", richtlinie);
            }
        }

        //
        // POST: /Ausbildungskontrolle/DeleteRichtliniePraxis/5
        [BerechtigungFilter(Modul = "Ausbildungskontrolle")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteRichtliniePraxis(int id, int richtlinieID)
        {
            // The delete call inside gets only the entry id. richtlinieID is used solely for the
            // redirect back to the parent.
            using (var auswahlAusbildungsrichtlinie = new Ausbildungskontrolle(User.Identity.Name))
            {
                try
                {
                    auswahlAusbildungsrichtlinie.ausbildungsrichtliniePraxisLoeschen(id);
                    TempData["Message"] = "Praxisrichtlinie erfolgreich gelöscht";
                }
                catch (Exception e)
                {
                    TempData["Error"] = "Praxisrichtlinie nicht erfolgreich gelöscht: " + e.Message;
                }
            }
            // Runs after both success and failure, so the TempData message is shown on the
            // guideline's edit page.
            return RedirectToAction("EditRichtlinie", new { id = richtlinieID });
        }
    }
}
