/*
 * Serves the appointment planner pages: the index, details, create, edit and delete actions, plus
 * a JSON list of one day's appointments for chosen instructors. Each action opens its own
 * disposable logic object built from the current user name and disposes it before returning. Every
 * action that renders the Edit view first fills ViewBag with selection lists through
 * createAuswahl. Saving runs three overlap checks in a fixed order (instructor, student, vehicle)
 * and writes the appointment only when all three return empty lists. Outcomes reach the Index page
 * through TempData across a redirect, and errors re-render the Edit view with ViewBag.Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik;
using lorleRix.MVC.Filters;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Schueler;
using lorleRix.Logik.Fahrlehrer;
using lorleRix.Logik.FuehrerscheinKlassen;
using lorleRix.Logik.Fahrzeuge;

namespace lorleRix.MVC.Controllers
{
    public class TerminplanerController : Controller
    {

        public TerminplanerController()
        {
            // Running this in the constructor places the names passed to BCHelper.SetBcNames in
            // ViewBag before any action of this controller executes.
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Terminplaner");
        }

        // Voraussetzung: Eigenschaft UserName ist gesetzt
        private void createAuswahl()
        {
            // Fills six ViewBag entries for the views, and each helper opens and disposes its own
            // logic object for User.Identity.Name. Any action that returns the Edit view must call
            // this again, because ViewBag is not kept between requests.
            createFahrlehrerAuswahl();
            createFahrlehrerObjektAuswahl();
            createSchuelerAuswahl();
            createKlasseAuswahl();
            createLeistungAuswahl();
            createFahrzeugAuswahl();
        }

        private void createFahrlehrerObjektAuswahl()
        {
            // Unlike the other helpers, this one stores the plain result of getFahrlehrer rather
            // than a SelectList, so the view receives the instructor data itself.
            using (lorleRix.Logik.Fahrlehrer.Fahrlehrer fahrlehrer = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name)) {
                ViewBag.FahrlehrerObjektAuswahl = fahrlehrer.getFahrlehrer();
            }
        }

        private void createFahrlehrerAuswahl()
        {
            using (lorleRix.Logik.Fahrlehrer.Fahrlehrer fahrlehrer = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name)) {
                // Each SelectList in these helpers uses the Key of every entry as the option value
                // and the Value as its display text.
                ViewBag.FahrlehrerAuswahl = new SelectList(fahrlehrer.getAuswahlListe(-1), "Key", "Value");
            }
        }

        private void createSchuelerAuswahl()
        {
            using (lorleRix.Logik.Schueler.SchuelerVerwaltung schueler = new Logik.Schueler.SchuelerVerwaltung(User.Identity.Name)) {
                ViewBag.SchuelerAuswahl = new SelectList(schueler.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createKlasseAuswahl()
        {
            using (lorleRix.Logik.FuehrerscheinKlassen.FuehrerscheinKlassen klassen = new Logik.FuehrerscheinKlassen.FuehrerscheinKlassen(User.Identity.Name)) {
                ViewBag.KlasseAuswahl = new SelectList(klassen.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createLeistungAuswahl()
        {
            using (lorleRix.Logik.Leistungen.Leistungen leistung = new Logik.Leistungen.Leistungen(User.Identity.Name))
            {
                ViewBag.LeistungAuswahl = new SelectList(leistung.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createFahrzeugAuswahl()
        {
            // The vehicle list offers the choices that ZeitueberschneidungenpruefenFahrzeug later
            // checks for double booking.
            using (lorleRix.Logik.Fahrzeuge.Fahrzeuge fahrzeug = new Logik.Fahrzeuge.Fahrzeuge(User.Identity.Name))
            {
                ViewBag.FahrzeugAuswahl = new SelectList(fahrzeug.getAuswahlListe(), "Key", "Value");
            }
        }

        [BerechtigungFilter(Modul = "Terminplaner")]
        public JsonResult getTagesTermine(int[] fahrlehrerIDs, DateTime datum)
        {
            // Json with its default behaviour refuses GET requests in ASP.NET MVC, so this result
            // is returned only to POST requests.
            using (lorleRix.Logik.Terminplaner.Terminplaner terminplaner = new Logik.Terminplaner.Terminplaner(User.Identity.Name))
            {
                return Json(terminplaner.getTagesTermine(fahrlehrerIDs, datum));
            }
        }

        //
        // GET: /Terminplaner/
        [BerechtigungFilter(Modul = "Terminplaner")]
        public ActionResult Index()
        {
            // Index passes no model to its view; the view gets only the selection lists from
            // ViewBag.
            createAuswahl();
            return View();
        }

        //
        // Funktion, die Details zu einem Termin anzeigt
        //
        // GET: /Terminplaner/Details/5
        [BerechtigungFilter(Modul = "Terminplaner")]
        public ActionResult Details(int id)
        {
            using (lorleRix.Logik.Terminplaner.Terminplaner terminplaner = new Logik.Terminplaner.Terminplaner(User.Identity.Name))
            {
                // Details reuses the Edit view with the loaded appointment, and only the title set
                // here tells it apart from Edit.
                ViewBag.Title = "Details";
                createAuswahl();
                return View("Edit", terminplaner.terminDetail(id));
            }
        }

        //
        // Funktion zur Erstellung eines Termins zur Anzeige im MVC-Fenster
        //
        // GET: /Terminplaner/Create
        [BerechtigungFilter(Modul = "Terminplaner")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu";
            // The unqualified Terminplaner is the model type whose Datum, ZeitVon and ZeitBis are
            // set and shown. The logic class of the same name is always written with its full
            // namespace.
            Terminplaner termin = new Terminplaner();
            // DateTime.Now also carries the current time of day, not just the date.
            termin.Datum = DateTime.Now; // Aktuelles Datum vorbelegen
            createAuswahl();
            return View("Edit", termin);
        }

        //
        // Funktion zur fAnzeige im MVC-Fenster zum Bearbeiten eines durch Param. angegebenen Termins
        //
        // GET: /Terminplaner/Edit/5
        [BerechtigungFilter(Modul = "Terminplaner")]
        public ActionResult Edit(int id)
        {
            using (lorleRix.Logik.Terminplaner.Terminplaner terminplaner = new Logik.Terminplaner.Terminplaner(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                Terminplaner termin = terminplaner.terminDetail(id);
                return View("Edit", termin);
            }
        }

        //
        // POST: /Terminplaner/Create
        // Funktion zum Speichern eines neuen Termins
        //
        [HttpPost]
        [BerechtigungFilter(Modul = "Terminplaner")]
        public ActionResult Create(Terminplaner termin)
        {
            try
            {
                using (lorleRix.Logik.Terminplaner.Terminplaner terminplaner = new Logik.Terminplaner.Terminplaner(User.Identity.Name))
                {
                    // The checks run one after another, and the first non-empty list throws before
                    // the later checks run. The error message therefore names only the first
                    // conflict found, and the outer catch shows it on the Edit view.
                    List<Terminplaner> lehrerTermine = terminplaner.ZeitueberschneidungenpruefenLehrer(termin);
                    if (lehrerTermine.Count() == 0) // Liste ist nur dann leer, wenn es keine Überschneidung gibt
                    {
                        List<Terminplaner> schuelerTermine = terminplaner.ZeitueberschneidungenpruefenSchueler(termin);
                        if (schuelerTermine.Count() == 0)
                        {
                            List<Terminplaner> fahrzeugTermine = terminplaner.ZeitueberschneidungenpruefenFahrzeug(termin);
                            if (fahrzeugTermine.Count() == 0)
                            {
                                // ret starts at 1, the value treated as success. If terminAnlegen
                                // throws the working-time exception, the action goes on as if 1
                                // had been returned: the warning goes into TempData and the
                                // redirect to Index still happens.
                                int ret = 1;
                                try
                                {
                                    ret = terminplaner.terminAnlegen(termin);
                                }
                                catch (Exception e)
                                {
                                    // IndexOf equal to 0 means the message must start with this
                                    // text. Any other exception is thrown again and ends in the
                                    // outer catch as ViewBag.Error.
                                    if (e.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                                    {
                                        TempData["Warning"] = e.Message;
                                    }
                                    else
                                        throw e;
                                }

                                // Codes 2 to 6 each map to one missing or invalid field, and any
                                // other value besides 1 gets the generic message. For example, ret
                                // 4 produces the missing-class message.
                                if (ret != 1)
                                {
                                    if (ret == 2)
                                        TempData["Error"] = "Speichern fehlgeschlagen! Die Endzeit muss hinter der Startzeit liegen!";
                                    else if (ret == 3)
                                        TempData["Error"] = "Speichern fehlgeschlagen! Die Angabe eines Schülers fehlt!";
                                    else if (ret == 4)
                                        TempData["Error"] = "Speichern fehlgeschlagen! Die Angabe einer Klasse fehlt!";
                                    else if (ret == 5)
                                        TempData["Error"] = "Speichern fehlgeschlagen! Die Angabe einer Leistung fehlt!";
                                    else if (ret == 6)
                                        TempData["Error"] = "Speichern fehlgeschlagen! Die Angabe eines Fahrzeugs fehlt!";
                                    else
                                        TempData["Error"] = "Speichern fehlgeschlagen!";
                                    // The posted termin is shown again unchanged.
                                    // TempData["Error"] is still readable in this same request.
                                    createAuswahl();
                                    return View("Edit", termin);
                                }
                                else
                                {
                                    // Replace removes every ":00" in the text. If ZeitVon prints
                                    // as 08:30:00 the result is 08:30, and 14:00:00 becomes 14.
                                    // The format y prints the year within its century without a
                                    // leading zero.
                                    TempData["Message"] = "Termin erfolgreich angelegt am " + termin.Datum.ToString("dd.MM.y") + " von " + termin.ZeitVon.ToString().Replace(":00", "") + " Uhr bis " + termin.ZeitBis.ToString().Replace(":00", "") + " Uhr.";
                                }
                            }
                            else
                                throw new Exception("Termin wurde nicht gespeichert: Das Fahrzeug wird in dieser Zeit bereits gebraucht."); // Fehler im Fahrzeug
                        }
                        else
                            throw new Exception("Termin wurde nicht gepeichert: Der Schüler hat in der Zeit bereits ein Termin."); // Fehler beim Schüler
                    }
                    else
                        throw new Exception("Termin wurde nicht gepeichert: Der Fahrer hat in der Zeit bereits ein Termin."); // Fehler bei den Fahrlehrern
                }
                // This is reached after a successful save or after the working-time warning.
                // TempData carries the message across the redirect.
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                // Overlap exceptions and any rethrown errors from the logic layer both end here.
                // The posted values are redisplayed so the user can correct them.
                ViewBag.Error = ex.Message;
                createAuswahl();
                return View("Edit", termin);
            }
        }

        //
        // Funktion zum Speichern eines geänderten Termins
        //
        // POST: /Terminplaner/Edit/5
        [HttpPost]
        [BerechtigungFilter(Modul = "Terminplaner")]
        public ActionResult Edit(Terminplaner termin)
        {
            try
            {
                using (lorleRix.Logik.Terminplaner.Terminplaner terminplaner = new Logik.Terminplaner.Terminplaner(User.Identity.Name))
                {
                    // Verhindert die doppelte Vergabe
                    // Besonderheit: Alles Termine, die vom Ursprungstermin abgedeckt werden, führen nicht zu einer Fehlermeldung. Dies bedeutet, dass ein gleicher Termin mehrfach geändert werden kann.
                    List<Terminplaner> lehrerTermine = terminplaner.ZeitueberschneidungenpruefenLehrer(termin);
                    if (lehrerTermine.Count() == 0) // Liste ist nur dann leer, wenn es keine Überschneidung gibt
                    {
                        List<Terminplaner> schuelerTermine = terminplaner.ZeitueberschneidungenpruefenSchueler(termin);
                        if (schuelerTermine.Count() == 0)
                        {
                            List<Terminplaner> fahrzeugTermine = terminplaner.ZeitueberschneidungenpruefenFahrzeug(termin);
                            if (fahrzeugTermine.Count() == 0)
                            {
                                // As in Create, ret defaults to true so that the working-time
                                // warning still leads to the redirect. terminAendern reports only
                                // success or failure, so no per-field message is possible.
                                bool ret = true;
                                try
                                {
                                    ret = terminplaner.terminAendern(termin);
                                }
                                catch (Exception e)
                                {
                                    if (e.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                                    {
                                        TempData["Warning"] = e.Message;
                                    }
                                    else
                                        throw e;
                                }

                                if (!ret)
                                {
                                    createAuswahl();
                                    // A failed save is reported through ViewBag.Message here,
                                    // whereas Create uses TempData["Error"].
                                    ViewBag.Message = "Speichern fehlgeschlagen!";
                                    return View("Edit", termin);
                                }
                                else
                                    TempData["Message"] = "Termin wurde erfolgreich geändert!";
                            }
                            else
                                throw new Exception("Termin wurde nicht geändert: Das Fahrzeug wird in dieser Zeit bereits gebraucht."); // Fehler im Fahrzeug
                        }
                        else
                            throw new Exception("Termin wurde nicht geändert: Der Schüler hat in der Zeit bereits ein Termin."); // Fehler beim Schüler
                    }
                    else
                        throw new Exception("Termin wurde nicht geändert: Der Fahrer hat in der Zeit bereits ein Termin."); // Fehler bei den Fahrlehrern
                }
                // This is reached only after terminAendern succeeded or raised the working-time
                // warning.
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                // The overlap messages thrown above appear here, phrased as "nicht geändert" to
                // tell them apart from Create's.
                ViewBag.Error = ex.Message;
                createAuswahl();
                return View("Edit", termin);
            }
        }

        //
        // Funktion zur Löschung eines Termins
        //
        // POST: /Terminplaner/Delete/5
        [BerechtigungFilter(Modul = "Terminplaner")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            using (lorleRix.Logik.Terminplaner.Terminplaner terminplaner = new Logik.Terminplaner.Terminplaner(User.Identity.Name))
            {
                // terminLoeschen reports the outcome as a bool. The anti-forgery attribute above
                // requires the token sent with the posted form.
                if (terminplaner.terminLoeschen(id))
                    ViewBag.Message = "Termin löschen erfolgreich!";
                else
                    ViewBag.Message = "Termin löschen fehlgeschlagen!";
            }
            return RedirectToAction("Index");
        }

        //
        // GET: /Terminplaner/Delete/5
        [HttpGet]
        [BerechtigungFilter(Modul = "Terminplaner")]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                // This GET overload deletes nothing and only sends the browser back to Index;
                // deletion happens only through the POST overload.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
