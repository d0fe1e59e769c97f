/*
 * An ASP.NET MVC controller for written letters (Textverarbeitung documents): it lists, shows,
 * creates, edits and deletes documents and their addressees, and answers two JSON lookups for the
 * letter form. Each action creates a logic object bound to the signed-in user's name inside a
 * using block, so that object is disposed before the action returns. Details, Create and Edit all
 * render the shared "Edit" view, and each calls createAuswahl first to fill the ViewBag select
 * lists that view reads. The POST handlers redirect to Index on success; on an exception they
 * store the message in TempData["Error"] and render the posted model again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag;
using lorleRix.Logik.AuswahlfelderFest;

namespace lorleRix.MVC.Controllers
{
    public class TextverarbeitungController : Controller
    {
        /// <summary>
        /// Runs for every request because MVC builds a new controller instance each time, so every
        /// action's view gets the names that BCHelper.SetBcNames places in the ViewBag for the
        /// "Textverarbeitung" module.
        /// </summary>
        public TextverarbeitungController()
        {
            BCHelper.SetBcNames(ViewBag, "Textverarbeitung");
        }

        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        public ActionResult Schuelerauswahl(lorleRix.Logik.Drucken.DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Schüler auswählen";

            // Each entry is a two-element array holding the student key as text and the display
            // value, which is the shape the "Adressatauswahl" view receives through
            // ViewBag.AuswahlListe.
            List<string[]> liste = new List<string[]>();
            using (lorleRix.Logik.Schueler.SchuelerVerwaltung verwaltung = new Logik.Schueler.SchuelerVerwaltung(this.User.Identity.Name))
            {
                foreach (AuswahlItem<int, string> item in verwaltung.getAuswahlListe())
                {
                    liste.Add(new string[2] { item.Key.ToString() + "", item.Value });
                }
            }

            ViewBag.AuswahlListe = liste.ToArray();
            // Only the text after the first comma is passed on. For example, "a,b,c" gives "b,c",
            // and "a" with no comma gives an empty string.
            int i = actions.IndexOf(",");
            ViewBag.Actions = (i != -1) ? actions.Substring(i + 1) : "";

            // Renders the "Adressatauswahl" view rather than a view named after this action, with
            // the print parameters as its model.
            return View("Adressatauswahl", parameter);
        }


        /// <summary>
        /// Fills the student, teacher, addressee and salutation lists that the Edit view needs.
        /// Every caller in this controller passes null for both ids, so no student or teacher is
        /// preselected.
        /// </summary>
        private void createAuswahl(int? lehrerid, int? schuelerid)
        {
            createSchuelerAuswahl(schuelerid);
            createLehrerAuswahl(lehrerid);
            createAdressatenAuswahl();
            createAnredeAuswahl();
        }

        private void createSchuelerAuswahl(int? id)
        {
            using (lorleRix.Logik.Schueler.SchuelerVerwaltung verwaltung = new Logik.Schueler.SchuelerVerwaltung(this.User.Identity.Name))
            {
                ViewBag.SchuelerAuswahl = new SelectList(verwaltung.getAuswahlName(), "Key", "Value", id);
            }
        }

        private void createLehrerAuswahl(int? id)
        {
            using (lorleRix.Logik.Fahrlehrer.Fahrlehrer verwaltung = new Logik.Fahrlehrer.Fahrlehrer(this.User.Identity.Name))
            {
                ViewBag.LehrerAuswahl = new SelectList(verwaltung.getAuswahlListe(-1), "Key", "Value", id);
            }
        }

        private void createAdressatenAuswahl()
        {
            using (lorleRix.Logik.Textverarbeitung.Textverarbeitung verwaltung = new Logik.Textverarbeitung.Textverarbeitung(this.User.Identity.Name))
            {
                // Entries whose Value is an empty string are dropped, so they never appear as
                // choices.
                ViewBag.Adressaten = new SelectList(verwaltung.getAdressatenListe().Where(x => x.Value != ""), "Key", "Value");
            }
        }

        private void createAnredeAuswahl()
        {
            // No field names are given, so each salutation string serves as both the value and the
            // text of its option.
            ViewBag.AnredeAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Anreden.getAnreden());
        }

        //
        // GET: /Textverarbeitung/

        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        public ActionResult Index(string filter)
        {
            // The filter is handed back to the view so it can show it, and it is also passed to
            // the overview query. The model is one string array per row.
            ViewBag.Filter = filter;
            string[][] liste;
            using (lorleRix.Logik.Textverarbeitung.Textverarbeitung verwaltung = new Logik.Textverarbeitung.Textverarbeitung(this.User.Identity.Name))
            {
                liste = verwaltung.textverarbeitungUebersicht(filter);
            }

            return View(liste);
        }

        //
        // GET: /Textverarbeitung/Details/5

        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        public ActionResult Details(int id)
        {
            using (lorleRix.Logik.Textverarbeitung.Textverarbeitung verwaltung = new Logik.Textverarbeitung.Textverarbeitung(this.User.Identity.Name))
            {
                ViewBag.Title = "Details";
                createAuswahl(null, null);
                // The detail view uses the same "Edit" view and the same lookup as the Edit GET
                // action; only the title differs.
                return View("Edit", verwaltung.textverarbeitungDetail(id));
            }
        }

        //
        // GET: /Textverarbeitung/Create

        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        public ActionResult Create()
        {
            ViewBag.Title = "Schreiben anlegen";
            // A new document gets placeholder text and the current time as its date, then it is
            // rendered unsaved in the Edit view.
            lorleRix.DatenVertrag.TextverarbeitungDokument dok = new lorleRix.DatenVertrag.TextverarbeitungDokument();

            dok.Text = "Bitte hier Ihren Text eingeben!";
            dok.Datum = DateTime.Now;

            createAuswahl(null, null);
            return View("Edit", dok);
        }

        //
        // POST: /Textverarbeitung/Create

        [HttpPost]
        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        public ActionResult Create(lorleRix.DatenVertrag.TextverarbeitungDokument textverarbeitung, string adressaten)
        {
            try
            {
                using (lorleRix.Logik.Textverarbeitung.Textverarbeitung verwaltung = new Logik.Textverarbeitung.Textverarbeitung(this.User.Identity.Name))
                {
                    // The addressee string is split on ';', and more than two parts means a
                    // multi-recipient letter. For example, "3;7" gives 2 parts and Einzel, "3;7;9"
                    // gives 3 parts and Multi, and a trailing ";" adds an empty part to the count.
                    // A null string throws here, and the catch below handles it.
                    if (adressaten.Split(';').Count() > 2)
                    {
                        textverarbeitung.Briefart = Dokumentart.Multi;
                    }
                    else
                    {
                        textverarbeitung.Briefart = Dokumentart.Einzel;
                    }

                    // The submitted text is stored HTML-decoded, so "&lt;p&gt;" is saved as "<p>".
                    textverarbeitung.Text = HttpUtility.HtmlDecode(textverarbeitung.Text);

                    // addAdressat reads DokumentID from the model, so it runs only after
                    // textverarbeitungAnlegen has processed that same object.
                    verwaltung.textverarbeitungAnlegen(textverarbeitung);
                    verwaltung.addAdressat(textverarbeitung.DokumentID, adressaten);

                    return RedirectToAction("Index");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failure from the logic layer, keeps the user on the
                // form. The select lists are rebuilt because the re-rendered Edit view needs them
                // again.
                TempData["Error"] = ex.Message;
                createAuswahl(null, null);
                return View("Edit", textverarbeitung);
            }
        }

        //
        // GET: /Textverarbeitung/Edit/5

        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        public ActionResult Edit(int id)
        {
            using (lorleRix.Logik.Textverarbeitung.Textverarbeitung verwaltung = new Logik.Textverarbeitung.Textverarbeitung(this.User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl(null, null);
                return View("Edit", verwaltung.textverarbeitungDetail(id));
            }
        }

        //
        // POST: /Textverarbeitung/Edit/5

        [HttpPost]
        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        public ActionResult Edit(int id, lorleRix.DatenVertrag.TextverarbeitungDokument textverarbeitung, string adressaten)
        {
            try
            {
                using (lorleRix.Logik.Textverarbeitung.Textverarbeitung verwaltung = new Logik.Textverarbeitung.Textverarbeitung(this.User.Identity.Name))
                {
                    verwaltung.addAdressat(id, adressaten);

                    // The new addressees are stored already, so the document counts them all.
                    if (verwaltung.textverarbeitungDetail(id).Adressaten.Count() > 1)
                    {
                        // Briefart is only ever raised to Multi here. With one addressee or none,
                        // the value posted from the form is kept and is not reset to Einzel.
                        textverarbeitung.Briefart = Dokumentart.Multi;
                    }
                    textverarbeitung.Text = HttpUtility.HtmlDecode(textverarbeitung.Text);

                    // textverarbeitungAendern receives only the posted model; the route id is used
                    // just for adding addressees and for the count above.
                    verwaltung.textverarbeitungAendern(textverarbeitung);

                    return RedirectToAction("Index");
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                createAuswahl(null, null);
                // Same error path as Create: the message goes to TempData and the posted model is
                // shown again with fresh select lists.
                return View("Edit", textverarbeitung);
            }
        }

        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteAdressat(int id, string ReturnUrl)
        {
            // The addressee's document is looked up before deleting, because after deletion the
            // addressee no longer leads back to its document. If no document is found, nothing is
            // deleted and the user goes to Index.
            using (lorleRix.Logik.Textverarbeitung.Textverarbeitung verwaltung = new Logik.Textverarbeitung.Textverarbeitung(this.User.Identity.Name))
            {
                int dokID = -1;
                int? dokidNullable = verwaltung.getDocumentByAdressatID(id);

                if (dokidNullable.HasValue)
                {
                    dokidNullable = verwaltung.getDocumentByAdressatID(id);
                    dokID = dokidNullable.Value;
                    verwaltung.deleteAdressat(id);

                    createAuswahl(null, null);
                    // On success the user returns to the Edit page of the document that owned the
                    // deleted addressee.
                    return RedirectToAction("Edit", new { id = dokID });
                }

                return RedirectToAction("Index");
            }
        }

        //
        // POST: /Textverarbeitung/Delete/5

        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            using (lorleRix.Logik.Textverarbeitung.Textverarbeitung verwaltung = new Logik.Textverarbeitung.Textverarbeitung(this.User.Identity.Name))
            {
                // Deletes the document with the given id and then returns to the list.
                verwaltung.textverarbeitungLoeschen(id);
                return RedirectToAction("Index");
            }
        }

        #region AJAX
        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        public JsonResult getAdressenAuswahl(string q)
        {
            using (lorleRix.Logik.Adressbuch.Adressbuch verwaltung = new Logik.Adressbuch.Adressbuch(this.User.Identity.Name))
            {
                // Returns the address matches for the search text q as JSON. AllowGet is needed
                // because MVC rejects JSON responses to GET requests by default.
                return Json(verwaltung.getAdressenAuswahl3(q), JsonRequestBehavior.AllowGet);
            }
        }

        [Filters.BerechtigungFilter(Modul = "Textverarbeitung")]
        public JsonResult getSchuelerOderLehrerInfo(int personID, bool istSchueler)
        {
            // The array has six fixed slots in this order: first name, last name, street, postal
            // code, town and salutation. When no student or teacher is found for personID, all six
            // stay null and the client receives an array of nulls.
            string[] result = new string[6];

            // istSchueler chooses the source: true reads from the student records, and false reads
            // from the driving-teacher records.
            if (istSchueler)
            {
                using (lorleRix.Logik.Schueler.SchuelerVerwaltung verwaltung = new Logik.Schueler.SchuelerVerwaltung(this.User.Identity.Name))
                {
                    Schueler schueler = verwaltung.schuelerDetail(personID);

                    if (schueler != null)
                    {
                        result[0] = schueler.Vorname;
                        result[1] = schueler.Name;
                        result[2] = schueler.Strasse;
                        result[3] = schueler.Plz;
                        result[4] = schueler.Ort;
                        result[5] = schueler.Anrede;
                    }
                }
            }
            else //fahrlehrer
            {
                using (lorleRix.Logik.Fahrlehrer.Fahrlehrer verwaltung = new Logik.Fahrlehrer.Fahrlehrer(this.User.Identity.Name))
                {
                    Fahrlehrer lehrer = verwaltung.fahrlehrerDetail(personID);

                    if (lehrer != null)
                    {
                        result[0] = lehrer.Vorname;
                        result[1] = lehrer.Name;
                        result[2] = lehrer.Strasse;
                        result[3] = lehrer.Plz;
                        result[4] = lehrer.Ort;
                        result[5] = lehrer.Anrede;
                    }
                }
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
