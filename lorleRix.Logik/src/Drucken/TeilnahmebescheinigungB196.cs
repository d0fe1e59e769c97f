/*
 * Builds the data sets for two certificate prints, B196 and B197, which share the typed data set
 * DsTeilnahmebescheinigungFahrerlaubnisbehoerde and its row layout. Each class first adds one text
 * row keyed 1, then loads every student in AuswahlDatensaetze with their Leistungen. For each
 * student it writes one Schueler row with ParentID 1 and the town taken from the texts. The B196
 * variant takes the training start from the registration date and the end from the latest valid
 * service. The B197 variant derives start, end and the observation drive from manual-transmission
 * driving services. Dates that cannot be derived are either left unset or printed as an underscore
 * placeholder.
 */
using System.Data;
using System.Linq;
using System.Data.Entity;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.DsAusbildung;
using lorleRix.DatenVertrag;


namespace lorleRix.Logik.Drucken
{
    class TeilnahmebescheinigungB196Fahrerlaubnisbehoerde : DruckenBase
    {
        private ReportDocument doc;

        public TeilnahmebescheinigungB196Fahrerlaubnisbehoerde(string benutzername, ReportDocument doc): base(benutzername)
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
               var ds = new DsTeilnahmebescheinigungFahrerlaubnisbehoerde();

                var downloadTexte = new Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, downloadTexte, 1, parameter);

                // AuswahlDatensaetze must be set, and each ID must match exactly one student,
                // since Single throws when none or several are found.
                foreach (var id in parameter.AuswahlDatensaetze)
                {
                    var query = from s in db.Schueler.Include("Leistungen")
                                where s.SchuelerID == id
                                select s;

                    DatenVertrag.Schueler schueler = query.Single();

                var row = ds.Schueler.NewSchuelerRow();

                row.Name = schueler.Name;
                row.Vorname = schueler.Vorname;
                row.SchuelerID = schueler.SchuelerID;
                // ParentID is 1 for every student, matching the key passed to AddTexteRow above.
                row.ParentID = 1;
                // A student without Anmeldedatum leaves the begin date unset.
                if (schueler.Anmeldedatum.HasValue)
                    row.Ausbilungsbeginn = schueler.Anmeldedatum.Value.ToShortDateString();
                    // Despite its indentation this line is outside the if, so every row gets the
                    // town from the texts.
                    row.Ort = downloadTexte.Ort;

                row.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();
                row.Geburtsort = schueler.Geburtsort;
                row.Fuehrerscheinnummer = schueler.Fuehrerscheinnummer;

                try
                {
                    // Latest date among non-deleted, non-dirty services; Max throws
                    // InvalidOperationException on an empty set, which is caught so Ausbilungsende
                    // stays unset for a student without such services.
                    row.Ausbilungsende = schueler.Leistungen.Where(x => x.Geloescht == false && x.Dirty == false).Max(l => l.Datum).ToShortDateString();
                }
                catch (System.InvalidOperationException)
                {
                }

                    ds.Schueler.AddSchuelerRow(row);
                }

        

                return ds;
            }
        }
    }

    /// <summary>
    /// Same data set and row layout as the B196 variant, but the training start and end are derived
    /// from driving services instead of the registration date, and an observation drive date is
    /// added.
    /// </summary>
    class TeilnahmebescheinigungB197Fahrerlaubnisbehoerde : DruckenBase
    {
        private ReportDocument doc;

        public TeilnahmebescheinigungB197Fahrerlaubnisbehoerde(string benutzername, ReportDocument doc)
            : base(benutzername)
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new DsTeilnahmebescheinigungFahrerlaubnisbehoerde();
        
                var downloadTexte = new Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, downloadTexte, 1, parameter);

                foreach (var id in parameter.AuswahlDatensaetze)
                {
                    // Include loads each service's Leistung and Fahrzeug so the filters below can
                    // read Standardleistung and Ist_Automatik in memory.
                    var query = from s in db.Schueler.Include("Leistungen.Leistung")
                                                     .Include("Leistungen.Fahrzeug")
                                where s.SchuelerID == id
                                select s;
                    DatenVertrag.Schueler schueler = query.Single();
                    
                    var row = ds.Schueler.NewSchuelerRow();

                    row.Name = schueler.Name;
                    row.Vorname = schueler.Vorname;
                    row.SchuelerID = schueler.SchuelerID;
                    row.ParentID = 1;
                    row.Ort = downloadTexte.Ort;
                    row.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();
                    row.Geburtsort = schueler.Geburtsort;
                    row.Fuehrerscheinnummer = schueler.Fuehrerscheinnummer;

                    try
                    {
                        // Earliest non-deleted, non-dirty service with a vehicle whose
                        // Ist_Automatik is not true, so a null flag counts as manual; FahrzeugID
                        // is tested first so Fahrzeug is only read for services with a vehicle.
                        row.Ausbilungsbeginn = schueler.Leistungen.Where(x => x.Geloescht == false 
                                                                              && x.Dirty == false
                                                                              && x.FahrzeugID != null
                                                                              && x.Fahrzeug.Ist_Automatik != true)
                                                                  .Min(l => l.Datum).ToShortDateString();
                    }
                    catch (System.InvalidOperationException)
                    {
                        // Reached when no service matches, because Min throws on an empty set.
                        row.Ausbilungsbeginn = "____________";
                    }
                    try
                    {
                        // Same filter as the start date but BPAnfang services are excluded; with
                        // none left, Ausbilungsende stays unset instead of getting a placeholder.
                        row.Ausbilungsende = schueler.Leistungen.Where(x => x.Geloescht == false
                                                                            && x.Dirty == false
                                                                            && x.FahrzeugID != null
                                                                            && x.Fahrzeug.Ist_Automatik != true
                                                                            && x.Leistung.Standardleistung != StandardLeistung.BPAnfang)
                                                                .Max(l => l.Datum).ToShortDateString();
                    }
                    catch (System.InvalidOperationException)
                    {
                    }

                    try
                    {
                        // Last picks the final matching BPAnfang service in the order of the
                        // Leistungen collection, which is not necessarily the one with the latest
                        // date.
                        row.Beobachtungsfahrt = schueler.Leistungen.Last(x => x.Geloescht == false
                                                                              && x.Dirty == false
                                                                              && x.Leistung.Standardleistung == StandardLeistung.BPAnfang).Datum.ToShortDateString();
                    }
                    catch (System.InvalidOperationException)
                    {
                        // Reached when no BPAnfang service exists, because Last throws
                        // InvalidOperationException then.
                        row.Beobachtungsfahrt = "____________";
                    }

                    ds.Schueler.AddSchuelerRow(row);
                }

                

                return ds;
            }
        }
    }
}
