/*
 * Computes the figures for a VAT pre-declaration over ZeitraumVon to ZeitraumBis. Non-deleted
 * credit bookings that carry a UstKontoID are summed per account and VAT rate into Einnahmen rows,
 * and non-deleted debit bookings with a VstKontoID likewise into Ausgaben rows. The income rows
 * are then regrouped by SteuerID into Umsatzsteuer rows. A single Summen row holds the totals, the
 * input tax and the payable amount. One text row keyed 1 is added at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Buchhaltung;

namespace lorleRix.Logik.Drucken
{
    class Umsatzsteuervoranmeldung: DruckenBase
    {
        /// <summary>
        /// Report supplied through the constructor and returned unchanged by
        /// GetEmptyReportDocument.
        /// </summary>
        private ReportDocument doc;

        public Umsatzsteuervoranmeldung(string benutzername, ReportDocument doc)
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
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new DsUmsatzsteuervoranmeldung();

                //Bilde Einnahmen
                foreach (var k in db.Konto.Include("HabenBuchungen.MwSt")) 
                {
                    
                    // Days are walked from ZeitraumVon to ZeitraumBis inclusive, and bookings are
                    // matched by exact equality on Datum; if Von lies after Bis, no booking is
                    // read and all sums end up 0. The day loop runs once per account, so every
                    // account costs one pass over the range even without bookings.
                    for (DateTime datum = (DateTime)parameter.ZeitraumVon; datum <= (DateTime)parameter.ZeitraumBis; datum = datum.AddDays(1))
                    {
                        // Bookings flagged Geloescht are skipped before any amount is taken.
                        foreach (var einnahmebuchung in k.HabenBuchungen.Where(e => e.Datum == datum && !e.Geloescht))
                        {
                            if (einnahmebuchung.UstKontoID.HasValue)
                            {
                                // A booking without MwSt is counted at rate 0 and, when it starts
                                // a new row, with SteuerID 0.
                                decimal mwst = einnahmebuchung.MwSt != null ? einnahmebuchung.MwSt.MwStSatz : 0;

                                // Income rows are grouped by account and rate: a later booking
                                // with the same pair is added to the existing row instead of
                                // creating a new one.
                                var rows = ds.Einnahmen.Where(e => e.KontoID == einnahmebuchung.HabenKontoID && e.MwSt == mwst).ToList();
                                if (rows.Count > 0)
                                {
                                    var row = rows.First();
                                    // Brutto gets HabenBetrag plus UstBetrag and Netto only
                                    // HabenBetrag, so Brutto minus Netto is the summed output tax;
                                    // e.g. an existing row at 119/100 plus a booking of 50 with
                                    // 9.50 tax becomes 178.50/150. AcceptChanges ends the edit and
                                    // marks the row unchanged.
                                    row.BeginEdit();
                                    if(einnahmebuchung.HabenBetrag.HasValue)
                                    {
                                        row.Brutto += einnahmebuchung.HabenBetrag.GetValueOrDefault();
                                    }
                                    if(einnahmebuchung.UstBetrag.HasValue)
                                    {
                                        row.Brutto += einnahmebuchung.UstBetrag.GetValueOrDefault();
                                    }
                                    if(einnahmebuchung.HabenBetrag.HasValue)
                                    {
                                        row.Netto += einnahmebuchung.HabenBetrag.GetValueOrDefault();
                                    }
                                    row.AcceptChanges();
                                }
                                else
                                {
                                    var row = ds.Einnahmen.NewEinnahmenRow();
                                    row.KontoID = k.KontoID;
                                    row.Kontobezeichnung = k.KontoName;
                                    row.KontoNr = k.KontoNr;
                                    // SteuerID is only set when the row is created; bookings
                                    // merged into it later keep the first booking's SteuerID.
                                    row.SteuerID = einnahmebuchung.MwSt != null ? einnahmebuchung.MwSt.MwStID : 0;
                                    row.MwSt = mwst;
                                    if (einnahmebuchung.HabenBetrag.HasValue)
                                    {
                                        row.Brutto = einnahmebuchung.HabenBetrag.GetValueOrDefault();
                                    }
                                    if (einnahmebuchung.UstBetrag.HasValue)
                                    {
                                        row.Brutto += einnahmebuchung.UstBetrag.GetValueOrDefault();
                                    }
                                    if (einnahmebuchung.HabenBetrag.HasValue)
                                    {
                                        row.Netto = einnahmebuchung.HabenBetrag.GetValueOrDefault();
                                    }
                                    // Every row in this data set gets MasterID 1, the same value
                                    // the Summen row receives.
                                    row.MasterID = 1;
                                    ds.Einnahmen.AddEinnahmenRow(row);
                                }
                            } //keine Umsatzsteuer, Buchung wird ignoriert
                        }
                    }

                }

                // The expense side mirrors the income side, with SollBetrag as net and VstBetrag
                // as input tax, grouped by SollKontoID and the booking's MwSt rate. These rows get
                // no SteuerID and are not carried into the Umsatzsteuer table.
                foreach (var k in db.Konto.Include("SollBuchungen").Include("MwSt"))
                {
                    for (DateTime datum = (DateTime)parameter.ZeitraumVon; datum <= (DateTime)parameter.ZeitraumBis; datum = datum.AddDays(1))
                    {
                        foreach (var ausgabebuchung in k.SollBuchungen.Where(e => e.Datum == datum && !e.Geloescht))
                        {
                            if (ausgabebuchung.VstKontoID.HasValue)
                            {
                                var rows = ds.Ausgaben.Where(e => e.KontoID == ausgabebuchung.SollKontoID && e.MwSt == ausgabebuchung.MwSt.MwStSatz).ToList();
                                if (rows.Count > 0)
                                {
                                    var row = rows.First();
                                    row.BeginEdit();
                                    if (ausgabebuchung.SollBetrag.HasValue)
                                    {
                                        row.Brutto += ausgabebuchung.SollBetrag.Value;
                                    }
                                    if (ausgabebuchung.VstBetrag.HasValue)
                                    {
                                        row.Brutto += ausgabebuchung.VstBetrag.Value;
                                    }
                                    if (ausgabebuchung.SollBetrag.HasValue)
                                    {
                                        row.Netto += ausgabebuchung.SollBetrag.Value;
                                    }
                                    row.AcceptChanges();
                                }
                                else
                                {
                                    var row = ds.Ausgaben.NewAusgabenRow();
                                    row.KontoID = k.KontoID;
                                    row.Kontobezeichnung = k.KontoName;
                                    row.KontoNr = k.KontoNr;
                                    row.MwSt = ausgabebuchung.MwSt.MwStSatz;
                                    if (ausgabebuchung.SollBetrag.HasValue)
                                    {
                                        row.Brutto = ausgabebuchung.SollBetrag.Value;
                                    }
                                    if (ausgabebuchung.VstBetrag.HasValue)
                                    {
                                        row.Brutto += ausgabebuchung.VstBetrag.Value;
                                    }
                                    if (ausgabebuchung.SollBetrag.HasValue)
                                    {
                                        row.Netto = ausgabebuchung.SollBetrag.Value;
                                    }
                                    row.MasterID = 1;
                                    ds.Ausgaben.AddAusgabenRow(row);
                                }
                            }
                        }
                    }
                }

                // A single Summen row collects all totals; each sum is set to 0 before the loops
                // add to it.
                var summeRow = ds.Summen.NewSummenRow();
                summeRow.SummeEinnahmenNetto = 0;
                summeRow.SummeEinnahmenBrutto = 0;

                //Berechne die Summe aller Einnahmen (Netto und Brutto)
                foreach (DsUmsatzsteuervoranmeldung.EinnahmenRow einnahme in ds.Einnahmen)
                {
                    summeRow.SummeEinnahmenNetto += einnahme.Netto;
                    summeRow.SummeEinnahmenBrutto += einnahme.Brutto;
                    // Umsatzsteuer rows are grouped by SteuerID, not by rate, so income rows of
                    // different accounts with the same tax key add up. SteuerBetrag is Brutto
                    // minus Netto, e.g. rows at 119/100 and 107/100 with different keys give two
                    // rows with tax 19 and 7.
                    var rows = ds.Umsatzsteuer.Where(e => e.SteuerID == einnahme.SteuerID).ToList();
                    if (rows.Count > 0)
                    {
                        var row = rows.First();
                        row.BeginEdit();
                        row.NettoSummeBetrag = row.NettoSummeBetrag + einnahme.Netto;
                        row.SteuerBetrag = row.SteuerBetrag + (einnahme.Brutto - einnahme.Netto);
                        row.AcceptChanges();
                    }
                    else
                    {
                        var row = ds.Umsatzsteuer.NewUmsatzsteuerRow();
                        row.SteuerID = einnahme.SteuerID;
                        row.NettoSummeBetrag = einnahme.Netto;
                        row.Steuersatz = einnahme.MwSt;
                        row.MasterID = 1;
                        row.SteuerBetrag = einnahme.Brutto - einnahme.Netto;
                        ds.Umsatzsteuer.AddUmsatzsteuerRow(row);
                    }
                }

                summeRow.SummeAusgabenNetto = 0;
                summeRow.SummeAusgabenBrutto = 0;

                //Berechne die Summe aller Ausgaben (Netto und Brutto)
                foreach (DsUmsatzsteuervoranmeldung.AusgabenRow ausgabe in ds.Ausgaben)
                {
                    summeRow.SummeAusgabenNetto += ausgabe.Netto;
                    summeRow.SummeAusgabenBrutto += ausgabe.Brutto;
                }

                //Sonderfall: Umsatz-zu-Vorsteuer-Überschuss
                summeRow.UeberschussNetto = summeRow.SummeEinnahmenNetto - summeRow.SummeAusgabenNetto;

                // Input tax is derived as expense Brutto minus Netto, which is the VstBetrag that
                // was summed into Brutto.
                summeRow.VorsteuerAusgabenBruttoMinusAusgabenNetto = summeRow.SummeAusgabenBrutto - summeRow.SummeAusgabenNetto;


                summeRow.SteuerGesamt = 0;
                summeRow.UmsaetzeGesamt = 0;

                //Berechne die Gesamtsteuer (und Netto-Umsätze)
                foreach (DsUmsatzsteuervoranmeldung.UmsatzsteuerRow steuer in ds.Umsatzsteuer)
                {
                    // SteuerGesamt and UmsaetzeGesamt total the Umsatzsteuer rows. The payable
                    // amount is then SteuerGesamt minus the input tax, e.g. 26 output tax against
                    // 38 input tax gives -12, so a negative value means more input than output
                    // tax.
                    summeRow.SteuerGesamt += steuer.SteuerBetrag;
                    summeRow.UmsaetzeGesamt += steuer.NettoSummeBetrag;
                }
                //Berechne die Umsatzsteuerzahllast
                summeRow.UmsatzsteuerZahllast = summeRow.SteuerGesamt - summeRow.VorsteuerAusgabenBruttoMinusAusgabenNetto;

                summeRow.MasterID = 1;

                // The period is stored as short date text in the current culture.
                summeRow.ZeitraumVon = ((DateTime)parameter.ZeitraumVon).ToShortDateString();
                summeRow.ZeitraumBis = ((DateTime)parameter.ZeitraumBis).ToShortDateString();

                ds.Summen.AddSummenRow(summeRow);

                // One text row keyed 1 is added for the whole declaration.
                var txt = new Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, txt, 1, parameter);
                return ds;
            }
        }
    }
}
