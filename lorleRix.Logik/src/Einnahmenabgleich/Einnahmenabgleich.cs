/*
 * Builds a two-part reconciliation view for one driving instructor over a date range, and saves,
 * deletes or loads single instructor payments. Einnahmenabgleichansicht turns each matching
 * posting on every bank/cash account into an eight-column text row and sums income and expenses.
 * It then nets the payments between instructors and lists them as five-column rows. Both lists are
 * copied into a jagged array whose first element is the left table and second the right table.
 * Each method opens its own FahrschulContext and disposes it before returning, so entities passed
 * in or handed back are not tracked between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Einnahmenabgleich
{
    /// <summary>
    /// Benutzername and the base's Fahrschule are passed to every FahrschulContext created here.
    /// </summary>
    public class Einnahmenabgleich : LogikBase
    {
        public Einnahmenabgleich(string benutzername)
            : base(benutzername)
        { }


        /// <summary>
        /// Returns output[0] with one string[8] per posting and output[1] with one string[5] per
        /// instructor payment. The left columns are id, date, Vorgang, description, the student as
        /// "Name, Vorname" or empty, payment type, debit amount and credit amount. groesselinks and
        /// groesserechts equal the row counts of those two tables.
        /// </summary>
        public string[][][] Einnahmenabgleichansicht(int? fahrlehrerID, Zeitraum zeitraum, DateTime? anzeigeVon, DateTime? anzeigeBis, 
                                        out decimal einnahmen, out decimal ausgaben, out decimal saldo, out decimal abgerechnet, out int groesselinks, out int groesserechts)
        {
            var data = new List<string[]>();

            // All four totals start at zero, so they are defined even when no account or payment
            // matches.
            einnahmen = ausgaben = saldo = abgerechnet = 0;

            // The zeitraum preset is used only when both bounds are missing. If just one bound is
            // given, the other stays null and that side of the range is left open in every query
            // below.
            if (!anzeigeVon.HasValue && !anzeigeBis.HasValue)
                { AuswahlfelderFest.Zeitraum.GetZeitraumIntervall(zeitraum, out anzeigeVon, out anzeigeBis); }


            using (var datenbank = new FahrschulContext(Benutzername, Fahrschule))
            {
                    //alle Kassenkonten
                    foreach (Konto kassenkonto in datenbank.Konto.Where(e => e.Kontoart == Kontoart.BankKasse).ToList())
                    {
                        var kasse = new { kontoID = kassenkonto.KontoID };
                        decimal einnahmenuststart = 0, ausgabenversteuert = 0;
                       // This query is only composed here, not run. Each of the four Where calls
                       // below narrows it and runs when enumerated, so a posting is read once for
                       // every role it plays on the account. Both date bounds are inclusive.
                       var buchungen = datenbank.Buchung.Include("Schueler").Where(b =>
                                                        !b.Geloescht
                                                        && (!anzeigeVon.HasValue || anzeigeVon <= b.Datum) && (!anzeigeBis.HasValue || anzeigeBis >= b.Datum)
                                                         && b.FahrlehrerID == fahrlehrerID);



                        // A posting counts as a debit on this account only if it has a debit
                        // amount and is either not a split part or belongs to a split parent that
                        // has a credit account set. Split parts whose parent lacks a credit
                        // account are left out.
                        var sollbuchungen = buchungen.Where(b => b.SollKontoID == kasse.kontoID
                                                                          && b.SollBetrag != null
                                                                          && (b.SplittParent == null || b.SplittParent.HabenKontoID != null));


                        foreach (Buchung sollbuchung in sollbuchungen)
                        {
                            data.Add(new[]
                            { sollbuchung.BuchungID.ToString() ?? "", 
                              sollbuchung.Datum.ToShortDateString(),
                              sollbuchung.Vorgang.ToString() ?? "",
                              sollbuchung.Beschreibung ?? "" ,
                              sollbuchung.Schueler != null ? sollbuchung.Schueler.Name + ", " + sollbuchung.Schueler.Vorname : "",
                              sollbuchung.Zahlungsart != null ? sollbuchung.Zahlungsart.ToString() ?? "" : "",
                              sollbuchung.SollBetrag.ToString() ?? "",
                              ""});

                            // Value cannot throw here, since the query requires SollBetrag to be
                            // non-null.
                            einnahmenuststart += sollbuchung.SollBetrag.Value;
                        }


                        // Mirrors the debit query: a split part counts only if its parent has a
                        // debit account set.
                        var habenbuchungen = buchungen.Where(b => b.HabenKontoID == kasse.kontoID
                                                                          && b.HabenBetrag != null
                                                                          && (b.SplittParent == null || b.SplittParent.SollKontoID != null));

                        foreach (Buchung habenbuchung in habenbuchungen)
                        {
                            data.Add(new[]
                            {habenbuchung.BuchungID.ToString() ?? "", 
                             habenbuchung.Datum.ToShortDateString(),  
                             habenbuchung.Vorgang.ToString() ?? "",
                             habenbuchung.Beschreibung ?? "" ,
                             habenbuchung.Schueler != null ? habenbuchung.Schueler.Name + ", " + habenbuchung.Schueler.Vorname : "",
                             habenbuchung.Zahlungsart != null ? habenbuchung.Zahlungsart.ToString() ?? "" : "",
                             "",  
                              habenbuchung.HabenBetrag.ToString() ?? ""});

                            // Credit amounts feed the expense total, just as debit amounts fed the
                            // income total.
                            ausgabenversteuert += habenbuchung.HabenBetrag.Value;
                        }

                        // Sales tax booked to the cash account is shown in the credit column (index
                        // 7) and added to the expense total, as the account's balance counts it.
                        var ustbuchungen = buchungen.Where(b => b.UstKontoID == kasse.kontoID
                                                                          && b.UstBetrag != null);
                        foreach (Buchung ustbuchung in ustbuchungen)
                        {
                            data.Add(new[]
                            {ustbuchung.BuchungID.ToString() ?? "", 
                             ustbuchung.Datum.ToShortDateString(),  
                             ustbuchung.Vorgang.ToString() ?? "",
                             ustbuchung.Beschreibung ?? "" ,
                             ustbuchung.Schueler != null ? ustbuchung.Schueler.Name + ", " + ustbuchung.Schueler.Vorname : "",
                             ustbuchung.Zahlungsart != null ? ustbuchung.Zahlungsart.ToString() ?? "" : "",
                             "",
                             ustbuchung.UstBetrag.ToString() ?? ""});

                            ausgabenversteuert += ustbuchung.UstBetrag.Value;
                        }

                        // Input tax is shown in the debit column (index 6) and added to the
                        // income total, the reverse of how the sales tax rows are treated.
                        var vstbuchungen = buchungen.Where(b => b.VstKontoID == kasse.kontoID
                                                                          && b.VstBetrag != null);
                        foreach (Buchung vstbuchung in vstbuchungen)
                        {
                            data.Add(new[]
                            {vstbuchung.BuchungID.ToString() ?? "", 
                             vstbuchung.Datum.ToShortDateString(),  
                             vstbuchung.Vorgang.ToString() ?? "",
                             vstbuchung.Beschreibung ?? "" ,
                             vstbuchung.Schueler != null ? vstbuchung.Schueler.Name + ", " + vstbuchung.Schueler.Vorname : "",
                             vstbuchung.Zahlungsart != null ? vstbuchung.Zahlungsart.ToString() ?? "" : "",
                             vstbuchung.VstBetrag.ToString() ?? "",
                             ""});

                            einnahmenuststart += vstbuchung.VstBetrag.Value;
                        }

                        // Buchungen sind ausgewertet
                        einnahmen += einnahmenuststart;
                        // Totals accumulate across all cash accounts, and saldo is recomputed
                        // after each account, so it reflects every account once the loop ends.
                        // Example: account A with 500 income and 200 expenses plus account B with
                        // 100 and 50 gives einnahmen 600, ausgaben 250 and saldo 350.
                        ausgaben += ausgabenversteuert;
                        saldo = einnahmen - ausgaben;
                    }


                    // Deferred query over the payments where the instructor is sender or
                    // recipient. Each of the two loops below filters it again and sends its own
                    // query.
                    var fzahlungen =
                        datenbank.FahlehrerZahlung.Where(f => (f.EmpfaengerFahrlehrerID == fahrlehrerID || f.SenderFahrlehrerID == fahrlehrerID)
                            && (!anzeigeVon.HasValue || anzeigeVon <= f.Datum) && (!anzeigeBis.HasValue || anzeigeBis >= f.Datum));

                    //wenn Auswahl Einnahmen
                    foreach (var zahlung in fzahlungen.Where(z => z.EmpfaengerFahrlehrerID == fahrlehrerID))
                    {
                        // Received payments lower abgerechnet and sent ones raise it. Receiving
                        // 100 and sending 40 ends at -60. A payment with the instructor as both
                        // sender and recipient passes both loops and nets to zero.
                        abgerechnet -= zahlung.Betrag;
                    }

                    //wenn Auswahl Ausgaben
                    foreach (var zahlung in fzahlungen.Where(z => z.SenderFahrlehrerID == fahrlehrerID))
                    {
                        abgerechnet += zahlung.Betrag;
                    }

                //diese linke Seite ist fertig
//------------------------------------------------------------------------------------------

                // nun kommt Rechte Seite der Tabelle

                var fahrlehrerZahlungen = new List<string[]>();
                // The Includes load both instructors so their FahrlehrerCode can fill column 3.
                // ToList runs the query before the loop starts.
                foreach (var item in datenbank.FahlehrerZahlung.Include("SenderFahrlehrer").Include("EmpfaengerFahrlehrer")
                                                        .Where(e=>(e.SenderFahrlehrerID==fahrlehrerID || e.EmpfaengerFahrlehrerID==fahrlehrerID)
                                                            && (!anzeigeVon.HasValue || anzeigeVon <= e.Datum) && (!anzeigeBis.HasValue || anzeigeBis >= e.Datum)).ToList())
                { 
                    decimal betragaenderung=0;
                    // The sign matches abgerechnet: a sent payment shows as positive and a
                    // received one as negative. The sender test comes first, so a payment to
                    // oneself shows as positive here even though it nets to zero in abgerechnet.
                    if (item.SenderFahrlehrerID == fahrlehrerID)
                    { betragaenderung = betragaenderung + item.Betrag; }
                    else if (item.EmpfaengerFahrlehrerID == fahrlehrerID)
                    { betragaenderung = betragaenderung - item.Betrag; }
                        fahrlehrerZahlungen.Add(new string[] { item.FahrlehrerZahlungID.ToString(), //0
                                                                    item.Datum.ToShortDateString(), //1
                                                                    item.Beschreibung,              //2
                                                                    item.SenderFahrlehrer.FahrlehrerCode +" -> "  + item.EmpfaengerFahrlehrer.FahrlehrerCode, //3
                                                                    betragaenderung.ToString() }); //4
                }


                // The out sizes are set from the finished lists, so callers can size their tables
                // without counting the arrays.
                groesselinks = data.Count;
                groesserechts = fahrlehrerZahlungen.Count;
                var output = new string[2][][];
                output[0] = new string[groesselinks][];
                output[1] = new string[groesserechts][];
                for (int j = 0; j < groesselinks; j++)
                {
                    // Every left row gets exactly eight slots, matching the eight values each row
                    // in data was built with. Right rows get five below.
                    output[0][j] = new string[8];
                }

                for (int k = 0; k < groesserechts; k++)
                {
                    output[1][k] = new string[5];
                }

                for (int i = 0; i < data.Count; i++)
                {
                    // ElementAt on a List uses its indexer, so each copy is a direct index lookup,
                    // column by column in the same order as built.
                    output[0][i][0] = data.ElementAt(i).ElementAt(0);
                    output[0][i][1] = data.ElementAt(i).ElementAt(1);
                    output[0][i][2] = data.ElementAt(i).ElementAt(2);
                    output[0][i][3] = data.ElementAt(i).ElementAt(3);
                    output[0][i][4] = data.ElementAt(i).ElementAt(4);
                    output[0][i][5] = data.ElementAt(i).ElementAt(5);
                    output[0][i][6] = data.ElementAt(i).ElementAt(6);
                    output[0][i][7] = data.ElementAt(i).ElementAt(7);
                }               
                for (int i = 0; i < fahrlehrerZahlungen.Count; i++)
                {
                    output[1][i][0] = fahrlehrerZahlungen.ElementAt(i).ElementAt(0);
                    output[1][i][1] = fahrlehrerZahlungen.ElementAt(i).ElementAt(1);
                    output[1][i][2] = fahrlehrerZahlungen.ElementAt(i).ElementAt(2);
                    output[1][i][3] = fahrlehrerZahlungen.ElementAt(i).ElementAt(3);
                    output[1][i][4] = fahrlehrerZahlungen.ElementAt(i).ElementAt(4);
                }


                return output;
            }
        }

        /// <summary>
        /// Attaches the given payment to a fresh context and decides between insert and update by
        /// its key. An ID of 0 is added as a new row. Any other ID marks the whole entity modified,
        /// so all of its mapped columns are written by SaveChanges.
        /// </summary>
        public void Bearbeiten(FahrlehrerZahlung bearbeitetefahrlehrerzahlung)
        {
            using (var datenbank = new FahrschulContext(Benutzername, Fahrschule))
            {
                datenbank.Entry(bearbeitetefahrlehrerzahlung).State = bearbeitetefahrlehrerzahlung.FahrlehrerZahlungID == 0
                                                      ? (System.Data.Entity.EntityState.Added)
                                                      : System.Data.Entity.EntityState.Modified;
                datenbank.SaveChanges();
            }
        }

        /// <summary>
        /// Single throws when no payment, or more than one, has this ID, so nothing is removed in
        /// that case.
        /// </summary>
        public void Loeschen(int fahrlehrerzahlungID)
        {
            using (var datenbank = new FahrschulContext(Benutzername, Fahrschule))
            {
                var loeschenfahrlehrerzahlung =
                    datenbank.FahlehrerZahlung.Single(z => z.FahrlehrerZahlungID == fahrlehrerzahlungID);

                datenbank.FahlehrerZahlung.Remove(loeschenfahrlehrerzahlung);
                datenbank.SaveChanges();
            }
        }

        /// <summary>
        /// The payment is read without Include, and the context is disposed on return, so the
        /// caller gets the entity as loaded by this single query. Single throws if the ID does not
        /// match exactly one row.
        /// </summary>
        public FahrlehrerZahlung Detail(int fahrlehrerzahlungID)
        {
            using (var datenbank = new FahrschulContext(Benutzername, Fahrschule))
            {
                var result = datenbank.FahlehrerZahlung.Single(x => x.FahrlehrerZahlungID == fahrlehrerzahlungID);

                return result;
            }
        }
    }
}
