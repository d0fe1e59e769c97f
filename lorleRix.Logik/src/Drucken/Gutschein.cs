/*
 * Prepares vouchers for printing. GetEmptyReportDocument picks one of four voucher layouts by the
 * id string given to the constructor and sets it to landscape. CreateDataSet fills one Gutschrift
 * row per voucher ID in parameter.AuswahlDatensaetze, each followed by an AddTexteRow call
 * carrying that voucher's ID.
 */
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    internal class Gutschein : DruckenBase
    {
        CrystalDecisions.CrystalReports.Engine.ReportDocument doc;
        /// <summary>
        /// Layout key, compared exactly with "car1", "car2", "car3" and "bike1".
        /// </summary>
        string id;

        public Gutschein(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc, string id) : base(benutzername)
        {
            this.doc = doc;
            this.id = id;
        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            // Starts as a blank ReportDocument; an id matching none of the four keys leaves it in
            // place, and the landscape setting below still applies to it.
            CrystalDecisions.CrystalReports.Engine.ReportDocument result = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            
            if (id == "car1")
            {
                result = new lorleRix.Drucken.Reports.Gutschein.car1();
            }
            if (id == "car2")
            {
                result = new lorleRix.Drucken.Reports.Gutschein.car2();
            }
            if (id == "car3")
            {
                result = new lorleRix.Drucken.Reports.Gutschein.car3();
            }
            if (id == "bike1")
            {
                result = new lorleRix.Drucken.Reports.Gutschein.bike1();
            }

            // Set after the selection, so every layout, including the blank fallback, prints
            // landscape.
            result.PrintOptions.PaperOrientation = CrystalDecisions.Shared.PaperOrientation.Landscape;
            return result;
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var ctx = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                var gutscheinDaten = new lorleRix.Drucken.DataSources.DsGutschein.Gutschein();

                // Inside this loop id is the int loop variable, which hides the string field of
                // the same name.
                foreach (int id in parameter.AuswahlDatensaetze)
                { 
                    // Single throws when no voucher, or more than one, has this ID, which stops
                    // the whole dataset from being built.
                    var gutschein = ctx.Gutschein.Single(x => x.GutscheinID == id);
                    var row = gutscheinDaten.Gutschrift.NewGutschriftRow();
                    
                    // The amount is its own ToString followed by " €", and the date uses the
                    // current culture's short date format.
                    row.Betrag = gutschein.Betrag.ToString() + " €";
                    row.Datum = gutschein.Datum.ToShortDateString();
                    row.GutscheinNr = gutschein.GutscheinNr;
                    row.Fuer = gutschein.Fuer;
                    row.Von = gutschein.Von;
                    row.GutscheinID = id;

                    gutscheinDaten.Gutschrift.AddGutschriftRow(row);

                    // Texte zuordnen
                    var textController = new lorleRix.Logik.Texte.Texte(Benutzer);
                    DatenVertrag.Text text = textController.GetText();
                    AddTexteRow(gutscheinDaten, text, id, parameter);
                }

                return gutscheinDaten;
            }
        }
    }
}
