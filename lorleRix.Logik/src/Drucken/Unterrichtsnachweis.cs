/*
 * Builds the data set for a printed attendance record of theory lessons, using a report document
 * passed in by the caller. For each selected student, CreateDataSet adds a Schueler row, a texts
 * row through AddTexteRow, and one Unterricht row for each attended lesson. It counts lessons by
 * topic type and then adds KlassenStunden summary rows: per class for class-specific lessons, and
 * one row each for basic lessons and seminars.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.DsTheorie;
using System.Data;
using System;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Benutzerverwaltung;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.Logik.Texte;

namespace lorleRix.Logik.Drucken
{
    public class Unterrichtsnachweis : DruckenBase
    {
        private ReportDocument doc;
        /// <summary>
        /// The report is supplied by the caller and GetEmptyReportDocument returns the same
        /// instance.
        /// </summary>
        public Unterrichtsnachweis(string benutzername, ReportDocument doc) : base(benutzername) 
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new DsUnterrichtsnachweis();
                int schuelerID;

                // Single throws if a selected ID has no student, and that aborts the whole data
                // set.
                foreach (var sid in parameter.AuswahlDatensaetze)
                {
                    // The loop value is copied into schuelerID, which the following queries read.
                    schuelerID = sid;
                    var schueler = context.Schueler.Include("BeantragteKlasse").Single(x => x.SchuelerID == schuelerID);
                    var schülerRow = ds.Schueler.NewSchuelerRow();
                    schülerRow.SchuelerID = schueler.SchuelerID;
                    schülerRow.Anrede = schueler.Anrede;
                    schülerRow.Vorname_Name = schueler.Vorname + " " + schueler.Name;
                    schülerRow.Strasse = schueler.Strasse;
                    schülerRow.PlzOrt = schueler.Plz + " " + schueler.Ort;
                    schülerRow.Klasse = schueler.BeantragteKlasse.KlassenBezeichnung;
                    schülerRow.Schuelernummer = schueler.SchuelerNr;
                    schülerRow.Schuelercode = schueler.SchuelerCode;
                    schülerRow.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();

                    ds.Schueler.AddSchuelerRow(schülerRow);
                    
                    var anwesenheiten = from x in context.Anwesenheit
                                        where x.SchuelerID == schuelerID
                                        select x;

                    // sg counts basic lessons, rs class-specific ones and seminar special
                    // sessions; klassenStunden is indexed directly by KlasseID.
                    var sg = 0;
                    var rs = 0;
                    var seminar = 0;
                    var klassenStunden = new int[50];

                    for (var x = 0; x < 50; x++)
                    {
                        klassenStunden[x] = 0;
                    }

                    var txtEngine = new Texte.Texte(Benutzer);
                    var text = txtEngine.GetText();

                    AddTexteRow(ds, text, schuelerID, parameter);

                    
                    foreach (var anwesenheit in anwesenheiten)
                    {
                        // Loads the lesson for this attendance together with its topic, class and
                        // branch, which the row fields below read.
                        var kurse = from x in context.Unterricht
                                    .Include("Thema")
                                    .Include("Klasse")
                                    .Include("Filiale")
                                    where x.UnterrichtID == anwesenheit.UnterrichtID
                                    select x;

                        foreach (var kurs in kurse)
                        {
                            var unterrichtrow = ds.Unterricht.NewUnterrichtRow();
                            unterrichtrow.UnterrichtID = anwesenheit.UnterrichtID.Value;
                            // Stores only the first letter of the topic type name, e.g. Grundstoff
                            // gives "G", Klassenabhaengig "K" and Speziell "S".
                            unterrichtrow.Thematyp = kurs.Thema.ThemaTyp.ToString().ElementAt(0).ToString();
                            unterrichtrow.ThemaNr = kurs.Thema.ThemaNr;
                            unterrichtrow.Dauer = kurs.Dauer;
                            unterrichtrow.Datum = kurs.Datum.ToShortDateString();
                            unterrichtrow.ThemaBezeichnung = kurs.Thema.ThemaName;
                            unterrichtrow.Filiale = kurs.Filiale.FilialName;
                            unterrichtrow.SchuelerID = anwesenheit.SchuelerID.Value;
                            unterrichtrow.KlassenBezeichnung = kurs.Klasse.KlassenBezeichnung;
                            unterrichtrow.KlassenID = kurs.KlasseID.Value;

                            if (kurs.Thema.ThemaTyp == ThemaTyp.Grundstoff)
                            {
                                sg++;
                                
                            }
                            if (kurs.Thema.ThemaTyp == ThemaTyp.Klassenabhaengig)
                            {
                                rs++;
                                // Only Klassenabhaengig lessons are counted per class. Basic
                                // lessons and seminars get their own summary rows below.
                                klassenStunden[kurs.KlasseID.Value]++;
                            }
                            if (kurs.Thema.ThemaTyp == ThemaTyp.Speziell)
                            {
                                seminar++;
                            }

                            ds.Unterricht.AddUnterrichtRow(unterrichtrow);
                        }
                    }

                    // Adds a row only for class IDs 2 to 39 that have at least one lesson; IDs 1
                    // and 49 are used below for the summary rows.
                    for (var i = 2; i < 40; i++)
                    {
                        if (klassenStunden[i] > 0)
                        {
                            var row = ds.KlassenStunden.NewKlassenStundenRow();
                            row.SchuelerID = schueler.SchuelerID;
                            row.KlassenID = i;
                            // Single throws if the counted KlasseID has no Fuehrerscheinklasse
                            // record.
                            var klasse = (from x in context.Fuehrerscheinklasse
                                          where x.KlasseID == i
                                          select x).Single();
                            row.KlassenBezeichnung = klasse.KlassenBezeichnung;
                            row.AnzahlderStunden = klassenStunden[i];
                            ds.KlassenStunden.AddKlassenStundenRow(row);
                        }

                    }

                    // For example, 3 basic lessons, 2 class-specific lessons of class 5 and 1
                    // seminar give three rows: class 5 with 2, ID 1 with 3, and ID 49 with 1, in
                    // that order.
                    if (sg > 0)
                    {
                        var row = ds.KlassenStunden.NewKlassenStundenRow();
                        row.SchuelerID = schueler.SchuelerID;
                        row.KlassenID = 1;
                        row.KlassenBezeichnung = "Grundunterricht für alle Klassen";
                        row.AnzahlderStunden = sg;
                        ds.KlassenStunden.AddKlassenStundenRow(row);
                    }

                    if (seminar > 0)
                    {
                        var row = ds.KlassenStunden.NewKlassenStundenRow();
                        row.SchuelerID = schueler.SchuelerID;
                        row.KlassenID = 49;
                        row.KlassenBezeichnung = "Seminar Sitzungen ASF/ASP/FSF";
                        row.AnzahlderStunden = seminar;
                        ds.KlassenStunden.AddKlassenStundenRow(row);

                    }

                }

                return ds;
            }
        }

    }
}
