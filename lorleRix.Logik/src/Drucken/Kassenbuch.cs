/*
 * Builds the cash book DataSet for each selected account. It first works out the opening balance
 * from all postings dated before the start of the range. It then walks the range day by day and
 * turns debit postings and input VAT booked to the account into income rows, and credit postings
 * and output VAT booked to it into spending rows. These are either listed one per booking or
 * grouped by contra account and VAT rate, over the whole range or per day. The running balance
 * aussaldo, the range totals einn and ausg and the DsKassenbuch tables are shared by all steps,
 * and the merge lookups search rows added earlier in the same call. In grouped mode a pass after
 * the day loop fills Stand, and after that the summary, account and text rows are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.Drucken;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Buchhaltung;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.Logik.Texte;
using lorleRix.Drucken.Reports.Buchhaltung;

namespace lorleRix.Logik.Drucken
{
    /// <summary>
    /// Builds the cash book data for the report. For each chosen account it works out the opening
    /// balance, fills one row per entry or per group with income, spending and running balance, and
    /// adds a summary row and a text row.
    /// </summary>
    internal class Kassenbuch: DruckenBase
    {
        /// <summary>
        /// When true, income is written one row per booking and the running balance aussaldo is
        /// moved at once, so each row's Stand is final when it is added.
        /// </summary>
        private bool  einzelauflistungEinnnahmen;
        /// <summary>
        /// Spending counterpart of the income flag. It also decides, together with the income flag,
        /// whether the Stand pass after the day loop runs.
        /// </summary>
        private bool einzelauflistungAusgaben;
        /// <summary>
        /// Read only in the grouped branches. When true, the row's short date string becomes part
        /// of the grouping key, so groups never span days and keep their date.
        /// </summary>
        private bool proTag;
        /// <summary>
        /// Report supplied by the caller. When it is null, GetEmptyReportDocument creates a new
        /// report object instead.
        /// </summary>
        private ReportDocument doc;
        /// <summary>
        /// The single einzelauflistungen flag sets both the income and the spending listing, so the
        /// two always switch together. proTag only matters when that flag is false.
        /// </summary>
        public Kassenbuch(string benutzername, bool einzelauflistungen,bool proTag, ReportDocument doc = null)
            : base(benutzername)
        {
            // The default of null means a fresh report is created on each call to
            // GetEmptyReportDocument.
            this.doc = doc;
            
            // Income and spending are kept as separate fields because each half of the day loop
            // reads its own flag.
            this.einzelauflistungEinnnahmen = einzelauflistungen;
            this.einzelauflistungAusgaben = einzelauflistungen;

            // Only the else-if branches of the day loop read this value, so it has no effect while
            // einzelauflistungen is true.
            this.proTag = proTag;
            

        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            // The caller's report is reused as it is, and a new report is created only when none
            // was passed in.
            return doc ?? new lorleRix.Drucken.Reports.Buchhaltung.Kassenbuch();
        }

        /// <summary>
        /// Needs ZeitraumVon and ZeitraumBis to have values, since .Value throws otherwise. Each ID
        /// in AuswahlDatensaetze must match exactly one account, or Single throws.
        /// </summary>
        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            // The context is disposed when the method returns. All queries, including the LINQ
            // queries enumerated inside the loops, run before that happens.
            using (FahrschulContext ctx = new FahrschulContext(this.Benutzername,this.Fahrschule))
            {
                // One DataSet collects every selected account. Each Kassenbuch row carries its
                // KontoID, so the merge lookups and the Stand pass can keep the accounts apart.
                DsKassenbuch ds = new DsKassenbuch();

                // Accounts are processed in the order given. A repeated ID is processed again, and
                // its bookings then find the rows from the first pass through the merge lookups
                // and are added onto them.
                foreach (int KontoID in parameter.AuswahlDatensaetze)
                {
                    // Both posting lists are loaded with the account because the opening balance
                    // is summed in memory from them.
                    lorleRix.DatenVertrag.Konto konto = ctx.Konto.Include("HabenBuchungen").Include("SollBuchungen").Single(e => e.KontoID == KontoID);
                    // einnahmen und ausgaben zum anfangssaldo dazurechnen
                    decimal aussaldo = 0;
                    // ausg and einn cover only the chosen range. They feed the summary and surplus
                    // and never include the opening balance.
                    decimal ausg = 0;
                    decimal einn= 0;

                    // The account row is filled step by step and added to its table only at the
                    // end, once EndSaldo is known.
                    DsKassenbuch.KontoRow kontoZeile = ds.Konto.NewKontoRow();

                    // KontoID is stored on every Kassenbuch row of this account and is passed on
                    // to the summary row and to AddTexteRow.
                    kontoZeile.KontoID = konto.KontoID;

                    // Opening balance = debits before the start date − credits − output VAT booked
                    // to this account + input VAT booked to it. Deleted entries are skipped.
                    // Example: 1000 debit, 300 credit, 19 output VAT, 10 input VAT gives 691.
                    foreach (lorleRix.DatenVertrag.Buchung buchung
                        in from b in konto.SollBuchungen where (!b.Geloescht && b.Datum < parameter.ZeitraumVon.Value)
                           select b)
                    {
                        // Needs SollBetrag to have a value for each posting counted here. Calling
                        // .Value on a null amount throws and aborts the whole report.
                        aussaldo += buchung.SollBetrag.Value;
                    }

                    foreach (lorleRix.DatenVertrag.Buchung buchung
                        in from b in konto.HabenBuchungen where (!b.Geloescht && b.Datum < parameter.ZeitraumVon.Value)
                           select b)
                    {
                        // Credit postings dated before the start lower the opening balance. A null
                        // HabenBetrag throws here in the same way.
                        aussaldo -= buchung.HabenBetrag.Value;
                    }

                    // VAT is stored on the booking itself with its own account ID, not as separate
                    // debit or credit entries. It is queried across all bookings here so that VAT
                    // parts landing on this account are counted too.
                    foreach (lorleRix.DatenVertrag.Buchung buchung
                        in from b in ctx.Buchung where (b.Geloescht == false && b.UstKontoID == KontoID && b.UstBetrag != null && b.Datum < parameter.ZeitraumVon)
                           select b)
                    {
                        // Output VAT booked to this account lowers the opening balance just as a
                        // credit posting would.
                        aussaldo -= buchung.UstBetrag.Value;
                    }
                    foreach (lorleRix.DatenVertrag.Buchung buchung
                        in from b in ctx.Buchung where (b.Geloescht == false && b.VstKontoID == KontoID && b.VstBetrag != null && b.Datum < parameter.ZeitraumVon)
                           select b)
                    {
                        // Input VAT booked to this account raises the opening balance just as a
                        // debit posting would.
                        aussaldo += buchung.VstBetrag.Value;
                    }

                    // Uses the current culture's short date format, the same format used for each
                    // row's Datum and for the per-day grouping key.
                    kontoZeile.AnfangsDatum = parameter.ZeitraumVon.Value.ToShortDateString();
                    // Stored on the account row because the Stand pass of the grouped modes later
                    // reads the starting value back from here.
                    kontoZeile.AnfangsSaldo = aussaldo;

                    // Prints the last day of the range. Since the day loop includes this date,
                    // bookings dated on it are listed.
                    kontoZeile.EndDatum = parameter.ZeitraumBis.Value.ToShortDateString();
                    // Heading for the account, made of the number and name joined by " - ". For
                    // example, number 1000 and name Kasse give "1000 - Kasse". The summary row
                    // reuses this heading.
                    kontoZeile.Konto = konto.KontoNr + " - " + konto.KontoName;

                    // Both ends of the range are inclusive, so one day runs when From equals To.
                    // The dates are compared for equality with Buchung.Datum, so bookings whose
                    // time is not midnight would not match.
                    for (DateTime datum = parameter.ZeitraumVon.Value; datum <= parameter.ZeitraumBis.Value; datum = datum.AddDays(1))
                    {

                        // Single listing: one row per booking, and the running balance is written
                        // into Stand as each row is added. Income for a day is always handled
                        // before spending for that day, so Stand follows that order rather than
                        // booking order.
                        if (this.einzelauflistungEinnnahmen)
                        {

                            // Single listing of income: every debit posting to this account dated
                            // on the current day that is not deleted.
                            foreach (lorleRix.DatenVertrag.Buchung buchung 
                                in from b in ctx.Buchung.Include("Habenkonto").Include("MwST").Include("SplittBuchungen") 
                                   where (b.Geloescht==false && b.Datum==datum && b.SollKontoID==konto.KontoID)
                                   select b)
                            {
                                // A booking already listed for this account gets its amount added
                                // to the existing row rather than a second row. SingleOrDefault
                                // throws if two rows share the same BookingID and account.
                                DsKassenbuch.KassenbuchRow zeile = ds.Kassenbuch.Where(e=>e.BuchungID==buchung.BuchungID && e.KontoID==buchung.SollKontoID).SingleOrDefault();

                                if (zeile != null)
                                {
                                    // A merged booking whose SollBetrag is null leaves the
                                    // existing row and all the totals unchanged.
                                    if (buchung.SollBetrag.HasValue)
                                    {
                                        zeile.Einnahme += buchung.SollBetrag.Value;

                                        // The amount counts towards the range total and the
                                        // running balance, exactly as it would for a new row.
                                        einn += buchung.SollBetrag.Value;
                                        aussaldo += buchung.SollBetrag.Value;

                                        // Commits the edited values in the table. Every following
                                        // lookup and the report then see the new total.
                                        ds.Kassenbuch.AcceptChanges();
                                    }
                                }
                                else
                                {



                                    // New row for a booking not listed yet for this account on the
                                    // income side.
                                    DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                    // Here .Value is used without a HasValue check, so a new
                                    // income booking needs a debit amount or it throws.
                                    zeileNeu.Einnahme =  buchung.SollBetrag.Value;
                                    zeileNeu.Ausgabe = 0;
                                    einn += zeileNeu.Einnahme;

                                    aussaldo += zeileNeu.Einnahme;

                                    

                                    // Stand is the balance after this row. Example: with an
                                    // opening balance of 691 and 200 income, Stand becomes 891.
                                    zeileNeu.Stand = aussaldo;
                                    // The date is stored as text in short date format, the same
                                    // text the per-day grouping compares against.
                                    zeileNeu.Datum = buchung.Datum.ToShortDateString();
                                    zeileNeu.Buchungstext = buchung.Beschreibung;
                                    zeileNeu.Beleg = buchung.Beleg;
                                    // BuchungID together with KontoID is the key the merge lookups
                                    // search, so every row carries both values.
                                    zeileNeu.BuchungID = buchung.BuchungID;
                                    // Split bookings, and bookings with no credit account, are
                                    // shown as "Splitt" with contra account 0. This also makes
                                    // them group together in the grouped modes.
                                    if (buchung.SplittBuchungen == null || buchung.SplittBuchungen.Count == 0)
                                    {
                                        // A booking without splits shows its credit account as the
                                        // contra account, provided one is loaded.
                                        if (buchung.HabenKonto != null)
                                        {
                                            zeileNeu.GegenKonto = buchung.HabenKonto.KontoNr + " - " + buchung.HabenKonto.KontoName;
                                            zeileNeu.GegenKontoID =  buchung.HabenKontoID.Value;
                                        }
                                        else
                                        {
                                            // Without a credit account the row falls into the same
                                            // "Splitt" group as real split bookings.
                                            zeileNeu.GegenKonto = "Splitt";
                                            zeileNeu.GegenKontoID =  0;
                                        }

                                    }
                                    else
                                    {
                                        zeileNeu.GegenKonto = "Splitt" ;
                                        zeileNeu.GegenKontoID = 0 ;
                                    }
                                    // The listed account. For this query it equals the booking's
                                    // SollKontoID, which the merge lookup compares against.
                                    zeileNeu.KontoID = kontoZeile.KontoID;
                                    // Rate 0 stands for a booking that has no VAT record, as in
                                    // the grouped modes.
                                    zeileNeu.Umsatzsteuersatz = 0;
                                    if (buchung.MwSt != null)
                                    {
                                        zeileNeu.Umsatzsteuersatz =buchung.MwSt.MwStSatz;
                                    }
                                    // Once added, the row is visible to the lookups for later
                                    // bookings of the same day and of later days.
                                    ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                }

                            }

                            // Input VAT booked to this account counts as income. It is looked up
                            // against the row keyed by the booking's credit account, so it merges
                            // into a row only when that account is the one being listed.
                            foreach (var buchung 
                                in from b in ctx.Buchung.Include("Habenkonto").Include("MwST") 
                                   where (b.Geloescht == false && b.VstKontoID == KontoID && b.Datum == datum && b.VstBetrag.HasValue) 
                                   select b)
                            {
                                DsKassenbuch.KassenbuchRow zeile = ds.Kassenbuch.Where(e=>e.BuchungID==buchung.BuchungID && e.KontoID==buchung.HabenKontoID).SingleOrDefault();

                                if (zeile != null && null != buchung.VstBetrag)
                                {
                                    // The input VAT is added to the income of the row that already
                                    // exists for this booking and credit account.
                                    zeile.Einnahme += buchung.VstBetrag.Value; 
                                    // The VAT share counts towards the income total and the
                                    // running balance, just like the main amount.
                                    einn += buchung.VstBetrag.Value;
                                    aussaldo += buchung.VstBetrag.Value;

                                    ds.Kassenbuch.AcceptChanges();
                                }
                                else
                                {

                                    // New income row holding only the input VAT of the booking.
                                    DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                    zeileNeu.Einnahme = buchung.VstBetrag.Value;
                                    einn += zeileNeu.Einnahme;
                                    zeileNeu.Ausgabe = 0;

                                    aussaldo += zeileNeu.Einnahme;

                                    // Stand is the balance after adding this VAT amount. Example:
                                    // 891 plus 19 input VAT gives 910.
                                    zeileNeu.Stand = aussaldo;




                                    zeileNeu.Datum = buchung.Datum.ToShortDateString();
                                    zeileNeu.Buchungstext = buchung.Beschreibung;
                                    zeileNeu.Beleg = buchung.Beleg;
                                    zeileNeu.BuchungID = buchung.BuchungID;

                                    // The credit account is read here without the null check used
                                    // in the debit loop, so such a booking needs a credit account.
                                    zeileNeu.GegenKonto = buchung.HabenKonto.KontoNr + " - " + buchung.HabenKonto.KontoName;

                                    // The row is filed under the listed account, although its
                                    // contra account is taken from the booking's credit side.
                                    zeileNeu.KontoID = kontoZeile.KontoID;
                                    // The credit account's ID becomes the contra ID shown on this
                                    // VAT row.
                                    zeileNeu.GegenKontoID =  buchung.HabenKontoID.Value;
                                    zeileNeu.Umsatzsteuersatz = 0;
                                    if (buchung.MwSt != null)
                                    {
                                        zeileNeu.Umsatzsteuersatz= buchung.MwSt.MwStSatz;
                                    }
                                    ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                }

                            }



                        }
                        else if ( !proTag)
                        {
                            // Grouped over the whole range. Rows are keyed by listed account,
                            // contra account (0 when there is none) and VAT rate, so one group can
                            // hold bookings from different days.
                            foreach (lorleRix.DatenVertrag.Buchung buchung
                                in from b in ctx.Buchung.Include("Habenkonto").Include("MwST") 
                                   where (b.Geloescht == false && b.SollKontoID == konto.KontoID && b.Datum == datum)
                                   select b)
                            {
                                // A booking without a VAT rate groups as rate 0, together with
                                // bookings at 0 %.
                                decimal umsatzsteuersatz =0;
                                if (buchung.MwSt != null)
                                {
                                    // The rate is part of the grouping key. Bookings to the same
                                    // contra account at 7 % and at 19 % stay on separate rows.
                                    umsatzsteuersatz = buchung.MwSt.MwStSatz;
                                }
                                // Only the first matching group row is used. Further matches are
                                // ignored, so the key must stay unique per group.
                                List<DsKassenbuch.KassenbuchRow> zeilen
                                    = (from e in ds.Kassenbuch where e.KontoID == buchung.SollKontoID && e.GegenKontoID == (buchung.HabenKontoID ?? 0)  && e.Umsatzsteuersatz == umsatzsteuersatz
                                       select e).ToList();

                                // A group row may come from any earlier day in the range, since
                                // the date is not part of this key.
                                if (zeilen.Count > 0)
                                {
                                    DsKassenbuch.KassenbuchRow zeile
                                        = zeilen.First();

                                    

                                    // BeginEdit opens an edit on the row, and the AcceptChanges
                                    // call below ends it and commits the new values.
                                    zeile.BeginEdit();

                                    // Only einn changes in grouped mode. aussaldo is left alone
                                    // because the balance is rebuilt from the rows afterwards.
                                    einn += buchung.SollBetrag.Value;
                                    zeile.Einnahme += buchung.SollBetrag.Value;

                                    // A merged row no longer stands for one booking, so its text,
                                    // voucher and date are blanked. Example: two bookings to the
                                    // same contra account at 19 % on the 2nd and 5th become one
                                    // row with their sum and no date.
                                    zeile.Buchungstext = "mehrere Buchungen";
                                    zeile.Beleg = "";
                                    zeile.Datum = "";

                                    zeile.AcceptChanges();

                                }
                                else
                                {
                                    // With no group row found, this falls back to the per-booking
                                    // lookup that the single listing uses.
                                    DsKassenbuch.KassenbuchRow zeile
                                        = (from e in ds.Kassenbuch where e.BuchungID == buchung.BuchungID && e.KontoID==buchung.SollKontoID select e).SingleOrDefault();

                                    if (zeile != null)
                                    {
                                        // A null debit amount leaves the found row unchanged.
                                        if (buchung.SollBetrag.HasValue)
                                        {
                                            zeile.Einnahme += buchung.SollBetrag.Value;
                                            einn += buchung.SollBetrag.Value;

                                            ds.Kassenbuch.AcceptChanges();
                                        }

                                    }
                                    else
                                    {

                                        // First booking of a new group. It keeps its own text,
                                        // voucher and date until a second booking merges into it.
                                        DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                        zeileNeu.Einnahme = buchung.SollBetrag.Value;
                                        einn += zeileNeu.Einnahme;
                                        zeileNeu.Ausgabe = 0;
                                        // Placeholder value. The Stand pass after the day loop
                                        // overwrites it with the real balance.
                                        zeileNeu.Stand = 0;

                                        zeileNeu.Datum = buchung.Datum.ToShortDateString();
                                        zeileNeu.Buchungstext = buchung.Beschreibung;
                                        zeileNeu.Beleg = buchung.Beleg;
                                        zeileNeu.BuchungID = buchung.BuchungID;

                                        if (buchung.SplittBuchungen == null || buchung.SplittBuchungen.Count == 0)
                                        {
                                            // The credit account is read without a null check
                                            // here, so a booking without splits needs a credit
                                            // account.
                                            zeileNeu.GegenKonto = buchung.HabenKonto.KontoNr + " - " + buchung.HabenKonto.KontoName;
                                            zeileNeu.GegenKontoID = buchung.HabenKontoID.Value;
                                        }
                                        else
                                        {
                                            // Split bookings get contra ID 0 and so match later
                                            // bookings whose credit account ID is missing.
                                            zeileNeu.GegenKonto = "Splitt";
                                            zeileNeu.GegenKontoID = 0;
                                        }

                                        zeileNeu.KontoID = kontoZeile.KontoID;
                                        // The rate stored here is what later bookings compare
                                        // against when they look for their group.
                                        zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                        ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                    }

                                }

                            }

                            // Grouped input VAT. It uses the same key as the income rows, so VAT
                            // and main amounts with the same contra account and rate share one
                            // row.
                            foreach (var VStbuchung 
                                in from b in ctx.Buchung.Include("Habenkonto").Include("MwST") 
                                   where (b.Geloescht == false && b.VstKontoID == KontoID && b.Datum == datum && b.VstBetrag.HasValue) 
                                   select b)
                            {
                                decimal umsatzsteuersatz = 0;
                                if (VStbuchung.MwSt != null)
                                {
                                    // Input VAT without a rate record groups under rate 0.
                                    umsatzsteuersatz =  VStbuchung.MwSt.MwStSatz;
                                }
                                // Input VAT rows are grouped under the listed account, with the
                                // booking's credit account as the contra account.
                                List<DsKassenbuch.KassenbuchRow> zeilen
                                    = (from e in ds.Kassenbuch where e.KontoID == KontoID && e.GegenKontoID == VStbuchung.HabenKonto.KontoID  && e.Umsatzsteuersatz == umsatzsteuersatz
                                       select e).ToList();


                                if (zeilen.Count > 0)
                                {
                                    DsKassenbuch.KassenbuchRow zeile
                                        = zeilen.First();

                                    zeile.BeginEdit();

                                    // Input VAT raises the income total, and the row's Stand is
                                    // rebuilt after the day loop.
                                    einn += VStbuchung.VstBetrag.Value;
                                    zeile.Einnahme += VStbuchung.VstBetrag.Value;

                                    // Blanked like any other merged group, since the row now
                                    // combines several bookings.
                                    zeile.Buchungstext = "mehrere Buchungen";
                                    zeile.Beleg = "";
                                    zeile.Datum = "";

                                    zeile.AcceptChanges();
                                }
                                else
                                {
                                    // Fallback lookup by booking and credit account, matching the
                                    // key the single-listing VAT loop uses.
                                    DsKassenbuch.KassenbuchRow zeile
                                        = (from e in ds.Kassenbuch where e.BuchungID == VStbuchung.BuchungID && e.KontoID==VStbuchung.HabenKontoID  select e).SingleOrDefault();

                                    if (zeile != null)
                                    {
                                        if (VStbuchung.VstBetrag.HasValue)
                                        {
                                            zeile.Einnahme += VStbuchung.VstBetrag.Value;
                                            einn += VStbuchung.VstBetrag.Value;

                                            ds.Kassenbuch.AcceptChanges();
                                        }
                                    }
                                    else
                                    {

                                        

                                        // New group row that holds only input VAT.
                                        DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                        zeileNeu.Einnahme = VStbuchung.VstBetrag.Value;
                                        einn += zeileNeu.Einnahme;
                                        zeileNeu.Ausgabe = 0;

                                        // Left at 0 until the Stand pass runs.
                                        zeileNeu.Stand = 0;

                                        zeileNeu.Datum = VStbuchung.Datum.ToShortDateString();
                                        zeileNeu.Buchungstext = VStbuchung.Beschreibung;
                                        zeileNeu.Beleg = VStbuchung.Beleg;
                                        zeileNeu.BuchungID = VStbuchung.BuchungID;


                                        // The contra account text comes from the loaded credit
                                        // account, as in the group key above.
                                        zeileNeu.GegenKonto = VStbuchung.HabenKonto.KontoNr + " - " + VStbuchung.HabenKonto.KontoName;

                                        zeileNeu.KontoID = kontoZeile.KontoID;
                                        zeileNeu.GegenKontoID = VStbuchung.HabenKontoID.Value;
                                        zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                        ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                    }

                                }

                            }





                        }
                        else
                        {
                            // Grouped per day. This uses the same key as the range grouping plus
                            // the short date string, so each day has its own groups and the date
                            // stays on the row.
                            foreach (lorleRix.DatenVertrag.Buchung buchung
                                in from b in ctx.Buchung.Include("Habenkonto").Include("MwST") 
                                   where (b.Geloescht == false && b.SollKontoID == konto.KontoID && b.Datum == datum)
                                   select b)
                            {
                                decimal umsatzsteuersatz = 0;
                                if (buchung.MwSt != null)
                                {
                                    umsatzsteuersatz = buchung.MwSt.MwStSatz;
                                }
                                // Rows store their date as datum.ToShortDateString() when they are
                                // created, so comparing the same text finds only the groups of the
                                // current day.
                                List<DsKassenbuch.KassenbuchRow> zeilen
                                    = (from e in ds.Kassenbuch where e.KontoID == buchung.SollKontoID && e.GegenKontoID == (buchung.HabenKontoID ?? 0) && e.Umsatzsteuersatz == umsatzsteuersatz && e.Datum == datum.ToShortDateString()
                                       select e).ToList();

                                if (zeilen.Count > 0)
                                {
                                    DsKassenbuch.KassenbuchRow zeile
                                        = zeilen.First();

                                    zeile.BeginEdit();

                                    einn += buchung.SollBetrag.Value;
                                    zeile.Einnahme += buchung.SollBetrag.Value;

                                    // Unlike the range grouping, Datum is not blanked, because
                                    // every booking in this group shares the day.
                                    zeile.Buchungstext = "mehrere Buchungen";
                                    zeile.Beleg = "";

                                    // Ends the edit opened by BeginEdit and commits the merged
                                    // amount.
                                    zeile.AcceptChanges();
                                }
                                else
                                {
                                    // Fallback lookup by booking and debit account when no group
                                    // row exists for this day.
                                    DsKassenbuch.KassenbuchRow zeile
                                        = (from e in ds.Kassenbuch where e.BuchungID == buchung.BuchungID && e.KontoID == buchung.SollKontoID select e).SingleOrDefault();

                                    if (zeile != null)
                                    {
                                        if (buchung.SollBetrag.HasValue)
                                        {
                                            zeile.Einnahme += buchung.SollBetrag.Value;
                                            einn += buchung.SollBetrag.Value;

                                            ds.Kassenbuch.AcceptChanges();
                                        }
                                    }
                                    else
                                    {
                                        // First booking of this day's group for its contra account
                                        // and rate.
                                        DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                        zeileNeu.Einnahme = buchung.SollBetrag.Value;
                                        einn += zeileNeu.Einnahme;
                                        zeileNeu.Ausgabe = 0;
                                        // Placeholder value, filled in by the Stand pass.
                                        zeileNeu.Stand = 0;

                                        zeileNeu.Datum = buchung.Datum.ToShortDateString();
                                        zeileNeu.Buchungstext = buchung.Beschreibung;
                                        zeileNeu.Beleg = buchung.Beleg;
                                        zeileNeu.BuchungID = buchung.BuchungID;

                                        // The split test decides the contra ID and therefore which
                                        // group later bookings of this day join.
                                        if (buchung.SplittBuchungen == null || buchung.SplittBuchungen.Count == 0)
                                        {
                                            zeileNeu.GegenKonto = buchung.HabenKonto.KontoNr + " - " + buchung.HabenKonto.KontoName;
                                            zeileNeu.GegenKontoID = buchung.HabenKontoID.Value;
                                        }
                                        else
                                        {
                                            zeileNeu.GegenKonto = "Splitt";
                                            zeileNeu.GegenKontoID = 0;
                                        }

                                        zeileNeu.KontoID = kontoZeile.KontoID;
                                        zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                        ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                    }
                                }
                            }

                            // Per-day input VAT, grouped under the listed account with the credit
                            // account as contra account.
                            foreach (var VStbuchung
                                in from b in ctx.Buchung.Include("Habenkonto").Include("MwST")
                                   where (b.Geloescht == false && b.VstKontoID == KontoID && b.Datum == datum && b.VstBetrag.HasValue)
                                   select b)
                            {
                                decimal umsatzsteuersatz = 0;
                                if (VStbuchung.MwSt != null)
                                {
                                    umsatzsteuersatz = VStbuchung.MwSt.MwStSatz;
                                }
                                // Matches only rows created on this day with the same contra
                                // account and rate.
                                List<DsKassenbuch.KassenbuchRow> zeilen
                                    = (from e in ds.Kassenbuch where e.KontoID == KontoID && e.GegenKontoID == VStbuchung.HabenKonto.KontoID && e.Umsatzsteuersatz == umsatzsteuersatz && e.Datum == datum.ToShortDateString()
                                       select e).ToList();

                                if (zeilen.Count > 0)
                                {
                                    DsKassenbuch.KassenbuchRow zeile
                                        = zeilen.First();

                                    zeile.BeginEdit();

                                    einn += VStbuchung.VstBetrag.Value;
                                    zeile.Einnahme += VStbuchung.VstBetrag.Value;

                                    // The date is kept because the group key already fixes the
                                    // day.
                                    zeile.Buchungstext = "mehrere Buchungen";
                                    zeile.Beleg = "";

                                    zeile.AcceptChanges();
                                }
                                else
                                {
                                    // Fallback lookup by booking and credit account, as in the
                                    // range-grouped VAT loop.
                                    DsKassenbuch.KassenbuchRow zeile
                                        = (from e in ds.Kassenbuch where e.BuchungID == VStbuchung.BuchungID && e.KontoID == VStbuchung.HabenKontoID select e).SingleOrDefault();

                                    if (zeile != null)
                                    {
                                        if (VStbuchung.VstBetrag.HasValue)
                                        {
                                            zeile.Einnahme += VStbuchung.VstBetrag.Value;
                                            einn += VStbuchung.VstBetrag.Value;

                                            ds.Kassenbuch.AcceptChanges();
                                        }
                                    }
                                    else
                                    {
                                        // New per-day VAT row. Its Stand is filled in later.
                                        DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                        zeileNeu.Einnahme = VStbuchung.VstBetrag.Value;
                                        einn += zeileNeu.Einnahme;
                                        zeileNeu.Ausgabe = 0;
                                        zeileNeu.Stand = 0;

                                        zeileNeu.Datum = VStbuchung.Datum.ToShortDateString();
                                        zeileNeu.Buchungstext = VStbuchung.Beschreibung;
                                        zeileNeu.Beleg = VStbuchung.Beleg;
                                        zeileNeu.BuchungID = VStbuchung.BuchungID;

                                        zeileNeu.GegenKonto = VStbuchung.HabenKonto.KontoNr + " - " + VStbuchung.HabenKonto.KontoName;

                                        zeileNeu.KontoID = kontoZeile.KontoID;
                                        zeileNeu.GegenKontoID = VStbuchung.HabenKontoID.Value;
                                        zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                        ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                    }
                                }
                            }
                        }
                        



                        // Spending mirrors income: credits to this account and output VAT booked
                        // to it reduce the balance.
                        if (einzelauflistungAusgaben )
                        {
                            // Single listing of spending: every credit posting to this account
                            // dated on the current day that is not deleted. Because this runs
                            // after the income loops, a day's spending rows come after its income
                            // rows.
                            foreach (lorleRix.DatenVertrag.Buchung buchung in
                            from b in ctx.Buchung.Include("Sollkonto").Include("SplittBuchungen").Include("MwST") 
                            where (b.Geloescht == false && b.Datum==datum && b.HabenKontoID==konto.KontoID) select b)
                            {
                                // Merge lookup by booking and credit account. It finds the row of
                                // a booking already listed on the spending side for this account.
                                DsKassenbuch.KassenbuchRow zeile = ds.Kassenbuch.Where(e=>e.BuchungID==buchung.BuchungID && e.KontoID==buchung.HabenKontoID).SingleOrDefault();

                                if (zeile != null)
                                {
                                    // A null credit amount leaves the row and all the totals
                                    // unchanged.
                                    if (buchung.HabenBetrag.HasValue)
                                    {
                                        zeile.Ausgabe += buchung.HabenBetrag.Value;

                                        // Spending raises the range total and lowers the running
                                        // balance.
                                        ausg += buchung.HabenBetrag.Value;
                                        aussaldo -= buchung.HabenBetrag.Value;
                                        ds.Kassenbuch.AcceptChanges();
                                    }
                                }
                                else
                                {

                                    // The rate is only needed when a new row is created, so it is
                                    // worked out here.
                                    decimal umsatzsteuersatz = 0;
                                    if (buchung.MwSt != null)
                                    {
                                        umsatzsteuersatz = buchung.MwSt.MwStSatz;
                                    }

                                    DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                    // Here .Value has no HasValue check, so a new spending booking
                                    // needs a credit amount.
                                    zeileNeu.Ausgabe = buchung.HabenBetrag.Value;
                                    ausg += zeileNeu.Ausgabe;
                                    zeileNeu.Einnahme = 0;
                                    aussaldo -= zeileNeu.Ausgabe;
                                    // Stand is the balance after this spending. Example: 910 after
                                    // income, then 100 spending, gives 810.
                                    zeileNeu.Stand = aussaldo;
                                    zeileNeu.Datum = buchung.Datum.ToShortDateString();
                                    zeileNeu.Buchungstext = buchung.Beschreibung;
                                    zeileNeu.Beleg = buchung.Beleg;
                                    zeileNeu.BuchungID = buchung.BuchungID;
                                    if (buchung.SplittBuchungen == null || buchung.SplittBuchungen.Count == 0)
                                    {
                                        // The debit account becomes the contra account when it is
                                        // loaded, and otherwise the row is marked "Splitt" with
                                        // contra ID 0.
                                        if (buchung.SollKonto != null)
                                        {
                                            zeileNeu.GegenKonto = buchung.SollKonto.KontoNr+ " - " + buchung.SollKonto.KontoName;
                                            zeileNeu.GegenKontoID = buchung.SollKontoID.Value;
                                        }
                                        else
                                        {
                                            zeileNeu.GegenKonto = "Splitt";
                                            zeileNeu.GegenKontoID =  0;
                                        }
                                    }
                                    else
                                    {
                                        zeileNeu.GegenKonto = "Splitt" ;
                                        zeileNeu.GegenKontoID =  0;
                                    }
                                    // The listed account, which for this query equals the
                                    // booking's HabenKontoID.
                                    zeileNeu.KontoID = konto.KontoID;
                                    zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                    ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                }

                            }

                            // Output VAT booked to this account on this day, listed as spending.
                            foreach (lorleRix.DatenVertrag.Buchung buchung
                                in from b in ctx.Buchung.Include("Sollkonto").Include("MwST") 
                                   where (b.Geloescht == false && b.UstKontoID == KontoID && b.Datum == datum && b.UstBetrag.HasValue) 
                                   select b)
                            {
                                // Output VAT is merged into the row listed for the booking's debit
                                // account, so it joins an existing row only when that account is
                                // the one being listed.
                                DsKassenbuch.KassenbuchRow zeile = ds.Kassenbuch.Where(e=>e.BuchungID==buchung.BuchungID && e.KontoID==buchung.SollKontoID).SingleOrDefault() ;

                                if (zeile != null && null != buchung.UstBetrag)
                                {
                                    // The output VAT is added to the spending of the row that
                                    // already exists for this booking and debit account.
                                    zeile.Ausgabe += buchung.UstBetrag.Value;

                                    ausg += buchung.UstBetrag.Value;
                                    // The VAT share lowers the running balance just like a credit
                                    // amount.
                                    aussaldo -= buchung.UstBetrag.Value;
                                    ds.Kassenbuch.AcceptChanges();
                                }
                                else
                                {

                                    DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                    // New spending row holding only the output VAT.
                                    zeileNeu.Ausgabe = buchung.UstBetrag.Value;
                                    ausg += zeileNeu.Ausgabe;
                                    zeileNeu.Einnahme = 0;
                                    aussaldo -= zeileNeu.Ausgabe;

                                    // Stand after subtracting the VAT. Example: 810 minus 19
                                    // output VAT gives 791.
                                    zeileNeu.Stand = aussaldo;
                                    zeileNeu.Datum = buchung.Datum.ToShortDateString();
                                    zeileNeu.Buchungstext = buchung.Beschreibung;
                                    zeileNeu.Beleg = buchung.Beleg;
                                    zeileNeu.BuchungID = buchung.BuchungID;

                                    // The debit account is read without a null check, so such a
                                    // booking needs a debit account.
                                    zeileNeu.GegenKonto = buchung.SollKonto.KontoNr + " - " + buchung.SollKonto.KontoName;

                                    zeileNeu.KontoID = konto.KontoID;
                                    // The debit account's ID becomes the contra ID shown on this
                                    // VAT row.
                                    zeileNeu.GegenKontoID= buchung.SollKontoID.Value;
                                    decimal umsatzsteuersatz = 0;
                                    if (buchung.MwSt != null)
                                    {
                                        umsatzsteuersatz = buchung.MwSt.MwStSatz;
                                    }
                                    zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                    ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                }

                            }


                        }
                        else if (!proTag)
                        {

                            // Grouped spending over the whole range. Rows are keyed by listed
                            // account, debit account (0 when there is none) and VAT rate.
                            foreach (lorleRix.DatenVertrag.Buchung buchung
                                in from b in ctx.Buchung.Include("Sollkonto")
                                       .Include("MwST")
                                   where (b.Geloescht == false && b.HabenKontoID == konto.KontoID && b.Datum == datum)
                                   select b)
                            {
                                decimal umsatzsteuersatz = 0;
                                if (buchung.MwSt != null)
                                {
                                    umsatzsteuersatz = buchung.MwSt.MwStSatz;
                                }

                                // No date in the key, so a group collects spending from every day
                                // in the range.
                                List<DsKassenbuch.KassenbuchRow> zeilen
                                    = (from e in ds.Kassenbuch where e.KontoID == buchung.HabenKontoID && e.GegenKontoID == (buchung.SollKontoID ?? 0)  && e.Umsatzsteuersatz == umsatzsteuersatz
                                   select e).ToList();



                                if ( zeilen.Count>0)
                                {
                                    DsKassenbuch.KassenbuchRow zeile = zeilen.First();

                                    zeile.BeginEdit();

                                    // Only ausg changes here. The running balance is rebuilt by
                                    // the Stand pass.
                                    ausg += buchung.HabenBetrag.Value;
                                    zeile.Ausgabe += buchung.HabenBetrag.Value;

                                    // Merged rows lose their text, voucher and date because they
                                    // combine several bookings.
                                    zeile.Buchungstext = "mehrere Buchungen";
                                    zeile.Beleg ="";
                                    zeile.Datum = "";

                                    zeile.AcceptChanges();

                                }
                                else
                                {
                                    // Fallback lookup by booking and credit account when no group
                                    // row matches.
                                    DsKassenbuch.KassenbuchRow zeile = (from e in ds.Kassenbuch where e.BuchungID == buchung.BuchungID && e.KontoID==buchung.HabenKontoID select e).SingleOrDefault();

                                    if (zeile != null)
                                    {
                                        if (buchung.HabenBetrag.HasValue)
                                        {
                                            zeile.Ausgabe += buchung.HabenBetrag.Value;
                                            ausg += buchung.HabenBetrag.Value;

                                            ds.Kassenbuch.AcceptChanges();
                                        }
                                    }
                                    else
                                    {
                                   
                             

                                        DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                        // New group row. Its rate is stored so later bookings can
                                        // find the group.
                                        zeileNeu.Ausgabe = buchung.HabenBetrag.Value;
                                        zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                        ausg += zeileNeu.Ausgabe;
                                        zeileNeu.Einnahme = 0;
                                        // Placeholder value, replaced after the day loop.
                                        zeileNeu.Stand = 0;
                                        zeileNeu.Datum = buchung.Datum.ToShortDateString();
                                        zeileNeu.Buchungstext = buchung.Beschreibung;
                                        zeileNeu.Beleg = buchung.Beleg;
                                        zeileNeu.BuchungID = buchung.BuchungID;
                                        // The split test decides whether the contra ID is the
                                        // debit account or 0.
                                        if (buchung.SplittBuchungen == null || buchung.SplittBuchungen.Count == 0)
                                        {
                                            zeileNeu.GegenKonto = buchung.SollKonto.KontoNr + " - " + buchung.SollKonto.KontoName;
                                            zeileNeu.GegenKontoID = buchung.SollKontoID.Value;
                                        }
                                        else
                                        {
                                            zeileNeu.GegenKonto =  "Splitt" ;
                                            zeileNeu.GegenKontoID =  0;
                                        }

                                        zeileNeu.KontoID = konto.KontoID;
                                        ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                    }
                                }
                            }



                            // Grouped output VAT. It is keyed by listed account, the booking's
                            // debit account and the rate, so it joins the main spending rows with
                            // the same key.
                            foreach (lorleRix.DatenVertrag.Buchung UStBuchung
                                in from b in ctx.Buchung.Include("Sollkonto").Include("MwST") 
                                   where (b.Geloescht == false && b.UstKontoID == KontoID && b.Datum == datum && b.UstBetrag.HasValue) 
                                   select b)
                            {
                                decimal umsatzsteuersatz = 0;
                                if (UStBuchung.MwSt != null)
                                {
                                    umsatzsteuersatz = UStBuchung.MwSt.MwStSatz;
                                }
 
                                // The loaded debit account supplies the contra ID, so SollKonto
                                // must not be null here.
                                List<DsKassenbuch.KassenbuchRow> zeilen
                                   = (from e in ds.Kassenbuch where e.KontoID == KontoID && e.GegenKontoID == UStBuchung.SollKonto.KontoID && e.Umsatzsteuersatz == umsatzsteuersatz
                                   select e).ToList();

                                if (zeilen.Count > 0)
                                {
                                    DsKassenbuch.KassenbuchRow zeile = zeilen.First();

                                    zeile.BeginEdit();


                                    // Output VAT raises the spending total, and Stand is filled in
                                    // later.
                                    ausg += UStBuchung.UstBetrag.Value;
                                    zeile.Ausgabe += UStBuchung.UstBetrag.Value;

                                    zeile.Buchungstext = "mehrere Buchungen";
                                    zeile.Beleg="";
                                    zeile.Datum = "";

                                    zeile.AcceptChanges();

                                }
                                else
                                {
                                    // Fallback lookup by booking and debit account.
                                    DsKassenbuch.KassenbuchRow zeile = (from e in ds.Kassenbuch where e.BuchungID == UStBuchung.BuchungID && e.KontoID==UStBuchung.SollKontoID select e).SingleOrDefault();

                                    if (zeile != null)
                                    {
                                        if (UStBuchung.UstBetrag.HasValue)
                                        {
                                            zeile.Ausgabe += UStBuchung.UstBetrag.Value;
                                            ausg += UStBuchung.UstBetrag.Value;

                                            ds.Kassenbuch.AcceptChanges();
                                        }
                                    }
                                    else
                                    {

                                     

                                        // New group row that holds only output VAT.
                                        DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                        zeileNeu.Ausgabe = UStBuchung.UstBetrag.Value;
                                        zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                        ausg += zeileNeu.Ausgabe;
                                        zeileNeu.Einnahme = 0;
                                        // Left at 0 until the Stand pass runs.
                                        zeileNeu.Stand = 0;
                                        zeileNeu.Datum = UStBuchung.Datum.ToShortDateString();
                                        zeileNeu.Buchungstext = UStBuchung.Beschreibung;
                                        zeileNeu.Beleg = UStBuchung.Beleg;
                                        zeileNeu.BuchungID = UStBuchung.BuchungID;
                                        zeileNeu.GegenKonto = UStBuchung.SollKonto.KontoNr + " - " + UStBuchung.SollKonto.KontoName;

                                        zeileNeu.KontoID = konto.KontoID;

                                        zeileNeu.GegenKontoID = UStBuchung.SollKontoID.Value;
                                        ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                    }
                                }
                            }



                        }
                        else
                        {
                            // Per-day grouped spending. It uses the range key plus the short date
                            // string.
                            foreach (lorleRix.DatenVertrag.Buchung buchung
                                in from b in ctx.Buchung.Include("Sollkonto").Include("MwST")
                                   where (b.Geloescht == false && b.HabenKontoID == konto.KontoID && b.Datum == datum)
                                   select b)
                            {
                                decimal umsatzsteuersatz = 0;
                                if (buchung.MwSt != null)
                                {
                                    umsatzsteuersatz = buchung.MwSt.MwStSatz;
                                }

                                // Finds only the current day's group for this debit account and
                                // rate.
                                List<DsKassenbuch.KassenbuchRow> zeilen
                                    = (from e in ds.Kassenbuch where e.KontoID == buchung.HabenKontoID && e.GegenKontoID == (buchung.SollKontoID ?? 0) && e.Umsatzsteuersatz == umsatzsteuersatz && e.Datum == datum.ToShortDateString()
                                       select e).ToList();

                                if (zeilen.Count > 0)
                                {
                                    DsKassenbuch.KassenbuchRow zeile = zeilen.First();

                                    zeile.BeginEdit();

                                    ausg += buchung.HabenBetrag.Value;
                                    zeile.Ausgabe += buchung.HabenBetrag.Value;

                                    // The date is kept because every booking in this group falls
                                    // on the same day.
                                    zeile.Buchungstext = "mehrere Buchungen";
                                    zeile.Beleg = "";

                                    zeile.AcceptChanges();
                                }
                                else
                                {
                                    // Fallback lookup by booking and credit account.
                                    DsKassenbuch.KassenbuchRow zeile = (from e in ds.Kassenbuch where e.BuchungID == buchung.BuchungID && e.KontoID == buchung.HabenKontoID select e).SingleOrDefault();

                                    if (zeile != null)
                                    {
                                        if (buchung.HabenBetrag.HasValue)
                                        {
                                            zeile.Ausgabe += buchung.HabenBetrag.Value;
                                            ausg += buchung.HabenBetrag.Value;

                                            ds.Kassenbuch.AcceptChanges();
                                        }
                                    }
                                    else
                                    {
                                        // First spending booking of this day's group.
                                        DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                        zeileNeu.Ausgabe = buchung.HabenBetrag.Value;
                                        ausg += zeileNeu.Ausgabe;
                                        zeileNeu.Einnahme = 0;
                                        zeileNeu.Stand = 0;
                                        zeileNeu.Datum = buchung.Datum.ToShortDateString();
                                        zeileNeu.Buchungstext = buchung.Beschreibung;
                                        zeileNeu.Beleg = buchung.Beleg;
                                        zeileNeu.BuchungID = buchung.BuchungID;
                                        // The split test decides the contra ID and therefore which
                                        // group of the day later bookings join.
                                        if (buchung.SplittBuchungen == null || buchung.SplittBuchungen.Count == 0)
                                        {
                                            zeileNeu.GegenKonto = buchung.SollKonto.KontoNr + " - " + buchung.SollKonto.KontoName;
                                            zeileNeu.GegenKontoID = buchung.SollKontoID.Value;
                                        }
                                        else
                                        {
                                            zeileNeu.GegenKonto = "Splitt";
                                            zeileNeu.GegenKontoID = 0;
                                        }

                                        zeileNeu.KontoID = konto.KontoID;
                                        zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                        ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                    }
                                }
                            }

                            // Per-day output VAT, grouped under the listed account with the debit
                            // account as contra account.
                            foreach (lorleRix.DatenVertrag.Buchung UStBuchung
                                in from b in ctx.Buchung.Include("Sollkonto").Include("MwST")
                                   where (b.Geloescht == false && b.UstKontoID == KontoID && b.Datum == datum && b.UstBetrag.HasValue)
                                   select b)
                            {
                                decimal umsatzsteuersatz = 0;
                                if (UStBuchung.MwSt != null)
                                {
                                    umsatzsteuersatz = UStBuchung.MwSt.MwStSatz;
                                }

                                // Matches only rows of the current day with the same debit account
                                // and rate.
                                List<DsKassenbuch.KassenbuchRow> zeilen
                                   = (from e in ds.Kassenbuch where e.KontoID == KontoID && e.GegenKontoID == UStBuchung.SollKonto.KontoID && e.Umsatzsteuersatz == umsatzsteuersatz && e.Datum == datum.ToShortDateString()
                                      select e).ToList();

                                if (zeilen.Count > 0)
                                {
                                    DsKassenbuch.KassenbuchRow zeile = zeilen.First();

                                    zeile.BeginEdit();

                                    ausg += UStBuchung.UstBetrag.Value;
                                    zeile.Ausgabe += UStBuchung.UstBetrag.Value;

                                    // Text and voucher are blanked on merge, and the date is kept.
                                    zeile.Buchungstext = "mehrere Buchungen";
                                    zeile.Beleg = "";

                                    zeile.AcceptChanges();
                                }
                                else
                                {
                                    // Fallback lookup by booking and debit account.
                                    DsKassenbuch.KassenbuchRow zeile = (from e in ds.Kassenbuch where e.BuchungID == UStBuchung.BuchungID && e.KontoID == UStBuchung.SollKontoID select e).SingleOrDefault();

                                    if (zeile != null)
                                    {
                                        if (UStBuchung.UstBetrag.HasValue)
                                        {
                                            zeile.Ausgabe += UStBuchung.UstBetrag.Value;
                                            ausg += UStBuchung.UstBetrag.Value;

                                            ds.Kassenbuch.AcceptChanges();
                                        }
                                    }
                                    else
                                    {
                                        // New per-day output VAT row. Its Stand is filled in
                                        // later.
                                        DsKassenbuch.KassenbuchRow zeileNeu = ds.Kassenbuch.NewKassenbuchRow();
                                        zeileNeu.Ausgabe = UStBuchung.UstBetrag.Value;
                                        ausg += zeileNeu.Ausgabe;
                                        zeileNeu.Einnahme = 0;
                                        zeileNeu.Stand = 0;
                                        zeileNeu.Datum = UStBuchung.Datum.ToShortDateString();
                                        zeileNeu.Buchungstext = UStBuchung.Beschreibung;
                                        zeileNeu.Beleg = UStBuchung.Beleg;
                                        zeileNeu.BuchungID = UStBuchung.BuchungID;
                                        zeileNeu.GegenKonto = UStBuchung.SollKonto.KontoNr + " - " + UStBuchung.SollKonto.KontoName;

                                        zeileNeu.KontoID = konto.KontoID;

                                        zeileNeu.GegenKontoID = UStBuchung.SollKontoID.Value;
                                        zeileNeu.Umsatzsteuersatz = umsatzsteuersatz;
                                        ds.Kassenbuch.AddKassenbuchRow(zeileNeu);
                                    }
                                }
                            }
                        }




                    }// for alle Tage


                    // Only the grouped modes leave Stand at 0. This pass rebuilds the balance from
                    // the opening balance, taking rows in table order: start 691, a row with 200
                    // in and 50 out gives 841, a row with 100 out gives 741.
                    if (!this.einzelauflistungAusgaben && !this.einzelauflistungEinnnahmen )
                    {
                        // Resets to the opening balance because grouped mode never moved aussaldo
                        // during the day loop.
                        aussaldo = kontoZeile.AnfangsSaldo;
                        // The KontoID filter skips rows of accounts handled earlier in this call.
                        // ToList takes a snapshot, so rows can be edited while looping.
                        foreach (DsKassenbuch.KassenbuchRow zeile in 
                            (from e in ds.Kassenbuch where e.KontoID == konto.KontoID select e).ToList())
                        {
                            // Merged VAT amounts are already included in Einnahme or Ausgabe, so
                            // one subtraction per row covers them.
                            aussaldo += (zeile.Einnahme - zeile.Ausgabe);

                            zeile.BeginEdit();
                            // Each row shows the balance after itself, so the last row's Stand
                            // equals the closing balance.
                            zeile.Stand = aussaldo;
                            zeile.AcceptChanges();

                        }
                    }
                    // One summary row per account, holding the totals of the chosen range only.
                    DsKassenbuch.ZusammenfassungRow zsZeile = ds.Zusammenfassung.NewZusammenfassungRow();
                    // Includes output VAT as well as credit amounts, whichever listing mode was
                    // used.
                    zsZeile.Ausgaben = ausg;
                    // Includes input VAT as well as debit amounts.
                    zsZeile.Einnahmen = einn;

                    // Surplus covers the range only. Example: 500 income − 200 spending = 300,
                    // whatever the opening balance.
                    zsZeile.Ueberschuss = einn - ausg;
                    // KontoID links the summary to the account row and to the Kassenbuch rows of
                    // the same account.
                    zsZeile.KontoID = konto.KontoID;
                    // Reuses the "number - name" heading built for the account row.
                    zsZeile.Kontoname = kontoZeile.Konto;
                    // The account row carries the same surplus, under the field name as it stands.
                    kontoZeile.Uerberschuss = einn - ausg;



                    ds.Zusammenfassung.AddZusammenfassungRow(zsZeile);




                    // Closing balance = opening balance + income − spending, taken from whichever
                    // mode updated aussaldo last.
                    kontoZeile.EndSaldo = aussaldo;

                    // Added only now, because EndSaldo is set last. An account with no bookings in
                    // the range still gets a row showing an equal opening and closing balance.
                    ds.Konto.AddKontoRow(kontoZeile);

                    // Texts are loaded again for each account with the current user.
                    Texte.Texte text = new Texte.Texte(this.Benutzer);

                    // The text row is stored under this account's ID, so each account's section of
                    // the report carries its own copy.
                    AddTexteRow(ds, text.GetText(), konto.KontoID, parameter);
                } 

                
                // Holds the rows of every selected account. The context is disposed when the using
                // block is left after this return.
                return ds;
            }
        }
    }
}
