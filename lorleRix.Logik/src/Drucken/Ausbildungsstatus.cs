/*
 * Builds the data set for a training-status report. It adds four fixed status rows, one row per
 * non-deleted licence class, and one row per class-status pair counting the non-deleted students
 * who applied for that class and have that status. The report template comes in through the
 * constructor and is returned unchanged by GetEmptyReportDocument.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources.Statistik;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    class Ausbildungsstatus : DruckenBase
    {
        /// <summary>
        /// Template passed in by the caller and returned as is, so the report is filled into that
        /// same instance.
        /// </summary>
        ReportDocument doc;

        public Ausbildungsstatus(string benutzername, ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;

        }
        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }
        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
           
            // Every query below is enumerated inside this block, because the context is disposed
            // when the block ends.
            using(var db = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                DsAusbildungsstatus ds = new DsAusbildungsstatus();

                // Both queries are deferred, so schueler is run again against the database for
                // each class-status pair below.
                var klassen = db.Fuehrerscheinklasse.Where(k => k.Geloescht == false);
                var schueler = db.Schueler.Where(s => s.Geloescht == false);

                // The numbers 1 to 4 given here are the values each student's Ausbildungsstatus is
                // compared with in the count loop.
                var row = ds.Ausbildungsstatus.NewAusbildungsstatusRow();
                row.Ausbildungsstatus = "In Ausbildung";
                row.Status = 1;
                ds.Ausbildungsstatus.AddAusbildungsstatusRow(row);

                row = ds.Ausbildungsstatus.NewAusbildungsstatusRow();
                row.Ausbildungsstatus = "Theorie bestanden";
                row.Status = 2;
                ds.Ausbildungsstatus.AddAusbildungsstatusRow(row);

                row = ds.Ausbildungsstatus.NewAusbildungsstatusRow();
                row.Ausbildungsstatus = "Abgeschlossen";
                row.Status = 3;
                ds.Ausbildungsstatus.AddAusbildungsstatusRow(row);

                row = ds.Ausbildungsstatus.NewAusbildungsstatusRow();
                row.Ausbildungsstatus = "Abgebrochen";
                row.Status = 4;
                ds.Ausbildungsstatus.AddAusbildungsstatusRow(row);

                foreach (var k in klassen)
                {
                    var krow = ds.Klasse.NewKlasseRow();
                    krow.KlasseID = k.KlasseID;
                    krow.Klassenbezeichnung = k.KlassenBezeichnung;
                    ds.Klasse.AddKlasseRow(krow); 
                }

                // This is the cross product of classes and statuses: 3 classes give 3 × 4 = 12
                // Aktuell rows, and pairs with no students keep the count 0.
                foreach(var klasse in ds.Klasse)
                {
                    foreach(var ausbildungsstatus in ds.Ausbildungsstatus)
                    {
                        DsAusbildungsstatus.AktuellRow aktuell = ds.Aktuell.NewAktuellRow();

                        aktuell.KlasseID = klasse.KlasseID;
                        aktuell.Status = ausbildungsstatus.Status;
                        aktuell.Anzahl = 0;


                        // The count is raised once per matching student that is read, so each pass
                        // fetches those students rather than asking only for a number.
                        foreach (var s in schueler.Where(s => (int)s.Ausbildungsstatus == ausbildungsstatus.Status && s.BeantragteKlassenID == klasse.KlasseID))
                        {
                            aktuell.Anzahl++;
                        }
                        ds.Aktuell.AddAktuellRow(aktuell);
                    }
                }

             
                return ds;
            }
        }
    }
}
