/*
 * Builds the data set behind a learner's diagram card report, one learner row per ID in the print
 * parameters. For each learner it loads the master data through the context and walks either the
 * grouped base classes or the single applied-for class. Per class it derives theory and practical
 * exam status, the earliest practical training date and the exercise topic rows, then overlays
 * recorded results onto those rows. The report document handed to the constructor is the one the
 * base class fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Fahrschueler;
using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Logik.Drucken
{
    internal class Diagrammkarte : DruckenBase
    {
        /// <summary>
        /// Report supplied by the caller; it is returned as-is as the empty report to fill.
        /// </summary>
        private ReportDocument doc;

        public Diagrammkarte(string benutzername, ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        /// <summary>
        /// Opens one context for all selected learners and disposes it when the data set is
        /// complete.
        /// </summary>
        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext cn = new FahrschulContext(Benutzername, Fahrschule))
            {
                DsDiagrammkarte dataSet = new DsDiagrammkarte();

                int[] auswahlDatensaetze = parameter.AuswahlDatensaetze;
                for (int i = 0; i < auswahlDatensaetze.Length; i++)
                {
                    int schuelerID = auswahlDatensaetze[i];
                    // Eager-loads contacts, the applied-for class and its base classes; Single
                    // throws if the ID matches no learner.
                    DatenVertrag.Schueler schueler = cn.Schueler.Include("KontaktListe").Include("BeantragteKlasse").Include("BeantragteKlasse.MehrfachklassenGrundklassen").Single<DatenVertrag.Schueler>(s => s.SchuelerID == schuelerID);
                    DsDiagrammkarte.SchuelerRow r = dataSet.Schueler.NewSchuelerRow();

                    r.BeantragteKlasse = schueler.BeantragteKlasse.KlassenBezeichnung;
                    r.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();

                    r.Mobiltelefon = schueler.FindeKontakt(Kontaktart.Handy);
                    r.Telefon = schueler.FindeKontakt(Kontaktart.Telefon);
                    r.Name = schueler.Name;
                    r.ParentID = 1;
                    r.Strasse = schueler.Strasse;
                    r.PlzOrt = schueler.Plz + " " + schueler.Ort;
                    r.SchuelerID = schuelerID;
                    r.KlasseID = schueler.BeantragteKlasse.KlasseID;
                    if (schueler.Sehhilfen)
                        r.Sehhilfe = "Ja";
                    else
                        r.Sehhilfe = "Nein";

                    // Starts empty so the per-class check below can keep an earlier "Ja" from
                    // another class.
                    r.TheoriepruefungBestanden = "";
                    r.Vorname = schueler.Vorname;

                    if (schueler.SVADatum != null)
                        r.SVAAntragsDatum = ((DateTime)schueler.SVADatum).ToShortDateString();
                    r.SVAListenNr = schueler.SVAListenNr;
                    if (schueler.PapiereSVAzurueckDatum != null)
                        r.SVAZurueckDatum = ((DateTime)schueler.PapiereSVAzurueckDatum).ToShortDateString();

                    List<Fuehrerscheinklasse> klassen;
                    // Anything other than true, including a missing value, is treated as a single
                    // class and wrapped in a one-element list.
                    if (schueler.BeantragteKlasse.Ist_Mehrfachklasse == true)
                    {
                        klassen = schueler.BeantragteKlasse.MehrfachklassenGrundklassen;
                    }
                    else
                    {
                        klassen = new List<Fuehrerscheinklasse>();
                        klassen.Add(schueler.BeantragteKlasse);
                    }

                    // Sentinel for no date found yet. It is declared outside the class loop, so it
                    // ends up as the earliest entry across all of the learner's classes.
                    DateTime aus = new DateTime(3000, 1, 1);
                    // Shared across classes, so exam dates from every class go into one
                    // comma-separated text instead of being reset per class.
                    bool erster = true;
                    foreach (Fuehrerscheinklasse klasse in klassen)
                    {

                        //Theorie leistung       
                        if (cn.LeistungListe.Include("Leistung").SingleOrDefault<LeistungListe>(le => le.Leistung.Theoriepruefung == true
                            && le.SchuelerID == schuelerID && le.KlasseID == klasse.KlasseID
                            && le.Bestanden == true && le.Geloescht == false && le.Dirty == false) != null || r.TheoriepruefungBestanden == "Ja")
                            r.TheoriepruefungBestanden = "Ja";
                        else
                            r.TheoriepruefungBestanden = "Nein";

                        // Ausbildungsbeginn praktisch                        
                        r.AusbildungsbeginnPraktisch = "3000.01.01";
                        // Only non-deleted, non-dirty, vehicle-dependent standard entries for this
                        // learner and class count as practical training.
                        foreach (LeistungListe art in cn.LeistungListe.Include("Leistung").Where<LeistungListe>(p => p.Leistung.Ist_Standardleistung == true && p.Leistung.FahrzeugAbhaengig ==
                            true && p.SchuelerID == schuelerID && p.KlasseID == klasse.KlasseID && p.Geloescht == false && p.Dirty == false))
                        {
                            if (aus > art.Datum)
                                aus = art.Datum;
                        }
                        if (aus != new DateTime(3000, 1, 1) || aus < DateTime.Parse(r.AusbildungsbeginnPraktisch))
                            r.AusbildungsbeginnPraktisch = aus.ToShortDateString();
                        // Clears the placeholder when no entry date replaced it, so the report
                        // shows an empty field.
                        if (r.AusbildungsbeginnPraktisch == "3000.01.01")
                            r.AusbildungsbeginnPraktisch = "";

                        //praxis prüfungen                       
                        IQueryable<LeistungListe> praktischePruefungen = cn.LeistungListe.Include("Leistung").Where<LeistungListe>(p => p.Leistung.Ist_Standardleistung == true &&
                            p.Leistung.Praxispruefung == true && p.Leistung.FahrzeugAbhaengig == true && p.SchuelerID == schuelerID && p.KlasseID == klasse.KlasseID
                            && p.Geloescht == false && p.Dirty == false);
                        // Clears the text only until the first date is written; later classes
                        // append to it.
                        if (erster)
                            r.PraktischePruefungsDates = "";
                        foreach (LeistungListe lei in praktischePruefungen)
                        {
                            if (erster)
                            {
                                r.PraktischePruefungsDates += lei.Datum.ToShortDateString();
                                erster = false;
                            }
                            else
                            {
                                // Later dates are appended with a separator, e.g. d1 from class A
                                // then d2 from class B gives "d1, d2".
                                r.PraktischePruefungsDates = r.PraktischePruefungsDates + ", " + lei.Datum.ToShortDateString();
                            }
                        }                     

                        // Liste der Uebungsthemen 
                        foreach(Uebungsthema uebungsthema in cn.Uebungsthema.Include("UebungsthemaKlassenzuordnungen").Where<Uebungsthema>(u => u.Geloescht == false))
                        {
                            // A topic assigned to several of the learner's classes is visited once
                            // per class.
                            foreach(UebungsthemaKlassenzuordnung kzo in uebungsthema.UebungsthemaKlassenzuordnungen)
                            {
                                if(kzo.KlasseID == klasse.KlasseID)
                                {
                                    DsDiagrammkarte.UebungsThemaRow u = dataSet.UebungsThema.NewUebungsThemaRow();
                                    u.Bezeichnung = uebungsthema.Bezeichnung;
                                    // Default result for a topic with no recorded entry; the same
                                    // character as code 0 below.
                                    u.Ergebnis = Convert.ToChar(111);
                                    u.LeistungsStufeID = (int)uebungsthema.Leistungsstufe;
                                    u.SchuelerID = schuelerID;
                                    u.UbuengsThemaID = uebungsthema.UebungsthemaID;
                                    // The row is added only if this learner has no row for the
                                    // topic yet, so each topic appears once per learner even
                                    // across classes.
                                    if (dataSet.UebungsThema.Where(um => um.UbuengsThemaID == uebungsthema.UebungsthemaID && um.SchuelerID == schuelerID).Count() == 0)
                                        dataSet.UebungsThema.AddUebungsThemaRow(u);
                                }
                            }
                        }
                        // Fehlerzeichen  
                        foreach(lorleRix.DatenVertrag.Diagrammkarte diagrammkarte in cn.Diagrammkarte.Include("Uebungsthema").Where<lorleRix.DatenVertrag.Diagrammkarte>(d => d.SchuelerID == schuelerID && d.KlasseID == klasse.KlasseID))
                        {
                            // A recorded result whose topic is deleted or not assigned to any of
                            // the learner's classes has no topic row and is skipped.
                            DsDiagrammkarte.UebungsThemaRow u = dataSet.UebungsThema.SingleOrDefault<DsDiagrammkarte.UebungsThemaRow>(um => um.UbuengsThemaID == diagrammkarte.UebungsthemaID && um.SchuelerID == schuelerID);
                            // A recorded result has no row to update when no topic row exists for
                            // it, for example when its topic is deleted or assigned to none of the
                            // learner's classes.
                            if (u == null)
                                continue;
                            u.BeginEdit();
                            // Codes 0 to 3 each map to a character for the report. Any other code
                            // falls back to the same character as 0.
                            switch (diagrammkarte.Ergebnis)
                            {
                                case 0: u.Ergebnis = Convert.ToChar(111);
                                    break;
                                case 1: u.Ergebnis = Convert.ToChar(76);
                                    break;
                                case 2: u.Ergebnis = Convert.ToChar(74);
                                    break;
                                case 3: u.Ergebnis = Convert.ToChar(254);
                                    break;
                                default: u.Ergebnis = Convert.ToChar(111);
                                    break;
                            }
                            // Ends the edit begun above and marks the row unchanged. A later
                            // result for the same topic, such as one from another class,
                            // overwrites this one.
                            u.AcceptChanges();
                        }
                    }
                    // The learner row is added only after all classes are processed, so it carries
                    // the combined values from every class.
                    dataSet.Schueler.AddSchuelerRow(r);
                }
                dataSet.UebungsThema.OrderBy<DsDiagrammkarte.UebungsThemaRow, string>(u => u.Bezeichnung);
                return dataSet;
            }
        }
    }
}
