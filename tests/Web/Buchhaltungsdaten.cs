using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// A school of its own for the money tests, registered over the running program, filled with
    /// the program's standard values by its StandardwertSetter (classes, VAT rates, services,
    /// vehicles, the instructor 1, the students 1 to 3), once per test run. Through its pages: the
    /// standard accounts restored (Konto/Update), a service of 119,00 at 19 % VAT in a price list
    /// of its own, and in Anpassen the receivables, voucher, cash, cheque and transfer accounts
    /// and that service booked automatically for new students. Pay groups and lessons, which
    /// other modules make, are written straight into its database.
    /// </summary>
    public static class Buchhaltungsdaten
    {
        /// <summary>The accounts of Anpassen, each the option text the page offers.</summary>
        public static readonly string[][] Zahlungskonten =
        {
            new[] { "ForderungsKontoID", "1400 Forderungen" }, new[] { "GutscheinKontoID", "8400 Einnahmen Fahrschulen" },
            new[] { "BarzahlungsKontoID", "1000 Kasse 7%" }, new[] { "ScheckKontoID", "1200 Bank" }, new[] { "UeberweisungsKontoID", "1200 Bank" }
        };

        private class Schule
        {
            public Fahrschule Fahrschule;
            public int Kasse, Bank, Forderungen, Erloese;
            public string Preisliste;
        }

        private static readonly Lazy<Schule> einmal = new Lazy<Schule>(() =>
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
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                browser.Get("Konto/Update");
                string leistung = browser.Get("Leistung/Create"), mwSt = Seiten.Option(leistung, "19,00");
                int leistungID = Liste.Id(browser.Post("Leistung/Create", Felder("LeistungNr", Seiten.Wert(leistung, "LeistungNr"), "LeistungName", "Grundbetrag Kasse",
                    "MwStID", mwSt, "Ist_Standardleistung", "true", "Standardleistung", Seiten.Option(leistung, "Grundbetrag"), "SchuelerAbhaengig", "true")), "Grundbetrag Kasse");
                string liste = browser.Get("Preisliste/Create");
                string preisliste = Seiten.Wert(liste, "PreislisteID");
                browser.Post("Preisliste/PreiseBearbeiten", Felder("preislisteID", preisliste, "preise[0].PreisLeistungID", "0", "preise[0].PreislisteID", preisliste,
                    "preise[0].LeistungID", leistungID + "", "preise[0].Preis", "119,00", "preise[0].MwStID", mwSt));
                browser.Post("Preisliste/Edit", Felder("PreislisteID", preisliste, "PreislisteNr", Seiten.Wert(liste, "PreislisteNr"), "PreislisteName", "Kasse", "GueltigAb", "01.01.2020"));

                string anpassen = browser.Get("Anpassen");
                var felder = Felder("AnpassenID", Seiten.Wert(anpassen, "AnpassenID"), "DauerFahrstunde", "45", "RechnungsNrStellen", "5",
                    "AutoBuchenLeistung[0].AutoBuchenLeistungID", "0", "AutoBuchenLeistung[0].LeistungID", leistungID + "", "AutoBuchenLeistung[0].AutoBuchenSchueler", "true");
                foreach (var konto in Zahlungskonten)
                    felder[konto[0]] = Seiten.Option(anpassen, konto[1]);
                browser.Absenden("Anpassen", "Anpassen", felder);
                return new Schule { Fahrschule = fahrschule, Preisliste = preisliste, Kasse = int.Parse(felder["BarzahlungsKontoID"]), Bank = int.Parse(felder["ScheckKontoID"]),
                    Forderungen = int.Parse(felder["ForderungsKontoID"]), Erloese = int.Parse(felder["GutscheinKontoID"]) };
            }
        });

        public static int Kasse { get { return einmal.Value.Kasse; } }
        public static int Bank { get { return einmal.Value.Bank; } }
        public static int Forderungen { get { return einmal.Value.Forderungen; } }

        /// <summary>The income account 8400 Einnahmen Fahrschulen.</summary>
        public static int Erloese { get { return einmal.Value.Erloese; } }

        private static void Setzen<T>(Fahrschule fahrschule, IEnumerable<T> werte) where T : class
        {
            new lorleRix.Logik.Standardwerte.StandardwertSetter<T>(fahrschule.Login).setStandardwerte(werte);
        }

        public static string Login { get { return einmal.Value.Fahrschule.Login; } }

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
        /// A new student of the name, made through the student form with the school's price list,
        /// and his automatically booked service of 119,00 booked on the page that follows; returns
        /// his ID.
        /// </summary>
        public static int SchuelerMitLeistung(Browser browser, string name)
        {
            var felder = Schuelerdaten.Felder("Max", name);
            felder["PreislisteID"] = einmal.Value.Preisliste;
            int id = Schuelerdaten.Anlegen(browser, felder);
            browser.Post("Schueler/AutoBuchen/" + id, Felder("autobuchenleistung[0].LeistungID", Seiten.Wert(browser.Get("Schueler/AutoBuchen/" + id), "autobuchenleistung[0].LeistungID"),
                "autobuchenleistung[0].Buchen", "true"));
            return id;
        }

        /// <summary>Creates the invoices of the students' services through Rechnungswesen and returns the page.</summary>
        public static string RechnungErstellen(Browser browser, int schuelerID)
        {
            return browser.Post("Rechnungswesen/Create", Felder("ausgewaehltID", schuelerID + "_-1", "Erstellen", "Rechnungen erstellen"));
        }

        /// <summary>
        /// The texts of the document the Drucken page's last dialog prints with the fields, as the
        /// report stand-in writes them, their wrapped lines joined.
        /// </summary>
        public static string Druck(Browser browser, string dokument, params string[] felder)
        {
            var f = Felder(felder);
            f["actions"] = "Index";
            f["DokumentID"] = dokument;
            string pdf = Encoding.GetEncoding(28591).GetString(browser.PostBytes("Drucken?DokumentID=" + Uri.EscapeDataString(dokument), f));
            return string.Join(" ", Regex.Matches(pdf, @"\((.*)\) Tj").Cast<Match>().Select(m => Regex.Unescape(m.Groups[1].Value).Trim()));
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
    }
}
