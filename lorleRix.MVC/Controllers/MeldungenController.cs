/*
 * Serves pages that list, edit, delete and create messages (Meldung entries) for the signed-in
 * user, all through the Meldungen logic class built from User.Identity.Name. Index and Edit first
 * call Meldungpruefen, which uses a session timestamp to limit a download of a remote XML message
 * file to once per 10 seconds per session and stores each entry it finds. Errors in Index, Edit
 * and Create go into TempData["Error"] before a redirect or view. Two public helpers read a jagged
 * string array whose index 1 holds a date and index 2 a text, and count or render the entries
 * dated after the user's VorletzterLogin.
 */
using System;
using System.Linq;
using System.Xml;
using System.Net;
using System.IO;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik;
using lorleRix.Logik.Meldungen;
using lorleRix.MVC.Filters;
using System.Data.Entity;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag.braneliaDB;

namespace lorleRix.MVC.Controllers
{
	public class MeldungenController : Controller
	{
        public MeldungenController() { BCHelper.SetBcNames(this.ViewBag, new string[] { "Meldungen" }); }

        public ActionResult Index()
        {
            Meldungpruefen();

            try
            {
                return View("Index", new Meldungen(User.Identity.Name).meldungenUebersicht());
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
                return RedirectToAction("Index", "Home");
            }
        }

        /// <summary>
        /// Same overview data as Index, rendered with the Edit view and restricted by the Meldung
        /// module filter.
        /// </summary>
        [BerechtigungFilter(Modul = "Meldung")]
        public ActionResult Edit()
        {
            Meldungpruefen();

            try
            {
                return View("Edit", new Meldungen(User.Identity.Name).meldungenUebersicht());
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
                return RedirectToAction("Index", "Home");
            }
        }

        [BerechtigungFilter(Modul = "Meldung")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Unlike the other actions, no try/catch is used here, so a failing delete is not
            // turned into TempData["Error"].
            using (Meldungen meldungen = new Meldungen(User.Identity.Name))
            {
                meldungen.meldungLoeschen(id);
                return RedirectToAction("Index");
            }
        }

