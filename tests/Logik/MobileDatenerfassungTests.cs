/*
 * Tests the mobile sync logic on one school shared by all three tests. The school, its master data
 * and an instructor are created once, on first use of the lazy field. Each test then inserts its
 * own appointments, service rows or ratings, calls MobileDatenerfassung, and checks the returned
 * values or reads the rows back. Here a row with Dirty set counts as unconfirmed, and confirming
 * clears the flag.
 */
using System;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik;
using Xunit;
using Fahrschule = lorleRix.Tests.Web.Fahrschule;
using MDETests = lorleRix.Tests.Web.MDETests;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules the mobile sync rests on: confirming releases what was stored and leaves 0 for an
    /// ID that fails, a rating sent again without ID overwrites the stored one, and only confirmed,
    /// complete appointments go to the device.
    /// </summary>
    public class MobileDatenerfassungTests
    {
        /// <summary>
        /// Built on first access and then reused. It registers a school, logs the boss in through a
        /// browser session so MDETests.Stammdaten can create master data, and adds an instructor
        /// directly. The tuple holds the school, those master-data IDs and the instructor's ID.
        /// </summary>
        private static readonly Lazy<Tuple<Fahrschule, MDETests.Daten, int>> schule = new Lazy<Tuple<Fahrschule, MDETests.Daten, int>>(() =>
        {
            var s = Fahrschule.Registrieren("chef");
            MDETests.Daten d;
            using (var chef = new lorleRix.Tests.Web.Browser())
            {
                Fahrschule.Anmelden(chef, s.Login);
                d = MDETests.Stammdaten(s, chef);
            }
            using (var db = Datenbank(s))
            {
                var f = db.Fahrlehrer.Add(new lorleRix.DatenVertrag.Fahrlehrer { FahrlehrerNr = 1, FahrlehrerCode = "FL", Anrede = "Herr", Vorname = "Max", Name = "Lenker", Strasse = "Weg 1", Plz = "12345", Ort = "Musterstadt", Staatsangehoerigkeit = "Deutsch", Konfession = "keine", Ist_Fahrlehrer = true });
                db.SaveChanges();
                return Tuple.Create(s, d, f.FahrlehrerID);
            }
        });

        /// <summary>
        /// Opens the school's context with the part of the login before '@' and the school's name.
        /// </summary>
        private static FahrschulContext Datenbank(Fahrschule s)
        {
            return new FahrschulContext(s.Login.Split('@')[0], s.Name);
        }

        /// <summary>
        /// An appointment today from 8:00 to 9:00 for the shared instructor, student and service;
        /// only title, Dirty flag and vehicle vary.
        /// </summary>
        private static DatenVertrag.Terminplaner Termin(string titel, bool dirty, int? fahrzeugID)
        {
            var d = schule.Value.Item2;
            return new DatenVertrag.Terminplaner { Datum = DateTime.Today, ZeitVon = new TimeSpan(8, 0, 0), ZeitBis = new TimeSpan(9, 0, 0), FahrlehrerID = schule.Value.Item3, SchuelerID = d.SchuelerID, LeistungID = d.LeistungID, FahrzeugID = fahrzeugID, TerminTitel = titel, Dirty = dirty };
        }

        [Fact]
        public void Bestaetigen_GibtGespeicherteFrei_UnbekannteIDBleibtNull()
        {
            var s = schule.Value;
            LeistungListe leistung;
            DatenVertrag.Terminplaner termin;
            using (var db = Datenbank(s.Item1))
            {
                leistung = db.LeistungListe.Add(new LeistungListe { LeistungID = s.Item2.LeistungID, SchuelerID = s.Item2.SchuelerID, Datum = DateTime.Today, Dirty = true });
                termin = db.Terminplaner.Add(Termin("Bestätigen", true, s.Item2.FahrzeugID));
                db.SaveChanges();
            }
            var mde = new MobileDatenerfassung(s.Item1.Login);

            // Each confirm call returns one entry per requested ID, in the same order: the ID
            // itself when the row was released, 0 for an unknown ID such as 999999. Both stored
            // rows then have Dirty false.
            Assert.Equal(new[] { 0, leistung.LeistungListeID }, mde.ConfirmLeistungen(new[] { 999999, leistung.LeistungListeID }));
            Assert.Equal(new[] { termin.TerminID, 0 }, mde.ConfirmTermine(new[] { termin.TerminID, 999999 }));
            using (var db = Datenbank(s.Item1))
            {
                Assert.False(db.LeistungListe.Single(l => l.LeistungListeID == leistung.LeistungListeID).Dirty);
                Assert.False(db.Terminplaner.Single(t => t.TerminID == termin.TerminID).Dirty);
            }
        }

        [Fact]
        public void Diagrammkarte_OhneID_UeberschreibtDieGespeicherteBewertung()
        {
            var d = schule.Value.Item2;
            var mde = new MobileDatenerfassung(schule.Value.Item1.Login);
            // Two ratings for the same student, class and topic, both without an ID: the second
            // overwrites the first, leaving one row with 4.
            mde.UpdateDiagrammkarte(new Diagrammkarte { SchuelerID = d.SchuelerID, KlasseID = d.KlasseID, UebungsthemaID = d.UebungsthemaID, Ergebnis = 1 });
            mde.UpdateDiagrammkarte(new Diagrammkarte { SchuelerID = d.SchuelerID, KlasseID = d.KlasseID, UebungsthemaID = d.UebungsthemaID, Ergebnis = 4 });

            using (var db = Datenbank(schule.Value.Item1))
                Assert.Equal(4, db.Diagrammkarte.Single(x => x.SchuelerID == d.SchuelerID && x.UebungsthemaID == d.UebungsthemaID).Ergebnis);
        }

        [Fact]
        public void Termine_NurBestaetigteMitFahrzeug()
        {
            var s = schule.Value;
            using (var db = Datenbank(s.Item1))
            {
                db.Terminplaner.Add(Termin("Gesendet", false, s.Item2.FahrzeugID));
                db.Terminplaner.Add(Termin("Unbestaetigt", true, s.Item2.FahrzeugID));
                db.Terminplaner.Add(Termin("Ohne Fahrzeug", false, null));
                db.SaveChanges();
            }

            // The result is serialised to JSON so the titles can be searched as text. Only the
            // appointment with Dirty false and a vehicle is returned.
            var titel = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(new MobileDatenerfassung(s.Item1.Login).GetTerminplaner(s.Item3, 12));
            Assert.Contains("Gesendet", titel);
            Assert.DoesNotContain("Unbestaetigt", titel);
            Assert.DoesNotContain("Ohne Fahrzeug", titel);
        }
    }
}
