/*
 * Serves the bookkeeping screens: it builds Buchung models and ViewBag selection lists for the
 * Edit and BuchungModal views, saves posted bookings and answers JSON and PDF requests for tables
 * and receipts. Each action hands User.Identity.Name to the logic classes it creates, and most of
 * those are disposed through using blocks. Form pages go through createAuswahl, which fills every
 * list the views read; the POST actions reshape the split entries, call Buchhaltung.Anlegen and
 * redirect, and on an exception they rebuild the lists and show Edit again with the posted model.
 * An edit is stored as a new booking followed by Rueckbuchung on the old id.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Anpassen;
using lorleRix.Logik.Buchhaltung;
using lorleRix.Logik.Buchhaltungskategorien;
using lorleRix.Logik.Drucken;
using lorleRix.Logik.Konten;
using lorleRix.Logik.MwSt;
using lorleRix.MVC.Filters;
using lorleRix.DatenVertrag.Helper;
using System.Web.Script.Serialization;
using lorleRix.Logik.Fahrlehrer;
using lorleRix.Logik.Schueler;

namespace lorleRix.MVC.Controllers
{
    public class BuchhaltungController : Controller
    {
        public BuchhaltungController()
        {
            // Runs once per controller instance, before any action, so every view of this
            // controller gets the same two labels through the ViewBag.
            BCHelper.SetBcNames(ViewBag, new string[] { "Hauptmenü", "Buchhaltung" });
        }

        /// <summary>
        /// Gathers all selection data the booking forms need; the vorgang is passed on so the
        /// debit/credit account lists and the categories can be narrowed, and when it is null (as
        /// from Index) SollKontoAuswahl and HabenKontoAuswahl are not set at all.
        /// </summary>
        private void createAuswahl(Vorgang? vorgang = null)
        {
            DatenVertrag.Anpassen anpassen = new Logik.Anpassen.Anpassen(User.Identity.Name).Load();
            ViewBag.IstBesteuerung = anpassen.IstBesteuerung;

            createFahrlehrerAuswahl();
            createSchuelerAuswahl();
            createAusbildungsstatusAuswahl();
            createVorgangAuswahl();
            // IstBesteuerung comes from the user's Anpassen settings loaded just above and decides
            // which account type counts as revenue for Forderung and Zahlung.
            createKontoAuswahl(vorgang, anpassen.IstBesteuerung);
            createMwstAuswahl();
            createMwstKontoAuswahl();
            createArtAuswahl();
            createKategorien(vorgang);
            // The period list starts on Zeitraum.Dieser_Monat as its selected value.
            ViewBag.ZeitraumAuswahl = new SelectList(Logik.AuswahlfelderFest.Zeitraum.getZeitraeume(), "Key", "Value", Zeitraum.Dieser_Monat);
        }

        private void createFahrlehrerAuswahl()
        {
            using (Logik.Fahrlehrer.Fahrlehrer fahrlehrer = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                ViewBag.FahrlehrerAuswahl = new SelectList(fahrlehrer.getAuswahlListe(-1), "Key", "Value");
            }
        }

        private void createSchuelerAuswahl()
        {
            using (SchuelerVerwaltung schuelerverwaltung = new SchuelerVerwaltung(User.Identity.Name))
            {
                ViewBag.SchuelerAuswahl = new SelectList(schuelerverwaltung.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createAusbildungsstatusAuswahl()
        {

            ViewBag.AusbildungsstatusAuswahl = new SelectList(Logik.AuswahlfelderFest.Ausbildungsstatus.getausbildungsstatus(), "Key", "Value");
        }

        private void createVorgangAuswahl()
        {
            ViewBag.VorgangAuswahl = new SelectList(Logik.AuswahlfelderFest.Vorgang.getVorgaenge(), "Key", "Value");
            ViewBag.SteuerTyp = new SelectList(Logik.AuswahlfelderFest.SteuerTyp.getSteuerTypen(), "Key", "Value");
        }

        /// <summary>
        /// Builds the Soll and Haben lists by filtering accounts on Kontoart per Vorgang; for
        /// example Ausgabe offers every non-Bank account on the Soll side and only Bank accounts on
        /// the Haben side, while Einnahme swaps the two. KontoAuswahl with all accounts is set
        /// whatever the vorgang is.
        /// </summary>
        private void createKontoAuswahl(Vorgang? vorgang, bool IstBesteuerung)
        {
            using (Konten konten = new Konten(User.Identity.Name))
            {
                if (vorgang != null)
                {
                    // With IstBesteuerung true the Haben side of Forderung and Zahlung lists
                    // Erloese accounts, otherwise Aufwendung accounts.
                    Kontoart forderungsErloesKonto = IstBesteuerung ? Kontoart.Erloese : Kontoart.Aufwendung; ;

                    IEnumerable<AuswahlItem<int, string>> sollListe;
                    IEnumerable<AuswahlItem<int, string>> habenListe;

                    switch (vorgang)
                    {
                        case Vorgang.Ausgabe:
                            sollListe = konten.getAuswahlListe((Konto x) => x.Kontoart != Kontoart.Bank);
                            habenListe = konten.getAuswahlListe((Konto x) => x.Kontoart == Kontoart.Bank);
                            break;
                        case Vorgang.Einnahme:
                            sollListe = konten.getAuswahlListe((Konto x) => x.Kontoart == Kontoart.Bank);
                            habenListe = konten.getAuswahlListe((Konto x) => x.Kontoart != Kontoart.Bank);
                            break;
                        case Vorgang.Forderung:
                            sollListe = konten.getAuswahlListe((Konto x) => x.Kontoart == Kontoart.Bank);
                            habenListe = konten.getAuswahlListe((Konto x) => x.Kontoart == forderungsErloesKonto);
                            break;
                        // Interngeldwertstellung moves money between Bank accounts, so both sides
                        // are restricted to Bank.
                        case Vorgang.Interngeldwertstellung:
                            sollListe = konten.getAuswahlListe((Konto x) => x.Kontoart == Kontoart.Bank);
                            habenListe = konten.getAuswahlListe((Konto x) => x.Kontoart == Kontoart.Bank);
                            break;
                        case Vorgang.UmbuchungEinnahme:
                            sollListe = konten.getAuswahlListe((Konto x) => true);
                            habenListe = konten.getAuswahlListe((Konto x) => true);
                            break;
                        case Vorgang.Zahlung:
                            sollListe = konten.getAuswahlListe((Konto x) => x.Kontoart == Kontoart.Bank);
                            habenListe = konten.getAuswahlListe((Konto x) => x.Kontoart == forderungsErloesKonto);
                            break;
                        // Any Vorgang without its own case gets the unfiltered account list on
                        // both sides, like UmbuchungEinnahme.
                        default:
                            sollListe = konten.getAuswahlListe((Konto x) => true);
                            habenListe = konten.getAuswahlListe((Konto x) => true);
                            break;
                    }

                    ViewBag.SollKontoAuswahl = new SelectList(sollListe, "Key", "Value");
                    ViewBag.HabenKontoAuswahl = new SelectList(habenListe, "Key", "Value");
                }
                ViewBag.KontoAuswahl = new SelectList(konten.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createMwstAuswahl()
        {
            using (Logik.MwSt.MwSt mwst = new Logik.MwSt.MwSt(User.Identity.Name))
            {
                ViewBag.MwStAuswahl = new SelectList(mwst.getMwStAuswahlListe(), "Key", "Value");
            }
        }

        private void createMwstKontoAuswahl()
        {
            using (Konten konten = new Konten(User.Identity.Name))
            {
                ViewBag.MwStKontoAuswahl = new SelectList(konten.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createArtAuswahl()
        {
            ViewBag.ZahlungsartAuswahl = new SelectList(Logik.AuswahlfelderFest.Zahlungsart.getZahlungsarten(), "Key", "Value");
        }

        /// <summary>
        /// The categories are serialized to a JSON string rather than a SelectList, so the view
        /// receives them as text it can embed.
        /// </summary>
        private void createKategorien(Vorgang? vorgang)
        {
            Buchhaltungskategorien bhk = new Buchhaltungskategorien(User.Identity.Name);
            Kategorie[] kategorien = bhk.GetKategorien(vorgang);

            ViewBag.Kategorien = new JavaScriptSerializer().Serialize(kategorien);
        }

        /// <summary>
        /// Calls createAuswahl without a vorgang, so this page gets the general lists but no
        /// Soll/Haben lists.
        /// </summary>
        [BerechtigungFilter(Modul = "Buchhaltung")]
        public ActionResult Index()
        {
            createAuswahl();

            return View();
        }


        /// <summary>
        /// Prepares an unsaved booking for the Edit view, dated now and tied to the given pupil if
        /// one is passed.
        /// </summary>
        [BerechtigungFilter(Modul = "Buchhaltung")]
        public ActionResult Create(Vorgang vorgang, int? schuelerID)
        {
            ViewBag.Title = "Neue Buchung";

            lorleRix.DatenVertrag.Buchung buchung = new lorleRix.DatenVertrag.Buchung();
            // The list starts with one empty entry; the POST actions drop the first split entry
            // before saving, so this seeded row never reaches Anlegen.
            buchung.SplittBuchungen = new List<Buchung>();
            buchung.SplittBuchungen.Add(new Buchung());
            buchung.Vorgang = vorgang;
            buchung.SchuelerID = schuelerID;
            buchung.Datum = DateTime.Now;
           // Default tax type per Vorgang: Ausgabe, Forderung and Zahlung start as Brutto,
           // Einnahme as Vereinnahmt, everything else as Keine.
           switch (vorgang)
            {
                case Vorgang.Ausgabe:
                case Vorgang.Forderung:
                case Vorgang.Zahlung:
                    buchung.SteuerTyp = SteuerTyp.Brutto;
                    break;
                case Vorgang.Einnahme:
                    buchung.SteuerTyp = SteuerTyp.Vereinnahmt;
                    break;
                default:
                    buchung.SteuerTyp = SteuerTyp.Keine;
                    break;
            }

            // -1 means no driving instructor is tied to the logged-in user; the FahrlehrerID is
            // then left at its default.
            int id = getFahrlerId();
            if (id != -1)
                buchung.FahrlehrerID = id;

            createAuswahl(vorgang);
            return View("Edit", buchung);
        }

        /// <summary>
        /// Returns the FahrlehrerID of the logged-in instructor, or -1 when getLoggedFahrlehrer
        /// yields null.
        /// </summary>
        private int getFahrlerId()
        {
            using (Logik.Fahrlehrer.Fahrlehrer fahrlehrer = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                DatenVertrag.Fahrlehrer current = fahrlehrer.getLoggedFahrlehrer();
                if (current != null)
                    return current.FahrlehrerID;
            }
            return -1;
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        [HttpPost]
        public ActionResult Create(Buchung buchung)
        {
            try
            {
                using (Logik.Buchhaltung.Buchhaltung bhalt = new Logik.Buchhaltung.Buchhaltung(User.Identity.Name))
                {
                    // A posted booking without split entries skips this block and is saved as
                    // posted.
                    if (buchung.SplittBuchungen != null)
                    {
                        // Removes the first split entry, which corresponds to the empty row seeded
                        // by the GET action.
                        if (buchung.SplittBuchungen.Count > 0)
                            buchung.SplittBuchungen.RemoveAt(0);
                        // When the main booking carries no Soll amount, each split's Haben amount
                        // and account are moved to the Soll side and the Haben side is cleared; a
                        // split posted as HabenBetrag 50 on HabenKontoID 7 is saved as SollBetrag
                        // 50 on SollKontoID 7 with both Haben fields null.
                        if (buchung.SollBetrag == null)
                        {
                            foreach (Buchung b in buchung.SplittBuchungen)
                            {
                                b.SollBetrag = b.HabenBetrag;
                                b.SollKontoID = b.HabenKontoID;
                                b.HabenBetrag = null;
                                b.HabenKontoID = null;
                            }
                        }
                    }

                    bhalt.Anlegen(buchung);
                    TempData["Message"] = "Buchung wurde angelegt";
                    // Only a returnUrl that Url.IsLocalUrl accepts is followed; a missing or
                    // non-local value sends the user to Index.
                    string returnUrl = Request["returnUrl"];
                    if (returnUrl != null && Url.IsLocalUrl(returnUrl))
                        return Redirect(returnUrl);
                    else
                        return RedirectToAction("Index");
                }
            }
            catch (Exception ex)
            {
                // The lists are rebuilt because the ViewBag is empty again on a new request; the
                // posted model is shown again with the exception message in TempData.
                createAuswahl(buchung.Vorgang);
                TempData["Error"] = "Fehler beim Anlegen der Buchung: " + ex.Message;
                return View("Edit", buchung);
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        public ActionResult Edit(int id)
        {
            using (Logik.Buchhaltung.Buchhaltung bhalt = new Logik.Buchhaltung.Buchhaltung(User.Identity.Name))
            {
                // The loaded booking's Vorgang drives which account lists and categories the form
                // shows.
                Buchung buchung = bhalt.getBuchung(id);

                createAuswahl(buchung.Vorgang);
                return View("Edit", buchung);
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        [HttpPost]
        public ActionResult Edit(int id, Buchung buchung)
        {
            try
            {
                using (Logik.Buchhaltung.Buchhaltung bhalt = new Logik.Buchhaltung.Buchhaltung(User.Identity.Name))
                {
                    // Same split handling as in Create, so both forms post the same shape of data.
                    if (buchung.SplittBuchungen != null)
                    {
                        if (buchung.SplittBuchungen.Count > 0)
                            buchung.SplittBuchungen.RemoveAt(0);
                        if (buchung.SollBetrag == null)
                        {
                            foreach (Buchung b in buchung.SplittBuchungen)
                            {
                                b.SollBetrag = b.HabenBetrag;
                                b.SollKontoID = b.HabenKontoID;
                                b.HabenBetrag = null;
                                b.HabenKontoID = null;
                            }
                        }
                    }

                    // The changed booking is created as a new one first and the original id is
                    // then passed to Rueckbuchung; if Anlegen throws, Rueckbuchung is never
                    // reached and the catch block shows the form again.
                    bhalt.Anlegen(buchung);
                    bhalt.Rueckbuchung(id);
                    TempData["Message"] = "Buchung wurde angelegt";
                    string returnUrl = Request["returnUrl"];
                    if (returnUrl != null && Url.IsLocalUrl(returnUrl))
                        return Redirect(returnUrl);
                    else
                        return RedirectToAction("Index");
                }
            }
            catch (Exception ex)
            {
                createAuswahl(buchung.Vorgang);
                TempData["Error"] = "Fehler beim Anlegen der Buchung: " + ex.Message;
                return View("Edit", buchung);
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        public ActionResult CreateRueckbuchung(int id)
        {
            using (Logik.Buchhaltung.Buchhaltung bhalt = new Logik.Buchhaltung.Buchhaltung(User.Identity.Name))
            {
                // The model comes from the logic layer for the given id; its SteuerTyp is then
                // always set to Brutto, whatever the loaded value was.
                Buchung buchung = bhalt.CreateRueckbuchung(id);
                buchung.SteuerTyp = SteuerTyp.Brutto;
                createAuswahl(buchung.Vorgang);
                return View("Edit", buchung);
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        [HttpPost]
        public ActionResult CreateRueckbuchung(Buchung buchung)
        {
            // Reuses the Create POST, so the split handling, redirect and error view are the same.
            return Create(buchung);
        }

        /// <summary>
        /// Unlike the other POST actions this one validates an anti-forgery token and has no
        /// try/catch, so an exception from Rueckbuchung is not turned into an error message.
        /// </summary>
        [BerechtigungFilter(Modul = "Buchhaltung")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            using (Logik.Buchhaltung.Buchhaltung bhalt = new Logik.Buchhaltung.Buchhaltung(User.Identity.Name))
            {
                bhalt.Rueckbuchung(id);

                string returnUrl = Request["returnUrl"];
                if (returnUrl != null && Url.IsLocalUrl(returnUrl))
                    return Redirect(returnUrl);
                else
                    return RedirectToAction("Index");
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        public ActionResult Quittung(int id)
        {
            // The receipt view reads MwStAuswahl from the ViewBag, so only this list is built here
            // instead of the full createAuswahl.
            createMwstAuswahl();

            Logik.Drucken.Quittung quittung = new Logik.Drucken.Quittung(User.Identity.Name);
            DatenVertrag.Helper.Quittung print = quittung.GetModel(id);
            return View(print);
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        public ActionResult QuittungAbstrakt(int id)
        {
            createMwstAuswahl();

            Logik.Drucken.Quittung quittung = new Logik.Drucken.Quittung(User.Identity.Name);
            DatenVertrag.Helper.Quittung print = quittung.GetModel(id);

            // The same receipt model as Quittung, with the Schueler and Fuer texts emptied before
            // display.
            print.Schueler = "";
            print.Fuer = "";

            return View(print);
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        [HttpPost]
        public ActionResult Quittung(DatenVertrag.Helper.Quittung quittung)
        {
            Logik.Drucken.Quittung print = new Logik.Drucken.Quittung(User.Identity.Name);

            // The posted receipt data is set on the print object before CreatePdf, and the
            // resulting bytes are returned as a PDF file.
            print.SetModel(quittung);
            var result = print.CreatePdf();
            return File(result, "application/pdf");
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        public JsonResult GetRechnungen(int schuelerID)
        {
            using (Logik.Buchhaltung.Buchhaltung bhalt = new Logik.Buchhaltung.Buchhaltung(User.Identity.Name))
            {
                decimal offenerBetrag;
                // ForderungenUebersicht returns the table rows and, through the out parameter, the
                // open amount for the pupil.
                string[][] data = bhalt.ForderungenUebersicht(schuelerID, out offenerBetrag);
                
                var retData = new
                {
                    aDaten = data,
                    offenerbetrag = offenerBetrag
                };
                // JsonRequestBehavior.AllowGet is needed because MVC refuses to return JSON to a
                // GET request otherwise.
                return Json(retData, JsonRequestBehavior.AllowGet);
            }
        }

        [BerechtigungFilter(Modul = "Buchhaltung")]
        public ContentResult DataTableRequest(int? kontoID, DateTime? zeitraumVon, DateTime? zeitraumBis, Ausbildungsstatus? ausbildungsstatus, int? schuelerID)
        {
            using (Logik.Buchhaltung.Buchhaltung bhalt = new Logik.Buchhaltung.Buchhaltung(User.Identity.Name))
            {
                decimal saldoSoll;
                decimal saldoHaben;
                decimal saldo;
                // All filter parameters are nullable and passed as they come; the three saldo
                // values arrive through out parameters.
                string[][] data = bhalt.GetUebersicht(kontoID, zeitraumVon, zeitraumBis, ausbildungsstatus, schuelerID, out saldoSoll, out saldoHaben, out saldo);

                // Amounts are formatted with the "c" currency format of the current culture;
                // saldoDifferenz is Soll minus Haben, so Soll 300 and Haben 120 give 180 in that
                // format.
                var retData = new   { 
                    aaData = data,
                    saldoSoll = saldoSoll.ToString("c"),
                    saldoHaben = saldoHaben.ToString("c"),
                    saldoDifferenz = (saldoSoll - saldoHaben).ToString("c"),
                    saldo = saldo.ToString("c")
                };

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // The length limit is raised above the serializer's default so large tables can be
                // serialized, and the JSON is returned as a ContentResult written by hand so this
                // setting is the one used.
                serializer.MaxJsonLength = 10000000;
                string jsonData = serializer.Serialize(retData);
                var result = new ContentResult
                {
                    Content = jsonData,
                    ContentType = "application/json",
                };
                return result;
            }
        }

        /// <summary>
        /// Builds the same new booking as the Create GET action but renders it with the
        /// BuchungModal view.
        /// </summary>
        [BerechtigungFilter(Modul = "Buchhaltung")]
        public ActionResult BuchungModal(Vorgang vorgang, int? schuelerID)
        {
            ViewBag.Title = "Neue Buchung";

            lorleRix.DatenVertrag.Buchung buchung = new lorleRix.DatenVertrag.Buchung();
            buchung.SplittBuchungen = new List<Buchung>();
            buchung.SplittBuchungen.Add(new Buchung());
            buchung.Vorgang = vorgang;
            buchung.SchuelerID = schuelerID;
            buchung.Datum = DateTime.Now;
            switch (vorgang)
            {
                case Vorgang.Ausgabe:
                case Vorgang.Forderung:
                case Vorgang.Zahlung:
                    buchung.SteuerTyp = SteuerTyp.Brutto;
                    break;
                case Vorgang.Einnahme:
                    buchung.SteuerTyp = SteuerTyp.Vereinnahmt;
                    break;
                default:
                    buchung.SteuerTyp = SteuerTyp.Keine;
                    break;
            }
           
            // Here the lists are built before the instructor lookup, the reverse of Create;
            // neither step reads the other's result.
            createAuswahl(vorgang);

            int id = getFahrlerId();
            if (id != -1)
                buchung.FahrlehrerID = id;

            return View("BuchungModal", buchung);
        }
    }
}
