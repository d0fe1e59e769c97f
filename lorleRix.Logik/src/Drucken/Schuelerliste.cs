/*
 * Fills the typed Schuelerliste data set for a printed student list over a date period.
 * CreateDataSet writes one period row, then every active branch and driver's-licence class, then
 * one row per matching student. Students appear in the order chosen by the filter string passed to
 * the constructor, and a text row is added per student. Branch and class lists are not narrowed to
 * the students shown. GetEmptyReportDocument hands back the report layout given to the
 * constructor.
 */
using System.Data;
using System.Linq;
using System.Data.Entity;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Texte;
using lorleRix.Drucken.DataSources.Statistik;

namespace lorleRix.Logik.Drucken
{
    class Schuelerliste : DruckenBase
    {
        ReportDocument doc;
        /// <summary>
        /// Sort key: "NACHNAME" or "ANMELDEDATUM" in any letter case, anything else sorts by first
        /// name; it must not be null because ToString is called on it.
        /// </summary>
        string filter;

        public Schuelerliste(string benutzername, ReportDocument doc, string filter)
            : base(benutzername)
        {
            this.doc = doc;
            this.filter = filter;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Both period bounds are required, as Value throws InvalidOperationException when
                // either is null.
                var datumVon = parameter.ZeitraumVon.Value;
                var datumBis = parameter.ZeitraumBis.Value;

                var report = new lorleRix.Drucken.DataSources.Statistik.Schuelerliste();
                var zeitraumRow = report.Zeitraum.NewZeitraumRow();
                // ToShortDateString formats with the current culture, so the printed period
                // follows the thread's regional settings.
                zeitraumRow.ZeitraumVon = datumVon.ToShortDateString();
                zeitraumRow.ZeitraumBis = datumBis.ToShortDateString();

                report.Zeitraum.AddZeitraumRow(zeitraumRow);

                var filialen = db.Filiale
                                 .Where(f => f.Geloescht == false && f.inaktiv == false);

                var klassen = db.Fuehrerscheinklasse
                                .Where(k => k.Geloescht == false && k.Inaktiv == false);

                // A student is listed when not deleted, either without Anmeldedatum or registered
                // within the inclusive period, and with an Ausbildungsstatus whose numeric value
                // does not exceed vorgemerkt; a registration after datumBis is excluded, one
                // without date is always included.
                var schueler = db.Schueler
                                 .Where(s => s.Geloescht == false
                                          && ( s.Anmeldedatum == null
                                            || ( s.Anmeldedatum <= datumBis 
                                              && s.Anmeldedatum >= datumVon))
                                          && (int)s.Ausbildungsstatus <= (int)DatenVertrag.Ausbildungsstatus.vorgemerkt);

                // ToUpper makes the comparison case-insensitive, so "Nachname" and "nachname" both
                // sort by Name.
                if (filter.ToString().ToUpper() == "NACHNAME")
                {
                    schueler = schueler.OrderBy(s => s.Name);
                }
                else if (filter.ToString().ToUpper() == "ANMELDEDATUM")
                {
                    schueler = schueler.OrderBy(s => s.Anmeldedatum);
                }
                else
                {
                    schueler = schueler.OrderBy(s => s.Vorname);
                }

                foreach (var f in filialen)
                {
                    var folgeFiliale = report.Filiale.NewFilialeRow();

                    folgeFiliale.FilialID = f.FilialID;
                    folgeFiliale.FilialName = f.FilialName;
                    folgeFiliale.FilialNr = f.FilialNr.ToString();

                    report.Filiale.AddFilialeRow(folgeFiliale);
                }

                foreach (var k in klassen)
                {
                    var folgeKlasse = report.Klasse.NewKlasseRow();

                    folgeKlasse.KlassenBezeichnung = k.KlassenBezeichnung;
                    folgeKlasse.KlassenID = k.KlasseID;

                    report.Klasse.AddKlasseRow(folgeKlasse);
                }


                // Each student triggers further queries for class, branch and contact data while
                // the student query is still being enumerated.
                foreach (var s in schueler)
                {
                    // Schueler-Details holen

                    var schuelerRow = report.Schueler.NewSchuelerRow();

                    schuelerRow.Anmeldedatum = s.Anmeldedatum == null ? "" : s.Anmeldedatum.Value.ToShortDateString();
                    schuelerRow.Anrede = s.Anrede;
                    // Single throws if the requested class row is missing; classes marked
                    // deleted or inactive are still found here.
                    if (s.BeantragteKlassenID != null)
                    {
                        schuelerRow.BeantragteKlasse = db.Fuehrerscheinklasse.Single(k => k.KlasseID == (int)s.BeantragteKlassenID).KlassenBezeichnung;
                        schuelerRow.BeantragteKlasseID = s.BeantragteKlassenID.Value;
                    }
                    else
                    {
                        schuelerRow.BeantragteKlasse = "";
                    }
                    // A student without branch gets empty FilialID and FilialName; with a branch,
                    // Single throws if that branch row is missing, and deleted or inactive
                    // branches are still found.
                    schuelerRow.FilialID = s.FilialID == null ? "" : s.FilialID.Value.ToString();
                    schuelerRow.FilialName = s.FilialID == null ? "" : db.Filiale.Single(f => f.FilialID == s.FilialID).FilialName;
                    // Contact choice: a mobile entry with a value wins, otherwise the first
                    // private entry, otherwise an empty string; a student with only a private
                    // number therefore gets that number.
                    var kontaktDerSchüler = db.Kontakt.FirstOrDefault(x => x.SchuelerID == s.SchuelerID && (int)x.KontaktArt == (int)Kontaktart.Privat);
                    var kontaktMobil = db.Kontakt.FirstOrDefault(x => x.SchuelerID == s.SchuelerID && (int)x.KontaktArt == (int)Kontaktart.Mobil && x.KontaktWert != null);
                    schuelerRow.Kontakt = kontaktMobil != null ? kontaktMobil.KontaktWert : kontaktDerSchüler != null ? kontaktDerSchüler.KontaktWert : "";
                    schuelerRow.Name = s.Name;
                    // Plz and Ort are joined with a space; a null part is concatenated as empty
                    // text.
                    schuelerRow.PlzOrt = s.Plz + " " + s.Ort;
                    schuelerRow.SchuelerCode = s.SchuelerCode;
                    schuelerRow.SchuelerID = s.SchuelerID;
                    schuelerRow.SchuelerNr = s.SchuelerNr;
                    schuelerRow.Strasse = s.Strasse;
                    schuelerRow.Vorname = s.Vorname;

                    report.Schueler.AddSchuelerRow(schuelerRow);

                    //Download-Texte ergänzen

                    var downloadTexte = new Texte.Texte(Benutzer).GetText();
                    // The text row is keyed by the student's ID, giving one text row per listed
                    // student rather than one for the list.
                    AddTexteRow(report, downloadTexte, s.SchuelerID, parameter);
                }

                return report;
            }
        }
    }
}
