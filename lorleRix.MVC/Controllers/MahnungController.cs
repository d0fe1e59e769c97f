/*
 * Manages reminder notices (Mahnung) for pupils: listing, creating, editing, deleting, PDF
 * printing and automatic generation each delegate to a Mahnungen or MahnungHelper instance created
 * per request for the signed-in user. Create and Edit share one Edit view and a pupil drop-down
 * that must be rebuilt for every render. Results reach the index page through TempData after a
 * redirect. PostState serves the edit form as a JSON endpoint that recalculates the outstanding
 * amount, fee, total and standard texts from whichever field changed.
 */
using lorleRix.DatenVertrag;
using lorleRix.Logik.Drucken;
using lorleRix.Logik.Mahnungen;
using lorleRix.Logik.Schueler;
using lorleRix.Logik.Texte;
using lorleRix.MVC.Filters;
using System;
using System.Linq;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    public class MahnungController : Controller
    {
        #region Konstruktoren
        public MahnungController()
            : base()
        {
            // Breadcrumb names and links are set in the constructor, so every action of this
            // controller shares them.
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Mahnungen");
            BCHelper.SetBcLinks(ViewBag, "Hauptmenü", "Mahnung");
        }
        #endregion

        #region Hilfsfunktionen
        private void createAuswahl()
        {
            // erzeuge Auswahl aller Schüler für DropDown
            using (var sv = new SchuelerVerwaltung(User.Identity.Name))
            {
                // ViewBag lasts one request only, so every path that renders the Edit view calls
                // this first to refill the pupil drop-down from its Key/Value pairs.
                ViewBag.SchuelerAuswahl = new SelectList(sv.getAuswahlListe(), "Key", "Value");
            }
        }
        #endregion

        #region Aktionen

        //
        // GET: /Mahnung/
        [BerechtigungFilter(Modul = "Mahnung")]
        public ActionResult Index()
        {
            // Each action builds its own Mahnungen bound to the signed-in user's name; nothing is
            // kept between requests.
            Mahnungen mahnungen = new Mahnungen(User.Identity.Name);

            var view = View(mahnungen.mahnungUebersicht());

            return view;
        }

        //
        // GET: /Mahnung/Create
        [BerechtigungFilter(Modul = "Mahnung")]
        public ActionResult Create()
        {
            ViewBag.Title = "Mahnung anlegen";
            createAuswahl();

            Text text = new Texte(User.Identity.Name).GetText();

            // A new notice starts at reminder level 1, dated today, with header and footer from
            // the first text set and a fee of 5.
            Mahnung model = new Mahnung
            {
                Nr = 1,
                Datum = DateTime.Today,
                LeistungenBis = DateTime.Today,
                MahnungKopf = text.MahnungKopf1,
                MahnungFuss = text.MahnungFuss1,
                Gebuehr = 5
            };

            // Create and Edit share the Edit view; on error the posted Mahnung goes back into it
            // so the user's entries are not lost.
            return View("Edit", model);
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Mahnung")]
        public ActionResult Create(Mahnung mahnung)
        {
            try
            {
                Mahnungen mahnungen = new Mahnungen(User.Identity.Name);
                mahnungen.anlegen(mahnung);
                TempData["Message"] = "Mahnung wurde angelegt";
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Fehler beim Anlegen der Mahnung: " + ex.Message;
                createAuswahl();
                return View("Edit", mahnung);
            }
        }

        //
        // GET: /Mahnung/Edit/5
        [BerechtigungFilter(Modul = "Mahnung")]
        public ActionResult Edit(int id)
        {
            ViewBag.Title = "Mahnung bearbeiten";
            createAuswahl();

            Mahnungen mahnungen = new Mahnungen(User.Identity.Name);

            Mahnung model = mahnungen.detail(id);

            return View("Edit", model);
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Mahnung")]
        public ActionResult Edit(Mahnung mahnung)
        {
            try
            {
                Mahnungen mahnungen = new Mahnungen(User.Identity.Name);
                mahnungen.aendern(mahnung);
                TempData["Message"] = "Mahnung wurde geändert";
                return RedirectToAction("Index");
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Fehler beim Speichern der Mahnung: " + ex.Message;
                createAuswahl();
                return View("Edit", mahnung);
            }
        }
        //
        // GET: /Mahnung/Druck/5
        [BerechtigungFilter(Modul = "Mahnung")]
        public FileContentResult MahnungDrucken(int id)
        {
            //PDF erstellen
            var druck = new MahnungHelper(User.Identity.Name);
            // The id becomes a one-element CSV selection for the PDF helper, and the bytes are
            // returned with the PDF content type.
            DruckParameter param = new DruckParameter { AuswahlDatensaetzeCsv = id.ToString() ?? "" };
            byte[] bytes = druck.CreatePdf(param);
            return File(bytes, "application/pdf");
        }
        //
        // POST: /Mahnung/Delete/5
        [BerechtigungFilter(Modul = "Mahnung")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            try
            {
                Mahnungen mahnungen = new Mahnungen(User.Identity.Name);

                // Deletion accepts only an anti-forgery-checked POST; success or failure is
                // reported through TempData on the index page.
                mahnungen.loeschen(id);
                TempData["Message"] = "Mahnung wurde gelöscht";
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Fehler beim Löschen der Mahnung: " + ex.Message;
            }
            return RedirectToAction("Index");
        }
        //
        // GET: /Mahnung/Automatik
        [BerechtigungFilter(Modul = "Mahnung")]
        public ActionResult Automatik()
        {
            try
            {
                Mahnungen mahnungen = new Mahnungen(User.Identity.Name);
                int neu;
                int aktualisiert;
                // The return code selects the message: 1 is success with counts, -1 an internal
                // error, -2 automation switched off in the settings; any other value leaves no
                // message.
                int ergebnis = mahnungen.MahnungenAutomatischErstellen(out neu, out aktualisiert);
                if (ergebnis == 1)
                {
                    // Singular and plural are built by hand: neu 1 and aktualisiert 3 give "Es
                    // wurde eine Mahnung angelegt und 3 Mahnungen aktualisiert", while neu 0 gives
                    // "Es wurden 0 Mahnungen angelegt ...".
                    TempData["Message"] = "Es wurde" + (neu == 1 ? " eine" : "n " + neu)
                        + " Mahnung" + (neu != 1 ? "en" : "") + " angelegt und "
                        + (aktualisiert != 1 ? aktualisiert.ToString() : "eine") + " Mahnung" + (aktualisiert != 1 ? "en" : "") + " aktualisiert";
                }
                else if (ergebnis == -1)
                {
                    TempData["Error"] = "Es ist ein interner Fehler beim Anlegen der Mahnungen aufgetreten. Bitte versuchen Sie es erneut.";
                }
                else if (ergebnis == -2)
                {
                    TempData["Error"] = "Das Erstellen automatischer Mahnungen wurde in den Einstellungen im Punkt "
                        + "\"Anpassen\" deaktiviert.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = "Fehler beim Anlegen der Mahnungen: " + ex.Message;
                createAuswahl();
            }
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Eintrag auf Felder aus Zustand anzuwenden (Eingabe im View -> Zustand -> Ausgabe im View)
        /// </summary>
        public class State
        {
            public int SchuelerID { get; set; }
            public int Nr { get; set; }
            public DateTime LeistungenBis { get; set; }
            public string MahnungKopf { get; set; }
            public string MahnungFuss { get; set; }
            public string Betrag { get; set; }
            public string Gebuehr { get; set; }
            public string Summe { get; set; }
            /// <summary>
            /// Name of the field the user edited; PostState starts its recalculation from it.
            /// </summary>
            public string ChangedField { get; set; }
        }

        [BerechtigungFilter(Modul = "Mahnung")]
        public JsonResult PostState(State state)
        {
            Logik.Rechnungswesen.Rechnungswesen rechnungswesen =
                new Logik.Rechnungswesen.Rechnungswesen(User.Identity.Name);
            Text stdTxt  = new Texte(User.Identity.Name).GetText();

            // Fields to recompute are handled from a queue, so a change to Nr can schedule the fee
            // recalculation after it has replaced the texts.
            var queue = new System.Collections.Generic.Queue<string>();
            queue.Enqueue(state.ChangedField);

            while (queue.Count > 0)
            {
                switch (queue.Dequeue())
                {
                    case "SchuelerID":
                    case "Gebuehr":
                    case "LeistungenBis":
                        decimal betrag = 0, gebuehr;
                        // Without a selected pupil nothing is calculated; continue moves on to the
                        // next queued field and leaves Betrag, Gebuehr and Summe as posted.
                        if (state.SchuelerID == 0) continue;
                        var summeForderungen = rechnungswesen.berechneSummeForderungen
                            (state.SchuelerID, state.LeistungenBis);
                        var summeZahlungen = rechnungswesen.berechneSummeZahlungen
                            (state.SchuelerID);
                        // Overpayment is not shown as a negative amount: claims of 120 against
                        // payments of 150 give Betrag 0.
                        betrag = Math.Max(summeForderungen - summeZahlungen, 0);

                        var mahnungen = new Mahnungen(User.Identity.Name);
                        // The level's standard fee from Mahngebuehr is the default; the user's
                        // entry replaces it unless the edit came from Nr, where the new level's
                        // fee must win.
                        gebuehr = mahnungen.Mahngebuehr(state.Nr);
                        try
                        {
                            // An entry such as "7,50 Euro €" is lower-cased, stripped of "euro",
                            // spaces and euro signs to "7,50", then parsed with the current
                            // culture; if parsing fails the exception is swallowed and the
                            // standard fee stays.
                            if (state.ChangedField != "Nr")
                                //Entferne evtl vom Benutzer angehängtes "Euro" und das Währungssymbol
                                gebuehr = decimal.Parse(state.Gebuehr.ToLower().Replace("euro", "").Trim(' ', '€')); 
                        }
                        catch (Exception) { }

                        state.Betrag = betrag.ToString();
                        state.Gebuehr = gebuehr.ToString();
                        // Summe is always Betrag plus the fee, for example 40 plus 5 gives 45; all
                        // three go back as strings.
                        state.Summe = (betrag + gebuehr).ToString();
                        break;
                    case "Nr":
                        // Nr picks header and footer by index Nr − 1 from three text levels, so Nr
                        // must lie between 1 and 3; a missing text becomes an empty string.
                        state.MahnungKopf = new[] { stdTxt.MahnungKopf1,
                            stdTxt.MahnungKopf2, stdTxt.MahnungKopf3 }[state.Nr - 1] ?? "";
                        state.MahnungFuss = new[] { stdTxt.MahnungFuss1,
                            stdTxt.MahnungFuss2, stdTxt.MahnungFuss3 }[state.Nr - 1] ?? "";
                        // After the texts change, the fee case runs for the new level and
                        // recomputes Betrag, Gebuehr and Summe.
                        queue.Enqueue("Gebuehr");
                        break;
                }
            }
            // A field name not handled by the switch changes nothing, so the state returns as
            // posted; GET requests may also read this JSON.
            return Json(state, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
