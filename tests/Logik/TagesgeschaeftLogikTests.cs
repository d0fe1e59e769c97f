/*
 * Tests the rules behind daily work on the shared school of the daily-work tests: overlapping
 * lessons, required fields, working time, double bookings, appointments, the vehicle log, diagram
 * cards, seminars and the student pick list. Login and the lookups for services, classes and VAT
 * come from the statically imported test helpers. Each test uses a day of its own, so rows left by
 * another test cannot collide. The logic objects are disposed at the end of each test.
 */
using System;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik;
using Xunit;
using static lorleRix.Tests.Web.Tagesgeschaeft;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// Rules the daily work rests on, through the project's classes in the school of the
    /// daily-work tests (instructor 1, students 1 to 3, vehicles 1 to 3). Each test keeps to a day
    /// of its own.
    /// </summary>
    public class TagesgeschaeftLogikTests
    {
        /// <summary>
        /// Builds a practice lesson for the given day, start and minutes, taught by instructor 1.
        /// It defaults to student 1 in vehicle 2. The class is the one the helper finds for that
        /// student, and the VAT entry is the one for rate 19.
        /// </summary>
        private static LeistungListe Fahrstunde(DateTime tag, string anfang, int dauer, int schuelerID = 1, int fahrzeugID = 2)
        {
            return new LeistungListe
            {
                LeistungID = Leistung(StandardLeistung.UebungsstundeigO), Datum = tag, Anfangszeit = TimeSpan.Parse(anfang), Dauer = dauer,
                SchuelerID = schuelerID, KlasseID = Klasse(schuelerID), FahrlehrerID = 1, FahrzeugID = fahrzeugID, Preis = 45, MwStID = MwSt(19)
            };
        }

        /// <summary>
        /// Opens a context on the shared school by splitting the login, as the logic classes do.
        /// </summary>
        private static FahrschulContext Kontext()
        {
            string[] teile = LogikBase.ParseBenutzer(Login);
            return new FahrschulContext(teile[0], teile[1]);
        }

        [Fact]
        public void Leistungserfassung_Zeitueberschneidung_NurBeiUeberlappung()
        {
            var tag = new DateTime(2025, 4, 1);
            using (var l = new lorleRix.Logik.Leistungserfassung.Leistungserfassung(Login))
            {
                // The first lesson runs 09:00 to 09:45 and uses instructor 1.
                l.anlegen(Fahrstunde(tag, "09:00", 45));
                // Another student and vehicle are used, so the two lessons share only the
                // instructor. A start at 09:30 lies inside the first lesson and yields one
                // conflict.
                Assert.Single(l.Zeitueberschneidungenpruefen(Fahrstunde(tag, "09:30", 45, 2, 1)));
                // A start at 09:45 begins exactly where the first lesson ends, so it does not
                // count as an overlap.
                Assert.Empty(l.Zeitueberschneidungenpruefen(Fahrstunde(tag, "09:45", 45, 2, 1)));
            }
        }

        [Theory]
        [InlineData("MwStID", "Bitte wählen Sie die MwSt aus!")]
        [InlineData("Dauer", "Bitte geben Sie Anfangszeit und Dauer an!")]
        [InlineData("FahrlehrerID", "Bitte wählen Sie einen Fahrlehrer aus!")]
        public void Leistungserfassung_Pflichtfelder_NachDerLeistung(string feld, string meldung)
        {
            // Each case blanks one field of an otherwise complete lesson. A zero key or a null
            // duration counts as missing, and the message names the field.
            var leistung = Fahrstunde(new DateTime(2025, 4, 2), "09:00", 45);
            if (feld == "MwStID") leistung.MwStID = 0;
            if (feld == "Dauer") leistung.Dauer = null;
            if (feld == "FahrlehrerID") leistung.FahrlehrerID = 0;
            using (var l = new lorleRix.Logik.Leistungserfassung.Leistungserfassung(Login))
                Assert.Equal(meldung, Assert.Throws<Exception>(() => l.validateInput(leistung)).Message);
        }

        [Fact]
        public void Leistungserfassung_ArbeitszeitUeberschritten_MeldetUndSpeichert()
        {
            var tag = new DateTime(2025, 4, 3);
            using (var l = new lorleRix.Logik.Leistungserfassung.Leistungserfassung(Login))
            {
                // 480 minutes from 07:00 fill the instructor's day.
                l.anlegen(Fahrstunde(tag, "07:00", 480));
                var zuviel = Fahrstunde(tag, "15:00", 30, 2, 1);
                // The extra 30 minutes bring the day to 510 minutes, and the logic reports them as
                // 15 minutes over.
                var fehler = Assert.Throws<Exception>(() => l.anlegen(zuviel));
                // The date is formatted with ToShortDateString so the expected text follows the
                // current culture.
                Assert.Equal("Die zulässige maximale Arbeitszeit am " + tag.ToShortDateString() + " für praktische Leistungen wird um 15 Minuten überschritten!", fehler.Message);
                // Although anlegen throws, the entry is stored and has its ID, so detail can read
                // back its 30 minutes.
                Assert.Equal(30, l.detail(zuviel.LeistungListeID).Dauer);
            }
        }

        [Fact]
        public void Leistungserfassung_Doppelbuchung_GleicheStandardleistungAmSelbenTag()
        {
            var tag = new DateTime(2025, 4, 4);
            var grundbetrag = new LeistungListe { LeistungID = Leistung(StandardLeistung.Grundbetrag), Datum = tag, SchuelerID = 3, KlasseID = Klasse(3), Preis = 100, MwStID = MwSt(19) };
            using (var l = new lorleRix.Logik.Leistungserfassung.Leistungserfassung(Login))
            {
                // Before anything is booked, the base fee has no duplicate.
                Assert.Empty(l.Doppelbuchungpruefen(grundbetrag));
                l.anlegen(grundbetrag);
                // The same service, student, class and day is reported once. The same booking on
                // the next day is not.
                Assert.Single(l.Doppelbuchungpruefen(new LeistungListe { LeistungID = grundbetrag.LeistungID, Datum = tag, SchuelerID = 3, KlasseID = grundbetrag.KlasseID }));
                Assert.Empty(l.Doppelbuchungpruefen(new LeistungListe { LeistungID = grundbetrag.LeistungID, Datum = tag.AddDays(1), SchuelerID = 3, KlasseID = grundbetrag.KlasseID }));
            }
        }

        [Fact]
        public void Terminplaner_Ueberschneidung_JeSchuelerUndFahrzeug()
        {
            var tag = new DateTime(2025, 4, 7);
            using (var t = new lorleRix.Logik.Terminplaner.Terminplaner(Login))
            {
                // Appointment A holds student 2 and vehicle 1 from 10:00 to 11:00.
                Assert.Equal(1, t.terminAnlegen(new Terminplaner { TerminTitel = "A", Datum = tag, ZeitVon = TimeSpan.Parse("10:00"), ZeitBis = TimeSpan.Parse("11:00"), SchuelerID = 2, FahrzeugID = 1 }));
                var neu = new Terminplaner { TerminTitel = "B", Datum = tag, ZeitVon = TimeSpan.Parse("10:30"), ZeitBis = TimeSpan.Parse("11:30"), SchuelerID = 2, FahrzeugID = 2 };
                // B shares student 2 but uses vehicle 2, so only the student check reports a
                // conflict.
                Assert.Single(t.ZeitueberschneidungenpruefenSchueler(neu));
                Assert.Empty(t.ZeitueberschneidungenpruefenFahrzeug(neu));
                // Starting at 11:00, when A ends, is not an overlap.
                neu.ZeitVon = TimeSpan.Parse("11:00");
                Assert.Empty(t.ZeitueberschneidungenpruefenSchueler(neu));
                // An appointment with no student, no vehicle and equal start and end times is
                // still accepted.
                Assert.Equal(2, t.terminAnlegen(new Terminplaner { TerminTitel = "C", Datum = tag, ZeitVon = TimeSpan.Parse("12:00"), ZeitBis = TimeSpan.Parse("12:00") }));
            }
        }

        [Fact]
        public void Fahrtenbuch_WagenBelegt_UndExportJeFahrzeug()
        {
            var tag = new DateTime(2025, 4, 8);
            using (var f = new lorleRix.Logik.Fahrtenbuch.Fahrtenbuch(Login))
            {
                f.fahrtenbuchAnlegen(new Fahrtenbuch { Datum = tag, Anfangszeit = TimeSpan.Parse("08:00"), Endzeit = TimeSpan.Parse("09:00"), FahrlehrerID = 1, FahrzeugID = 2, KM_Anfang = 100, KM_Ende = 130, Zweck = "Z", Zielort = "O" });
                // The second trip starts one minute before the first ends, which is enough to flag
                // vehicle 2 as busy.
                var zweite = new Fahrtenbuch { Datum = tag, Anfangszeit = TimeSpan.Parse("08:59"), Endzeit = TimeSpan.Parse("10:00"), FahrzeugID = 2 };
                Assert.Single(f.ZeitueberschneidungenpruefenWagen(zweite));
                // The arguments are the from-date, the to-date, null and the vehicle key. Vehicle
                // 1 has no trip that day, so the export has a single line.
                string[] zeilen = f.CsvExport(tag, tag, null, 1).TrimEnd().Split('\n');
                Assert.Single(zeilen);
                // Vehicle 2's row ends with start km, end km and the distance, 130 - 100 = 30,
                // separated by semicolons.
                Assert.EndsWith(";100;130;30", f.CsvExport(tag, tag, null, 2).TrimEnd());
            }
        }

        [Fact]
        public void Diagrammkarte_ErgebnisLaeuftVon0Bis3_UndBeginntWieder()
        {
            int klasse = Klasse(2);
            using (var k = new lorleRix.Logik.Schuelerkonto.Schuelerkonto(Login))
            {
                // Null as the level returns the cards of all levels for student 2 and the class.
                var karte = k.GetDiagrammkarten(2, klasse, null);
                var thema = karte.First();
                Assert.All(karte, d => Assert.Equal(0, d.Ergebnis));
                // Four calls count 1, 2, 3 and back to 0, so the card is where it started.
                Assert.Equal(new[] { 1, 2, 3, 0 }, Enumerable.Range(0, 4).Select(i => k.DiagrammkarteErgebnisErhoehen(2, klasse, thema.UebungsthemaID.Value)));
                // A fifth call sets the result to 1, which the filtered query below must show.
                k.DiagrammkarteErgebnisErhoehen(2, klasse, thema.UebungsthemaID.Value);
                // Filtering by the first topic's level returns only cards of that level.
                var stufe = k.GetDiagrammkarten(2, klasse, thema.Uebungsthema.Leistungsstufe);
                Assert.All(stufe, d => Assert.Equal(thema.Uebungsthema.Leistungsstufe, d.Uebungsthema.Leistungsstufe));
                Assert.Equal(1, stufe.Single(d => d.UebungsthemaID == thema.UebungsthemaID).Ergebnis);
            }
        }

        [Fact]
        public void Seminare_Uebersicht_FiltertUndLaesstGeloeschteWeg()
        {
            using (var s = new lorleRix.Logik.Seminare.Seminare(Login))
            {
                var seminar = new Seminar { Seminarart = Seminarart.FE_Seminar_110705, SeminarleiterID = 1, Kursbeginn = new DateTime(2025, 4, 9, 9, 0, 0), Handbuch = "Filter-Test" };
                // Saving a new seminar gives it the SeminarID that the deletion uses.
                s.Aendern(seminar);
                // The filter ignores case, and column 1 shows the seminar type as "FSF".
                Assert.Equal("FSF", s.Uebersicht("filter-test").Single()[1]);
                s.Loeschen(seminar.SeminarID);
                // After deletion the seminar is gone from the overview.
                Assert.Empty(s.Uebersicht("Filter-Test"));
            }
        }

        [Fact]
        public void Schuelerauswahl_InaktiveNurUngefiltert()
        {
            using (var c = Kontext())
            {
                c.Schueler.Add(new Schueler { SchuelerNr = "99", SchuelerCode = "T999", Name = "Inaktiv", Vorname = "Ina", Anrede = "Frau", Strasse = "Weg 1", Plz = "12345", Ort = "Testhausen", Staatsangehoerigkeit = "deutsch", Geburtsdatum = new DateTime(1990, 1, 1), Inaktiv = true });
                // Validation is switched off so the student can be saved without the fields the
                // entity would otherwise require.
                c.Configuration.ValidateOnSaveEnabled = false;
                c.SaveChanges();
            }
            using (var v = new lorleRix.Logik.Schueler.SchuelerVerwaltung(Login))
            {
                // Entries read "number - name, first name". The filtered list leaves inactive
                // students out; the unfiltered list keeps them.
                Assert.DoesNotContain(v.getAuswahlListe(), a => a.Value == "99 - Inaktiv, Ina");
                Assert.Contains(v.getAuswahlListeUngefiltert(), a => a.Value == "99 - Inaktiv, Ina");
            }
        }
    }
}
