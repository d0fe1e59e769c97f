/*
 * Builds a semicolon-separated export of the bookings in a date range and returns it as
 * Windows-1252 bytes. Exportiere queries the bookings, fills a fixed 93-field array per booking
 * according to its Vorgang, and hands each array to AppendLine. AppendLine quotes and joins the
 * fields into one CRLF-terminated row. GetDatevSteuerschluessel supplies the numeric tax key that
 * some rows prefix to the contra account.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Data.Entity;
using System.Linq;
using System.Text;

namespace lorleRix.Logik.DatevSS
{
    public class DatevExport : LogikBase
    {
        public DatevExport(string benutzername) : base(benutzername){}

        public byte[] Exportiere(DateTime von, DateTime bis)
        {
            // The context must stay open until the loop ends, because the query is only enumerated
            // there and the split accounts are loaded through it.
            using (FahrschulContext context = GetFahrschulContext())
            {
                IQueryable<Buchung> buchungQuery = context.Buchung.
                    Include(x=>x.SollKonto).Include(x=>x.HabenKonto).
                    Include(x=>x.UstKonto).Include(x=>x.VstKonto).Include(x=>x.MwSt).
                    Include(x=>x.SplittBuchungen);
                
                // Split bookings are left out here and only reach the export through their
                // parent's SplittBuchungen. Rows come out in booking-date order, with input date
                // breaking ties.
                IOrderedQueryable<Buchung> buchungen = buchungQuery.Where(x => x.Geloescht == false && x.Datum >= von && x.Datum <= bis && x.SplittBuchungID == null).
                    OrderBy(x => x.Datum).ThenBy(x => x.EingabeDatum);
                
                StringBuilder csv = new StringBuilder();

                foreach (Buchung b in buchungen)
                {
                    // Unset fields stay null and become empty columns, so every row has exactly 93
                    // columns.
                    string[] line = new string[93];
                    line[1] = "S";
                    line[2] = "EUR";
                    line[3] = "1,0";
                    // Only day and month are written, so 5 March gives "0503".
                    line[9] = b.Datum.ToString("ddMM");
                    line[10] = b.Beleg;
                    line[13] = b.Beschreibung;
                    string sollKontoDatev = "";
                    if (b.SollKonto != null)
                        sollKontoDatev = string.Format("{0:0000}", b.SollKonto.KontoNr);
                    string habenKontoDatev = "";
                    if (b.HabenKonto != null)
                        habenKontoDatev = string.Format("{0:0000}", b.HabenKonto.KontoNr);
                    string sollBetrag = "";
                    if (b.SollBetrag != null)
                    {
                        sollBetrag = b.SollBetrag.Value.ToString("0.00");
                    }                    
                    string habenBetrag = "";
                    if (b.HabenBetrag != null)
                    {
                        // The credit amount is written with its sign flipped, so a HabenBetrag of
                        // -50 is written as 50 with two decimals. ToString uses the current
                        // culture's decimal separator.
                        habenBetrag = (-b.HabenBetrag.Value).ToString("0.00");                        
                    }                    
                    switch (b.Vorgang)
                    {
                        // Student payments and vouchers are written as plain postings too.
                        case Vorgang.Buchungssatz:
                        case Vorgang.Schuelerzahlung:
                        case Vorgang.Gutschein:
                        case Vorgang.GutscheinEinloesung:
                            // Field 6 takes the debit account, field 7 the credit account and
                            // field 0 the debit amount.
                            line[6] = sollKontoDatev;
                            line[7] = habenKontoDatev;
                            line[0] = sollBetrag;
                            break;
                        case Vorgang.Eingangsrechnung:
                        case Vorgang.Überweisung:
                            line[6] = sollKontoDatev;
                            line[7] = habenKontoDatev;
                            // These cases expect HabenKonto to be loaded and non-null. The key, a
                            // "0" and the account are joined as text, so key 3 with account "1200"
                            // gives "301200".
                            if (!b.HabenKonto.DatevAutomatikkonto)
                                line[7] = GetDatevSteuerschluessel(b.MwSt, SteuerTyp.VorSt) + "0" + line[7];
                            line[0] = sollBetrag;
                            break;
                        case Vorgang.Ausgangsrechnung:
                        case Vorgang.Gutschrift:
                            // Account fields are swapped relative to the cases above, and the
                            // amount comes from the credit side.
                            line[6] = habenKontoDatev;
                            line[7] = sollKontoDatev;
                            if (!b.SollKonto.DatevAutomatikkonto)
                                line[7] = GetDatevSteuerschluessel(b.MwSt, SteuerTyp.UmSt) + "0" + line[7];
                            line[0] = habenBetrag;
                            break;
                        case Vorgang.Einnahme:
                        case Vorgang.Ausgabe:
                            // A booking with both accounts and no input-tax account is written as
                            // a sales-tax posting. Any other combination falls to the input-tax
                            // branch below.
                            if ((b.SollKontoID != null) && (b.HabenKontoID != null) && (b.VstKontoID == null))
                            {
                                line[6] = habenKontoDatev;
                                line[7] = sollKontoDatev;
                                if (!b.HabenKonto.DatevAutomatikkonto)
                                    if (b.MwStID != null)
                                        line[7] = GetDatevSteuerschluessel(b.MwSt, SteuerTyp.UmSt) + "0" + line[7];
                                // The amount is written with its tax, as the tax key expects.
                                line[0] = (-(b.HabenBetrag + (b.UstBetrag ?? 0) ?? 0)).ToString("0.00");
                            }
                            else
                            {
                                line[6] = sollKontoDatev;
                                line[7] = habenKontoDatev;
                                if (!b.SollKonto.DatevAutomatikkonto)
                                    if (b.MwStID != null)
                                        line[7] = GetDatevSteuerschluessel(b.MwSt, SteuerTyp.VorSt) + "0" + line[7];
                                // With SollBetrag 100 and VstBetrag 19 this writes 119.00. A null
                                // SollBetrag gives 0.00.
                                line[0] = (b.SollBetrag + (b.VstBetrag ?? 0) ?? 0).ToString("0.00");
                            }
                            break;
                        case Vorgang.KombiBuchung:
                            foreach (Buchung splitt in b.SplittBuchungen)
                            {
                                // The Include calls only brought in the split collection, so each
                                // split's own accounts are loaded explicitly here.
                                context.Entry(splitt).Reference(x => x.SollKonto).Load();
                                context.Entry(splitt).Reference(x => x.HabenKonto).Load();
                                string[] splittLine = new string[93];
                                splittLine[1] = "S";
                                splittLine[2] = "EUR";
                                splittLine[3] = "1,0";
                                splittLine[9] = splitt.Datum.ToString("ddMM");
                                splittLine[10] = splitt.Beleg;
                                splittLine[13] = splitt.Beschreibung;
                                // Field 7 and the tax key come from the parent booking, while
                                // field 6 and the amount come from the split.
                                if (splitt.VstKontoID != null)
                                {
                                    splittLine[6] = string.Format("{0:0000}", splitt.HabenKonto.KontoNr);
                                    splittLine[7] = string.Format("{0:0000}", b.SollKonto.KontoNr);
                                    if (!b.SollKonto.DatevAutomatikkonto)
                                        if (b.MwStID != null)
                                            splittLine[7] = GetDatevSteuerschluessel(b.MwSt, SteuerTyp.VorSt) + "0" + splittLine[7];
                                    // A split without input tax counts with its amount alone.
                                    splittLine[0] = (-(splitt.HabenBetrag + (splitt.VstBetrag ?? 0) ?? 0)).ToString("0.00");
                                }
                                else
                                {
                                    splittLine[6] = string.Format("{0:0000}", splitt.SollKonto.KontoNr);
                                    splittLine[7] = string.Format("{0:0000}", b.HabenKonto.KontoNr);
                                    if (!b.HabenKonto.DatevAutomatikkonto)
                                        if (b.MwStID != null)
                                            splittLine[7] = GetDatevSteuerschluessel(b.MwSt, SteuerTyp.UmSt) + "0" + splittLine[7];
                                    splittLine[0] = (-(splitt.SollBetrag + (splitt.UstBetrag ?? 0) ?? 0)).ToString("0.00");                             
                                }
                                // Split rows are appended before the parent row, which follows at
                                // the end of the loop.
                                AppendLine(csv, splittLine);                                                                              
                            }
                            break;
                    }
                    // For a KombiBuchung this row carries only the common fields set at the top of
                    // the loop, without accounts or amount.
                    AppendLine(csv, line);
                }
                string csvText = csv.ToString();
                // Code page 1252 is used rather than UTF-8, so characters outside that code page
                // do not survive the conversion unchanged.
                return Encoding.GetEncoding(1252).GetBytes(csvText);
            }
        }

        /// <summary>
        /// Mutates the passed array in place when a field needs quoting.
        /// </summary>
        private void AppendLine(StringBuilder sb, string[] line)
        {
            for(int i=0; i < line.Length; i++)
            {
                if (line[i] != null)
                {
                    // Only fields containing a semicolon, CR or LF are quoted. Embedded quotes are
                    // doubled inside them, so a;"b becomes "a;""b".
                    if (line[i].IndexOfAny(new char[] { ';', '\r','\n' }) != -1)
                        line[i] = "\"" + line[i].Replace("\"", "\"\"") + "\"";
                    sb.Append(line[i]);
                }
                    
                // A separator follows every field but the last, giving 92 semicolons for 93
                // fields.
                if (i + 1 != line.Length)
                    sb.Append(';');
            }
            sb.Append("\r\n");               
        }

        /// <summary>
        /// A null MwSt, or a rate not listed below, yields key 0, which still produces a "00"
        /// prefix in the callers.
        /// </summary>
        int GetDatevSteuerschluessel(DatenVertrag.MwSt mwst, SteuerTyp steuerTyp)
        {
            if (mwst != null)
            {
                switch (mwst.MwStSatz)
                {
                    case 0: return 1;
                    // The rate selects a key pair, and the tax type picks the input-tax or
                    // sales-tax key of that pair. For 7 percent the key is 2 for VorSt and 8
                    // otherwise.
                    case 7: return steuerTyp == SteuerTyp.VorSt ? 2 : 8;   
                    case 19: return steuerTyp == SteuerTyp.VorSt ? 3 : 9;
                    case 16: return steuerTyp == SteuerTyp.VorSt ? 5 : 7;
                }
            }
            return 0;
        }
    }
}
