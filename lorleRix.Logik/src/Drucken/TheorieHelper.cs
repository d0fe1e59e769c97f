/*
 * Builds the DsTheorie data set for a theory attendance printout, one calendar day at a time from
 * ZeitraumVon to ZeitraumBis. The first lesson of each day becomes an Unterricht row, and its
 * attendees become Schueler rows linked to it by UnterrichtID. A text row is then added for that
 * lesson through AddTexteRow. Days without a lesson add nothing.
 */
using System;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.DsTheorie;

namespace lorleRix.Logik.Drucken
{
    class TheorieHelper: DruckenBase
    {
        /// <summary>
        /// Report supplied through the constructor and returned unchanged by
        /// GetEmptyReportDocument.
        /// </summary>
        private ReportDocument doc;

        public TheorieHelper(string benutzername, ReportDocument doc)
            :base(benutzername)
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                DsTheorie ds = new DsTheorie();

                // Both bounds are included; if ZeitraumVon lies after ZeitraumBis, no day is read
                // and the returned set is empty.
                for (DateTime datum = (DateTime) parameter.ZeitraumVon; datum <= (DateTime) parameter.ZeitraumBis; datum = datum.AddDays(1))// Datum für Datum lesen
                {
                    // Numbering restarts for every day, so each lesson's list begins at 1.
                    int i = 0;
                    IQueryable<DatenVertrag.Unterricht> bestimmterUnterricht = db.Unterricht.Include("Anwesenheitsliste.Schueler").Include("Fahrlehrer").Include("Klasse").Include("Thema").Where((x) => x.Datum == datum);


                    DsTheorie.UnterrichtRow unterrichtRow = ds.Unterricht.NewUnterrichtRow();
                    try
                    {
                        // Only the first lesson of the day is used; on a day with none, First
                        // throws InvalidOperationException, which the catch at the end of the loop
                        // body swallows.
                        var unterricht = bestimmterUnterricht.First();
                        {
                            unterrichtRow["UnterrichtID"] = unterricht.UnterrichtID;
                            unterrichtRow["Datum"] = unterricht.Datum.ToShortDateString();
                            // Anfangszeit is turned into text, parsed back with Convert.ToDateTime
                            // and cut to its short time in the current culture before " Uhr" is
                            // added, e.g. under a German culture 08:30 becomes "08:30 Uhr".
                            unterrichtRow["Anfangszeit"] = Convert.ToDateTime(unterricht.Anfangszeit.ToString()).ToShortTimeString() + " Uhr";
                            unterrichtRow["Dauer"] = unterricht.Dauer;
                            unterrichtRow["Thema"] = unterricht.Thema.ThemaName; // Dies parameter muss so gelesen werden weil in CrystalReport ein Parameter ist
                            unterrichtRow["FilialNummer"] = unterricht.FilialeID;
                            unterrichtRow["Fahrlehrer"] = unterricht.Fahrlehrer.Vorname + " " + unterricht.Fahrlehrer.Name;
                            unterrichtRow["Klasse"] = unterricht.Klasse == null ? "" : unterricht.Klasse.KlassenBezeichnung; // Wenn ein Unterricht kein Klasse zeugehört den Klassename muss als leer stelen weil sonst error erscheint

                            ds.Unterricht.Rows.Add(unterrichtRow);

                            foreach (var schuler in unterricht.Anwesenheitsliste)
                            {
                                DsTheorie.SchuelerRow schulerRow = ds.Schueler.NewSchuelerRow();
                                DatenVertrag.Schueler Schuelers = schuler.Schueler;

                                schulerRow["SchuelerID"] = Schuelers.SchuelerID;
                                schulerRow["Vorname"] = Schuelers.Vorname;
                                schulerRow["Nachname"] = Schuelers.Name;
                                schulerRow["Fahrlehrer"] = Schuelers.Stammfahrlehrer;
                                schulerRow["UnterrichtID"] = unterricht.UnterrichtID;
                                schulerRow["Nummer"] = ++i; // Hier wird die automatische Nummerierung eingeführt
                                // Teilnahmeeinheiten is always the text "0".
                                schulerRow["Teilnahmeeinheiten"] = "0";
                                schulerRow["Nachname_Vorname"] = Schuelers.Name + ", " + Schuelers.Vorname;
                                {
                                    // A row that the Schueler table rejects with a
                                    // ConstraintException is left out; its number from ++i is
                                    // already taken, so the numbering then has a gap.
                                    try
                                    {
                                     ds.Schueler.Rows.Add(schulerRow);
                                    }
                                    catch (System.Data.ConstraintException)
                                    { 
                            
                                    }
                                }
                            }// ende foreach Schueler

                            // One text row per printed lesson, keyed by that lesson's
                            // UnterrichtID.
                            var txt = new Texte.Texte(Benutzer).GetText();
                            AddTexteRow(ds, txt, unterricht.UnterrichtID, parameter);
                        }
                    }
                    catch (InvalidOperationException)//Ausnahmebehandlung kein Unterricht am Tag
                    {
                    }
              
                }// ende für

                return ds;
            }
        }

    }
}
