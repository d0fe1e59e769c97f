/*
 * Builds the typed payroll data set for a Crystal Reports print by overriding the DruckenBase
 * hooks CreateDataSet and GetEmptyReportDocument. CreateDataSet turns either a comma-separated ID
 * string or an array of record IDs into a list of LohnListe keys. It looks each key up together
 * with its instructor and writes one Lohnabrechnung row, plus a Fahrlehrer row when an instructor
 * is linked. A single text row is appended before the data set is returned. The database context
 * lives only for the duration of CreateDataSet.
 */
using System.Data;
using System.Linq;
using System.Data.Entity;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.DsFahrlehrer;
using lorleRix.Logik.AuswahlfelderFest;
using lorleRix.Logik.Texte;

namespace lorleRix.Logik.Drucken
{
    class Lohnabrechnung : DruckenBase
    {
        /// <summary>
        /// Report layout handed back by GetEmptyReportDocument; it stays null when the
        /// single-argument constructor is used.
        /// </summary>
        private ReportDocument doc;

        public Lohnabrechnung(string benutzername) : base (benutzername) { }

        public Lohnabrechnung(string benutzername, ReportDocument doc): base (benutzername)
        {
            this.doc = doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                var downloadTexte = new Texte.Texte(Benutzer).GetText();

                var ds = new lorleRix.Drucken.DataSources.DsFahrlehrer.Lohnabrechnung();

                // Include loads each record's Fahrlehrer in the same query, so the Fahrlehrer row
                // below needs no second lookup; the query itself runs once per selected ID inside
                // the loop.
                var liste = db.LohnListe
                              .Include(l => l.Fahrlehrer);

                // Fallback selection of ID 0 when neither selection parameter is set;
                // AuswahlTextdokumente takes priority over AuswahlDatensaetze when both are given.
                var auswahl = new string[] { "0" };
                if (parameter.AuswahlTextdokumente != null)
                {
                    // Example: "3,7" splits to {"3","7"} and "5" becomes {"5"}; the empty piece
                    // produced by "3,,7" is skipped by the empty-string check in the loop below.
                    if (parameter.AuswahlTextdokumente.IndexOf(',') > 0) 
                    {
                        auswahl = parameter.AuswahlTextdokumente.Split(',');
                    }
                    else 
                    {
                        auswahl[0] = parameter.AuswahlTextdokumente;                    
                    }
                }
                else if (parameter.AuswahlDatensaetze != null)
                {
                    auswahl = new string[parameter.AuswahlDatensaetze.Length];
                    for (int j = 0; j < parameter.AuswahlDatensaetze.Length; j++)
                    {
                        auswahl[j] = parameter.AuswahlDatensaetze[j].ToString();
                    }
                }

                foreach(string t in auswahl)
                {
                    if (t != "")
                    {
                        // Every non-empty entry must be an integer, since int.Parse throws
                        // FormatException otherwise.
                        var int_id = int.Parse(t);
                        // A null bound leaves that side of the period open and both bounds are
                        // inclusive; a missing, deleted or out-of-period record yields null and is
                        // silently skipped, while SingleOrDefault throws if more than one record
                        // matches.
                        var listenrecord = liste.SingleOrDefault(d => d.LohnListeID == int_id
                                                            && !d.Geloescht
                                                            && (parameter.ZeitraumVon == null || parameter.ZeitraumVon <= d.LohnListeDatum)
                                                            && (parameter.ZeitraumBis == null || parameter.ZeitraumBis >= d.LohnListeDatum));

                        if (listenrecord != null)
                        {
                            var row = ds._Lohnabrechnung.NewLohnabrechnungRow();

                            row.LohnListeID = listenrecord.LohnListeID;
                            row.LohnListeDatum = listenrecord.LohnListeDatum;
                            // -1 stands in the row for a payroll record without an assigned
                            // instructor.
                            row.FahrlehrerID = listenrecord.FahrlehrerID ?? -1;
                            row.Feiertage = listenrecord.Feiertage;
                            row.Krankentage = listenrecord.Krankentage;
                            // Not read from the record; it is always written as 0.
                            row.ResturlaubVorjahr = 0;
                            row.Resturlaub = listenrecord.Resturlaub;
                            row.Bruttolohn = listenrecord.Bruttolohn;
                            row.Fahrstunden = listenrecord.Fahrstunden;
                            row.Pruefungsfahrten = listenrecord.Pruefungsfahrten;
                            row.SonstigeStunden = listenrecord.SonstigeStunden;
                            row.ThUnterricht = listenrecord.ThUnterricht;
                            row.Grundlohn = listenrecord.Grundlohn;
                            // Total hours across all categories, e.g. 10 driving lessons + 2 test
                            // drives + 1 other + 3 theory = 16.
                            row.Summe = listenrecord.Fahrstunden + listenrecord.Pruefungsfahrten + listenrecord.SonstigeStunden + listenrecord.ThUnterricht;
                            row.Urlaubstage =  listenrecord.Urlaubstage;
                            row.Jahresurlaub = listenrecord.Jahresurlaub;
                            row.UrlaubBisAbrMonat = 0; // RecordNo 2365 Daten werden nicht berechnet, bzw. im DB verwaltet
                            row.UrlaubImAbrMonat = 0; // RecordNo 2365 Daten werden nicht berechnet, bzw. im DB verwaltet
                            
                            ds._Lohnabrechnung.AddLohnabrechnungRow(row);

                            // Instructor details are only added when a linked instructor was
                            // loaded; missing optional values fall back to 0 or an empty string so
                            // the typed row never receives null there.
                            if (listenrecord.Fahrlehrer != null)
                            {
                                var folgezeile = ds.Fahrlehrer.NewFahrlehrerRow();
                                folgezeile.FahrlehrerID = listenrecord.Fahrlehrer.FahrlehrerID;
                                folgezeile.Vorname = listenrecord.Fahrlehrer.Vorname;
                                folgezeile.Name = listenrecord.Fahrlehrer.Name;
                                folgezeile.AnzahlDerKinder = listenrecord.Fahrlehrer.AnzahlKinder ?? 0;
                                folgezeile.Konfession = listenrecord.Fahrlehrer.Konfession;
                                folgezeile.Finanzamt = listenrecord.Fahrlehrer.Finanzamt ?? "";
                                folgezeile.Lohnsteuerklasse = listenrecord.Fahrlehrer.Lohnsteuerklasse ?? 0;
                                folgezeile.Krankenkasse = listenrecord.Fahrlehrer.Krankenkasse ?? "";
                                folgezeile.Krankenkassenanschrift = listenrecord.Fahrlehrer.AnschriftKK ?? "";
                                folgezeile.Familienstand = Familienstaende.getFamilienStaende(listenrecord.Fahrlehrer.Familienstand);
                                folgezeile.Grundlohn = listenrecord.Fahrlehrer.Grundlohn ?? 0;

                                ds.Fahrlehrer.AddFahrlehrerRow(folgezeile);
                            }
                        }
                    }
                }

                var downloadText = new Texte.Texte(Benutzer).GetText();
                // One text row keyed with 1 is added for the whole document, not one per payroll
                // record.
                AddTexteRow(ds, downloadText, 1, parameter);

                return ds;
            }
        }
    
        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }
    }
}
