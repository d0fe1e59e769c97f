/*
 * Serves the invoicing pages: an overview of existing invoices, a page for building new invoices,
 * and actions to cancel an invoice or change its cancellation reason. The private create…Auswahl
 * helpers fill ViewBag with select lists, each headed by an "Alle" entry whose key (-1 or null)
 * the actions read as "no filter". Each action opens its own Rechnungswesen logic object in a
 * using block, so nothing is shared between requests except TempData. Cancel and create steps
 * redirect to Index and carry their result text in TempData, because ViewBag does not survive a
 * redirect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik.Schueler;
using lorleRix.Logik.AuswahlfelderFest;
using lorleRix.Logik.FuehrerscheinKlassen;
using lorleRix.MVC.Filters;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Zahlungsbedingungen;
using lorleRix.Logik.Konten;
using DatenVertrag = lorleRix.DatenVertrag;
using System.Runtime.Remoting.Messaging;
using System.Net.Mail;
using System.Data.Entity.Validation;
using lorleRix.DataAccess;
using lorleRix.Logik.Rechnungswesen;

namespace lorleRix.MVC.Controllers
{
    /// <summary>
    /// Every public action carries BerechtigungFilter with Modul "Rechnungswesen", so access is
    /// checked per action rather than once for the class.
    /// </summary>
    public class RechnungswesenController : Controller
    {
        /// <summary>
        /// Runs for every request to this controller, so each view rendered here gets the same two
        /// breadcrumb labels in ViewBag before any action code runs.
        /// </summary>
        public RechnungswesenController()
        {
            BCHelper.SetBcNames(ViewBag, "Hauptmenü","Rechnungswesen");
        }

        /// <summary>
        /// Each filter narrows the other list: a chosen class limits the student list, and a chosen
        /// student limits the class list. Any value of -1 or below goes to the helpers as -1, the
        /// unfiltered case. For example, klasseID 7 with no student gives only the students of
        /// class 7, plus every class.
        /// </summary>
        private void createAuswahlErstellen(int schuelerID = -1, int klasseID = -1)
        {
            if (klasseID > -1)
                createSchuelerAuswahl(klasseID);
            else
                createSchuelerAuswahl(-1);

            if (schuelerID > -1)
                createKlassenAuswahl(schuelerID);
            else
                createKlassenAuswahl(-1);

            createAusbildungsstatusAuswahl();
           
        }

        /// <summary>
        /// Builds the Index filters: all students, every training status and every invoice status,
        /// each headed by "Alle". The schuelerID parameter does not change the result.
        /// </summary>
        private void createAuswahlIndex(int schuelerID = -1)
        {
            createSchuelerAuswahl(-1);
            createAusbildungsstatusAuswahl();
            createStatusAuswahl();
        }

        /// <summary>
        /// Creates the student select list and disposes the SchuelerVerwaltung object when done. A
        /// klasseID above -1 returns only the students of that class.
        /// </summary>
        private void createSchuelerAuswahl(int klasseID = -1)
        {
            using (var vm = new SchuelerVerwaltung(User.Identity.Name))
            {
                AuswahlItem<int, string> defaultAuswahl = 
                    new AuswahlItem<int, string>
                    {   Key = -1,
                        Value = "Alle"
                    };
                List<AuswahlItem<int, string>> schueler;

                if (klasseID > -1)
                    schueler = vm.getAuswahlListeNachKlasse(klasseID).ToList();
                else
                    schueler = vm.getAuswahlListeUngefiltert().ToList();

                // The "Alle" entry goes at index 0 so it is the first option and carries key -1.
                // The actions turn -1 back into null.
                schueler.Insert(0, defaultAuswahl);

                ViewBag.SchuelerAuswahl = new SelectList(schueler, "Key", "Value");
            }
        }

        /// <summary>
        /// Mirrors createSchuelerAuswahl for classes. A schuelerID above -1 limits the list to that
        /// student's classes.
        /// </summary>
        private void createKlassenAuswahl(int schuelerID = -1)
        {
            using (var vm = new FuehrerscheinKlassen(User.Identity.Name))
            {
                AuswahlItem<int, string> defaultAuswahl = 
                    new AuswahlItem<int, string>
                    {   Key = -1,
                        Value = "Alle"
                    };
                List<AuswahlItem<int, string>> klassen;

                if (schuelerID > -1)
                    klassen = vm.getAuswahlListeNachSchueler(schuelerID).ToList();
                else
                    klassen = vm.getAuswahlListe().ToList();

                klassen.Insert(0, defaultAuswahl);

                ViewBag.KlassenAuswahl = new SelectList(klassen, "Key", "Value");
            }
        }

        /// <summary>
        /// The keys are nullable, so "Alle" can post an empty value. Model binding turns that into
        /// a null Ausbildungsstatus?, which the logic reads as "any status".
        /// </summary>
        private void createAusbildungsstatusAuswahl()
        {
            List<AuswahlItem<DatenVertrag.Ausbildungsstatus?, string>> ausbildungsstatus =
                new List<AuswahlItem<DatenVertrag.Ausbildungsstatus?, string>>();

            AuswahlItem<DatenVertrag.Ausbildungsstatus?, string> defaultAuswahl =
                new AuswahlItem<DatenVertrag.Ausbildungsstatus?, string>
                {
                    Key = null,
                    Value = "Alle"
                };

            ausbildungsstatus.Add(defaultAuswahl);

            // Each fixed status is copied into a nullable-keyed item because one SelectList needs
            // a single element type alongside the null "Alle" entry.
            var tmpAusbildungsstatus = Logik.AuswahlfelderFest.Ausbildungsstatus.getausbildungsstatus().ToList();

            foreach (var tmp in tmpAusbildungsstatus)
            {
                AuswahlItem<DatenVertrag.Ausbildungsstatus?, string> tmp2 = 
                    new AuswahlItem<DatenVertrag.Ausbildungsstatus?, string>
                        {
                            Key = tmp.Key,
                            Value = tmp.Value
                        };

                ausbildungsstatus.Add(tmp2);
            }

            ViewBag.AusbildungsstatusAuswahl = new SelectList(ausbildungsstatus, "Key", "Value");
        }

        private void createStatusAuswahl()
        {

            ViewBag.StatusAuswahl = new SelectList(Logik.AuswahlfelderFest.Rechnungsstatus.GetRechnungsstatus(), "Key", "Value");

            // Builds the same kind of list as the training status helper: a null "Alle" key first,
            // then every fixed invoice status. The view receives whatever ViewBag.StatusAuswahl
            // holds last.
            List<AuswahlItem<DatenVertrag.Rechnungsstatus?, string>> rechnungsstatus =
                new List<AuswahlItem<DatenVertrag.Rechnungsstatus?, string>>();

            AuswahlItem<DatenVertrag.Rechnungsstatus?, string> defaultAuswahl =
                new AuswahlItem<DatenVertrag.Rechnungsstatus?, string>
                {
                    Key = null,
                    Value = "Alle"
                };

            rechnungsstatus.Add(defaultAuswahl);
            var tmpRechnungsstatus = Logik.AuswahlfelderFest.Rechnungsstatus.GetRechnungsstatus().ToList();

            foreach (var tmp in tmpRechnungsstatus)
            {
                AuswahlItem<DatenVertrag.Rechnungsstatus?, string> tmp2 = 
                    new AuswahlItem<DatenVertrag.Rechnungsstatus?, string>
                    {
                        Key = tmp.Key,
                        Value = tmp.Value
                    };

                rechnungsstatus.Add(tmp2);
            }

            ViewBag.StatusAuswahl = new SelectList(rechnungsstatus, "Key", "Value");
        }


        /// <summary>
        /// Fills ViewBag.KontenAuswahl with the account list from Konten, scoped to the logged-in
        /// user name.
        /// </summary>
        private void createKontenAuswahl()
        {
            Konten kontoLogik = new Konten(User.Identity.Name);

            ViewBag.KontenAuswahl = new SelectList(kontoLogik.getAuswahlListe(), "Key", "Value");
        }

        /// <summary>
        /// Fills ViewBag.ZahlungsbedingungAuswahl with the payment terms from Zahlungsbedingungen,
        /// scoped to the user name.
        /// </summary>
        private void createZahlungsbedingungAuswahl()
        {
            Zahlungsbedingungen zahlungLogik = new Zahlungsbedingungen(User.Identity.Name);

            ViewBag.ZahlungsbedingungAuswahl = new SelectList(zahlungLogik.getAuswahlListe(), "Key", "Value");
        }

     
        #region Rechnungsübersicht

        [BerechtigungFilter(Modul = "Rechnungswesen")]

        public ActionResult Index()
        {

            // Index passes no model, only the ViewBag filter lists. The invoice rows come from
            // DataTableRequest.
            createAuswahlIndex();

            return View();
        }

        /// <summary>
        /// Returns the filtered invoice overview as JSON. AllowGet is required because MVC refuses
        /// to return JSON to GET requests by default.
        /// </summary>
        [BerechtigungFilter(Modul = "Rechnungswesen")]
        public JsonResult DataTableRequest(DateTime? zeitraumVon, DateTime? zeitraumBis, int? schuelerID, DatenVertrag.Ausbildungsstatus? ausbildungsstatus, decimal? betragGroesser, decimal? saldoGroesser, DatenVertrag.Rechnungsstatus? rechnungsstatus)
        {
            using (Rechnungswesen rechnungLogik = new Rechnungswesen(User.Identity.Name))
            {
                // The "Alle" student option posts -1, and GetUebersicht receives null instead. For
                // example, schuelerID=-1 becomes null (no student filter), while 12 stays 12.
                if (schuelerID.HasValue)
                {
                    if (schuelerID == -1)
                        schuelerID = null;
                }

                var rechnungen = rechnungLogik.GetUebersicht(zeitraumVon, zeitraumBis, ausbildungsstatus, betragGroesser,
                    saldoGroesser, schuelerID, rechnungsstatus);

                // The rows go under the key aaData, the property name the DataTables plugin reads.
                return Json(new { aaData = rechnungen }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Rechnung erstellen
        /// <summary>
        /// Handles three cases in a fixed order: a filter reset, the create button with a
        /// selection, and otherwise a redisplay of candidate invoices. The reset is checked first,
        /// so a request carrying both buttons never creates invoices.
        /// </summary>
        [BerechtigungFilter(Modul = "Rechnungswesen")]

        public ActionResult Create(string[] ausgewaehltID, DateTime? datumBis, decimal? betragGroesser, decimal? saldoGroesser, int? schuelerID,
            DatenVertrag.Ausbildungsstatus? ausbildungsstatus, int? klasseID, bool zahlungenZuordnen = false, bool lastschriftenErstellen = false, int kontoAuswahl = 0, bool lastschriftenBuchen = false, bool teilrechnung = false )
        {
            //Wenn User nichts bestimmtes eingibt und betätigt == -1 zurücksetzen
            if (schuelerID.HasValue)
            {
                if (schuelerID == -1)
                    schuelerID = null;
            }
            if (klasseID.HasValue)
            {
                if (klasseID == -1)
                    klasseID = null;
            }

            // This branch runs when the posted form contains a FilterReset field.
            if (Request.Form["FilterReset"] != null)
            {
                using (Rechnungswesen rechnungLogik = new Rechnungswesen(User.Identity.Name))
                {
                    schuelerID = null;
                    klasseID = null;
                    ausbildungsstatus = null;
                    betragGroesser = null;
                    datumBis = null;

                    // Posted values in ModelState take precedence over model values in the HTML
                    // helpers. Clearing it makes the form show the reset filters instead of the
                    // old input.
                    ModelState.Clear();
                    createAuswahlErstellen();

                    // Each inner string array is one candidate invoice row. The teilrechnung flag
                    // chooses between the partial-invoice and full-invoice candidate lists.
                    var moeglicheRechnungen = new string[0][]; ;

                    if(teilrechnung)
                        moeglicheRechnungen = rechnungLogik.moeglicheTeilrechnungUebersicht(datumBis, betragGroesser, saldoGroesser, schuelerID, ausbildungsstatus, klasseID);
                    else
                        moeglicheRechnungen = rechnungLogik.moeglicheRechnungUebersicht(datumBis, betragGroesser, saldoGroesser, schuelerID, ausbildungsstatus, klasseID);


                    return View(moeglicheRechnungen.ToArray());
                }
            }

            // Invoices are created only when Erstellen was posted with at least one selected
            // entry. An empty selection falls through and simply redisplays the list.
            if (Request.Form["Erstellen"] != null && ausgewaehltID != null && ausgewaehltID.Length != 0)
            {
                return CreateRechnungen(ausgewaehltID, datumBis, zahlungenZuordnen, lastschriftenErstellen, kontoAuswahl, lastschriftenBuchen, teilrechnung);

            }


            using (Rechnungswesen rechnungLogik = new Rechnungswesen(User.Identity.Name))
            {
                ViewBag.Title = "Rechnungen erstellen";

                // The nullable filters go back to the -1 sentinel so the select lists are filtered
                // the same way as the candidate rows.
                createAuswahlErstellen(schuelerID ?? -1, klasseID ?? -1);


                var moeglicheRechnungenNocheinmal = new string[0][]; ;

                if (teilrechnung)
                    moeglicheRechnungenNocheinmal = rechnungLogik.moeglicheTeilrechnungUebersicht(datumBis, betragGroesser, saldoGroesser, schuelerID, ausbildungsstatus, klasseID);
                else
                    moeglicheRechnungenNocheinmal = rechnungLogik.moeglicheRechnungUebersicht(datumBis, betragGroesser, saldoGroesser, schuelerID, ausbildungsstatus, klasseID);

                List<string[]> uebersichtList = new List<string[]>();
                bool containsSelectedStudent = false;
                List<int> neuUebersicht = new List<int>();

                // Rebuilds the rows the user had ticked, so they stay visible after the filter
                // changes. Each id has the form "student_class"; for example, "-12_3" gives
                // student 12 and class 3. int.Parse throws on a malformed id, and an id without
                // '_' throws on the [1] index.
                if (ausgewaehltID != null)
                {
                    int? ausgewaehlteKlasseID = -1;

                    foreach (var id in ausgewaehltID)
                    {
                        int schuelerID2 = int.Parse(id.Split('_')[0]);
                        ausgewaehlteKlasseID = int.Parse(id.Split('_')[1]);
                        // A class part of -1 falls back to the current class filter, which may be
                        // null.
                        if (ausgewaehlteKlasseID == -1)
                            ausgewaehlteKlasseID = klasseID;

                        // The sign of the student part is dropped, so "-12" and "12" both query
                        // student 12.
                        int newSchuelerID = (schuelerID2 >= 0 ? schuelerID2 : -schuelerID2);

                        // If the filtered student is among the selected ones, the filtered query
                        // would add nothing new. Only the rows built from the selection are
                        // returned then.
                        if (newSchuelerID == schuelerID)
                            containsSelectedStudent = true;

                        if(teilrechnung)
                            uebersichtList.AddRange(rechnungLogik.moeglicheTeilrechnungUebersicht(datumBis, betragGroesser, saldoGroesser, newSchuelerID, ausbildungsstatus, klasseID, true, ausgewaehlteKlasseID).ToList());
                        else
                            uebersichtList.AddRange(rechnungLogik.moeglicheRechnungUebersicht(datumBis, betragGroesser, saldoGroesser, newSchuelerID, ausbildungsstatus, klasseID, true).ToList());
                    }
                }

                if (containsSelectedStudent)
                    return View(uebersichtList.ToArray());
                else
                    return View(uebersichtList.Union(moeglicheRechnungenNocheinmal).ToArray());
            
            }
        }

        

        /// <summary>
        /// Called directly from Create rather than as an action, so its permission check comes from
        /// Create's filter. Any exception from rechnungAnlegen becomes a TempData error, and both
        /// outcomes redirect to Index.
        /// </summary>
        [BerechtigungFilter(Modul = "Rechnungswesen")]
        private ActionResult CreateRechnungen(string[] ausgewaehltID, DateTime? datumBis, bool zahlungenZuordnen, bool lastschriftenErstellen, int kontoAuswahl, bool lastschriftenBuchen, bool teilrechnung = false)
        {
            try
            {
                using (Rechnungswesen rechnungLogik = new Rechnungswesen(User.Identity.Name))
                {
                    rechnungLogik.rechnungAnlegen(ausgewaehltID, datumBis, zahlungenZuordnen, lastschriftenErstellen, kontoAuswahl, lastschriftenBuchen, teilrechnung);

                    // The number in the message is the count of selected ids, not a count returned
                    // by the logic.
                    TempData["Message"] = string.Format("{0} Rechnungen wurden erfolgreich angelegt!", ausgewaehltID.Length);
                    return RedirectToAction("Index");
                }
            }
            catch (Exception e)
            {
                TempData["Error"] = "Fehler beim Erstellen der Rechnungen: " + e.Message;

                return RedirectToAction("Index");
            }
        }
        #endregion

        #region Rechnung stornieren
        /// <summary>
        /// Cancels invoice id with the given reason. On success it returns inside the using block.
        /// An exception is caught, its message goes to TempData["Error"], and the code falls
        /// through to the final redirect.
        /// </summary>
        [BerechtigungFilter(Modul = "Rechnungswesen")]
        public ActionResult Stornieren(int id, string Stornierungsgrund)
        {
            try
            {
                using (Rechnungswesen rechnungLogik = new Rechnungswesen(User.Identity.Name))
                {
                    rechnungLogik.stornieren(id, Stornierungsgrund);

                    TempData["Message"] = "Die Rechnung wurde storniert!";
                    return RedirectToAction("Index");
                }
            }
            catch (Exception e)
            {
                TempData["Error"] = "Fehler beim Stornieren der Rechnung: " + e.Message;
            }

            return RedirectToAction("Index");
        }

        #endregion

        #region Stornierungsgrund ändern


        /// <summary>
        /// Stores a new cancellation reason for invoice id. Errors are handled the same way as in
        /// Stornieren: reported through TempData, then a redirect to Index.
        /// </summary>
        [BerechtigungFilter(Modul = "Rechnungswesen")]
        public ActionResult Stornierungsgrundaendern(int id, string Stornierungsgrundaendern)
        {
            try
            {
                using (Rechnungswesen rechnungLogik = new Rechnungswesen(User.Identity.Name))
                {
                    rechnungLogik.Stornierungsgrundaendern(id, Stornierungsgrundaendern);

                    TempData["Message"] = "Der Stornierungsgrund wurde geändert!";
                    return RedirectToAction("Index");
                }
            }
            catch (Exception e)
            {
                TempData["Error"] = "Fehler beim Stornieren der Rechnung: " + e.Message;
            }

            return RedirectToAction("Index");
        }

        #endregion  
        #region Ajax

        /// <summary>
        /// Returns class choices as JSON under the key data. Without an id it returns every class;
        /// with an id it returns whatever getKlasseAuswahl yields for that id.
        /// </summary>
        [BerechtigungFilter(Modul = "Rechnungswesen")]
        public JsonResult getKlassenAuswahl(int? id)
        {
            using (var vm = new FuehrerscheinKlassen(User.Identity.Name))
            {
                if (id.HasValue == false)
                    return Json(new { data = vm.getAuswahlListe() }, JsonRequestBehavior.AllowGet);
                else
                    return Json(new { data = vm.getKlasseAuswahl(id) }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion
    }
}