        [BerechtigungFilter(Modul = "Meldung")]
        public ActionResult Create()
        {
            try
            {
                // An empty Meldung gives the Create form a model to bind to.
                Meldung meldung = new Meldung();
                ViewBag.Title = "Neue Meldung";
                return View("Create", meldung);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return RedirectToAction("Index");
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Meldung")]
        public ActionResult Create(Meldung meldung)
        {
            try
            {
                new Meldungen(User.Identity.Name).meldungAnlegen(meldung);
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                // The error text is prefixed and the Edit view is rendered instead of redirecting.
                TempData["Error"] = "Fehler beim Bearbeiten: " + ex.Message;
                return View("Edit");
            }
        }


        // Holt die aktuellen Meldungen vom Webserver.
        private void Meldungpruefen()
        {
            // A missing session entry casts to a null DateTime?, which counts as never checked.
            DateTime? letzterCheck = (DateTime?)Session["Meldung_LastCheck"];

            if (!letzterCheck.HasValue || letzterCheck.Value.AddSeconds(10) < DateTime.Now)
            {
                // The timestamp is stored before the download, so an unreachable server is retried
                // at most every 10 seconds rather than on every request.
                Session["Meldung_LastCheck"] = DateTime.Now;

                try
                {
                    // Internet-Meldungen abfragen.
                    Uri mit = new Uri(System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] + "wordpress/wp-content/uploads/meldungen.xml");
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(mit);
                    req.Timeout          = 3000;
                    req.ReadWriteTimeout = 3000;

                    var webResp = req.GetResponse();
                    // A response announcing more than 1000 bytes is dropped through the empty
                    // catch below. An unknown length reports -1 and passes.
                    if (webResp.ContentLength > 1000) throw new WebException();

                    StreamReader sr = new StreamReader(webResp.GetResponseStream());
                    string xmlstring = sr.ReadToEnd();
                    webResp.Close();

                    // XML in Meldungstabelle schreiben
                    XmlDocument xml = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched while loading.
                    xml.XmlResolver = null;
                    xml.LoadXml(xmlstring);
                    // Takes every child element of any meldungen element. A child lacking datum,
                    // text or typ makes the indexer return null, and the resulting exception ends
                    // the loop for the remaining entries.
                    foreach (XmlNode einz in xml.SelectNodes("//meldungen/*"))
                    {
                        Meldung meldung         = new Meldung();
                        // DateTime.Parse uses the current culture, so the date format must match
                        // the server culture.
                        meldung.ErstellungsDatum = DateTime.Parse(einz["datum"].InnerText);
                        meldung.Text             = einz["text"].InnerText;
                        meldung.MeldungTyp       = einz["typ"].InnerText;
                        new Meldungen(User.Identity.Name).meldungAnlegen(meldung);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public int anzNeueMeldungen(string user, string[][] meldungen)
        {
            // ParseBenutzer yields the user name at index 0 and the driving school name at index
            // 1.
            string[] bStrings = LogikBase.ParseBenutzer(user);
            string Benutzername = bStrings[0];
            string Fahrschulname = bStrings[1];
            int anzahl = 0;


            using (braneliaContext braneliaContext = new braneliaContext())
            {
                // Single throws if no matching user, or more than one, exists.
                Benutzer benutzer = braneliaContext.Benutzer.Single(x => x.Benutzername == Benutzername && x.Fahrschulname == Fahrschulname);
                DateTime letzteAktualisierung = benutzer.VorletzterLogin;
                ViewBag.letzteAktualisierung = letzteAktualisierung;

                for (int i = 0; i < meldungen.Length; i++)
                {
                    DateTime meldungZeit = DateTime.Parse(meldungen[i][1].ToString());
                    // The window is strictly after VorletzterLogin and not later than now.
                    // Example: VorletzterLogin 10:00, now 12:00, entries at 09:00, 11:00 and 13:00
                    // give a count of 1.
                    if (meldungZeit.CompareTo(letzteAktualisierung) > 0 && meldungZeit.CompareTo(DateTime.Now) <= 0)
                    {
                        anzahl++;
                    }
                }                        
                return anzahl;
            }
        }

        public string meldungListe(string user, string[][] meldungen)
        {
            string[] bStrings       = LogikBase.ParseBenutzer(user);
            string Benutzername     = bStrings[0];
            string Fahrschulname    = bStrings[1];
            using (braneliaContext braneliaContext = new braneliaContext())
            {
                using (FahrschulContext fsC = new FahrschulContext(Benutzername, Fahrschulname))
                {
                    string meldungsString = "";

                    Benutzer benutzer = braneliaContext.Benutzer.Single(x => x.Benutzername == Benutzername && x.Fahrschulname == Fahrschulname);
                    DateTime letzteAktualisierung = benutzer.VorletzterLogin;

                    for (int i = 0; i < meldungen.Length; i++)
                    {
                        DateTime meldungZeit = DateTime.Parse(meldungen[i][1].ToString());
                        // CompareTo(...) < 1 is the same condition as <= 0 in anzNeueMeldungen, so
                        // both helpers select the same entries.
                        if (meldungZeit.CompareTo(letzteAktualisierung) > 0 && meldungZeit.CompareTo(DateTime.Now) < 1)
                        {
                            // Date and text are HTML-encoded before being joined into markup.
                            meldungsString += "<h5 class='header lighter blue'>" + HttpUtility.HtmlEncode(meldungen[i][1]) + "</h5>";
                            meldungsString += "<div class='row-fluid'>" + HttpUtility.HtmlEncode(meldungen[i][2]) + "</div>";

                            // Update Benutzer.VorletzterLogin
                            benutzer.VorletzterLogin = meldungZeit;
                            // Each listed entry moves VorletzterLogin to its own time and saves
                            // immediately. Later calls, including anzNeueMeldungen, therefore skip
                            // entries up to the last one rendered in array order.
                            braneliaContext.SaveChanges();
                        }
                    }

                    return meldungsString;
                }
            }
        }

	}
}
