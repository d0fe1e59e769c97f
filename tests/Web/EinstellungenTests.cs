/*
 * Tests run over HTTP against the running program and cover a school's texts and logo, letters,
 * customising, first steps, messages and feedback. Most tests log in to the shared school through
 * Anmelden. ErsteSchritte instead registers a new school. Each test first stores something valid
 * and reads it back from a later page. It then sends one invalid request and checks both the error
 * text and that the earlier stored state has not changed. Names carry a fresh Guid fragment, so
 * rows left in the shared school by earlier runs are not matched by mistake.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using Xunit;
using static lorleRix.Tests.Web.Einrichtung;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Texts and logo, letters, customising, settings and first steps, messages and feedback,
    /// over HTTP against the running program, each with a mistake it refuses.
    /// </summary>
    public class EinstellungenTests
    {
        /// <summary>
        /// The exact bytes uploaded as the logo. The test compares them with what Text/GetLogo
        /// returns, before and after the refused upload.
        /// </summary>
        private static readonly byte[] Logo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");

        [Fact]
        public void Text_TexteUndLogoGespeichert_LogoAusgeliefert_ZuGrossesLogoAbgewiesen()
        {
            // The browser is disposed at the end of the block. Every request in the test runs in
            // the same logged-in session.
            using (var browser = Anmelden())
            {
                // A school's texts are one row: saved anew under the ID the page holds (0 before the first save).
                string textID = Regex.Match(browser.Get("Text"), "name=\"TextID\" type=\"hidden\" value=\"(\\d+)\"").Groups[1].Value;
                // The first upload sends the hidden TextID read from the page, the place and terms
                // fields, and the file under the form field name logofile.
                string seite = Text(browser.Hochladen("Text", "Text", Felder("TextID", textID, "Ort", "Musterstadt", "Agb", "Unsere AGB"), "logofile", "logo.png", Logo));
                Assert.Contains("Die Änderungen wurden gespeichert", seite);
                Assert.Contains("Unsere AGB", Text(browser.Get("Text")));
                // The logo must come back byte for byte, so it is stored unchanged.
                Assert.Equal(Logo, browser.GetBytes("Text/GetLogo"));

                // The ID is read again because the first save may have assigned the row a new one.
                // Posting the old value could otherwise address the wrong row.
                textID = Regex.Match(browser.Get("Text"), "name=\"TextID\" type=\"hidden\" value=\"(\\d+)\"").Groups[1].Value;
                // The file is 4 * 1024 * 1024 + 1 = 4,194,305 bytes, exactly one byte above the 4
                // MB limit named in the error text.
                seite = Text(browser.Hochladen("Text", "Text", Felder("TextID", textID, "Ort", "Anderswo"), "logofile", "gross.png", new byte[4 * 1024 * 1024 + 1]));
                Assert.Contains("Fehler beim Speichern: Die Größe der Datei darf 4 MB nicht überschreiten", seite);
                // The refused save must not have kept the new place. Musterstadt from the first
                // save is still in the form, and the logo below is still the first one.
                Assert.Contains("value=\"Musterstadt\"", browser.Get("Text"));
                Assert.Equal(Logo, browser.GetBytes("Text/GetLogo"));
            }
        }

        [Fact]
        public void Textverarbeitung_SchreibenAnSchuelerUndFahrlehrer_UnvollstaendigerAdressatAbgewiesen()
        {
            int schuelerID, lehrerID;
            // The first student and the first instructor offered by the logic layer's pick lists
            // become the two addressees. The argument -1 is passed as the list filter.
            using (var s = new lorleRix.Logik.Schueler.SchuelerVerwaltung(Login)) schuelerID = s.getAuswahlName().First().Key;
            using (var f = new lorleRix.Logik.Fahrlehrer.Fahrlehrer(Login)) lehrerID = f.getAuswahlListe(-1).First().Key;
            using (var browser = Anmelden())
            {
                // As the letter page does: each chosen person's address comes from getSchuelerOderLehrerInfo.
                Func<int, bool, string[]> info = (person, schueler) => Regex.Matches(browser.Get("Textverarbeitung/getSchuelerOderLehrerInfo?personID=" + person + "&istSchueler=" + schueler), "\"([^\"]*)\"|null")
                    .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
                // Each array holds the quoted strings of the JSON reply in order. A JSON null
                // becomes an empty entry, and unquoted numbers are not matched at all, so the
                // indexes refer only to quoted fields and nulls.
                string[] a = info(schuelerID, true), b = info(lehrerID, false);
                // One addressee is six comma-separated fields: a[5] first, then a[0] to a[4]. Each
                // addressee is closed by a semicolon. The student comes first, then the
                // instructor.
                string adressaten = string.Join(",", a[5], a[0], a[1], a[2], a[3], a[4]) + ";" + string.Join(",", b[5], b[0], b[1], b[2], b[3], b[4]) + ";";
                string name = "Brief " + Guid.NewGuid().ToString("N").Substring(0, 6);
                string liste = Text(browser.Absenden("Textverarbeitung/Create", "Textverarbeitung/Create",
                    Felder("DokumentID", "0", "DokumentName", name, "Datum", "01.03.2025", "Betreffzeile", "Einladung", "Text", "Liebe Grüße", "adressaten", adressaten)));
                // The row in the returned list gives the letter's ID from its Edit link and the
                // addressee column after the date. The name is "Brief " plus six hex characters,
                // so it needs no regex escaping.
                var zeile = Regex.Match(liste, "Edit/(\\d+)\">" + name + "</a></td><td>01.03.2025</td><td>([^<]*)</td>");
                Assert.True(zeile.Success, liste);
                // The addressee column must show first and second field of each person joined by a
                // space.
                Assert.Contains(a[0] + " " + a[1], zeile.Groups[2].Value);
                Assert.Contains(b[0] + " " + b[1], zeile.Groups[2].Value);

                string id = zeile.Groups[1].Value;
                string seite = Text(browser.Absenden("Textverarbeitung/Edit/" + id, "Textverarbeitung/Edit/" + id,
                    Felder("DokumentID", id, "DokumentName", "Geändert", "Datum", "01.03.2025", "adressaten", "Max Roth;")));
                // "Max Roth;" has a name but none of the comma-separated fields. The page is
                // expected to show this array index error text, and the original letter must still
                // be listed afterwards.
                Assert.Contains("Index was outside the bounds of the array", seite);
                Assert.Contains(name, Text(browser.Get("Textverarbeitung")));

                // A letter to one addressee stays a single letter when it is saved again.
                string einzel = "Brief " + Guid.NewGuid().ToString("N").Substring(0, 6);
                // A second letter with only the student as addressee. Its ID is taken from the
                // Edit link in front of its name in the list.
                id = Regex.Match(Text(browser.Absenden("Textverarbeitung/Create", "Textverarbeitung/Create", Felder("DokumentID", "0", "DokumentName", einzel,
                    "Datum", "01.03.2025", "Text", "Hallo", "adressaten", string.Join(",", a[5], a[0], a[1], a[2], a[3], a[4]) + ";"))), "Edit/(\\d+)\">" + einzel + "<").Groups[1].Value;
                // Saving again posts the Briefart that the edit form already holds and an empty
                // addressee list.
                browser.Absenden("Textverarbeitung/Edit/" + id, "Textverarbeitung/Edit/" + id, Felder("DokumentID", id, "DokumentName", einzel, "Datum", "01.03.2025",
                    "Text", "Hallo", "Briefart", Wert(browser.Get("Textverarbeitung/Edit/" + id), "Briefart"), "adressaten", ""));
                // After that save the list still shows the letter's kind as Einzelbrief.
                Assert.Matches(einzel + "</a></td><td>01.03.2025</td><td>[^<]*</td><td>Einzelbrief<", Text(browser.Get("Textverarbeitung")));
            }
        }

        [Fact]
        public void Anpassen_EinstellungenGespeichertUndWiederGezeigt_UngueltigeStellenzahlAbgewiesen()
        {
            using (var browser = Anmelden())
            {
                // The customising form carries its row ID in a hidden field, and every post below
                // sends it back.
                string id = Regex.Match(browser.Get("Anpassen"), "name=\"AnpassenID\" type=\"hidden\" value=\"(\\d+)\"").Groups[1].Value;
                // A valid save sets a 60-minute lesson, four invoice number digits, a monthly
                // service period and the first dunning title.
                string seite = Text(browser.Absenden("Anpassen", "Anpassen", Felder("AnpassenID", id, "DauerFahrstunde", "60", "RechnungsNrStellen", "4",
                    "ZeitraumLeistungen", "Monat", "MahnungsBezeichnung1", "Zahlungserinnerung")));
                Assert.Contains("Die Änderungen wurden gespeichert", seite);
                seite = browser.Get("Anpassen");
                Assert.Contains("name=\"DauerFahrstunde\" type=\"number\" value=\"60\"", seite);
                Assert.Contains("value=\"Zahlungserinnerung\"", seite);
                // Only ZeitraumLeistungen was set to Monat; the other periods keep the first choice.
                Assert.Single(Regex.Matches(seite, "<option selected=\"selected\" value=\"Monat\">"));

                // Nine invoice number digits make the save fail entity validation. The 30-minute
                // lesson sent with them must not be stored, so the form still shows 60.
                seite = Text(browser.Absenden("Anpassen", "Anpassen", Felder("AnpassenID", id, "DauerFahrstunde", "30", "RechnungsNrStellen", "9")));
                Assert.Contains("Fehler beim Speichern: Validation failed for one or more entities", seite);
                Assert.Contains("name=\"DauerFahrstunde\" type=\"number\" value=\"60\"", browser.Get("Anpassen"));
            }
        }

        [Fact]
        public void ErsteSchritte_ZeigenWasNochZuTunIst_EinstellungenErstWennAllesErledigt()
        {
            // A newly registered school has none of the first steps done.
            var neu = Fahrschule.Registrieren("neu");
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, neu.Login);
                string seite = browser.Get("Einstellungen");
                // The redirect is checked through the path of the page the browser ended on.
                // Asking for the settings without finished first steps lands on ErsteSchritte.
                Assert.EndsWith("/ErsteSchritte", browser.Seite.AbsolutePath);
                Assert.Contains("Erledigt: 0 %", seite);
                // Each open step is a link to its create page shown as an info alert. A done step
                // becomes a success alert without the link.
                Assert.Contains("<a href='/Fahrzeug/Create'><div class='alert alert-info'>Fahrzeug anlegen", seite);

                string[] teile = neu.Login.Split('@');
                // The vehicle is written straight into the new school's database. Its login is
                // split at '@' into the two values the context takes.
                using (var context = new FahrschulContext(teile[0], teile[1]))
                {
                    // With validation off, a vehicle with only a plate can be saved.
                    context.Configuration.ValidateOnSaveEnabled = false;
                    context.Fahrzeug.Add(new Fahrzeug { Kennzeichen = "M-XY 1" });
                    context.SaveChanges();
                }
                seite = browser.Get("ErsteSchritte");
                // One stored vehicle moves the progress from 0 to 25 %, and the instructor becomes
                // the next open step.
                Assert.Contains("Erledigt: 25 %", seite);
                Assert.Contains("<div class='alert alert-success'>Fahrzeug anlegen", seite);
                Assert.Contains("<a href='/Fahrlehrer/Create'><div class='alert alert-info'>Fahrlehrer anlegen", seite);
            }
            // The school with the standard values has vehicle, instructor and price list; with its texts saved, the settings open.
            using (var texte = new lorleRix.Logik.Texte.Texte(Login)) texte.SaveText(texte.GetText());
            using (var browser = Anmelden())
            {
                string seite = browser.Get("Einstellungen");
                // With every step done, the settings page opens itself instead of redirecting.
                Assert.EndsWith("/Einstellungen", browser.Seite.AbsolutePath);
                Assert.Contains("href=\"/Anpassen\"", seite);
                Assert.Contains("Erledigt: 100 %", browser.Get("ErsteSchritte"));
            }
        }

        [Fact]
        public void Meldungen_AngelegtGezeigtGeloescht_OhneTextAbgewiesen()
        {
            // The Guid fragment lets the test find its own message among earlier ones.
            string text = "Neue Preise ab März " + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var browser = Anmelden())
            {
                // Both date fields are posted with the same value.
                string seite = Text(browser.Absenden("Meldungen/Create", "Meldungen/Create",
                    Felder("ErstellungsDatum", "01.02.2025 10:00", "AngelegtAm", "01.02.2025 10:00", "MeldungTyp", "Info", "Text", text)));
                // The heading shows the date with seconds added and the type in lower case.
                Assert.Contains("<h3>01.02.2025 10:00:00 (info)</h3>", seite);
                Assert.Contains(text, seite);

                // The message's ID comes from the delete form placed in the same table row as its
                // text.
                string id = Regex.Match(Text(browser.Get("Meldungen/Edit")), "<td>" + text + "</td><td><form action=\"/Meldungen/Delete/(\\d+)\"").Groups[1].Value;
                // Deleting posts an empty form from the edit page, and the reply no longer
                // contains the text.
                Assert.DoesNotContain(text, Text(browser.Absenden("Meldungen/Edit", "Meldungen/Delete/" + id, Felder())));

                // An empty text fails entity validation, and the reply shows the "Fehler beim
                // Bearbeiten" prefix.
                seite = Text(browser.Absenden("Meldungen/Create", "Meldungen/Create", Felder("ErstellungsDatum", "01.02.2025 10:00", "MeldungTyp", "Info", "Text", "")));
                Assert.Contains("Fehler beim Bearbeiten: Validation failed for one or more entities", seite);
            }
        }

        [Fact]
        public void Feedback_KommtBeimSmtpAn_LeereNachrichtAbgewiesen()
        {
            // A full Guid makes the message unique, so the captured mail below is this test's own.
            string nachricht = "Alles prima " + Guid.NewGuid().ToString("N");
            using (var browser = Anmelden())
            {
                Assert.Contains("<h1>Feedback</h1>", browser.Get("Feedback"));
                // The controller answers the plain string true when the mail was sent. The page
                // URL is posted with it and reappears in the body.
                Assert.Equal("true", browser.Post("Feedback/SendFeedback", Felder("nachricht", nachricht, "p_url", "http://127.0.0.1/Text")));
                // Mails() yields captured mails as arrays, with the subject at index 0 and the
                // body at index 1. The last one holding the message is taken.
                var mail = Mails().Last(m => m[1].Contains(nachricht));
                Assert.Equal("[branelia7] Feedback", mail[0]);
                // The body names the sending user in the form "Benutzer:" followed by the login
                // without a space, and the URL the same way.
                Assert.Contains("Benutzer:" + Login, mail[1]);
                Assert.Contains("URL:http://127.0.0.1/Text", mail[1]);

                // An empty message is refused with false, and no mail is checked for it.
                Assert.Equal("false", browser.Post("Feedback/SendFeedback", Felder("nachricht", "", "p_url", "http://127.0.0.1/Text")));
            }
        }
    }
}
