/*
 * Serves the settings page, where each action works on one settings model that is loaded and saved
 * through Logik.Anpassen.Anpassen. Every logic object is created with the current user's name. GET
 * Index loads the model and renders it. POST Index either adds a service to the auto-booking list
 * in memory, or saves the whole form. DelAuto removes one auto-booking entry, saves, and redirects
 * back to Index. Save errors are shown through TempData instead of being thrown.
 */
using lorleRix.DatenVertrag;
using lorleRix.Logik.Anpassen;
using lorleRix.Logik.AuswahlfelderFest;
using lorleRix.Logik.FuehrerscheinKlassen;
using lorleRix.Logik.Konten;
using lorleRix.Logik.Leistungen;
using lorleRix.Logik.Schueler;
using lorleRix.MVC.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace lorleRix.MVC.Controllers
{
    public class AnpassenController : Controller
    {

        /// <summary>
        /// Sets the two breadcrumb labels on ViewBag before any action runs.
        /// </summary>
        public AnpassenController()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Einstellungen", "Anpassen" });
        }

        /// <summary>
        /// Fills ViewBag with Key/Value select lists for the view, so it must run before each
        /// View(model) call. The auto-booking list leaves out services the model already holds: if
        /// the model has LeistungID 3 and 7, those two keys are dropped, so a service cannot be
        /// picked twice.
        /// </summary>
        private void createAuswahl(lorleRix.DatenVertrag.Anpassen model)
        {
            ViewBag.ZeitraumAuswahl = new SelectList(Logik.AuswahlfelderFest.Zeitraum.getZeitraeume(), "Key", "Value");
            using (FuehrerscheinKlassen fs = new FuehrerscheinKlassen(User.Identity.Name))
            {
                ViewBag.KlassenAuswahl = new SelectList(fs.getAuswahlListe(), "Key", "Value");
            }
            using (Konten k = new Konten(User.Identity.Name))
            {
                ViewBag.KontenAlle = new SelectList(k.getAuswahlListe(), "Key", "Value");
                ViewBag.KontenForderungen = new SelectList(k.getAuswahlListe(DatenVertrag.Kontoart.Personenkonto), "Key", "Value");
                ViewBag.KontenErloese = new SelectList(k.getAuswahlListe(DatenVertrag.Kontoart.Erloeskonto), "Key", "Value");
                ViewBag.KontenBankKasse = new SelectList(k.getAuswahlListe(DatenVertrag.Kontoart.Bankkonto), "Key", "Value");
            }
            using (Leistungen l = new Leistungen(User.Identity.Name))
            {
                // Stays empty when the model has no entries, so the filter below keeps every
                // service.
                List<int> excludeLeistungen = new List<int>();
                if(model.AutoBuchenLeistung != null)
                {
                    excludeLeistungen = model.AutoBuchenLeistung.Select(x => x.LeistungID).ToList();
                }
                ViewBag.AutoBuchenLeistungAuswahl = new SelectList(l.getAuswahlListe().Where(x => !excludeLeistungen.Contains(x.Key)), "Key", "Value");
            }
        }

        [BerechtigungFilter(Modul = "Anpassen")]
        public ActionResult Index()
        {
            using (Logik.Anpassen.Anpassen a = new Logik.Anpassen.Anpassen(User.Identity.Name))
            {
                lorleRix.DatenVertrag.Anpassen model = a.Load();

                createAuswahl(model);

                return View(model);
            }
        }

        [BerechtigungFilter(Modul = "Anpassen")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DelAuto(int id)
        {
            using(Logik.Anpassen.Anpassen a = new Logik.Anpassen.Anpassen(User.Identity.Name))
            {
                lorleRix.DatenVertrag.Anpassen model = a.Load();
                try
                {
                    // Matches on the entry's own AutoBuchenLeistungID, not on LeistungID. If no
                    // entry matches, the unchanged model is still saved.
                    model.AutoBuchenLeistung.RemoveAll(a1 => a1.AutoBuchenLeistungID == id);
                    a.Save(model);
                }
                catch(Exception e)
                {
                    TempData["Error"] = "Fehler beim Speichern: " + e.Message;
                }
                return RedirectToAction("Index");
            }
        }

        [BerechtigungFilter(Modul = "Anpassen")]
        [HttpPost]
        public ActionResult Index(lorleRix.DatenVertrag.Anpassen anpassen, string ablHinzufuegen, int? ablHinzufuegenID)
        {
            try
            {
                // A non-null ablHinzufuegen means the add button submitted the form. The new entry
                // is only added to the posted model and is not saved here, so the user must submit
                // again without that button to store it. Without an ID, nothing is added.
                if(ablHinzufuegen != null)
                {
                    if(ablHinzufuegenID.HasValue)
                    {
                        Leistungen l = new Leistungen(User.Identity.Name);
                        lorleRix.DatenVertrag.Leistung s = l.leistungDetail(ablHinzufuegenID.Value);
                        if(anpassen.AutoBuchenLeistung == null)
                        {
                            anpassen.AutoBuchenLeistung = new List<AutoBuchenLeistung>();
                        }
                        // Copies the ID, name and number from the loaded service and leaves
                        // AutoBuchenLeistungID unset.
                        anpassen.AutoBuchenLeistung.Add(new AutoBuchenLeistung() { LeistungID = s.LeistungID, LeistungName = s.LeistungName, LeistungNr = s.LeistungNr });
                    }
                }
                else
                {
                    if (anpassen.AutoGenerateForNotExist && anpassen.SchuelerBraneliaLogin)
                    {
                        using (SchuelerVerwaltung s = new SchuelerVerwaltung(User.Identity.Name))
                        {
                            s.generateSchuelerLoginForNotExist(string.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, Url.Content("/login")));
                        }
                    }
                    using (Logik.Anpassen.Anpassen a = new Logik.Anpassen.Anpassen(User.Identity.Name))
                    {
                        a.Save(anpassen);
                        // Reloads after saving so the view shows the stored state rather than the
                        // posted form.
                        anpassen = a.Load();
                        TempData["Message"] = "Die Änderungen wurden gespeichert";
                    }
                }
            }
            catch(Exception e)
            {
                TempData["Error"] = "Fehler beim Speichern: " + e.Message;
            }

            // Also runs after an error, so the page renders again with the posted values and the
            // error message.
            createAuswahl(anpassen);
            return View(anpassen);
        }
    }
}
