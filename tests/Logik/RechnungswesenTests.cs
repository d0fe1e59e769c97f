/*
 * Tests invoicing, partial invoices, payment allocation, dunning and vouchers on one school shared
 * by every test in the class. Rechnungsdaten supplies the students with their services, the
 * settings switch and the VAT rate. Each test calls the logic class, then reads invoices or
 * bookings back through a context for the same school. The dunning and voucher tests set
 * Rechnungsdaten.Einstellungen themselves, because the other one leaves it changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Gutscheine;
using lorleRix.Logik.Mahnungen;
using lorleRix.Tests.Web;
using Xunit;
using Rw = lorleRix.Logik.Rechnungswesen.Rechnungswesen;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules invoices, dunning letters and vouchers rest on, through the project's classes on
    /// the school registered over HTTP (Fahrschule.Neu), set up by Rechnungsdaten.
    /// </summary>
    public class RechnungswesenTests
    {
        private static readonly Fahrschule fahrschule = Fahrschule.Neu();

        /// <summary>
        /// Appends the last six digits of the current tick count, so 'Bis' becomes something like
        /// 'Bis123456'.
        /// </summary>
        private static string Name(string praefix)
        {
            return praefix + DateTime.Now.Ticks % 1000000;
        }

        private static Rechnung[] Rechnungen(int schuelerID)
        {
            // One student's invoices with services and payments loaded eagerly, oldest first, so
            // index 0 is the first invoice created.
            using (var context = Rechnungsdaten.Context(fahrschule))
                return context.Rechnung.Include("Leistungen").Include("Zahlungen").Where(r => r.SchuelerID == schuelerID).OrderBy(r => r.RechnungID).ToArray();
        }

        [Fact]
        public void Rechnung_NurLeistungenBisDatum_FortlaufendeNummer_StornierteLeistungenNeuBerechnet()
        {
            // The second student's service is moved to the first student. That student then holds
            // a 119 service that a cutoff five days back includes and a 50 service it leaves out,
            // as the single overview row with 119 in column 8 shows.
            int schuelerID = Rechnungsdaten.Schueler(fahrschule, Name("Bis"), 10, null, 119, 19);
            int spaeterID = Rechnungsdaten.Schueler(fahrschule, Name("Spaet"), 1, null, 50, 19);
            using (var context = Rechnungsdaten.Context(fahrschule))
            {
                context.LeistungListe.Single(l => l.SchuelerID == spaeterID).SchuelerID = schuelerID;
                context.SaveChanges();
            }
            var rw = new Rw(fahrschule.Login);
            Assert.Equal(119m.ToString("c"), rw.moeglicheRechnungUebersicht(DateTime.Today.AddDays(-5), null, null, schuelerID, null, null).Single()[8]);
            Assert.Empty(rw.moeglicheRechnungUebersicht(DateTime.Today.AddDays(-5), 119, null, schuelerID, null, null));

            // Keys are 'SchuelerID_KlasseID', with -1 for no class limit. With the cutoff the
            // first invoice takes only the 119 service; without it the second takes the remaining
            // 50. The invoice numbers have five characters and follow each other.
            rw.rechnungAnlegen(new[] { schuelerID + "_-1" }, DateTime.Today.AddDays(-5), false, false, 0, false);
            rw.rechnungAnlegen(new[] { schuelerID + "_-1" }, null, false, false, 0, false);
            var rechnungen = Rechnungen(schuelerID);
            Assert.Equal(new[] { 119m, 50m }, rechnungen.Select(r => r.RechnungBetrag));
            Assert.Equal(5, rechnungen[0].RechnungNr.Length);
            Assert.Equal(long.Parse(rechnungen[0].RechnungNr) + 1, long.Parse(rechnungen[1].RechnungNr));

            // Once everything is billed, a third call throws. Changing the cancellation reason of
            // an invoice that is not cancelled throws as well.
            var fehler = Assert.Throws<Exception>(() => rw.rechnungAnlegen(new[] { schuelerID + "_-1" }, null, false, false, 0, false));
            Assert.Contains("keine Leistungen, die noch berechnet werden können", fehler.Message);
            Assert.Contains("ist nicht storniert", Assert.Throws<Exception>(() => rw.Stornierungsgrundaendern(rechnungen[0].RechnungID, "x")).Message);

            // Cancelling the first invoice makes its 119 service billable again, so a new invoice
            // for 119 follows.
            rw.stornieren(rechnungen[0].RechnungID, "Falscher Betrag");
            rw.rechnungAnlegen(new[] { schuelerID + "_-1" }, null, false, false, 0, false);
            Assert.Equal(119m, Rechnungen(schuelerID).Last().RechnungBetrag);
        }

        [Fact]
        public void Teilrechnung_NurLeistungenDerKlasse()
        {
            int klasseID;
            using (var context = Rechnungsdaten.Context(fahrschule))
            {
                var klasse = context.Fuehrerscheinklasse.Add(new Fuehrerscheinklasse { KlassenBezeichnung = "B" });
                context.SaveChanges();
                klasseID = klasse.KlasseID;
            }
            int schuelerID = Rechnungsdaten.Schueler(fahrschule, Name("Teil"), 3, klasseID, 119, 19);
            int ohneKlasseID = Rechnungsdaten.Schueler(fahrschule, Name("Ohne"), 3, null, 30, 19);
            using (var context = Rechnungsdaten.Context(fahrschule))
            {
                context.LeistungListe.Single(l => l.SchuelerID == ohneKlasseID).SchuelerID = schuelerID;
                context.SaveChanges();
            }
            var rw = new Rw(fahrschule.Login);
            // The partial-invoice overview offers the class B key and '_-1' for the service
            // without class.
            Assert.Equal(new HashSet<string> { schuelerID + "_" + klasseID, schuelerID + "_-1" },
                new HashSet<string>(rw.moeglicheTeilrechnungUebersicht(null, null, null, schuelerID, null, null).Select(z => z[0])));

            // The last argument asks for a partial invoice: only the 119 class service is billed,
            // and the '_-1' key stays open.
            rw.rechnungAnlegen(new[] { schuelerID + "_" + klasseID }, null, false, false, 0, false, true);
            Assert.Equal(119m, Rechnungen(schuelerID).Single().RechnungBetrag);
            Assert.Equal(schuelerID + "_-1", rw.moeglicheTeilrechnungUebersicht(null, null, null, schuelerID, null, null).Single()[0]);
        }

        [Fact]
        public void ZahlungenZuordnen_MitMwStAnteil()
        {
            int schuelerID = Rechnungsdaten.Schueler(fahrschule, Name("Zahlt"), 3, null, 238, 19);
            using (var context = Rechnungsdaten.Context(fahrschule))
            {
                context.Buchung.Add(new Buchung { Vorgang = Vorgang.EingangVonSchüler, SchuelerID = schuelerID, Datum = DateTime.Today, EingabeDatum = DateTime.Now, SollBetrag = 119, HabenBetrag = 119 });
                context.SaveChanges();
            }
            // A payment of 119 from the student already exists. With true as third argument, the
            // 238 invoice records it as paid, and its VAT share is 119 × 19 / 119 = 19.
            new Rw(fahrschule.Login).rechnungAnlegen(new[] { schuelerID + "_-1" }, null, true, false, 0, false);
            var rechnung = Rechnungen(schuelerID).Single();
            Assert.Equal(119m, rechnung.BereitsGezahlt);
            Assert.Equal(19m, rechnung.Zahlungen.Single().MwStBetrag);
        }

        [Fact]
        public void MahnungenAutomatisch_SteigenBisStufeDrei_AbgeschaltetMinusZwei()
        {
            Rechnungsdaten.Einstellungen(fahrschule, false);
            var mahnungen = new Mahnungen(fahrschule.Login);
            int neu, aktualisiert;
            Assert.Equal(-2, mahnungen.MahnungenAutomatischErstellen(out neu, out aktualisiert));

            Rechnungsdaten.Einstellungen(fahrschule, true);
            int schuelerID = Rechnungsdaten.Schueler(fahrschule, Name("Mahn"), 50, null, 119, 19);
            // Each run returns 1 and leaves exactly one non-cancelled dunning letter for the
            // student. Its level rises 1, 2, 3 and stays at 3 on the fourth run, and its fee is
            // what Mahngebuehr gives for that level.
            foreach (int stufe in new[] { 1, 2, 3, 3 })
            {
                Assert.Equal(1, mahnungen.MahnungenAutomatischErstellen(out neu, out aktualisiert));
                using (var context = Rechnungsdaten.Context(fahrschule))
                {
                    var aktiv = context.Mahnung.Where(m => m.SchuelerID == schuelerID && !m.Storniert).ToList();
                    Assert.Equal(stufe, aktiv.Single().Nr);
                    Assert.Equal(mahnungen.Mahngebuehr(stufe), aktiv.Single().Gebuehr);
                }
            }
            Assert.Equal(10m, mahnungen.Mahngebuehr(2));
        }

        [Fact]
        public void GutscheinEinloesen_BuchtNettoUndMwSt_ZweitesMalAbgewiesen()
        {
            Rechnungsdaten.Einstellungen(fahrschule, false);
            int mwStID = Rechnungsdaten.MwSt(fahrschule, 19);
            int schuelerID = Rechnungsdaten.Schueler(fahrschule, Name("Gut"), 1, null);
            var gutscheine = new Gutscheine(fahrschule.Login);
            var gutschein = new Gutschein { GutscheinNr = gutscheine.getNaechsteNr(), Datum = DateTime.Today, Fuer = "Jemand", Betrag = 50 };
            gutscheine.gutscheinAnlegen(gutschein);

            Assert.True(gutscheine.gutscheinEinloesen(gutschein.GutscheinID, schuelerID, mwStID, DateTime.Today));
            using (var context = Rechnungsdaten.Context(fahrschule))
            {
                var buchung = context.Gutschein.Include("BuchungEinloesung").Single(g => g.GutscheinID == gutschein.GutscheinID).BuchungEinloesung;
                // A 50 voucher at 19% is booked as 50 debit, 42.02 net credit and 7.98 VAT: 50 /
                // 1.19 = 42.0168, rounded to 42.02, and 50 - 42.02 = 7.98.
                Assert.Equal(new decimal?[] { 50m, 42.02m, 7.98m }, new[] { buchung.SollBetrag, buchung.HabenBetrag, buchung.UstBetrag });
            }
            // A second redemption throws with this message, while an unknown voucher ID returns
            // false.
            Assert.Equal("Der Gutschein wurde bereits eingelöst", Assert.Throws<Exception>(() => gutscheine.gutscheinEinloesen(gutschein.GutscheinID, schuelerID, mwStID, DateTime.Today)).Message);
            Assert.False(gutscheine.gutscheinEinloesen(-1, schuelerID, mwStID, DateTime.Today));
        }
    }
}
