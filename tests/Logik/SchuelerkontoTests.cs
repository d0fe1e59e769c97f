/*
 * Tests the diagram card counter and the training table of a student's account, each on a freshly
 * created school. Rows are written straight into the database through a context on that school,
 * and the student is saved through SchuelerVerwaltung. Each context is saved and disposed before a
 * Schuelerkonto object on the same login reads the data. The first test counts one practice topic
 * up four times. The second compares the table against a guideline, then empties it by changing
 * the student's application type.
 */
using System;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Schueler;
using lorleRix.Tests.Web;
using Xunit;
using Fahrschule = lorleRix.Tests.Web.Fahrschule;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The diagram card and the training table of a student's account, through the project's
    /// classes.
    /// </summary>
    public class SchuelerkontoTests
    {
        [Fact]
        public void DiagrammkarteErgebnisErhoehen_ZaehltVonNullBisDreiUndWiederNull()
        {
            var fahrschule = Fahrschule.Neu();
            int schuelerID, klasseID, themaID;
            // The class and topic IDs are read only after SaveChanges, because the database
            // assigns them when saving.
            using (var context = Schuelerdaten.Datenbank(fahrschule))
            {
                var klasse = new Fuehrerscheinklasse { KlassenBezeichnung = "B" };
                var thema = new Uebungsthema { Bezeichnung = "Einparken", Leistungsstufe = Leistungsstufe.Grundstufe };
                context.Fuehrerscheinklasse.Add(klasse);
                context.Uebungsthema.Add(thema);
                context.SaveChanges();
                klasseID = klasse.KlasseID;
                themaID = thema.UebungsthemaID;
            }
            var schueler = new DatenVertrag.Schueler
            {
                SchuelerCode = "C", SchuelerNr = "1", Anrede = "Herr", Vorname = "Dirk", Name = "Diagramm", Strasse = "Weg 1", Plz = "1", Ort = "Ort",
                Geburtsdatum = new DateTime(2000, 1, 1), Staatsangehoerigkeit = "deutsch"
            };
            // The student's ID is read from the object right after this call, so the test relies
            // on saving to set it.
            new SchuelerVerwaltung(fahrschule.Login).schuelerSpeichern(schueler, "");
            schuelerID = schueler.SchuelerID;
            var konto = new lorleRix.Logik.Schuelerkonto.Schuelerkonto(fahrschule.Login);
            // Four calls on the same student, class and topic, starting from no result, give 1, 2,
            // 3 and then wrap back to 0.
            Assert.Equal(new[] { 1, 2, 3, 0 }, Enumerable.Range(0, 4).Select(i => konto.DiagrammkarteErgebnisErhoehen(schuelerID, klasseID, themaID)).ToArray());
        }

        [Fact]
        public void GetAusbildungstabelle_SollUndIstNachDerRichtlinie_LeerOhneRichtlinie()
        {
            var fahrschule = Fahrschule.Neu();
            var konto = new lorleRix.Logik.Schuelerkonto.Schuelerkonto(fahrschule.Login);
            var schueler = new DatenVertrag.Schueler
            {
                SchuelerCode = "C", SchuelerNr = "1", Anrede = "Herr", Vorname = "Tim", Name = "Tabelle", Strasse = "Weg 1", Plz = "1", Ort = "Ort",
                Geburtsdatum = new DateTime(2000, 1, 1), Staatsangehoerigkeit = "deutsch", Antragsart = Antragsart.Erweiterung
            };
            new SchuelerVerwaltung(fahrschule.Login).schuelerSpeichern(schueler, "");
            int klasseID;
            using (var context = Schuelerdaten.Datenbank(fahrschule))
            {
                // Stored in one go as the other modules would have; [Required] foreign keys are only set by saving.
                context.Configuration.ValidateOnSaveEnabled = false;
                // Four random hex characters keep the class name apart from any other class in the
                // school.
                var klasse = new Fuehrerscheinklasse { KlassenBezeichnung = "A" + Guid.NewGuid().ToString("N").Substring(0, 4) };
                var fahrt = new Leistung { LeistungName = "Nachtfahrt", LeistungNr = 7 };
                // The guideline for an extension asks for 12 basic lessons and 4 class-specific
                // lessons; these counts become the target column of the first two rows.
                var richtlinie = new Ausbildungsrichtlinie { Klasse = klasse, Antragsart = Antragsart.Erweiterung, AnzahlGrundunterricht = 12, DauerGrundunterricht = 90, AnzahlErweiterungsunterricht = 4, DauerErweiterungsunterricht = 90 };
                // The practical entry asks for 3 night drives of 45 minutes each, which gives the
                // third row its target of 3.
                context.AusbildungsrichtliniePraxis.Add(new AusbildungsrichtliniePraxis { Ausbildungsrichtlinie = richtlinie, Leistung = fahrt, Anzahl = 3, Dauer = 45 });
                var thema = new Thema { ThemaName = "Grundstoff 1", ThemaTyp = ThemaTyp.Grundstoff };
                // One attended 90-minute lesson on a basic topic makes the actual basic value 1.0
                // (90 / 90). The class-specific row stays at 0.0.
                var unterricht = new Unterricht { Datum = DateTime.Today, Dauer = 90, Unterrichtstyp = Unterrichtstyp.Uek, Thema = thema,
                    Fahrlehrer = new Fahrlehrer { FahrlehrerCode = "F", Name = "Lehrer", Vorname = "Leo", Anrede = "Herr", Strasse = "Weg 1", Plz = "1", Ort = "Ort", Staatsangehoerigkeit = "deutsch" } };
                context.Anwesenheit.Add(new Anwesenheit { Unterricht = unterricht, SchuelerID = schueler.SchuelerID });
                context.LeistungListe.Add(new LeistungListe { Leistung = fahrt, Klasse = klasse, SchuelerID = schueler.SchuelerID, Datum = DateTime.Today, Dauer = 90 });
                // The deleted 45-minute entry is left out of the count, so night drives show 2.0
                // (90 / 45) rather than 3.0.
                context.LeistungListe.Add(new LeistungListe { Leistung = fahrt, Klasse = klasse, SchuelerID = schueler.SchuelerID, Datum = DateTime.Today, Dauer = 45, Geloescht = true });
                context.SaveChanges();
                klasseID = klasse.KlasseID;
            }
            var tabelle = konto.GetAusbildungstabelle(schueler.SchuelerID, klasseID);
            // Actual values are formatted with "F1" in the current culture, so the expected
            // strings use the same formatting to match the decimal separator.
            Assert.Equal(new[] { "Grundstoff", "12", 1.0.ToString("F1") }, tabelle[0]);
            Assert.Equal(new[] { "Klassenspezifischer Stoff", "4", 0.0.ToString("F1") }, tabelle[1]);
            Assert.Equal(new[] { "Nachtfahrt", "3", 2.0.ToString("F1") }, tabelle[2]);

            // No guideline exists for a first-time licence in this class, so the table comes back
            // empty once the student's application type changes.
            schueler.Antragsart = Antragsart.Ersterteilung;
            new SchuelerVerwaltung(fahrschule.Login).schuelerSpeichern(schueler, "");
            Assert.Empty(konto.GetAusbildungstabelle(schueler.SchuelerID, klasseID));
        }
    }
}
