/*
 * Checks master-data uniqueness and the restore-defaults routines through the logic classes. The
 * uniqueness test runs on the shared school from Fahrschule.Neu and uses number 90000 and the name
 * 'Regel' for accounts, services and categories. The restore tests each register a fresh school,
 * so data from other tests cannot change their counts. Each logic object is disposed when its
 * using block ends.
 */
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Ausbildungskontrolle;
using lorleRix.Logik.Buchhaltungskategorien;
using lorleRix.Logik.Konten;
using lorleRix.Logik.Leistungen;
using Xunit;
using Fahrschule = lorleRix.Tests.Web.Fahrschule;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules the master data jobs rest on, through the project's classes, on a school
    /// registered over HTTP.
    /// </summary>
    public class KatalogTests
    {
        [Fact]
        public void NummerOderName_UnterNichtGeloeschtenNurEinmal_GeloeschteGebenIhnFrei()
        {
            string login = Fahrschule.Neu().Login;
            using (var konten = new Konten(login))
            {
                var konto = new Konto { KontoNr = 90000, KontoName = "Regel" };
                // Account numbers are unique among non-deleted accounts. A second 90000 is refused
                // with false, but changing the account itself is accepted, since it is the row
                // already holding 90000. After deletion the number is free again.
                Assert.True(konten.kontoAnlegen(konto));
                Assert.False(konten.kontoAnlegen(new Konto { KontoNr = 90000, KontoName = "Zweites" }));
                Assert.True(konten.kontoAendern(konto));
                Assert.True(konten.kontoLoeschen(konto.KontoID));
                Assert.True(konten.kontoAnlegen(new Konto { KontoNr = 90000, KontoName = "Nachfolger" }));
                // Deleting an unknown ID returns false instead of throwing.
                Assert.False(konten.kontoLoeschen(-1));
            }
            using (var leistungen = new Leistungen(login))
            {
                var leistung = new Leistung { LeistungNr = 90000, LeistungName = "Regel" };
                Assert.True(leistungen.leistungAnlegen(leistung));
                // Changing another service (ID -1) to the number already held by 'Regel' returns
                // false.
                Assert.False(leistungen.leistungAendern(new Leistung { LeistungID = -1, LeistungNr = 90000, LeistungName = "Fremd" }));
                Assert.True(leistungen.leistungLoeschen(leistung.LeistungID));
            }
            using (var kategorien = new Buchhaltungskategorien(login))
            {
                Assert.True(kategorien.kategorieAnlegen(new Kategorie { KategorieName = "Regel" }));
                Assert.False(kategorien.kategorieAnlegen(new Kategorie { KategorieName = "Regel" }));
            }
        }

        [Fact]
        public void StandardKontenWiederherstellen_FuegtFehlendeHinzu_HoltGeloeschteZurueck_MwStNachNummer()
        {
            string login = Fahrschule.Registrieren("admin").Login;
            using (var mwst = new lorleRix.Logik.MwSt.MwSt(login))
                mwst.mwstAnlegen(new DatenVertrag.MwSt { MwStNr = 2, MwStSatz = 7 });
            // The 7% rate is created under MwStNr 2 before the default accounts are restored, and
            // the restored 'Kasse 7%' account must point at that rate.
            var standard = new lorleRix.Logik.Standardwerte.Standardwerte(login);
            standard.StandardKontenWiederherstellen();
            using (var konten = new Konten(login))
            {
                // kontoUebersicht filters by text and returns rows whose column 0 is the account
                // ID.
                var kasse = konten.kontoDetail(int.Parse(konten.kontoUebersicht("Kasse 7%").Single()[0]));
                Assert.Equal(7m, new lorleRix.Logik.MwSt.MwSt(login).mwstDetail(kasse.MwStID.Value).MwStSatz);
                konten.kontoLoeschen(kasse.KontoID);
                // After deleting the account, a second restore reports 1 and the overview again
                // holds exactly one 'Kasse 7%'.
                Assert.Equal(1, standard.StandardKontenWiederherstellen());
                Assert.Single(konten.kontoUebersicht("Kasse 7%"));
            }
        }

        [Fact]
        public void StandardRichtlinien_AusDerListe_NurMitKlasseUndStandardleistungDerSchule()
        {
            string login = Fahrschule.Registrieren("admin").Login;
            var standard = new lorleRix.Logik.Standardwerte.Standardwerte(login);
            standard.StandardThemenUeThemenUndKlassenWiederherstellen();
            using (var themen = new lorleRix.Logik.Uebungsthemen.Uebungsthemen(login))
                Assert.Equal("Grundstufe", themen.uebungsthemaUebersicht("", Leistungsstufe.Grundstufe, null).First(t => t[1] == "Einsteigen")[2]);

            using (var kontrolle = new Ausbildungskontrolle(login))
            {
                // Without the school's standard service for the practice entries every row is dropped.
                standard.StandardRichtlinienWiederherstellen();
                Assert.Empty(kontrolle.ausbildungsrichtlinieUebersicht(null, null, null, null));
                using (var leistungen = new Leistungen(login))
                    leistungen.leistungAnlegen(new Leistung { LeistungNr = 1, LeistungName = "Übungsstunde i.g.O.", Ist_Standardleistung = true, Standardleistung = StandardLeistung.UebungsstundeigO });
                standard.StandardRichtlinienWiederherstellen();
                var richtlinien = kontrolle.ausbildungsrichtlinieUebersicht(null, null, null, null);
                // Ordinal order puts 'B §31' before 'B196', because the space sorts below the
                // digits.
                Assert.Equal(new[] { "B §31", "B196", "B197" }, richtlinien.Select(r => r[2]).OrderBy(k => k, System.StringComparer.Ordinal));
                var b196 = kontrolle.ausbildungsrichtlinieDetail(int.Parse(richtlinien.Single(r => r[2] == "B196")[0]));
                // B196 holds 0 basic and 4 extension lessons, both with duration 90, and a single
                // practice entry of 10 × 45. Filtering by Umschreibung_31 leaves one guideline.
                Assert.Equal(new[] { 0, 90, 4, 90 }, new[] { b196.AnzahlGrundunterricht, b196.DauerGrundunterricht, b196.AnzahlErweiterungsunterricht, b196.DauerErweiterungsunterricht });
                Assert.Equal(new[] { 10, 45 }, new[] { b196.AusbildungsrichtliniePraxis.Single().Anzahl, b196.AusbildungsrichtliniePraxis.Single().Dauer });
                Assert.Single(kontrolle.ausbildungsrichtlinieUebersicht(null, Antragsart.Umschreibung_31, null, null));

                // Deleting a guideline takes its practice entries along: two guidelines remain,
                // and looking up B196's practice entry throws InvalidOperationException.
                kontrolle.ausbildungsrichtlinieLoeschen(b196.AusbildungsrichtlinieID);
                Assert.Equal(2, kontrolle.ausbildungsrichtlinieUebersicht(null, null, null, null).Length);
                Assert.Throws<System.InvalidOperationException>(() => kontrolle.ausbildungsrichtliniePraxisDetail(b196.AusbildungsrichtliniePraxis.Single().AusbildungsrichtliniePraxisID));
            }
        }
    }
}
