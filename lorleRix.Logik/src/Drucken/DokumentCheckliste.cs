/*
 * Builds the data for a checklist print for each selected student. Each student is loaded from the
 * driving-school context, and its name and address are copied into a row. Each document flag
 * becomes a single character in that row. A text row for that student is then added through the
 * base class. The report document is passed in at construction and returned unchanged, so both
 * overrides work with the caller's instance.
 */
using CrystalDecisions.CrystalReports.Engine;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Texte;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Fahrschueler;

namespace lorleRix.Logik.Drucken
{
    class DokumentCheckliste : DruckenBase
    {
        private ReportDocument rpDoc = null;
        public DokumentCheckliste(string benutzername, ReportDocument doc) : base(benutzername)
        {
            rpDoc = doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            // The context is opened with the base class's user name and school and is disposed
            // only after every selected row is built, so all entity reads happen inside the loop.
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                DSDokumentCheckliste ds = new DSDokumentCheckliste();

                // One Schueler row and one text row are added per selected ID, in selection order;
                // an empty selection returns an empty data set.
                foreach (var auswahl in parameter.AuswahlDatensaetze)
                {
                    var schueler = db.Schueler.SingleOrDefault(x => x.SchuelerID == auswahl);

                    var schuelerRow = ds.Schueler.NewSchuelerRow();
                    schuelerRow.SchuelerID = schueler.SchuelerID;
                    schuelerRow.Name = schueler.Name;
                    schuelerRow.Vorname = schueler.Vorname;
                    schuelerRow.Anrede = schueler.Anrede;
                    // Postal code and town are joined by one space, e.g. 12345 and Town give
                    // "12345 Town".
                    schuelerRow.PlzOrt = schueler.Plz + " " + schueler.Ort;
                    schuelerRow.Strasse = schueler.Strasse;
                    // Each checklist field below uses the same mapping: character code 254 when
                    // the flag is true, 111 when it is false.
                    schuelerRow.PersonalausweisKopie = schueler.KopiePersonalausweis ? Convert.ToChar(254) : Convert.ToChar(111);
                    schuelerRow.Einverstaendniserklaerung = schueler.Einverstaendniserklaerung ? Convert.ToChar(254) : Convert.ToChar(111);
                    schuelerRow.Sehtest = schueler.Sehtest ? Convert.ToChar(254) : Convert.ToChar(111);
                    schuelerRow.Lichtbild = schueler.Lichtbild ? Convert.ToChar(254) : Convert.ToChar(111);
                    schuelerRow.AmtlicheBedingungen = schueler.AmtlicheBedingungen ? Convert.ToChar(254) : Convert.ToChar(111);
                    schuelerRow.ErsteHilfe = schueler.ErsteHilfe ? Convert.ToChar(254) : Convert.ToChar(111);
                    schuelerRow.AerztlicheUntersuchung = schueler.AerztlicheUntersuchung ? Convert.ToChar(254) : Convert.ToChar(111);
                    schuelerRow.SVAGebuehren = schueler.SVAGebuehren ? Convert.ToChar(254) : Convert.ToChar(111);
                    schuelerRow.SVAPapiere = schueler.PapiereSVA ? Convert.ToChar(254) : Convert.ToChar(111);
                    schuelerRow.SVAPapiereZurueck = schueler.PapiereSVAzurueck ? Convert.ToChar(254) : Convert.ToChar(111);
                    ds.Schueler.AddSchuelerRow(schuelerRow);

                    // A text is fetched for the current user on every pass and passed with this
                    // student's ID, so each student gets its own text row.
                    Text text = new Texte.Texte(Benutzer).GetText();
                    AddTexteRow(ds, text, schueler.SchuelerID, parameter);
                }

                return ds;
            }
        }

        /// <summary>
        /// Returns the instance given to the constructor rather than creating a new one.
        /// </summary>
        protected override ReportDocument GetEmptyReportDocument()
        {
            return rpDoc;
        }
    }
}
