using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik;
using lorleRix.DatenVertrag;
using lorleRix.MVC.Filters;
using lorleRix.Logik.Adressbuch;


namespace lorleRix.MVC.Controllers
{
    public class AdressbuchController : Controller
    {

        public AdressbuchController()
        {
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Adressbuch");
        }
        #region Erstellt die Auswahllisten

        /// <summary>
        /// Erstellt die Auswahllisten (setzt die ViewBag Variablen)
        /// </summary>
        private void createAuswahl()
        {
            createAnredeAuswahl();
            createAdressartAuswahl();
            createDokumentAuswahl();

        }
        /// <summary>
        /// Erstellt die Anreden-Auswahliste und setzt sie auf das ViewBag
        /// </summary>
        private void createAnredeAuswahl()
        {
            ViewBag.AnredeAuswahl = new SelectList(Logik.AuswahlfelderFest.Anreden.getAnreden());
        }
        /// <summary>
        /// Erstellt die Adressart-Auswahliste und setzt sie auf das ViewBag
        /// </summary>
        private void createAdressartAuswahl()
        {
            ViewBag.AdressartAuswahl = new SelectList(Logik.AuswahlfelderFest.Adressart.getAdressart(), "Key", "Value");
        }

        /// <summary>
        /// Erstellt die Auswahlliste der Dokumente, zu denen ein Eintrag gehört, und setzt sie auf das ViewBag
        /// </summary>
        private void createDokumentAuswahl()
        {
            ViewBag.DokumentAuswahl = new SelectList(new Logik.Textverarbeitung.Textverarbeitung(User.Identity.Name).getAuswahlListe(), "Key", "Value");
        }

        #endregion //Erstellt die Auswahllisten

