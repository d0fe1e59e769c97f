/*
 * Serves the start pages of an authenticated MVC app and points users to the page for their role.
 * Index sends users in the Schueler role to SchuelerIndex. Everyone else gets the main menu, whose
 * module icons are greyed by permission, plus two checks that are throttled per session.
 * SchuelerIndex builds an account overview for the logged-in student and fills the ViewBag with
 * select lists, each from a short-lived, disposed logic object. Meldungpruefen and UpdatesPruefen
 * share a pattern: they keep a timestamp in Session, fetch a small XML file from the configured
 * UpdateServer, and swallow any failure so the menu still renders.
 */
using lorleRix.DatenVertrag.Schuelerkonto;
using lorleRix.DatenVertrag;
using lorleRix.Logik;
using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag.braneliaDB;

using System.Xml;
using System.Net;
using System.IO;
using lorleRix.MVC.Filters;
using lorleRix.Logik.Berechtigungen;
using lorleRix.Logik.Benutzerverwaltung;
using lorleRix.Logik.Schueler;
using lorleRix.Logik.Meldungen;
using lorleRix.Logik.Schuelerkonto;

namespace lorleRix.MVC.Controllers
{
    [Authorize]
    public class HomeController : Controller
    {
        /// <summary>
        /// Sets the default breadcrumb for every action; actions that call SetBcNames again replace
        /// it.
        /// </summary>
        public HomeController()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Hauptmenü" });

        }

        /// <summary>
        /// Sets one ViewBag entry for each of the 14 modules: an empty string if the current user
        /// has that permission, "_grau" if not. The value is meant to be appended by the view, so
        /// every module key used by the menu must be set here.
        /// </summary>
        public void iconsAusgrauen()
        {
            Berechtigungen berechtigungen = new Berechtigungen(User.Identity.Name);
            ViewBag.Schueler = berechtigungen.getBerechtigung("Schueler")  ? "" : "_grau";
            ViewBag.Leistungserfassung = berechtigungen.getBerechtigung("Leistungserfassung") ? "" : "_grau";
            ViewBag.Rechnungswesen = berechtigungen.getBerechtigung("Rechnungswesen") ? "" : "_grau";
            ViewBag.Buchhaltung = berechtigungen.getBerechtigung("Buchhaltung") ? "" : "_grau";
            ViewBag.TheoretischerUnterricht = berechtigungen.getBerechtigung("TheoretischerUnterricht") ? "" : "_grau";
            ViewBag.Terminplaner = berechtigungen.getBerechtigung("Terminplaner") ? "" : "_grau";
            ViewBag.Schuelerkonto = berechtigungen.getBerechtigung("Schuelerkonto") ? "" : "_grau";
            ViewBag.Gutschein = berechtigungen.getBerechtigung("Gutschein") ? "" : "_grau";
            ViewBag.Mahnung = berechtigungen.getBerechtigung("Mahnung") ? "" : "_grau";
            ViewBag.Fahrlehrer = berechtigungen.getBerechtigung("Fahrlehrer") ? "" : "_grau";
            ViewBag.MDE = berechtigungen.getBerechtigung("MDE") ? "" : "_grau";
            ViewBag.Lohnabrechnung = berechtigungen.getBerechtigung("Lohnabrechnung") ? "" : "_grau";
            ViewBag.Fahrtenbuch = berechtigungen.getBerechtigung("Fahrtenbuch") ? "" : "_grau";
            ViewBag.Fahrzeug = berechtigungen.getBerechtigung("Fahrzeug") ? "" : "_grau";
        }
        //
        // GET: /Home/
        public ActionResult Index(int? klassenid)
        {
            // Looks up the role of the logged-in user; students never see the main menu and get
            // their account page through the same URL.
            Rolle rollefuer = Grundfunktionen.GetBenutzer(User.Identity.Name, "").Rolle;
            if (rollefuer.Equals(Rolle.Schueler))
                return SchuelerIndex(klassenid);
            // The order matters only for ViewBag and Session: icon flags first, then the throttled
            // message and update checks, which may write to Session before the view reads it.
            iconsAusgrauen();
            Meldungpruefen();
            UpdatesPruefen();
            return View();
        }

        [BerechtigungFilter(Modul = "Schuelerseite")]
        public ActionResult SchuelerIndex(int? klassenid)
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Schüler" });

