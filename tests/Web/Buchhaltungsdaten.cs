using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// A school of its own for the money tests, registered over the running program, filled with
    /// the program's standard values by its StandardwertSetter (classes, VAT rates, services,
    /// vehicles, accounts 1 to 17, the instructor 1, the students 1 to 3) and with the receivables
    /// account (16, Forderungen) set, once per test run. Invoices, pay groups
    /// and lessons, which other modules make, are written straight into its database.
    /// </summary>
    public static class Buchhaltungsdaten
    {
        public const int Kasse = 1, Bank = 3, Forderungen = 16;

        private static readonly Lazy<Fahrschule> einmal = new Lazy<Fahrschule>(() =>
        {
            var fahrschule = Fahrschule.Registrieren("kasse");
            var standard = new lorleRix.Logik.Standardwerte.Standardwerte(fahrschule.Login);
            Setzen(fahrschule, standard.Klassen);
            Setzen(fahrschule, standard.MwSts);
            Setzen(fahrschule, standard.Leistungen);
            Setzen(fahrschule, standard.Preislisten);
            Setzen(fahrschule, standard.Filialen);
            Setzen(fahrschule, standard.Fahrzeuge);
            Setzen(fahrschule, standard.Schueler);
            Setzen(fahrschule, standard.Fahrlehrer);
            Setzen(fahrschule, standard.Konto);
            var anpassen = new lorleRix.Logik.Anpassen.Anpassen(fahrschule.Login);
            var einstellungen = anpassen.Load();
            einstellungen.ForderungsKontoID = Forderungen;
            anpassen.Save(einstellungen);
            return fahrschule;
        });

        private static void Setzen<T>(Fahrschule fahrschule, IEnumerable<T> werte) where T : class
        {
            new lorleRix.Logik.Standardwerte.StandardwertSetter<T>(fahrschule.Login).setStandardwerte(werte);
        }

        public static string Login { get { return einmal.Value.Login; } }

        /// <summary>A browser logged in to the school.</summary>
        public static Browser Anmelden()
        {
            var browser = new Browser();
            Fahrschule.Anmelden(browser, Login);
            return browser;
        }

        /// <summary>The school's database, opened as its first user.</summary>
        public static FahrschulContext Datenbank()
        {
            string[] login = LogikBase.ParseBenutzer(Login);
            return new FahrschulContext(login[0], login[1]);
        }

        /// <summary>Adds an invoice of the amount for the student, as Rechnungswesen would.</summary>
        public static int RechnungAnlegen(int schuelerID, decimal betrag)
        {
            using (var db = Datenbank())
            {
                var rechnung = new Rechnung { SchuelerID = schuelerID, RePraefix = "R", RechnungNr = new Random().Next(10000, 99999).ToString(), RechnungDatum = DateTime.Today, RechnungBetrag = betrag };
                db.Rechnung.Add(rechnung);
                db.SaveChanges();
                return rechnung.RechnungID;
            }
        }

        /// <summary>
        /// Adds an instructor of his own with the given base wage and returns his ID.
        /// </summary>
        public static int FahrlehrerAnlegen(string name, decimal grundlohn)
        {
            using (var db = Datenbank())
            {
                db.Configuration.ProxyCreationEnabled = false;
                var fahrlehrer = db.Fahrlehrer.AsNoTracking().First(f => f.FahrlehrerID == 1);
                fahrlehrer.FahrlehrerNr = new Random().Next(100, 99999);
                fahrlehrer.Name = name;
                fahrlehrer.FahrlehrerCode = name.Substring(0, 3).ToUpper();
                fahrlehrer.Grundlohn = grundlohn;
                db.Fahrlehrer.Add(fahrlehrer);
                db.SaveChanges();
                return fahrlehrer.FahrlehrerID;
            }
        }

        /// <summary>
        /// Gives the instructor a pay group paying the rate per driving lesson of the class and
        /// records two lessons of 45 minutes this month, each with the wage the program's
        /// Leistungserfassung.getLohn gives for them. Returns the lesson's service ID.
        /// </summary>
        public static int StundenErfassen(int fahrlehrerID, decimal satz)
        {
            int leistungID, klasseID = 1;
            using (var db = Datenbank())
            {
                var leistung = db.Leistung.First(l => !l.Geloescht && l.FahrzeugAbhaengig && l.LehrerAbhaengig && !l.Praxispruefung && l.Standardleistung != StandardLeistung.Lehrstunde);
                leistungID = leistung.LeistungID;
                var gruppe = new Lohngruppe { LohngruppeNr = new Random().Next(100, 99999), LohngruppeName = "Tarif", GueltigAb = DateTime.Today.AddYears(-1) };
                db.Lohngruppe.Add(gruppe);
                db.LohnLeistung.Add(new LohnLeistung { Lohngruppe = gruppe, LeistungID = leistungID, KlasseID = klasseID, Preis = satz });
                db.SaveChanges();
                db.Fahrlehrer.Single(f => f.FahrlehrerID == fahrlehrerID).LohngruppenID = gruppe.LohngruppeID;
                db.SaveChanges();
            }
            decimal? lohn = new lorleRix.Logik.Leistungserfassung.Leistungserfassung(Login).getLohn(leistungID, klasseID, fahrlehrerID);
            using (var db = Datenbank())
            {
                for (int i = 0; i < 2; i++)
                    db.LeistungListe.Add(new LeistungListe { LeistungID = leistungID, KlasseID = klasseID, FahrlehrerID = fahrlehrerID, SchuelerID = 1, Datum = DateTime.Today, Dauer = 45, Lohn = lohn });
                db.SaveChanges();
            }
            return leistungID;
        }

        /// <summary>
        /// The rows of a JSON answer's arrays of strings (as aaData holds them), unescaped; null
        /// becomes "".
        /// </summary>
        public static string[][] Zeilen(string json)
        {
            const string feld = "\"((?:[^\"\\\\]|\\\\.)*)\"";
            json = Regex.Replace(json, "(?<=[\\[,])null(?=[\\],])", "\"\"");
            return Regex.Matches(json, "\\[" + feld + "(?:," + feld + ")*\\]").Cast<Match>()
                .Select(z => Regex.Matches(z.Value, feld).Cast<Match>().Select(f => Regex.Unescape(f.Groups[1].Value)).ToArray()).ToArray();
        }

        /// <summary>The page's text with its HTML entities decoded, as the browser shows it.</summary>
        public static string Text(string seite)
        {
            return WebUtility.HtmlDecode(seite);
        }

        /// <summary>Form fields from pairs: "Name", "Wert", ...</summary>
        public static Dictionary<string, string> Felder(params string[] paare)
        {
            var felder = new Dictionary<string, string>();
            for (int i = 0; i < paare.Length; i += 2)
                felder[paare[i]] = paare[i + 1];
            return felder;
        }
    }
}
