/*
 * Builds the DataSet for the open-items report of one student, the first ID in
 * parameter.AuswahlDatensaetze. It totals the student's receivables and payments, and only when
 * the balance is not zero adds the student row plus per-invoice detail rows. The detail rows
 * spread the payments over the invoices from oldest to newest. It then adds the grand total row
 * and the text row. GetEmptyReportDocument supplies the matching report type.
 */
namespace lorleRix.Logik.Drucken
{
    using System;
    using System.Data;
    using System.Linq;
    using CrystalDecisions.CrystalReports.Engine;
    using lorleRix.DatenVertrag;
    using lorleRix.Drucken.DataSources.Buchhaltung;
    using lorleRix.Drucken.Reports.Buchhaltung;
    using lorleRix.Logik.Texte;
    using lorleRix.DataAccess.FSDaten;
    using System.Data.Entity;
    using lorleRix.Drucken.DataSources;

    internal class AlleineOffenePostenliste : DruckenBase
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="AlleineOffenePostenliste"/> Klasse.
        /// </summary>
        /// <param name="benutzername"></param>
        public AlleineOffenePostenliste(string benutzername)
            : base(benutzername)
        {
        }

        /// <summary>
        /// Erzeugt das DataSet für den Druck.
        /// </summary>
        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new DSAlleineOffenePostenliste();

                char? aktBuchstabe = null;
                decimal gesamt = 0;

                // Jeder Schüler steht in einer eigenen Tabelle, deshalb kann Parent-ID immer an 1 hängen.
                var id = parameter.AuswahlDatensaetze[0];

                foreach (Schueler schueler in fc.Schueler
                                .Include("Rechnungen")
                                .Include("Buchungen")
                                .Include("Leistungen")
                                .Where(x => !x.Geloescht && x.SchuelerID == id)
                                .OrderBy(x => x.Name)
                                .ThenBy(x => x.Vorname))
                {
                    DSAlleineOffenePostenliste.SchuelerRow row = ds.Schueler.NewSchuelerRow();
                    row.SchuelerID = schueler.SchuelerID;
                    row.Name = schueler.Name;
                    row.Vorname = schueler.Vorname;
                    row.Schuelercode = schueler.SchuelerCode;
                    row.ParentID = 1;
                    // Receivables are the invoices not credited back plus the non-deleted,
                    // non-dirty services that are not yet invoiced (RechnungID null), with a
                    // missing price counted as 0.
                    row.Forderungen = schueler.Rechnungen.Where(x => !x.Gutgeschrieben).Sum(x => x.RechnungBetrag);
                    row.Forderungen += schueler.Leistungen.Where(x => !x.Geloescht && !x.Dirty && x.RechnungID == null).Sum(x => x.Preis ?? 0);
                    // Payments are incoming payments (SollBetrag) minus credit notes
                    // (HabenBetrag), skipping deleted bookings and those with a SplittBuchungID.
                    // Example: invoices 300, unbilled services 50 and payments 200 give
                    // receivables 350, payments 200 and balance 150.
                    row.Zahlungen = schueler.Buchungen.Where(x => !x.Geloescht && x.SplittBuchungID == null && x.Vorgang == Vorgang.Zahlungseingang).Sum(x => x.SollBetrag ?? 0);
                    row.Zahlungen -= schueler.Buchungen.Where(x => !x.Geloescht && x.SplittBuchungID == null && x.Vorgang == Vorgang.Gutschrift).Sum(x => x.HabenBetrag ?? 0);
                    row.Saldo = row.Forderungen - row.Zahlungen;

                    // Nur schreiben, wenn es etwas zu holen gibt
                    if (row.Saldo != 0)
                    {
                        gesamt += row.Saldo;

                        // Einzelauflistung
                        var restzahlungsbetrag = row.Zahlungen;
                        var ersteRechnung = true;
                        foreach (var rechnung in schueler.Rechnungen.OrderBy(x => x.RechnungDatum).Where(x => !x.Gutgeschrieben))
                        {
                            DSAlleineOffenePostenliste.EinzelauflistungRow r = ds.Einzelauflistung.NewEinzelauflistungRow();
                            r.SchuelerID = row.SchuelerID;
                            r.Datum = rechnung.RechnungDatum.ToShortDateString();
                            r.Forderungen = rechnung.RechnungBetrag;

                            // Each invoice takes the smaller of its amount and the payment still
                            // left, floored at 0, so credits larger than payments give 0. Example:
                            // payments 250 over invoices of 200 and 100 give 200 and 50, with
                            // balances 0 and 50.
                            r.Zahlungen = Math.Max(0, Math.Min(rechnung.RechnungBetrag, restzahlungsbetrag));
                            restzahlungsbetrag -= r.Zahlungen;

                            r.Saldo = r.Forderungen - r.Zahlungen;
                            // Only the first detail row per student is flagged true.
                            r.ErsteRechnung = ersteRechnung;
                            ersteRechnung = false;

                            ds.Einzelauflistung.AddEinzelauflistungRow(r);
                        }

                        // Falls noch keine Rechnung gedruckt wurde (oder nur eine Gutschrift vorhanden ist die nicht zählt), nur Leerzeile drucken
                        if (ersteRechnung)
                        {
                            DSAlleineOffenePostenliste.EinzelauflistungRow r = ds.Einzelauflistung.NewEinzelauflistungRow();
                            r.SchuelerID = row.SchuelerID;
                            r.ErsteRechnung = false;
                            ds.Einzelauflistung.AddEinzelauflistungRow(r);
                        }

                        // ErsterBuchstabeCode is filled only when the upper-cased initial differs
                        // from the previous student's, so rows that share an initial leave it
                        // empty.
                        if (aktBuchstabe != char.ToUpper(row.Name[0]))
                        {
                            aktBuchstabe = char.ToUpper(row.Name[0]);
                            row.ErsterBuchstabeCode = aktBuchstabe.ToString();
                        }

                        ds.Schueler.AddSchuelerRow(row);
                    }
                }

                // Den hier darstellbaren Gesamtbetrag ausgeben
                ds.Gesamt.AddGesamtRow(gesamt);

                Text text = new Texte(this.Benutzer).GetText();
                AddTexteRow(ds, text, 1, parameter); // addTexteRow muß die letzte Zeile bleiben bevor return ds;

                return ds;
            }
        }

        /// <summary>
        /// Gibt einen leeren ReportDocument Typen zurück.
        /// </summary>
        protected override ReportDocument GetEmptyReportDocument()
        {
            return new global::lorleRix.Drucken.Reports.Buchhaltung.AlleineOffenePostenliste();
        }
    }
}
