/*
 * Builds the data set for the seminar participation certificate print. For each selected pupil who
 * is assigned to a seminar, it writes a pupil row, a seminar row, one session row per attended
 * lesson and one observation-drive row. The seminar row is added only when the seminar's type
 * equals the type passed to the constructor; the other rows are written regardless. All reads use
 * one FahrschulContext opened per CreateDataSet call. After the loop, one text row and one
 * driving-school header row are added, both keyed with ParentID 1, the same parent key set on
 * every pupil row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources;
using lorleRix.Logik.Texte;
using lorleRix.Drucken.DataSources.DsSeminar;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Logik.Drucken
{
    /// <summary>
    /// Print job for the participation certificate; the caller supplies both the report layout and
    /// the seminar type to filter on.
    /// </summary>
    class SeminarTeilnahmebescheinigung: DruckenBase
    {
        #region Membervariablen

        /// <summary>
        /// Report layout given by the caller; GetEmptyReportDocument returns this same instance
        /// rather than creating a new one.
        /// </summary>
        private ReportDocument doc;

        #endregion

        public SeminarTeilnahmebescheinigung(string benutzername, ReportDocument doc, Seminarart art) : base(benutzername)
        {
            this.doc = doc; 
            this.art = art;
        }
        /// <summary>
        /// Filter for the seminar row only: a seminar of another type gets no Seminar row, but its
        /// pupil, session and observation-drive rows are still added.
        /// </summary>
        Seminarart art;
        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            // The context is disposed when the method returns, so every query in the loops,
            // including the deferred lesson query, must run inside this block.
            using (var fs = new FahrschulContext(Benutzername, Fahrschule))
            { 
                
                DsTeilnahmebescheinigung ds = new DsTeilnahmebescheinigung();


                // Schueler...
                foreach (int schuelerID in parameter.AuswahlDatensaetze)
                {
                    // Single throws if the id matches no pupil or more than one. Contacts and the
                    // applied class are loaded eagerly for the reads further down.
                    DatenVertrag.Schueler schueler = fs.Schueler.Include("KontaktListe").Include("BeantragteKlasse").Single<DatenVertrag.Schueler>(x => x.SchuelerID == schuelerID);

                    // A pupil without a seminar is skipped entirely and gets no row in any table.
                    if (schueler.SeminarID != null)
                    {
                        DsTeilnahmebescheinigung.SchuelerRow row = ds.Schueler.NewSchuelerRow();

                        row.SchuelerID = schueler.SchuelerID;
                        row.Vorname = schueler.Vorname;
                        row.Name = schueler.Name;
                        row.Strasse = schueler.Strasse;
                        row.PlzOrt = schueler.Plz + " " + schueler.Ort;


                        if (schueler.BeantragteKlasse != null)
                        {
                            row.FahrerlaubnisKlasse = schueler.BeantragteKlasse.KlassenBezeichnung;
                        }
                        else
                        {
                            // Printed placeholder when the pupil has no applied licence class.
                            row.FahrerlaubnisKlasse = "Eintrag fehlt!";
                        }

                        if (schueler.FahrerlaubnisVorhanden)
                        {
                            row.Erlaubnisvorhanden = true;
                        }
                        else
                        {
                            row.Erlaubnisvorhanden = false;
                        }

                        // Only daytime phone contacts count; the first is printed, and the field
                        // is empty when there is none.
                        List<Kontakt> kontakte = schueler.KontaktListe.Where(e => e.KontaktArt == Kontaktart.TelefonTagsUeber).ToList();

                        if (kontakte.Count() > 0)
                        {
                            Kontakt kontakt = kontakte.First();
                            row.Telefon = kontakt.KontaktWert;
                        }
                        else
                        {
                            row.Telefon = "";
                        }

                        row.GebDatum = schueler.Geburtsdatum.ToShortDateString();
                       

                        // hier steht die ParentId
                        row.SeminarID = (int)schueler.SeminarID;
                        // Every pupil row gets parent key 1, matching the single Fahrschule row
                        // added after the loop.
                        row.ParentID = 1;


                        ds.Schueler.AddSchuelerRow(row);


                        // Seminar des aktuellen Schuelers...
                        Seminar aktSeminar = fs.Seminar.Include("Seminarleiter").Single<Seminar>(s => s.SeminarID == schueler.SeminarID);
                        // The seminar row is built for every pupil, but it is only added when the
                        // type check below passes.
                        DsTeilnahmebescheinigung.SeminarRow rowSeminar = ds.Seminar.NewSeminarRow();
                        rowSeminar.SeminarID = aktSeminar.SeminarID;
                        rowSeminar.SeminarLeiterID = (int)aktSeminar.SeminarleiterID;
                        rowSeminar.SeminarleiterName = aktSeminar.Seminarleiter.Name;
                        rowSeminar.SeminarArt = (int)aktSeminar.Seminarart;

                        if (aktSeminar.Seminarart == this.art)
                        {
                            ds.Seminar.AddSeminarRow(rowSeminar);
                        }

                        // Deferred query over all lessons of the pupil's seminar. It is enumerated
                        // here and runs again when counted for the observation-drive check.
                        var data = fs.Unterricht.Include("Thema").Include("Anwesenheitsliste").Where<Unterricht>(s => s.SeminarID == aktSeminar.SeminarID);

                        // Seminarsitzung...
                        foreach (Unterricht unt in data)
                        {
                            // A lesson counts as attended only when exactly one attendance entry
                            // for this pupil exists.
                            if (unt.Anwesenheitsliste.Where(x => x.SchuelerID == schueler.SchuelerID).Count() == 1)
                            {
                                DsTeilnahmebescheinigung.SeminarsitzungRow rowSeminarsitzung = ds.Seminarsitzung.NewSeminarsitzungRow(); ;

                                // Keeps the last digit of the topic number, e.g. ThemaNr 23 gives
                                // session 3.
                                rowSeminarsitzung.SeminarNr = (unt.Thema.ThemaNr % 10);
                                rowSeminarsitzung.Anfangszeit = unt.Anfangszeit.ToString("hh\\:mm");
                                // End time is start plus duration in minutes, e.g. 18:30 plus 90
                                // gives 20:00.
                                rowSeminarsitzung.Endzeit = (unt.Anfangszeit + TimeSpan.FromMinutes(unt.Dauer)).ToString("hh\\:mm");
                                rowSeminarsitzung.Datum = unt.Datum.ToShortDateString();
                                rowSeminarsitzung.SeminarID = (int)unt.SeminarID;
                                rowSeminarsitzung.SchuelerID = schueler.SchuelerID;

                                ds.Seminarsitzung.AddSeminarsitzungRow(rowSeminarsitzung);
                            } 
                        }

                        // Letzte Beobachtungsfahrt
                        ds.Seminarsitzung.OrderBy(s => s.SeminarNr);

                        // This pupil's latest observation drive that is not deleted.
                        LeistungListe letzteBeobachtungsfahrt =
                                fs.LeistungListe.Where(x => x.SchuelerID == schueler.SchuelerID && !x.Geloescht && x.Leistung.Standardleistung == StandardLeistung.Beobachtungsfahrt)
                                .OrderByDescending(x => x.Datum).FirstOrDefault();
                        // One observation-drive row is always added per seminar pupil; blank lines
                        // are printed where no usable drive exists.
                        DsTeilnahmebescheinigung.BeobachtungsfahrtRow rowBf = ds.Beobachtungsfahrt.NewBeobachtungsfahrtRow();
                        if (letzteBeobachtungsfahrt != null)
                        {
                            // The latest drive is printed only if at most three seminar lessons
                            // lie after its date. With four later lessons, the blank lines are
                            // printed instead.
                            if (data.Where(x => x.Datum > letzteBeobachtungsfahrt.Datum).Count() <= 3)
                            {
                                // Uses the fixed German short date format, while the other dates
                                // use the current culture's short date.
                                rowBf.Datum = letzteBeobachtungsfahrt.Datum.ToString("d", System.Globalization.CultureInfo.GetCultureInfo("de-DE"));
                                
                                if (letzteBeobachtungsfahrt.Anfangszeit != null)
                                {
                                    rowBf.VonUhrzeit = letzteBeobachtungsfahrt.Anfangszeit.Value.ToString(@"hh\:mm");
                                }
                                else
                                {
                                    rowBf.VonUhrzeit = "__________";
                                }


                                // The end time needs both a start time and a duration; if either
                                // is missing, a blank line is printed.
                                if (letzteBeobachtungsfahrt.Anfangszeit != null)
                                {
                                    if (letzteBeobachtungsfahrt.Dauer != null)
                                    {
                                        // Dauer is taken as minutes.
                                        TimeSpan ts = new TimeSpan(0, (int)letzteBeobachtungsfahrt.Dauer, 0);
                                        rowBf.BisUhrzeit = letzteBeobachtungsfahrt.Anfangszeit.Value.Add(ts).ToString(@"hh\:mm");
                                    }
                                    else
                                    {
                                        rowBf.BisUhrzeit = "__________";
                                    }
                                    
                                }
                                else
                                {
                                    rowBf.BisUhrzeit = "__________";
                                }
                                rowBf.SchuelerID = schueler.SchuelerID;
                            }
                            else
                            {
                                rowBf.Datum = "____________";
                                rowBf.VonUhrzeit = "__________";
                                rowBf.BisUhrzeit = "__________";
                                rowBf.SchuelerID = schueler.SchuelerID;
                            }
                        }
                        else
                        {
                            rowBf.Datum = "____________";
                            rowBf.VonUhrzeit = "__________";
                            rowBf.BisUhrzeit = "__________";
                            rowBf.SchuelerID = schueler.SchuelerID;
                        }
                        ds.Beobachtungsfahrt.AddBeobachtungsfahrtRow(rowBf);
                    }
                }

                // Text-Tabelle erstellen...
                Texte.Texte texte = new Texte.Texte(Benutzer);
                // The text and header rows come from the logged-in user's text settings and are
                // added once, after all pupils.
                Text txt = texte.GetText();
                AddTexteRow(ds, txt, 1, parameter);

                // Fahrschule (Kopfdaten)...
                DsTeilnahmebescheinigung.FahrschuleRow rowFs = ds.Fahrschule.NewFahrschuleRow();
                rowFs.Fahrschule = txt.Fahrschule;
                rowFs.Strasse = txt.Strasse;
                rowFs.PLZ = txt.Plz + " " + txt.Ort;
                rowFs.ParentID = 1;
                ds.Fahrschule.AddFahrschuleRow(rowFs);

                return ds;
            }
        }
    }
}
