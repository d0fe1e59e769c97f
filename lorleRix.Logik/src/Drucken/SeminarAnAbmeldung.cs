/*
 * Fills a seminar data set for a report document supplied by the caller, either as a registration
 * list or as a list of absentees, depending on the anmeldung flag. For each selected seminar ID it
 * adds a seminar row that carries the driving school's street and town from the text data. Pupil
 * rows follow, linked to the seminar by SeminarID. The text data is loaded once before the loop
 * and added as a single row keyed with 1 at the end.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.Drucken;
using System.Data;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Data.SqlClient;
using lorleRix.Drucken.DataSources.DsSeminar;

namespace lorleRix.Logik.Drucken
{
    public class SeminarAnAbmeldung : DruckenBase
    {
        private ReportDocument doc;
        /// <summary>
        /// True lists every participant; false lists only participants who missed a lesson.
        /// </summary>
        private bool anmeldung;
        #region Konstruktor
        public SeminarAnAbmeldung(string benutzername, ReportDocument doc, bool anmeldung) : base(benutzername)
        {
            this.doc = doc;
            this.anmeldung = anmeldung;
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

                var text = new Texte.Texte(Benutzer).GetText();

                DsKursAnAbmeldung ds = new DsKursAnAbmeldung();

                foreach (int id in parameter.AuswahlDatensaetze)
                {
                    // Deleted seminars are filtered out, so Single throws for a deleted or unknown
                    // ID and aborts the run.
                    Seminar sem = (from x in db.Seminar.Include("Teilnehmer").Include("Seminarleiter").Include("Termine") where x.SeminarID == id && x.Geloescht == false select x).Single();
                    DsKursAnAbmeldung.SeminarRow r = ds.Seminar.NewSeminarRow();
                    r.SeminarID = id;
                    r.Seminarart = sem.Seminarart.ToString();
                    r.Kursbeginn = sem.Kursbeginn.ToString();
                    r.Kursende = sem.Kursende.ToString();
                    // Every seminar row gets ParentID 1, the same key that AddTexteRow receives
                    // below.
                    r.ParentID = 1;
                    r.Seminarleiter = sem.Seminarleiter.Vorname + " " + sem.Seminarleiter.Name;
                    r.FsStr = text.Strasse;
                    r.FsOrt = text.Ort;
                    ds.Seminar.AddSeminarRow(r);
                    if (anmeldung == false)
                    {
                        // Only lessons that are neither deleted nor marked Dirty count. A seminar
                        // without such lessons gets no pupil rows in this branch.
                        foreach (Unterricht unterricht in db.Unterricht.Include("Anwesenheitsliste").Where(x => x.SeminarID == id && x.Geloescht == false && x.Dirty == false))
                        {
                            var anwesenheit = unterricht.Anwesenheitsliste.Where(x => x.UnterrichtID == unterricht.UnterrichtID && x.Geloescht == false);
                            // Collects the IDs of pupils with a non-deleted attendance entry for
                            // this lesson. SchuelerID.Value throws if an entry has no pupil.
                            List<int> schuelerId = new List<int>();
                            foreach (var item in anwesenheit)
                            {
                                schuelerId.Add(item.SchuelerID.Value);
                            }

                            foreach (DatenVertrag.Schueler schueler in sem.Teilnehmer)
                            {
                                // A participant is added when absent from this lesson, not yet
                                // listed for this seminar, and still assigned to it through
                                // SeminarID. The data set check keeps a pupil who missed several
                                // lessons to a single row.
                                if (!schuelerId.Contains(schueler.SchuelerID) && ds.Schueler.Where(x => x.SchuelerID == schueler.SchuelerID && x.SeminarID == sem.SeminarID).Count() < 1 && schueler.SeminarID == id)
                                {
                                    DsKursAnAbmeldung.SchuelerRow s = ds.Schueler.NewSchuelerRow();
                                    s.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();
                                    s.Geburtsname = schueler.Geburtsname;
                                    s.Geburtsort = schueler.Geburtsort;
                                    s.Name = schueler.Name;
                                    s.Vorname = schueler.Vorname;
                                    s.SchuelerID = schueler.SchuelerID;
                                    s.SeminarID = sem.SeminarID;
                                    s.Staatsangehoerigkeit = schueler.Staatsangehoerigkeit;
                                    s.Strasse = schueler.Strasse;
                                    s.PlzOrt = schueler.Plz + " " + schueler.Ort;
                                    s.AnmeldeDatum = schueler.Anmeldedatum.ToString();
                                    ds.Schueler.AddSchuelerRow(s);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every participant is listed, with no duplicate check and no SeminarID
                        // check.
                        foreach (DatenVertrag.Schueler schueler in sem.Teilnehmer)
                        {
                            DsKursAnAbmeldung.SchuelerRow s = ds.Schueler.NewSchuelerRow();
                            s.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();
                            s.Geburtsname = schueler.Geburtsname;
                            s.Geburtsort = schueler.Geburtsort;
                            s.Name = schueler.Name;
                            s.Vorname = schueler.Vorname;
                            s.SchuelerID = schueler.SchuelerID;
                            s.SeminarID = sem.SeminarID;
                            s.Staatsangehoerigkeit = schueler.Staatsangehoerigkeit;
                            s.Strasse = schueler.Strasse;
                            s.PlzOrt = schueler.Plz + " " + schueler.Ort;
                            s.AnmeldeDatum = schueler.Anmeldedatum.ToString();
                            ds.Schueler.AddSchuelerRow(s);
                        }
                    }
                }

                AddTexteRow(ds, text, 1, parameter);
                return ds;

            }

        }
    }
}
