/*
 * Handles the student and participant records: a filtered overview, create and edit forms, delete,
 * and an auto-booking step that follows each successful create. Each action opens a
 * SchuelerVerwaltung (or another manager) for the current user name inside a using block, so it
 * lives only for that call. The create and edit actions all render the shared "Edit" view:
 * createAuswahl fills its drop-down lists in the ViewBag, and ViewBag.Typ tells it whether the
 * record is a "Schueler" or a "Teilnehmer". When a save fails, the exception message goes to
 * TempData["Error"] and the form is shown again with the posted values. Index also pulls a small
 * remote XML message file, at most once an hour per session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik;
using lorleRix.Logik.Schueler;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Filialen;
using lorleRix.Logik.FuehrerscheinKlassen;
using lorleRix.Logik.Seminare;
using lorleRix.Logik.Preislisten;
using lorleRix.Logik.Zahlungsbedingungen;
using lorleRix.MVC.Models;
using lorleRix.MVC.Filters;
using lorleRix.Logik.Fahrlehrer;
using System.Xml;
using System.IO;
using System.Net;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.Logik.Meldungen;

namespace lorleRix.MVC.Controllers
{
    public class SchuelerController : Controller
    {
        /// <summary>
        /// Runs on every instance, so every action's view gets the same breadcrumb names without
        /// setting them itself.
        /// </summary>
        public SchuelerController()
        {
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Schüler");
        }

      
        /// <summary>
        /// Fills every select list the Edit view needs. It must run before each View("Edit") on the
        /// GET paths and on the error paths, because ViewBag contents do not survive a redirect or
        /// a new request. The participant filter list is not part of it; only Index builds that
        /// one.
        /// </summary>
        private void createAuswahl()
        {
            createFilialAuswahl();
            createAnredeAuswahl();
            createStaatsangehoerigkeitAuswahl();
            createPreislistenAuswahl();
            createAusbildungsStatusAuswahl();
            createFahrlehrerAuswahl();
            createZahlungsbedingungAuswahl();
            createAntragsartAuswahl();
            createFamilienstandAuswahl();
            createKontaktartAuswahl();
            createKlassenAuswahl();
            createSeminarAuswahl();
            createVorhandeneKlasseAuswahl();
        }

        /// <summary>
        /// Each lookup manager gets the current user name and is disposed when the using block
        /// ends. The SelectList is built inside the block, so the list is fetched before disposal.
        /// </summary>
        private void createFilialAuswahl()
        {
            using (Filialen verwaltung = new Filialen(User.Identity.Name))
            {
                ViewBag.FilialAuswahl = new SelectList(verwaltung.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createAnredeAuswahl()
        {
            // No key or value member names are given, so each returned item serves as both the
            // option value and the option text.
            ViewBag.AnredeAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Anreden.getAnreden());
            ViewBag.AnredeMitFirmaAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.AnredenMitFirma.getAnreden());
        }

        private void createStaatsangehoerigkeitAuswahl()
        {
            ViewBag.StaatsangehoerigkeitAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Staatsangehoerigkeiten.getStaatsangehoerigkeiten());
        }

        private void createPreislistenAuswahl()
        {
            using (Preislisten verwaltung = new Preislisten(User.Identity.Name))
            {
                ViewBag.PreislisteAuswahl = new SelectList(verwaltung.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createAusbildungsStatusAuswahl()
        {
            // Builds a nullable-keyed list so a leading "Alle" entry with a null key can come
            // before the fixed statuses, whose keys are not nullable. For example, fixed statuses
            // [A, B] become [null/"Alle", A, B], and choosing "Alle" leaves the Index filter
            // unset.
            List<AuswahlItem<Ausbildungsstatus?, string>> liste = new List<AuswahlItem<Ausbildungsstatus?, string>>();

            AuswahlItem<Ausbildungsstatus?, string> item = new AuswahlItem<Ausbildungsstatus?, string>
            {
                Key = null,
                Value = "Alle"
            };
            liste.Add(item);

            List<AuswahlItem<Ausbildungsstatus, string>> liste2 = lorleRix.Logik.AuswahlfelderFest.Ausbildungsstatus.getausbildungsstatus().ToList();

            // Each fixed status is copied into the nullable-keyed item type so all entries share
            // one list type.
            foreach (AuswahlItem<Ausbildungsstatus, string> item2 in liste2)
            {
                AuswahlItem<Ausbildungsstatus?, string> item3 = new AuswahlItem<Ausbildungsstatus?, string>
                {
                    Key = item2.Key,
                    Value = item2.Value
                };
                liste.Add(item3);
            }

            ViewBag.AusbildungsstatusAuswahl = new SelectList(liste, "Key", "Value");
        }

        private void createFahrlehrerAuswahl()
        {
            using (lorleRix.Logik.Fahrlehrer.Fahrlehrer fahrlehrer = new lorleRix.Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                ViewBag.FahrlehrerAuswahl = new SelectList(fahrlehrer.getAuswahlListe(-1), "Key", "Value");
            }
        }

        private void createZahlungsbedingungAuswahl()
        {
            using (Zahlungsbedingungen verwaltung = new Zahlungsbedingungen(User.Identity.Name))
            {
                ViewBag.ZahlungsbedingungAuswahl = new SelectList(verwaltung.getAuswahlListe(), "Key", "Value");
            }
        }

        private void createAntragsartAuswahl()
        {
            ViewBag.AntragsartAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Antragsarten.getAntragsArten(), "Key", "Value");
        }

        private void createFamilienstandAuswahl()
        {
            ViewBag.FamilienstandAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Familienstaende.getFamilienStaende(), "Key", "Value");
        }

        private void createKontaktartAuswahl()
        {
            ViewBag.KontaktartAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Kontaktarten.getKontaktarten(), "Key", "Value");
        }

        private void createKlassenAuswahl()
        {
            using (FuehrerscheinKlassen verwaltung = new FuehrerscheinKlassen(User.Identity.Name))
            {
                ViewBag.KlassenAuswahl = new SelectList(verwaltung.getAlle(), "Key", "Value");
            }
        }

        private void createSeminarAuswahl()
        {
            using (Seminare verwaltung = new Seminare(User.Identity.Name))
            {
                ViewBag.SeminarAuswahl = new SelectList(verwaltung.getAuswahlListe(), "Key", "Value");
                // Builds a second SelectList only to count the seminar options, so getAuswahlListe
                // is called twice here.
                ViewBag.SeminarCount = new SelectList(verwaltung.getAuswahlListe(), "Key", "Value").Count();
            }
        }

        private void createSchuelerTeilnehmerAuswahl()
        {
            // Only Index uses this list, as the student/participant filter.
            ViewBag.SchuelerTeilnehmerAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.SchuelerTeilnehmer.GetSchuelerTeilnehmer(), "Key", "Value");
        }

        private void createVorhandeneKlasseAuswahl()
        {
            using (FuehrerscheinKlassen verwaltung = new FuehrerscheinKlassen(User.Identity.Name))
            {
                // Has the same key/value shape as the klassen list, but is filled from
                // getVorbesitzListe for the existing-licence rows.
                ViewBag.VorhandeneKlasseAuswahl = new SelectList(verwaltung.getVorbesitzListe(), "Key", "Value");
            }
        }

        // GET: /Schueler/
        [BerechtigungFilter(Modul = "Schueler")]
        public ActionResult Index(SchuelerTeilnehmer? schuelerTeilnehmer, Ausbildungsstatus? ausbildungsstatus, int? beantragteKlasseID, string filter = "")
        {
            // Builds the three filter lists the overview shows, then runs the hourly message
            // check. The table data is loaded in the same request and passed to the view as the
            // model.
            createSchuelerTeilnehmerAuswahl();
            createAusbildungsStatusAuswahl();
            createKlassenAuswahl();
            Meldungpruefen();
            string[][] data = DataTableRequest(schuelerTeilnehmer, ausbildungsstatus, beantragteKlasseID, filter);
            return View(data);
        }

        /// <summary>
        /// This method is public and carries the permission filter, so besides serving Index it can
        /// also be reached as an action of its own.
        /// </summary>
        [BerechtigungFilter(Modul = "Schueler")]
        public String[][] DataTableRequest(SchuelerTeilnehmer? schuelerTeilnehmer, Ausbildungsstatus? ausbildungsstatus, int? beantragteKlasseID, string filter)
        {
            using (SchuelerVerwaltung verwaltung = new SchuelerVerwaltung(User.Identity.Name))
            {
                // All four filter values go to GetUebersicht unchanged; null values and an empty
                // filter string come straight from the Index parameters.
                String[][] data = verwaltung.GetUebersicht(schuelerTeilnehmer, ausbildungsstatus, beantragteKlasseID, filter);
                
                return data;
            }
        }

        /// <summary>
        /// Builds the defaults for a new record. It adds three empty contact rows (Email, Telefon,
        /// Mobil), three empty existing-class rows and one billing-address row, so the Edit form
        /// has input fields for them. The billing address is marked as equal to the student
        /// address, and the sign-up date is today.
        /// </summary>
        private Schueler InitSchueler()
        {
            Schueler schueler = new Schueler();
            schueler.Anmeldedatum = DateTime.Today;
            schueler.RechnungsAdresseIstSchuelerAdresse = true;

            // Kontakte initialisieren
            schueler.KontaktListe = new List<Kontakt>();
            schueler.KontaktListe.Add(new Kontakt { KontaktArt = Kontaktart.Email });
            schueler.KontaktListe.Add(new Kontakt { KontaktArt = Kontaktart.Telefon });
            schueler.KontaktListe.Add(new Kontakt { KontaktArt = Kontaktart.Mobil });

            // Vorhandene Klassen initialisieren
            schueler.VorhandeneKlassen = new List<VorhandeneKlasse>();
            schueler.VorhandeneKlassen.Add(new VorhandeneKlasse());
            schueler.VorhandeneKlassen.Add(new VorhandeneKlasse());
            schueler.VorhandeneKlassen.Add(new VorhandeneKlasse());

            // Rechnungsadressen initialisieren
            schueler.Rechnungsadressen = new List<SchuelerRechnungsadresse>();
            schueler.Rechnungsadressen.Add(new SchuelerRechnungsadresse());

            // Ausbildungsstatus initialisieren
            schueler.Ausbildungsstatus = Ausbildungsstatus.Als_Schüler_gemeldet_und_bezahlt;

            // Staatsangehörigkeit initialisieren
            schueler.Staatsangehoerigkeit = "deutsch";

            // Schuelernummer initialisieren
            using (SchuelerVerwaltung verwaltung = new SchuelerVerwaltung(User.Identity.Name))
            {
                // The next student number is fetched when the form is prepared, not when the
                // record is saved.
                schueler.SchuelerNr = verwaltung.naechsteSchuelerNr();
            }

            return schueler;
        }

        // GET: /Schueler/Create
        [BerechtigungFilter(Modul = "Schueler")]
        public ActionResult Create()
        {
            // Create and CreateTeilnehmer differ only in their title and in ViewBag.Typ; both
            // start from InitSchueler.
            ViewBag.Title = "Neuer Schüler";

            Schueler schueler = InitSchueler();

            createAuswahl();
            ViewBag.Typ = "Schueler";
            
            return View("Edit", schueler);
        }

        // GET: /Schueler/CreateTeilnehmer
        [BerechtigungFilter(Modul = "Schueler")]
        public ActionResult CreateTeilnehmer()
        {
            ViewBag.Title = "Neuer Teilnehmer";

            Schueler schueler = InitSchueler();

            createAuswahl();
            ViewBag.Typ = "Teilnehmer";

            return View("Edit", schueler);
        }

        // POST: /Schueler/Create
        [HttpPost]
        [BerechtigungFilter(Modul = "Schueler")]
        public ActionResult Create(Schueler schueler)
        {
            try
            {
                using (SchuelerVerwaltung verwaltung = new SchuelerVerwaltung(User.Identity.Name))
                {

                    // The login address passed to the save is built from the current request: its
                    // scheme, its authority (host and any port) and the fixed path "/login",
                    // joined with "://" between scheme and authority.
                    verwaltung.schuelerSpeichern(schueler, String.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, Url.Content("/login")));
                }
                // After a successful save, the redirect takes the SchuelerID from the bound object
                // and goes on to the auto-booking page for that record.
                return RedirectToAction("AutoBuchen", new { id = schueler.SchuelerID });
            }
            catch (System.Exception e)
            {
                // The select lists are rebuilt and Typ is set again here. Without this, the
                // redisplayed form would lack its drop-downs.
                TempData["Error"] = e.Message;
                createAuswahl();
                ViewBag.Typ = "Schueler";
                return View("Edit", schueler);
            }
        }

        // POST: /Schueler/CreateTeilnehmer
        [HttpPost]
        [BerechtigungFilter(Modul = "Schueler")]
        public ActionResult CreateTeilnehmer(Schueler schueler)
        {
            try
            {
                using (SchuelerVerwaltung verwaltung = new SchuelerVerwaltung(User.Identity.Name))
                {
                    // A participant must have a seminar. Throwing inside the try sends this case
                    // to the same catch as a save error, so nothing is saved and the message is
                    // shown on the redisplayed form.
                    if (!schueler.SeminarID.HasValue)
                    {
                        throw new Exception("Kein Seminar ausgewählt");
                    }

                    verwaltung.schuelerSpeichern(schueler, String.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, Url.Content("/login")));
                }
                return RedirectToAction("AutoBuchen", new { id = schueler.SchuelerID });
            }
            catch (System.Exception e)
            {
                TempData["Error"] = e.Message;
                createAuswahl();
                ViewBag.Typ = "Teilnehmer";   
                return View("Edit", schueler);
            }
        }

        // GET: /Schueler/Edit/5 
        [BerechtigungFilter(Modul = "Schueler")]
        public ActionResult Edit(int id)
        {
            // The manager stays open while the select lists are built and the record is loaded.
            using (SchuelerVerwaltung verwaltung = new SchuelerVerwaltung(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                ViewBag.SchuelerID = id;

                createAuswahl();

                Schueler schueler = verwaltung.schuelerDetail(id);
                // The form type comes from the stored record: a SeminarID that is set means
                // "Teilnehmer", and null means "Schueler".
                if (schueler.SeminarID.HasValue)
                {
                    ViewBag.Typ = "Teilnehmer"; 
                }
                else
                {
                    ViewBag.Typ = "Schueler";
                }
                return View("Edit", schueler);
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Schueler")]
        public ActionResult Edit(Schueler schueler)
        {
            try
            {
                using (SchuelerVerwaltung verwaltung = new SchuelerVerwaltung(User.Identity.Name))
                {
                    verwaltung.schuelerSpeichern(schueler, String.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, Url.Content("/login")));
                }
                // Unlike the create actions, a successful edit returns to the overview and skips
                // auto-booking.
                return RedirectToAction("Index");
            }
            catch (System.Exception e)
            {
                TempData["Error"] = e.Message;
                createAuswahl();
                return View("Edit", schueler);
            }
        }

        // POST: /Schueler/Delete/5 
        [BerechtigungFilter(Modul = "Schueler")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            try
            {
                using (SchuelerVerwaltung verwaltung = new SchuelerVerwaltung(User.Identity.Name))
                {
                    verwaltung.schuelerLoeschen(id);
                    TempData["Message"] = "Schüler wurde gelöscht!";
                }
            }
            catch (System.Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Loads the record for the page header (name and BF17 flag) and uses the list from
        /// GetAutoBuchenListe as the model. Any failure, including loading the record, sends the
        /// user back to Index with the error.
        /// </summary>
        [BerechtigungFilter(Modul = "Schueler")]
        public ActionResult AutoBuchen(int id)
        {
            try
            {
                using (SchuelerVerwaltung verwaltung = new SchuelerVerwaltung(User.Identity.Name))
                {
                    Schueler schueler = verwaltung.schuelerDetail(id);
                    ViewBag.SchuelerID = id;
                    ViewBag.Schuelername = schueler.Vorname + " " + schueler.Name;
                    ViewBag.SchuelerBF17 = schueler.BF17;
                    return View(verwaltung.GetAutoBuchenListe(id));
                }
            }
            catch (System.Exception e)
            {
                TempData["Error"] = e.Message;
                return RedirectToAction("Index");
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Schueler")]
        public ActionResult AutoBuchen(AutoBuchenLeistung[] autobuchenleistung, int id)
        {
            try
            {
                using (SchuelerVerwaltung verwaltung = new SchuelerVerwaltung(User.Identity.Name))
                {
                    // The posted services array is passed unchanged, together with the student id
                    // from the route or form.
                    verwaltung.AutoBuchen(id, autobuchenleistung);
                    return RedirectToAction("Index");
                }
            }
            catch (System.Exception e)
            {
                TempData["Error"] = e.Message;
                // On failure it redirects to the GET action instead of rendering directly, so the
                // booking list and header are loaded fresh.
                return RedirectToAction("AutoBuchen", new { id = id });
            }
        }

        [BerechtigungFilter(Modul = "Schueler")]
        public JsonResult GetPreislisteVonFiliale(int filialID)
        {
            // Returns the price-list id of the given branch as JSON and allows GET. A branch
            // without a price list yields a JSON null.
            Filialen verwaltung = new Filialen(User.Identity.Name);
            int? preislisteID = verwaltung.filialDetail(filialID).PreislisteID;

            return Json(preislisteID, JsonRequestBehavior.AllowGet);
        }

        private void Meldungpruefen()
        {
            // Throttles the message fetch through a timestamp in the session. On the first call,
            // or when the last check is more than an hour old, a fetch runs. For example, a last
            // check at 10:00 skips a call at 10:30, but a call at 11:05 fetches again.
            DateTime? dt = (DateTime?)Session["Meldung_LastCheck"];
            if (dt == null || dt.Value.AddHours(1) < DateTime.Now)
            {
                // The timestamp is stored before the fetch, so a failed fetch is not retried until
                // the next hour has passed.
                Session["Meldung_LastCheck"] = DateTime.Now;
                try
                {
                    // The address is the "UpdateServer" app setting with a fixed path appended.
                    // The connect and read timeouts are each three seconds.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] + "wordpress/wp-content/uploads/meldungen.xml");
                    request.Timeout = 3000;  // 3 Sekunden
                    request.ReadWriteTimeout = 3000;
                    WebResponse response = request.GetResponse();

                    // Responses announcing more than 1000 bytes are rejected through the catch
                    // below. An unknown length is reported as -1 and passes this check.
                    if (response.ContentLength > 1000)  // Wenn die Datei größer als 1000 Byte ist...
                    {
                        throw new WebException();  // ... dann lieber abbrechen!
                    }

                    StreamReader readStream = new StreamReader(response.GetResponseStream());
                    String xmlInhalt = readStream.ReadToEnd();
                    response.Close();

                    XmlDocument xdoc = new XmlDocument();
                    // With no resolver, external DTDs and entities in the downloaded XML are not
                    // fetched.
                    xdoc.XmlResolver = null;
                    xdoc.LoadXml(xmlInhalt);
                    // Each child element of "meldungen" becomes one message with "datum", "text"
                    // and "typ" children. If one is missing or a date does not parse, the
                    // exception ends the loop, and messages stored before it stay stored.
                    // DateTime.Parse uses the current culture.
                    foreach (XmlNode node in xdoc.SelectNodes("//meldungen/*"))
                    {
                        Meldung per = new Meldung();
                        per.ErstellungsDatum = DateTime.Parse(node["datum"].InnerText);
                        per.Text = node["text"].InnerText;
                        per.MeldungTyp = node["typ"].InnerText;

                        (new lorleRix.Logik.Meldungen.Meldungen(User.Identity.Name)).meldungAnlegen(per);
                    }
                }
                catch (Exception)
                {
                    // Programm soll weiter funktionieren, auch ohne Netzzugriff
                }
            }
        }
    }
}
