/*
 * Fills a DsEntschuldigungsschreiben dataset for the report document passed in at construction,
 * and GetEmptyReportDocument hands back that same instance. For each selected student ID it loads
 * the student from a FahrschulContext, copies the address data into one Schueler row with a
 * composed salutation, and then adds that student's text rows through AddTexteRow.
 */
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.Drucken.DataSources.Pruefung;
using lorleRix.Logik.Texte;
using System.Data;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Logik.Drucken
{
    class Entschuldigungsschreiben : DruckenBase
    {
        private ReportDocument doc;

        public Entschuldigungsschreiben(string benutzername, ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new DsEntschuldigungsschreiben();

                foreach (var schuelerID in parameter.AuswahlDatensaetze)
                {
                    // Single throws if the ID matches no student or more than one, so one bad
                    // selection aborts the whole dataset.
                    var schueler = context.Schueler.Single(x => x.SchuelerID == schuelerID);

                    var row = ds.Schueler.NewSchuelerRow();

                    row.SchuelerID = schueler.SchuelerID;
                    row.Anrede = schueler.Anrede;
                    row.Vorname = schueler.Vorname;
                    row.Name = schueler.Name;
                    row.Strasse = schueler.Strasse;
                    row.PlzOrt = schueler.Plz + " " + schueler.Ort;
                    row.SchuelerAnrede = "";
                    
                    // Any Anrede other than exactly "Herr" gets the female form. For example,
                    // Anrede "Herr", Vorname "V" and Name "N" give " Herrn V N", and the leading
                    // space is kept.
                    if(row.Anrede.Equals("Herr"))
                    {
                        row.SchuelerAnrede += " Herrn ";
                    }
                    else
                    {
                        row.SchuelerAnrede += " Frau ";
                    }

                    row.SchuelerAnrede = row.SchuelerAnrede + row.Vorname + " " + row.Name;
                    

                    ds.Schueler.AddSchuelerRow(row);

                    // Texte
                    Texte.Texte t = new Texte.Texte(this.Benutzer);
                    var txt = t.GetText();
                    AddTexteRow(ds, txt, schuelerID, parameter);
                }
                return ds;
            }
        }
    }
}
