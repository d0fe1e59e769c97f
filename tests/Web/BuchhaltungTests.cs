/*
 * Drives the program's money pages through a logged-in browser session and checks the HTML, JSON
 * rows, CSV-like print output, PDF and export bytes that come back. The private helpers build the
 * form posts: they read the booking kind and the option values of account lists from the pages the
 * program serves, so no account ID is written into a test except through the shared Kasse, Bank
 * and Erloese values. Each test creates its own student, instructor or booking, often under a
 * random name suffix, and then finds its rows again by that text. The xUnit collection attribute
 * keeps these tests from running in parallel with other members of the "Buchhaltung" collection.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.DatenVertrag;
using Xunit;
using static lorleRix.Tests.Web.Buchhaltungsdaten;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The money jobs over HTTP against the running program: Buchhaltung, Einnahmenabgleich,
    /// Datev and Lohnabrechnung, each with one mistake it refuses, and the money documents of
    /// Drucken.
    /// </summary>
    [Collection("Buchhaltung")]
    public class BuchhaltungTests
    {
        /// <summary>
        /// Computed once, when the class is first used, in the dd.MM.yyyy form that the date fields
        /// of the forms and print filters are sent in.
        /// </summary>
        private static string heute = DateTime.Today.ToString("dd.MM.yyyy");

        /// <summary>The kind the menu's link "Schülerzahlung" opens the booking form with.</summary>
        private static string Schuelerzahlung(Browser browser)
        {
            // The capture holds only word characters of the link's vorgang parameter, and the
            // umlaut is matched in its encoded form &#252;. If the link is not found,
            // Groups[1].Value is the empty string.
            return Regex.Match(browser.Get("Buchhaltung"), "vorgang=(\\w+)\">Sch&#252;lerzahlung<").Groups[1].Value;
        }

        /// <summary>The value of the option with the text in the form's selection list feld.</summary>
        private static string Konto(string formular, string feld, string text)
        {
            // The tempered token takes everything from the field's name attribute up to, but not
            // including, the next </select>. Only that slice goes to Option, so the same text in
            // another list cannot be picked: "1000 Kasse 7%", for example, is offered both as
            // debit and as credit account.
            return Option(Regex.Match(formular, "name=\"" + feld + "\"[^>]*>(?:(?!</select>)[\\s\\S])*").Value, text);
        }

        /// <summary>
        /// Posts the menu's student payment of the amount against the student's invoice, with the
        /// accounts its form offers: the debit on the till, the credit on the income account.
        /// </summary>
        private static string Zahlen(Browser browser, int schuelerID, string betrag, string text, string habenBetrag = null)
        {
            // habenBetrag defaults to betrag, which gives a balanced booking. Passing a different
            // credit amount is how a test provokes the unbalanced error.
            string vorgang = Schuelerzahlung(browser);
            string formular = browser.Get("Buchhaltung/Create?vorgang=" + vorgang + "&schuelerID=" + schuelerID);
            // The invoice list must be in the student's form before the post. The invoice ID sent
            // is the first cell of the first row that GetRechnungen returns.
            Assert.Contains("id=\"rechnungen\"", formular);
            return Text(browser.Post("Buchhaltung/Create", Felder("Vorgang", vorgang, "Datum", heute, "Beschreibung", text, "SchuelerID", schuelerID + "",
                "Zahlungsart", Option(formular, "Bar"), "SollKontoID", Konto(formular, "SollKontoID", "1000 Kasse 7%"), "SollBetrag", betrag,
                "HabenKontoID", Konto(formular, "HabenKontoID", "8400 Einnahmen Fahrschulen"), "HabenBetrag", habenBetrag ?? betrag,
                "RechnungZahlungen[0].RechnungID", Zeilen(browser.Get("Buchhaltung/GetRechnungen?schuelerID=" + schuelerID))[0][0], "RechnungZahlungen[0].Betrag", betrag)));
        }

        /// <summary>
        /// Posts a booking of the kind at 19 % with the accounts its form offers and the tax account
        /// and amount of steuer: UstKontoID or VstKontoID and the account's text, then the amount's
        /// field and value.
        /// </summary>
        private static string Steuerbuchung(Browser browser, string datum, string vorgang, string text, string soll, string sollBetrag, string haben, string habenBetrag, params string[] steuer)
        {
            // steuer needs at least four entries: the tax account field, its option text, the
            // amount field and the amount. An example is "UstKontoID", "1770 - Umsatzsteuer",
            // "UstBetrag", "38". With fewer entries the indexing throws.
            string formular = browser.Get("Buchhaltung/Create?vorgang=" + vorgang);
            var felder = Felder("Vorgang", vorgang, "Datum", datum, "Beschreibung", text, "SollKontoID", Konto(formular, "SollKontoID", soll), "SollBetrag", sollBetrag,
                "HabenKontoID", Konto(formular, "HabenKontoID", haben), "HabenBetrag", habenBetrag, "MwStID", Konto(formular, "MwStID", "19,00"),
                steuer[0], Konto(formular, steuer[0], steuer[1]), steuer[2], steuer[3]);
            return Text(browser.Post("Buchhaltung/Create", felder));
        }

        /// <summary>The till's rows of the student with the booking text.</summary>
        private static string[][] Kassenzeilen(Browser browser, int schuelerID, string text)
        {
            // Cell 3 of a till row is the booking text. The tests read cell 9 as an amount and
            // cell 10 as the booking ID for Edit, Delete and Quittung.
            return Zeilen(browser.Get("Buchhaltung/DataTableRequest?kontoID=" + Kasse + "&schuelerID=" + schuelerID)).Where(z => z[3] == text).ToArray();
        }

        [Fact]
        public void Buchhaltung_SchuelerzahlungGegenRechnung_OffenePosten_Quittung_Bearbeiten_Korrektur_Loeschen()
        {
            using (var browser = Anmelden())
            {
                string anpassen = browser.Get("Anpassen");
                // For each Zahlungskonten pair, the select with that name on Anpassen must have
                // the option with that text selected. The text is HTML-encoded and then
                // regex-escaped before it is matched.
                foreach (var konto in Zahlungskonten)
                    Assert.Matches("name=\"" + konto[0] + "\">(?:(?!</select>)[\\s\\S])*<option selected=\"selected\" value=\"\\d+\">" + Regex.Escape(Html(konto[1])) + "<", anpassen);
                // Six hex characters of a fresh GUID keep the student's name unique across runs,
                // so rows can be found by name.
                string name = "Zahler" + Guid.NewGuid().ToString("N").Substring(0, 6);
                int schueler = SchuelerMitLeistung(browser, name);
                RechnungErstellen(browser, schueler);
                Assert.Contains("<h1>Buchhaltung</h1>", browser.Get("Buchhaltung"));
                Assert.Contains("\"offenerbetrag\":119", browser.Get("Buchhaltung/GetRechnungen?schuelerID=" + schueler));
                Assert.Contains("Buchung wurde angelegt", Zahlen(browser, schueler, "100", "Rate eins"));
                Assert.Contains("\"offenerbetrag\":19", browser.Get("Buchhaltung/GetRechnungen?schuelerID=" + schueler));
                Assert.Contains("\"119,00 €\",\"100,00 €\",\"19,00 €\",\"Aktiv\"", browser.Get("Rechnungswesen/DataTableRequest?schuelerID=" + schueler));
                Assert.Matches(name + ", Max; [^:]*; Zahlungen=100,00; Saldo=19,00;", Druck(browser, "OffenePostenliste"));
                Assert.Contains("Name=" + name + "; Vorname=Max; Schuelercode=C" + name + "; ParentID=1; Forderungen=119,00; Zahlungen=100,00;",
                    Druck(browser, "AlleineOffenePostenliste", "AuswahlDatensaetzeCsv", schueler + ""));
                // Single throws unless exactly one till row of this student carries the text,
                // which pins the payment to one booking.
                string id = Kassenzeilen(browser, schueler, "Rate eins").Single()[10];

                string quittung = Text(browser.Get("Buchhaltung/Quittung/" + id));
                Assert.Contains("value=\"Rate eins\"", quittung);
                byte[] pdf = browser.PostBytes("Buchhaltung/Quittung", Felder("BuchungID", id, "Betrag", "100,00", "Datum", heute, "Schueler", "Max Muster", "Fuer", "Rate eins"));
                // A PDF file starts with the ASCII bytes %PDF.
                Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
                Assert.Contains("id=\"Fuer\" name=\"Fuer\" type=\"text\" value=\"\"", browser.Get("Buchhaltung/QuittungAbstrakt/" + id));
                Assert.Contains("action=\"/Buchhaltung/Create\"", browser.Get("Buchhaltung/BuchungModal?vorgang=" + Schuelerzahlung(browser) + "&schuelerID=" + schueler));

                // Opening the edit form books nothing; saving it books the old payment back and the form's payment anew.
                string bearbeiten = Text(browser.Get("Buchhaltung/Edit/" + id));
                Assert.Contains("<form action=\"/Buchhaltung/Edit/" + id + "\"", bearbeiten);
                Assert.Contains("value=\"Rate eins\"", bearbeiten);
                // Checked before the post, so a correction row can only come from saving the edit
                // form, not from opening it.
                Assert.Empty(Kassenzeilen(browser, schueler, "Korrekturbuchung Rate eins"));
                browser.Post("Buchhaltung/Edit/" + id, Felder("Vorgang", Wert(bearbeiten, "Vorgang"), "Datum", heute, "Beschreibung", "Rate neu", "SchuelerID", schueler + "",
                    "SollKontoID", Kasse + "", "SollBetrag", "120", "HabenKontoID", Erloese + "", "HabenBetrag", "120"));
                // The correction row carries the old amount of 100, and the new payment is booked
                // as "Rate neu" with 120.
                Assert.Equal("100,00", Kassenzeilen(browser, schueler, "Korrekturbuchung Rate eins").Single()[9]);
                string neu = Kassenzeilen(browser, schueler, "Rate neu").Single()[10];

                // The correction of a student payment pays the money back.
                string korrektur = Text(browser.Get("Buchhaltung/CreateRueckbuchung/" + neu));
                Assert.Equal(Vorgang.Schuelerrueckzahlung, (Vorgang)Enum.Parse(typeof(Vorgang), Wert(korrektur, "Vorgang")));
                Assert.Contains("value=\"Korrekturbuchung Rate neu\"", korrektur);
                // The correction form itself offers the repayment kind, and the post reverses the
                // accounts: debit Erloese, credit Kasse, 120 each.
                Assert.Contains("Buchung wurde angelegt", Text(browser.Post("Buchhaltung/CreateRueckbuchung/" + neu, Felder("Vorgang", Wert(korrektur, "Vorgang"), "Datum", heute,
                    "Beschreibung", "Korrekturbuchung Rate neu", "SchuelerID", schueler + "", "SollKontoID", Erloese + "", "SollBetrag", "120", "HabenKontoID", Kasse + "", "HabenBetrag", "120"))));
                Assert.Equal("120,00", Kassenzeilen(browser, schueler, "Korrekturbuchung Rate neu").Single()[9]);
                // Each payment is booked back: the student owes his services again.
                Assert.Contains(name + ", Max, zu zahlen: 119,00€", Text(browser.Post("Drucken/SchuelerauswahlRechnungsbetrag?DokumentID=AlleineOffenePostenliste",
                    Felder("actions", "SchuelerauswahlRechnungsbetrag,Index"))));

                // Deleting books a payment back as well.
                browser.Absenden("Buchhaltung", "Buchhaltung/Delete/" + neu, Felder());
                // Deleting the same booking adds a second till row with the same correction text,
                // so the count goes from one to two.
                Assert.Equal(2, Kassenzeilen(browser, schueler, "Korrekturbuchung Rate neu").Length);

                // A debit of 50 against a credit of 40 is refused as unbalanced.
                Assert.Contains("Fehler beim Anlegen der Buchung: Die Buchung ist nicht ausgeglichen!", Zahlen(browser, schueler, "50", "Rate zwei", "40"));
            }
        }

        [Fact]
        public void Schuelerkonto_ZahlungImFormularDerBuchhaltung_GewaehlterSchuelerGezeigt()
        {
            using (var browser = Anmelden())
            {
                string name = "Konto" + Guid.NewGuid().ToString("N").Substring(0, 6);
                int schueler = SchuelerMitLeistung(browser, name);
                string konto = browser.Get("Schuelerkonto/Index/" + schueler);
                string zahlung = WebUtility.HtmlDecode(Regex.Match(konto, "<a href=\"([^\"]*)\">Zahlung buchen</a>").Groups[1].Value);
                string formular = browser.Get(zahlung.TrimStart('/'));
                Assert.Contains("<option selected=\"selected\" value=\"" + schueler + "\">", formular);
                konto = Text(browser.Post("Buchhaltung/Create", Felder("Vorgang", Wert(formular, "Vorgang"), "returnUrl", Wert(formular, "returnUrl"), "Datum", heute,
                    "Beschreibung", "Bar im Konto", "SchuelerID", schueler + "", "Zahlungsart", Option(formular, "Bar"), "SollKontoID", Konto(formular, "SollKontoID", "1000 Kasse 7%"),
                    "SollBetrag", "50", "HabenKontoID", Konto(formular, "HabenKontoID", "8400 Einnahmen Fahrschulen"), "HabenBetrag", "50")));
                Assert.EndsWith("/Schuelerkonto/Index/" + schueler, browser.Seite.AbsolutePath);
                Assert.Contains("<td>Bar im Konto</td>", konto);
                // After the payment of 50 the student's account page shows 69,00 € still to pay.
                Assert.Contains("<tr><th>Zu zahlen</th><td>69,00 €</td></tr>", konto);

                // The student chosen in the form is shown, not the one in the page's address.
                string adresse = Regex.Match(konto, "<form action=\"([^\"]*)\" method=\"get\">").Groups[1].Value;
                Assert.Contains("<h1>Schülerkonto: Max " + name + "</h1>", Text(browser.Get(adresse.TrimStart('/') + "?id=" + schueler)));
                Assert.DoesNotContain("<h1>Schülerkonto: Max " + name + "</h1>", Text(browser.Get(adresse.TrimStart('/') + "?id=1")));
            }
        }

        [Fact]
        public void Einnahmenabgleich_BareEinnahmeUndAusgabe_Kassenbuch_ZahlungAnlegenBearbeitenLoeschen()
        {
            int empfaenger = FahrlehrerAnlegen("Abgleich", 10);
            using (var browser = Anmelden())
            {
                // Income and expenses of the till, with the accounts the menu's forms offer: money in
                // is the till's debit, money out its credit.
                string n = Guid.NewGuid().ToString("N").Substring(0, 6);
                // Each entry is the kind, the debit account text, the credit account text and the
                // amount. Income debits the till, and the expense credits it.
                foreach (var art in new[] { new[] { "Einnahme", "1000 Kasse 7%", "1591 T\u00dcV-Pr\u00fcfungsgeb\u00fchr", "59,50" }, new[] { "Ausgabe", "3000 Kosten 19%", "1000 Kasse 7%", "45,00" } })
                {
                    string formular = browser.Get("Buchhaltung/Create?vorgang=" + art[0]);
                    Assert.Contains("Buchung wurde angelegt", Text(browser.Post("Buchhaltung/Create", Felder("Vorgang", art[0], "Datum", heute, "Beschreibung", art[0] + n, "FahrlehrerID", empfaenger + "",
                        "SollKontoID", Konto(formular, "SollKontoID", art[1]), "SollBetrag", art[3], "HabenKontoID", Konto(formular, "HabenKontoID", art[2]), "HabenBetrag", art[3]))));
                }
                string abgleich = Text(browser.Get("Einnahmenabgleich?fahrlehrerID=" + empfaenger));
                // Income appears in the fourth numeric-looking cell and the expense in the fifth,
                // so each row has one amount and one empty column.
                Assert.Contains("<td>Einnahme" + n + "</td><td></td><td></td><td>59,50</td><td></td>", abgleich);
                Assert.Contains("<td>Ausgabe" + n + "</td><td></td><td></td><td></td><td>45,00</td>", abgleich);
                // Saldo is income minus expenses: 59,50 − 45,00 = 14,50.
                Assert.Contains("Einnahmen: 59,50 € | Ausgaben: 45,00 € | Saldo: 14,50 €", abgleich);
                Assert.Contains("<label for=\"a" + Kasse + "\">1000 Kasse 7%</label>", Text(browser.Post("Drucken/Kassenkontoauswahl?DokumentID=KassenbuchEinzeln",
                    Felder("actions", "Kassenkontoauswahl,Zeitraumauswahl,Index"))));
                // The till's own ID is sent as the selected record, and the period is limited to
                // today.
                string kassenbuch = Druck(browser, "KassenbuchEinzeln", "AuswahlDatensaetzeCsv", Kasse + "", "ZeitraumVon", heute, "ZeitraumBis", heute);
                Assert.Matches("Einnahme=59,50; Ausgabe=0; Stand=[^;]*; Datum=[^;]*; Buchungstext=Einnahme" + n + ";", kassenbuch);
                Assert.Matches("Einnahme=0; Ausgabe=45,00; Stand=[^;]*; Datum=[^;]*; Buchungstext=Ausgabe" + n + ";", kassenbuch);

                // ID 0 posts a new payment from instructor 1 to the receiver.
                Assert.Contains("Zahlung wurde angelegt", Text(browser.Post("Einnahmenabgleich/Edit", Felder("FahrlehrerZahlungID", "0", "Datum", heute,
                    "SenderFahrlehrerID", "1", "EmpfaengerFahrlehrerID", empfaenger + "", "Beschreibung", "Tageskasse", "Betrag", "80"))));
                string seite = Text(browser.Get("Einnahmenabgleich?fahrlehrerID=" + empfaenger));
                // On the receiver's page the payment of 80 shows as -80,00, followed by the link
                // to its edit form. The ID for the edit and the deletes is taken from that link.
                var zeile = Regex.Match(seite, "<td>Tageskasse</td><td>[^<]*</td><td>-80,00</td>\\s*<td><a href=\"/Einnahmenabgleich/Edit/(\\d+)\"");
                Assert.True(zeile.Success, seite);
                string id = zeile.Groups[1].Value;

                Assert.Contains("value=\"Tageskasse\"", Text(browser.Get("Einnahmenabgleich/Edit/" + id)));
                browser.Post("Einnahmenabgleich/Edit", Felder("FahrlehrerZahlungID", id, "Datum", heute, "SenderFahrlehrerID", "1",
                    "EmpfaengerFahrlehrerID", empfaenger + "", "Beschreibung", "Tageskasse", "Betrag", "90"));
                // After the edit to 90, the sender's page, instructor 1, shows the payment as
                // 90,00.
                Assert.Matches("<td>Tageskasse</td><td>[^<]*</td><td>90,00</td>", Text(browser.Get("Einnahmenabgleich?fahrlehrerID=1")));

                // The list's delete form, sent twice (as from a second window).
                var loeschen = Felder("__RequestVerificationToken", Wert(browser.Get("Einnahmenabgleich?fahrlehrerID=1"), "__RequestVerificationToken"));
                Assert.Contains("Zahlung wurde gelöscht", Text(browser.Post("Einnahmenabgleich/Delete/" + id, loeschen)));
                Assert.DoesNotContain("Tageskasse", Text(browser.Get("Einnahmenabgleich?fahrlehrerID=1")));
                // The second delete of the already deleted ID is answered with an error message
                // instead of the success text.
                Assert.Contains("Fehler beim Löschen der Zahlung: Sequence contains no elements", Text(browser.Post("Einnahmenabgleich/Delete/" + id, loeschen)));
            }
        }

        [Fact]
        public void Datev_ExportEnthaeltDieBuchungen_GesplitteteEingangsrechnungWirdAbgewiesen()
        {
            using (var browser = Anmelden())
            {
                Assert.Contains("<h1>Datev-Export</h1>", browser.Get("Datev"));
                browser.Post("Buchhaltung/Create", Felder("Vorgang", "Journalbuchung", "Datum", heute, "Beschreibung", "Bankeinzahlung Datev", "Beleg", "B7",
                    "SollKontoID", Bank + "", "SollBetrag", "250", "HabenKontoID", Kasse + "", "HabenBetrag", "250"));
                // A student's payment and a voucher are exported with their accounts and amounts.
                browser.Post("Buchhaltung/Create", Felder("Vorgang", Schuelerzahlung(browser), "Datum", heute, "Beschreibung", "Zahlung Datev", "SchuelerID", "1",
                    "SollKontoID", Kasse + "", "SollBetrag", "40", "HabenKontoID", Erloese + "", "HabenBetrag", "40"));
                browser.Post("Gutschein/Create", Felder("GutscheinNr", "0", "Datum", heute, "Von", "Oma", "Betrag", "30", "Fuer", "Datev"));
                // An income with output tax and an expense with input tax are written with their tax, as the tax key expects.
                Steuerbuchung(browser, heute, "Einnahme", "Einnahme Datev", "1000 Kasse 7%", "238", "8400 Einnahmen Fahrschulen", "200", "UstKontoID", "1770 - Umsatzsteuer", "UstBetrag", "38");
                Steuerbuchung(browser, heute, "Ausgabe", "Ausgabe Datev", "3000 Kosten 19%", "100", "1000 Kasse 7%", "119", "VstKontoID", "1545 - Vorsteuer", "VstBetrag", "19");
                byte[] datei = browser.PostBytes("Datev", Felder("von", heute, "bis", heute));
                // The export is read as Windows-1252 text and split into lines at CRLF.
                string[] zeilen = Encoding.GetEncoding(1252).GetString(datei).Split(new[] { "\r\n" }, StringSplitOptions.None);
                // Single throws unless exactly one line contains the text. Only the first 14
                // semicolon fields are compared: amount, S, currency, rate, two empties, debit
                // account, credit account, an empty, day and month, voucher, two empties, text.
                Func<string, string> zeile = text => string.Join(";", zeilen.Single(z => z.Contains(text)).Split(';').Take(14));
                // The date field of the export holds only day and month, for example 0703 for 7
                // March.
                string tag = DateTime.Today.ToString("ddMM");
                Assert.Equal("250,00;S;EUR;1,0;;;1200;1000;;" + tag + ";B7;;;Bankeinzahlung Datev", zeile("Bankeinzahlung Datev"));
                Assert.Equal("40,00;S;EUR;1,0;;;1000;8400;;" + tag + ";;;;Zahlung Datev", zeile("Zahlung Datev"));
                Assert.Equal("30,00;S;EUR;1,0;;;1000;8400;;" + tag + ";;;;Gutschein für Datev", zeile("Gutschein für Datev"));
                // The income of 238 gross is exported as one line with a negative amount on the
                // revenue account. The tax shows only through the other account field.
                Assert.Equal("-238,00;S;EUR;1,0;;;8400;901000;;" + tag + ";;;;Einnahme Datev", zeile("Einnahme Datev"));
                Assert.Equal("119,00;S;EUR;1,0;;;3000;301000;;" + tag + ";;;;Ausgabe Datev", zeile("Ausgabe Datev"));
                // A period without bookings yields an empty file.
                Assert.Empty(browser.PostBytes("Datev", Felder("von", "01.01.2001", "bis", "31.01.2001")));

                // An incoming invoice whose credit side is split has no credit account of its own.
                browser.Post("Buchhaltung/Create", Felder("Vorgang", "Eingangsrechnung", "Datum", "15.01.2020", "Beschreibung", "Gesplittet",
                    "SollKontoID", "10", "SollBetrag", "119", "SplittBuchungen[0].HabenBetrag", "", "SplittBuchungen[1].HabenKontoID", Bank + "", "SplittBuchungen[1].HabenBetrag", "119"));
                string seite = Text(browser.Post("Datev", Felder("von", "01.01.2020", "bis", "31.01.2020")));
                // The export then returns a page with an error div instead of a file.
                Assert.Contains("<div class=\"error\">Object reference not set to an instance of an object", seite);
            }
        }

        [Fact]
        public void Vorsteuer_AusgabeUndJournalbuchung_Kassenbuch_Umsatzsteuervoranmeldung()
        {
            using (var browser = Anmelden())
            {
                // Input tax is a debit: the till pays the expense with its tax.
                const string tag = "10.02.2021";
                // The expense is 100 net plus 19 input tax, paid as 119 from the till.
                Assert.Contains("Buchung wurde angelegt", Steuerbuchung(browser, tag, "Ausgabe", "Ausgabe Vorsteuer", "3000 Kosten 19%", "100", "1000 Kasse 7%", "119",
                    "VstKontoID", "1545 - Vorsteuer", "VstBetrag", "19"));
                Assert.Contains("Buchung wurde angelegt", Steuerbuchung(browser, tag, "Journalbuchung", "Journal Vorsteuer", "3000 Kosten 19%", "50", "1000 Kasse 7%", "59,50",
                    "VstKontoID", "1545 - Vorsteuer", "VstBetrag", "9,50"));
                // 100 net plus 19 tax against a credit of 100 does not balance.
                Assert.Contains("Die Buchung ist nicht ausgeglichen!", Steuerbuchung(browser, tag, "Ausgabe", "Ausgabe unausgeglichen", "3000 Kosten 19%", "100", "1000 Kasse 7%", "100",
                    "VstKontoID", "1545 - Vorsteuer", "VstBetrag", "19"));
                Assert.Matches("Einnahme=0; Ausgabe=119,00; Stand=[^;]*; Datum=[^;]*; Buchungstext=Ausgabe Vorsteuer;",
                    Druck(browser, "KassenbuchEinzeln", "AuswahlDatensaetzeCsv", Kasse + "", "ZeitraumVon", tag, "ZeitraumBis", tag));
                // The return sums both 19 % bookings of the day on account 3000. Gross is 119 +
                // 59,50 = 178,50 and net is 100 + 50 = 150,00.
                Assert.Contains("KontoNr=3000; MwSt=19,00; Brutto=178,50; Netto=150,00;", Druck(browser, "Umsatzsteuervoranmeldung", "ZeitraumVon", tag, "ZeitraumBis", tag));

                // Deleting the expense books its input tax back as well.
                browser.Absenden("Buchhaltung", "Buchhaltung/Delete/" + Zeilen(browser.Get("Buchhaltung/DataTableRequest?kontoID=" + Kasse)).Single(z => z[3] == "Ausgabe Vorsteuer")[10], Felder());
                // The input tax account's ID is read from the Ausgabe form, because the test has
                // no constant for it.
                string vorsteuer = Konto(browser.Get("Buchhaltung/Create?vorgang=Ausgabe"), "VstKontoID", "1545 - Vorsteuer");
                // Cell 8 of the input tax account's correction row holds -19,00, the reversed tax.
                Assert.Equal("-19,00", Zeilen(browser.Get("Buchhaltung/DataTableRequest?kontoID=" + vorsteuer)).Single(z => z[3].StartsWith("Korrekturbuchung Ausgabe"))[8]);
            }
        }

        [Fact]
        public void Lohnabrechnung_AusStundenUndLohngruppe_Anlegen_Bearbeiten_Loeschen()
        {
            int fahrlehrerID = FahrlehrerAnlegen("Lohnlehrer", 15);
            // Runs before the login, so the hours are in place when getLehrerInfo is asked for
            // today's date.
            StundenErfassen(fahrlehrerID, 25);
            using (var browser = Anmelden())
            {
                Assert.Contains("<h1>Lohnabrechnung</h1>", browser.Get("Lohnabrechnung"));
                Assert.Contains("<h1>Neue Lohnabrechnung</h1>", browser.Get("Lohnabrechnung/Create"));
                string info = browser.Get("Lohnabrechnung/getLehrerInfo?lehrerID=" + fahrlehrerID + "&datum=" + DateTime.Today.ToString("yyyy-MM-dd"));
                // The JSON array is matched only from its start; the pattern pins the name, the
                // wage group value 15,00 and the later fields that follow it.
                Assert.Matches("^\\[\"[^\"]*\",\"Lohnlehrer\",.*,\"15,00\",\"2\",\"0\",\"0\",\"0\",\"2\",\"50,00\",", info);

                Assert.Contains("Lohnabrechnung wurde angelegt", Text(browser.Post("Lohnabrechnung/Create", Felder("FahrlehrerID", fahrlehrerID + "", "LohnListeDatum", heute,
                    "Fahrstunden", "2", "Grundlohn", "15,00", "Bruttolohn", "50,00", "Nettolohn", "40,00"))));
                // Exactly one wage row exists for the new instructor. Cell 0 ends with the name,
                // cell 2 holds the base wage and cell 3 the ID.
                string[] zeile = Zeilen(browser.Get("Lohnabrechnung/DataTableRequest?fahrlehrerID=" + fahrlehrerID)).Single();
                Assert.EndsWith("Lohnlehrer", zeile[0]);
                string id = zeile[3];

                Assert.Contains("value=\"50,00\"", browser.Get("Lohnabrechnung/Edit/" + id));
                Assert.Contains("Die Lohnabrechnung wurde gespeichert", Text(browser.Post("Lohnabrechnung/Edit/" + id, Felder("LohnListeID", id, "FahrlehrerID", fahrlehrerID + "",
                    "LohnListeDatum", heute, "Grundlohn", "16,00", "Bruttolohn", "50,00"))));
                // The edit changed only the base wage, from 15,00 to 16,00.
                Assert.Equal("16,00", Zeilen(browser.Get("Lohnabrechnung/DataTableRequest?fahrlehrerID=" + fahrlehrerID)).Single()[2]);

                Assert.Contains("Die Lohnliste wurde gelöscht", Text(browser.Absenden("Lohnabrechnung", "Lohnabrechnung/Delete/" + id, Felder())));
                Assert.Empty(Zeilen(browser.Get("Lohnabrechnung/DataTableRequest?fahrlehrerID=" + fahrlehrerID)));
                // An ID that does not exist is answered with the failure message rather than the
                // success text.
                Assert.Contains("Löschen fehlgeschlagen: Sequence contains no elements", Text(browser.Absenden("Lohnabrechnung", "Lohnabrechnung/Delete/999999", Felder())));
            }
        }
    }
}
