/*
 * Fills a student data set for a print with one address row and one text row per selected student
 * ID. The rows are filled from the entity loaded for that ID. As in the checklist print, the
 * report document comes from the constructor and is returned as is.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Fahrschueler;
using lorleRix.Logik.Texte;
using System;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    using Schueler = lorleRix.Drucken.DataSources.Fahrschueler.Schueler;
    class Einzugsermaechtigung : DruckenBase
    {
        ReportDocument doc;
        public Einzugsermaechtigung(string benutzername, ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Schueler here is the aliased print data set type; the entity is named with its
                // full DatenVertrag prefix.
                Schueler ds = new Schueler();
                foreach (int schuelerid in parameter.AuswahlDatensaetze)
                {
                    Schueler.SchuelerRow row = ds._Schueler.NewSchuelerRow();

                    // Single needs exactly one student with this ID and throws if there are none
                    // or several, which ends the whole build.
                    DatenVertrag.Schueler schueler = db.Schueler.Single(x => x.SchuelerID == schuelerid);
                    row.Anrede = schueler.Anrede;
                    row.Name = schueler.Name;
                    row.PlzOrt = schueler.Plz + " " + schueler.Ort;
                    // The ID is taken from the selection; it equals the entity's ID because the
                    // query matched on it.
                    row.SchuelerID = schuelerid;
                    row.Strasse = schueler.Strasse;
                    row.Vorname = schueler.Vorname;
                    ds._Schueler.AddSchuelerRow(row);

                    // The text is loaded again for each student and linked to that student's ID.
                    DatenVertrag.Text text = new Texte.Texte(Benutzer).GetText();
                    AddTexteRow(ds, text, schuelerid, parameter);
                }
                return ds;
            }
        }
    }
}
