/*
 * Fills the account-definition report dataset with one row per account not flagged as deleted, and
 * reuses the report document passed to the constructor. Each row shows the account type's display
 * name, the number, the name and the VAT rate. Each row is followed by an AddTexteRow call with
 * its KontoID.
 */
using lorleRix.DatenVertrag;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    internal class Kontendefinition : DruckenBase
    {
        CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

        public Kontendefinition(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var ctx = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                var daten = new lorleRix.Drucken.DataSources.Buchhaltung.Konto();

                var konten = ctx.Konto.Where(x => x.Geloescht == false);

                foreach (Konto konto in konten)
                {
                    var kontoRow = daten._Konto.NewKontoRow();

                    #region Spalten
                    // The account type's enum member is looked up by reflection and its
                    // DisplayAttribute Name is printed; both First calls throw if the member or
                    // the attribute is missing.
                    kontoRow.KontoArt = konto.Kontoart.GetType().GetMember(konto.Kontoart.ToString())
                        .First()
                        .GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), false)
                        .Cast<System.ComponentModel.DataAnnotations.DisplayAttribute>().First().Name;

                    kontoRow.KontoID = konto.KontoID;
                    kontoRow.KontoNr = konto.KontoNr.ToString();

                    // Accounts without MwStID print "-". Otherwise the rate is loaded with a
                    // separate query per account and suffixed, so 19 becomes "19 %".
                    kontoRow.MwSt = konto.MwStID == null ? "-" : ctx.MwSt.Single(x => x.MwStID == konto.MwStID).MwStSatz.ToString() + " %";
                    kontoRow.Name = konto.KontoName;

                    #endregion

                    daten._Konto.AddKontoRow(kontoRow);

                    // Texte zuordnen
                    var textController = new lorleRix.Logik.Texte.Texte(Benutzer);
                    DatenVertrag.Text text = textController.GetText();
                    AddTexteRow(daten, text, konto.KontoID, parameter);
                }

                return daten;
            }
        }
    }
}
