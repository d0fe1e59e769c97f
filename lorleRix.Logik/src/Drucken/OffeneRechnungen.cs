/*
 * Builds the data set for the open-invoices report. It takes every student and each of their
 * non-credited invoices, and lists an invoice when two different open amounts are both nonzero.
 * The first is a running balance up to the invoice date, taken from Rechnungswesen. The second is
 * the invoice amount minus the payments linked to that invoice in RechnungZahlung, and that is the
 * amount the row shows. A text row is added at the end through AddTexteRow.
 */
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources.Buchhaltung;
using lorleRix.Drucken.Reports.Buchhaltung;
using lorleRix.Logik.Rechnungswesen;
using lorleRix.Logik.Texte;
using System;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    public class OffeneRechnungen : DruckenBase
    {
        public OffeneRechnungen(String benutzername) : base(benutzername)
        {

        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return new lorleRix.Drucken.Reports.Buchhaltung.OffeneRechnungen();
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var context = new lorleRix.DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new DsOffeneRechnungen();

                // Students are loaded with no filter, including those flagged as deleted.
                foreach (DatenVertrag.Schueler schueler in context.Schueler.ToList())
                {
                    foreach (var rechnung in context.Rechnung.Include("Leistungen").Include("Schueler").Include("Zahlungsbedingung").Include("Zahlungen")
                        .Where(e => e.SchuelerID == schueler.SchuelerID && !e.Gutgeschrieben).ToList())
                    {
                        // A new Rechnungswesen is created for every invoice.
                        var rw = new Rechnungswesen.Rechnungswesen(Benutzer);
                        var bisherigeZahlungen = rw.berechneSummeZahlungen(rechnung.SchuelerID, rechnung.RechnungDatum);
                        var bisherigeForderungenAusserhalbDieser = rw.berechneSummeForderungen(rechnung.SchuelerID, rechnung.RechnungDatum) - rechnung.RechnungBetrag;
                        // RechnungBetrag cancels out, so this equals the claims sum minus the
                        // payments sum returned for that date. For example, claims of 300 and
                        // payments of 300 give 0, and the invoice is skipped even if payments
                        // linked to it are missing.
                        decimal offenerBetrag = rechnung.RechnungBetrag + bisherigeForderungenAusserhalbDieser - bisherigeZahlungen;

                        if (offenerBetrag != 0)
                        {
                            var rechnungRow = ds.Rechnung.NewRechnungRow();
                            rechnungRow.SchuelerID = schueler.SchuelerID;
                            rechnungRow.RechnungID = rechnung.RechnungID;
                            rechnungRow.Rechnungsbetrag = rechnung.RechnungBetrag;

                            // The value starts at 0 because the loop below adds up the
                            // RechnungZahlung amounts linked to this invoice.
                            rechnungRow.BisherigeZahlungen = 0;


                            foreach (var r in context.RechnungZahlung.Where(x => x.RechnungID == rechnung.RechnungID).ToList())
                            {
                                rechnungRow.BisherigeZahlungen += r.Betrag;
                            }
                            rechnungRow.OffenerBetrag = rechnungRow.Rechnungsbetrag - rechnungRow.BisherigeZahlungen;
                            rechnungRow.Rechnungsdatum = rechnung.RechnungDatum.ToShortDateString();
                            // The DateTime is kept next to the short-date string, because that
                            // string does not sort by date.
                            rechnungRow.DatumzumSortieren = rechnung.RechnungDatum;

                            rechnungRow.SchuelerName = rechnung.Schueler.Vorname + " " + rechnung.Schueler.Name;
                            rechnungRow.Schuelercode = rechnung.Schueler.SchuelerCode;
                            rechnungRow.Rechnungsnummer = rechnung.RePraefix + rechnung.RechnungNr;

                            // This second check uses the payments linked to the invoice, so a row
                            // is added only when both checks find an open amount.
                            if (rechnungRow.OffenerBetrag != 0)
                            {
                                ds.Rechnung.Rows.Add(rechnungRow);
                            }
                        }
                    }
                }

                var texte = new lorleRix.Logik.Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, texte, 0, parameter);

                return ds;
            }
        }
    }
}
