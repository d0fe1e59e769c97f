/*
 * Tests the per-table importers by feeding them hand-built DataRows into a real school database,
 * in the same way the full import does. Importieren runs each row through ImportDataRow and
 * DoCommit, and collects each row's exception or null in row order. All importers in one test
 * share a single ImportIDZuordnungen, which maps old keys to new IDs. So classes must be imported
 * before the rows that refer to them, and a test then looks the new IDs up in that map. Zeile
 * builds each row with typed columns; columns that are listed without a value hold DBNull, so the
 * importers' defaults for missing data can be tested.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Import;
using lorleRix.Tests.Web;
using Daten = lorleRix.Import.Daten;
using Xunit;

namespace lorleRix.Tests.Import
{
    /// <summary>
    /// The table importers of lorleRix.Import.Daten on rows as the OLE DB adapter fills them from
    /// the old Access tables, into the database of a school registered for these tests; only
    /// reading the Access file (GetDataSet) needs Jet.
    /// </summary>
    public class TabellenImportTests
    {
        /// <summary>
        /// The school is registered on first use and then shared by every test in the class for the
        /// rest of the run, so data from earlier tests stays in its database.
        /// </summary>
        private static readonly Lazy<Fahrschule> schule = new Lazy<Fahrschule>(() => Fahrschule.Registrieren("admin"));

        /// <summary>
        /// xUnit creates a new class instance for each test, so each test starts with an empty key
        /// map while the database is shared.
        /// </summary>
        private readonly ImportIDZuordnungen idz = new ImportIDZuordnungen();

        /// <summary>Imports the rows as Import.Importieren does and returns what each row threw.</summary>
        private List<Exception> Importieren(Daten.BaseImport imp, params DataRow[] zeilen)
        {
            // Each position in the list matches the row at the same index; a null entry means that
            // row imported and committed without an error.
            var fehler = new List<Exception>();
            using (var fc = Kontext())
            {
                // Turns off Entity Framework's validation on save, so only the importer and the
                // database decide whether a row is accepted.
                fc.Configuration.ValidateOnSaveEnabled = false;
                // Each row is committed on its own. A failing row therefore does not undo the rows
                // before it, but whatever it saved before throwing stays saved.
                foreach (var r in zeilen)
                    try { imp.ImportDataRow(r, fc); imp.DoCommit(fc); fehler.Add(null); }
                    catch (Exception ex) { fehler.Add(ex); }
            }
            return fehler;
        }

        private static FahrschulContext Kontext()
        {
            // Each call opens a new context, so the checks read what was committed, not entities
            // cached from the import.
            return new FahrschulContext("admin", schule.Value.Name);
        }

        /// <summary>A row of a table with these columns; a column left null holds DBNull.</summary>
        private static DataRow Zeile(Dictionary<string, object> werte, params string[] leer)
        {
            var t = new DataTable();
            foreach (var w in werte)
                t.Columns.Add(w.Key, w.Value is DBNull ? typeof(object) : w.Value.GetType());
            foreach (var s in leer)
                t.Columns.Add(s, typeof(object));
            var r = t.NewRow();
            foreach (var w in werte)
                r[w.Key] = w.Value;
            // The row is added to its table before it is returned.
            t.Rows.Add(r);
            return r;
        }

        /// <summary>
        /// Only the name "B" is marked as the standard class, and any name ending in "E" is marked
        /// as trailer-dependent. For example, "BE" gives trailer-dependent and not standard.
        /// </summary>
        private static DataRow KlasseZeile(int key, string name)
        {
            return Zeile(new Dictionary<string, object>
            {
                ["KlasseKey"] = key, ["KlassenBezeichnung"] = name, ["aktuell"] = true, ["gelöscht"] = false, ["Ist_EU_Klasse"] = true,
                ["Ist_Alt_Klasse"] = false, ["Ist_Standardklasse"] = name == "B", ["Ist_Anhängerabhängig"] = name.EndsWith("E"),
                ["Ist_Begleitfahrzeugabhängig"] = false
            }, "Prüfungsdauer");
        }

        [Fact]
        public void Fuehrerscheinklassen_WerdenZugeordnet_MehrfachklasseNurMitBekanntenKlassen()
        {
            var fehler = Importieren(new Daten.Fuehrerscheinklasse(idz, null), KlasseZeile(11, "B"), KlasseZeile(12, "BE"), KlasseZeile(13, "B/BE"), KlasseZeile(11, "B doppelt"));
            // The row is saved before its key is mapped, so a key imported twice leaves the row
            // in the database and the mapping of the first one.
            Assert.Equal(new[] { null, null, null, typeof(ArgumentException) }, fehler.Select(e => e?.GetType()));
            // Builds a row that links a multi-class key to one single-class key.
            Func<int, int, DataRow> zuordnung = (m, e) => Zeile(new Dictionary<string, object> { ["MehrfachklasseKey"] = m, ["EinzelklasseKey"] = e });
            // All three links succeed, including key 99, which was never imported. The check of
            // the base classes below shows that such an unknown key is simply left out.
            Assert.All(Importieren(new Daten.Mehrfachklassenzuordnung(idz, null), zuordnung(13, 11), zuordnung(13, 12), zuordnung(13, 99)), Assert.Null);

            using (var fc = Kontext())
            {
                // The new ID is found through the mapping of the old key 11, which is the first
                // "B" row, not the duplicate.
                var b = fc.Fuehrerscheinklasse.Find(idz.Fuehrerscheinklasse[11]);
                Assert.Equal("B", b.KlassenBezeichnung);
                Assert.True(b.Ist_Standardklasse && b.Aktuell && !b.Ist_Anhaengerabhaengig);
                Assert.Null(b.Pruefungsdauer);
                Assert.True(fc.Fuehrerscheinklasse.Find(idz.Fuehrerscheinklasse[12]).Ist_Anhaengerabhaengig);
                Assert.Single(fc.Fuehrerscheinklasse.Where(k => k.KlassenBezeichnung == "B doppelt"));
                int mehrfach = idz.Fuehrerscheinklasse[13];
                // Include loads the link collection in the same query, because the context is
                // read-only here after its creation.
                var grundklassen = fc.Fuehrerscheinklasse.Include("MehrfachklassenGrundklassen").Single(k => k.KlasseID == mehrfach).MehrfachklassenGrundklassen;
                Assert.Equal(new[] { "B", "BE" }, grundklassen.Select(k => k.KlassenBezeichnung).OrderBy(n => n));
            }
        }

        /// <summary>
        /// The key is typed object so that a test can pass DBNull. The VAT key 5 is never imported,
        /// and KontoKey and LeistungFarbe are left as DBNull.
        /// </summary>
        private static DataRow LeistungZeile(object key, string standard, bool pruefung)
        {
            return Zeile(new Dictionary<string, object>
            {
                ["LeistungsNr"] = 100, ["LeistungsName"] = "Leistung " + standard, ["Klassenbezogen"] = true, ["Doppelklassenbezogen"] = false,
                ["Zeitabhängig"] = true, ["Standardleistung"] = standard != null, ["Gesetzlich"] = false, ["Fahrzeugabhängig"] = true,
                ["Schülerabhängig"] = true, ["Lehrerabhängig"] = true, ["gesonderte Abrechnung"] = false, ["StandardleistungName"] = (object)standard ?? DBNull.Value,
                ["Prüfung"] = pruefung, ["gelöscht"] = false, ["LeistungNameKurz"] = "L", ["ist_anhängerabhängig"] = false, ["MwStKey"] = 5,
                ["LeistungsKey"] = key
            }, "KontoKey", "LeistungFarbe");
        }

        [Fact]
        public void Leistungen_StandardleistungUndPruefungsart_AusDemAltenNamen()
        {
            // The fifth row's key is DBNull. Reading it throws InvalidCastException.
            var fehler = Importieren(new Daten.Leistung(idz, null), LeistungZeile(21, "prüfungsfahrt", true), LeistungZeile(22, "theorieprüfung", false),
                LeistungZeile(23, null, true), LeistungZeile(24, "Grundbetrag", false), LeistungZeile(DBNull.Value, "nachtfahrt", false));
            // Only rows 21 to 24 get a mapping, which is why the map count is checked as 4 below.
            // The fifth row is still saved: exactly one service named "Leistung nachtfahrt"
            // exists.
            Assert.Equal(new[] { null, null, null, null, typeof(InvalidCastException) }, fehler.Select(e => e?.GetType()));

            using (var fc = Kontext())
            {
                Func<int, Leistung> leistung = key => fc.Leistung.Find(idz.Leistung[key]);
                // Row 21, "prüfungsfahrt", becomes the exam fee with a practical exam and no
                // theory exam.
                Assert.Equal(new object[] { StandardLeistung.Pruefungsgebuehr, true, false }, new object[] { leistung(21).Standardleistung, leistung(21).Praxispruefung, leistung(21).Theoriepruefung });
                // Row 22, "theorieprüfung", becomes the theory exam fee and a theory exam, even
                // though its Prüfung column is false. The exam type therefore comes from the name.
                Assert.Equal(new object[] { StandardLeistung.Theoriepruefungsgebuehr, false, true }, new object[] { leistung(22).Standardleistung, leistung(22).Praxispruefung, leistung(22).Theoriepruefung });
                // "Prüfung" alone means a theory exam; a name in other casing is no standard service.
                Assert.Equal(new object[] { StandardLeistung.KeineStandardleistung, false, true }, new object[] { leistung(23).Standardleistung, leistung(23).Praxispruefung, leistung(23).Theoriepruefung });
                Assert.Equal(StandardLeistung.KeineStandardleistung, leistung(24).Standardleistung);
                // An old key with no mapping (the VAT rate 5 was not imported) becomes null.
                Assert.Null(leistung(21).MwStID);
                // The plain bool columns are copied: Zeitabhängig true becomes ZeitAbhaengig, and
                // "gesonderte Abrechnung" false becomes GesonderteAbrechnung.
                Assert.True(leistung(21).ZeitAbhaengig && !leistung(21).GesonderteAbrechnung);
                Assert.Equal(4, idz.Leistung.Count);
                Assert.Single(fc.Leistung.Where(l => l.LeistungName == "Leistung nachtfahrt"));
            }
        }

        /// <summary>
        /// Columns the importer reads but these tests leave empty. Splitting on spaces gives one
        /// column name per word, and each column holds DBNull.
        /// </summary>
        private static readonly string[] Schuelerspalten = ("FilialKey SchülerCode Straße TelefonNrBemerkung1 TelefonNr2 TelefonNrBemerkung2 SVAListenNr SVADatum " +
            "VorhandeneKlasse2 AusstellungsdatumKlasse2 ListenNr2 AusstellendesAmt2 VorhandeneKlasse3 AusstellungsdatumKlasse3 ListenNr3 AusstellendesAmt3 " +
            "PersonalausweisNr PersonalausweisDatum PersonalausweisBehörde KopiePersonalausweisDatum EinverständniserklärungDatum SehtestDatum LichtbildDatum " +
            "amtlicheBedingungenDatum ErsteHilfeDatum ärztlicheUntersuchungDatum SVAGebührenDatum PapiereSVADatum PapiereSVAzurückDatum Geburtsdatum Geburtsort " +
            "Geburtsname Staatsangehörigkeit Beruf Arbeitgeber Körperbehinderung Bemerkungen StammfahrlehrerKey PreislisteKey PreisbindungBis BemerkungenIntern " +
            "ZahlungsbedingungKey NachschulungsKey Punkte Aktenzeichen Teilnahmegrund LetzteTeilnahmebescheinigung AnordnendeBehörde AnordnungVom HKStraße HKPlz " +
            "HKOrt HKBemerkungTel HKFaxNr HKBemerkungFax").Split(' ');

        /// <summary>
        /// The registration date uses year 1 to reach the clamp to 1753. Only VorhandeneKlasse1 is
        /// filled, and only one phone number and one e-mail address are given.
        /// </summary>
        private static DataRow SchuelerZeile(int key, int anrede, int klasse)
        {
            var werte = new Dictionary<string, object>
            {
                ["SchülerKey"] = key, ["SchülerNr"] = "S" + key, ["Name"] = "Muster", ["Vorname"] = "Max", ["AnredeKey"] = anrede, ["Plz"] = "12345",
                ["Ort"] = "Musterstadt", ["TelefonNr1"] = "0123 4567", ["EMailadresse"] = "max@example.org", ["Anmeldedatum"] = new DateTime(1, 3, 15),
                ["Ausbildungsstatus"] = (byte)1, ["AntragsartKey"] = (byte)2, ["BeantragteKlasse"] = klasse, ["Familienstand"] = (byte)1,
                ["VorhandeneKlasse1"] = "AM", ["AusstellungsdatumKlasse1"] = new DateTime(2015, 6, 1), ["ListenNr1"] = "L1", ["AusstellendesAmt1"] = "Musterstadt",
                ["HKFahrschule"] = "Fahrschule Alt", ["HKTelefonNr"] = "0987 654"
            };
            // Each of these bool columns is false except Sehtest, so the test can tell which flags
            // were copied.
            foreach (var b in "BF17 KopiePersonalausweis Einverständniserklärung Sehtest Lichtbild amtlicheBedingungen ErsteHilfe ärztlicheUntersuchung SVAGebühren PapiereSVA PapiereSVAzurück Sehhilfen gelöscht Fahrerlaubnisvorhanden bisherigeTeilnahme".Split(' '))
                werte[b] = b == "Sehtest";
            return Zeile(werte, Schuelerspalten);
        }

        [Fact]
        public void Schueler_MitKontaktenKlassenUndVorherigerFahrschule_UnbekannteAnredeBrichtAb()
        {
            // The class is imported first so that BeantragteKlasse 31 can be mapped to its new ID.
            Importieren(new Daten.Fuehrerscheinklasse(idz, null), KlasseZeile(31, "B"));
            // Salutation key 2 is known; key 4 is not.
            var fehler = Importieren(new Daten.Schueler(idz, null), SchuelerZeile(41, 2, 31), SchuelerZeile(42, 4, 31));
            Assert.Null(fehler[0]);
            Assert.Equal("Unbekannte Anrede: 4", fehler[1].Message);
            // The failing row gets no key mapping, and the check of "S42" below shows it is not
            // saved either. So the salutation is checked before the save.
            Assert.False(idz.Schueler.ContainsKey(42));

            using (var fc = Kontext())
            {
                int id = idz.Schueler[41];
                var s = fc.Schueler.Include("KontaktListe").Include("VorhandeneKlassen").Include("Fahrschulwechsel.HKKontakt").Single(x => x.SchuelerID == id);
                // Worked defaults: key 2 becomes "Frau"; SchülerCode DBNull becomes "0000";
                // Staatsangehörigkeit DBNull becomes "Deutsch"; Geburtsdatum DBNull becomes 1
                // January 1900.
                Assert.Equal(new object[] { "Frau", "Max", "S41", "0000", "Deutsch", new DateTime(1900, 1, 1) }, new object[] { s.Anrede, s.Vorname, s.SchuelerNr, s.SchuelerCode, s.Staatsangehoerigkeit, s.Geburtsdatum });
                // Years before 1753 do not fit SQL Server's datetime: the year becomes 1753.
                Assert.Equal(new DateTime(1753, 3, 15), s.Anmeldedatum);
                Assert.Equal(idz.Fuehrerscheinklasse[31], s.BeantragteKlassenID);
                Assert.Equal((Ausbildungsstatus)1, s.Ausbildungsstatus);
                Assert.True(s.Sehtest && !s.BF17);
                // Only the filled TelefonNr1 and EMailadresse become contacts, each with its
                // contact type. The list is sorted so the comparison does not depend on the order
                // of insertion.
                Assert.Equal(new[] { "0123 4567/" + (int)Kontaktart.Telefon, "max@example.org/" + (int)Kontaktart.Email }, s.KontaktListe.Select(k => k.KontaktWert + "/" + (int)k.KontaktArt).OrderBy(k => k));
                // VorhandeneKlasse2 and 3 are DBNull, so only class 1 is created.
                Assert.Equal("AM", s.VorhandeneKlassen.Single().Klasse);
                // The old school's name and phone number become one school change with one
                // contact.
                var wechsel = s.Fahrschulwechsel.Single();
                Assert.Equal("Fahrschule Alt", wechsel.HKFahrschule);
                Assert.Equal("0987 654", wechsel.HKKontakt.Single().KontaktWert);
                // FilialKey DBNull leaves the school assignment null.
                Assert.Null(s.FilialID);
                Assert.False(fc.Schueler.Any(x => x.SchuelerNr == "S42"));
            }
        }
    }
}
