/*
 * Tests go through invoices, dunning letters and vouchers over HTTP, each ending in a request that
 * must be refused. Invoices use the bookkeeping school and its student with a service. The dunning
 * and voucher tests build schools of their own through Fahrschule and Rechnungsdaten. Some steps
 * go around the browser and call the logic layer or the database directly, then check the result
 * in the web pages. Student names get a DateTime.Now.Ticks % 100000 suffix, a value from 0 to
 * 99999, so that runs seldom reuse a name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The money jobs over HTTP against the running program: invoices (Rechnungswesen, in the
    /// money school), dunning letters (Mahnung) and vouchers (Gutschein).
    /// </summary>
    public class GeldTests
    {
        /// <summary>A page's text with its character references decoded (umlauts come encoded).</summary>
        private static string Text(string seite)
        {
            return System.Net.WebUtility.HtmlDecode(seite);
        }

        [Fact]
        public void Rechnung_AusLeistungenErstellen_Auflisten_Stornieren_GrundAendern_NeuErstellen()
        {
            using (var browser = Buchhaltungsdaten.Anmelden())
            {
                int schuelerID = Buchhaltungsdaten.SchuelerMitLeistung(browser, "Rechnung" + DateTime.Now.Ticks % 100000);
                // The create page offers the student's open services with the value "ID_-1". This
                // is the same key format that rechnungAnlegen is given in the dunning test.
                Assert.Contains("value=\"" + schuelerID + "_-1\"", browser.Get("Rechnungswesen/Create"));
                string nr;
                // The expected next number is the highest stored invoice number plus one, as five
                // digits. Numbers that do not parse count as 0. ToList runs the TryParse in
                // memory, and an empty table gives 1 as "00001". For example, a highest number of
                // 41 gives "00042".
                using (var context = Buchhaltungsdaten.Datenbank())
                    nr = (context.Rechnung.Select(r => r.RechnungNr).ToList().Select(n => { long x; return long.TryParse(n, out x) ? x : 0; }).DefaultIfEmpty(0).Max() + 1).ToString("D5");

                Assert.Contains("1 Rechnungen wurden erfolgreich angelegt!", Buchhaltungsdaten.RechnungErstellen(browser, schuelerID));
                string liste = browser.Get("Rechnungswesen/DataTableRequest?schuelerID=" + schuelerID);
                Assert.Contains("\"" + nr + "\"", liste);
                // The invoiced service shows 100.00 net, 19.00 VAT and 119.00 gross, in German
                // number format.
                Assert.Contains("\"100,00 €\",\"19,00 €\",\"119,00 €\"", liste);
                // Splitting the JSON on quotes makes index 3 the first quoted value after the
                // opening key. For {"data":[["17",... that value is 17, taken as the invoice ID.
                string id = liste.Split('"')[3];

                Assert.Contains("Die Rechnung wurde storniert!", browser.Post("Rechnungswesen/Stornieren/" + id, new Dictionary<string, string> { ["Stornierungsgrund"] = "Doppelt" }));
                // Cancelling a second time is refused, and the message names the invoice number.
                Assert.Contains("Fehler beim Stornieren der Rechnung: Die Rechnung " + nr + " ist bereits storniert.",
                    browser.Post("Rechnungswesen/Stornieren/" + id, new Dictionary<string, string> { ["Stornierungsgrund"] = "Nochmal" }));
                // The reply is decoded because the ä in the confirmation arrives as a character
                // reference.
                Assert.Contains("Der Stornierungsgrund wurde geändert!", Text(browser.Post("Rechnungswesen/Stornierungsgrundaendern/" + id, new Dictionary<string, string> { ["Stornierungsgrundaendern"] = "Irrtum" })));
                // The cancelled invoice is now listed as Gutgeschrieben with the changed reason.
                Assert.Contains("\"Gutgeschrieben\",\"Irrtum\"", browser.Get("Rechnungswesen/DataTableRequest?schuelerID=" + schuelerID));

                // Its services invoiced again, the cancelled invoice keeps its net and VAT.
                Assert.Contains("1 Rechnungen wurden erfolgreich angelegt!", Buchhaltungsdaten.RechnungErstellen(browser, schuelerID));
                liste = browser.Get("Rechnungswesen/DataTableRequest?schuelerID=" + schuelerID);
                // Both the cancelled invoice and the new one carry 100/19/119, so the amounts
                // appear exactly twice.
                Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(liste, "\"100,00 €\",\"19,00 €\",\"119,00 €\"").Count);
            }
        }

        [Fact]
        public void Mahnung_FuerUeberfaelligeRechnung_Anlegen_Aendern_Drucken_Loeschen_Automatik()
        {
            // A school of its own, whose dunning fee is the service the Leistung form makes.
            var fahrschule = Fahrschule.Registrieren("mahnung");
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                // The service form supplies the next free service number and the option value for
                // the Mahngebühr kind.
                string leistung = browser.Get("Leistung/Create");
                browser.Post("Leistung/Create", new Dictionary<string, string> { ["LeistungNr"] = Seiten.Wert(leistung, "LeistungNr"), ["LeistungName"] = "Mahngebühr",
                    ["Ist_Standardleistung"] = "true", ["Standardleistung"] = Seiten.Option(leistung, "Mahngebühr") });
                Rechnungsdaten.Einstellungen(fahrschule, false);
                string name = "Mahnung" + DateTime.Now.Ticks % 100000;
                int schuelerID = Rechnungsdaten.Schueler(fahrschule, name, 40, null, 119, 19);
                // The invoice is created directly through the logic layer from the student's open
                // services, without the web form.
                new lorleRix.Logik.Rechnungswesen.Rechnungswesen(fahrschule.Login).rechnungAnlegen(new[] { schuelerID + "_-1" }, null, false, false, 0, false);
                // PostState recomputes the form after the student field changed. The open invoice
                // gives 119.00, and with the fee of 5 the total is 124.00.
                string state = browser.Post("Mahnung/PostState", new Dictionary<string, string> { ["SchuelerID"] = schuelerID.ToString(), ["Nr"] = "1", ["LeistungenBis"] = DateTime.Today.ToString("dd.MM.yyyy"), ["Gebuehr"] = "5", ["ChangedField"] = "SchuelerID" });
                Assert.Contains("\"Betrag\":\"119,00\"", state);
                Assert.Contains("\"Summe\":\"124,00\"", state);

                var felder = new Dictionary<string, string> { ["SchuelerID"] = schuelerID.ToString(), ["Nr"] = "1", ["Datum"] = DateTime.Today.ToString("dd.MM.yyyy"),
                    ["LeistungenBis"] = DateTime.Today.ToString("dd.MM.yyyy"), ["Betrag"] = "119,00", ["Gebuehr"] = "5,00", ["MahnungKopf"] = "Bitte zahlen", ["MahnungFuss"] = "Gruß" };
                string index = browser.Post("Mahnung/Create", felder);
                Assert.Contains("Mahnung wurde angelegt", index);
                // The dunning letter's ID comes from the first Edit link after the row with the
                // student's name. (?:.|\n) is used because . alone does not cross line breaks, and
                // the lazy *? stops at the nearest link.
                string id = System.Text.RegularExpressions.Regex.Match(index, name + @", Test</td>(?:.|\n)*?/Mahnung/Edit/(\d+)").Groups[1].Value;

                string edit = browser.Get("Mahnung/Edit/" + id);
                Assert.Contains("Bitte zahlen", edit);
                felder["MahnungID"] = id; felder["Gebuehr"] = "7,50";
                // The edit post needs the service list ID from the edit form's hidden field,
                // together with the dunning letter's ID.
                felder["LeistungListeID"] = System.Text.RegularExpressions.Regex.Match(edit, "id=\"LeistungListeID\" name=\"LeistungListeID\" type=\"hidden\" value=\"(\\d+)\"").Groups[1].Value;
                Assert.Contains("7,50 €", browser.Post("Mahnung/Edit", felder));
                // Code page 28591 maps every byte to one character, so the PDF bytes can be
                // searched as a string for the header and the name.
                string pdf = Encoding.GetEncoding(28591).GetString(browser.GetBytes("Mahnung/MahnungDrucken/" + id));
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains(name, pdf);
                // The delete form is posted from the overview, and the reply is the updated
                // overview.
                index = browser.Absenden("Mahnung", "Mahnung/Delete/" + id, Seiten.Felder());
                Assert.Contains("Mahnung wurde gelöscht", Text(index));
                Assert.DoesNotContain(name + ", Test", index);

                // While automatic dunning is switched off, the page only shows where to switch it
                // on.
                Assert.Contains("Das Erstellen automatischer Mahnungen wurde in den Einstellungen im Punkt \"Anpassen\" deaktiviert.", Text(browser.Get("Mahnung/Automatik")));
                Rechnungsdaten.Einstellungen(fahrschule, true);
                // Once switched on, the automatic run creates a dunning letter for the still
                // unpaid invoice, and the reply lists the student.
                index = browser.Get("Mahnung/Automatik");
                Assert.Contains("angelegt und", index);
                Assert.Contains(name + ", Test", index);
            }
        }

        [Fact]
        public void Gutschein_Anlegen_Einloesen_ZweitesEinloesenAbgewiesen()
        {
            var fahrschule = Fahrschule.Neu();
            Rechnungsdaten.Einstellungen(fahrschule, false);
            // The VAT rate's ID is needed when the voucher is redeemed.
            int mwStID = Rechnungsdaten.MwSt(fahrschule, 19);
            int schuelerID = Rechnungsdaten.Schueler(fahrschule, "Gutschein" + DateTime.Now.Ticks % 100000, 1, null);
            string fuer = "Beschenkter" + DateTime.Now.Ticks % 100000;
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                var felder = new Dictionary<string, string> { ["GutscheinNr"] = "0", ["Datum"] = DateTime.Today.ToString("dd.MM.yyyy"), ["Von"] = "Oma", ["Betrag"] = "50" };
                // A voucher without Fuer is refused. The same fields are reused once the recipient
                // is added.
                Assert.Contains("Es wurde kein Gutscheinempfänger angegeben", Text(browser.Post("Gutschein/Create", felder)));
                felder["Fuer"] = fuer;
                string index = browser.Post("Gutschein/Create", felder);
                // The voucher's ID comes from the first redeem link after the recipient's cell,
                // with the same line-crossing lazy pattern as in the dunning test.
                string id = System.Text.RegularExpressions.Regex.Match(index, fuer + @"</td>(?:.|\n)*?/Gutschein/Einloesen/(\d+)").Groups[1].Value;
                // An empty ID means the voucher did not appear in the overview.
                Assert.NotEqual("", id);

                Assert.Contains(fuer, browser.Get("Gutschein/Einloesen/" + id));
                var einloesung = new Dictionary<string, string> { ["GutscheinID"] = id, ["Datum"] = DateTime.Today.ToString("dd.MM.yyyy"), ["SchuelerID"] = schuelerID.ToString(), ["MwStID"] = mwStID.ToString() };
                // Redeeming books the voucher to the student at the given VAT rate.
                Assert.Contains("Gutschein wurde eingelöst!", Text(browser.Post("Gutschein/Einloesen/" + id, einloesung)));
                // The identical second request is refused. The message has a line break between
                // its two sentences.
                Assert.Contains("Fehler beim Einlösen des Gutscheins!\nDer Gutschein wurde bereits eingelöst", Text(browser.Post("Gutschein/Einloesen/" + id, einloesung)));
            }
        }
    }
}
