/*
 * Tests the Drucken page over HTTP, each test in a new school. One list is printed at once, while
 * the other documents are reached through a chain of selection dialogs named in the posted actions
 * field. Weiter carries each dialog's hidden fields forward together with the test's choices, so
 * the chain keeps its state in the form rather than in the test. Printed PDFs come back as text
 * and are searched for the report's field lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Filialen;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Printing over HTTP against the running program: the Drucken page lists the documents and
    /// prints the chosen one as a PDF of the data entered; documents of chosen records go through
    /// their selection dialogs.
    /// </summary>
    public class DruckenTests
    {
        /// <summary>
        /// Posts a dialog's form as the page does: its hidden fields with the given fields (pairs)
        /// to the next dialog of the chain.
        /// </summary>
        private static string Weiter(Browser browser, string seite, params string[] felder)
        {
            // Each hidden input, matched with type, name and value in this order, becomes a field
            // with its value HTML-decoded; two hidden inputs of one name make ToDictionary throw.
            var werte = Regex.Matches(seite, "<input type=\"hidden\" name=\"([^\"]+)\" value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // The given pairs override hidden fields of the same name, so a choice replaces the
            // default the page carries.
            foreach (var feld in Seiten.Felder(felder))
                werte[feld.Key] = feld.Value;
            // The form's action is taken without its leading slash and posted relative to the
            // Browser's base address.
            return browser.Post(Regex.Match(seite, "<form method=\"post\" action=\"/([^\"]*)\"").Groups[1].Value, werte);
        }

        [Fact]
        public void Filialliste_UeberDieDruckseite_ListetDieEingegebenenFilialen()
        {
            var fahrschule = Fahrschule.Neu();
            // Eight hex digits of a new GUID keep these names apart from the branches of other
            // runs.
            string name = "Filiale " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var filialen = new Filialen(fahrschule.Login);
            filialen.filialeAnlegen(new Filiale { FilialNr = filialen.getNaechsteNr(), FilialName = name + " Nord", Ort = "Nordstadt" });
            filialen.filialeAnlegen(new Filiale { FilialNr = filialen.getNaechsteNr(), FilialName = name + " Sued", Ort = "Suedstadt" });
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                Assert.Contains("formaction=\"/Drucken?DokumentID=Filialliste\"", browser.Get("Drucken"));

                // The PDF of the report stand-in holds its text uncompressed.
                string pdf = browser.Post("Drucken?DokumentID=Filialliste", new Dictionary<string, string> { ["actions"] = "Index" });
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("Name=" + name + " Nord; ", pdf);
                Assert.Contains("Name=" + name + " Sued; ", pdf);
            }
        }

        [Fact]
        public void Lohnabrechnung_DerZeitraumBietetSeineAbrechnungenAn_DieGewaehlteWirdGedruckt()
        {
            string name = "Lohn" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, Fahrschule.Neu().Login);
                browser.Absenden("Fahrlehrer/Create", "Fahrlehrer/Create", Seiten.Felder("FahrlehrerID", "0", "FahrlehrerCode", "LO", "Anrede", "Herr", "Vorname", "Karl",
                    "Name", name, "Strasse", "Weg 1", "Plz", "12345", "Ort", "Musterstadt", "Staatsangehoerigkeit", "Deutsch", "Ist_Fahrlehrer", "false", "Inaktiv", "false"));
                // The instructor's ID is the last quoted number before the closing bracket of the
                // JSON row that holds his name.
                string fahrlehrerID = Regex.Match(browser.Get("Fahrlehrer/DataTableRequest"), "\"" + name + "\"[^\\]]*\"(\\d+)\"\\]").Groups[1].Value;
                // Two payslips fall in February 2024 and one in March.
                foreach (var lohn in new[] { "03.02.2024;111,00", "04.02.2024;222,00", "01.03.2024;333,00" })
                    browser.Post("Lohnabrechnung/Create", Seiten.Felder("FahrlehrerID", fahrlehrerID, "LohnListeDatum", lohn.Split(';')[0], "Bruttolohn", lohn.Split(';')[1]));

                string kette = "Zeitraumauswahl,Lohnabrechnungauswahl,Index";
                Assert.Contains("value=\"" + kette + "\" formaction=\"/Drucken/Zeitraumauswahl?DokumentID=Lohnabrechnung\"", browser.Get("Drucken"));
                string zeitraum = browser.Post("Drucken/Zeitraumauswahl?DokumentID=Lohnabrechnung", Seiten.Felder("actions", kette));
                // February 2024 has 29 days, so the period takes the payslips of 03.02 and 04.02
                // and leaves out 01.03, which makes two offered.
                string auswahl = Weiter(browser, zeitraum, "ZeitraumVon", "2024-02-01", "ZeitraumBis", "2024-02-29");
                var angeboten = Regex.Matches(auswahl, "value=\"(\\d+)\" /></td><td><label[^>]*>Karl " + name + ", ").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
                Assert.Equal(2, angeboten.Length);

                // The second offered must be the 222,00 payslip of 04.02, so the test relies on
                // the dialog listing them by date.
                string pdf = Weiter(browser, auswahl, "AuswahlDatensaetzeCsv", angeboten[1]);
                Assert.Contains("LohnListeID=" + angeboten[1] + "; ", pdf);
                Assert.Contains("Bruttolohn=222,00; ", pdf);
                // In the raw PDF a string's parentheses are escaped with a backslash, so the
                // expected text carries them too.
                Assert.Contains("Tabelle Lohnabrechnung \\(1 Zeile\\)", pdf);
            }
        }

        [Fact]
        public void Textverarbeitung_DerBriefWirdFuerDieGewaehltenAdressatenGedruckt()
        {
            string name = "Brief " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, Fahrschule.Neu().Login);
                // Addressees are separated by semicolons, each with title, first name, surname,
                // street, postcode and town.
                string liste = browser.Absenden("Textverarbeitung/Create", "Textverarbeitung/Create", Seiten.Felder("DokumentID", "0", "DokumentName", name,
                    "Datum", "01.03.2025", "Betreffzeile", "Einladung", "Text", "Hallo", "adressaten", "Herr,Max,Roth,Weg 1,12345,Musterstadt;Frau,Anna,Meier,Weg 2,12345,Musterstadt;"));
                // The letter's ID comes from its edit link in the list the post returns.
                string dokument = Regex.Match(liste, "Edit/(\\d+)\">" + name + "<").Groups[1].Value;

                string kette = "TextverarbeitungsDokumentauswahl,Adressatauswahl,Index";
                string auswahl = browser.Post("Drucken/TextverarbeitungsDokumentauswahl?DokumentID=Textverarbeitung", Seiten.Felder("actions", kette));
                auswahl = Weiter(browser, auswahl, "AuswahlDatensaetzeCsv", dokument);
                // The dialog shows addressees as surname, first name, and both must be offered
                // before only Meier is chosen.
                Assert.Contains(">Roth, Max</label>", auswahl);
                string meier = Regex.Match(auswahl, "value=\"(\\d+)\" /></td><td><label[^>]*>Meier, Anna<").Groups[1].Value;

                string pdf = Weiter(browser, auswahl, "AuswahlDatensaetzeCsv", meier);
                Assert.Contains("DokumentName=" + name + ";", pdf);
                // Only Meier's record may reach the letter, as the one-row Adressat table
                // confirms.
                Assert.Contains("AdressatID=" + meier + "; ", pdf);
                Assert.Contains("Tabelle Adressat \\(1 Zeile\\)", pdf);
            }
        }
    }
}
