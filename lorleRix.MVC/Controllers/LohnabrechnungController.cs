/*
 * ASP.NET MVC controller for payroll lists that relays each request to logic objects built with
 * the current user's name and disposed by a using block. Every action carries the permission
 * filter for the "Lohnabrechnung" module. The Create and Edit GET actions fill a driver-instructor
 * select list and render the "Edit" view. The POST actions report their outcome through TempData
 * and usually redirect to Index. DataTableRequest and getLehrerInfo return JSON to client-side
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Leistungserfassung;
using lorleRix.Logik.Lohnabrechnung;
using lorleRix.Logik.Fahrlehrer;

namespace lorleRix.MVC.Controllers
{
    public class LohnabrechnungController : Controller
    {
        public LohnabrechnungController()
        {
            // Sets the breadcrumb trail on the ViewBag once per controller instance, so every view
            // rendered by these actions gets it.
            BCHelper.SetBcNames(ViewBag, new string[] { "Hauptmenü", "Lohnabrechnung" });
        }

        [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Lohnabrechnung")]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Stores the instructor list in ViewBag.FahrlehrerAuswahl, using each item's Key as the
        /// option value and its Value as the display text; the list is requested with -1.
        /// </summary>
        private void createFahrlehrerAuswahl(int? klasseId)
        {
            using (Logik.Fahrlehrer.Fahrlehrer logik = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                List<DatenVertrag.AuswahlItem<int, string>> fels = logik.getAuswahlListe(-1).ToList();
                ViewBag.FahrlehrerAuswahl = new SelectList(fels, "Key", "Value");
            }         
        }

        [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Lohnabrechnung")]
        public JsonResult DataTableRequest(DateTime? zeitraumVon, DateTime? zeitraumBis, int? fahrlehrerID)
        {
            using (Logik.Lohnabrechnung.Lohnabrechnung logik = new Logik.Lohnabrechnung.Lohnabrechnung(User.Identity.Name))
            {
                // An empty string is passed as the first argument; the optional date range and
                // instructor ID are passed through unchanged.
                var r = logik.LohnabrechnungUebersicht("", zeitraumVon, zeitraumBis, fahrlehrerID);
                // Rows are wrapped under "aaData", the property the DataTables plugin reads rows
                // from; AllowGet permits this JSON to be served to GET requests.
                return Json(new { aaData = r }, JsonRequestBehavior.AllowGet);
            }
        }

        [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Lohnabrechnung")]
        public JsonResult getLehrerInfo(int lehrerID, DateTime datum)
        {
            // Slot layout: 0–9 are instructor master data, 10–13 are the four hour figures, 14 is
            // their total, 15 is gross pay and 16 is annual leave. If no instructor is found,
            // slots 0–9 and 16 stay null in the JSON.
            String[] r = new String[17];
            DatenVertrag.Fahrlehrer flehrer;
            using (Logik.Fahrlehrer.Fahrlehrer logik = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                flehrer = logik.fahrlehrerDetail(lehrerID);
                if (flehrer != null)
                {
                    r[0] = flehrer.Vorname;
                    r[1] = flehrer.Name;
                    r[2] = lorleRix.Logik.AuswahlfelderFest.Familienstaende.getFamilienStaende(flehrer.Familienstand);
                    // GetValueOrDefault turns a missing number into 0, so the client receives "0"
                    // rather than an empty value.
                    r[3] = flehrer.AnzahlKinder.GetValueOrDefault().ToString() ?? "";
                    r[4] = flehrer.Konfession;
                    r[5] = flehrer.Finanzamt;
                    r[6] = flehrer.Lohnsteuerklasse.GetValueOrDefault().ToString() ?? "";
                    r[7] = flehrer.Krankenkasse;
                    r[8] = flehrer.AnschriftKK;
                    r[9] = flehrer.Grundlohn.GetValueOrDefault().ToString() ?? "";
                    r[16] = flehrer.Jahresurlaub.GetValueOrDefault().ToString() ?? "";
                }
            }
            using (Leistungserfassung logik = new Leistungserfassung(User.Identity.Name))
            {
                List<int?> stunden = logik.getStunden(lehrerID, datum);
                // A non-empty result must hold at least four entries, because indices 0 to 3 are
                // read unconditionally.
                if (stunden.Count() > 0)
                {
                    // These are running sums, so kranktage ends up as the total of all four
                    // entries; for example, 5, 2, 1 and 0 give 8. One null entry makes the lifted
                    // sum null, which slot 14 then shows as "0".
                    int? ueberstunden = stunden.ElementAt(0) + stunden.ElementAt(1);
                    int? urlaub = ueberstunden + stunden.ElementAt(2);
                    int? kranktage = urlaub + stunden.ElementAt(3);
                    // A null entry formats as an empty string, because Nullable.ToString returns
                    // "" when there is no value.
                    r[10] = stunden.ElementAt(0).ToString() ?? "";
                    r[11] = stunden.ElementAt(1).ToString() ?? "";
                    r[12] = stunden.ElementAt(2).ToString() ?? "";
                    r[13] = stunden.ElementAt(3).ToString() ?? "";
                    r[14] = kranktage.GetValueOrDefault().ToString() ?? "";
                }
                else
                {
                    // With no hour data, all five hour slots read "0".
                    r[10] = "0";
                    r[11] = "0";
                    r[12] = "0";
                    r[13] = "0";
                    r[14] = "0";                    
                }
                // Gross pay is looked up for the same instructor and date; a null result becomes
                // "0".
                decimal? lohn = logik.getBruttonLohn(lehrerID, datum);
                r[15] = lohn.GetValueOrDefault().ToString() ?? "";
            }
            return Json(r, JsonRequestBehavior.AllowGet);
        }

        [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Lohnabrechnung")]
        public ActionResult Edit(int id)
        {
            using (Logik.Lohnabrechnung.Lohnabrechnung logik = new Logik.Lohnabrechnung.Lohnabrechnung(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                // The select list must be in the ViewBag before the shared "Edit" view renders.
                createFahrlehrerAuswahl(null);
                DatenVertrag.LohnListe lohnliste = logik.lohnlisteDetail(id);
                return View("Edit", lohnliste);
            }
        }

        [HttpPost]
        [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Lohnabrechnung")]
        public ActionResult Edit(LohnListe lohnliste)
        {
            ViewBag.Title = "Bearbeiten";
            try
            {
                using (Logik.Lohnabrechnung.Lohnabrechnung logik = new Logik.Lohnabrechnung.Lohnabrechnung(User.Identity.Name))
                {
                    // On any exception the error text goes to TempData and the request still
                    // redirects to Index, so the posted form is not shown again.
                    logik.Aendern(lohnliste);
                    TempData["Message"] = "Die Lohnabrechnung wurde gespeichert";
                }
            }
            catch(Exception e)
            {
                TempData["Error"] = "Fehler beim Bearbeiten: " + e.Message;
            }
            return RedirectToAction("Index");
        }

        // GET: /Lohnabrechnung/Create
        [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Lohnabrechnung")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neue Lohnabrechnung";
            createFahrlehrerAuswahl(null);
            LohnListe lohnliste = new LohnListe();
            // A new list starts dated at the current server time.
            lohnliste.LohnListeDatum = DateTime.Now;
            return View("Edit", lohnliste);
        }

        // POST: /Lohnabrechnung/Create
        [HttpPost]
        [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Lohnabrechnung")]
        public ActionResult Create(LohnListe lohnliste)
        {
            try
            {
                using (Logik.Lohnabrechnung.Lohnabrechnung logik = new Logik.Lohnabrechnung.Lohnabrechnung(User.Identity.Name))
                {
                    logik.Anlegen(lohnliste);
                    TempData["Message"] = "Lohnabrechnung wurde angelegt";
                }
                return RedirectToAction("Index");
            }
            catch (Exception e)
            {
                TempData["Error"] = "Fehler beim Anlegen der Lohnabrechnung: " + e.Message;
                // On failure, the view named after this action is returned without the posted
                // model and without the instructor select list.
                return View();
            }
        }

        /// <summary>
        /// Deletion accepts only POST requests that carry a valid anti-forgery token. Success and
        /// failure both end on Index.
        /// </summary>
        [lorleRix.MVC.Filters.BerechtigungFilter(Modul = "Lohnabrechnung")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            try
            {
                using (Logik.Lohnabrechnung.Lohnabrechnung logik = new Logik.Lohnabrechnung.Lohnabrechnung(User.Identity.Name))
                {
                    logik.Loeschen(id);
                    TempData["Message"] = "Die Lohnliste wurde gelöscht";
                }
            }
            catch (Exception e)
            {
                TempData["Error"] = "Löschen fehlgeschlagen: " + e.Message;
            }
            return RedirectToAction("Index");
            
        }
    }
}
