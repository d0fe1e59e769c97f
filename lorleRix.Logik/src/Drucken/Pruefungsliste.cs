/*
 * Builds the dataset for a Crystal report that lists practical exam entries. It either lists them
 * day by day for the whole school, or groups them per selected teacher with success rates. The
 * constructor stores the report and the grouping flag, which the two overrides then use.
 * CreateDataSet reads the entries through one deferred query and adds a single Zeitraum row and a
 * text row. It then fills Pruefung rows and, when grouping by teacher, one Auswertung row per
 * selected teacher.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Pruefung;
using System;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    /// <summary>
    /// Printing/Reporting class that draws lists with 'Pruefungen' foer a given timeline.
    /// </summary>
    internal class Pruefungsliste : DruckenBase
    {

        /// <summary>
        /// The report handed in by the caller, returned as the same object by
        /// GetEmptyReportDocument.
        /// </summary>
        private CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

        /// <summary>
        /// Chooses the layout in CreateDataSet: grouped per selected teacher with Auswertung rows,
        /// or one date-ordered list of all practical exams.
        /// </summary>
        private bool nachLehrern;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pruefungsliste"/> class
        /// for the given user and report.
        /// </summary>
        /// <param name="benutzername">The identifier of the user.</param>
        /// <param name="doc">The report to repeat with the created dataset.</param>
        /// <param name="nachLehrern">True if the 'Pruefungen' should be listed per selected 'Fahrlehrer', false otherwise.</param>
        public Pruefungsliste(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc, bool nachLehrern)
                    : base(benutzername)
        {
            this.doc = doc;
            this.nachLehrern = nachLehrern;
        }

        /// <summary>
        /// Returns the empty report to be populated with the dataset.
        /// </summary>
        /// <returns>The empty report</returns>
        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        /// <summary>
        /// Creates the data set.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            // Fahrschul-Datenbank oeffnen
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Pruefungsliste laden
                DsPruefungsliste ds = new DsPruefungsliste();
                // The query stays deferred and has no date or deletion filter. Each foreach below
                // runs it again with its own extra condition, so the all-time counts cover every
                // practical exam while the day loops pick out the period.
                var pruefungsliste = context.LeistungListe.Include("Leistung").Include("Klasse").Include("Fahrlehrer").Include("Schueler").Include("Pruefer").Where(l => l.Leistung.Praxispruefung == true);
                // All teachers with no filter, so any selected ID can be looked up by name.
                var lehrerliste = context.Fahrlehrer;

                // Zeitraum
                DsPruefungsliste.ZeitraumRow zeitraum = ds.Zeitraum.NewZeitraumRow();
                // ParentID 1 is the same value given to every Pruefung row and passed to
                // AddTexteRow below.
                zeitraum.ParentID = 1;
                // ZeitraumVon and ZeitraumBis must both be set, since Value throws on an empty
                // nullable date; the same bounds also drive the day loops below.
                zeitraum.von = parameter.ZeitraumVon.Value.ToShortDateString();
                zeitraum.bis = parameter.ZeitraumBis.Value.ToShortDateString();
                ds.Zeitraum.AddZeitraumRow(zeitraum);

                // Texte im Ausdruck
                DatenVertrag.Text text = new Logik.Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, text, 1, parameter);

                // Zeilendaten
                if (nachLehrern)
                {
                    // AuswahlDatensaetze is read as teacher IDs, and each one yields one
                    // Auswertung row.
                    foreach (int id in parameter.AuswahlDatensaetze)
                    {
                        DsPruefungsliste.AuswertungRow auswertung = ds.Auswertung.NewAuswertungRow();
                        // Single throws unless exactly one teacher has this ID, so an unknown
                        // selected ID stops the whole report.
                        auswertung.FahrlehrerNameVorname = lehrerliste.Where(f => f.FahrlehrerID == id).Single().Name + ", " + lehrerliste.Where(f => f.FahrlehrerID == id).Single().Vorname;
                        auswertung.FahrlehrerID = id;
                        auswertung.AllTimeBestanden = 0;
                        auswertung.AllTimePruefungen = 0;
                        // All-time counts ignore the period; an entry whose Bestanden is false or
                        // null counts as an exam but not as a pass.
                        foreach (DatenVertrag.LeistungListe p in pruefungsliste.Where(p => p.FahrlehrerID == id).ToList())
                        {
                            auswertung.AllTimePruefungen++;
                            if (p.Bestanden == true)
                            {
                                auswertung.AllTimeBestanden++;
                            }
                        }
                        auswertung.AnzahlBestanden = 0;
                        auswertung.AnzahlPruefungen = 0;
                        // Steps one day at a time with both bounds inclusive. From 1 to 3 March
                        // the query runs three times, for 1, 2 and 3 March, which keeps the rows
                        // in date order.
                        for (DateTime datum = (DateTime)parameter.ZeitraumVon; datum <= parameter.ZeitraumBis; datum = datum.AddDays(1))
                        {
                            // Datum is compared by equality with the stepped value, so an entry is
                            // listed only when its Datum equals one of these values exactly.
                            foreach (DatenVertrag.LeistungListe p in pruefungsliste.Where(p => p.Datum == datum && p.FahrlehrerID == id))
                            {
                                DsPruefungsliste.PruefungRow pruefung = ds.Pruefung.NewPruefungRow();
                                if (p.Bestanden == true)
                                {
                                    auswertung.AnzahlBestanden++;
                                    pruefung.Bestanden = "Ja";
                                }
                                else
                                {
                                    pruefung.Bestanden = "Nein";
                                }
                                pruefung.Datum = p.Datum.ToShortDateString();
                                if (p.FahrlehrerID != null)
                                {
                                    pruefung.FahrlehrerID = (int)p.FahrlehrerID;
                                }
                                else
                                {
                                    pruefung.FahrlehrerID = 0;
                                }
                                // Every entry here matched FahrlehrerID == id, so unlike the
                                // unfiltered branch no null check is made on the teacher.
                                pruefung.FahrlehrerNameVorname = p.Fahrlehrer.Name + ", " + p.Fahrlehrer.Vorname;
                                // InAktuellerAnsicht is set to true for every row built in either
                                // branch.
                                pruefung.InAktuellerAnsicht = true;
                                pruefung.Klasse = p.Klasse.KlassenBezeichnung;
                                pruefung.ParentID = 1;
                                // An entry without an examiner gets an empty Pruefer text.
                                pruefung.Pruefer = p.Pruefer != null ? p.Pruefer.Name + ", " + p.Pruefer.Vorname : "";
                                pruefung.Pruefung = p.Leistung.LeistungName;
                                pruefung.PruefungID = p.LeistungListeID;
                                pruefung.SchuelerCode = p.Schueler.SchuelerCode;
                                pruefung.SchuelerNameVorname = p.Schueler.Name + ", " + p.Schueler.Vorname;
                                auswertung.AnzahlPruefungen++;
                                ds.Pruefung.AddPruefungRow(pruefung);
                            }
                        }
                        // Rates are percentages: 6 passes out of 8 exams give 100.0 / 8 * 6 =
                        // 75.0. With no exams the rate is set to 0 instead of dividing by zero.
                        auswertung.Erfolgsquote = auswertung.AnzahlPruefungen > 0 ? (100.0 / auswertung.AnzahlPruefungen) * auswertung.AnzahlBestanden : 0;
                        auswertung.AlltimeErfolgsquote = auswertung.AllTimePruefungen > 0 ? (100.0 / auswertung.AllTimePruefungen) * auswertung.AllTimeBestanden : 0;
                        ds.Auswertung.AddAuswertungRow(auswertung);
                    }
                }
                else
                {
                    // Without teacher grouping, every practical exam in the period is listed day
                    // by day and no Auswertung rows are created.
                    for (DateTime datum = (DateTime)parameter.ZeitraumVon; datum <= parameter.ZeitraumBis; datum = datum.AddDays(1))
                    {
                        foreach (DatenVertrag.LeistungListe p in pruefungsliste.Where(p => p.Datum == datum))
                        {
                            DsPruefungsliste.PruefungRow pruefung = ds.Pruefung.NewPruefungRow();
                            if (p.Bestanden == true)
                            {
                                pruefung.Bestanden = "Ja";
                            }
                            else
                            {
                                pruefung.Bestanden = "Nein";
                            }
                            pruefung.Datum = p.Datum.ToShortDateString();
                            // Entries are not filtered by teacher here, so one without a teacher
                            // gets FahrlehrerID 0 and, below, an empty teacher name.
                            if (p.FahrlehrerID != null)
                            {
                                pruefung.FahrlehrerID = (int)p.FahrlehrerID;
                            }
                            else
                            {
                                pruefung.FahrlehrerID = 0;
                            }
                            pruefung.FahrlehrerNameVorname = p.Fahrlehrer != null ? p.Fahrlehrer.Name + ", " + p.Fahrlehrer.Vorname : "";
                            pruefung.InAktuellerAnsicht = true;
                            pruefung.Klasse = p.Klasse.KlassenBezeichnung;
                            pruefung.ParentID = 1;
                            pruefung.Pruefer = p.Pruefer != null ? p.Pruefer.Name + ", " + p.Pruefer.Vorname : "";
                            pruefung.Pruefung = p.Leistung.LeistungName;
                            pruefung.PruefungID = p.LeistungListeID;
                            pruefung.SchuelerCode = p.Schueler.SchuelerCode;
                            pruefung.SchuelerNameVorname = p.Schueler.Name + ", " + p.Schueler.Vorname;
                            ds.Pruefung.AddPruefungRow(pruefung);
                        }
                    }
                }

                return ds;
            }
        }
    }
}
