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
        /// Sum of the student's payments dated up to bis (all of them without a date), as the
        /// student account counts them: the debit amount of each booking, a cancellation
        /// (Ausgangsstorno) with minus its credit amount; deleted bookings and the split children
        /// of a booking do not count.
        /// </summary>
        public decimal berechneSummeZahlungen(int? schuelerID, DateTime? bis = null)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Buchung
                    .Where(b => b.SchuelerID == schuelerID && !b.Geloescht && b.SplittBuchungID == null
                        && (!bis.HasValue || b.Datum <= bis.Value))
                    .Sum(b => b.Vorgang == Vorgang.Ausgangsstorno ? -b.HabenBetrag : b.SollBetrag) ?? 0;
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
        /// invoice counts in full, a cancellation (Ausgangsstorno) with minus its credit amount.
        /// </summary>
        public static decimal berechneSummeOhneMwSt(IEnumerable<Buchung> zahlungen)
        {
            return zahlungen.Sum(b => ((b.Vorgang == Vorgang.Ausgangsstorno ? -b.HabenBetrag : b.SollBetrag) ?? 0) - b.RechnungZahlungen.Sum(rz => rz.MwStBetrag));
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

        /// <summary>
        /// Overview of the invoices, newest first, narrowed by invoice date, the student and his
        /// training status, the gross amount (greater than), the open amount (greater than) and
        /// the status (Gutgeschrieben: cancelled). Each row: ID, date, number (prefix and
        /// number), student, net, VAT, gross, paid, open, status, reason of cancellation. Net and
        /// VAT are taken from the invoice's services as printed (a cancelled invoice keeps its
        /// deleted ones).
        /// </summary>
        public string[][] GetUebersicht(DateTime? zeitraumVon, DateTime? zeitraumBis, Ausbildungsstatus? ausbildungsstatus, decimal? betragGroesser,
            decimal? saldoGroesser, int? schuelerID, Rechnungsstatus? rechnungsstatus)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                bool? gutgeschrieben = rechnungsstatus.HasValue ? rechnungsstatus == Rechnungsstatus.Gutgeschrieben : (bool?)null;
                var rechnungen = context.Rechnung.Include(r => r.Schueler).Include(r => r.Leistungen.Select(l => l.MwSt))
                    .Where(r => (!zeitraumVon.HasValue || r.RechnungDatum >= zeitraumVon.Value) && (!zeitraumBis.HasValue || r.RechnungDatum <= zeitraumBis.Value)
                        && (!schuelerID.HasValue || r.SchuelerID == schuelerID) && (!ausbildungsstatus.HasValue || r.Schueler.Ausbildungsstatus == ausbildungsstatus)
                        && (!betragGroesser.HasValue || r.RechnungBetrag > betragGroesser.Value)
                        && (!saldoGroesser.HasValue || r.RechnungBetrag - r.BereitsGezahlt > saldoGroesser.Value)
                        && (!gutgeschrieben.HasValue || r.Gutgeschrieben == gutgeschrieben.Value))
                    .OrderByDescending(r => r.RechnungDatum).ThenByDescending(r => r.RechnungID).ToList();

                return rechnungen.Select(r =>
                {
                    decimal netto = berechneSummeOhneMwSt(r.Leistungen.Where(l => !l.Dirty && (r.Gutgeschrieben || !l.Geloescht)));
                    return new string[] { r.RechnungID.ToString(), r.RechnungDatum.ToShortDateString(), r.RePraefix + r.RechnungNr,
                        r.Schueler == null ? "" : r.Schueler.Name + ", " + r.Schueler.Vorname, netto.ToString("c"), (r.RechnungBetrag - netto).ToString("c"),
                        r.RechnungBetrag.ToString("c"), r.BereitsGezahlt.ToString("c"), (r.RechnungBetrag - r.BereitsGezahlt).ToString("c"),
                        r.Gutgeschrieben ? "Gutgeschrieben" : "Aktiv", r.StornierungsGrund ?? "" };
                }).ToArray();
            }
        }

        /// <summary>
        /// Services that can still be invoiced: not deleted, not provisional (Dirty), on no
        /// invoice or on a cancelled one, dated up to datumBis.
        /// </summary>
        private static IQueryable<LeistungListe> offeneLeistungen(FahrschulContext context, DateTime? datumBis)
        {
            return context.LeistungListe.Where(l => !l.Geloescht && !l.Dirty && l.SchuelerID != null
                && (l.RechnungID == null || l.Rechnung.Gutgeschrieben) && (!datumBis.HasValue || l.Datum <= datumBis.Value));
        }

        /// <summary>
        /// The invoices that could be created now, one per student with services still to invoice
        /// (of the class klasseID only, if given), narrowed by student, training status, gross
        /// amount (greater than) and the student's balance of claims less payments (greater than).
        /// Each row: the choice "SchuelerID_-1", "checked" when ausgewaehlt, student number,
        /// name, class, number of services, net, VAT, gross, balance.
        /// </summary>
        public string[][] moeglicheRechnungUebersicht(DateTime? datumBis, decimal? betragGroesser, decimal? saldoGroesser, int? schuelerID,
            Ausbildungsstatus? ausbildungsstatus, int? klasseID, bool ausgewaehlt = false)
        {
            return moeglicheRechnungen(datumBis, betragGroesser, saldoGroesser, schuelerID, ausbildungsstatus, klasseID, ausgewaehlt, false, null);
        }

        /// <summary>
        /// Like moeglicheRechnungUebersicht, but one row per student and class (partial invoices):
        /// the choice is "SchuelerID_KlasseID" ("SchuelerID_-1" for services without a class);
        /// klasse narrows the rows to that class besides klasseID.
        /// </summary>
        public string[][] moeglicheTeilrechnungUebersicht(DateTime? datumBis, decimal? betragGroesser, decimal? saldoGroesser, int? schuelerID,
            Ausbildungsstatus? ausbildungsstatus, int? klasseID, bool ausgewaehlt = false, int? klasse = null)
        {
            return moeglicheRechnungen(datumBis, betragGroesser, saldoGroesser, schuelerID, ausbildungsstatus, klasseID, ausgewaehlt, true, klasse);
        }

        private string[][] moeglicheRechnungen(DateTime? datumBis, decimal? betragGroesser, decimal? saldoGroesser, int? schuelerID,
            Ausbildungsstatus? ausbildungsstatus, int? klasseID, bool ausgewaehlt, bool teilrechnung, int? klasse)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var leistungen = offeneLeistungen(context, datumBis).Include(l => l.Schueler).Include(l => l.Klasse).Include(l => l.MwSt)
                    .Where(l => !l.Schueler.Geloescht && (!schuelerID.HasValue || l.SchuelerID == schuelerID)
                        && (!ausbildungsstatus.HasValue || l.Schueler.Ausbildungsstatus == ausbildungsstatus)
                        && (!klasseID.HasValue || l.KlasseID == klasseID) && (!klasse.HasValue || l.KlasseID == klasse))
                    .ToList();

                var zeilen = new List<string[]>();
                foreach (var gruppe in leistungen.GroupBy(l => new { l.SchuelerID, KlasseID = teilrechnung ? l.KlasseID : null })
                    .OrderBy(g => g.First().Schueler.Name).ThenBy(g => g.First().Schueler.Vorname))
                {
                    var schueler = gruppe.First().Schueler;
                    decimal brutto = gruppe.Sum(l => l.Preis ?? 0);
                    decimal netto = berechneSummeOhneMwSt(gruppe);
                    decimal saldo = berechneSummeForderungen(schueler.SchuelerID) - berechneSummeZahlungen(schueler.SchuelerID);
                    if ((betragGroesser.HasValue && brutto <= betragGroesser.Value) || (saldoGroesser.HasValue && saldo <= saldoGroesser.Value))
                        continue;
                    zeilen.Add(new string[] { schueler.SchuelerID + "_" + (gruppe.Key.KlasseID ?? -1), ausgewaehlt ? "checked" : "", schueler.SchuelerNr,
                        schueler.Name + ", " + schueler.Vorname,
                        string.Join(", ", gruppe.Where(l => l.Klasse != null).Select(l => l.Klasse.KlassenBezeichnung).Distinct()),
                        gruppe.Count().ToString(), netto.ToString("c"), (brutto - netto).ToString("c"), brutto.ToString("c"), saldo.ToString("c") });
                }
                return zeilen.ToArray();
            }
        }

        /// <summary>
        /// Creates one invoice per chosen "SchuelerID_KlasseID" (a negative SchuelerID as its
        /// absolute value) over the student's services still to invoice up to datumBis; for a partial
        /// invoice only those of the class (-1: without class). The invoice is dated today, gets
        /// the next consecutive number (at least the desired number from the settings, padded
        /// with zeros to RechnungsNrStellen digits) with the prefix of the student's branch, the
        /// student's terms of payment and billing address. With zahlungenZuordnen the student's
        /// payments not yet used on invoices are assigned to it; with lastschriftenErstellen a
        /// direct debit of the open amount on account kontoAuswahl is created for a student who
        /// gave a direct debit mandate, booked as payment of the invoice with lastschriftenBuchen
        /// (else kept unbooked). A choice without services to invoice is refused.
        /// </summary>
        public void rechnungAnlegen(string[] ausgewaehltID, DateTime? datumBis, bool zahlungenZuordnen, bool lastschriftenErstellen, int kontoAuswahl,
            bool lastschriftenBuchen, bool teilrechnung = false)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                DatenVertrag.Anpassen anpassen = Anpassen.Anpassen.Get(context);
                long nr = Math.Max(anpassen.Wunschnummer, context.Rechnung.Select(r => r.RechnungNr).ToList()
                    .Select(n => { long x; return long.TryParse(n, out x) ? x : 0; }).DefaultIfEmpty(0).Max() + 1);

                foreach (string id in ausgewaehltID)
                {
                    int schuelerID = Math.Abs(int.Parse(id.Split('_')[0]));
                    int klasse = id.Contains("_") ? int.Parse(id.Split('_')[1]) : -1;
                    var schueler = context.Schueler.Include(s => s.Filiale).Include(s => s.Zahlungsbedingung).Include(s => s.Rechnungsadressen)
                        .Single(s => s.SchuelerID == schuelerID);
                    var leistungen = offeneLeistungen(context, datumBis).Where(l => l.SchuelerID == schuelerID
                        && (!teilrechnung || (klasse == -1 ? l.KlasseID == null : l.KlasseID == klasse))).ToList();
                    if (leistungen.Count == 0)
                        throw new Exception("Für " + schueler.Vorname + " " + schueler.Name + " gibt es keine Leistungen, die noch berechnet werden können.");
                    // A cancelled invoice keeps its services, deleted, as its print lists them; the
                    // new invoice gets copies of them.
                    foreach (var storniert in leistungen.Where(l => l.RechnungID != null).ToList())
                    {
                        var kopie = (LeistungListe)context.Entry(storniert).CurrentValues.ToObject();
                        kopie.LeistungListeID = 0;
                        kopie.RechnungID = null;
                        storniert.Geloescht = true;
                        leistungen[leistungen.IndexOf(storniert)] = kopie;
                    }

                    var adresse = schueler.RechnungsAdresseIstSchuelerAdresse ? null
                        : schueler.Rechnungsadressen.OrderByDescending(a => a.Standard).FirstOrDefault();
                    var rechnung = new Rechnung
                    {
                        RePraefix = schueler.Filiale == null ? null : schueler.Filiale.FilialRePraefix,
                        RechnungNr = nr.ToString().PadLeft(anpassen.RechnungsNrStellen, '0'),
                        RechnungDatum = DateTime.Today,
                        SchuelerID = schuelerID,
                        ZahlungsbedingungID = schueler.ZahlungsbedingungsID,
                        RechnungsadresseID = adresse == null ? (int?)null : adresse.RechnungsAdresseID,
                        Versandadresse = adresse == null
                            ? schueler.Anrede + "\n" + schueler.Vorname + " " + schueler.Name + "\n" + schueler.Strasse + "\n" + schueler.Plz + " " + schueler.Ort
                            : adresse.RAAnrede + "\n" + adresse.RAVorname + " " + adresse.RAName + "\n" + adresse.RAStrasse + "\n" + adresse.RAPlz + " " + adresse.RAOrt,
                        RechnungBetrag = leistungen.Sum(l => l.Preis ?? 0),
                        Leistungen = leistungen
                    };
                    nr++;
                    context.Rechnung.Add(rechnung);
                    context.SaveChanges();

                    if (zahlungenZuordnen)
                    {
                        foreach (var zahlung in context.Buchung.Include(b => b.RechnungZahlungen)
                            .Where(b => b.SchuelerID == schuelerID && !b.Geloescht && b.SplittBuchungID == null && b.AusgangsrechnungID == null
                                && b.SollBetrag > 0 && b.Vorgang != Vorgang.Ausgangsstorno)
                            .OrderBy(b => b.Datum).ToList())
                        {
                            decimal betrag = Math.Min(zahlung.SollBetrag.Value - zahlung.RechnungZahlungen.Sum(z => z.Betrag), rechnung.RechnungBetrag - rechnung.BereitsGezahlt);
                            if (betrag > 0)
                                zahlungZuordnen(context, rechnung, zahlung, betrag);
                        }
                    }

                    decimal offen = rechnung.RechnungBetrag - rechnung.BereitsGezahlt;
                    if (lastschriftenErstellen && offen > 0 && ((adresse != null && adresse.Einzugsermaechtigung)
                        || (schueler.Zahlungsbedingung != null && schueler.Zahlungsbedingung.Einzugsermaechtigung)))
                    {
                        var lastschrift = new Buchung
                        {
                            Vorgang = Vorgang.EingangVonSchüler, Datum = DateTime.Today, EingabeDatum = DateTime.Now, SchuelerID = schuelerID,
                            Beschreibung = "Lastschrift Rechnung " + rechnung.RePraefix + rechnung.RechnungNr, Zahlungsart = Zahlungsart.Ueberweisung,
                            SollKontoID = kontoAuswahl, SollBetrag = offen, HabenKontoID = anpassen.ForderungsKontoID, HabenBetrag = offen,
                            Geloescht = !lastschriftenBuchen, RechnungZahlungen = new List<RechnungZahlung>()
                        };
                        context.Buchung.Add(lastschrift);
                        if (lastschriftenBuchen)
                            zahlungZuordnen(context, rechnung, lastschrift, offen);
                    }
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Assigns betrag of a payment to the invoice, with the VAT it contains at the invoice's
        /// rates, and adds it to what the invoice shows as paid.
        /// </summary>
        private void zahlungZuordnen(FahrschulContext context, Rechnung rechnung, Buchung zahlung, decimal betrag)
        {
            decimal mwSt = rechnung.RechnungBetrag == 0 ? 0 : Runden(rechnung.Leistungen.Where(l => l.MwStID != null)
                .Sum(l => berechneMwStAnteil(l.Preis ?? 0, context.MwSt.Find(l.MwStID).MwStSatz)) * betrag / rechnung.RechnungBetrag);
            zahlung.RechnungZahlungen.Add(new RechnungZahlung { RechnungID = rechnung.RechnungID, Betrag = betrag, MwStBetrag = mwSt });
            rechnung.BereitsGezahlt += betrag;
        }

        /// <summary>
        /// Cancels an invoice (Gutgeschrieben) with the reason given; its services can then be
        /// invoiced again. An invoice already cancelled is refused.
        /// </summary>
        public void stornieren(int rechnungID, string stornierungsgrund)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                Rechnung rechnung = context.Rechnung.Single(r => r.RechnungID == rechnungID);
                if (rechnung.Gutgeschrieben)
                    throw new Exception("Die Rechnung " + rechnung.RePraefix + rechnung.RechnungNr + " ist bereits storniert.");
                rechnung.Gutgeschrieben = true;
                rechnung.StornierungsGrund = stornierungsgrund;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Changes the reason of a cancelled invoice; an invoice not cancelled is refused.
        /// </summary>
        public void Stornierungsgrundaendern(int rechnungID, string stornierungsgrund)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                Rechnung rechnung = context.Rechnung.Single(r => r.RechnungID == rechnungID);
                if (!rechnung.Gutgeschrieben)
                    throw new Exception("Die Rechnung " + rechnung.RePraefix + rechnung.RechnungNr + " ist nicht storniert.");
                rechnung.StornierungsGrund = stornierungsgrund;
                context.SaveChanges();
            }
        }
    }
}
