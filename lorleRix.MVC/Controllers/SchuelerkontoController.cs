/*
 * Serves the student-account pages: Index and Ausbildungskontrolle render views, several JSON
 * actions answer client-side scripts, and BuchungModal stores a posted booking. Each rendered page
 * calls createAuswahl, which first runs Meldungpruefen and then puts the student and class select
 * lists into ViewBag. Meldungpruefen uses the session so that remote notices are fetched at most
 * once an hour per session and saved as Meldung records. Every logic object is created with the
 * current user name.
 */
using lorleRix.Logik.Schuelerkonto;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.MVC.Filters;
using lorleRix.Logik.Schueler;
using lorleRix.DatenVertrag;
using lorleRix.Logik.FuehrerscheinKlassen;
using lorleRix.Logik.AuswahlfelderFest;
using lorleRix.DatenVertrag.Schuelerkonto;
using lorleRix.Logik.Buchhaltung;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.Logik.Meldungen;

namespace lorleRix.MVC.Controllers
{
    public class SchuelerkontoController : Controller
    {
        public SchuelerkontoController()
        {
            // Ausbildungskontrolle later appends to ViewBag.BCLinks[1], so it runs after these
            // breadcrumb names are set.
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Schülerkonto");
        }

        private void createAuswahl(int? id, int? klassenid, int? ausbildungsstatus)
        {
            // The notice check runs before the select lists are built, so the throttled fetch
            // happens on every rendered page.
            Meldungpruefen();
            createSchuelerAuswahl(id);
            createKlassenAuswahl(id, klassenid);
        }

        private void createSchuelerAuswahl(int? id)
        {
            using (SchuelerVerwaltung sv = new SchuelerVerwaltung(User.Identity.Name))
            {
                // The entry whose Key equals id is preselected; a null id leaves nothing selected.
                ViewBag.SchuelerAuswahl = new SelectList(sv.getAuswahlName(), "Key", "Value", id);
            }
        }

        public void createKlassenAuswahl(int? id, int? klassenid)
        {            
            using (FuehrerscheinKlassen FSK = new FuehrerscheinKlassen(User.Identity.Name))
            {
                // The class list is built for the given student id, and klassenid only chooses the
                // preselected entry.
                ViewBag.KlassenAuswahl = new SelectList(FSK.getGrundklassenAuswahl(id), "Key", "Value", klassenid);
            }
        }

        private void createAusbildungsStatusAuswahl(int? ausbildungsstatus)
        {
            ViewBag.AusbildungsStatusAuswahl = new SelectList(Logik.AuswahlfelderFest.Ausbildungsstatus.getausbildungsstatus(), "Key", "Value");
        }

        [BerechtigungFilter(Modul = "Schuelerkonto")]
        public ActionResult Index(int? id, int? klassenid, int? ausbildungsstatus)
        {
            try
            {
                // Without an id, the first student in the selection list is shown; an empty list
                // throws, and the catch then redirects to Home with that message.
                if (id == null)
                {
                    SchuelerVerwaltung sv = new SchuelerVerwaltung(User.Identity.Name);
                    var ersterSchueler = sv.getAuswahlName().FirstOrDefault();
                    if (ersterSchueler == null)
                    {
                        throw new Exception("Keine Schüler gefunden");
                    }
                    id = ersterSchueler.Key;
                }
                ViewBag.SchuelerID = id;
                var l = new Logik.Schuelerkonto.Schuelerkonto(User.Identity.Name);
                // id cannot be null here, because the branch above either filled it or threw.
                SchuelerkontoModel model = l.getUebersicht(id.Value, klassenid);
                createAuswahl(id, klassenid, ausbildungsstatus);
                return View(model);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return RedirectToAction("Index", "Home");
            }
        }

