/*
 * Drives the student pages over HTTP as a logged-in driving school and checks the HTML, JSON and
 * redirect paths the program sends back. Each test gets a school from Fahrschule.Neu, logs a
 * Browser in with its Login and adds the suffix from Lauf to every name it creates. The filters
 * and Contains checks therefore match only records from this run. Some tests first set up data
 * through Schuelerdaten helpers or a database context and then use the browser. The last test
 * signs in a second browser as the student that the first browser created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The students' jobs over HTTP against the running program: Schueler, Adressbuch,
    /// Geburtstag and Schuelerkonto, and a student's own start page.
    /// </summary>
    public class SchuelerTests
    {
        /// <summary>A text that makes this run's names unique in the shared test school.</summary>
        private static string Lauf()
        {
            // Takes the first 8 of the 32 hex digits of a fresh GUID after a leading "X", so every
            // suffix is 9 characters long and differs from run to run.
            return "X" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void Schueler_ZweiSchuelerUndTeilnehmerAnlegen_BearbeitenLoeschen_ListeZeigtDieRichtigen()
        {
            var fahrschule = Fahrschule.Neu();
            string n = Lauf();
            // The seminar is created before the browser session, so its id can go into Tina's
            // SeminarID and make her a participant.
            int seminar = Schuelerdaten.SeminarAnlegen(fahrschule, Seminarart.ASF);
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                int anna = Schuelerdaten.Anlegen(browser, Schuelerdaten.Felder("Anna", "Adler" + n));
                int bernd = Schuelerdaten.Anlegen(browser, Schuelerdaten.Felder("Bernd", "Berg" + n));
                var tina = Schuelerdaten.Felder("Tina", "Tal" + n);
                tina["SeminarID"] = seminar.ToString();
                // Tina is posted to CreateTeilnehmer rather than the default create, which is what
                // the Teilnehmer filter below must pick out.
                Schuelerdaten.Anlegen(browser, tina, "CreateTeilnehmer");

                var geaendert = Schuelerdaten.Felder("Anna", "Adlerin" + n);
                // The edit posts the full field set again with the created id, changing only the
                // surname from Adler to Adlerin.
                geaendert["SchuelerID"] = anna.ToString();
                browser.Post("Schueler/Edit", geaendert);
                // The confirmation is matched in the form the response contains it, with the
                // umlauts written as numeric character references.
                Assert.Contains("Sch&#252;ler wurde gel&#246;scht!", browser.Absenden("Schueler", "Schueler/Delete/" + bernd, Seiten.Felder()));

                // Filtering by the run suffix limits the list to this run's names: the renamed
                // Anna and Tina must show, and the deleted Bernd must not.
                string liste = browser.Get("Schueler?filter=" + n);
                Assert.Contains("Adlerin" + n, liste);
                Assert.Contains("Tal" + n, liste);
                Assert.DoesNotContain("Berg" + n, liste);
                // With schuelerTeilnehmer=Teilnehmer only the participant Tina may appear, not the
                // plain student Anna.
                string teilnehmer = browser.Get("Schueler?schuelerTeilnehmer=Teilnehmer&filter=" + n);
                Assert.Contains("Tal" + n, teilnehmer);
                Assert.DoesNotContain("Adlerin" + n, teilnehmer);
            }
        }

        [Fact]
        public void Schueler_OhneName_WirdMitDerMeldungDerValidierungAbgewiesen()
        {
            var fahrschule = Fahrschule.Neu();
            string n = Lauf();
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                var felder = Schuelerdaten.Felder("Ohne" + n, "");
                string seite = browser.Post("Schueler/Create", felder);
                // The path still ends in /Schueler/Create, so the post was not redirected to the
                // list.
                Assert.EndsWith("/Schueler/Create", browser.Seite.AbsolutePath);
                Assert.Contains("Property: Name Error:", seite);
                // The unfiltered list must lack the first name, which shows that the rejected
                // record was not stored.
                Assert.DoesNotContain("Ohne" + n, browser.Get("Schueler"));
            }
        }

        [Fact]
        public void AutoBuchen_NachDemAnlegen_BuchtDieGewaehlteLeistungZumListenpreis()
        {
            var fahrschule = Fahrschule.Neu();
            string n = Lauf();
            // Of the returned ids, the first is posted as the student's PreislisteID and the
            // second as the service to book, priced at 250.
            int[] ids = Schuelerdaten.AutoBuchungAnlegen(fahrschule, "Grundbetrag " + n, 250m, schueler: true);
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                var felder = Schuelerdaten.Felder("Udo", "Uhl" + n);
                felder["PreislisteID"] = ids[0].ToString();
                int id = Schuelerdaten.Anlegen(browser, felder);
                string vorschlag = browser.Get("Schueler/AutoBuchen/" + id);
                Assert.Contains("Grundbetrag " + n, vorschlag);
                // The price is expected with a decimal comma, as 250m is shown on the page.
                Assert.Contains("250,00", vorschlag);

                // The booking form is sent as one indexed row, [0], in ASP.NET MVC list binding
                // form, naming the service and setting Buchen to true.
                browser.Post("Schueler/AutoBuchen/" + id, new Dictionary<string, string> { ["autobuchenleistung[0].LeistungID"] = ids[1].ToString(), ["autobuchenleistung[0].Buchen"] = "true" });
                Assert.EndsWith("/Schueler", browser.Seite.AbsolutePath);
                // The student's account must now list the booked service at the same 250,00.
                string konto = browser.Get("Schuelerkonto/Index/" + id);
                Assert.Contains("Grundbetrag " + n, konto);
                Assert.Contains("250,00", konto);
            }
        }

        [Fact]
        public void Adressbuch_JedeArtListetIhreEintraege()
        {
            var fahrschule = Fahrschule.Neu();
            string n = Lauf();
            int dokument;
            // A document is stored straight through the database first, because every address
            // entry below is posted with its DokumentID.
            using (var context = Schuelerdaten.Datenbank(fahrschule))
            {
                var brief = new TextverarbeitungDokument { DokumentName = "Brief " + n, Datum = DateTime.Today };
                context.TextverarbeitungDokument.Add(brief);
                context.SaveChanges();
                dokument = brief.DokumentID;
            }
            // Each pair holds the Adressart value sent on create and the index action that should
            // list it; the Behörden value has an umlaut, while its action is spelled
            // IndexBehoerde.
            var arten = new[] { new[] { "Schueler", "IndexSchueler" }, new[] { "Teilnehmer", "IndexTeilnehmer" }, new[] { "Fahrlehrer", "IndexFahrlehrer" }, new[] { "Behörden", "IndexBehoerde" }, new[] { "Sonstige", "IndexSonstige" } };
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                for (int i = 0; i < arten.Length; i++)
                {
                    // AdressatID 0 asks for a new entry, and each entry's display name carries its
                    // index i and the run suffix.
                    browser.Post("Adressbuch/Create", new Dictionary<string, string>
                    {
                        ["AdressatID"] = "0", ["Adressart"] = arten[i][0], ["DokumentID"] = dokument.ToString(), ["Anrede"] = "Frau", ["Anzeigename"] = "Eintrag" + i + n,
                        ["Name"] = "Muster", ["Vorname"] = "Erika", ["Versandadresse"] = "Erika Muster, Hauptstraße 1, 12345 Musterstadt"
                    });
                    Assert.EndsWith("/Adressbuch", browser.Seite.AbsolutePath);
                }
                for (int i = 0; i < arten.Length; i++)
                {
                    string seite = browser.Get("Adressbuch/" + arten[i][1]);
                    // Each index page must show its own entry and none of the other four; for
                    // example, IndexFahrlehrer (i = 2) must contain Eintrag2 but not Eintrag0, 1,
                    // 3 or 4.
                    for (int j = 0; j < arten.Length; j++)
                        Assert.Equal(i == j, seite.Contains("Eintrag" + j + n));
                }
                string alle = browser.Get("Adressbuch");
                Assert.Contains("Eintrag4" + n, alle);
                // The id of the Sonstige entry is read from the overall list and used for an edit
                // with an empty Versandadresse, which must fail validation.
                int id = Liste.Id(alle, "Eintrag4" + n);
                Assert.Contains("<li>The Versandadresse field is required.</li>", browser.Post("Adressbuch/Edit/" + id, new Dictionary<string, string> { ["AdressatID"] = id.ToString(), ["DokumentID"] = dokument.ToString(), ["Versandadresse"] = "" }));
            }
        }

        [Fact]
        public void Geburtstag_ZeigtDenGeburtstagDesSchuelers_AuchImMonat()
        {
            var fahrschule = Fahrschule.Neu();
            string n = Lauf();
            // The birthday falls three days ahead, 18 years back; near the end of the year this
            // moves into January, and the month post below uses geburtstag.Month, so both stay in
            // step.
            DateTime geburtstag = DateTime.Today.AddDays(3).AddYears(-18);
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                Schuelerdaten.Anlegen(browser, Schuelerdaten.Felder("Gerd", "Geburt" + n, geburtstag));
                string seite = browser.Get("Geburtstag?filter=" + n);
                // The list is expected to show the name as "Surname, First name".
                Assert.Contains("Geburt" + n + ", Gerd", seite);
                Assert.Contains(geburtstag.ToString("dd.MM"), seite);
                // The month endpoint answers with JSON, in which the student's surname appears as
                // the Name property.
                string monat = browser.Post("Geburtstag/getGeburtstagsTermine", new Dictionary<string, string> { ["month"] = geburtstag.Month.ToString(), ["showInactive"] = "false" });
                Assert.Contains("\"Name\":\"Geburt" + n + "\"", monat);
            }
        }

        [Fact]
        public void Schuelerkonto_SchuelerMitZugang_SiehtSeinKontoUndSeineAusbildung()
        {
            var fahrschule = Fahrschule.Neu();
            string n = Lauf();
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                var felder = Schuelerdaten.Felder("Sven", "Sohn" + n);
                // A username together with passwortsetzen and a repeated password gives the new
                // student a login of their own.
                felder["Benutzername"] = "sven" + n;
                felder["passwortsetzen"] = "true";
                felder["Passwort"] = felder["PasswortWdh"] = Fahrschule.Passwort;
                int id = Schuelerdaten.Anlegen(browser, felder);
                Assert.Contains("Sohn" + n, browser.Get("Schuelerkonto/Index/" + id));
                Assert.Contains("<h1>Ausbildungskontrolle</h1>", browser.Get("Schuelerkonto/Ausbildungskontrolle/" + id));
            }
            using (var schueler = new Browser())
            {
                // The student signs in with the username followed by "@" and the school's name,
                // and the page returned by Anmelden is the student's start page.
                string seite = Fahrschule.Anmelden(schueler, "sven" + n + "@" + fahrschule.Name);
                Assert.Contains("Sven Sohn" + n, seite);
                Assert.Contains("Zu zahlen", seite);
                Assert.Contains("Diagrammkarte", seite);
            }
        }
    }
}
