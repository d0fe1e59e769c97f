using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Rechnungswesen
{
    /// <summary>
    /// Amounts of the student accounts: claims from recorded services, payments from bookings,
    /// and the split of gross amounts into net and VAT.
    /// </summary>
    public class Rechnungswesen : LogikBase
    {
        public Rechnungswesen(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Rounds to whole cents, halves away from zero (0.125 gives 0.13).
        /// </summary>
        public static decimal Runden(decimal betrag)
        {
            return Math.Round(betrag, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Net part of a gross amount at the given VAT rate in percent, rounded to cents; for
        /// example 119 at 19 gives 100.
        /// </summary>
        public static decimal berechneNettoAnteil(decimal brutto, decimal mwStSatz)
        {
            return Runden(brutto * 100 / (100 + mwStSatz));
        }

        /// <summary>
        /// VAT part of a gross amount, taken as gross minus net so that both parts always add up
        /// to the gross amount; for example 119 at 19 gives 19.
        /// </summary>
        public static decimal berechneMwStAnteil(decimal brutto, decimal mwStSatz)
        {
            return brutto - berechneNettoAnteil(brutto, mwStSatz);
        }

        /// <summary>
        /// VAT contained in a payment on an invoice: the invoice's VAT, taken from its services,
        /// in proportion of the payment to the invoice total. An invoice total of 0 gives 0.
        /// </summary>
        public decimal berechneMwStAnteilRechnung(int rechnungID, decimal betrag)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                Rechnung rechnung = context.Rechnung.Include(r => r.Leistungen.Select(l => l.MwSt)).Single(r => r.RechnungID == rechnungID);
                if (rechnung.RechnungBetrag == 0)
                    return 0;

                decimal mwStRechnung = rechnung.Leistungen
                    .Where(l => !l.Geloescht && l.MwSt != null)
                    .Sum(l => berechneMwStAnteil(l.Preis.GetValueOrDefault(), l.MwSt.MwStSatz));
                return Runden(mwStRechnung * betrag / rechnung.RechnungBetrag);
            }
        }

        /// <summary>
        /// Sum of the prices of the student's recorded services dated up to stichtag (all of them
        /// without a date); deleted and provisional (Dirty) services do not count.
        /// </summary>
        public decimal berechneSummeForderungen(int? schuelerID, DateTime? stichtag = null)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.LeistungListe
                    .Where(l => l.SchuelerID == schuelerID && !l.Geloescht && !l.Dirty
                        && (!stichtag.HasValue || l.Datum <= stichtag.Value))
                    .Sum(l => l.Preis) ?? 0;
            }
        }

        /// <summary>
        /// Sum of the debit amounts of the student's bookings dated up to bis (all of them
        /// without a date), as the student account counts them: deleted bookings and the split
        /// children of a booking do not count.
        /// </summary>
        public decimal berechneSummeZahlungen(int? schuelerID, DateTime? bis = null)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Buchung
                    .Where(b => b.SchuelerID == schuelerID && !b.Geloescht && b.SplittBuchungID == null
                        && (!bis.HasValue || b.Datum <= bis.Value))
                    .Sum(b => b.SollBetrag) ?? 0;
            }
        }

        /// <summary>
        /// Like berechneSummeForderungen, but each service counts with its net part at its own
        /// VAT rate (a service without VAT rate counts in full); for example 119 at 19 % and 50
        /// without rate give 150.
        /// </summary>
        public decimal berechneSummeForderungenOhneMwSt(int? schuelerID, DateTime? stichtag = null)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return berechneSummeOhneMwSt(context.LeistungListe.Include(l => l.MwSt)
                    .Where(l => l.SchuelerID == schuelerID && !l.Geloescht && !l.Dirty
                        && (!stichtag.HasValue || l.Datum <= stichtag.Value))
                    .ToList());
            }
        }

        /// <summary>
        /// Net sum of services: each price less the VAT at the service's own rate; a service
        /// without VAT rate counts in full.
        /// </summary>
        public static decimal berechneSummeOhneMwSt(IEnumerable<LeistungListe> leistungen)
        {
            return leistungen.Sum(l => l.MwSt == null ? l.Preis ?? 0 : berechneNettoAnteil(l.Preis ?? 0, l.MwSt.MwStSatz));
        }

        /// <summary>
        /// Like berechneSummeZahlungen, but without the VAT the payments carry on the invoices
        /// they pay (RechnungZahlung.MwStBetrag); a payment on no invoice counts in full.
        /// </summary>
        public decimal berechneSummeZahlungenOhneMwSt(int? schuelerID, DateTime? bis = null)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return berechneSummeOhneMwSt(context.Buchung.Include(b => b.RechnungZahlungen)
                    .Where(b => b.SchuelerID == schuelerID && !b.Geloescht && b.SplittBuchungID == null
                        && (!bis.HasValue || b.Datum <= bis.Value))
                    .ToList());
            }
        }

        /// <summary>
        /// Sum of payments less the VAT they carry on the invoices they pay; a payment on no
        /// invoice counts in full.
        /// </summary>
        public static decimal berechneSummeOhneMwSt(IEnumerable<Buchung> zahlungen)
        {
            return zahlungen.Sum(b => (b.SollBetrag ?? 0) - b.RechnungZahlungen.Sum(rz => rz.MwStBetrag));
        }

        /// <summary>
        /// The student's balance: the claims from his services less his payments; above 0 he
        /// still has to pay.
        /// </summary>
        public decimal berechneSchuelersaldo(int schuelerID)
        {
            return berechneSummeForderungen(schuelerID) - berechneSummeZahlungen(schuelerID);
        }

        /// <summary>
        /// All invoices, the latest first, as rows of date, amount, number (prefix and number),
        /// student ("Name, Vorname"), open amount and ID.
        /// </summary>
        public string[][] GetUebersicht()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Rechnung.Include(r => r.Schueler).OrderByDescending(r => r.RechnungDatum).ThenByDescending(r => r.RechnungID).ToList()
                    .Select(r => new[]
                    {
                        r.RechnungDatum.ToShortDateString(), r.RechnungBetrag.ToString("0.00"), (r.RePraefix ?? "") + (r.RechnungNr ?? ""),
                        r.Schueler != null ? r.Schueler.Name + ", " + r.Schueler.Vorname : "", (r.RechnungBetrag - r.BereitsGezahlt).ToString("0.00"), r.RechnungID.ToString()
                    }).ToArray();
            }
        }
    }
}
