/*
 * Checks the bookkeeping logic on the shared money school: posting and validating bookings, paying
 * and cancelling invoices, reversals, account overviews, the DATEV export, payments between
 * instructors, wages, and receipts. Every test runs in de-DE, because the logic formats amounts in
 * the current culture and the tests parse them back with decimal.Parse. Bookings are dated in past
 * years so that they stay apart from the web tests. Some tests first measure a value, such as a
 * student's open amount, and then check the change, because other runs leave data in the same
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using lorleRix.DatenVertrag;
using lorleRix.Logik.DatevSS;
using Xunit;
using static lorleRix.Tests.Web.Buchhaltungsdaten;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules the money jobs rest on, through the project's classes (Buchhaltung, DatevExport,
    /// Einnahmenabgleich, Lohnabrechnung, Leistungserfassung, Quittung), on the money school of
    /// the test run. Bookings of these tests lie in past years, away from the web tests' days.
    /// </summary>
    [Collection("Buchhaltung")]
    public class BuchhaltungLogikTests : IDisposable
    {
        /// <summary>
        /// The culture is saved so Dispose can restore it after each test.
        /// </summary>
        private readonly System.Globalization.CultureInfo kultur = System.Globalization.CultureInfo.CurrentCulture;

        public BuchhaltungLogikTests()
        {
            // The program runs in de-DE (Web.config); the logic formats amounts in the current culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        }

        public void Dispose()
        {
            System.Globalization.CultureInfo.CurrentCulture = kultur;
        }

        /// <summary>
        /// Each call gives a new logic object for the school's login.
        /// </summary>
        private static lorleRix.Logik.Buchhaltung.Buchhaltung Buchhaltung()
        {
            return new lorleRix.Logik.Buchhaltung.Buchhaltung(Login);
        }

        /// <summary>
        /// A student payment of the given amount: debit to cash, credit to receivables. Student 3
        /// is used unless another is given.
        /// </summary>
        private static Buchung Zahlung(decimal betrag, DateTime datum, string text, int schuelerID = 3)
        {
            return new Buchung { Vorgang = Vorgang.EingangVonSchüler, Datum = datum, Beschreibung = text, SchuelerID = schuelerID,
                SollKontoID = Kasse, SollBetrag = betrag, HabenKontoID = Forderungen, HabenBetrag = betrag };
        }

        /// <summary>
        /// Descriptions repeat across runs, so the newest booking, the one with the highest ID, is
        /// taken. First throws if no booking has the text.
        /// </summary>
        private static Buchung Gespeichert(string text)
        {
            using (var db = Datenbank())
                return db.Buchung.Include("RechnungZahlungen").AsNoTracking().Where(b => b.Beschreibung == text).OrderByDescending(b => b.BuchungID).First();
        }

        private static void Forderungskonto(int? kontoID)
        {
            using (var db = Datenbank())
            {
                // Changes the receivables account in the first settings row; null removes it.
                db.Anpassen.First().ForderungsKontoID = kontoID;
                db.SaveChanges();
            }
        }

        [Fact]
        public void Anlegen_WeistUnausgeglicheneUndLeereBuchungenAb_UndOhneForderungskonto()
        {
            var bh = Buchhaltung();
            var b = Zahlung(100, new DateTime(2018, 1, 2), "Schief");
            b.HabenBetrag = 90;
            // A debit of 100 against a credit of 90 is unbalanced.
            Assert.Equal("Die Buchung ist nicht ausgeglichen!", Assert.Throws<Exception>(() => bh.Anlegen(b)).Message);
            b = Zahlung(100, new DateTime(2018, 1, 2), "Zu viel");
            // The amount itself balances, but 150 is allocated to an invoice from a payment of
            // 100, and this is refused with the same message.
            b.RechnungZahlungen = new List<RechnungZahlung> { new RechnungZahlung { RechnungID = RechnungAnlegen(3, 500), Betrag = 150 } };
            Assert.Equal("Die Buchung ist nicht ausgeglichen!", Assert.Throws<Exception>(() => bh.Anlegen(b)).Message);
            // A booking with accounts but no amounts is invalid.
            b = new Buchung { Vorgang = Vorgang.Buchungssatz, Datum = new DateTime(2018, 1, 2), SollKontoID = Kasse, HabenKontoID = Bank };
            Assert.Equal("Ungültige Buchung", Assert.Throws<Exception>(() => bh.Anlegen(b)).Message);

            Forderungskonto(null);
            try
            {
                // StartsWith is used because the message continues after this sentence.
                Assert.StartsWith("Kein Forderungskonto festgelegt.", Assert.Throws<Exception>(() => bh.Anlegen(Zahlung(10, DateTime.Today, "x"))).Message);
            }
            finally
            {
                Forderungskonto(Forderungen);
            }
        }

        [Fact]
        public void Zahlungen_MindernDenOffenenBetrag_StornoSpeichertNegativ_NullzahlungEntfaellt()
        {
            // Two invoices for student 2, of 300 and 80.
            int rechnung = RechnungAnlegen(2, 300), andere = RechnungAnlegen(2, 80);
            var bh = Buchhaltung();
            decimal offen;
            // Only the start value is kept, because student 2 may already have open amounts from
            // other tests.
            bh.ForderungenUebersicht(2, out offen);

            var zahlung = Zahlung(120, new DateTime(2018, 2, 1), "Zahlung R", 2);
            // The allocation of 0 to the second invoice is not stored: only the first invoice
            // appears among the saved allocations.
            zahlung.RechnungZahlungen = new List<RechnungZahlung> { new RechnungZahlung { RechnungID = rechnung, Betrag = 120 }, new RechnungZahlung { RechnungID = andere, Betrag = 0 } };
            bh.Anlegen(zahlung);
            decimal nachZahlung;
            string[][] zeilen = bh.ForderungenUebersicht(2, out nachZahlung);
            Assert.Equal(offen - 120, nachZahlung);
            // Column 5 of the invoice's row holds its open amount: 300 − 120 = 180. It parses as a
            // de-DE number.
            Assert.Equal(180m, decimal.Parse(zeilen.Single(z => z[0] == rechnung + "")[5]));
            Assert.Equal(new[] { rechnung }, Gespeichert("Zahlung R").RechnungZahlungen.Select(z => z.RechnungID));

            var storno = new Buchung { Vorgang = Vorgang.Stornorechnung, Datum = new DateTime(2018, 2, 2), Beschreibung = "Storno R", SchuelerID = 2,
                SollKontoID = Forderungen, SollBetrag = 50, HabenKontoID = Kasse, HabenBetrag = 50,
                RechnungZahlungen = new List<RechnungZahlung> { new RechnungZahlung { RechnungID = rechnung, Betrag = 50 } } };
            // The cancellation is entered with a positive 50 but stored as −50, and it raises the
            // open amount by 50.
            bh.Anlegen(storno);
            Assert.Equal(-50, Gespeichert("Storno R").RechnungZahlungen.Single().Betrag);
            decimal nachStorno;
            bh.ForderungenUebersicht(2, out nachStorno);
            Assert.Equal(nachZahlung + 50, nachStorno);
        }

        [Fact]
        public void Rueckbuchung_TauschtSollUndHaben_VorgangWechselt_PraefixNurEinmal()
        {
            var bh = Buchhaltung();
            bh.Anlegen(Zahlung(70, new DateTime(2018, 3, 1), "Rate drei"));
            // The reversal is saved as "Korrekturbuchung " plus the old text, with debit and
            // credit swapped and the type changed from payment to cancellation.
            bh.Rueckbuchung(Gespeichert("Rate drei").BuchungID);
            var korrektur = Gespeichert("Korrekturbuchung Rate drei");
            Assert.Equal(new object[] { Vorgang.Stornorechnung, Forderungen, 70m, Kasse, 70m },
                new object[] { korrektur.Vorgang, korrektur.SollKontoID, korrektur.SollBetrag, korrektur.HabenKontoID, korrektur.HabenBetrag });

            // Reversing the correction creates another booking. Its text keeps a single prefix and
            // its type returns to a student payment.
            bh.Rueckbuchung(korrektur.BuchungID);
            var zurueck = Gespeichert("Korrekturbuchung Rate drei");
            Assert.NotEqual(korrektur.BuchungID, zurueck.BuchungID);
            Assert.Equal(Vorgang.EingangVonSchüler, zurueck.Vorgang);

            // The draft for the original has the same type, text and accounts as the reversal
            // saved above.
            var entwurf = bh.CreateRueckbuchung(Gespeichert("Rate drei").BuchungID);
            Assert.Equal(new object[] { Vorgang.Stornorechnung, "Korrekturbuchung Rate drei", Forderungen, Kasse }, new object[] { entwurf.Vorgang, entwurf.Beschreibung, entwurf.SollKontoID, entwurf.HabenKontoID });
            bh.Anlegen(new Buchung { Vorgang = Vorgang.Buchungssatz, Datum = new DateTime(2018, 3, 2), Beschreibung = "Umbuchung drei", SollKontoID = Bank, SollBetrag = 5, HabenKontoID = Kasse, HabenBetrag = 5 });
            // A plain journal entry cannot be reversed this way.
            Assert.Equal("Nur Schülerzahlungen werden unterstützt.", Assert.Throws<NotSupportedException>(() => bh.CreateRueckbuchung(Gespeichert("Umbuchung drei").BuchungID)).Message);
        }

        [Fact]
        public void Uebersicht_ZeigtDenZeitraum_SaldoUeberAlleBuchungen_GeloeschteNicht()
        {
            // A new cash account with a random number from 5000 to 7998 gets an ID from
            // SaveChanges, so only this test books to it.
            var konto = new Konto { KontoNr = new Random().Next(5000, 7999), KontoName = "Saldo", Kontoart = Kontoart.Kasse };
            using (var db = Datenbank())
            {
                db.Konto.Add(konto);
                db.SaveChanges();
            }
            var bh = Buchhaltung();
            foreach (var b in new[] { new DateTime(2017, 5, 10), new DateTime(2017, 7, 10) })
                bh.Anlegen(new Buchung { Vorgang = Vorgang.Buchungssatz, Datum = b, Beschreibung = "S" + b.Month, SollKontoID = konto.KontoID, SollBetrag = b.Month * 100, HabenKontoID = Bank, HabenBetrag = b.Month * 100 });
            // July's booking is deleted, so it must count neither in the period nor in the
            // balance.
            bh.Loeschen(Gespeichert("S7").BuchungID);
            bh.Anlegen(new Buchung { Vorgang = Vorgang.Buchungssatz, Datum = new DateTime(2017, 8, 1), Beschreibung = "S8", SollKontoID = Bank, SollBetrag = 200, HabenKontoID = konto.KontoID, HabenBetrag = 200 });

            decimal soll, haben, saldo;
            // The period covers May only, so only S5 is listed.
            string[][] zeilen = bh.GetUebersicht(konto.KontoID, new DateTime(2017, 5, 1), new DateTime(2017, 5, 31), null, null, out soll, out haben, out saldo);
            Assert.Equal(new[] { "S5" }, zeilen.Select(z => z[3]));
            // Debit and credit sum the period: 500 and 0. The balance covers every booking that is
            // not deleted, the August one included: 500 − 200 = 300.
            Assert.Equal(new[] { 500m, 0m, 300m }, new[] { soll, haben, saldo });
            // Without an account the overview has no rows.
            Assert.Empty(bh.GetUebersicht(null, null, null, null, null, out soll, out haben, out saldo));
        }

        [Fact]
        public void DatevExport_GegenkontoMitSteuerschluessel_HabenNegativ_SplittsVorIhrerKombibuchung()
        {
            var bh = Buchhaltung();
            DateTime tag = new DateTime(2016, 4, 5);
            int mwst19;
            using (var db = Datenbank())
                mwst19 = db.MwSt.First(m => m.MwStSatz == 19).MwStID;
            bh.Anlegen(new Buchung { Vorgang = Vorgang.Ausgangsrechnung, Datum = tag, Beschreibung = "AR", MwStID = mwst19, SollKontoID = Forderungen, SollBetrag = 119, HabenKontoID = 7, HabenBetrag = 119 });
            bh.Anlegen(new Buchung { Vorgang = Vorgang.KombiBuchung, Datum = tag.AddDays(1), Beschreibung = "Kombi", HabenKontoID = Bank, HabenBetrag = 30,
                SplittBuchungen = new List<Buchung> { new Buchung { SollKontoID = 11, SollBetrag = 10 }, new Buchung { SollKontoID = 12, SollBetrag = 20 } } });

            // The export is decoded as Windows-1252 and split into CRLF lines; empty entries are
            // dropped.
            string[] zeilen = Encoding.GetEncoding(1252).GetString(new DatevExport(Login).Exportiere(tag, tag.AddDays(1))).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Every line has 92 separators, which is 93 fields.
            Assert.All(zeilen, z => Assert.Equal(92, z.Count(c => c == ';')));
            string[][] felder = zeilen.Select(z => z.Split(';')).ToArray();
            // The invoice comes first, with a credit amount of −119,00, and its text is in field
            // 13.
            Assert.Equal(new[] { "-119,00", "8400", "901400", "AR" }, new[] { felder[0][0], felder[0][6], felder[0][7], felder[0][13] });
            Assert.Equal(new[] { "Kombi", "Kombi", "Kombi" }, felder.Skip(1).Select(f => f[13]));
            // The two split lines come before their combined booking. Each split carries its own
            // negated amount, and the combined line leaves amount and accounts empty.
            Assert.Equal(new[] { "-10,00;3001;1200", "-20,00;3002;1200", ";;" }, felder.Skip(1).Select(f => f[0] + ";" + f[6] + ";" + f[7]));
        }

        [Fact]
        public void Einnahmenabgleich_ErhaltenesZaehltNegativ_GesendetesPositiv()
        {
            // Two instructors are created with 0 as the second value.
            int a = FahrlehrerAnlegen("Sender", 0), b = FahrlehrerAnlegen("Empfang", 0);
            var ea = new lorleRix.Logik.Einnahmenabgleich.Einnahmenabgleich(Login);
            DateTime tag = new DateTime(2015, 6, 1);
            // A sends 100 to B, and B sends 30 back.
            ea.Bearbeiten(new FahrlehrerZahlung { Datum = tag, SenderFahrlehrerID = a, EmpfaengerFahrlehrerID = b, Beschreibung = "an B", Betrag = 100 });
            ea.Bearbeiten(new FahrlehrerZahlung { Datum = tag, SenderFahrlehrerID = b, EmpfaengerFahrlehrerID = a, Beschreibung = "an A", Betrag = 30 });

            decimal ein, aus, saldo, abgerechnet;
            int links, rechts;
            // This is B's view. The 100 received counts as −100 and the 30 sent as +30, so the
            // settled total is −100 + 30 = −70.
            string[][][] daten = ea.Einnahmenabgleichansicht(b, Zeitraum.Monat, tag, tag, out ein, out aus, out saldo, out abgerechnet, out links, out rechts);
            Assert.Equal(-70m, abgerechnet);
            Assert.Equal(2, rechts);
            Assert.Equal(-100m, decimal.Parse(daten[1].Single(z => z[2] == "an B")[4]));
            Assert.Equal(30m, decimal.Parse(daten[1].Single(z => z[2] == "an A")[4]));

            // Column 0 of a payment row holds its ID.
            int id = int.Parse(daten[1].First(z => z[2] == "an B")[0]);
            ea.Loeschen(id);
            // Once the payment is deleted, asking for its detail throws.
            Assert.Throws<InvalidOperationException>(() => ea.Detail(id));
        }

        [Fact]
        public void Lohn_AusLohngruppeSonstGrundlohn_Lohnliste_UebersichtUndLoeschen()
        {
            // The instructor is created with 12, and hours are recorded with 30. The test name
            // says the wage comes from the wage group, otherwise from the base wage.
            int fahrlehrerID = FahrlehrerAnlegen("Tarifler", 12);
            int leistungID = StundenErfassen(fahrlehrerID, 30);
            var le = new lorleRix.Logik.Leistungserfassung.Leistungserfassung(Login);
            // The same service gives 30 for the value 1 and 12 for the value 2.
            Assert.Equal(30m, le.getLohn(leistungID, 1, fahrlehrerID));
            Assert.Equal(12m, le.getLohn(leistungID, 2, fahrlehrerID));
            // Today's gross wage is 60, with two hours in the first slot of the hour counts.
            Assert.Equal(60m, le.getBruttonLohn(fahrlehrerID, DateTime.Today));
            Assert.Equal(new int?[] { 2, 0, 0, 0 }, le.getStunden(fahrlehrerID, DateTime.Today).ToArray());

            var la = new lorleRix.Logik.Lohnabrechnung.Lohnabrechnung(Login);
            la.Anlegen(new LohnListe { FahrlehrerID = fahrlehrerID, LohnListeDatum = new DateTime(2015, 1, 31), Grundlohn = 12 });
            la.Anlegen(new LohnListe { FahrlehrerID = fahrlehrerID, LohnListeDatum = new DateTime(2015, 2, 28), Grundlohn = 13 });
            // Only the January list falls in this window, and its base wage 12 is in column 2.
            string[][] jan = la.LohnabrechnungUebersicht(null, new DateTime(2015, 1, 1), new DateTime(2015, 1, 31), fahrlehrerID);
            Assert.Equal(12m, decimal.Parse(jan.Single()[2]));
            // Column 3 holds the list's ID.
            la.Loeschen(int.Parse(jan.Single()[3]));
            // Only February's list is left.
            Assert.Single(la.LohnabrechnungUebersicht(null, null, null, fahrlehrerID));
            Assert.Throws<InvalidOperationException>(() => la.lohnlisteDetail(int.Parse(jan.Single()[3])));
        }

        [Fact]
        public void Quittung_AusDerBuchung_AlsPdf()
        {
            var bh = Buchhaltung();
            // An amount with cents, 59,50, so the receipt's amount must match exactly.
            var zahlung = Zahlung(59.5m, new DateTime(2018, 4, 1), "Lehrmaterial");
            zahlung.Beleg = "Q1";
            bh.Anlegen(zahlung);
            var quittung = new lorleRix.Logik.Drucken.Quittung(Login);
            var model = quittung.GetModel(Gespeichert("Lehrmaterial").BuchungID);
            Assert.Equal(new object[] { "Q1", 59.5m, "Lehrmaterial", new DateTime(2018, 4, 1) }, new object[] { model.Beleg, model.Betrag, model.Fuer, model.Datum });
            Assert.NotEqual("", model.Schueler);
            quittung.SetModel(model);
            // A PDF file starts with the bytes "%PDF".
            Assert.Equal("%PDF", Encoding.ASCII.GetString(quittung.CreatePdf(), 0, 4));
        }
    }
}
