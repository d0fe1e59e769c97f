/*
 * Builds a plain-text billing report for the previous calendar month. It covers every active
 * driving school of the caller's client that registered before the next month began. The
 * constructor requires the admin role. Erzeugen reads the schools from the central context. For
 * each school it opens that school's own context under one of its active users, lists and counts
 * the driving teachers, and ends the report with running totals. Senden calls Erzeugen.
 */
using System;
using System.Linq;
using System.Text;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Fahrschulverwaltung
{
    public class Abrechnung : LogikBase
    {
        public Abrechnung(string benutzername) :
            base(benutzername)
        {
            // Checked in the constructor, so no instance can exist for a user without the admin
            // role.
            BerechtigungPruefen(DatenVertrag.braneliaDB.Rolle.Admin);
        }

        public void Erzeugen(out string betreff, out string nachricht)
        {
            using (var db = new braneliaContext())
            {
                StringBuilder sb = new StringBuilder();

                // Stepping back one month first yields the billing month. Run on any day in March,
                // erste is 1 February, letzte is the last day of February (28 or 29), and ersteNeu
                // is 1 March, the exclusive upper bound for registrations.
                var now = DateTime.Now.AddMonths(-1);
                var erste = new DateTime(now.Year, now.Month, 1);
                var letzte = erste.AddMonths(1).AddDays(-1);
                var ersteNeu = erste.AddMonths(1);
                betreff = "branelia_online Abrechnung für " + letzte.Month.ToString() + "/" + letzte.Year.ToString();
                sb.AppendLine(betreff);
                int countFahrlehrer = 0;
                int countFahrschulen = 0;

                // Single throws unless exactly one school has the caller's login name; that
                // school's client decides which schools are billed.
                var aktuelleFahrschule = db.Fahrschule.Include("Mandant").Single(x => x.Fahrschulname == Fahrschule);
                DatenVertrag.braneliaDB.Mandant mand = aktuelleFahrschule.Mandant;

                sb.AppendLine("Mandant: " + mand.Firma);
                sb.AppendLine();

                var query = 
                    from x in db.Fahrschule
                    where x.MandantID == mand.MandantID && x.Aktiv == true && x.Erstelldatum < ersteNeu
                    orderby x.Erstelldatum
                    select x;

                foreach(var fs in query)
                {
                    try
                    {
                        sb.AppendLine("--------------------------------------------");
                        sb.AppendLine(fs.Firma1);
                        if (fs.Firma2 != null)
                        {
                            sb.AppendLine(fs.Firma2);
                        }

                        sb.AppendLine(fs.Strasse);
                        sb.AppendLine(fs.Plz + " " + fs.Ort);
                        sb.AppendLine("Anmeldename: " + fs.Fahrschulname);
                        sb.AppendLine("Registriert am: " + fs.Erstelldatum.ToShortDateString());

                        // Schools registered on or after the first of the billing month are still
                        // listed and counted, but flagged.
                        if (erste <= fs.Erstelldatum)
                        {
                            sb.AppendLine("ACHTUNG: Registrierung erst im Abrechnungsmonat!");
                        }

                        // One active user of the school is enough, because its name is only needed
                        // to open the school's own data context.
                        DatenVertrag.braneliaDB.Benutzer benutzer = db.Benutzer.FirstOrDefault(x => x.Fahrschulname == fs.Fahrschulname && x.Aktiv == true);

                        if (benutzer != null)
                        {
                            using (var fsDb = new DataAccess.FSDaten.FahrschulContext(benutzer.Benutzername, fs.Fahrschulname))
                            {
                                // && binds tighter than ||, so a teacher whose InaktivSeit lies
                                // after the first of the billing month is counted even when
                                // deleted, inactive or not marked as teacher.
                                DatenVertrag.Fahrlehrer[] lehrer = fsDb.Fahrlehrer.Where(x => !x.Geloescht &&
                                        !x.Inaktiv && x.Ist_Fahrlehrer == true
                                        || (x.InaktivSeit > erste)
                                    ).OrderBy(x => x.Name).ToArray();
                                sb.Append("Aktive Fahrlehrer: ");
                                for (int j = 0; j < lehrer.Length; j++)
                                {
                                    sb.Append(lehrer[j].Vorname + " " + lehrer[j].Name);
                                    if (j + 1 < lehrer.Length)
                                        sb.Append(", ");
                                }
                                sb.AppendLine();
                                sb.AppendLine("Anzahl aktiver Fahrlehrer: " + lehrer.Length.ToString());
                                countFahrlehrer += lehrer.Length;
                            }
                            // Only schools whose teacher data was read count toward the total; a
                            // school without an active user appears in the text but not in the
                            // count.
                            countFahrschulen++;
                        }
                        else
                        {
                            sb.AppendLine("Keine aktiven Benutzer!");
                        }
                    }
                    catch (Exception)
                    {
                        // A failure for one school is written into the report and the loop
                        // continues with the next school.
                        sb.AppendLine("FEHLER BEI DER BERECHNUNG!");
                    }
                }

                sb.Append("\r\n\r\n");
                sb.AppendLine("Anzahl Fahrlehrer gesamt: " + countFahrlehrer.ToString());
                sb.AppendLine("Anzahl Fahrschulen gesamt: " + countFahrschulen.ToString());
                nachricht = sb.ToString();
            }
        }

        public void Senden()
        {
            string betreff;
            string nachricht;
            Erzeugen(out betreff, out nachricht);
        }
    }
}
