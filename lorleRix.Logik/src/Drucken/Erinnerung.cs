/*
 * Builds a DsErinnerung dataset for the reminder report held from construction. Each selected
 * student is loaded with their attendances and lessons, and one Schueler row gets the address, the
 * date of the last attended lesson, a gendered greeting line and a heading giving the months since
 * that lesson. Students without any attendance get a blank date line and a heading with no month
 * count. Text rows are added for each student through AddTexteRow.
 */
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using System.Data;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.DsTheorie;
using System;
using lorleRix.Logik.Texte;

namespace lorleRix.Logik.Drucken
{
    public class Erinnerung : DruckenBase
    {
        private ReportDocument doc;

        public Erinnerung(string benutzername, ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new DsErinnerung();

                foreach (var schuelerID in parameter.AuswahlDatensaetze)
                {
                    // Include eager-loads the attendances together with their lessons, so the Max
                    // calls below can read Unterricht.Datum.
                    var schueler = context.Schueler.Include("Anwesenheiten.Unterricht")
                                                   .Single(x => x.SchuelerID == schuelerID);

                    var row = ds.Schueler.NewSchuelerRow();
                    
                    row.SchuelerID = schueler.SchuelerID;
                    row.Anrede = schueler.Anrede;
                    row.Vorname = schueler.Vorname;
                    row.Name = schueler.Name;
                    row.Strasse = schueler.Strasse;
                    row.PlzOrt = schueler.Plz + " " + schueler.Ort;

                    //Datum an dem der Schüler das letzte Mal im Unterricht war
                    try
                    {
                        // Max on an empty attendance list throws InvalidOperationException, and
                        // the catch turns that into a blank line to be filled in by hand.
                        row.DatumLetzteTeilnahme = schueler.Anwesenheiten.Max(x => x.Unterricht.Datum).ToShortDateString();
                    }
                    catch (InvalidOperationException)
                    {
                        row.DatumLetzteTeilnahme = "___________";
                    }

                    row.Grusszeile = "Sehr geehrte";
                    // "Herr" yields "Sehr geehrter Herr N,", and any other Anrede yields "Sehr
                    // geehrte Frau N,".
                    if(row.Anrede.Equals("Herr"))
                    {
                        row.Grusszeile += "r Herr ";
                    }
                    else
                    {
                        row.Grusszeile += " Frau ";
                    }

                    row.Grusszeile = row.Grusszeile + row.Name + ",";

                    //Grund des Erinnerungsschreibens
                    try
                    {
                        // Counts calendar months only and ignores days, adding 12 for each year of
                        // difference. A last lesson in month 11 of the previous year with now in
                        // month 3 gives 3 − 11 + 12 = 4, so the heading reads
                        // "Erinnerungsschreiben (4 Monate)". A result of exactly 1 keeps the
                        // singular "Monat".
                        var monat = DateTime.Now.Month - schueler.Anwesenheiten.Max(x => x.Unterricht.Datum).Month;

                        for(var jahr = DateTime.Now.Year - schueler.Anwesenheiten.Max(x => x.Unterricht.Datum).Year; jahr > 0; jahr--)
                        {
                            monat += 12;
                        }

                        row.AnzahlMonate = "Erinnerungsschreiben (" + monat + " Monat";

                        if (monat != 1)
                        {
                            row.AnzahlMonate += "e";
                        }

                        row.AnzahlMonate += ")";

                    }
                    catch (InvalidOperationException)
                    {
                        row.AnzahlMonate = "Erinnerungsschreiben";
                    }
                    
                    //Im Datensatz speichern
                    ds.Schueler.AddSchuelerRow(row);
                    
                    // Texte
                    Texte.Texte t = new Texte.Texte(this.Benutzer);
                    var txt = t.GetText();
                    AddTexteRow(ds, txt, schuelerID, parameter);
                }

                return ds;
            }
        }
    }
}
