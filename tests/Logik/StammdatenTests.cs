/*
 * Tests the rules behind the master data jobs: creating instructors, restoring standard classes
 * and topics, merging same-named classes, and account pick lists. Each test logs in to a new
 * school and drives the logic classes. Where the logic returns no suitable view, it then checks
 * the stored rows through a context opened directly on that school. Tests that write rows directly
 * save them before the logic class that reads them is created.
 */
using System;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik;
using lorleRix.Logik.Fahrzeuge;
using lorleRix.Logik.FuehrerscheinKlassen;
using lorleRix.Logik.Konten;
using lorleRix.Logik.Standardwerte;
using Xunit;
using Fahrschule = lorleRix.Tests.Web.Fahrschule;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules the master data jobs rest on, through the project's classes, on the school of
    /// the test run (Fahrschule.Neu).
    /// </summary>
    public class StammdatenTests
    {
        /// <summary>
        /// Splits the login with the project's parser and opens a context on the two parts. The
        /// tests use it to check rows the logic classes do not return.
        /// </summary>
        private static FahrschulContext Datenbank(string login)
        {
            string[] teile = LogikBase.ParseBenutzer(login);
            return new FahrschulContext(teile[0], teile[1]);
        }

        [Fact]
        public void FahrlehrerAnlegen_AktiverFahrlehrerNurMitLizenz()
        {
            using (var logik = new lorleRix.Logik.Fahrlehrer.Fahrlehrer(Fahrschule.Neu().Login))
            {
                // Builds an instructor with the next free number. Only the name and the flag for
                // being an active driving instructor vary between calls.
                Func<string, bool, DatenVertrag.Fahrlehrer> neu = (name, istFahrlehrer) => new DatenVertrag.Fahrlehrer
                {
                    FahrlehrerNr = logik.getNaechsteNr(), FahrlehrerCode = "L", Anrede = "Herr", Vorname = "Max", Name = name, Strasse = "Weg 1",
                    Plz = "12345", Ort = "Musterstadt", Staatsangehoerigkeit = "Deutsch", Ist_Fahrlehrer = istFahrlehrer
                };
                // A new school has no licence code, so creating an active instructor fails with
                // this message and saves nothing.
                Assert.Equal("Kein Lizenzcode gefunden!", Assert.Throws<Exception>(() => logik.fahrlehrerAnlegen(neu("Lizenzlos", true))).Message);
                Assert.True(logik.fahrlehrerAnlegen(neu("Buero", false)));
                // Column 1 of each overview row holds the instructor's name.
                var namen = logik.GetUebersicht(AktivInaktiv.Aktiv).Select(z => z[1]).ToList();
                Assert.Contains("Buero", namen);
                Assert.DoesNotContain("Lizenzlos", namen);
            }
        }

        [Fact]
        public void StandardWiederherstellen_ErgaenztNurFehlendeKlassenThemenUndZuordnungen()
        {
            string login = Fahrschule.Neu().Login;
            using (var standard = new Standardwerte(login))
            using (var klassen = new FuehrerscheinKlassen(login))
            {
                // The first call brings the school to the full standard set, so later counts
                // depend only on the deletion below.
                standard.StandardThemenUeThemenUndKlassenWiederherstellen();
                klassen.fuehrerscheinklasseLoeschen(klassen.getAlle().Single(k => k.Value == "BE").Key);
                // Restoring after deleting BE adds more than one row: the class itself and at
                // least its topic assignments. A third call finds nothing missing and returns 0.
                Assert.True(standard.StandardThemenUeThemenUndKlassenWiederherstellen() > 1);
                Assert.Equal(0, standard.StandardThemenUeThemenUndKlassenWiederherstellen());

                // BE is looked up again because restoring created a new class with a new key.
                int be = klassen.getAlle().Single(k => k.Value == "BE").Key;
                using (var db = Datenbank(login))
                {
                    // Repeated restores leave exactly one undeleted copy of a standard topic.
                    Assert.Equal(1, db.Thema.Count(t => t.ThemaName == "Risikofaktor Mensch" && !t.Geloescht));
                    Assert.True(db.ThemaKlassenzuordnung.Any(z => z.KlasseID == be));
                }
            }
        }

        [Fact]
        public void Fuehrerscheinklassenzusammenfuehren_LegtGleichnamigeZusammen()
        {
            string login = Fahrschule.Neu().Login;
            using (var klassen = new FuehrerscheinKlassen(login))
            using (var fahrzeuge = new Fahrzeuge(login))
            {
                foreach (string name in new[] { "Doppelt", "Doppelt", "Einzeln" })
                    klassen.fuehrerscheinklasseAnlegen(new Fuehrerscheinklasse { KlassenBezeichnung = name, Aktuell = true });
                var alle = klassen.getAlle().ToList();
                // Sorted keys make doppelt[0] the older of the two same-named classes, which the
                // merge below is expected to keep.
                int[] doppelt = alle.Where(k => k.Value == "Doppelt").Select(k => k.Key).OrderBy(k => k).ToArray();
                // The combined class is built from the newer duplicate, so the merge must move its
                // base-class link over to the older one.
                klassen.fuehrerscheinklasseAnlegenAusIDs(new[] { doppelt[1], alle.Single(k => k.Value == "Einzeln").Key });
                // The vehicle is assigned to both duplicates, so merging has to collapse two
                // assignments into one.
                fahrzeuge.fahrzeugAnlegen(new Fahrzeug { FahrzeugNr = 99, Kennzeichen = "DO-PP 1", KlassenzuordnungIDs = doppelt.ToList() });

                Assert.True(new Standardwerte(login).Fuehrerscheinklassenzusammenfuehren() >= 1);

                // Only the lower key remains under that name.
                Assert.Equal(new[] { doppelt[0] }, klassen.getAlle().Where(k => k.Value == "Doppelt").Select(k => k.Key));
                using (var db = Datenbank(login))
                {
                    // Single fails if both assignments survive; the one left points at the kept
                    // class.
                    Assert.Equal(doppelt[0], db.FahrzeugKlassenzuordnung.Single(z => z.Fahrzeug.Kennzeichen == "DO-PP 1").KlasseID);
                    // The combined class name may list its parts in either order, so both forms
                    // are matched.
                    var mehrfach = db.Fuehrerscheinklasse.Include("MehrfachklassenGrundklassen").Single(k => k.KlassenBezeichnung.StartsWith("Doppelt + ") || k.KlassenBezeichnung.EndsWith(" + Doppelt"));
                    Assert.Contains(doppelt[0], mehrfach.MehrfachklassenGrundklassen.Select(k => k.KlasseID));
                    Assert.DoesNotContain(doppelt[1], mehrfach.MehrfachklassenGrundklassen.Select(k => k.KlasseID));
                }
            }
        }

        [Fact]
        public void Konten_AuswahllistenNachKontoart()
        {
            string login = Fahrschule.Neu().Login;
            using (var db = Datenbank(login))
            {
                // Five accounts are saved directly: one active and one inactive revenue account,
                // and one account each of the input tax, output tax and bank/cash kinds.
                db.Konto.AddRange(new[]
                {
                    new Konto { KontoNr = 8400, KontoName = "Erloese", Kontoart = Kontoart.Ertraege, Ertragskonto = true },
                    new Konto { KontoNr = 8401, KontoName = "Erloese alt", Kontoart = Kontoart.Ertraege, Ertragskonto = true, Inaktiv = true },
                    new Konto { KontoNr = 1545, KontoName = "Vorsteuer", Kontoart = Kontoart.Aufwendungen },
                    new Konto { KontoNr = 1770, KontoName = "Umsatzsteuer", Kontoart = Kontoart.Umsatzsteuer },
                    new Konto { KontoNr = 1000, KontoName = "Kasse", Kontoart = Kontoart.BankKasse }
                });
                db.SaveChanges();
            }
            using (var konten = new Konten(login))
            {
                // Each pick list entry reads "number - name".
                var erloes = konten.getErloesAuswahlListe().Select(k => k.Value).ToList();
                var vst = konten.getVstKontoAuswahlListe().Select(k => k.Value).ToList();
                var ust = konten.getUstKontoAuswahlListe().Select(k => k.Value).ToList();
                Assert.Contains("8400 - Erloese", erloes);
                Assert.Contains("1545 - Vorsteuer", vst);
                Assert.Contains("1770 - Umsatzsteuer", ust);
                // The inactive revenue account and the cash account must appear in none of the
                // three lists.
                Assert.Empty(erloes.Concat(vst).Concat(ust).Where(k => k == "8401 - Erloese alt" || k == "1000 - Kasse"));
                Assert.DoesNotContain("1770 - Umsatzsteuer", vst);
                // Each list holds only its own kind: output tax stays out of the input tax list,
                // and input tax stays out of output tax and revenue.
                Assert.DoesNotContain("1545 - Vorsteuer", ust.Concat(erloes));
            }
        }
    }
}
