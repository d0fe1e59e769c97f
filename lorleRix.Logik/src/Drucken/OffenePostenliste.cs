/*
 * Builds the data set for the open-items list. For each non-deleted student, in order of surname
 * and then first name, it sums claims and payments into a balance, and it drops any student whose
 * balance is zero. For each listed student it adds one detail row per non-credited invoice.
 * Payments are spread over those invoices oldest first. It then adds a grand total and a text row,
 * which the base class fills through AddTexteRow.
 */
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources.Buchhaltung;
using lorleRix.Drucken.Reports.Buchhaltung;
using lorleRix.Logik.Texte;
using System;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    public class OffenePostenliste : DruckenBase
    {
        public OffenePostenliste(String benutzername) : base(benutzername)
        {

        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return new lorleRix.Drucken.Reports.Buchhaltung.OffenePostenliste();
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var context = new lorleRix.DataAccess.FSDaten.FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                var ds = new DsOffenePostenliste();
                Char? ersterBuchstabe = null;
                Decimal gesamt = 0;

                // Rechnungen, Buchungen and Leistungen are loaded eagerly, so the Where and Sum
                // calls below run in memory on each student's collections.
                foreach (var schueler in context.Schueler.Include("Rechnungen").Include("Buchungen").Include("Leistungen").Where(x => !x.Geloescht).OrderBy(x => x.Name).ThenBy(x => x.Vorname))
                {
                    var schuelerRow = ds.Schueler.NewSchuelerRow();
                    schuelerRow.SchuelerID = schueler.SchuelerID;
                    schuelerRow.Name_Vorname = schueler.Name + ", " + schueler.Vorname;
                    schuelerRow.Schuelercode = schueler.SchuelerCode;
                    schuelerRow.ParentID = 1; // muss > 0 sein, da es von einer Relation referenziert wird
                    schuelerRow.Forderungen = schueler.Rechnungen.Where(x => !x.Gutgeschrieben).Sum(x => x.RechnungBetrag);
                    // Claims also count services that are not deleted, not Dirty and not yet on an
                    // invoice, with a missing price counting as 0.
                    schuelerRow.Forderungen += schueler.Leistungen.Where(x => !x.Geloescht && !x.Dirty && !x.RechnungID.HasValue).Sum(x => x.Preis.GetValueOrDefault());
                    // Payments are Zahlung postings minus Gut postings. Postings with a
                    // SplittBuchungID are left out of both sums.
                    schuelerRow.Zahlungen = schueler.Buchungen.Where(x => !x.Geloescht && !x.SplittBuchungID.HasValue && x.Vorgang == Vorgang.Zahlung).Sum(x => x.SollBetrag.GetValueOrDefault());
                    schuelerRow.Zahlungen -= schueler.Buchungen.Where(x => !x.Geloescht && !x.SplittBuchungID.HasValue && x.Vorgang == Vorgang.Gut).Sum(x => x.HabenBetrag.GetValueOrDefault());
                    schuelerRow.Saldo = schuelerRow.Forderungen - schuelerRow.Zahlungen;

                    // A student is listed only when claims and payments differ. Only those
                    // balances count toward the grand total.
                    if (schuelerRow.Saldo != 0)
                    {
                        gesamt += schuelerRow.Saldo;
                        var bisherigeZahlungen = schuelerRow.Zahlungen;
                        var erste = true;

                        // Payments are allocated oldest invoice first. For example, with 150 paid
                        // and invoices of 100 and 80, the first row gets 100 paid and a balance of
                        // 0, and the second gets 50 paid and a balance of 30.
                        foreach (var rechnung in schueler.Rechnungen.OrderBy(x => x.RechnungDatum).Where(x => !x.Gutgeschrieben))
                        {
                            var einzelauflistungRow = ds.Einzelauflistung.NewEinzelauflistungRow();
                            einzelauflistungRow.SchuelerID = schuelerRow.SchuelerID;
                            einzelauflistungRow.Datum = rechnung.RechnungDatum.ToShortDateString();
                            einzelauflistungRow.Forderungen = rechnung.RechnungBetrag;
                            // Math.Max clamps the share at 0 when the remaining payments or the
                            // invoice amount is negative.
                            var zahlung = Math.Max(0, Math.Min(rechnung.RechnungBetrag, bisherigeZahlungen));
                            einzelauflistungRow.Zahlungen = zahlung;
                            bisherigeZahlungen -= zahlung;
                            einzelauflistungRow.Saldo = einzelauflistungRow.Forderungen - einzelauflistungRow.Zahlungen;
                            einzelauflistungRow.ErsteRechnung = erste;
                            erste = false;

                            ds.Einzelauflistung.AddEinzelauflistungRow(einzelauflistungRow);
                        }

                        // If no invoice row was added, an empty row is added instead, so the
                        // student still has a detail row. This happens when the balance comes only
                        // from uninvoiced services.
                        if (erste)
                        {
                            var bisherigeLeistung = ds.Einzelauflistung.NewEinzelauflistungRow();
                            bisherigeLeistung.SchuelerID = schuelerRow.SchuelerID;
                            bisherigeLeistung.ErsteRechnung = false;
                            ds.Einzelauflistung.AddEinzelauflistungRow(bisherigeLeistung);
                        }

                        // ErsterBuchstabeCode is set only on the first listed student of each
                        // upper-cased initial and stays unset on the rest. Students with a zero
                        // balance do not move this marker.
                        if ((ersterBuchstabe == null) || (ersterBuchstabe != Char.ToUpper(schuelerRow.Name_Vorname[0])))
                        {
                            ersterBuchstabe = Char.ToUpper(schuelerRow.Name_Vorname[0]);
                            schuelerRow.ErsterBuchstabeCode = ersterBuchstabe?.ToString();
                        }

                        ds.Schueler.AddSchuelerRow(schuelerRow);
                    }
                }

                // The total is the sum of the nonzero balances, so it can be negative.
                ds.Gesamt.AddGesamtRow(gesamt);

                var texte = new lorleRix.Logik.Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, texte, 1, parameter);

                return ds;
            }
        }
    }
}
