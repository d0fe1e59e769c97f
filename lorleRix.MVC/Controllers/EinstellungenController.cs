/*
 * Serves the settings start page. It gives each settings icon a grey marker when the current user
 * lacks the matching permission. It also pulls announcements from the update server at most once
 * an hour per session, and redirects to the setup wizard when the wizard reports it isn't
 * finished. Index runs the icon and announcement steps first, so both run even when the redirect
 * follows.
 */
using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik.Berechtigungen;
using lorleRix.MVC.Filters;
using lorleRix.Logik.Meldungen;
using lorleRix.DatenVertrag.braneliaDB;
using System.Xml;
using lorleRix.Logik.ErsteSchritte;
using System.Net;
using System.IO;



namespace lorleRix.MVC.Controllers
{
    public class EinstellungenController : Controller
    {
        public EinstellungenController()
        {
            BCHelper.SetBcNames(ViewBag, "Einstellungen");
        }

        /// <summary>
        /// Each ViewBag value is an empty suffix when the user holds the permission of the same
        /// name, and "_grau" when they don't.
        /// </summary>
        public void iconsAusgrauen()
        {
            Berechtigungen berechtigung = new Berechtigungen(User.Identity.Name);
            ViewBag.Filiale = berechtigung.getBerechtigung("Filiale") ? "" : "_grau";
            ViewBag.Fuehrerscheinklasse = berechtigung.getBerechtigung("Fuehrerscheinklasse") ? "" : "_grau";
            ViewBag.Fahrpruefer = berechtigung.getBerechtigung("Fahrpruefer") ? "" : "_grau";
            ViewBag.Theoriethema = berechtigung.getBerechtigung("Theoriethema") ? "" : "_grau";
            ViewBag.MwSt = berechtigung.getBerechtigung("MwSt") ? "" : "_grau";
            ViewBag.Leistung = berechtigung.getBerechtigung("Leistung") ? "" : "_grau";
            ViewBag.Preisliste = berechtigung.getBerechtigung("Preisliste") ? "" : "_grau";
            ViewBag.Anpassen = berechtigung.getBerechtigung("Anpassen") ? "" : "_grau";
            ViewBag.Ausbildungskontrolle = berechtigung.getBerechtigung("Ausbildungskontrolle") ? "" : "_grau";
            ViewBag.Konto = berechtigung.getBerechtigung("Konto") ? "" : "_grau";
            ViewBag.Buchhaltungskategorie = berechtigung.getBerechtigung("Buchhaltungskategorie") ? "" : "_grau";
            ViewBag.Text = berechtigung.getBerechtigung("Text") ? "" : "_grau";
            ViewBag.Lohngruppe = berechtigung.getBerechtigung("Lohngruppe") ? "" : "_grau";
        }

        [BerechtigungFilter(Modul = "Einstellungen")]
        public ActionResult Index()
        {
            iconsAusgrauen();
            Meldungpruefen();
            // The using block disposes the wizard object on both the redirect path and the normal
            // path.
            using (ErsteSchritte wizard = new ErsteSchritte(User.Identity.Name))
                if (!wizard.Fertig())
                    return RedirectToAction("Index", "ErsteSchritte");
            return View();
        }

        private void Meldungpruefen()
        {
            // The cast to a nullable DateTime yields null on a session's first visit. For example,
            // with a last check at 10:00, a visit at 10:59 skips the fetch and one at 11:01
            // fetches again.
            DateTime? lastCheck = (DateTime?)Session["Meldung_LastCheck"];
            if (lastCheck == null || lastCheck.Value.AddHours(1) < DateTime.Now)
            {
                // The time is stored before the request, so a failed or slow fetch still blocks
                // retries for an hour.
                Session["Meldung_LastCheck"] = DateTime.Now;
                try
                {
                    HttpWebRequest http = (HttpWebRequest)HttpWebRequest.Create(new Uri(System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] + "wordpress/wp-content/uploads/meldungen.xml"));
                    http.Timeout = 3000;
                    http.ReadWriteTimeout = 3000;
                    WebResponse s = http.GetResponse();
                    // A declared length over 1000 bytes throws into the empty catch. An unknown
                    // length is reported as -1, so it passes this check.
                    if (s.ContentLength > 1000)
                        throw new WebException();

                    StreamReader srReadStream = new StreamReader(s.GetResponseStream());
                    string strXMLData = srReadStream.ReadToEnd();
                    s.Close();

                    XmlDocument xml = new XmlDocument();
                    // With a null resolver, the parser doesn't fetch external DTDs or entities.
                    xml.XmlResolver = null;
                    xml.LoadXml(strXMLData);
                    XmlNodeList list = xml.SelectNodes("//meldungen/*");
                    foreach (XmlNode n in list)
                    {
                        Meldung m = new Meldung();
                        // A missing child element or an unparseable date throws and ends the loop.
                        // Entries already handled stay stored, and the rest are skipped.
                        m.ErstellungsDatum = DateTime.Parse(n["datum"].InnerText);
                        m.Text = n["text"].InnerText;
                        m.MeldungTyp = n["typ"].InnerText;
                        new Meldungen(User.Identity.Name).meldungAnlegen(m);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
