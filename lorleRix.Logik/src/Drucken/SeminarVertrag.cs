/*
 * Builds the data set for the seminar contract print, with one pupil row for each selected pupil
 * id, whether or not the pupil is assigned to a seminar. Each row carries personal data, the date
 * of the last participation certificate, participation flags, a reason text and two course fees.
 * The fees are looked up in the pupil's price list through one FahrschulContext per CreateDataSet
 * call. Missing values are filled with dotted or underscored lines so they can be written in by
 * hand. After the loop, one text row and one driving-school header row, keyed with ParentID 1, are
 * added.
 */
using System;
using System.Linq;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources;
using lorleRix.Logik.Texte;
using lorleRix.Drucken.DataSources.DsSeminar;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Logik.Drucken
{
    /// <summary>
    /// Print job for the seminar contract; the report layout comes from the caller.
    /// </summary>
    class SeminarVertrag : DruckenBase
    {
        #region Membervariablen

        private ReportDocument doc;

        #endregion

        public SeminarVertrag(string benutzername, ReportDocument doc) : base(benutzername)
        {
            this.doc = doc; 
        }

        /// <summary>
        /// Returns the layout given to the constructor, not a fresh document.
        /// </summary>
        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var fs = new FahrschulContext(Benutzername, Fahrschule))
            {
                
                // Dataset für den Report erstellen...
                DsSeminarVertrag ds = new DsSeminarVertrag();

                // Schüler...
                foreach (int schuelerID in parameter.AuswahlDatensaetze)
                {
                    // Single throws if the id matches no pupil or more than one; contacts and the
                    // applied class are loaded eagerly.
                    DatenVertrag.Schueler schueler = fs.Schueler.Include("KontaktListe").Include("BeantragteKlasse").Single<DatenVertrag.Schueler>(x => x.SchuelerID == schuelerID);

                    DsSeminarVertrag.SchuelerRow row = ds.Schueler.NewSchuelerRow();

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
                        row.FahrerlaubnisKlasse = "Eintrag fehlt!";
                    }

                    // LetzteTeilnahmebescheinigung is nullable; a dotted line is printed when no
                    // earlier certificate date is stored.
                    if (schueler.LetzteTeilnahmebescheinigung != null)
                    {
                        row.LetztesTeilnahmedatum = ((DateTime)schueler.LetzteTeilnahmebescheinigung).ToShortDateString();
                    }
                    else
                    {
                        row.LetztesTeilnahmedatum = "....................";
                    }

                    
                    if (schueler.FahrerlaubnisVorhanden)
                    {
                        row.Erlaubnisvorhanden = true;
                    }
                    else
                    {
                        row.Erlaubnisvorhanden = false;
                    }

                    if (schueler.BisherigeTeilnahme)
                    {
                        row.BisherigeTeilnahme = true;
                    }
                    else
                    {
                        row.BisherigeTeilnahme = false;
                    }

                    // FirstOrDefault yields null when there is no daytime phone, so the empty
                    // string set just below stays in place.
                    Kontakt kontakt = schueler.KontaktListe.Where(e => e.KontaktArt == Kontaktart.TelefonTagsUeber).ToList().FirstOrDefault();

                    row.Telefon = "";
                    if (kontakt != null)
                    {
                        row.Telefon = kontakt.KontaktWert;
                    }

                    row.GebDatum = schueler.Geburtsdatum.ToShortDateString();
                   

                    // hier steht die ParentId
                    row.ParentID = 1;

                    // Maps the stored reason to printed text padded with dots; an unset or
                    // unlisted reason prints only the dotted line.
                    if (schueler.Teilnahmegrund != null)
                    {
                        switch (schueler.Teilnahmegrund.Value)
                        {
                            case SeminarTeilnahmegrund.Freiwillig:
                                row.Teilnahmegrund = "freiwillig ohne Abbau von Punkten....................................................................................";
                                break;
                            case SeminarTeilnahmegrund.FreiwilligMitAbbauVonPunkten:
                                row.Teilnahmegrund = "zum freiwilligen Abbau von Punkten...................................................................................";
                                break;
                            case SeminarTeilnahmegrund.AufAnordnungStva:
                                row.Teilnahmegrund = "auf Grund der Anordnung des Straßenverkehrsamtes/Landratsamtes.......................................................";
                                break;
                            default:
                                row.Teilnahmegrund = ".....................................................................................................................";
                                break;
                        }
                    }
                    else
                    {
                        row.Teilnahmegrund = ".....................................................................................................................";
                    }

                    #region ASF-Kursgebühr

                    // ASF Kursgebühr...
                    try
                    {
                        // Finds the ASF fee among the standard services of the pupil's price list.
                        // With no match, SingleOrDefault returns null and reading Preis throws;
                        // more than one match also throws. Both cases end in the catch, which
                        // prints the blank line.
                        decimal? ASFKursGebuehr = fs.PreisLeistung.Include("Leistung").SingleOrDefault<PreisLeistung>(l => l.PreislisteID == schueler.PreislisteID 
                            && l.Leistung.Ist_Standardleistung == true && l.Leistung.Standardleistung == StandardLeistung.ASFKursgebuehr).Preis;

                        // A matching entry with no price also prints the blank line.
                        if (ASFKursGebuehr != null)
                        {
                            // The amount is formatted with the current culture and no currency
                            // sign.
                            row.ASFKursGebuehr = ASFKursGebuehr.ToString();
                        }
                        else
                        {
                            row.ASFKursGebuehr = "_____________"; 
                        }
                    }
                    catch
                    {
                        row.ASFKursGebuehr = "_____________";
                    }

                    #endregion ASF-Kursgebühr

                    #region FeS-Kursgebühr


                    // Zertifiz. Aufbauseminar (Fahreignung)...
                    try
                    {
                        // Same lookup for the fitness-to-drive course fee: a missing or duplicate
                        // entry lands in the catch, and a null price in the else branch.
                        decimal? fesKursGebuehr = fs.PreisLeistung.Include("Leistung").SingleOrDefault<PreisLeistung>(l => l.PreislisteID == schueler.PreislisteID 
                            && l.Leistung.Ist_Standardleistung == true && l.Leistung.Standardleistung == StandardLeistung.FESKursgebuehr).Preis;

                        if (fesKursGebuehr != null)
                        {
                            row.FESKursgebuehr = fesKursGebuehr.ToString();
                        }
                        else
                        {
                            row.FESKursgebuehr = "_____________";
                        }
                    }
                    catch
                    {
                        row.FESKursgebuehr = "_____________";
                    }

                    #endregion FeS-Kursgebühr


                    // The row is added only after both fee fields are set, whether by a value or
                    // by a placeholder.
                    ds.Schueler.AddSchuelerRow(row);
                }

                // Text-Tabelle erstellen...
                Texte.Texte texte = new Texte.Texte(Benutzer);
                Text txt = texte.GetText();
                // The text row gets parent key 1 and is added once for the whole print, after all
                // pupils.
                AddTexteRow(ds, txt, 1, parameter);

                // Fahrschule (Kopfdaten)...
                DsSeminarVertrag.FahrschuleRow rowFs = ds.Fahrschule.NewFahrschuleRow();
                rowFs.Fahrschule = txt.Fahrschule;
                rowFs.Strasse = txt.Strasse;
                rowFs.PLZOrt = txt.Plz + " " + txt.Ort;
                // Key 1 matches the ParentID given to every pupil row.
                rowFs.ParentID = 1;
                ds.Fahrschule.AddFahrschuleRow(rowFs);


                return ds;
            }
        }
    }
}