        [BerechtigungFilter(Modul = "Schuelerkonto")]
        public ActionResult Ausbildungskontrolle(int? id)
        {
            ViewBag.Title = "Ausbildungskontrolle";
            // For example, id 5 appends "/Index/5" to the second breadcrumb link, and a missing id
            // leaves the link unchanged.
            ViewBag.BCLinks[1] += id.HasValue ? "/Index/" + id : "";

            createAuswahl(id, null, null);
            return View();
        }
        [BerechtigungFilter(Modul = "Schuelerkonto")]
        public JsonResult DiagrammkartenErgebnisErhoehen(int schuelerID, int klasseID, int uebungsthemaID)
        {
            using (Logik.Schuelerkonto.Schuelerkonto sk = new Logik.Schuelerkonto.Schuelerkonto(User.Identity.Name))
            {
                // AllowGet is needed because MVC otherwise refuses to return a JsonResult to a GET
                // request.
                return Json(sk.DiagrammkarteErgebnisErhoehen(schuelerID, klasseID, uebungsthemaID), JsonRequestBehavior.AllowGet);
            }
        }

        [BerechtigungFilter(Modul = "Schuelerkonto")]
        public JsonResult getKlassenAuswahl(int id)
        {
            using (FuehrerscheinKlassen FSK = new FuehrerscheinKlassen(User.Identity.Name))
            {
                // The list is wrapped under property b, so the caller reads it from that field.
                return Json(new { b = FSK.getGrundklassenAuswahl(id) }, JsonRequestBehavior.AllowGet);
            }
        }

        [BerechtigungFilter(Modul = "Schuelerkonto")]
        public JsonResult GetAusbildungstabelle(int schuelerID, int klasseID)
        {
            using (Logik.Schuelerkonto.Schuelerkonto sk = new Logik.Schuelerkonto.Schuelerkonto(User.Identity.Name))
            {
                return Json(sk.GetAusbildungstabelle(schuelerID, klasseID), JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Buchhaltung")]
        public void BuchungModal(Buchung buchung)
        {

            try
            {
                using (Logik.Buchhaltung.Buchhaltung l = new Logik.Buchhaltung.Buchhaltung(User.Identity.Name))
                {
                    // The first split entry is always dropped before saving, so three posted split
                    // rows become two stored ones.
                    if (buchung.SplittBuchungen != null)
                    {
                        if (buchung.SplittBuchungen.Count > 0)
                        {
                            buchung.SplittBuchungen.RemoveAt(0);
                        }

                        // When the main booking has no Soll amount, each remaining split row moves
                        // its Haben amount and account to the Soll side and clears Haben.
                        if (buchung.SollBetrag == null)
                        {
                            foreach (var item in buchung.SplittBuchungen)
                            {
                                item.SollBetrag = item.HabenBetrag;
                                item.SollKontoID = item.HabenKontoID;
                                item.HabenBetrag = null;
                                item.HabenKontoID = null;
                            }
                        }
                    }


                    l.Anlegen(buchung);
                    // The action returns nothing, so success or failure reaches the user only
                    // through TempData on the next request.
                    TempData["Message"] = "Buchung wurde angelegt";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Fehler beim Anlegen der Buchung: " + ex.Message;
            }
        }

        private void Meldungpruefen()
        {
            // For example, after a check at 10:00 a request at 10:30 skips the fetch and one at
            // 11:01 fetches again; the timestamp is written first, so a failed fetch also waits an
            // hour.
            if (Session["Meldung_LastCheck"] == null || ((DateTime)Session["Meldung_LastCheck"]).AddHours(1) < DateTime.Now)
            {
                Session["Meldung_LastCheck"] = DateTime.Now;
                try
                {
                    
                    var wc = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] + "wordpress/wp-content/uploads/meldungen.xml");
                    // Three-second limits bound how long a page request can wait on the notice
                    // server.
                    wc.Timeout = 3000;
                    wc.ReadWriteTimeout = 3000;
                    var response = wc.GetResponse();
                    // A response that declares more than 1000 bytes ends the check through the
                    // catch; an unknown length of -1 passes.
                    if (response.ContentLength > 1000) throw new System.Net.WebException();
                    var sr = new StreamReader(response.GetResponseStream());
                    var str = sr.ReadToEnd();
                    response.Close();

                    var xml = new System.Xml.XmlDocument();
                    // Without a resolver the parser does not load external DTDs or entities.
                    xml.XmlResolver = null;
                    xml.LoadXml(str);

                    // Each child of meldungen must contain datum, text and typ; a missing element
                    // or unparsable date throws and skips the rest, while notices already saved
                    // remain.
                    foreach (System.Xml.XmlNode node in xml.SelectNodes("//meldungen/*"))
                    {
                        Meldung meldung = new Meldung();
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
    }
}
