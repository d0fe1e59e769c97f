/*
 * MVC controller for driving-instructor records: an Index page whose table rows are loaded as JSON
 * and filtered by active status, a shared "Edit" form used for both creating and editing, and a
 * delete action. Every action is guarded by BerechtigungFilter for the "Fahrlehrer" module. Each
 * logic object is built with the current user's name and disposed by a using block. Form actions
 * call createAuswahl to fill the ViewBag select lists before rendering "Edit". Saves redirect to
 * Index on success; otherwise they re-render the form with a message or an error.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Fahrlehrer;
using lorleRix.Logik.FuehrerscheinKlassen;
using lorleRix.Logik.Lohngruppen;
using lorleRix.Logik.Fahrzeuge;
using lorleRix.MVC.Filters;
using lorleRix.Logik.Filialen;

namespace lorleRix.MVC.Controllers
{
    public class FahrlehrerController : Controller
    {
        public FahrlehrerController()
        {
            // Passes the menu labels to BCHelper together with ViewBag in the constructor, so
            // every action gets them without repeating the call.
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Fahrlehrer");
        }

        /// <summary>
        /// Fills every select list the Edit view reads. ViewBag does not survive between requests,
        /// so this must run on both the GET and POST paths, including re-renders after a failed
        /// save.
        /// </summary>
        private void createAuswahl()
        {
            createFilialAuswahl();
            createAnredeAuswahl();
            createStaatsangehoerigkeitAuswahl();
            createKonfessionAuswahl();
            createFamilienstandAuswahl();
            createKontaktartAuswahl();
            createKlassenAuswahl();
            createLohngruppeAuswahl();
            createFahrzeugAuswahl();
        }

        private void createFahrzeugAuswahl()
        {
            // Database-backed lists each open their own logic object and dispose it as soon as the
            // list is built; "Key" and "Value" become the option value and text.
            using (Fahrzeuge fah = new Fahrzeuge(User.Identity.Name))
            {
                ViewBag.FahrzeugAuswahl = new SelectList(fah.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createLohngruppeAuswahl()
        {
            using (Logik.Lohngruppen.Lohngruppe loh = new Logik.Lohngruppen.Lohngruppe(User.Identity.Name))
            {
                ViewBag.LohngruppeAuswahl = new SelectList(loh.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createFilialAuswahl()
        {
            using (Filialen fil = new Filialen(User.Identity.Name))
            {
                ViewBag.FilialAuswahl = new SelectList(fil.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createAnredeAuswahl()
        {
            // No field names are given here, so each item's ToString serves as both the option
            // value and the option text.
            ViewBag.AnredeAuswahl = new SelectList(Logik.AuswahlfelderFest.Anreden.getAnreden());
        }

        private void createStaatsangehoerigkeitAuswahl()
        {
            ViewBag.StaatsangehoerigkeitAuswahl = new SelectList(Logik.AuswahlfelderFest.Staatsangehoerigkeiten.getStaatsangehoerigkeiten());
        }

        private void createKonfessionAuswahl()
        {
            ViewBag.KonfessionAuswahl = new SelectList(Logik.AuswahlfelderFest.Konfessionen.getKonfessionen(), "Key", "Value");
        }

        private void createFamilienstandAuswahl()
        {
            ViewBag.FamilienstandAuswahl = new SelectList(Logik.AuswahlfelderFest.Familienstaende.getFamilienStaende(), "Key", "Value");
        }

        private void createKontaktartAuswahl()
        {
            ViewBag.KontaktartAuswahl = new SelectList(Logik.AuswahlfelderFest.Kontaktarten.getKontaktarten(), "Key", "Value");
        }

        private void createKlassenAuswahl()
        {
            using (FuehrerscheinKlassen fsKl = new FuehrerscheinKlassen(User.Identity.Name))
            {
                // MultiSelectList lets the form select several licence classes at once.
                ViewBag.KlassenAuswahl = new MultiSelectList(fsKl.getStandardAuswahlListe(), "Key", "Value");
            }
        }

        [BerechtigungFilter(Modul = "Fahrlehrer")]
        public ActionResult Index()
        {
            // Index supplies only the status filter; the table rows come later from
            // DataTableRequest.
            ViewBag.Status = new SelectList(Logik.AuswahlfelderFest.AktivInaktiv.GetStatus(), "Key", "Value");
            return View();
        }
        [BerechtigungFilter(Modul = "Fahrlehrer")]
        public JsonResult DataTableRequest(DatenVertrag.AktivInaktiv? aktiv)
        {
            using (Logik.Fahrlehrer.Fahrlehrer fl = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                // aktiv is passed on unchanged, including null when the request omits it.
                var data = fl.GetUebersicht(aktiv);
                // The rows are wrapped as aaData for a DataTables-style client. AllowGet is
                // required because JsonResult rejects GET requests by default.
                return Json(new { aaData = data }, JsonRequestBehavior.AllowGet); 
            }
        }

        [BerechtigungFilter(Modul = "Fahrlehrer")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";
            DatenVertrag.Fahrlehrer fahrlehrer = new DatenVertrag.Fahrlehrer();

            // A new record is flagged Ist_Fahrlehrer and gets three empty Kontakt entries, so the
            // form shows three contact rows.
            fahrlehrer.Ist_Fahrlehrer = true;
            fahrlehrer.KontaktListe = new List<Kontakt>();
            fahrlehrer.KontaktListe.Add(new Kontakt());
            fahrlehrer.KontaktListe.Add(new Kontakt());
            fahrlehrer.KontaktListe.Add(new Kontakt());
            using (Logik.Fahrlehrer.Fahrlehrer log = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                // The suggested number is fetched before anything is saved and is only prefilled
                // in the form.
                fahrlehrer.FahrlehrerNr = log.getNaechsteNr();
            }
            createAuswahl();
            return View("Edit", fahrlehrer);
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Fahrlehrer")]
        public ActionResult Create(DatenVertrag.Fahrlehrer fahrlehrer)
        {
              // This runs before the try block, so the lists exist on both re-render paths below.
              createAuswahl();
              try
              {
                  using (Logik.Fahrlehrer.Fahrlehrer log = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
                  {
                      if (!log.fahrlehrerAnlegen(fahrlehrer))
                      {
                          // A false return means the save did not happen. The posted model is
                          // shown again with this message instead of redirecting.
                          ViewBag.Message = "Speichern fehlgeschlagen!";
                          return View("Edit", fahrlehrer);
                      }  
                  }
                return RedirectToAction("Index");
              }
              catch (Exception ex)
              {
                  // Only the exception message reaches the view. The form keeps the user's input.
                  TempData["Error"] = ex.Message;
                  return View("Edit", fahrlehrer);
              }
        }

        [BerechtigungFilter(Modul = "Fahrlehrer")]
        public ActionResult Edit(int id)
        {
            using (Logik.Fahrlehrer.Fahrlehrer log = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                // The detail is loaded while the logic object is still open. The returned view
                // only holds the already fetched model.
                return View("Edit", log.fahrlehrerDetail(id));
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Fahrlehrer")]
        public ActionResult Edit(int id, DatenVertrag.Fahrlehrer fahrlehrer)
        {
              createAuswahl();
            try
            {
                using (Logik.Fahrlehrer.Fahrlehrer log = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
                {
                    // The update is driven by the posted fahrlehrer object.
                    if (!log.fahrlehrerAendern(fahrlehrer))
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        return View("Edit", fahrlehrer);
                    }
                }
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return View("Edit", fahrlehrer);
            }
        }

        [BerechtigungFilter(Modul = "Fahrlehrer")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Failures are caught and reported through TempData. Either way the request ends with
            // a redirect to Index, where the message or error is read on the next request.
            try
            {
                using (Logik.Fahrlehrer.Fahrlehrer log = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
                {
                    log.fahrlehrerLoeschen(id);
                    TempData["Message"] = "Fahrlehrer erfolgreich gelöscht";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Fehler beim Löschen des Fahrlehrers: " + ex.Message;
            }
            return RedirectToAction("Index");
        }
    }
}