        /// <summary>
        /// Zeigt die Liste aller Adressbuch-Einträge an
        /// </summary>
        /// <returns>Auflistung aller Addressbucheinträge</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult Index(string filter)
        {
            ViewBag.Filter = filter;
            using (Logik.Adressbuch.Adressbuch adressbuch = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
            {
                return View(adressbuch.adressbuchUebersicht(filter));
            }
        }
        /// <summary>
        /// Zeigt die Liste der Adressbuch-Einträge von Schülern an
        /// </summary>
        /// <returns>Auflistung der Addressbucheinträge von Schülern</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult IndexSchueler(string filter)
        {
            ViewBag.Filter = filter;
            ViewBag.Title = "Schüler";
            using (Logik.Adressbuch.Adressbuch adressbuch = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
            {
                return View("Index", adressbuch.adressbuchUebersichtSchueler(filter));
            }
        }
        /// <summary>
        /// Zeigt die Liste der Adressbuch-Einträge von Teilnehmern an
        /// </summary>
        /// <returns>Auflistung der Addressbucheinträge von Teilnehmer</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult IndexTeilnehmer(string filter)
        {
            ViewBag.Filter = filter;
            ViewBag.Title = "Teilnehmer";
            using (Logik.Adressbuch.Adressbuch adressbuch = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
            {
                return View("Index", adressbuch.adressbuchUebersichtTeilnehmer(filter));
            }
        }

        /// <summary>
        /// Zeigt die Liste der Adressbuch-Einträge von Fahrlehrern an
        /// </summary>
        /// <returns>Auflistung der Addressbucheinträge von Fahrlehrern</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult IndexFahrlehrer(string filter)
        {
            ViewBag.Filter = filter;
            ViewBag.Title = "Fahrlehrer";
            using (Logik.Adressbuch.Adressbuch adressbuch = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
            {
                return View("Index", adressbuch.adressbuchUebersichtFahrlehrer(filter));
            }
        }
        /// <summary>
        /// Zeigt die Liste der Adressbuch-Einträge von Behörden an
        /// </summary>
        /// <returns>Auflistung der Addressbucheinträge von Behörden</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult IndexBehoerde(string filter)
        {
            ViewBag.Filter = filter;
            ViewBag.Title = "Behörde";
            using (Logik.Adressbuch.Adressbuch adressbuch = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
            {
                return View("Index", adressbuch.adressbuchUebersichtBehoerde(filter));
            }
        }
        /// <summary>
        /// Zeigt die Liste der Adressbuch-Einträge von Sonstigen an
        /// </summary>
        /// <returns>Auflistung der Addressbucheinträge von Sonstigen</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult IndexSonstige(string filter)
        {
            ViewBag.Filter = filter;
            ViewBag.Title = "Sonstige";
            using (Logik.Adressbuch.Adressbuch adressbuch = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
            {
                return View("Index", adressbuch.adressbuchUebersichtSonstige(filter));
            }
        }




        /// <summary>
        /// Zeigt die Detail-Ansicht für einen ausgewählten Adressbuch-Eintrag an
        /// </summary>
        /// <param name="id">ID des anzuzeigenden Eintrags</param>
        /// <returns>Ansicht mit den Detaildaten des Adressbuch-Eintrags</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult Details(int id)
        {
            using (Logik.Adressbuch.Adressbuch adressbuch = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
            {
                ViewBag.Title = "Details";
                createAuswahl();
                return View("Edit", adressbuch.adressbuchDetail(id));
            }
        }

        /// <summary>
        /// Zeigt die Ansicht zum Anlegen eines neuen Adressbuch-Eintrags an
        /// </summary>
        /// <returns>Ansicht mit einem leeren Adressbuch-Eintrag</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";
            TextverarbeitungAdressat adresse = new TextverarbeitungAdressat();
            createAuswahl();
            return View("Edit", adresse);
        }

        /// <summary>
        /// Legt einen neuen Adressbuch-Eintrag an
        /// </summary>
        /// <param name="adressbuch">zu speichernder Adressbuch-Eintrag</param>
        /// <returns>Übersicht bei Erfolg, sonst die Ansicht mit den eingegebenen Daten</returns>
        [HttpPost]
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult Create(TextverarbeitungAdressat adressbuch)
        {
            try
            {
                using (Logik.Adressbuch.Adressbuch adr = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
                {
                    if (!adr.adressbuchAnlegen(adressbuch))
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", adressbuch);
                    }
                }

                return RedirectToAction("Index");
            }
            catch
            {
                createAuswahl();
                return View("Edit", adressbuch);
            }
        }

        /// <summary>
        /// Zeigt die Bearbeitungs-Ansicht für einen ausgewählten Adressbuch-Eintrag an
        /// </summary>
        /// <param name="id">ID des anzuzeigenden Eintrags</param>
        /// <returns>Ansicht mit den Detaildaten des Adressbuch-Eintrags</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult Edit(int id)
        {
            using (Logik.Adressbuch.Adressbuch adressbuch = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                TextverarbeitungAdressat x = adressbuch.adressbuchDetail(id);
                return View("Edit", adressbuch.adressbuchDetail(id));
            }
        }

        /// <summary>
        /// Speichert den Adressbuch-Eintrag nach der Bearbeitung in der Detail-Ansicht
        /// </summary>
        /// <param name="id">ID des zu speichernden Eintrags</param>
        /// <param name="adressbuch">Adressbuch-Eintrag mit den Daten</param>
        /// <returns>Übersicht bei Erfolg, sonst die Ansicht mit den eingegebenen Daten</returns>
        [HttpPost]
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult Edit(int id, TextverarbeitungAdressat adressbuch)
        {
            try
            {
                using (Logik.Adressbuch.Adressbuch adr = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
                {
                    if (!adr.adressbuchAendern(adressbuch))
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", adressbuch);
                    }
                }
                return RedirectToAction("Index");
            }
            catch
            {
                createAuswahl();
                return View("Edit", adressbuch);
            }
        }

        /// <summary>
        /// Löscht einen ausgewählten Adressbuch-Eintrag (Button "Löschen" der Detail-Ansicht)
        /// </summary>
        /// <param name="id">ID des Eintrags der gelöscht werden soll</param>
        /// <returns>Weiterleitung zur Übersicht</returns>
        [BerechtigungFilter(Modul = "Adressbuch")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            using (Logik.Adressbuch.Adressbuch adressbuch = new Logik.Adressbuch.Adressbuch(User.Identity.Name))
            {
                if (adressbuch.adressbuchLoeschen(id))
                {
                    ViewBag.Success = "Adressbuch erfolgreich gelöscht";

                }
                else
                {
                    ViewBag.Error = "Adressbuch nicht erfolgreich gelöscht";
                }
            }

            return RedirectToAction("Index");
        }
        /// <summary>
        /// Leitet einen Aufruf der Löschadresse ohne Löschformular zur Übersicht weiter
        /// </summary>
        /// <param name="id">ID des Eintrags</param>
        /// <param name="collection">variable Anzahl ein- oder mehrdimensionaler Werte</param>
        /// <returns>Weiterleitung zur Übersicht</returns>
        [HttpGet]
        [BerechtigungFilter(Modul = "Adressbuch")]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }

}
