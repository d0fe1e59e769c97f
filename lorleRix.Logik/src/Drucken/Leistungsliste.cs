/*
 * Fills the service-list report dataset for the period in the print parameters: one Zeitraum row
 * with both dates, then one Leistung row per matching service entry in date and start-time order.
 * Missing values print as "-". Vehicle, class, instructor, service, VAT, examiner and student data
 * are read with extra queries for each row. AddTexteRow is called once before any row and again
 * after each row, each time with the current row count as id.
 */
using lorleRix.DatenVertrag;
using System;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    internal class Leistungsliste : DruckenBase
    {
        CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

        public Leistungsliste(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var ctx = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {

                var texte = new lorleRix.Logik.Texte.Texte(Benutzer);

                var daten = new lorleRix.Drucken.DataSources.DsFahrlehrer.Leistungsliste();
                DatenVertrag.Text text = texte.GetText();

                // Texte zuordnen
                AddTexteRow(daten, text, daten.Leistung.Rows.Count, parameter);

                #region Zeitraum
                var zeitraumRow = daten.Zeitraum.NewZeitraumRow();
                // Both ZeitraumVon and ZeitraumBis must be set; reading Value on a null nullable
                // throws InvalidOperationException.
                zeitraumRow.ZeitraumVon = parameter.ZeitraumVon.Value.ToShortDateString();
                zeitraumRow.ZeitraumBis = parameter.ZeitraumBis.Value.ToShortDateString();
                daten.Zeitraum.AddZeitraumRow(zeitraumRow);
                #endregion

                // Keeps entries that are neither deleted nor Dirty, have a LeistungID, and have a
                // Datum between the two period values, both ends inclusive.
                var leistungen = ctx.LeistungListe.Where(x => x.Geloescht == false && x.Dirty == false && x.LeistungID != null && x.Datum <= parameter.ZeitraumBis.Value && x.Datum >= parameter.ZeitraumVon.Value)
                    .OrderBy(x => x.Datum.Year)
                    .ThenBy(x => x.Datum.Month)
                    .ThenBy(x => x.Datum.Day)
                    .ThenBy(x => x.Anfangszeit);

                // Placeholder printed for every value that is null.
                string nichtAngegeben = "-";

                foreach (LeistungListe leistung in leistungen)
                {

                    var leistungRow = daten.Leistung.NewLeistungRow();

                    #region Spalten
                    leistungRow.AnfangsZeit = leistung.Anfangszeit == null ? nichtAngegeben : leistung.Anfangszeit.ToString();
                    // Bestanden maps true to "Ja", false to "Nein" and null to "-".
                    leistungRow.Bestanden = leistung.Bestanden == null ? nichtAngegeben : (bool)leistung.Bestanden == true ? "Ja" : "Nein";

                    leistungRow.Datum = leistung.Datum.ToShortDateString();
                    leistungRow.Dauer = leistung.Dauer == null ? nichtAngegeben : leistung.Dauer.ToString() + " Min.";

                    leistungRow.FahrzeugKlasse = "";
                    if (leistung.FahrzeugID != null)
                    {
                        // Each class assigned to the vehicle appends its name and a space, so
                        // classes B and BE give "B BE ". A vehicle with no assigned classes leaves
                        // the column empty.
                        foreach (FahrzeugKlassenzuordnung klasse in ctx.FahrzeugKlassenzuordnung.Where(x => x.FahrzeugID == leistung.FahrzeugID))
                        {
                            leistungRow.FahrzeugKlasse += ctx.Fuehrerscheinklasse.Single(x => x.KlasseID == klasse.KlasseID).KlassenBezeichnung + " ";
                        }
                        leistungRow.FahrzeugNr = ctx.Fahrzeug.Single(x => x.FahrzeugID == (int)leistung.FahrzeugID).FahrzeugNr.ToString();
                    }
                    else
                    {
                        leistungRow.FahrzeugKlasse = nichtAngegeben;
                        leistungRow.FahrzeugNr = nichtAngegeben;
                    }

                    leistungRow.LehrerCode = leistung.FahrlehrerID == null ? nichtAngegeben : ctx.Fahrlehrer.Single(x => x.FahrlehrerID == leistung.FahrlehrerID).FahrlehrerCode;
                    // The cast succeeds here because the query above excluded entries without a
                    // LeistungID.
                    leistungRow.LeistungID = (int)leistung.LeistungID;
                    leistungRow.LeistungKurz = leistung.LeistungID == null ? nichtAngegeben : ctx.Leistung.SingleOrDefault(x => x.LeistungID == (int)leistung.LeistungID).LeistungNameKurz;
                    leistungRow.LeistungNr = leistung.LeistungID == null ? nichtAngegeben : ctx.Leistung.SingleOrDefault(x => x.LeistungID == (int)leistung.LeistungID).LeistungNr.ToString();
                    leistungRow.Lohn = leistung.Lohn == null ? nichtAngegeben : leistung.Lohn.ToString() + " €";
                    leistungRow.MwSt = leistung.MwStID == null ? nichtAngegeben : ctx.MwSt.Single(x => x.MwStID == leistung.MwStID).MwStSatz.ToString() + " %";
                    leistungRow.Preis = leistung.Preis == null ? nichtAngegeben : leistung.Preis.ToString() + " €";
                    // The examiner prints as surname, comma and first name, and the examiner
                    // record is queried once for each part.
                    leistungRow.Pruefer = leistung.PrueferID == null ? nichtAngegeben : ctx.Fahrpruefer.Single(x => x.FahrprueferID == leistung.PrueferID).Name + ", " + ctx.Fahrpruefer.Single(x => x.FahrprueferID == leistung.PrueferID).Vorname;
                    leistungRow.SchuelerCode = leistung.SchuelerID == null ? nichtAngegeben : ctx.Schueler.Single(x => x.SchuelerID == leistung.SchuelerID).SchuelerCode;
                    #endregion

                    daten.Leistung.AddLeistungRow(leistungRow);

                    // Texte zuordnen
                    AddTexteRow(daten, text, daten.Leistung.Rows.Count, parameter);

                }
                return daten;
            }
        }
    }
}
