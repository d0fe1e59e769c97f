using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Students of the test school: the fields of the student form, posting it, and the school's
    /// database for what other modules would have set up (seminars, services, letters).
    /// </summary>
    public static class Schuelerdaten
    {
        /// <summary>
        /// The form fields of a student with all required fields filled.
        /// </summary>
        public static Dictionary<string, string> Felder(string vorname, string name, DateTime? geburtsdatum = null)
        {
            return new Dictionary<string, string>
            {
                ["SchuelerCode"] = "C" + name, ["SchuelerNr"] = new Random().Next(100000, 999999).ToString(), ["Anrede"] = "Herr",
                ["Vorname"] = vorname, ["Name"] = name, ["Strasse"] = "Hauptstraße 1", ["Plz"] = "12345", ["Ort"] = "Musterstadt",
                ["Geburtsdatum"] = (geburtsdatum ?? new DateTime(2005, 3, 4)).ToString("dd.MM.yyyy"), ["Staatsangehoerigkeit"] = "deutsch",
                ["Ausbildungsstatus"] = "nochInDerAusbildung", ["Antragsart"] = "Ersterteilung", ["RechnungsAdresseIstSchuelerAdresse"] = "true",
                ["KontaktListe[0].KontaktID"] = "0", ["KontaktListe[0].KontaktArt"] = "Email", ["KontaktListe[0].KontaktWert"] = vorname + "@example.org"
            };
        }

        /// <summary>
        /// Posts the student form (Create or CreateTeilnehmer) and returns the new student's ID,
        /// read from the automatic booking page the program goes on to.
        /// </summary>
        public static int Anlegen(Browser browser, Dictionary<string, string> felder, string aktion = "Create")
        {
            browser.Post("Schueler/" + aktion, felder);
            var id = Regex.Match(browser.Seite.AbsolutePath, "/Schueler/AutoBuchen/(\\d+)$");
            if (!id.Success)
                throw new Exception("Nicht angelegt: " + browser.Seite);
            return int.Parse(id.Groups[1].Value);
        }

        /// <summary>
        /// The school's database, opened as its first user.
        /// </summary>
        public static FahrschulContext Datenbank(Fahrschule fahrschule)
        {
            string[] login = LogikBase.ParseBenutzer(fahrschule.Login);
            return new FahrschulContext(login[0], login[1]);
        }

        /// <summary>
        /// Adds a seminar of the kind, as the seminar module would, and returns its ID.
        /// </summary>
        public static int SeminarAnlegen(Fahrschule fahrschule, Seminarart art)
        {
            using (var context = Datenbank(fahrschule))
            {
                var seminar = new Seminar { Seminarart = art, Kursbeginn = DateTime.Today };
                context.Seminar.Add(seminar);
                context.SaveChanges();
                return seminar.SeminarID;
            }
        }

        /// <summary>
        /// Adds a service with its price in a new price list and marks it for automatic booking
        /// (as Anpassen would) for students, ASF or FES participants; returns the IDs of the price
        /// list and the service.
        /// </summary>
        public static int[] AutoBuchungAnlegen(Fahrschule fahrschule, string leistungName, decimal preis, bool schueler, bool asf = false, bool fes = false)
        {
            using (var context = Datenbank(fahrschule))
            {
                var leistung = new Leistung { LeistungName = leistungName, LeistungNr = new Random().Next(1000, 9999), SchuelerAbhaengig = true };
                var liste = new Preisliste { PreislisteName = "Liste " + leistungName, PreislisteNr = new Random().Next(1000, 9999) };
                context.PreisLeistung.Add(new PreisLeistung { Preisliste = liste, Leistung = leistung, LeistungsNr = leistung.LeistungNr, Leistungsbezeichnung = leistungName, Preis = preis });
                context.AutoBuchenLeistung.Add(new AutoBuchenLeistung { Leistung = leistung, AutoBuchenSchueler = schueler, AutobuchenASF = asf, AutobuchenFES = fes });
                context.SaveChanges();
                return new[] { liste.PreislisteID, leistung.LeistungID };
            }
        }
    }
}