            // Every logic object below gets the user name and is disposed at the end of its using
            // block, so none outlives the request.
            using (Schuelerkonto skklogic = new Schuelerkonto(User.Identity.Name))
            {

                ViewBag.Title = "Bearbeiten";
                int? schueler = Grundfunktionen.GetBenutzer(User.Identity.Name, "").SchuelerID;
                // A user with no linked student ID gets the student view with a null model; the
                // string cast picks the View(viewName, masterName) overload.
                if (schueler == null) return View("SchuelerIndex", (string)null);
                ViewBag.SchuelerID = schueler;
                SchuelerkontoModel daten = skklogic.getUebersicht(schueler.Value, klassenid);
                // A student with a SeminarID is shown as a "Teilnehmer", and any other student as
                // a "Schueler".
                if (daten.schueler.SeminarID != null)
                    ViewBag.Typ = "Teilnehmer";
                else
                    ViewBag.Typ = "Schueler";

                using (var fahrerklassenlogic = new Logik.FuehrerscheinKlassen.FuehrerscheinKlassen(User.Identity.Name))
                {
                    // The requested klassenid is passed as the selected value, so the dropdown
                    // shows the class whose overview is displayed.
                    ViewBag.KlassenAuswahl = new SelectList(fahrerklassenlogic.getGrundklassenAuswahl(schueler), "Key", "Value", klassenid);
                }
                using (Logik.Filialen.Filialen filiallogic = new Logik.Filialen.Filialen(User.Identity.Name))
                {
                    ViewBag.FilialAuswahl = new SelectList(filiallogic.getAuswahlListe(), "Key", "Value");
                }
                using (Logik.Zahlungsbedingungen.Zahlungsbedingungen zlogic = new Logik.Zahlungsbedingungen.Zahlungsbedingungen(User.Identity.Name))
                {
                    ViewBag.ZahlungsbedingungAuswahl = new SelectList(zlogic.getAuswahlListe(), "Key", "Value");
                }
                using (Logik.Preislisten.Preislisten preislisten = new Logik.Preislisten.Preislisten(User.Identity.Name))
                {
                    ViewBag.PreislisteAuswahl = new SelectList(preislisten.getAuswahlListe(), "Key", "Value");
                }
                using (var fahrlehrerlogic = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
                {
                    ViewBag.FahrlehrerAuswahl = new SelectList(fahrlehrerlogic.getAuswahlListe(-1), "Key", "Value");
                }

                return View("SchuelerIndex", daten);
            }
        }

        public ActionResult Impressum()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Impressum" });
            return View();
        }
        public ActionResult Datenschutz()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Datenschutz" });
            return View();
        }
        [BerechtigungFilter(Modul="Home")]
        public ActionResult Info()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Infos" });
            string versionstr = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            ViewBag.Version = versionstr.Substring(0, versionstr.LastIndexOf("."));
            return View();
        }

        /// <summary>
        /// Imports server messages into the local message store at most once per hour for each
        /// session.
        /// </summary>
        private void Meldungpruefen()
        {
            DateTime? lastcheck= (DateTime?)Session["Meldung_LastCheck"];
            // The timestamp is stored before the request is made, so a failed or slow fetch also
            // waits an hour before the next try. Example: a check at 10:00 blocks further checks
            // until after 11:00.
            if (lastcheck == null || lastcheck.Value.AddHours(1) < DateTime.Now)
            {
                Session["Meldung_LastCheck"] = DateTime.Now;
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] + "wordpress/wp-content/uploads/meldungen.xml");
                    // Both timeouts are 3 seconds, which limits how long a slow server can hold up
                    // the main menu.
                    request.Timeout = 3000;
                    request.ReadWriteTimeout = 3000;
                    WebResponse response = request.GetResponse();
                    // Rejects a response that declares more than 1000 bytes; a response with no
                    // length header reports -1 and passes this check.
                    if (response.ContentLength > 1000) throw new WebException();
                    StreamReader sr = new StreamReader(response.GetResponseStream());
                    string xml = sr.ReadToEnd();
                    response.Close();

                    XmlDocument doc = new XmlDocument();
                    // Turning off the resolver keeps LoadXml from fetching DTDs or external
                    // entities that the XML refers to.
                    doc.XmlResolver = null;
                    doc.LoadXml(xml);

                    foreach (XmlNode node in doc.SelectNodes("//meldungen/*"))
                    {
                        Meldung meldung = new Meldung();
                        // Each child of meldungen must have datum, text and typ elements; a
                        // missing one or an unparsable date throws and ends the loop, and earlier
                        // messages stay imported.
                        meldung.ErstellungsDatum = DateTime.Parse(node["datum"].InnerText);
                        meldung.Text = node["text"].InnerText;
                        meldung.MeldungTyp = node["typ"].InnerText;
                        new Meldungen(User.Identity.Name).meldungAnlegen(meldung);
                    }          
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Runs every three hours per session and does two things: it checks for a newer release,
        /// then sets old students inactive.
        /// </summary>
        private void UpdatesPruefen()
        {
            DateTime? lastcheck = (DateTime?)Session["Updater_LastCheck"];
            if (lastcheck == null || lastcheck.Value.AddHours(3) < DateTime.Now)
            {
                Session["Updater_LastCheck"] = DateTime.Now;
                // Cleared first, so a failed check leaves no stale update notice from an earlier
                // run.
                Session["Updater_NewVersion"] = null;
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] + "wordpress/wp-content/uploads/branelia-7-Updater.xml");
                    request.Timeout = 3000;
                    request.ReadWriteTimeout = 3000;
                    WebResponse response = request.GetResponse();
                    if (response.ContentLength > 1000) throw new WebException();
                    StreamReader sr = new StreamReader(response.GetResponseStream());
                    string xml = sr.ReadToEnd();
                    response.Close();
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(xml);
                    
                    string version = doc.SelectSingleNode("//Updater/LatestVersion").InnerText;
                    Version fileversion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                    Version onlineversion = Version.Parse(version);
                    if (fileversion < onlineversion)
                    {
                        Session["Updater_NewVersion"] = version;
                    }
                }
                catch (Exception)
                {
                }

                // Has its own try block, so it still runs when the update check fails, and its
                // errors don't affect the stored update result.
                try
                {
                    new SchuelerVerwaltung(User.Identity.Name).AlteSchuelerInaktivSetzen();
                }
                catch (Exception){
                }
            }
        }

        private void SchuelerStatusPruefen()
        {
            new SchuelerVerwaltung(User.Identity.Name).AlteSchuelerInaktivSetzen();
        }
    }
}
