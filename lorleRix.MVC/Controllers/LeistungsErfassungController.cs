/*
 * Records services delivered to driving-school students, such as lessons, exams and fees, and
 * serves the Leistungserfassung module's list page, create and edit forms, delete action and a
 * JSON endpoint that recomputes dependent form fields. Create and Edit posts first validate
 * through the Leistungserfassung logic object, then check for a duplicate base fee, overlapping
 * times and, on create only, double bookings. Each rejection re-renders the Edit view with the
 * selection lists rebuilt by createAuswahl and a message in TempData. Every logic object is built
 * with the current user's name. PostState runs a queue of changed field names, and each handled
 * field can enqueue the fields that depend on it until none remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using lorleRix.Logik.Schueler;
using lorleRix.MVC.Models;
using lorleRix.Logik.Leistungserfassung;
using lorleRix.MVC.Filters;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Fahrlehrer;
using lorleRix.Logik.FuehrerscheinKlassen;
using lorleRix.Logik.Fahrpruefer;
using lorleRix.Logik.Leistungen;
using lorleRix.Logik.Fahrzeuge;
using lorleRix.Logik.Fahrtenbuch;
using lorleRix.Logik.AuswahlfelderFest;
using lorleRix.Logik.Preislisten;
using lorleRix.Logik.Rechnungswesen;
using lorleRix.Logik.Anpassen;
using lorleRix.Logik.MwSt;
using lorleRix.Logik.Schuelerkonto;

namespace lorleRix.MVC.Controllers
{
    /// <summary>
    /// The only field is the fixed felder array, so each request builds its own logic objects from
    /// the current user's name and keeps nothing between requests.
    /// </summary>
    public class LeistungsErfassungController : Controller
    {
        /// <summary>
        /// Form field names whose read-only state PostState reports through isFeldReadOnly, which
        /// compares them lowercased. With LeistungID 0, all 17 names come back read-only.
        /// </summary>
        readonly string[] felder = { "Datum", "Anfangszeit", "Dauer", "SchuelerID", "KlasseID", "FahrlehrerID", "Lohn", "FahrzeugID", "AnhaengerID", "PrueferID", "Bestanden", "Preis", "MwStID", "Bezahlt", "BezahltMit", "BezahltAm", "HatFahrtenbucheintrag" };

        /// <summary>
        /// Konstruktor
        /// </summary>
        public LeistungsErfassungController()
        {
            // Sets the breadcrumb names at construction, so the view of every action in this
            // controller receives them.
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Leistungserfassung");
        }

        #region Auswahl
        /// <summary>
        /// Erstellen Auswahlfelder
        /// </summary>
        private void createAuswahl(LeistungListe leistungListe, bool alteLeistung = false)
        {
            // The null-conditional reads give null ids when there is no list, and the helpers
            // treat null and 0 alike: they fall back to unfiltered lists that begin with a prompt
            // entry.
            int? schuelerID = leistungListe?.SchuelerID;
            int? klasseID = leistungListe?.KlasseID;
            // alteLeistung is true only from the Edit GET action, which switches to the unfiltered
            // student list so the student stored on an existing service can be among the options.
            createSchuelerAuswahl(alteLeistung);
            createKlassenAuswahl(schuelerID);
            createLeistungAuswahl();
            createPrueferAuswahl();
            // The current instructor id goes to both instructor list queries; the index page
            // passes -1 instead.
            createFahrlehrerAuswahl(klasseID, leistungListe.FahrlehrerID);
            createFahrzeugAuswahl(klasseID);
            createAnhaengerAuswahl(klasseID);
            createMwstAuswahl();
            createAuswahlfelder();
        }

        /// <summary>
        /// Auswahl Schueler
        /// </summary>
        private void createSchuelerAuswahl(bool alteLeistung)
        {
            using (SchuelerVerwaltung l = new SchuelerVerwaltung(User.Identity.Name))
            {

                List<DatenVertrag.AuswahlItem<int, string>> schuelerAuswahl;
                if (alteLeistung)
                {
                    schuelerAuswahl = l.getAuswahlListeUngefiltert().ToList();
                }
                else
                {
                    schuelerAuswahl = l.getAuswahlListe().ToList();
                }

                // The prompt entry has key 0, the value the rest of the controller reads as
                // "nothing chosen" (PostState, for example, only follows a SchuelerID that is not
                // 0).
                schuelerAuswahl.Insert(0, new DatenVertrag.AuswahlItem<int, string>() { Key = 0, Value = "Bitte Schüler wählen..." });
                ViewBag.SchuelerAuswahl = new SelectList(schuelerAuswahl, "Key", "Value");
            }
        }

        /// <summary>
        /// Auswahl Klassen
        /// </summary>
        private void createKlassenAuswahl(int? schuelerId)
        {
            using (FuehrerscheinKlassen l = new FuehrerscheinKlassen(User.Identity.Name))
            {
                // With no student, all classes are listed under a prompt entry. With a student,
                // only that student's classes are listed and no key-0 entry is added.
                if (schuelerId == null || schuelerId == 0)
                {
                    var klasseAuswahl = l.getAuswahlListe().ToList();
                    klasseAuswahl.Insert(0, new DatenVertrag.AuswahlItem<int, string>() { Key = 0, Value = "Bitte Klasse wählen..." });
                    ViewBag.KlassenAuswahl = new SelectList(klasseAuswahl, "Key", "Value");
                }
                else
                {
                    var klasseAuswahl = l.getKlasseAuswahl(schuelerId).ToList();
                    ViewBag.KlassenAuswahl = new SelectList(klasseAuswahl, "Key", "Value");
                }
            }
        }

        /// <summary>
        /// Auswahl Leistung
        /// </summary>
        private void createLeistungAuswahl()
        {
            using (Logik.Leistungen.Leistungen l = new Logik.Leistungen.Leistungen(User.Identity.Name))
            {
                var leistungsAuswahl = l.getAuswahlListe().ToList();
                leistungsAuswahl.Insert(0, new DatenVertrag.AuswahlItem<int, string>() { Key = 0, Value = "Bitte Leistung wählen..." });
                ViewBag.LeistungAuswahl = new SelectList(leistungsAuswahl, "Key", "Value");
            }
        }

        /// <summary>
        /// Auswahl Prüfer
        /// </summary>
        private void createPrueferAuswahl()
        {
            using (Logik.Fahrpruefer.Fahrpruefer l = new Logik.Fahrpruefer.Fahrpruefer(User.Identity.Name))
            {
                var prueferauswahl = l.getAuswahlListe().ToList();
                prueferauswahl.Insert(0, new DatenVertrag.AuswahlItem<int, string>() { Key = 0, Value = "Bitte Prüfer wählen..." });
                ViewBag.PrueferAuswahl = new SelectList(prueferauswahl, "Key", "Value");
            }
        }

        /// <summary>
        /// Auswahl Fahrlehrer
        /// </summary>
        private void createFahrlehrerAuswahl(int? klasseId, int? fahrlererID)
        {
            using (Logik.Fahrlehrer.Fahrlehrer l = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {

                // The same pattern as the class list: all instructors under a prompt when no class
                // is known, otherwise only those for the class, without a prompt.
                if (klasseId == null || klasseId == 0)
                {
                    var fahrlehrerAuswahl = l.getAuswahlListe(fahrlererID).ToList();
                    fahrlehrerAuswahl.Insert(0, new DatenVertrag.AuswahlItem<int, string>() { Key = 0, Value = "Bitte Fahrlehrer wählen..." });
                    ViewBag.FahrlehrerAuswahl = new SelectList(fahrlehrerAuswahl, "Key", "Value");
                }
                else
                {
                    var fahrlehrerAuswahl = l.getAuswahlListeNachKlasse((int)klasseId, fahrlererID).ToList();
                    ViewBag.FahrlehrerAuswahl = new SelectList(fahrlehrerAuswahl, "Key", "Value");
                }
            }
        }

        /// <summary>
        /// Auswahl Fahrzeug
        /// </summary>
        private void createFahrzeugAuswahl(int? klasseId)
        {
            using (Logik.Fahrzeuge.Fahrzeuge l = new Logik.Fahrzeuge.Fahrzeuge(User.Identity.Name))
            {

                if (klasseId == null || klasseId == 0)
                {
                    var fahrzeugauswahl = l.getAuswahlListe().ToList();
                    fahrzeugauswahl.Insert(0, new DatenVertrag.AuswahlItem<int, string>() { Key = 0, Value = "Bitte Fahrzeug wählen..." });
                    ViewBag.FahrzeugAuswahl = new SelectList(fahrzeugauswahl, "Key", "Value");
                }
                else
                {
                    // These flags match the ones PostState uses for vehicles when the service is
                    // limited to neither automatic nor manual gearboxes.
                    var fahrzeugauswahl = l.getAuswahlListeNachKlasse((int)klasseId, false, false, true, false).ToList();
                    ViewBag.FahrzeugAuswahl = new SelectList(fahrzeugauswahl, "Key", "Value");
                }
            }
        }
        /// <summary>
        /// The trailer list stays empty until a class is known and never gets a prompt entry, so
        /// with a class and trailers present, the first trailer is the visible choice unless the
        /// model value matches another.
        /// </summary>
        private void createAnhaengerAuswahl(int? klasseId)
        {
            using (Logik.Fahrzeuge.Fahrzeuge l = new Logik.Fahrzeuge.Fahrzeuge(User.Identity.Name))
            {
                if (klasseId == null || klasseId == 0)
                {
                    ViewBag.AnhaengerAuswahl = new SelectList(Enumerable.Empty<SelectListItem>());
                }
                else
                {
                    // The only difference from the vehicle call in createFahrzeugAuswahl is the
                    // last flag set instead of the third, which is the combination PostState also
                    // uses for the trailer list.
                    var anhaengerauswahl = l.getAuswahlListeNachKlasse((int)klasseId, false, false, false, true).ToList();
                    ViewBag.AnhaengerAuswahl = new SelectList(anhaengerauswahl, "Key", "Value");
                }
            }
        }

        /// <summary>
        /// Auswahl Mehrwertsteuer
        /// </summary>
        private void createMwstAuswahl()
        {
            // No prompt entry is added, so an unmatched model value shows the first VAT entry.
            using (Logik.MwSt.MwSt l = new Logik.MwSt.MwSt(User.Identity.Name))
                ViewBag.MwStAuswahl = new SelectList(l.getMwStAuswahlListe(), "Key", "Value");
        }

        /// <summary>
        /// Auswahl Zahlungsart, Fahrttyp, Ergebnis
        /// </summary>
        private void createAuswahlfelder()
        {
            // These fixed lists come from static methods and need no user context or disposal.
            ViewBag.ZahlungsartAuswahl = new SelectList(Logik.AuswahlfelderFest.Zahlungsart.getZahlungsarten(), "Key", "Value");
            ViewBag.FahrttypAuswahl = new SelectList(Logik.AuswahlfelderFest.Fahrttyp.getFahrttypen(), "Key", "Value");
            ViewBag.ErgebnisAuswahl = new SelectList(Logik.AuswahlfelderFest.Pruefungsergebnis.getErgebnisse(), "Key", "Value");
        }

        #endregion

        #region Index
        /// <summary>
        /// The list page's filter lists add no key-0 prompt entries, unlike the form lists, and
        /// pass -1 for the instructor.
        /// </summary>
        private void createAuswahlIndex()
        {
            using (SchuelerVerwaltung l = new SchuelerVerwaltung(User.Identity.Name))
            {
                var schuelerAuswahl = l.getAuswahlListe().ToList();
                ViewBag.SchuelerAuswahl = new SelectList(schuelerAuswahl, "Key", "Value");
            }

            using (Logik.Fahrlehrer.Fahrlehrer l = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                var fahrlehrerAuswahl = l.getAuswahlListe(-1).ToList();
                ViewBag.FahrlehrerAuswahl = new SelectList(fahrlehrerAuswahl, "Key", "Value");
            }

            using (Logik.Fahrzeuge.Fahrzeuge l = new Logik.Fahrzeuge.Fahrzeuge(User.Identity.Name))
            {
                var fzauswahl = l.getAuswahlListe().ToList();
                ViewBag.FahrzeugAuswahl = new SelectList(fzauswahl, "Key", "Value");
            }
        }
        /// <summary>
        /// Renders only the filter lists; the table rows are loaded afterwards through
        /// DataTableRequest.
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        public ActionResult Index()
        {
            createAuswahlIndex();
            return View();
        }
        #endregion

        #region Index DataTableRequest
        /// <summary>
        /// Tabellen Request
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        public JsonResult DataTableRequest(JQueryDataTableParamModel param, DateTime? zeitraumVon, DateTime? zeitraumBis, int? schuelerID, int? fahrlehrerID, int? fahrzeugID)
        {
            using (Logik.Leistungserfassung.Leistungserfassung l = new Logik.Leistungserfassung.Leistungserfassung(User.Identity.Name))
            {
                int gefilterteZeilen;
                int gesamtZeilen;
                // The sort column and direction are read from the raw DataTables request keys.
                // Convert.ToInt32 turns a missing iSortCol_0 (null) into 0, so the first column is
                // used.
                int SortCol = Convert.ToInt32(Request["iSortCol_0"]);
                string SortDir = Request["sSortDir_0"];
                // The filters may each be null. The logic layer returns the page of rows as string
                // arrays and reports the filtered and total row counts through the out parameters.
                string[][] werte = l.GetUebersicht(param.iDisplayStart, param.iDisplayLength, SortCol, SortDir, out gefilterteZeilen, out gesamtZeilen, zeitraumVon, zeitraumBis, schuelerID, fahrlehrerID, fahrzeugID);
                // sEcho is parsed back to an int and returned so the client can match the response
                // to its request; Int32.Parse throws when the parameter is missing.
                return Json(new
                {
                    sEcho = Int32.Parse(param.sEcho),
                    iTotalRecords = gesamtZeilen,
                    iTotalDisplayRecords = gefilterteZeilen,
                    Daten = werte,
                }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Leistung Verarbeiten
        /// <summary>
        /// Leistung Verarbeiten
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        private void LeistungVerarbeiten(LeistungListe l)
        {
            // With the logbook flag off, an existing logbook entry (id not 0) is deleted
            // immediately, before the service itself is saved. Nulling the reference then keeps
            // the save from carrying a logbook object.
            if (!l.HatFahrtenbucheintrag)
            {
                if (l.Fahrtenbuch.FahrtenbuchID != 0)
                {
                    //Fahrtenbucheintrag löschen
                    using (Logik.Fahrtenbuch.Fahrtenbuch l2 = new Logik.Fahrtenbuch.Fahrtenbuch(User.Identity.Name))
                        l2.fahrtenbuchLoeschen(l.Fahrtenbuch.FahrtenbuchID);
                }
                l.Fahrtenbuch = null;
            }
            else
            {
                // Fahrtenbucheintrag anlegen oder aktualisieren
                l.Fahrtenbuch.Datum = l.Datum; //Leistungsdatum in Fahrtenbuchdatum übernehmen
                // With the flag on, the logbook entry mirrors the service: same date, start,
                // instructor and vehicle. The casts throw if Anfangszeit or Dauer is null.
                l.Fahrtenbuch.Anfangszeit = (TimeSpan)l.Anfangszeit;
                // Dauer is in whole minutes: a 14:00 start with Dauer 45 gives an end of 14:45.
                // TimeSpan.Add does not wrap at midnight, so a 23:30 start with 45 minutes gives
                // 1.00:15:00.
                l.Fahrtenbuch.Endzeit = l.Fahrtenbuch.Anfangszeit.Add(new TimeSpan(0, (int)l.Dauer, 0));
                l.Fahrtenbuch.FahrlehrerID = l.FahrlehrerID;
                l.Fahrtenbuch.FahrzeugID = l.FahrzeugID;
            }

            // Wenn nicht bezahlt Zahlungsart löschen
            if (l.Bezahlt == false)
            {
                // An unpaid service keeps no payment method or payment date.
                l.BezahltMit = null;
                l.BezahltAm = null;
            }
        }
        #endregion

        #region Nächste Leistung
        /// <summary>
        /// Nächste Leistung
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        private LeistungListe NaechsteLeistung(LeistungListe leistung)
        {
            // Turns a stored service into the template for the next one. Id 0 makes the later save
            // create a new record. The new start is the old end: 14:00 with Dauer 45 becomes
            // 14:45, and a null Dauer counts as 0, leaving the start unchanged. The logbook link
            // is cleared so the copy starts without one.
            leistung.LeistungListeID = 0;
            if (leistung.Anfangszeit != null)
            {
                leistung.Anfangszeit = ((TimeSpan)leistung.Anfangszeit).Add(new TimeSpan(0, (int)(leistung.Dauer ?? 0), 0)); //Die Anfangszeit auf Endzeit ändern mit Hilfe TimeSpan
            }
            leistung.Fahrtenbuch = new DatenVertrag.Fahrtenbuch();
            leistung.FahrtenbuchID = null;
            leistung.HatFahrtenbucheintrag = false;
            return leistung;
        }
        #endregion

        #region Create
        /// <summary>
        /// With an id, the stored service is loaded and turned into a follow-up by
        /// NaechsteLeistung. Without one, the form gets defaults: today, the current time, 45
        /// minutes, an empty logbook object and the optional student id from the query. Both paths
        /// render the Edit view.
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        public ActionResult Create(int? id, int? schuelerID)
        {
            ViewBag.Title = "Neue Leistung";
            LeistungListe leistungListe;
            if (id != null)
            {
                using (Logik.Leistungserfassung.Leistungserfassung l = new Logik.Leistungserfassung.Leistungserfassung(User.Identity.Name))
                {
                    LeistungListe l2 = l.detail((int)id);
                    leistungListe = NaechsteLeistung(l2);
                }
            }
            else
            {
                leistungListe = new LeistungListe();
                leistungListe.Datum = System.DateTime.Today;
                // TimeOfDay includes seconds and fractions of the current moment.
                leistungListe.Anfangszeit = System.DateTime.Now.TimeOfDay;
                leistungListe.Dauer = 45;
                leistungListe.Fahrtenbuch = new DatenVertrag.Fahrtenbuch();
                leistungListe.SchuelerID = schuelerID;
            }
            createAuswahl(leistungListe);
            return View("Edit", leistungListe);
        }

        /// <summary>
        /// Runs its steps in this order: validate, LeistungVerarbeiten, base-fee check,
        /// time-overlap check, double-booking check, save. Any rejection or exception re-renders
        /// Edit with rebuilt lists, because the posted model carries no selection lists.
        /// </summary>
        [HttpPost]
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        public ActionResult Create(LeistungListe leistungListe)
        {
            ViewBag.Title = "Neue Leistung";
            try
            {
                using (Logik.Leistungserfassung.Leistungserfassung l = new Logik.Leistungserfassung.Leistungserfassung(User.Identity.Name))
                {

                    // Validieren
                    l.validateInput(leistungListe);

                    // Leistung verarbeiten
                    LeistungVerarbeiten(leistungListe);

                    // prüfen ob doppelter Grundbetrag vorkommt
                    List<LeistungListe> grundbetragLeistungList = l.DoppeltenGrundbetragpruefen(leistungListe);
                    // Only the first conflicting entry is reported, by its date.
                    if (grundbetragLeistungList.Count() != 0)
                    {
                        //Auswahlfelder erzeugen
                        createAuswahl(leistungListe);
                        LeistungListe ll = grundbetragLeistungList.First();
                        string datum = " Datum: " + ll.Datum.ToShortDateString();
                        TempData["Warning"] = "Leistung nicht gepeichert: Grundbetrag wurde für diesen Schüler bereits erfasst: " + datum;
                        return View("Edit", leistungListe);
                    }

                    // prüfen ob doppelte Zeitbuchung vorkommt
                    List<LeistungListe> leistungListe1 = l.Zeitueberschneidungenpruefen(leistungListe);
                    // The double-booking check runs only when no time overlap was found, so at
                    // most one kind of warning is shown.
                    if (leistungListe1.Count() == 0)
                    {
                        // prüfen ob Doppelbuchung vorkommt
                        List<LeistungListe> leistungListe2 = l.Doppelbuchungpruefen(leistungListe);
                        if (leistungListe2.Count() == 0)
                        {
                            // Leistung speichern
                            try
                            {
                                // An exception whose message begins with the maximum-working-time
                                // text counts as a warning. The action then continues to the
                                // success message and redirect, while any other exception is
                                // rethrown to the outer catch. Whether the record was stored in
                                // the warning case depends on anlegen.
                                l.anlegen(leistungListe);
                            }
                            catch (Exception eee) // Standardleistung
                            {
                                if (eee.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                                {
                                    TempData["Warning"] = eee.Message;
                                }
                                else
                                {
                                    throw eee;
                                }
                            }
                            TempData["Message"] = "Die Leistung wurde angelegt";
                            // returnUrl is followed only when Url.IsLocalUrl accepts it. Otherwise
                            // the redirect goes to Create with the new service's id, so the next
                            // form opens prefilled from it by NaechsteLeistung.
                            if (Request["returnUrl"] != null && Url.IsLocalUrl(Request["returnUrl"]))
                            {
                                return Redirect(Request["returnUrl"]);
                            }
                            else
                            {
                                return RedirectToAction("Create", new { id = leistungListe.LeistungListeID });
                            }
                        }
                        else
                        {
                            // Meldung Doppelbuchung
                            //Auswahlfelder erzeugen
                            createAuswahl(leistungListe);
                            // Formatierung der Rückmeldung
                            LeistungListe ll = leistungListe2.First();
                            // Reports the first double-booked entry by service name and date.
                            string zeile = "Leistung: " + ll.Leistung.LeistungName + "Datum: " + ll.Datum.ToShortDateString();
                            TempData["Warning"] = "Leistung nicht gepeichert: Doppelbuchung entdeckt: " + zeile;
                            return View("Edit", leistungListe);
                        }
                    }
                    else
                    {
                        // Meldung Zeitüberschneidung
                        //Auswahlfelder erzeugen
                        createAuswahl(leistungListe);
                        // Formatierung der Rückmeldung
                        LeistungListe ll = leistungListe1.First();
                        // Reports the first colliding entry by service name, start time and
                        // duration.
                        string zeile = "Leistung: " + ll.Leistung.LeistungName + " Anfangszeit: " + ll.Anfangszeit.ToString() + " Dauer: " + ll.Dauer.ToString();
                        TempData["Warning"] = "Leistung nicht gepeichert: Kollision mit " + zeile;
                        return View("Edit", leistungListe);
                    }
                }
            }
            catch (Exception ex)
            {
                //Auswahlfelder erzeugen
                createAuswahl(leistungListe);
                // Catches validation failures, failures of the checks and errors rethrown from the
                // save, and shows their message as an error.
                TempData["Error"] = "Speichern der Leistung fehlgeschlagen: " + ex.Message;
                return View("Edit", leistungListe);
            }
        }
        #endregion

        #region Edit
        /// <summary>
        /// Adds an empty logbook object when none is stored so the form fields still bind. Both
        /// warnings use the same TempData key, so for a signed and invoiced service only the
        /// invoiced warning remains; neither one blocks loading the form.
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        public ActionResult Edit(int id)
        {
            ViewBag.Title = "Bearbeiten";
            using (Logik.Leistungserfassung.Leistungserfassung leistungserfassung = new Logik.Leistungserfassung.Leistungserfassung(User.Identity.Name))
            {
                LeistungListe leistungListe = leistungserfassung.detail(id);
                if (leistungListe.Fahrtenbuch == null)
                {
                    leistungListe.Fahrtenbuch = new DatenVertrag.Fahrtenbuch();
                }
                if (leistungListe.UnterschriftID != null)
                {
                    TempData["Warning"] = "Die Leistung ist unterschrieben und kann nicht geändert werden!";
                }
                if (leistungListe.RechnungID != null)
                {
                    TempData["Warning"] = "Die Leistung ist bereits abgerechnet!";
                }
                createAuswahl(leistungListe, true);
                return View(leistungListe);
            }
        }

        /// <summary>
        /// Differs from Create: there is no double-booking check, and LeistungVerarbeiten runs only
        /// after the checks pass, so a rejected edit does not delete a logbook entry. Success leads
        /// to the index page unless a local returnUrl is given.
        /// </summary>
        [HttpPost]
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        public ActionResult Edit(LeistungListe leistungListe)
        {
            ViewBag.Title = "Bearbeiten";
            try
            {
                using (Logik.Leistungserfassung.Leistungserfassung l = new Logik.Leistungserfassung.Leistungserfassung(User.Identity.Name))
                {
                    // Validieren
                    l.validateInput(leistungListe);

                    // prüfen ob doppelter Grundbetrag vorkommt
                    List<LeistungListe> grundbetragLeistungList = l.DoppeltenGrundbetragpruefen(leistungListe);
                    if (grundbetragLeistungList.Count() != 0)
                    {
                        //Auswahlfelder erzeugen
                        createAuswahl(leistungListe);
                        LeistungListe ll = grundbetragLeistungList.First();
                        string datum = " Datum: " + ll.Datum.ToShortDateString();
                        TempData["Warning"] = "Leistung nicht gepeichert: Grundbetrag wurde für diesen Schüler bereits erfasst: " + datum;
                        return View("Edit", leistungListe);
                    }

                    // prüfen ob Zeiten kollidieren
                    List<LeistungListe> leistungListe1 = l.Zeitueberschneidungenpruefen(leistungListe);
                    if (leistungListe1.Count() == 0)
                    {
                        // Leistung verarbeiten
                        LeistungVerarbeiten(leistungListe);

                        // Leistung speichern
                        try
                        {
                            // Uses the same maximum-working-time warning handling as Create.
                            l.aendern(leistungListe);
                        }
                        catch (Exception eee) // Standardleistung
                        {
                            if (eee.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                            {
                                TempData["Warning"] = eee.Message;
                            }
                            else
                            {
                                throw eee;
                            }
                        }
                        TempData["Message"] = "Die Leistung wurde geändert";
                        if (Request["returnUrl"] != null && Url.IsLocalUrl(Request["returnUrl"]))
                        {
                            return Redirect(Request["returnUrl"]);
                        }
                        else
                        {
                            return RedirectToAction("Index");
                        }
                    }
                    else
                    {
                        // Meldung Zeitüberschneidung
                        //Auswahlfelder erzeugen
                        createAuswahl(leistungListe);
                        // Formatierung der Rückmeldung
                        LeistungListe ll = leistungListe1.First();
                        string zeile = "Leistung: " + ll.Leistung.LeistungName + " Anfangszeit: " + ll.Anfangszeit.ToString() + " Dauer: " + ll.Dauer.ToString();
                        TempData["Warning"] = "Leistung nicht gepeichert: Kollision mit " + zeile;
                        return View("Edit", leistungListe);
                    }
                }
            }
            catch (Exception ex)
            {
                //Auswahlfelder erzeugen
                createAuswahl(leistungListe);
                TempData["Error"] = "Speichern der Leistung fehlgeschlagen: " + ex.Message;
                // With no view name, this resolves to the Edit view by action name, the same view
                // the other branches name explicitly.
                return View(leistungListe);
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// Accepts only POST with an anti-forgery token. A failure is stored as an error message,
        /// and both outcomes end in the same redirect.
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            try
            {
                using (Logik.Leistungserfassung.Leistungserfassung l = new Logik.Leistungserfassung.Leistungserfassung(User.Identity.Name))
                {
                    l.loeschen(id);
                    TempData["Message"] = "Leistung wurde gelöscht!";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = (string)ex.Message;
            }

            if (Request["returnUrl"] != null && Url.IsLocalUrl(Request["returnUrl"]))
            {
                return Redirect(Request["returnUrl"]);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        #endregion

        #region State
        /// <summary>
        /// Form state exchanged with PostState as JSON. The object arrays carry the selection items
        /// the client uses to rebuild its dropdowns, Preis and Lohn travel as preformatted strings,
        /// and ReadOnlyFields holds names from felder.
        /// </summary>
        public class State
        {
            public int LeistungID { get; set; }
            public int SchuelerID { get; set; }
            public int KlasseID { get; set; }
            public int FahrlehrerID { get; set; }
            public int FahrzeugID { get; set; }
            public int Dauer { get; set; }
            /// <summary>
            /// Names the field the user changed, or "GetReadOnly". Any other name matches no case,
            /// and the state comes back unchanged.
            /// </summary>
            public string ChangedField { get; set; }
            public object[] Klasse { get; set; }
            public object[] Fahrlehrer { get; set; }
            public object[] Fahrzeug { get; set; }
            public object[] Anhaenger { get; set; }
            public string Preis { get; set; }
            public int MwStID { get; set; }
            public string Lohn { get; set; }
            public string[] ReadOnlyFields { get; set; }
        }

        /// <summary>
        /// Posten State
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        public JsonResult PostState(State state)
        {
            // The queue keeps no duplicate check, so a field such as Preis can be computed several
            // times in one request, and the last run wins. The dependency chains
            // (LeistungID→Preis/Dauer/SchuelerID, SchuelerID→KlasseID,
            // KlasseID→FahrlehrerID/Preis/Dauer, FahrlehrerID→FahrzeugID/Lohn,
            // FahrzeugID→AnhaengerID, Dauer→Preis/Lohn) have no cycle, so the loop ends.
            Queue<string> changedfields = new Queue<string>();
            changedfields.Enqueue(state.ChangedField); // ersten Aufruf vorbereiten
            // The configured lesson length is the basis for prorating prices and wages by Dauer; a
            // value of 0 makes those divisions throw.
            int Dauerfahrstunde = new Logik.Anpassen.Anpassen(User.Identity.Name).Load().DauerFahrstunde;
            while (changedfields.Count > 0)
            {
                string cf = changedfields.Dequeue();
                switch (cf)
                {
                    // Leistung gewählt -> Standardwerte setzen
                    case "LeistungID":
                        // Each name in felder makes isFeldReadOnly load the service again, which
                        // means 17 lookups for this one list.
                        state.ReadOnlyFields = felder.Where(f => isFeldReadOnly(f, state.LeistungID)).ToArray();
                        changedfields.Enqueue("Preis");
                        changedfields.Enqueue("Dauer");
                        // Classes are only refreshed when a student is already chosen.
                        if (state.SchuelerID != 0) changedfields.Enqueue("SchuelerID");
                        break;
                    // Schüler gewählt -> Klasse, Fahrlehrer, Preis
                    case "SchuelerID":
                        // Klasse setzen
                        FuehrerscheinKlassen klasse = new FuehrerscheinKlassen(User.Identity.Name);
                        // The current class is kept if the student has it, otherwise the first of
                        // the student's classes is taken, or 0 when there is none. Example: the
                        // student has B and BE and the state holds A, so KlasseID becomes B's key.
                        var klassenAuswahl = klasse.getKlasseAuswahl(state.SchuelerID).ToArray();
                        state.Klasse = klassenAuswahl;
                        // wenn die schon akutelle Klasse nicht im SchuelerAuswahl vorhanden ist, dann wird die erste Klasse eingetragen
                        if (!klassenAuswahl.Any(x => x.Key == state.KlasseID))
                        {
                            state.KlasseID = klassenAuswahl.Length > 0 ? klassenAuswahl[0].Key : 0;
                        }
                        // With KlasseID 0, the cascade from the student stops here.
                        if (state.KlasseID != 0) changedfields.Enqueue("KlasseID");
                        break;
                    // Klasse gewählt -> Fahrlehrer, Fahrzeug, Anhänger, Preis, Dauer, Kontrolle Praxisprüfung
                    case "KlasseID":
                        // Fahrlehrer setzen
                        Logik.Fahrlehrer.Fahrlehrer fahrlehrer = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name);
                        // -1 is passed as the instructor id, as on the list page.
                        var fahrlehrerauswahl = fahrlehrer.getAuswahlListeNachKlasse(state.KlasseID, -1).ToArray();
                        state.Fahrlehrer = fahrlehrerauswahl;

                        if (state.SchuelerID != 0)
                        {
                            // Fahrlehrer des Schülers einstellen wenn wählbar
                            // Schüler holen
                            DatenVertrag.Schueler schueler = new SchuelerVerwaltung(User.Identity.Name).schuelerDetail(state.SchuelerID);
                            // The student's home instructor is preselected only when the class's
                            // list offers him. Otherwise FahrlehrerID stays as the client sent it,
                            // even if it is not in the new list.
                            if (schueler != null && fahrlehrerauswahl.Any(x => x.Key == schueler.StammfahrlehrerID))
                            {
                                state.FahrlehrerID = (int)schueler.StammfahrlehrerID;
                            }
                        }

                        // FahrlehrerID is enqueued even when it is 0, so the vehicle list and wage
                        // are always refreshed after a class change.
                        changedfields.Enqueue("FahrlehrerID");
                        changedfields.Enqueue("Preis");
                        changedfields.Enqueue("Dauer");
                        break;
                    // Fahrlehrer gewählt -> Lohn, Fahrzeug/Anhänger, Zusatzlohn
                    case "FahrlehrerID":
                        // The vehicle choice depends on the service's gearbox restriction, so the
                        // service is loaded by LeistungID.
                        var leistung = new Logik.Leistungen.Leistungen(User.Identity.Name).leistungDetail(state.LeistungID);

                        // Auswahl der richtigen Fahrzeuge. Dazu ist wichtig zu wissen, ob die Leistungen Kraftfahrzeug-Schaltung bzw. Kraftfahrzeug-Automatik beinhaltet.
                        DatenVertrag.AuswahlItem<int, string>[] fahrzeugauswahl;
                        // The automatic-only restriction is tested first, so when both flags are
                        // set, the automatic list wins.
                        if (leistung.Ist_NurAutomatik)
                        {
                            fahrzeugauswahl = new Logik.Fahrzeuge.Fahrzeuge(User.Identity.Name).getAuswahlListeNachKlasse(state.KlasseID, true, false, true, false).ToArray();
                        }
                        else
                        {
                            if (leistung.Ist_NurSchaltgetriebe)
                            {
                                fahrzeugauswahl = new Logik.Fahrzeuge.Fahrzeuge(User.Identity.Name).getAuswahlListeNachKlasse(state.KlasseID, false, true, true, false).ToArray();
                            }
                            else
                            {
                                fahrzeugauswahl = new Logik.Fahrzeuge.Fahrzeuge(User.Identity.Name).getAuswahlListeNachKlasse(state.KlasseID, false, false, true, false).ToArray();
                            }
                        }
                        state.Fahrzeug = fahrzeugauswahl;

                        // Fahrzeugtyp des Fahrlehrers bevorzugen wenn wählbar
                        if (state.FahrlehrerID != 0)
                        {
                            // The instructor's home vehicle is preselected only when the filtered
                            // list offers it; otherwise FahrzeugID stays as sent.
                            var fahrlehrerDaten = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name).fahrlehrerDetail(state.FahrlehrerID);
                            if (fahrlehrerDaten != null)
                            {
                                if (fahrlehrerDaten.StammfahrzeugID != null)
                                {
                                    if (fahrzeugauswahl.Any(x => x.Key == fahrlehrerDaten.StammfahrzeugID.Value))
                                    {
                                        state.FahrzeugID = (int)fahrlehrerDaten.StammfahrzeugID;
                                    }
                                }
                            }
                        }

                        changedfields.Enqueue("FahrzeugID");
                        changedfields.Enqueue("Lohn");
                        break;
                    // Fahrzeug gewählt
                    case "FahrzeugID":
                        // Anhänger holen
                        var anh = new Logik.Fahrzeuge.Fahrzeuge(User.Identity.Name).getAuswahlListeNachKlasse(state.KlasseID, false, false, false, true).ToArray();
                        // The read-only list is rebuilt from the service so fields are unlocked
                        // again after a change of selection, and AnhaengerID is added when the
                        // class has no trailers.
                        state.ReadOnlyFields = felder.Where(f => isFeldReadOnly(f, state.LeistungID)).ToArray(); // alle Felder Editierbar wegen Änderung der Auswahl
                        if (anh.Count() == 0)
                        {
                            state.ReadOnlyFields = state.ReadOnlyFields.Concat(new string[] { "AnhaengerID" }).ToArray();
                        }
                        state.Anhaenger = anh;
                        // AnhaengerID has no case, so dequeuing it has no effect.
                        changedfields.Enqueue("AnhaengerID");
                        break;

                    // A price needs service, class and student. If any of them is 0, the break
                    // leaves Preis as sent, and the braced block below is only a scope.
                    case "Preis":
                        // Betrag anhand Leistung, Klasse und Schüler holen und eintragen
                        if (state.LeistungID == 0 || state.KlasseID == 0 || state.SchuelerID == 0) break;
                        {
                            Preislisten pl = new Preislisten(User.Identity.Name);
                            // The price and, further below, the VAT id come from the price list
                            // for the same service, class and student.
                            decimal? preis = pl.getPreis(state.LeistungID, state.KlasseID, state.SchuelerID);
                            Logik.Leistungen.Leistungen l = new Logik.Leistungen.Leistungen(User.Identity.Name);
                            Leistung le = l.leistungDetail(state.LeistungID);
                            if (preis != null)
                            {
                                // The listed flat-rate kinds keep their full price, only rounded.
                                // All others are prorated: price 60.00, Dauer 90 and
                                // DauerFahrstunde 45 give 60 × 90 / 45 = 120, then
                                // Rechnungswesen.Runden.
                                if (le.Standardleistung == StandardLeistung.Stundengrundgeb ||
                                    le.Standardleistung == StandardLeistung.Grundgebuehr ||
                                    le.Standardleistung == StandardLeistung.BeginnderAusbildung ||
                                    le.Standardleistung == StandardLeistung.Überfahrt ||
                                    le.Standardleistung == StandardLeistung.ÜberfahrtExtra ||
                                    le.Standardleistung == StandardLeistung.Schadenpauschale50 ||
                                    le.Standardleistung == StandardLeistung.Schadenpauschale100 ||
                                    le.Standardleistung == StandardLeistung.Schadenpauschale200 ||
                                    le.Standardleistung == StandardLeistung.Schadenpauschale500 ||
                                    le.Standardleistung == StandardLeistung.Schadenpauschale1000 ||
                                    le.Standardleistung == StandardLeistung.Schadenpauschale2000 ||
                                    le.Standardleistung == StandardLeistung.PKWFührerschein ||
                                    le.Standardleistung == StandardLeistung.Motorradausbildung ||
                                    le.Standardleistung == StandardLeistung.Anhaengerausbildung)
                                {
                                    // Runden des Preises
                                    preis = Rechnungswesen.Runden((decimal)preis);
                                }
                                else
                                {
                                    // auf Zeit umrechnen 
                                    preis = Rechnungswesen.Runden((decimal)preis * state.Dauer / Dauerfahrstunde);
                                }
                                // decimal.ToString uses the current culture; the fallback literal
                                // is written with a comma.
                                state.Preis = ((decimal)preis).ToString();
                            }
                            else
                            {
                                state.Preis = "0,00";
                            }
                            // The VAT id is looked up even without a price and overwrites the
                            // state's value only when the price list has one.
                            int? mwstId = pl.getMwStID(state.LeistungID, state.KlasseID, state.SchuelerID);
                            if (mwstId.HasValue)
                            {
                                state.MwStID = (int)mwstId;
                            }
                        }

                        break;

                    case "Lohn":
                        // Unlike the price, the wage has no check for zero ids and is always
                        // prorated. Example: a wage of 30 at Dauer 45 and DauerFahrstunde 45 stays
                        // 30. A null wage clears the field.
                        decimal? lohn = new Logik.Leistungserfassung.Leistungserfassung(User.Identity.Name).getLohn(state.LeistungID, state.KlasseID, state.FahrlehrerID);
                        if (lohn != null)
                        {
                            state.Lohn = (Rechnungswesen.Runden((decimal)lohn * state.Dauer / Dauerfahrstunde)).ToString();
                        }
                        else
                        {
                            state.Lohn = "";
                        }
                        break;

                    case "Dauer":
                        // Praxis, Pruefungsdauer holen 
                        if (state.LeistungID != 0 && state.KlasseID != 0)
                        {
                            Fuehrerscheinklasse fuehrerscheinklasse = new Logik.FuehrerscheinKlassen.FuehrerscheinKlassen(User.Identity.Name).fuehrerscheinKlassenDetail(state.KlasseID);
                            Leistung leistung1 = new Logik.Leistungen.Leistungen(User.Identity.Name).leistungDetail(state.LeistungID);
                            if (leistung1.Praxispruefung)
                            {
                                if (fuehrerscheinklasse.Pruefungsdauer != null && state.ChangedField != ("Dauer"))
                                {
                                    state.Dauer = fuehrerscheinklasse.Pruefungsdauer.Value;
                                }
                            }
                        }
                        // Preis and Lohn are recomputed after every pass through Dauer, whether or
                        // not Dauer changed.
                        changedfields.Enqueue("Preis");
                        changedfields.Enqueue("Lohn");
                        break;

                    // Answers only with the read-only list and changes no other value.
                    case "GetReadOnly":
                        state.ReadOnlyFields = felder.Where(f => isFeldReadOnly(f, state.LeistungID)).ToArray();
                        break;
                }
            }
            // Returns the whole state, including values the client sent unchanged.
            return Json(state, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Returns true when the field is locked for the chosen service. Service id 0 locks every
        /// field. An unknown service (null detail), and field names without a case such as Datum,
        /// BezahltMit or BezahltAm, give false, which means editable.
        /// </summary>
        private bool isFeldReadOnly(string feldname, int leistungsID)
        {
            using (Logik.Leistungen.Leistungen l = new Logik.Leistungen.Leistungen(User.Identity.Name))
            {
                bool vorgaenge = false;
                if (leistungsID == 0) { return true; }
                Leistung leistung = l.leistungDetail(leistungsID);
                if (leistung != null)
                {
                    switch (feldname.ToLower())
                    {
                        case "anfangszeit":
                            // The start time can be edited only for time-dependent services.
                            vorgaenge = !leistung.ZeitAbhaengig;
                            break;
                        case "dauer":
                            // A practical exam takes its duration from its class (PostState); an
                            // instructor's service keeps the one the form shows for his work time.
                            vorgaenge = !(leistung.ZeitAbhaengig || leistung.Praxispruefung || leistung.LehrerAbhaengig);
                            break;
                        case "schuelerid":
                        case "preis":
                        case "bezahlt":
                        case "mwstid":
                        case "zahlungsart":
                            // Student, price, payment and VAT fields are editable only for
                            // services that depend on a student.
                            vorgaenge = !leistung.SchuelerAbhaengig;
                            break;
                        case "klasseid":
                            // The class can be chosen for services bound to one class or to two
                            // classes.
                            vorgaenge = !(leistung.KlassenBezogen || leistung.DoppelklassenBezogen);
                            break;
                        case "fahrlehrerid":
                        case "lohn":
                            // Instructor and wage are editable only for services that depend on an
                            // instructor.
                            vorgaenge = !leistung.LehrerAbhaengig;
                            break;
                        case "fahrzeugid":
                        case "hatfahrtenbucheintrag":
                            // The vehicle and the logbook flag are editable only for
                            // vehicle-dependent services.
                            vorgaenge = !leistung.FahrzeugAbhaengig;
                            break;
                        case "anhaengerid":
                            // The trailer is editable only for services that need a trailer.
                            vorgaenge = !(leistung.Ist_Anhaengerabhaengig);
                            break;
                        case "prueferid":
                        case "bestanden":
                            // Examiner and result are editable only for theory and practical
                            // exams.
                            vorgaenge = !(leistung.Theoriepruefung || leistung.Praxispruefung);
                            break;
                    }
                }
                return vorgaenge;
            }
        }
        #endregion

        #region Diagrammkarten
        /// <summary>
        /// Loads the progress cards for a student and class, optionally narrowed to a level, and
        /// flattens each one into JSON with the topic's name taken from its Uebungsthema.
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        public JsonResult GetDiagrammkarten(int schuelerID, int klasseID, Nullable<DatenVertrag.Leistungsstufe> leistungsstufe)
        {
            using (Schuelerkonto l = new Schuelerkonto(User.Identity.Name))
            {
                Diagrammkarte[] karte = l.GetDiagrammkarten(schuelerID, klasseID, leistungsstufe);

                var anzeige = karte.Select(k => new
                {
                    SchuelerID = schuelerID,
                    KlasseID = klasseID,
                    UebungsthemaID = k.UebungsthemaID,
                    Uebungsthema = k.Uebungsthema.Bezeichnung,
                    Ergebnis = k.Ergebnis
                });

                return Json(anzeige.ToArray(), JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Raises the result for one practice topic of a student and class and returns whatever the
        /// logic call returns, as JSON also reachable by GET.
        /// </summary>
        [BerechtigungFilter(Modul = ("Leistungserfassung"))]
        public JsonResult DiagrammkartenErgebnisErhoehen(int schuelerID, int klasseID, int uebungsthemaID)
        {
            using (Schuelerkonto l = new Schuelerkonto(User.Identity.Name))
            {
                return Json(l.DiagrammkarteErgebnisErhoehen(schuelerID, klasseID, uebungsthemaID), JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
