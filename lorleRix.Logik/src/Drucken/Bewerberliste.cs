/*
 * Builds the data set for an applicant list from the student IDs selected in the print parameters.
 * It adds one row per student with name and requested licence class, then the texts row and the
 * driving school's name and address.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.Drucken.DataSources.Pruefung;
using System;
using System.Data;
using System.Linq;
using System.Data.Entity;
using lorleRix.Logik.Texte;

namespace lorleRix.Logik.Drucken
{
    public class Bewerberliste : DruckenBase
    {
        ReportDocument doc;

        public Bewerberliste(string benutzername, ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }
        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }
        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var db = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                DsBewerberliste ds = new DsBewerberliste();

                foreach (var id in parameter.AuswahlDatensaetze)
                {
                    // Include loads the requested class in the same query, and Single throws if
                    // the ID matches no student or more than one.
                    var schueler = db.Schueler.Include("BeantragteKlasse").Single(s => s.SchuelerID == id);

                   
                    var sRow = ds.Schueler.NewSchuelerRow();
                    sRow.BeantragteKlasse = schueler.BeantragteKlasse.KlassenBezeichnung;
                    sRow.Name = schueler.Name;
                    sRow.Vorname = schueler.Vorname;
                    // Every student row gets parent key 1, the same key given to the texts row and
                    // the driving-school row, so all rows link to one header.
                    sRow.ParentID = 1;
                    sRow.SchuelerID =id;
                    ds.Schueler.AddSchuelerRow(sRow);
                       
                }
                var t = new Texte.Texte(Benutzer).GetText();

                //Standardausdruck-Fahrschulinfos
                AddTexteRow(ds, t, 1, parameter);
                var fsRow = ds.Fahrschule.NewFahrschuleRow();
                fsRow.Fahrschule = t.Fahrschule;
                // Postcode and town are joined with one space, so "12345" and "Ort" become "12345
                // Ort".
                fsRow.PLZOrt = t.Plz + " " + t.Ort;
                fsRow.ParentID = 1;
                fsRow.Strasse = t.Strasse;
                ds.Fahrschule.AddFahrschuleRow(fsRow);

                return ds;
            }
        }
    }
}
