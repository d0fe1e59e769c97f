/*
 * Keeps a driving school's bookkeeping postings (Buchung). It lists the postings that touch one
 * account, with income and expense totals and the account balance. It creates postings, either
 * applying payments to invoices or filling split child postings, and checks that each is balanced.
 * It also lists a student's receivables, finds the latest payment date, builds or saves reversals,
 * and marks postings as deleted. Each public method opens its own FahrschulContext from the base
 * class's user name and school and disposes it before returning. Anlegen prepares the posting,
 * then runs VerifyBuchung, and only then adds and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using System.Data;
using System.Data.Entity;

using lorleRix.Logik.Anpassen;
using lorleRix.Logik.Rechnungswesen;

namespace lorleRix.Logik.Buchhaltung
{
    public class Buchhaltung : LogikBase
    {
        public Buchhaltung(String benutzername)
            : base(benutzername)
        { }

        /// <summary>
        /// Returns one row of 11 strings per matching posting: entry date, posting date, Vorgang,
        /// shortened description, student "Name, Vorname", receipt, payment type, counter-account
        /// number or "Splitt", debit amount, credit amount and BuchungID. einnahmen and ausgaben
        /// add up only the filtered rows. kontoSaldo covers every non-deleted posting on the
        /// account, whatever the filters.
        /// </summary>
        public String[][] GetUebersicht(int? kontoID, DateTime? anzeigeVon, DateTime? anzeigeBis, Nullable<Ausbildungsstatus> ausbildungsstatus, int? schuelerID,
            out decimal einnahmen, out decimal ausgaben, out decimal kontoSaldo)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                List<String[]> buchungen = new List<String[]>();
                String beschreibung = "";
                // The out parameters must be assigned before the early return below, so a null
                // account yields an empty array with all three totals at zero.
                einnahmen = ausgaben = kontoSaldo = 0M;
                
                Konto konto = db.Konto.SingleOrDefault(k => k.KontoID == kontoID);

                if (kontoID == null)
                {
                    return buchungen.ToArray();
                }

                // The query is deferred, so each foreach below runs it again with its own extra
                // condition. Include eager-loads the navigations that the row building reads: the
                // student name and the counter-account numbers.
                IQueryable<Buchung> query = db.Buchung.Include("Schueler").Include("SollKonto").Include("HabenKonto").Include("UstKonto").Include("VstKonto").Where(b =>
                    !b.Geloescht &&
                    ((!schuelerID.HasValue) || (schuelerID == b.SchuelerID)) &&
                    ((!anzeigeVon.HasValue) || (anzeigeVon <= b.Datum)) &&
                    ((!anzeigeBis.HasValue) || (anzeigeBis >= b.Datum)) &&
                    ((!ausbildungsstatus.HasValue) || (b.Schueler.Ausbildungsstatus == ausbildungsstatus))
                    );

                // Debit side of the account. A split child whose parent has no credit account
                // holds a debit amount that Anlegen copied from the parent, so skipping it stops
                // the parent's amount from being listed twice.
                foreach (Buchung buchung in query.Where(b => b.SollKontoID == kontoID && (b.SollBetrag != null) && (b.SplittParent == null || b.SplittParent.HabenKontoID != null)))
                {
                    // A null description becomes a single space on the tracked entity so the
                    // length check cannot fail. The change is never stored, because this method
                    // does not call SaveChanges.
                    buchung.Beschreibung = buchung.Beschreibung ?? " ";
                    // Descriptions of up to 27 characters are shown unchanged. A 30-character
                    // description becomes its first 25 characters plus "...", which is 28
                    // characters.
                    if (buchung.Beschreibung.Length <= 27)
                    {
                        beschreibung = buchung.Beschreibung;
                    }
                    else
                    {
                        beschreibung = buchung.Beschreibung.Substring(0, 25) + "...";
                    }
                    // A missing counter-account shows "Splitt", which marks a split parent. The
                    // amount goes in the debit column, and the credit column stays empty.
                    buchungen.Add(new string[] { buchung.EingabeDatum.ToString(), buchung.Datum.ToShortDateString(), buchung.Vorgang.ToString() ?? "", beschreibung,
                        buchung.Schueler != null ? buchung.Schueler.Name + ", " + buchung.Schueler.Vorname : "", buchung.Beleg, buchung.Zahlungsart.ToString() ?? "",
                        buchung.HabenKontoID == null ? "Splitt" : buchung.HabenKonto.KontoNr.ToString() ?? "", buchung.SollBetrag.ToString() ?? "", "", buchung.BuchungID.ToString() ?? "" });
                    einnahmen = einnahmen + (buchung.SollBetrag ?? decimal.Zero);
                }

                // Credit side. This mirrors the debit loop, so a child of a parent without a debit
                // account is skipped for the same reason.
                foreach (Buchung buchung in query.Where(b => b.HabenKontoID == kontoID && (b.HabenBetrag != null) && (b.SplittParent == null || b.SplittParent.SollKontoID != null)))
                {
                    buchung.Beschreibung = buchung.Beschreibung ?? " ";
                    if (buchung.Beschreibung.Length <= 27)
                    {
                        beschreibung = buchung.Beschreibung;
                    }
                    else
                    {
                        beschreibung = buchung.Beschreibung.Substring(0, 25) + "...";
                    }
                    // The amount goes in the credit column, and the counter-account is taken from
                    // the debit side.
                    buchungen.Add(new string[] { buchung.EingabeDatum.ToString(), buchung.Datum.ToShortDateString(), buchung.Vorgang.ToString() ?? "", beschreibung,
                        buchung.Schueler != null ? buchung.Schueler.Name + ", " + buchung.Schueler.Vorname : "", buchung.Beleg, buchung.Zahlungsart.ToString() ?? "",
                        buchung.SollKontoID == null ? "Splitt" : buchung.SollKonto.KontoNr.ToString() ?? "", "", buchung.HabenBetrag.ToString() ?? "",  buchung.BuchungID.ToString() ?? "" });
                    ausgaben = ausgaben + (buchung.HabenBetrag ?? decimal.Zero);
                }

                // Output-tax amounts booked to this account are shown in the credit column and
                // counted as expenses.
                foreach (Buchung buchung in query.Where(b => b.UstKontoID == kontoID && (b.UstBetrag != null)))
                {
                    buchung.Beschreibung = buchung.Beschreibung ?? " ";
                    if (buchung.Beschreibung.Length <= 27)
                    {
                        beschreibung = buchung.Beschreibung;
                    }
                    else
                    {
                        beschreibung = buchung.Beschreibung.Substring(0, 25) + "...";
                    }
                    buchungen.Add(new string[] { buchung.EingabeDatum.ToString(), buchung.Datum.ToShortDateString(), buchung.Vorgang.ToString() ?? "", beschreibung,
                        buchung.Schueler != null ? buchung.Schueler.Name + ", " + buchung.Schueler.Vorname : "", buchung.Beleg, buchung.Zahlungsart.ToString() ?? "",
                        buchung.SollKontoID == null ? "Splitt" : buchung.SollKonto.KontoNr.ToString() ?? "", "", buchung.UstBetrag.ToString() ?? "",  buchung.BuchungID.ToString() ?? "" });
                    ausgaben = ausgaben + (buchung.UstBetrag ?? decimal.Zero);
                }
                if (query.Where(b => b.VstKontoID == kontoID && (b.VstBetrag != null)) != null)
                {
                    // Input-tax amounts booked to this account are shown in the debit column and
                    // counted as income. The counter-account is taken from the credit side.
                    foreach (Buchung buchung in query.Where(b => b.VstKontoID == kontoID && (b.VstBetrag != null)))
                    {
                        buchung.Beschreibung = buchung.Beschreibung ?? " ";
                        if (buchung.Beschreibung.Length <= 27)
                        {
                            beschreibung = buchung.Beschreibung;
                        }
                        else
                        {
                            beschreibung = buchung.Beschreibung.Substring(0, 25) + "...";
                        }
                        buchungen.Add(new string[] { buchung.EingabeDatum.ToString(), buchung.Datum.ToShortDateString(), buchung.Vorgang.ToString() ?? "", beschreibung,
                            buchung.Schueler != null ? buchung.Schueler.Name + ", " + buchung.Schueler.Vorname : "", buchung.Beleg, buchung.Zahlungsart.ToString() ?? "",
                            buchung.HabenKontoID == null ? "Splitt" : buchung.HabenKonto.KontoNr.ToString() ?? "", buchung.VstBetrag.ToString() ?? "", "", buchung.BuchungID.ToString() ?? "" });
                        einnahmen = einnahmen + (buchung.VstBetrag ?? decimal.Zero);
                    }
                }

                // The balance reads db.Buchung directly rather than the filtered query, so the
                // date, student and status filters do not change it. Sum over nullable decimals
                // gives null when no rows match, hence the ?? zero. Example: debits 500, credits
                // 200, output tax 38 and input tax 19 give 500 - 200 - 38 + 19 = 281.
                kontoSaldo += db.Buchung.Where(b => !b.Geloescht && b.SollKontoID == kontoID && b.SollBetrag != null && (b.SplittParent == null || b.SplittParent.HabenKontoID != null)).Sum(b => b.SollBetrag)??decimal.Zero;

                kontoSaldo -= db.Buchung.Where(b => !b.Geloescht && b.HabenKontoID == kontoID && b.HabenBetrag != null && (b.SplittParent == null || b.SplittParent.SollKontoID != null)).Sum(b => b.HabenBetrag) ?? decimal.Zero;

                kontoSaldo -= db.Buchung.Where(b => !b.Geloescht && b.UstKontoID == kontoID && b.UstBetrag != null).Sum(b => b.UstBetrag) ?? decimal.Zero;

                kontoSaldo += db.Buchung.Where(b => !b.Geloescht && b.VstKontoID == kontoID && b.VstBetrag != null).Sum(b => b.VstBetrag) ?? decimal.Zero;

                return buchungen.ToArray();
            }
        }

        #region Helfer
        /// <summary>
        /// Copies only the header fields from the parent to a split child. Amounts and accounts are
        /// set by the caller depending on which side of the parent is empty.
        /// </summary>
        private void SplittbuchungFuellen(Buchung splittbuchung, Buchung buchung)
        {
            splittbuchung.Vorgang = buchung.Vorgang;
            splittbuchung.Datum = buchung.Datum;
            splittbuchung.Beschreibung = buchung.Beschreibung;
            splittbuchung.AusgangsrechnungID = buchung.AusgangsrechnungID;
            splittbuchung.SchuelerID = buchung.SchuelerID;
            splittbuchung.FahrlehrerID = buchung.FahrlehrerID;
            splittbuchung.Beleg = buchung.Beleg;
            splittbuchung.Zahlungsart = buchung.Zahlungsart;
            splittbuchung.EingabeDatum = buchung.EingabeDatum;
        }
        #endregion
        /// <summary>
        /// Saves a new posting in one SaveChanges call, together with any changes to the paid
        /// amounts of the invoices it pays.
        /// </summary>
        public void Anlegen(Buchung buchung)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                DatenVertrag.Anpassen anp = Anpassen.Anpassen.Get(db);

                // A receivable account must be set in the settings. Without one, the call throws
                // before anything is changed.
                if (anp.ForderungsKontoID == null)
                {
                    throw new Exception("Kein Forderungskonto festgelegt. Im Bereich \"Anpassen\" bearbeiten.");
                }

                // Makes sure the payment loop below has a list to walk through.
                if (buchung.RechnungZahlungen == null)
                {
                    buchung.RechnungZahlungen = new List<RechnungZahlung>();
                }

                // The entry time is always set here, and any value from the caller is overwritten.
                buchung.EingabeDatum = DateTime.Now;

                Rechnungswesen.Rechnungswesen rw = new Rechnungswesen.Rechnungswesen(Benutzer);
                if (buchung.Vorgang == Vorgang.EingangVonSchüler || buchung.Vorgang == Vorgang.Stornorechnung)
                {
                    // The loop walks a copy made by ToArray because zero amounts are removed from
                    // the live collection inside it.
                    foreach (RechnungZahlung rz in buchung.RechnungZahlungen.ToArray())
                    {
                        if (rz.Betrag != 0)
                        {
                            if (buchung.Vorgang == Vorgang.Stornorechnung)
                            {
                                // A reversal always reduces the amount paid. Both 120 and -120
                                // become -120.
                                rz.Betrag = -Math.Abs(rz.Betrag);
                            }
                            rz.MwStBetrag = rw.berechneMwStAnteilRechnung(rz.RechnungID, rz.Betrag);
                            // The invoice is loaded into this same context, so its new
                            // BereitsGezahlt is written by the SaveChanges at the end. If
                            // VerifyBuchung throws, the change is dropped with the context.
                            db.Rechnung.Find(rz.RechnungID).BereitsGezahlt += rz.Betrag;
                        }
                        else
                        {
                            buchung.RechnungZahlungen.Remove(rz);
                        }
                    }

                    // Payments and reversals are never stored with split children.
                    buchung.SplittBuchungen = null;
                }
                else
                {
                    if (buchung.SplittBuchungen != null)
                    {
                        // If the parent has no debit, every child shares the parent's credit
                        // account and amount. If the parent has a debit but no credit, every child
                        // shares the parent's debit. If the parent has both, the children get only
                        // the header fields.
                        foreach (Buchung splittbuchung in buchung.SplittBuchungen)
                        {
                            SplittbuchungFuellen(splittbuchung, buchung);
                            if (buchung.SollBetrag == null)
                            {
                                splittbuchung.HabenBetrag = buchung.HabenBetrag;
                                splittbuchung.HabenKontoID = buchung.HabenKontoID;
                            }
                            else
                            {
                                if (buchung.HabenBetrag == null)
                                {
                                    splittbuchung.SollBetrag = buchung.SollBetrag;
                                    splittbuchung.SollKontoID = buchung.SollKontoID;
                                }
                            }
                        }
                    }

                    //Ist die Eingangsrechnung aus dem Ausland gibt es keine Vorsteuer Rückerstattung, stattdessen wird die Ausgangsrechnung genutzt
                    if (buchung.SteuerTyp == SteuerTyp.Ausland)
                    {
                        // The tax amount moves from the output-tax fields to the input-tax fields.
                        // VerifyBuchung then counts it on the debit side instead of the credit
                        // side.
                        buchung.VstKontoID = buchung.UstKontoID;
                        buchung.VstBetrag = buchung.UstBetrag;
                        buchung.UstKontoID = null;
                        buchung.UstBetrag = null;
                    }

                    // Other kinds of posting keep no invoice payments, so VerifyBuchung's payment
                    // total is zero for them.
                    buchung.RechnungZahlungen = null;
                }

                VerifyBuchung(buchung);
                db.Buchung.Add(buchung);

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Throws unless the debit total equals the credit total and also covers the invoice
        /// payments in absolute value.
        /// </summary>
        private void VerifyBuchung(Buchung b)
        {
            // At least one of the two main amounts must be set.
            if (b.SollBetrag == null && b.HabenBetrag == null)
            {
                throw new Exception("Ungültige Buchung");
            }

            decimal soll = 0;
            decimal haben = 0;
            soll += b.SollBetrag ?? 0;
            haben += b.HabenBetrag ?? 0;
            // For outgoing student postings and reversals, tax counts on the debit side; for
            // everything else, output tax counts on the credit side and input tax on the debit side.
            if (b.Vorgang == Vorgang.AusgangVonSchüler || b.Vorgang == Vorgang.Stornorechnung)
            {
                soll += b.UstBetrag ?? 0;
                soll += b.VstBetrag ?? 0;
            }
            else
            {
                haben += b.UstBetrag ?? 0;
                soll += b.VstBetrag ?? 0;
            }

            // Child amounts count on the side the parent left empty. The side copied from the
            // parent is not counted again. Example: the parent has a credit of 119, and its
            // children have a debit of 100 and input tax of 19. The debit total is 119 and the
            // credit total is 119, so the posting balances.
            if (b.SplittBuchungen != null)
            {
                foreach (Buchung s in b.SplittBuchungen)
                {
                    if (b.SollBetrag == null)
                    {
                        soll += s.SollBetrag ?? 0;
                        soll += s.UstBetrag ?? 0;
                        soll += s.VstBetrag ?? 0;
                    }
                    else if (b.HabenBetrag == null)
                    {
                        haben += s.HabenBetrag ?? 0;
                        haben += s.UstBetrag ?? 0;
                        haben += s.VstBetrag ?? 0;
                    }
                }
            }

            decimal splittBetrag = 0;
            if (b.RechnungZahlungen != null)
            {
                // The payment total can be negative for reversals, which is why the check compares
                // it by absolute value.
                splittBetrag = b.RechnungZahlungen.Sum(x => x.Betrag);
            }

            // Example: a payment with a debit of 100 and a credit of 100, allocated 60 and 50 to
            // invoices, totals 110. Because 100 < 110, the call throws.
            if (soll != haben || soll < Math.Abs(splittBetrag))
            {
                throw new Exception("Die Buchung ist nicht ausgeglichen!");
            }
        }

        /// <summary>
        /// Returns one row per invoice of the student: RechnungID, date, prefix plus number,
        /// amount, the invoice date plus SkontoTage (or empty), and the open amount. saldo is the
        /// sum of all open amounts.
        /// </summary>
        public string[][] ForderungenUebersicht(int schuelerID, out decimal saldo)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                saldo = 0;

                List<String[]> rechnungen = new List<String[]>();

                foreach (Rechnung rechnung in db.Rechnung.Include("Zahlungen").Include("Zahlungsbedingung")
                    .Where(r => r.SchuelerID == schuelerID))
                {
                    decimal bezahlt;
                    // The open amount is the invoice amount minus the payments, so a 500 invoice
                    // with 200 paid shows 300. For a credited invoice, only the payments count,
                    // negated.
                    if (!rechnung.Gutgeschrieben)
                    {
                        bezahlt = rechnung.RechnungBetrag - rechnung.Zahlungen.Sum(z => z.Betrag);
                    }
                    else
                    {
                        bezahlt = -rechnung.Zahlungen.Sum(z => z.Betrag);
                    }
                    saldo = saldo + bezahlt;

                    rechnungen.Add(new string[] { rechnung.RechnungID.ToString() ?? "", rechnung.RechnungDatum.ToShortDateString(),
                        rechnung.RePraefix + rechnung.RechnungNr, rechnung.RechnungBetrag.ToString() ?? "", 
                        rechnung.Zahlungsbedingung == null ? "" : rechnung.RechnungDatum.AddDays(rechnung.Zahlungsbedingung.SkontoTage).ToShortDateString(),
                        bezahlt.ToString() ?? "" });
                }

                return rechnungen.ToArray();
            }
        }

        public DateTime? GetDatumLetzteZahlung(int schuelerID)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    // Only non-deleted student payments count, and split children (those with a
                    // SplittBuchungID) are left out.
                    return db.Buchung.Where(l => l.Geloescht == false && l.SchuelerID == schuelerID && l.SplittBuchungID == null && l.Vorgang == Vorgang.EingangVonSchüler)
                        .Max(l => l.Datum);
                }
                catch (System.InvalidOperationException)
                {
                    // Max on a non-nullable DateTime throws InvalidOperationException when no rows
                    // match. That case is returned as null.
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds an unsaved reversal of a student payment. It swaps the debit and credit accounts
        /// and amounts, keeps the output tax with the same sign and leaves the input tax unset.
        /// Single throws if the id does not exist, and other kinds of posting throw
        /// NotSupportedException.
        /// </summary>
        public Buchung CreateRueckbuchung(int id)
        {
            using (FahrschulContext db = GetFahrschulContext())
            {
                var buchung = db.Buchung.Single(x => x.BuchungID == id);

                if (buchung.Vorgang == Vorgang.EingangVonSchüler)
                {
                    return new Buchung()
                    {
                        Vorgang = Vorgang.Stornorechnung,
                        Datum = System.DateTime.Today,
                        Beschreibung = "Korrekturbuchung " + buchung.Beschreibung,
                        SchuelerID = buchung.SchuelerID,
                        FahrlehrerID = buchung.FahrlehrerID,
                        Beleg = buchung.Beleg,
                        Zahlungsart = buchung.Zahlungsart,
                        SollKontoID = buchung.HabenKontoID,
                        SollBetrag = buchung.HabenBetrag,
                        HabenKontoID = buchung.SollKontoID,
                        HabenBetrag = buchung.SollBetrag,
                        MwStID = buchung.MwStID,
                        UstKontoID = buchung.UstKontoID,
                        UstBetrag = buchung.UstBetrag,
                    };
                }
                else
                {
                    throw new NotSupportedException("Nur Schülerzahlungen werden unterstützt.");
                }
            }
        }

        public Buchung getBuchung(int id)
        {
            using (FahrschulContext db = GetFahrschulContext())
            {
                // The entity is returned after its context is disposed, and no navigation
                // properties are eager-loaded.
                return db.Buchung.Single(x => x.BuchungID == id);
            }
        }

        /// <summary>
        /// Saves a reversal at once, without VerifyBuchung or any invoice updates. It swaps the
        /// debit and credit sides and negates both tax amounts, and a null amount stays null. The
        /// FahrlehrerID is not carried over.
        /// </summary>
        public void Rueckbuchung(int id) {
            using (FahrschulContext db = GetFahrschulContext()) {
                var buchung = db.Buchung.Single(x => x.BuchungID == id);
                var rueckbuchung = new Buchung {
                    Vorgang = buchung.Vorgang,
                    Datum = System.DateTime.Today,
                    EingabeDatum = System.DateTime.Now,
                    Beschreibung = buchung.Beschreibung,
                    SchuelerID = buchung.SchuelerID,
                    Beleg = buchung.Beleg,
                    Zahlungsart = buchung.Zahlungsart,
                    SollKontoID = buchung.HabenKontoID,
                    SollBetrag = buchung.HabenBetrag,
                    HabenKontoID = buchung.SollKontoID,
                    HabenBetrag = buchung.SollBetrag,
                    MwStID = buchung.MwStID,
                    UstKontoID = buchung.UstKontoID,
                    UstBetrag = -buchung.UstBetrag,
                    VstKontoID = buchung.VstKontoID,
                    VstBetrag = -buchung.VstBetrag,
                };
                // Student payments and reversals turn into each other. Every other Vorgang is kept
                // unchanged.
                if (buchung.Vorgang == Vorgang.EingangVonSchüler) {
                    rueckbuchung.Vorgang = Vorgang.Stornorechnung;
                } else if (buchung.Vorgang == Vorgang.Stornorechnung) {
                    rueckbuchung.Vorgang = Vorgang.EingangVonSchüler;
                }
                // The prefix is added only once, so reversing a correction does not produce
                // "Korrekturbuchung Korrekturbuchung ...".
                if (buchung.Beschreibung == null || !buchung.Beschreibung.StartsWith("Korrekturbuchung")) {
                    rueckbuchung.Beschreibung = "Korrekturbuchung " + buchung.Beschreibung;
                }
                db.Buchung.Add(rueckbuchung);
                db.SaveChanges();
            }
        }
        /// <summary>
        /// Soft delete: the row stays in the table with the time and the user name. GetUebersicht
        /// and GetDatumLetzteZahlung skip it through the Geloescht flag.
        /// </summary>
        public void Loeschen(int id)
        {
            using (FahrschulContext db = GetFahrschulContext())
            {
                Buchung buchung = db.Buchung.Single(x => x.BuchungID == id);
                buchung.Geloescht = true;
                buchung.GeloeschtDatum = DateTime.Now;
                buchung.GeloeschtVon = Benutzername;

                db.SaveChanges();
            }
        }

    }
}
