/*
 * Fills a pupil data set for a report document passed in by the caller, which
 * GetEmptyReportDocument hands back unchanged. CreateDataSet adds one row of personal and address
 * data for each selected pupil ID. It then adds a single text row, keyed with 1, for the whole
 * print run.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.Drucken;
using System.Data;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace lorleRix.Logik.Drucken
{
    public class SchuelerTexte: DruckenBase
    {
        private ReportDocument doc;
        #region Konstruktor
        public SchuelerTexte(string benutzername, ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }

        #endregion

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                DatenVertrag.Text text;

                //Füllung der ausgewählten Schüler in die DataSource
                lorleRix.Drucken.DataSources.DsAusbildung.DsSchuelerTexte ds = new lorleRix.Drucken.DataSources.DsAusbildung.DsSchuelerTexte();
                foreach (int id in parameter.AuswahlDatensaetze)
                {
                    // Single throws when an ID matches no pupil, which ends the whole run.
                    DatenVertrag.Schueler s = (from x in db.Schueler.Include("KontaktListe") where x.SchuelerID == id select x).Single();

                    lorleRix.Drucken.DataSources.DsAusbildung.DsSchuelerTexte.SchuelerRow r = ds.Schueler.NewSchuelerRow();
                    r.Geburtsdatum = s.Geburtsdatum.ToShortDateString();
                    r.Geburtsname = s.Geburtsname;
                    r.Geburtsort = s.Geburtsort;
                    r.Name = s.Name;
                    r.Vorname = s.Vorname;
                    r.SchuelerID = id;
                    r.Staatsangehoerigkeit = s.Staatsangehoerigkeit;
                    r.Strasse = s.Strasse;
                    // Postcode and town are joined with one space into a single field.
                    r.PlzOrt = s.Plz + " " + s.Ort;
                    ds.Schueler.AddSchuelerRow(r);
                }

                //Füllung der Texte in die ds
                text = new Texte.Texte(Benutzer).GetText();

                // Added after the loop, so every pupil row shares this one text row under key 1.
                AddTexteRow(ds, text, 1, parameter);

                return ds;
            }
        }

    }
}
