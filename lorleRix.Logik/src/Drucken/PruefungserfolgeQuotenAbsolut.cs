using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Statistik;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    /// <summary>
    /// Printing/Reporting class that draws the 'Erfolgsquoten' for 'Pruefungen' while applying given filters 
    /// by the given parameter object.
    /// </summary>
    internal class PruefungserfolgeQuotenAbsolut : DruckenBase
    {
        /// <summary>
        /// The report
        /// </summary>
        private CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

        /// <summary>
        /// True if practical 'Pruefungen' should be taken into account, false otherwise.
        /// </summary>
        private bool praktisch;

        /// <summary>
        /// Initializes a new instance of the <see cref="PruefungserfolgeQuotenAbsolut" /> class
        /// for the given user and report.
        /// </summary>
        /// <param name="benutzername">The identifier of the user.</param>
        /// <param name="doc">The report to repeat with the created dataset.</param>
        /// <param name="praktisch">True if practical 'Pruefungen' should be taken into account, false otherwise.</param>
        public PruefungserfolgeQuotenAbsolut(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc, bool praktisch)
                    : base(benutzername)
        {
            // The report is handed in by the caller and is not created here, so
            // GetEmptyReportDocument always returns this same instance.
            this.doc = doc;
            // This flag selects which set of standard services counts as an exam, and which label
            // is written into the period row.
            this.praktisch = praktisch;
        }


        /// <summary>
        /// Returns the empty report to be populated with the dataset.
        /// </summary>
        /// <returns>The empty report</returns>
        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        /// <summary>
        /// Reads the data set for the Drucken analysis from the database and returns it as DataSet object compatible to
        /// Crystal Reports.
        /// </summary>
        /// <param name="parameter">Parameters as required for the selected report.</param>
        /// <returns>
        /// A DataSet compatible to Crystal reports, containing all data with relations necessary to create complete reports.
        /// </returns>
        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            // Fahrschul-Datenbank oeffnen
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                DsErfolgsquotePruefung ds = new DsErfolgsquotePruefung();
                // Deleted classes are left out, so exams booked under a deleted class never reach
                // any rate.
                var klassen = context.Fuehrerscheinklasse.Where(k => k.Geloescht == false);
                // Only non-deleted entries flagged as driving instructors get rows, so exams by
                // other staff are not counted anywhere in this report.
                var lehrerliste = context.Fahrlehrer.Where(f => f.Geloescht == false && f.Ist_Fahrlehrer == true);
                // Pruefungsliste laden
                List<lorleRix.DatenVertrag.LeistungListe> pruefungsliste;
                // Practical and theory mode differ only in the list of standard service types that
                // are matched; the period bounds and the deleted filter are the same in both.
                if (praktisch)
                {
                    // ToList runs one query for the whole period, so the class and instructor
                    // loops below filter in memory and do not query again.
                    pruefungsliste = context.LeistungListe.Include("Leistung").Where(l => l.Geloescht == false
                                                                                       && l.Datum >= parameter.ZeitraumVon
                                                                                       && l.Datum <= parameter.ZeitraumBis
                                                                                       && l.Leistung.Ist_Standardleistung == true
                                                                                       && (l.Leistung.Standardleistung == DatenVertrag.StandardLeistung.PraktischePruefung
                                                                                          || l.Leistung.Standardleistung == DatenVertrag.StandardLeistung.wdh_Praktische_Pruefung
                                                                                          || l.Leistung.Standardleistung == DatenVertrag.StandardLeistung.Teilpruefung_Abfahrtskontrolle
                                                                                          || l.Leistung.Standardleistung == DatenVertrag.StandardLeistung.Teilpruefung_Praktisches_Fahren
                                                                                          || l.Leistung.Standardleistung == DatenVertrag.StandardLeistung.Teilpruefung_Verbinden_und_Trennen
                                                                                          || l.Leistung.Standardleistung == DatenVertrag.StandardLeistung.TeilpruefungPraktischBene)).ToList();
                }
                else
                {
                    // Theory mode matches two standard service types instead of the six used in
                    // practical mode.
                    pruefungsliste = context.LeistungListe.Include("Leistung").Where(l => l.Geloescht == false
                                                                                       && l.Datum >= parameter.ZeitraumVon
                                                                                       && l.Datum <= parameter.ZeitraumBis
                                                                                       && l.Leistung.Ist_Standardleistung == true
                                                                                       && (l.Leistung.Standardleistung == DatenVertrag.StandardLeistung.TheoretischePruefung
                                                                                          || l.Leistung.Standardleistung == DatenVertrag.StandardLeistung.wdh_Theoretische_Pruefung)).ToList();
                }

                // add classes to dataset
                foreach (lorleRix.DatenVertrag.Fuehrerscheinklasse klasse in klassen)
                {
                    DsErfolgsquotePruefung.KlasseRow row = ds.Klasse.NewKlasseRow();
                    row.KlasseID = klasse.KlasseID;
                    row.Klassenbezeichnung = klasse.KlassenBezeichnung;
                    ds.Klasse.AddKlasseRow(row);
                }

                // add teacher to dataset
                foreach (lorleRix.DatenVertrag.Fahrlehrer fl in lehrerliste)
                {
                    DsErfolgsquotePruefung.FahrlehrerRow row = ds.Fahrlehrer.NewFahrlehrerRow();
                    row.LehrerID = fl.FahrlehrerID;
                    row.Name = fl.Name;
                    ds.Fahrlehrer.AddFahrlehrerRow(row);
                }


                // calc pruefungsquote (klasse/fahrlehrer)
                foreach (DsErfolgsquotePruefung.KlasseRow klasse in ds.Klasse)
                {
                    // A row is added for every class and instructor pair, including pairs with no
                    // exams, so the grid in the report stays complete.
                    foreach (DsErfolgsquotePruefung.FahrlehrerRow lehrer in ds.Fahrlehrer)
                    {
                        var row = ds.Pruefung.NewPruefungRow();

                        row.KlasseID = klasse.KlasseID;
                        row.LehrerID = lehrer.LehrerID;
                        row.Bestanden = 0;
                        row.NichtBestanden = 0;
                        row.Anzahl = 0;

                        // Exams with no class or no instructor match no pair and are dropped from
                        // every rate.
                        foreach (var pruefung in pruefungsliste.Where(p => p.KlasseID == klasse.KlasseID && p.FahrlehrerID == lehrer.LehrerID))
                        {
                            // Every matching exam is counted here, but only a true or false result
                            // is sorted into passed or failed. An exam with no result raises
                            // Anzahl and lowers the rate without appearing in either column.
                            row.Anzahl++;
                            if (pruefung.Bestanden == true)
                            {
                                row.Bestanden++;
                            }
                            else if (pruefung.Bestanden == false)
                            {
                                row.NichtBestanden++;
                            }
                        }

                        // With no exams, Quote is never set and stays empty in the row instead of
                        // becoming 0.
                        if (row.Anzahl > 0)
                        {
                            // Percentage of passed exams, for example 6 passed out of 8 gives
                            // (100.0 / 8) * 6 = 75.0.
                            row.Quote = (100.0 / row.Anzahl) * row.Bestanden;
                        }
                        ds.Pruefung.AddPruefungRow(row);
                    }
                }

                // calc pruefungsquote (fahrlehrer)
                foreach (DsErfolgsquotePruefung.FahrlehrerRow lehrer in ds.Fahrlehrer)
                {
                    int anzahl = 0;
                    int bestanden = 0;
                    // This sums the pair rows built above across all classes, so the instructor
                    // rate weights every exam equally. For example, 3 of 4 passed and 1 of 1
                    // passed gives 4 of 5, which is 80.0, not the mean of the two rates.
                    foreach (DsErfolgsquotePruefung.PruefungRow p in ds.Pruefung.Where(p => p.LehrerID == lehrer.LehrerID))
                    {
                        anzahl += p.Anzahl;
                        bestanden += p.Bestanden;
                    }
                    // An instructor with no exams keeps QuoteLehrer unset.
                    if (anzahl > 0)
                    {
                        lehrer.BeginEdit();
                        lehrer.QuoteLehrer = (100.0 / anzahl) * bestanden;
                        // AcceptChanges ends the edit and marks the row as unchanged.
                        lehrer.AcceptChanges();
                    }
                }

                // add Zeitraum to dataset
                DsErfolgsquotePruefung.ZeitraumRow zeitraum = ds.Zeitraum.NewZeitraumRow();
                // Both period bounds must be set, because Value throws on a null date. The text
                // uses the short date format of the current culture.
                zeitraum.ZeitraumVon = parameter.ZeitraumVon.Value.ToShortDateString();
                zeitraum.ZeitraumBis = parameter.ZeitraumBis.Value.ToShortDateString();
                if (praktisch)
                {
                    zeitraum.Praktisch = "praktisch";
                }
                // The two checks are exclusive, so exactly one label is always set.
                if (!praktisch)
                {
                    zeitraum.Praktisch = "theoretisch";
                }
                ds.Zeitraum.AddZeitraumRow(zeitraum);

                return ds;
            }
        }
    }
}
