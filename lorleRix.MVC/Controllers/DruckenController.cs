/*
 * Serves the print area of the web application: a GET page that offers the print categories the
 * current user may use, a POST that turns a filled-in DruckParameter into a PDF, and a set of
 * selection steps. Each selection step loads key/label pairs from one domain class and renders the
 * shared "Auswahl" view with them. Every step gets the same DruckParameter and an "actions"
 * string, strips the first comma-separated entry from that string and passes the rest on in
 * ViewBag.Actions, so a chain of steps can be walked one entry at a time. Each step also returns
 * the parameter object to the view, so earlier choices travel with it. PDFs come either from
 * FormularDruck, for form-type documents, or from the DruckenBase object that
 * DruckenBase.CreateDruckLogik picks by DokumentID. All domain objects are created per request
 * with the current user's name.
 */
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.Logik;
using lorleRix.Logik.Benutzerverwaltung;
using lorleRix.Logik.Berechtigungen;
using lorleRix.Logik.Drucken;
using lorleRix.Logik.Fahrlehrer;
using lorleRix.Logik.Gutscheine;
using lorleRix.Logik.Konten;
using lorleRix.Logik.Mahnungen;
using lorleRix.Logik.Preislisten;
using lorleRix.Logik.Rechnungswesen;
using lorleRix.Logik.Schueler;
using lorleRix.Logik.Seminare;
using lorleRix.Logik.Textverarbeitung;
using lorleRix.MVC.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Web;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    public class DruckenController : Controller
    {
        public  DruckenController()
        {
            // Runs for every request to this controller, so every view it renders gets the same
            // breadcrumb.
            BCHelper.SetBcNames(ViewBag, new[] { "Drucken" });
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Test()
        {
            // Builds a fixed parameter set and hands it straight to the POST Index overload. Model
            // binding and the HttpPost attribute are bypassed, so the result is the same PDF
            // download the print form would produce.
            DruckParameter parameter = new DruckParameter
            {
                AuswahlDatensaetzeCsv = "72",
                ZeitraumVon = new DateTime(2014, 04, 01),
                ZeitraumBis = new DateTime(2014, 04, 30),
                DokumentID = "KassenbuchGruppiertProTag",
            };
            return Index(parameter);
        }

        /// <summary>
        /// Loads the form data for the view. If the loader returns an empty array, it puts a hint
        /// into TempData, which lasts until the next request reads it. Any exception is caught and
        /// ignored, and ViewBag.Formulardaten then stays unset.
        /// </summary>
        private void CreateFormulardaten()
        {
            try
            {
                FormularDruck formularDruck = new FormularDruck(User.Identity.Name);
                string[][] formulardaten = formularDruck.LadeFormulardaten();
                if (formulardaten.Length == 0) TempData["Message"] = "Derzeit sind keine Formulare für SVA-Anträge in branelia vorhanden. Diese können im Untermenü Verwaltung aktualisiert werden.";
                ViewBag.Formulardaten = formulardaten;
            }
            catch (Exception)
            {
            }

        }


        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Index()
        {
            CreateFormulardaten();

            // The default print date is today. All other fields keep their defaults until the user
            // fills in the form.
            DruckParameter parameter = new DruckParameter
            {
                Druckdatum = DateTime.Today,

            };
            // Builds a text array literal of the categories the user may print, one permission
            // check per category. Each granted entry is appended with a trailing ", ", so with
            // only "DruckenAusbildung" and "DruckenText" granted the result is ["Ausbildung",
            // "Textverarbeitung", ]. With no permission at all it is []. The view receives this
            // string as it stands.
            parameter.DruckBerechtigungen = "[";
            Berechtigungen berechtigungen = new Berechtigungen(User.Identity.Name);
            if (berechtigungen.getBerechtigung("DruckenAusbildung"))
            {
                parameter.DruckBerechtigungen += "\"Ausbildung\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenBlanko"))
            {
                parameter.DruckBerechtigungen += "\"Blanko-Formulare\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenBuchhaltung"))
            {
                parameter.DruckBerechtigungen += "\"Buchhaltung\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenFahrlehrer"))
            {
                parameter.DruckBerechtigungen += "\"Fahrlehrerdaten\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenSchueler"))
            {
                parameter.DruckBerechtigungen += "\"Fahrschülerdaten\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenGutschein"))
            {
                parameter.DruckBerechtigungen += "\"Gutschein\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenPruefungen"))
            {
                parameter.DruckBerechtigungen += "\"Prüfungen\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenRechnungswesen"))
            {
                parameter.DruckBerechtigungen += "\"Rechnungswesen\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenSeminare"))
            {
                parameter.DruckBerechtigungen += "\"Seminare\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenStatistik"))
            {
                parameter.DruckBerechtigungen += "\"Statistik\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenSVA"))
            {
                parameter.DruckBerechtigungen += "\"Strassenverkehrsamt\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenText"))
            {
                parameter.DruckBerechtigungen += "\"Textverarbeitung\", ";
            }
            if (berechtigungen.getBerechtigung("DruckenTheorie"))
            {
                parameter.DruckBerechtigungen += "\"Theorie\", ";
            }
            parameter.DruckBerechtigungen += "]";
            // The view is rendered with the parameter object, so the permission string and the
            // print date reach the page together.
            return View(parameter);
        }

        [HttpPost, BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Index(DruckParameter parameter)
        {
            // Form data is loaded here as well, before any PDF is built.
            CreateFormulardaten();
            byte[] pdf;
            // Form-type documents take a separate path: FormularDruck builds the PDF itself, and
            // DokumentID is not used to choose a print class.
            if (parameter.DokumentTyp == DruckDokumentTyp.Formular)
            {
                FormularDruck formularDruck = new FormularDruck(User.Identity.Name);
                pdf = formularDruck.CreatePdf(parameter);
                return File(pdf, "application/pdf");
            }
            // For every other type, the factory chooses the print implementation from DokumentID.
            // Both paths return the PDF bytes as a file result with the PDF content type.
            DruckenBase druckenLogik = DruckenBase.CreateDruckLogik(User.Identity.Name, parameter.DokumentID);
            pdf = druckenLogik.CreatePdf(parameter);
            return File(pdf, "application/pdf");
        }


        /// <summary>
        /// Prints a single document named in the route without the Drucken permission filter.
        /// Access is checked here against the user record instead.
        /// </summary>
        public ActionResult Drucke(string id, int? ds)
        {
            // Benutzerdaten holen
            Benutzer user = Grundfunktionen.GetBenutzer(User.Identity.Name, "");
            // If no user record is found for the signed-in name, the session is cleared and the
            // user must sign in again.
            if (user == null)
            {
                Session.Clear();
                return RedirectToAction("Index", "Login");
            }
            // Das Ausbildungsschild in 'Button' Schüler-Programm erstellt ein URI auf 'Drucken/Id=...) für Rezeption-Mitarbeiter, denen 'Drucken' aber nicht bekannt ist. 
            // Die Bedienung ist an dieser Stelle überflüssig. Deshalb wird der Mitarbeiter mit 'Schüler' weiter geleitet.
            if (user.Rolle == Rolle.Rezeption && !id.Contains("RechnungEinzeln?ds="))
            {
                // Reception users get a PDF only when id contains "RechnungEinzeln?ds=". Any other
                // document sends them to the student page, with the error text held in TempData
                // for the next request.
                TempData["Error"] = "Finden keinen Dokument!";
                ViewBag.Message = TempData["Error"];
                return RedirectToAction("Index", "SchuelerSeite");
            }

            DruckParameter parameter = new DruckParameter();
            parameter.DokumentID = id;
            // A given ds becomes the one-item selection, so ds=15 yields AuswahlDatensaetzeCsv
            // "15". Without ds, the selection stays at its default.
            if (ds.HasValue) parameter.AuswahlDatensaetzeCsv = ds.ToString() ?? "";
            var druckenLogik = DruckenBase.CreateDruckLogik(User.Identity.Name, parameter.DokumentID);
            byte[] pdf = druckenLogik.CreatePdf(parameter);
            return File(pdf, "application/pdf");
        }

        /// <summary>
        /// Selection step for students. Each entry is [key as text, label]. The "+ """ turns the
        /// key into a string for the view.
        /// </summary>
        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Schuelerauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Schüler auswählen";
            var auswahlListe = new List<string[]>();
            using (var schuelerVerwaltung = new SchuelerVerwaltung(User.Identity.Name))
            {
                foreach (var item in schuelerVerwaltung.getAuswahlListe())
                {
                    auswahlListe.Add(new []{item.Key + "", item.Value});
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            // Drops the first comma-separated entry of actions and passes the rest on. For
            // example, "a,b,c" passes on "b,c", and "a" with no comma passes on "". Every
            // selection step below does the same.
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            // All selection steps share the "Auswahl" view. Only the title and the list differ,
            // and the parameter keeps earlier choices.
            return View("Auswahl",parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Gutscheinauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Gutscheine auswählen";
            var auswahlListe = new List<string[]>();
            // Same pattern as the student selection, but the list comes from Gutscheine.getAlle().
            using (var gutscheinVerwaltung = new Gutscheine(User.Identity.Name))
            {
                foreach (var item in gutscheinVerwaltung.getAlle())
                {
                    auswahlListe.Add(new[] { item.Key + "", item.Value });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }


        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult SchuelerauswahlRechnungsbetrag(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Schüler auswählen";
            var auswahlListe = new List<string[]>();
            // Both domain objects stay open for the whole loop, because the balance is worked out
            // once per student.
            using (var schuelerVerwaltung = new SchuelerVerwaltung(User.Identity.Name))
            using (var rechnungswesen = new Rechnungswesen(User.Identity.Name))
            {
                foreach (var item in schuelerVerwaltung.getAuswahlListe())
                {
                    decimal saldoSchueler = 0;
                    // A balance above zero is added to the label. With a label X and a balance of
                    // 12.50, the entry reads "X, zu zahlen: 12,50€" under a German culture,
                    // because the decimal is formatted with the current culture. A zero or
                    // negative balance leaves the label as it is.
                    saldoSchueler += rechnungswesen.berechneSchuelersaldo(item.Key);
                    if (saldoSchueler > 0)
                    {
                        auswahlListe.Add(new[] { item.Key + "", item.Value + ", zu zahlen: " + saldoSchueler + "€" });
                    }
                    else
                    {
                        auswahlListe.Add(new[] { item.Key + "", item.Value });
                    }
                    
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Seminarauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Seminar auswählen";
            var auswahlListe = new List<string[]>();
            // Seminar list, built in the same shape as the other selection lists.
            using (var seminarVerwaltung = new Seminare(User.Identity.Name))
            {
                foreach (var item in seminarVerwaltung.getAuswahlListe())
                {
                    auswahlListe.Add(new[] { item.Key + "", item.Value });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Preislisteauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Preisliste auswählen";
            var auswahlListe = new List<string[]>();
            // Price lists are listed in the same key/label form.
            using (var preislisten = new Preislisten(User.Identity.Name))
            {
                foreach (var item in preislisten.getAuswahlListe())
                {
                    auswahlListe.Add(new[] { item.Key + "", item.Value });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Rechnungauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Rechnung auswählen";
            var auswahlListe = new List<string[]>();
            using (var rechnungswesen = new Rechnungswesen(User.Identity.Name))
            {
                foreach (var item in rechnungswesen.GetUebersicht())
                {
                    
                    // The key is the overview row's field 5. The label starts with field 2, or
                    // with field 0 when field 2 is null or empty, and always ends with " - " and
                    // field 3.
                    if (String.IsNullOrEmpty(item[2]))
                    {
                        auswahlListe.Add(new[] { item[5], item[0] + " - " + item[3] });    
                    }
                    else
                    {
                        auswahlListe.Add(new[] { item[5], item[2] + " - " + item[3] });
                    }
                    
                } 
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Fahrlehrerauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Fahrlehrer auswählen";
            var auswahlListe = new List<string[]>();
            using (var fahrlehrer = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
                using (var anpassen = new Logik.Anpassen.Anpassen(User.Identity.Name))
            {
                // A stored setting decides the list. When InaktiveLehrerInDruckenAnzeigen is set,
                // all instructors are offered; otherwise the list comes from getAuswahlListe().
                var aktiveFahrlehrer = anpassen.Load().InaktiveLehrerInDruckenAnzeigen ? fahrlehrer.getAuswahlListeAlle() : fahrlehrer.getAuswahlListe();
                foreach (var item in aktiveFahrlehrer)
                {
                    auswahlListe.Add(new[] { item.Key + "", item.Value });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Lohnabrechnungauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Lohnabrechnung auswählen";
            var auswahlListe = new List<string[]>();
            using (var lohnabrechnung = new Logik.Lohnabrechnung.Lohnabrechnung(User.Identity.Name))
            {
                // The overview is limited to the period already held in the parameter. The other
                // two arguments are passed as an empty string and null. The key is row field 3,
                // and the label is fields 0 and 1 joined by ", ".
                foreach (var item in lohnabrechnung.LohnabrechnungUebersicht("", parameter.ZeitraumVon, parameter.ZeitraumBis, null))
                {
                    auswahlListe.Add(new[] { item[3], item[0] + ", " + item[1] });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Kassenkontoauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Konto auswählen";
            var auswahlListe = new List<string[]>();
            using (var konten = new Konten(User.Identity.Name))
            {
                // Only accounts of the Kontoart.Kasse type are offered here. Kontoauswahl below
                // lists them without this filter.
                foreach (var item in konten.getAuswahlListe(Kontoart.Kasse))
                {
                    auswahlListe.Add(new[] { item.Key + "", item.Value });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Kontoauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Konto auswählen";
            var auswahlListe = new List<string[]>();
            using (var konten = new Konten(User.Identity.Name))
            {
                foreach (var item in konten.getAuswahlListe())
                {
                    auswahlListe.Add(new[] { item.Key + "", item.Value });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Mahnungauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Mahnung auswählen";
            var auswahlListe = new List<string[]>();
            using (var mahnungen = new Mahnungen(User.Identity.Name))
            {
                // The key is field 0 of each reminder row, and the label joins fields 1, 2 and 4
                // with ", ".
                foreach (var mahnung in mahnungen.mahnungUebersicht())
                {
                    auswahlListe.Add(new[] { mahnung[0], mahnung[1] + ", " + mahnung[2] + ", " + mahnung[4] });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult TextverarbeitungsDokumentauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Dokument auswählen";
            var auswahlListe = new List<string[]>();
            // Lists the text documents. The ids chosen here later reach Adressatauswahl through
            // AuswahlDatensaetzeCsv.
            using (var textverarbeitung = new Textverarbeitung(User.Identity.Name))
            {
                foreach (var item in textverarbeitung.getAuswahlListe())
                {
                    auswahlListe.Add(new[] { item.Key + "", item.Value });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }
        
        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Schuelerminsaldovorauswahl(DruckParameter parameter, string actions, int? mindestsaldo)
        {
            ViewBag.Title = "Schüler mit Mindestsaldo auswählen";
            var auswahlListeVon = new List<string[]>();
            var auswahlListeAktuell = new List<string[]>();
            using (var schuelerVerwaltung = new SchuelerVerwaltung(User.Identity.Name))
            using (var rechnungswesen = new Rechnungswesen(User.Identity.Name))
            {
                // A student is kept when their balance is at least the minimum. With a minimum of
                // 50, a balance of 50 is included and 49.99 is not.
                foreach (var item in schuelerVerwaltung.getAuswahlListe().Where(s => rechnungswesen.berechneSchuelersaldo(s.Key) >= mindestsaldo))
                {
                    auswahlListeAktuell.Add(new[] { item.Key + "", item.Value });
                }
            }
            ViewBag.AuswahlListe = auswahlListeAktuell.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);

        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Saldoeingabe(DruckParameter parameter, string actions)
        {
            // Starts the entry form at a minimum balance of 0. Because ViewBag is dynamic, the
            // assignment to Mindestsaldo is resolved at run time.
            ViewBag.Saldo = 0;
            parameter.Mindestsaldo = ViewBag.Saldo;
            return View(parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Adressatauswahl(DruckParameter parameter, string actions)
        {
            ViewBag.Title = "Adressat auswählen";
            // Keeps the text documents chosen in the step before in ViewBag, so they are not lost
            // once the addressee list replaces the selection.
            ViewBag.AuswahlTextdokumente = parameter.AuswahlDatensaetzeCsv;
            var auswahlListe = new List<string[]>();
            using (var textverarbeitung = new Textverarbeitung(User.Identity.Name))
            {
                // Offers only the addressees that belong to the chosen documents, taken from the
                // parameter's parsed selection.
                foreach (var item in textverarbeitung.getAdressatenListe(parameter.AuswahlDatensaetze.ToList()))
                {
                    auswahlListe.Add(new[] { item.Key + "", item.Value });
                }
            }
            ViewBag.AuswahlListe = auswahlListe.ToArray();
            int index = actions.IndexOf(",");
            ViewBag.Actions = index != -1 ? actions.Substring(index + 1) : "";
            return View("Auswahl", parameter);
        }

        [BerechtigungFilter(Modul = "Drucken")]
        public ActionResult Zeitraumauswahl(DruckParameter parameter, string actions)
        {
            // Shows the period entry form with the parameter as it came in. No list and no actions
            // are set for this step.
            return View(parameter);
        }
    }
}
