/*
 * Runs one long scenario over HTTP in a freshly registered school, where each step needs what the
 * earlier ones made: class B, a guideline with practice entries, a student, the VAT rate before
 * the accounts, and the instructor before the seminars. Each document is printed through Druck,
 * and its joined PDF texts are searched for the report's table lines.
 */
using System.Linq;
using System.Text.RegularExpressions;
using lorleRix.DataAccess.FSDaten;
using Xunit;
using static lorleRix.Tests.Web.Buchhaltungsdaten;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The training documents of Drucken over HTTP, in a school registered for them with every
    /// record made through its pages (the instructor made an active one in the database, as the
    /// licence would): a certificate checked against a guideline whose practice entries are of
    /// the form's kinds Überlandfahrt, Autobahnfahrt and Nachtfahrt, the training status
    /// statistic, the standard accounts restored, and the FES and ASF certificates with their
    /// seminar.
    /// </summary>
    public class DruckenAusbildungTests
    {
        [Fact]
        public void Bescheinigung_Ausbildungsstatus_SeminarBescheinigungen()
        {
            var schule = Fahrschule.Registrieren("druck");
            using (var b = new Browser())
            {
                Fahrschule.Anmelden(b, schule.Login);
                // Filling the classes first lets the student form offer class B, whose ID both the
                // guideline and the student use.
                b.Get("Fuehrerscheinklasse/Update");
                string klasseB = Option(b.Get("Schueler/Create"), "B");
                b.Post("Ausbildungskontrolle/CreateRichtlinie", Felder("Antragsart", "Ersterteilung", "KlasseID", klasseB, "AnzahlGrundunterricht", "1", "DauerGrundunterricht", "90",
                    "AnzahlErweiterungsunterricht", "1", "DauerErweiterungsunterricht", "90", "PraktischePruefung", "true", "praxisAdd", "x"));
                // The post ends on a redirect whose query carries the new guideline's ID, and
                // Seite holds that final address.
                string richtlinie = Regex.Match(b.Seite.Query, "richtlinieID=(\\d+)").Groups[1].Value;
                foreach (string art in new[] { "Überlandfahrt", "Autobahnfahrt", "Nachtfahrt" })
                {
                    string formular = b.Get("Leistung/Create");
                    // Each kind becomes a time- and vehicle-dependent service, found by its name
                    // in the returned list, then added to the guideline as one lesson of 45
                    // minutes.
                    int leistung = Liste.Id(b.Post("Leistung/Create", Felder("LeistungNr", Wert(formular, "LeistungNr"), "LeistungName", art + " B", "Ist_Standardleistung", "true",
                        "Standardleistung", Option(formular, art), "ZeitAbhaengig", "true", "FahrzeugAbhaengig", "true")), Html(art + " B"));
                    b.Post("Ausbildungskontrolle/CreateRichtliniePraxis", Felder("AusbildungsrichtlinieID", richtlinie, "LeistungID", leistung + "", "Anzahl", "1", "Dauer", "45"));
                }
                var felder = Schuelerdaten.Felder("Bea", "Bescheinigt");
                // Applying for class B ties the student to the guideline.
                felder["BeantragteKlassenID"] = klasseB;
                string schueler = Schuelerdaten.Anlegen(b, felder) + "";
                string bescheinigung = Druck(b, "AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen1", "AuswahlDatensaetzeCsv", schueler);
                // The certificate's error table must have no rows.
                Assert.Contains("Tabelle Fehlermeldung (0 Zeilen)", bescheinigung);
                Assert.Contains("Bescheinigt", bescheinigung);
                // One student applying for class B gives this row with a count of 1.
                Assert.Contains("KlasseID=" + klasseB + "; Status=1; Anzahl=1", Druck(b, "Ausbildungsstatus"));
                // The restored cash account 1000 gets the VAT rate of number 2.
                b.Absenden("MwSt/Create", "MwSt/Create", Felder("MwStNr", "2", "MwStSatz", "7"));
                b.Get("Konto/Update");
                string konten = Druck(b, "Kontendefinitionen");
                // The rate may print as 7 or as 7,00.
                Assert.Matches("KontoArt=Bank/Kasse; KontoID=\\d+; KontoNr=1000; MwSt=7(,00)? %;", konten);
                Assert.Contains("KontoArt=Umsatzsteuer;", konten);

                b.Absenden("Fahrlehrer/Create", "Fahrlehrer/Create", Felder("FahrlehrerID", "0", "FahrlehrerNr", "1", "FahrlehrerCode", "SL", "Anrede", "Herr", "Vorname", "Sepp",
                    "Name", "Leiter", "Strasse", "Weg 1", "Plz", "12345", "Ort", "Musterstadt", "Staatsangehoerigkeit", "Deutsch", "Ist_Fahrlehrer", "false", "Inaktiv", "false"));
                // The database is opened with the part of the login before the @ and the school's
                // name; Single requires that the school holds exactly the one instructor just
                // made.
                using (var db = new FahrschulContext(schule.Login.Split('@')[0], schule.Name))
                {
                    db.Fahrlehrer.Single().Ist_Fahrlehrer = true;
                    db.SaveChanges();
                }
                foreach (string art in new[] { "FES", "ASF" })
                {
                    string formular = b.Get("Seminar/Edit");
                    // Instructor number 1 appears in the seminar leader options as 001.
                    string seminare = b.Post("Seminar/Edit", Felder("SeminarID", "0", "Seminarart", Option(formular, art), "Ausbildungsart", "Gruppenausbildung",
                        "SeminarleiterID", Option(formular, "001 Sepp Leiter"), "Kursbeginn", "12.03.2025 09:00", "Kursende", "12.03.2025 17:00", "Handbuch", "H-" + art));
                    // The handbook value H-FES or H-ASF marks the new seminar's row, and that
                    // row's edit link gives its ID.
                    string seminar = Regex.Match(seminare, "<td>H-" + art + "</td>\\s*<td><a href=\"/Seminar/Edit/(\\d+)\"").Groups[1].Value;
                    var teilnehmer = Schuelerdaten.Felder("Tina", "Teil" + art);
                    teilnehmer["SeminarID"] = seminar;
                    // The participant is made through CreateTeilnehmer with the seminar's ID, and
                    // only his record is printed.
                    string bescheinigt = Druck(b, art + "Teilnahmebescheinigung", "AuswahlDatensaetzeCsv", Schuelerdaten.Anlegen(b, teilnehmer, "CreateTeilnehmer") + "");
                    // The certificate must show exactly one seminar row, the new one.
                    Assert.Contains("Tabelle Seminar (1 Zeile) 1: SeminarID=" + seminar + ";", bescheinigt);
                }
            }
        }
    }
}
