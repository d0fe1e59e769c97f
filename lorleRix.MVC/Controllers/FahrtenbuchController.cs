/*
 * Serves the logbook pages: a filtered overview, entry details, creating, editing and deleting
 * entries, and a CSV export, each action guarded by BerechtigungFilter for the module
 * "Fahrtenbuch". The actions that need data build a Logik Fahrtenbuch object from the signed-in
 * user's name, call one of its methods and mostly dispose it through using. Every path that
 * renders the Edit view first calls createAuswahl, so ViewBag holds the select lists the form
 * needs. Saving runs an instructor overlap check, then a vehicle overlap check, and writes only
 * when both return empty lists; results reach the next page through TempData under Message,
 * Warning or Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag;
using lorleRix.Logik.AuswahlfelderFest;
using lorleRix.Logik.Fahrlehrer;
using lorleRix.Logik.Fahrzeuge;
using lorleRix.Logik.Fahrtenbuch;
using lorleRix.MVC.Filters;
using System.Text;
using Fahrtenbuch = lorleRix.Logik.Fahrtenbuch.Fahrtenbuch;
using Zeitraum = lorleRix.DatenVertrag.Zeitraum;


namespace lorleRix.MVC.Controllers
{
    public class FahrtenbuchController : Controller
    {
        /// <summary>
        /// Runs when each controller instance is constructed, so every action's view receives the
        /// same two breadcrumb entries without setting them itself.
        /// </summary>
        public FahrtenbuchController()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Hauptmenü", "Fahrtenbuch" });
        }


        /// <summary>
        /// Fills the four ViewBag lists used by the Edit form; it runs before every return
        /// View("Edit", ...), including the warning and error branches, so a redisplayed form still
        /// has its dropdowns.
        /// </summary>
        private void createAuswahl()
        {
            // Auswahllisten erstellen
            createFahrlehrer();
            createFahrzeug();
            createFahrttyp();
            // Written fully qualified because the Zeitraum alias points to the DatenVertrag enum;
            // the preselected ThisWeek matches the default that Index applies.
            ViewBag.ZeitraumAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Zeitraum.getZeitraeume(), "Key", "Value", Zeitraum.ThisWeek);
        }
        private void createFahrlehrer()
        {
            using (Logik.Fahrlehrer.Fahrlehrer fs = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                List<AuswahlItem<int, string>> fahrlehrer = fs.getAuswahlListe(-1).ToList();
                // The items' Key property becomes each option's value and Value its visible text;
                // no entry is preselected.
                ViewBag.FahrlehrerAuswahl = new SelectList(fahrlehrer, "Key", "Value");
            }
        }
        private void createFahrzeug()
        {
            using (Fahrzeuge fs = new Fahrzeuge(User.Identity.Name))
            {
                List<AuswahlItem<int, string>> fahrzeuge = fs.getAuswahlListe().ToList();
                ViewBag.FahrzeugAuswahl = new SelectList(fahrzeuge, "Key", "Value");
            }
        }
        private void createFahrttyp()
        {
            ViewBag.FahrttypAuswahl = new SelectList(Logik.AuswahlfelderFest.Fahrttyp.getFahrttypen(), "Key", "Value");
        }


        //
        // GET: /Fahrtenbuch/

        [BerechtigungFilter(Modul = "Fahrtenbuch")]
        public ActionResult Index(string filter, Zeitraum? zeitraum, DateTime? datumVon, DateTime? datumBis, int? fahrlehrerID, int? fahrzeugID, string action)
        {
            // A form that submits action=Export with the same date, instructor and vehicle fields
            // gets the CSV download instead of the page; the filter text and zeitraum are not
            // passed on in that case.
            if (action == "Export")
            {
                return CsvExport(datumVon, datumBis, fahrlehrerID, fahrzeugID);
            }
            ViewBag.Filter = filter;
            ViewBag.FilterAusblenden = true;

            // With no period given, the overview shows the current week, the same choice
            // preselected in the period dropdown.
            if(!zeitraum.HasValue)
            {
                zeitraum = Zeitraum.ThisWeek;
            }

            string[][] items;
            using (Fahrtenbuch fs = new Fahrtenbuch(User.Identity.Name))
            {
                // The logic layer returns rows of string cells, and this jagged array goes to the
                // view unchanged as its model.
                items = fs.fahrtenbuchUebersicht(filter, zeitraum.Value, datumVon, datumBis, fahrlehrerID, fahrzeugID);
            }

            createAuswahl();

            return View(items);
        }








        //
        // GET: /Fahrtenbuch/Details/5

        [BerechtigungFilter(Modul = "Fahrtenbuch")]
        public ActionResult Details(int id)
        {
            using (Fahrtenbuch fs = new Fahrtenbuch(User.Identity.Name))
            {
                ViewBag.Title = "Details";
                createAuswahl();
                // Details and Edit render the same view with the same model; only ViewBag.Title
                // tells them apart.
                return View("Edit", fs.fahrtenbuchDetail(id));
            }
        }








        //
        // GET: /Fahrtenbuch/Create

        [BerechtigungFilter(Modul = "Fahrtenbuch")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";

            lorleRix.DatenVertrag.Fahrtenbuch model = new lorleRix.DatenVertrag.Fahrtenbuch();
            model.Datum = DateTime.Today;
            model.Endzeit = DateTime.Now.TimeOfDay;
            // Proposes a 45-minute trip ending now, e.g. at 10:30 the form opens with 09:45 to
            // 10:30 on today's date.
            model.Anfangszeit = model.Endzeit.Subtract(new TimeSpan(0, 45, 0));
            createAuswahl();
            return View("Edit", model);
        }

        //
        // POST: /Fahrtenbuch/Create

        [HttpPost]
        [BerechtigungFilter(Modul = "Fahrtenbuch")]
        public ActionResult Create(lorleRix.DatenVertrag.Fahrtenbuch fahrtenbuch)
        {
            try
            {
                using (Fahrtenbuch fs = new Fahrtenbuch(User.Identity.Name))
                {
                    List<lorleRix.DatenVertrag.Fahrtenbuch> liste;
                    // The instructor is checked first; when that list is non-empty the vehicle
                    // check is skipped, so at most one warning is shown per attempt.
                    liste = fs.ZeitueberschneidungenpruefenLehrer(fahrtenbuch);
                    if (liste.Count() == 0)
                    {
                        liste = fs.ZeitueberschneidungenpruefenWagen(fahrtenbuch);
                        if (liste.Count() == 0)
                        {
                            // Reached only when neither the instructor nor the vehicle has an
                            // overlapping entry.
                            fs.fahrtenbuchAnlegen(fahrtenbuch);
                            TempData["Message"] = "Fahrtenbucheintrag wurde erfolgreich angelegt.";
                            return RedirectToAction("Index");
                        }
                        else
                        {
                            TempData["Warning"] = "Fahrtenbucheintrag wurde nicht gepeichert: Dieser Wagen wird zu der Zeit bereits benutzt.";
                            createAuswahl();
                            return View("Edit", fahrtenbuch);
                        }
                    }
                    else
                    {
                        TempData["Warning"] = "Fahrtenbucheintrag wurde nicht gepeichert: Der Fahrer hat in der Zeit bereits eine Fahrt.";
                        createAuswahl();
                        return View("Edit", fahrtenbuch);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the checks or the insert is shown with its raw message, and
                // the form is redisplayed with the submitted values.
                TempData["Error"] = ex.Message;
                createAuswahl();
                return View("Edit", fahrtenbuch);
            }
        }








        //
        // GET: /Fahrtenbuch/Edit/5

        [BerechtigungFilter(Modul = "Fahrtenbuch")]
        public ActionResult Edit(int id)
        {
            using (Fahrtenbuch fs = new Fahrtenbuch(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                return View("Edit", fs.fahrtenbuchDetail(id));
            }
        }

        //
        // POST: /Fahrtenbuch/Edit/5

        [HttpPost]
        [BerechtigungFilter(Modul = "Fahrtenbuch")]
        public ActionResult Edit(int id, lorleRix.DatenVertrag.Fahrtenbuch fahrtenbuch)
        {
            try
            {
                using (Fahrtenbuch fs = new Fahrtenbuch(User.Identity.Name))
                {
                    List<lorleRix.DatenVertrag.Fahrtenbuch> liste;
                    // Same two-step overlap check as Create; the entry is identified by the bound
                    // model, not by the route id.
                    liste = fs.ZeitueberschneidungenpruefenLehrer(fahrtenbuch);
                    if (liste.Count() == 0)
                    {
                        liste = fs.ZeitueberschneidungenpruefenWagen(fahrtenbuch);
                        if (liste.Count() == 0)
                        {
                            // Reached only when no overlap was found; it stores the changes, and
                            // the redirect lets Index show the success message from TempData.
                            fs.fahrtenbuchAendern(fahrtenbuch);
                            TempData["Message"] = "Fahrtenbucheintrag wurde erfolgreich geändert.";
                            return RedirectToAction("Index");
                        }
                        else
                        {
                            TempData["Warning"] = "Fahrtenbucheintrag wurde nicht geändert: Dieser Wagen wird zu der Zeit bereits benutzt.";
                            createAuswahl();
                            return View("Edit", fahrtenbuch);
                        }
                    }
                    else
                    {
                        TempData["Warning"] = "Fahrtenbucheintrag wurde nicht geändert: Der Fahrer hat in der Zeit bereits eine Fahrt.";
                        createAuswahl();
                        return View("Edit", fahrtenbuch);
                    }
				}
            }
            catch (Exception ex)
            {
                // As in Create, the exception message is shown and the submitted values stay in
                // the form.
                TempData["Error"] = ex.Message;
                createAuswahl();
                return View("Edit", fahrtenbuch);
            }
        }








        //
        // POST: /Fahrtenbuch/Delete/5

        [BerechtigungFilter(Modul = "Fahrtenbuch")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            using (Fahrtenbuch fs = new Fahrtenbuch(User.Identity.Name))
            {
                try
                {
                    // Any exception here is swallowed and replaced by a fixed error text; the user
                    // is sent back to the overview whether or not the delete worked.
                    fs.fahrtenbuchLoeschen(id);
                    TempData["Message"] = "Fahrtenbucheintrag erfolgreich gelöscht";
                }
                catch (Exception)
                {
                    TempData["Error"] = "Fahrtenbucheintrag nicht erfolgreich gelöscht";
                }
                return RedirectToAction("Index");
            }
        }








        //
        // POST: /Fahrtenbuch/CsvExport

        [HttpPost]
        [BerechtigungFilter(Modul = "Fahrtenbuch")]
        public ActionResult CsvExport(DateTime? datumVon, DateTime? datumBis, int? fahrlehrerID, int? fahrzeugID)
        {
            Fahrtenbuch bl = new Fahrtenbuch(User.Identity.Name);
            // The export receives only the date range and the instructor and vehicle ids, not the
            // text filter or period of the overview.
            string export = bl.CsvExport(datumVon, datumBis, fahrlehrerID, fahrzeugID);
            
            byte[] result = Encoding.UTF8.GetBytes(export);
            // Prepends the UTF-8 byte order mark (EF BB BF) so that programs opening the file
            // detect UTF-8 and show umlauts correctly.
            byte[] resultWithSignature = Encoding.UTF8.GetPreamble().Concat(result).ToArray();

            // Sends the bytes as a download under the fixed name "Fahrtenbuch Export.csv".
            return File(resultWithSignature, "application/csv", "Fahrtenbuch Export.csv");
        }
    }
}
