/*
 * Tests the sums, the choice of print logic and the output behind the printed documents. Some
 * tests work on objects in memory only. Others create a school with Fahrschule.Neu or
 * Registrieren, write data through FahrschulContext or through the browser, and print it with
 * CreateDruckLogik. The tests then search the PDF text for "Name=Wert;" pairs. The helper
 * SchuelerMitRechnung builds one student with an earlier service of 40, a payment of 30 and an
 * invoice of two services of 55 each. That gives several tests the same numbers: 110 + 40 − 30 =
 * 120.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.GlobalDB;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.Drucken;
using lorleRix.Tests.Web;
using Xunit;
using Rw = lorleRix.Logik.Rechnungswesen.Rechnungswesen;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// Rules the printed documents rest on: net sums of invoices without VAT, which logic class
    /// prints a document, and the rendering and filling of forms.
    /// </summary>
    public class DruckenTests
    {
        [Fact]
        public void SummenOhneMwSt_NehmenDieMwStJeSatzHeraus()
        {
            // Net of 119 at 19 % is 100, net of 107 at 7 % is 100, and an item without VAT counts
            // in full with 50: 250 in total.
            var leistungen = new[]
            {
                new LeistungListe { Preis = 119, MwSt = new MwSt { MwStSatz = 19 } },
                new LeistungListe { Preis = 107, MwSt = new MwSt { MwStSatz = 7 } },
                new LeistungListe { Preis = 50 },
            };
            Assert.Equal(250m, Rw.berechneSummeOhneMwSt(leistungen));

            // From the first booking, the 19 of VAT in its payment is taken out (119 − 19 = 100);
            // the second booking has no payments and counts 30: 130 in total.
            var zahlungen = new[]
            {
                new Buchung { SollBetrag = 119, RechnungZahlungen = new List<RechnungZahlung> { new RechnungZahlung { Betrag = 119, MwStBetrag = 19 } } },
                new Buchung { SollBetrag = 30, RechnungZahlungen = new List<RechnungZahlung>() },
            };
            Assert.Equal(130m, Rw.berechneSummeOhneMwSt(zahlungen));
        }

        [Theory]
        [InlineData("ErfolgsquoteTheorieKlassen", "PruefungserfolgeQuotenAbsolut")]
        [InlineData("TagesnachweisDesFahrlehrersGroß", "Leistungsliste")]
        [InlineData("BuchungEinzeln", "Kassenbuch")]
        [InlineData("TeilnahmebescheinigungZurVorlageBeiDerFahrerlaubnisbehoerde", "TeilnahmebescheinigungB196Fahrerlaubnisbehoerde")]
        public void CreateDruckLogik_FindetDieLogikJeDokument(string dokument, string logik)
        {
            // The document name picks the logic class; a name that is not mapped throws
            // NotImplementedException.
            Assert.Equal(logik, DruckenBase.CreateDruckLogik("chef@fahrschule", dokument).GetType().Name);
            Assert.Throws<NotImplementedException>(() => DruckenBase.CreateDruckLogik("chef@fahrschule", "Unbekannt"));
        }

        [Fact]
        public void BlankoFormular_WirdOhneDatenAlsPdfGedruckt()
        {
            byte[] pdf = DruckenBase.CreateDruckLogik("chef@fahrschule", "PreisaushangBlanko").CreatePdf(new DruckParameter());
            // A PDF begins with the header "%PDF", so the first four bytes show that a real PDF
            // was made even though no data was given.
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
        }

        [Fact]
        public void FormularRenderer_DrucktJedeSeiteAufEineA4Seite()
        {
            var seite = new Seite { Felder = new List<Feld> { new Feld { PosX = 20, PosY = 30, Text = "Mustermann" } } };
            var formular = new Formular { Seiten = new List<Seite> { seite, new Seite() } };
            // The bytes are read one character per byte, so a regex can count the page objects in
            // the raw PDF.
            string pdf = Encoding.GetEncoding(28591).GetString(FormularRenderer.CreatePdf(formular));
            // \b keeps "/Pages" out of the count; the empty second page must still give its own
            // page.
            Assert.Equal(2, Regex.Matches(pdf, @"/Type\s*/Page\b").Count);
        }

        [Fact]
        public void FormularDruck_KreuztDieBeantragteKlasseAn()
        {
            string login = Fahrschule.Neu().Login;
            // Index 0 of the helper's result is the student ID, and the student's applied-for
            // class is B.
            int schuelerID = SchuelerMitRechnung(login, "F" + Guid.NewGuid().ToString("N").Substring(0, 8), DateTime.Today)[0];
            var editor = new lorleRix.Logik.FormularEditor("editor@global");
            var formular = new Formular { FormularNr = editor.GetFormularNr(), FormularName = "Klassen", Bezeichnung = "Klassen", Status = "neu", UniqueKeyAuslesung = "klassen" };
            editor.FormularSpeichern(formular);
            var seite = new Seite { FormularID = formular.FormularID, SeiteNr = 1, Aktiv = true };
            editor.SeiteSpeichern(seite);
            // Two checkbox fields, one for class B and one for class A, placed at different
            // heights.
            editor.FelderSpeichern(new[] { new Feld { FeldName = "b", FeldTyp = "SchuelerIstKlasseB" }, new Feld { FeldName = "a", FeldTyp = "SchuelerIstKlasseA", PosY = 50 } }, seite.SeiteID);
            try
            {
                var parameter = new DruckParameter { DokumentID = formular.FormularID.ToString(), AuswahlDatensaetzeCsv = schuelerID.ToString() };
                // The whole text of the PDF is one "X": only the field of the student's class B is
                // ticked, and the A field stays empty.
                Assert.Equal("X", Pdf.Text(new FormularDruck(login).CreatePdf(parameter)));
            }
            finally
            {
                // The form is created through the editor with the "editor@global" login, so it is
                // removed again even when the assertion fails.
                editor.FormularLoeschen(formular.FormularID);
            }
        }

        /// <summary>
        /// A student of the test run's school with a service of 40 before his invoice, an
        /// invoice of two services of 55 and a payment of 30 before it; returns his and the
        /// invoice's ID.
        /// </summary>
        private static int[] SchuelerMitRechnung(string login, string name, DateTime anmeldedatum)
        {
            // The login has two parts around '@', and FahrschulContext takes them as two
            // arguments.
            string[] b = login.Split('@');
            using (var db = new FahrschulContext(b[0], b[1]))
            {
                var klasse = db.Fuehrerscheinklasse.Add(new Fuehrerscheinklasse { KlassenBezeichnung = "B", Aktuell = true });
                var filiale = db.Filiale.Add(new Filiale { FilialNr = 90, FilialName = "Druckfiliale" });
                var mwst = db.MwSt.Add(new MwSt { MwStNr = 9, MwStSatz = 19 });
                var leistung = db.Leistung.Add(new Leistung { LeistungName = "Fahrstunde", MwSt = mwst });
                var s = db.Schueler.Add(new DatenVertrag.Schueler { SchuelerCode = name, SchuelerNr = name, Name = name, Vorname = "Max", Anrede = "Herr", Strasse = "Weg 1", Plz = "12345", Ort = "Ort",
                    Geburtsdatum = new DateTime(2000, 1, 2), Staatsangehoerigkeit = "deutsch", Anmeldedatum = anmeldedatum, Filiale = filiale, BeantragteKlasse = klasse });
                // The student and the master data are stored before the invoice, the services and
                // the payment are added.
                db.SaveChanges();
                var r = db.Rechnung.Add(new DatenVertrag.Rechnung { RePraefix = "RE-", RechnungNr = name, RechnungDatum = DateTime.Today, Schueler = s, RechnungBetrag = 110m });
                // Days before today, price and invoice: the service 10 days ago, at 40, has no
                // invoice and counts as an earlier claim. The two services at 55 belong to the
                // invoice and add up to its RechnungBetrag of 110.
                foreach (var (tage, preis, rechnung) in new[] { (-10, 40m, (DatenVertrag.Rechnung)null), (-2, 55m, r), (-1, 55m, r) })
                    db.LeistungListe.Add(new LeistungListe { Schueler = s, LeistungID = leistung.LeistungID, MwSt = mwst, Klasse = klasse, Datum = DateTime.Today.AddDays(tage), Preis = preis, Rechnung = rechnung });
                // A payment of 30 five days ago; no invoice is tied to it.
                db.Buchung.Add(new Buchung { Schueler = s, Datum = DateTime.Today.AddDays(-5), SollBetrag = 30m, EingabeDatum = DateTime.Today });
                db.SaveChanges();
                return new[] { s.SchuelerID, r.RechnungID };
            }
        }

        /// <summary>
        /// Sets DokumentID to the document name, prints the document and returns the PDF as text of
        /// one character per byte.
        /// </summary>
        private static string Drucken(string login, string dokument, DruckParameter parameter)
        {
            parameter.DokumentID = dokument;
            return Encoding.GetEncoding(28591).GetString(DruckenBase.CreateDruckLogik(login, dokument).CreatePdf(parameter));
        }

        [Fact]
        public void Rechnung_ZuZahlenIstBetragPlusFruehereForderungenMinusZahlungen_SaldoUndKontoauszugGleich()
        {
            string login = Fahrschule.Neu().Login, name = "R" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int[] ids = SchuelerMitRechnung(login, name, DateTime.Today);

            // The decimals are joined into strings, so the expected values take the current
            // culture's number format, as the printed ones do.
            string rechnung = Drucken(login, "RechnungEinzeln", new DruckParameter { AuswahlDatensaetzeCsv = ids[1].ToString() });
            Assert.Contains("Rechnungsnummer=RE-" + name + ";", rechnung);
            Assert.Contains("BisherigeZahlungen=" + 30.00m + ";", rechnung);
            Assert.Contains("BisherigeForderungen=" + 40.00m + ";", rechnung);
            // 110 from the invoice + 40 of earlier claims − 30 of earlier payments = 120.
            Assert.Contains("ZuZahlenderBetrag=" + 120.00m, rechnung);
            // Without earlier items, only the invoice amount of 110 is due.
            Assert.Contains("ZuZahlenderBetrag=" + 110.00m, Drucken(login, "RechnungEinzelnOhneBisheriges", new DruckParameter { AuswahlDatensaetzeCsv = ids[1].ToString() }));

            using (var rw = new Rw(login))
            {
                // The balance gives the same 120 (40 + 55 + 55 − 30).
                Assert.Equal(120m, rw.berechneSchuelersaldo(ids[0]));
                // Overview row: column 2 is the invoice number, column 3 is "Name, Vorname" and
                // column 5 is the invoice ID.
                Assert.Contains(rw.GetUebersicht(), z => z[2] == "RE-" + name && z[3] == name + ", Max" && z[5] == ids[1].ToString());
            }
            Assert.Contains("Kontostand=" + 120.00m, Drucken(login, "KontoauszugSchueler", new DruckParameter { AuswahlDatensaetzeCsv = ids[0].ToString() }));
        }

        [Fact]
        public void Schuelerliste_ListetDieImZeitraumAngemeldetenNachNamen()
        {
            // A school of its own: students of the shared school without Anmeldedatum or class would be listed too.
            var fahrschule = Fahrschule.Registrieren("liste");
            // Registration dates: B on 10 May, A on 20 May, C on 1 June. The May period takes A
            // and B and leaves out C.
            string login = fahrschule.Login, name = "L" + Guid.NewGuid().ToString("N").Substring(0, 8);
            SchuelerMitRechnung(login, name + "B", new DateTime(2001, 5, 10));
            SchuelerMitRechnung(login, name + "A", new DateTime(2001, 5, 20));
            SchuelerMitRechnung(login, name + "C", new DateTime(2001, 6, 1));
            using (var browser = new Browser())
            {
                // A seminar participant has no class and no Anmeldedatum, so every period lists him.
                Fahrschule.Anmelden(browser, login);
                // A seminar participant is entered through the web form and the new seminar's ID.
                var teilnehmer = Schuelerdaten.Felder("Tina", name + "T");
                teilnehmer["SeminarID"] = Schuelerdaten.SeminarAnlegen(fahrschule, Seminarart.ASF).ToString();
                Schuelerdaten.Anlegen(browser, teilnehmer, "CreateTeilnehmer");
            }

            string liste = Drucken(login, "SchuelerlisteNachname", new DruckParameter { ZeitraumVon = new DateTime(2001, 5, 1), ZeitraumBis = new DateTime(2001, 5, 31) });
            // A comes before B because the list is sorted by name, even though B registered
            // earlier.
            Assert.True(liste.IndexOf("Name=" + name + "A;") < liste.IndexOf("Name=" + name + "B;"));
            // IndexOf returns −1 when a name is missing, so the comparison above alone does not
            // show that A was printed.
            Assert.True(liste.IndexOf("Name=" + name + "A;") > 0);
            Assert.DoesNotContain("Name=" + name + "C;", liste);
            // The participant without a registration date is still listed.
            Assert.Contains("Name=" + name + "T;", liste);
        }

        [Fact]
        public void SeminarTeilnahmebescheinigung_ZeigtDieLetzteBeobachtungsfahrtDesTeilnehmers()
        {
            string login = Fahrschule.Neu().Login;
            string[] b = login.Split('@');
            var teilnehmer = new List<DatenVertrag.Schueler>();
            using (var db = new FahrschulContext(b[0], b[1]))
            {
                // Stored in one go as the other modules would have; [Required] foreign keys are only set by saving.
                db.Configuration.ValidateOnSaveEnabled = false;
                var leiter = new Fahrlehrer { FahrlehrerCode = "S", Name = "Leiter", Vorname = "Leo", Anrede = "Herr", Strasse = "Weg 1", Plz = "1", Ort = "Ort", Staatsangehoerigkeit = "deutsch" };
                var seminar = db.Seminar.Add(new Seminar { Seminarart = Seminarart.FES, Kursbeginn = DateTime.Today, Seminarleiter = leiter });
                var fahrt = db.Leistung.Add(new Leistung { LeistungName = "Beobachtungsfahrt", Standardleistung = StandardLeistung.Beobachtungsfahrt });
                // For each participant, the days before today and the start hours of the
                // observation drives. Erster's latest drive is yesterday at 14:00, and Zweiter's
                // only drive is at 11:00.
                foreach (var (name, fahrten) in new[] { ("Erster", new[] { (-3, 9), (-1, 14) }), ("Zweiter", new[] { (-2, 11) }) })
                {
                    var s = db.Schueler.Add(new DatenVertrag.Schueler { SchuelerCode = name, SchuelerNr = name, Name = name, Vorname = "Max", Anrede = "Herr", Strasse = "Weg 1", Plz = "12345", Ort = "Ort",
                        Geburtsdatum = new DateTime(2000, 1, 2), Staatsangehoerigkeit = "deutsch", Seminar = seminar });
                    foreach (var (tage, stunde) in fahrten)
                        db.LeistungListe.Add(new LeistungListe { Schueler = s, Leistung = fahrt, Fahrlehrer = leiter, Datum = DateTime.Today.AddDays(tage), Anfangszeit = new TimeSpan(stunde, 0, 0), Dauer = 60 });
                    teilnehmer.Add(s);
                }
                db.SaveChanges();
            }

            string druck = Drucken(login, "FESTeilnahmebescheinigung", new DruckParameter { AuswahlDatensaetzeCsv = string.Join(",", teilnehmer.Select(t => t.SchuelerID)) });
            // Erster's earlier drive at 9:00 is passed over in favour of his latest one.
            Assert.Contains("VonUhrzeit=14:00; BisUhrzeit=15:00; SchuelerID=" + teilnehmer[0].SchuelerID + ")", druck);
            Assert.Contains("VonUhrzeit=11:00; BisUhrzeit=12:00; SchuelerID=" + teilnehmer[1].SchuelerID + ")", druck);
        }

        [Fact]
        public void LeereAuswahl_DrucktDasDokumentOhneZeilen()
        {
            string login = Fahrschule.Neu().Login;
            // A DruckParameter without a CSV value gives an empty selection.
            Assert.Empty(new DruckParameter().AuswahlDatensaetze);
            // With no selection the statement is printed with a Schueler table of 0 rows. The
            // parentheses are escaped once for the regex of Assert.Contains and once in the PDF
            // string.
            Assert.Contains("Tabelle Schueler \\(0 Zeilen\\)", Drucken(login, "KontoauszugSchueler", new DruckParameter()));
            // The open-items list of a single student needs at least one selected record; without
            // one, printing throws IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => Drucken(login, "AlleineOffenePostenliste", new DruckParameter()));
        }
    }
}
