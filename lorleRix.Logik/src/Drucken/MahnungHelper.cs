/*
 * Fills the data set for payment reminders. For each selected reminder ID it loads the reminder
 * with its student and writes one row of preformatted strings, then adds the shared texts under ID
 * 1. The report is either the one passed to the constructor or a new default reminder report.
 */
using System;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using System.Data;
using lorleRix.Drucken;
using lorleRix.DataAccess;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Logik.Drucken
{
    public class MahnungHelper : DruckenBase
    {
        /// <summary>
        /// GetEmptyReportDocument returns this as-is, so repeated calls hand back the same
        /// instance.
        /// </summary>
        private ReportDocument doc;
        public MahnungHelper(string benutzername, ReportDocument doc): base(benutzername)
        {
            this.doc = doc;
        }

        public MahnungHelper(string benutzername)
            : base(benutzername)
        {
            doc = new lorleRix.Drucken.Reports.Mahnung.Mahnung();
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc; 
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext persist = new FahrschulContext(Benutzername, Fahrschule))
            {
                lorleRix.Drucken.DataSources.Mahnung.Mahnung ds = new lorleRix.Drucken.DataSources.Mahnung.Mahnung();

                foreach (int id in parameter.AuswahlDatensaetze)
                {
                    // Include loads the student with the reminder; Single throws unless exactly
                    // one reminder has this ID.
                    lorleRix.DatenVertrag.Mahnung mahnung = persist.Mahnung.Include("Schueler").Single(x => x.MahnungID == id);

                    lorleRix.Drucken.DataSources.Mahnung.Mahnung.MahnungRow row = ds._Mahnung.NewMahnungRow();
                    row["MahnungID"] = mahnung.MahnungID;
                    row["Datum"] = mahnung.Datum.ToString();
                    // Amounts use the current culture's currency format. The total adds the fee to
                    // the amount, e.g. 50 + 5 gives 55 before formatting.
                    row["Betrag"] = mahnung.Betrag.ToString("c");
                    row["Zuschlag"] = mahnung.Gebuehr.ToString("c");
                    row["Betrag_insgesamt"] = (mahnung.Betrag + mahnung.Gebuehr).ToString("c");
                    row["Anrede"] = mahnung.Schueler.Anrede;
                    row["Vorname_Name"] = mahnung.Schueler.Vorname + " " + mahnung.Schueler.Name;
                    row["Straße"] = mahnung.Schueler.Strasse;
                    row["PLZ_Ort"] = mahnung.Schueler.Plz + " " + mahnung.Schueler.Ort;
                    row["Name"] = mahnung.Schueler.Name;
                    row["Kopf"] = mahnung.MahnungKopf;
                    row["Fuß"] = mahnung.MahnungFuss;
                    // This matches the ID 1 passed to AddTexteRow below.
                    row["ParentID"] = 1;

                    ds._Mahnung.AddMahnungRow(row);
                }

                var texte = new lorleRix.Logik.Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, texte, 1, parameter);
                return ds;
            }
        }
    }
}
