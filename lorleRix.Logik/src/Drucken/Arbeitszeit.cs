/*
 * Builds the DataSet for a working-time report covering the instructors selected in
 * parameter.AuswahlDatensaetze over the period ZeitraumVon to ZeitraumBis. For each instructor,
 * every non-deleted service type becomes a row that counts the instructor's entries of that type
 * in the period and sums their durations. Rows without entries are dropped. The report document is
 * handed in by the caller and returned unchanged as the empty report.
 */
namespace lorleRix.Logik.Drucken
{
    using System;
    using System.Data;
    using System.Linq;
    using lorleRix.DataAccess.FSDaten;
    using lorleRix.DatenVertrag;
    using lorleRix.Drucken.DataSources.Buchhaltung;
    using lorleRix.Drucken.DataSources.DsFahrlehrer;
    using lorleRix.Logik.Texte;
    using System.Data.Entity;
    using CrystalDecisions.CrystalReports.Engine;

    internal class Arbeitszeit : DruckenBase 
    {
        /// <summary>
        /// Set by the constructor and returned by GetEmptyReportDocument instead of creating a new
        /// report.
        /// </summary>
        private ReportDocument doc = null;

        public Arbeitszeit(string benutzername, ReportDocument doc)
            : base(benutzername) 
        {
            this.doc = doc;
        }
        
        protected override ReportDocument GetEmptyReportDocument()
        {
            return this.doc;
        }



        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var data = new global::lorleRix.Drucken.DataSources.DsFahrlehrer.Arbeitszeit();

                lorleRix.Drucken.DataSources.DsFahrlehrer.Arbeitszeit.ZeitraumRow zeitraumRow = data.Zeitraum.NewZeitraumRow();
                // Both period bounds must be set, since reading Value on an empty nullable throws
                // InvalidOperationException.
                zeitraumRow.ZeitraumVon = parameter.ZeitraumVon.Value.ToShortDateString();
                zeitraumRow.ZeitraumBis = parameter.ZeitraumBis.Value.ToShortDateString();
                data.Zeitraum.AddZeitraumRow(zeitraumRow);

                foreach (var lehrer in fc.Fahrlehrer.Where(x => parameter.AuswahlDatensaetze.Contains(x.FahrlehrerID)))
                {
                    // A deferred query, run again on each Any and Where below; it keeps
                    // non-deleted, non-dirty entries of this instructor whose date lies within
                    // both bounds, inclusive.
                    var leistungenDerLeistungsListe = fc.LeistungListe.Include("Klasse").Include("leistung").Where(e => e.FahrlehrerID == lehrer.FahrlehrerID && !e.Geloescht && !e.Dirty && e.Datum <= parameter.ZeitraumBis.Value && e.Datum >= parameter.ZeitraumVon.Value);

                    if (leistungenDerLeistungsListe != null)
                    {
                        foreach (var leistung in fc.Leistung.Where(e => !e.Geloescht))
                        {
                            var zeile = data.Leistung.NewLeistungRow();
                            zeile.Anzahl = 0;
                            zeile.Beschreibung = leistung.LeistungName;
                            zeile.DauerAngeglichen = 0;
                            zeile.Dauer = 0;
                            // Label of the form "ID - Anrede Vorname Name".
                            zeile.Fahrlehrer = lehrer.FahrlehrerID + " - " + lehrer.Anrede + " " + lehrer.Vorname + " " + lehrer.Name;
                            zeile.FahrlehrerID = lehrer.FahrlehrerID;
                            zeile.LeistungID = leistung.LeistungID;
                            zeile.LeistungKurz = leistung.LeistungNameKurz;

                            if (leistungenDerLeistungsListe.Any(e => e.LeistungID == leistung.LeistungID))
                            {
                                foreach (var leistung2 in leistungenDerLeistungsListe.Where(e => e.LeistungID == leistung.LeistungID))
                                {
                                    // DauerAngeglichen counts the duration in 45-minute units.
                                    // Example: entries of 90 and 45 give Dauer 135,
                                    // DauerAngeglichen 3.0 and Anzahl 2.
                                    zeile.DauerAngeglichen += ((double)leistung2.Dauer / 45.0);
                                    zeile.Dauer += leistung2.Dauer.Value;
                                    zeile.Anzahl += 1;
                                }

                                // Only service types with at least one entry reach the report.
                                if (zeile.Anzahl > 0)
                                {
                                    data.Leistung.AddLeistungRow(zeile);
                                }
                            }
                        }
                    }
                }

                Text text = new Texte(this.Benutzer).GetText();
                AddTexteRow(data, text, 0, parameter);

                return data;
            }
        }
    }
}
