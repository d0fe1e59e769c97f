using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.DatenVertrag;
using Xunit;
using static lorleRix.Tests.Web.Buchhaltungsdaten;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The money jobs over HTTP against the running program: Buchhaltung, Einnahmenabgleich,
    /// Datev and Lohnabrechnung, each with one mistake it refuses.
    /// </summary>
    [Collection("Buchhaltung")]
    public class BuchhaltungTests
    {
        private static string heute = DateTime.Today.ToString("dd.MM.yyyy");

        /// <summary>Posts a student payment of the amount from the till against the invoice.</summary>
        private static string Zahlen(Browser browser, int rechnungID, string betrag, string text, string habenBetrag = null)
        {
            browser.Get("Buchhaltung/Create?vorgang=EingangVonSchüler&schuelerID=1");
            return Text(browser.Post("Buchhaltung/Create", Felder("Vorgang", "EingangVonSchüler", "SteuerTyp", "Brutto", "Datum", heute, "Beschreibung", text,
                "SchuelerID", "1", "SollKontoID", Kasse + "", "SollBetrag", betrag, "HabenKontoID", Forderungen + "", "HabenBetrag", habenBetrag ?? betrag,
                "RechnungZahlungen[0].RechnungID", rechnungID + "", "RechnungZahlungen[0].Betrag", betrag)));
        }

        /// <summary>The till's rows of student 1 with the booking text.</summary>
        private static string[][] Kassenzeilen(Browser browser, string text)
        {
            return Zeilen(browser.Get("Buchhaltung/DataTableRequest?kontoID=" + Kasse + "&schuelerID=1")).Where(z => z[3] == text).ToArray();
        }

        [Fact]
        public void Buchhaltung_ZahlungGegenRechnung_Quittung_Bearbeiten_Korrektur_Loeschen()
        {
            int rechnungID = RechnungAnlegen(1, 300);
            using (var browser = Anmelden())
            {
                Assert.Contains("<h1>Buchhaltung</h1>", browser.Get("Buchhaltung"));
                Assert.Contains("\"offenerbetrag\":300", browser.Get("Buchhaltung/GetRechnungen?schuelerID=1"));
                Assert.Contains("Buchung wurde angelegt", Zahlen(browser, rechnungID, "100", "Rate eins"));
                Assert.Contains("\"offenerbetrag\":200", browser.Get("Buchhaltung/GetRechnungen?schuelerID=1"));
                string id = Kassenzeilen(browser, "Rate eins").Single()[10];

                string quittung = Text(browser.Get("Buchhaltung/Quittung/" + id));
                Assert.Contains("value=\"Rate eins\"", quittung);
                byte[] pdf = browser.PostBytes("Buchhaltung/Quittung", Felder("BuchungID", id, "Betrag", "100,00", "Datum", heute, "Schueler", "Max Muster", "Fuer", "Rate eins"));
                Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
                Assert.Contains("id=\"Fuer\" name=\"Fuer\" type=\"text\" value=\"\"", browser.Get("Buchhaltung/QuittungAbstrakt/" + id));
                Assert.Contains("action=\"/Buchhaltung/Create\"", browser.Get("Buchhaltung/BuchungModal?vorgang=EingangVonSchüler&schuelerID=1"));

                // Editing books the old payment back and the form's payment anew.
                string bearbeiten = Text(browser.Get("Buchhaltung/Edit/" + id));
                Assert.Contains("<form action=\"/Buchhaltung/Edit/" + id + "\"", bearbeiten);
                Assert.Contains("value=\"Rate eins\"", bearbeiten);
                Assert.Equal("100,00", Kassenzeilen(browser, "Korrekturbuchung Rate eins").Single()[9]);
                browser.Post("Buchhaltung/Edit/" + id, Felder("Vorgang", "EingangVonSchüler", "Datum", heute, "Beschreibung", "Rate neu", "SchuelerID", "1",
                    "SollKontoID", Kasse + "", "SollBetrag", "120", "HabenKontoID", Forderungen + "", "HabenBetrag", "120"));
                string neu = Kassenzeilen(browser, "Rate neu").Single()[10];

                string korrektur = Text(browser.Get("Buchhaltung/CreateRueckbuchung/" + neu));
                Assert.Contains("value=\"Stornorechnung\"", korrektur);
                Assert.Contains("value=\"Korrekturbuchung Rate neu\"", korrektur);
                Assert.Contains("Buchung wurde angelegt", Text(browser.Post("Buchhaltung/CreateRueckbuchung/" + neu, Felder("Vorgang", "Stornorechnung", "Datum", heute,
                    "Beschreibung", "Korrekturbuchung Rate neu", "SchuelerID", "1", "SollKontoID", Forderungen + "", "SollBetrag", "120", "HabenKontoID", Kasse + "", "HabenBetrag", "120"))));
                Assert.Equal("120,00", Kassenzeilen(browser, "Korrekturbuchung Rate neu").Single()[9]);

                // Deleting books a payment back as well.
                browser.Get("Buchhaltung/Delete/" + neu);
                Assert.Equal(2, Kassenzeilen(browser, "Korrekturbuchung Rate neu").Length);

                Assert.Contains("Fehler beim Anlegen der Buchung: Die Buchung ist nicht ausgeglichen!", Zahlen(browser, rechnungID, "50", "Rate zwei", "40"));
            }
        }

        [Fact]
        public void Einnahmenabgleich_ZahlungAnlegen_Bearbeiten_Loeschen()
        {
            int empfaenger = FahrlehrerAnlegen("Abgleich", 10);
            using (var browser = Anmelden())
            {
                Assert.Contains("Zahlung wurde angelegt", Text(browser.Post("Einnahmenabgleich/Edit", Felder("FahrlehrerZahlungID", "0", "Datum", heute,
                    "SenderFahrlehrerID", "1", "EmpfaengerFahrlehrerID", empfaenger + "", "Beschreibung", "Tageskasse", "Betrag", "80"))));
                string seite = Text(browser.Get("Einnahmenabgleich?fahrlehrerID=" + empfaenger));
                var zeile = Regex.Match(seite, "<td>Tageskasse</td><td>[^<]*</td><td>-80,00</td>\\s*<td><a href=\"/Einnahmenabgleich/Edit/(\\d+)\"");
                Assert.True(zeile.Success, seite);
                string id = zeile.Groups[1].Value;

                Assert.Contains("value=\"Tageskasse\"", Text(browser.Get("Einnahmenabgleich/Edit/" + id)));
                browser.Post("Einnahmenabgleich/Edit", Felder("FahrlehrerZahlungID", id, "Datum", heute, "SenderFahrlehrerID", "1",
                    "EmpfaengerFahrlehrerID", empfaenger + "", "Beschreibung", "Tageskasse", "Betrag", "90"));
                Assert.Matches("<td>Tageskasse</td><td>[^<]*</td><td>90,00</td>", Text(browser.Get("Einnahmenabgleich?fahrlehrerID=1")));

                Assert.Contains("Zahlung wurde gelöscht", Text(browser.Get("Einnahmenabgleich/Delete/" + id)));
                Assert.DoesNotContain("Tageskasse", Text(browser.Get("Einnahmenabgleich?fahrlehrerID=1")));
                Assert.Contains("Fehler beim Löschen der Zahlung: Sequence contains no elements", Text(browser.Get("Einnahmenabgleich/Delete/" + id)));
            }
        }

        [Fact]
        public void Datev_ExportEnthaeltDieBuchungen_GesplitteteEingangsrechnungWirdAbgewiesen()
        {
            using (var browser = Anmelden())
            {
                Assert.Contains("<h1>Datev-Export</h1>", browser.Get("Datev"));
                browser.Post("Buchhaltung/Create", Felder("Vorgang", "Buchungssatz", "Datum", heute, "Beschreibung", "Bankeinzahlung Datev", "Beleg", "B7",
                    "SollKontoID", Bank + "", "SollBetrag", "250", "HabenKontoID", Kasse + "", "HabenBetrag", "250"));
                byte[] datei = browser.PostBytes("Datev", Felder("von", heute, "bis", heute));
                string zeile = Encoding.GetEncoding(1252).GetString(datei).Split(new[] { "\r\n" }, StringSplitOptions.None).Single(z => z.Contains("Bankeinzahlung Datev"));
                Assert.Equal("250,00;S;EUR;1,0;;;1200;1000;;" + DateTime.Today.ToString("ddMM") + ";B7;;;Bankeinzahlung Datev", string.Join(";", zeile.Split(';').Take(14)));

                // An incoming invoice whose credit side is split has no credit account of its own.
                browser.Post("Buchhaltung/Create", Felder("Vorgang", "Eingangsrechnung", "Datum", "15.01.2020", "Beschreibung", "Gesplittet",
                    "SollKontoID", "10", "SollBetrag", "119", "SplittBuchungen[0].HabenBetrag", "", "SplittBuchungen[1].HabenKontoID", Bank + "", "SplittBuchungen[1].HabenBetrag", "119"));
                string seite = Text(browser.Post("Datev", Felder("von", "01.01.2020", "bis", "31.01.2020")));
                Assert.Contains("<div class=\"error\">Object reference not set to an instance of an object", seite);
            }
        }

        [Fact]
        public void Lohnabrechnung_AusStundenUndLohngruppe_Anlegen_Bearbeiten_Loeschen()
        {
            int fahrlehrerID = FahrlehrerAnlegen("Lohnlehrer", 15);
            StundenErfassen(fahrlehrerID, 25);
            using (var browser = Anmelden())
            {
                Assert.Contains("<h1>Lohnabrechnung</h1>", browser.Get("Lohnabrechnung"));
                Assert.Contains("<h1>Neue Lohnabrechnung</h1>", browser.Get("Lohnabrechnung/Create"));
                string info = browser.Get("Lohnabrechnung/getLehrerInfo?lehrerID=" + fahrlehrerID + "&datum=" + DateTime.Today.ToString("yyyy-MM-dd"));
                Assert.Matches("^\\[\"[^\"]*\",\"Lohnlehrer\",.*,\"15,00\",\"2\",\"0\",\"0\",\"0\",\"2\",\"50,00\",", info);

                Assert.Contains("Lohnabrechnung wurde angelegt", Text(browser.Post("Lohnabrechnung/Create", Felder("FahrlehrerID", fahrlehrerID + "", "LohnListeDatum", heute,
                    "Fahrstunden", "2", "Grundlohn", "15,00", "Bruttolohn", "50,00", "Nettolohn", "40,00"))));
                string[] zeile = Zeilen(browser.Get("Lohnabrechnung/DataTableRequest?fahrlehrerID=" + fahrlehrerID)).Single();
                Assert.EndsWith("Lohnlehrer", zeile[0]);
                string id = zeile[3];

                Assert.Contains("value=\"50,00\"", browser.Get("Lohnabrechnung/Edit/" + id));
                Assert.Contains("Die Lohnabrechnung wurde gespeichert", Text(browser.Post("Lohnabrechnung/Edit/" + id, Felder("LohnListeID", id, "FahrlehrerID", fahrlehrerID + "",
                    "LohnListeDatum", heute, "Grundlohn", "16,00", "Bruttolohn", "50,00"))));
                Assert.Equal("16,00", Zeilen(browser.Get("Lohnabrechnung/DataTableRequest?fahrlehrerID=" + fahrlehrerID)).Single()[2]);

                Assert.Contains("Die Lohnliste wurde gelöscht", Text(browser.Get("Lohnabrechnung/Delete/" + id)));
                Assert.Empty(Zeilen(browser.Get("Lohnabrechnung/DataTableRequest?fahrlehrerID=" + fahrlehrerID)));
                Assert.Contains("Löschen fehlgeschlagen: Sequence contains no elements", Text(browser.Get("Lohnabrechnung/Delete/999999")));
            }
        }
    }
}
