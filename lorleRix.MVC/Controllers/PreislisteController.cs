/*
 * Serves the web pages for managing price lists: an overview, the students assigned to a list,
 * create and edit forms, per-class price editing, copying, deleting and moving students to another
 * list. Each action opens a Preislisten logic object for the signed-in user's name inside a using
 * block, so it is disposed when the action ends. Every action that renders the Edit form calls
 * createAuswahl first, because that form needs the class and VAT select lists in ViewBag. Failed
 * saves and deletes put the exception message into TempData["Error"] instead of letting it escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik.Preislisten;
using lorleRix.DatenVertrag;


    namespace lorleRix.MVC.Controllers
    {
        public class PreislisteController : Controller
        {
            /// <summary>
            /// Sets the two breadcrumb names once per controller instance, so every action shows
            /// the same Einstellungen &gt; Preisliste trail.
            /// </summary>
            public PreislisteController()
            {
                BCHelper.SetBcNames(ViewBag, new string[] { "Einstellungen", "Preisliste" });
            }

            /// <summary>
            /// Fills ViewBag.KlassenAuswahl and ViewBag.MwStAuswahl; success and error paths both
            /// call it because the Edit view reads both entries.
            /// </summary>
            private void createAuswahl()
            {
                createKlassenAuswahl();
                createMwStAuswahl();
            }

            private void createKlassenAuswahl()
            {

                using (var lf = new lorleRix.Logik.FuehrerscheinKlassen.FuehrerscheinKlassen(User.Identity.Name))
                {
                    var KlassenAuswahl = lf.getAuswahlListe().ToList();
                    // Key 0 at position 0 makes "Klassenunabhängig" the first option, so a price
                    // can be chosen without any specific licence class.
                    KlassenAuswahl.Insert(0, new AuswahlItem<int,string> { Key = 0, Value = "Klassenunabhängig" });
                    // Stored as a plain list of AuswahlItem rather than a SelectList, unlike the
                    // VAT list below, so the view builds its own dropdown from Key and Value.
                    ViewBag.KlassenAuswahl = KlassenAuswahl;
                }

            }

            private void createMwStAuswahl()
            {
                using (var ms = new lorleRix.Logik.MwSt.MwSt(User.Identity.Name))
                {
                    var mwStAuswahl = ms.getMwStAuswahlListe();
                    // Key becomes the option value and Value the shown text; no item is
                    // preselected here.
                    ViewBag.MwStAuswahl = new SelectList(mwStAuswahl, "Key", "Value");
                }
            }

            [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult Index(string filter)
            {
                // The filter goes back to the view so the filter box and any links can keep it.
                ViewBag.Filter = filter;
                using (var pl = new Preislisten(User.Identity.Name))
                {
                    return View(pl.Uebersicht(filter));
                }
            }

            [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult View(string filter, int id)
            {
                ViewBag.Filter = filter;
                using (var pl = new Preislisten(User.Identity.Name))
                {
                    // Passing id as the selected value makes the dropdown open on the price list
                    // being shown.
                    ViewBag.PreislisteAuswahl = new SelectList(pl.getAuswahlListe(), "Key", "Value", id);
                    return View("View", pl.SchuelerUebersicht(filter, id));
                }
            }

            [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult Details(int id)
            {
                using (var pl = new Preislisten(User.Identity.Name))
                {
                    createAuswahl();
                    // Details has no view of its own and shows the price list in the Edit view.
                    return View("Edit", pl.Detail(id));
                }
            }

            [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult Create()
            {
                // The title is the only thing that tells the shared Edit view it is creating a new
                // list.
                ViewBag.Title = "Neu";
                using (var pl = new Preislisten(User.Identity.Name))
                {
                    createAuswahl();
                    return View("Edit", pl.leerePreisliste());
                }
            }

            [HttpPost,lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult Create(lorleRix.DatenVertrag.Preisliste preisliste)
            {
                try
                {
                    using (var pl = new Preislisten(User.Identity.Name))
                    {
                        // A new list is saved through the same Aendern call that the Edit post
                        // uses.
                        pl.Aendern(preisliste);
                        TempData["Message"] = "Preisliste erfolgreich gespeichert!";
                        // TempData survives the redirect, so the success message appears on the
                        // Index page.
                        return RedirectToAction("Index");
                    }
                }
                catch (Exception ex)
                {
                    TempData["Error"] = "Fehler beim Speichern der Preisliste: " + ex.Message;
                    createAuswahl();
                    // Renders the view named after the action without a model; createAuswahl has
                    // already refilled the select lists.
                    return View();
                }
            }

            [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult Edit(int id)
            {
                ViewBag.Title = "Bearbeiten";
                using (var pl = new Preislisten(User.Identity.Name))
                {
                    createAuswahl();
                    return View(pl.Detail(id));
                }
            }

            [HttpPost, lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult Edit(lorleRix.DatenVertrag.Preisliste preisliste)
            {
                try
                {
                    using (var pl = new Preislisten(User.Identity.Name))
                    {
                        pl.Aendern(preisliste);
                        TempData["Message"] = "Preisliste erfolgreich gespeichert!";
                        return RedirectToAction("Index");
                    }
                }
                catch (Exception ex)
                {
                    TempData["Error"] = "Fehler beim Speichern der Preisliste: " + ex.Message;
                    createAuswahl();
                    return View();
                }
            }

            [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult PreiseBearbeiten(int preislisteID, int? klassenID)
            {
                ViewBag.Title = "Preise bearbeiten";
                using (var pl = new Preislisten(User.Identity.Name))
                {
                    ViewBag.preislisteID = preislisteID;
                    ViewBag.Klasse = pl.getKlasseName(klassenID);
                    ViewBag.Preisliste = pl.getPreislistenName(preislisteID);
                    ViewBag.PreislisteID = preislisteID;
                    createAuswahl();
                    var preise = pl.GetPreise(preislisteID, klassenID);
                    return View(preise);
                }
            }

            [HttpPost,lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult PreiseBearbeiten(int preislisteID, IEnumerable<lorleRix.DatenVertrag.PreisLeistung> preise)
            {
                try
                {
                    using (var pl = new Preislisten(User.Identity.Name))
                    {
                        // Saves all posted prices in one call, then returns to the Edit form of
                        // the list given by preislisteID.
                        pl.SetPreise(preise);
                        return RedirectToAction("Edit", new { id = preislisteID });
                    }
                }
                catch (Exception ex)
                {
                    TempData["Error"] = "Fehler beim Speichern der Preise: " + ex.Message;
                    createAuswahl();
                    // On failure the posted prices are shown again, so the user does not lose what
                    // they typed.
                    return View(preise);
                }
            }

            [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public ActionResult Copy(int id)
            {
                using (var pl = new Preislisten(User.Identity.Name))
                {
                    pl.copy(id);
                }
                return RedirectToAction("Index");
            }
            /// <summary>
            /// Only a POST with a valid anti-forgery token can delete a list.
            /// </summary>
            [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            [HttpPost]
            [ValidateAntiForgeryToken]
            public ActionResult Delete(int id)
            {
                try
                {
                    using (var pl = new Preislisten(User.Identity.Name))
                    {
                        pl.Loeschen(id);
                        return RedirectToAction("Index");
                    }
                }
                catch (Exception ex)
                {
                    TempData["Error"] = "Fehler beim Löschen der Preisliste: " + ex.Message;
                }
                // Success and failure both end on Index, where TempData["Error"] shows any
                // failure.
                return RedirectToAction("Index");
            }
            [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Preisliste")]
            public JsonResult postChanges(int newPreislisteID, int currentPreisListID, List<int> schuelerIDs)
            {
                try
                {
                    using (var pl = new Preislisten(User.Identity.Name))
                    {
                        pl.updateSchuelerPreisliste(schuelerIDs, newPreislisteID);
                    }
                    return Json("ok", JsonRequestBehavior.AllowGet);
                }
                catch (Exception ex)
                {
                    return Json(ex.Message, JsonRequestBehavior.AllowGet);
                }
            }
          }
    }
