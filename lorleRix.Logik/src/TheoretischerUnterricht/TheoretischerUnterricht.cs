/*
 * Manages theory lessons: a filtered overview as string rows, details with the IDs of attending
 * pupils, creating, editing and soft deleting, plus work-time and overlap checks for the
 * instructor. Every public method opens its own FahrschulContext from the base class's
 * Benutzername and Fahrschule, so no entities are shared between calls. Anlegen and Aendern follow
 * the same path: sync the attendance rows, turn submitted signatures into stored ones through
 * AddUnterschrift, build the billing entry through UpdateLeistung, save, then add up the
 * instructor's minutes for that day with the two time checks. Zeitueberschneidungenpruefen is
 * separate; it returns overlapping lessons instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using System.Data.Entity;
using BrimeDor.Shared;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.TheoretischerUnterricht;
using lorleRix.Logik.Anpassen;
using lorleRix.Logik.Rechnungswesen;


namespace lorleRix.Logik.TheoretischerUnterricht
{
    /// <summary>
    /// Business logic for theory lessons; the user name given to the constructor goes to LogikBase,
    /// whose Benutzername and Fahrschule open each database context.
    /// </summary>
    public class TheoretischerUnterricht : LogikBase
    {
        public TheoretischerUnterricht(string benutzername)
            : base(benutzername)
        {

        }

        /// <summary>
        /// Every null filter argument is skipped, so calling with all nulls lists every lesson that
        /// is neither deleted nor dirty. The instructor filter matches a lesson where that person
        /// either teaches or is the Hospitation entry.
        /// </summary>
        public string[][] GetUebersicht(DateTime? datumVon, DateTime? datumBis, int? filialeID, int? klasseID, int? fahrlehrerID, int? themaID)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                // The Include calls load the related rows in the same query, because the row
                // builder below reads them after the query runs.
                var qryUnterricht = fc.Unterricht.Include("Filiale").Include("Fahrlehrer").Include("Hospitation").Include("Klasse").Include("Thema")
                                                .Where(t => !t.Geloescht && !t.Dirty
                                                    && (!datumVon.HasValue || t.Datum >= datumVon)
                                                    && (!datumBis.HasValue || t.Datum <= datumBis)
                                                    && (!filialeID.HasValue || t.FilialeID == filialeID)
                                                    && (!klasseID.HasValue || t.KlasseID == klasseID)
                                                    && (!fahrlehrerID.HasValue || t.FahrlehrerID == fahrlehrerID || t.HospitationID == fahrlehrerID)
                                                    && (!themaID.HasValue || t.ThemaID == themaID));


                List<string[]> lst = new List<string[]>();
                foreach (var u in qryUnterricht)
                {
                    // Each row has eight columns in this order: date, start time as hours and
                    // minutes, branch, instructor as "Name, Vorname", Hospitation person, class,
                    // topic label and lesson ID; missing relations give an empty string, not null.
                    lst.Add(new string[] {
                            u.Datum.ToShortDateString() ?? "",
                            u.Anfangszeit.ToString(@"h\:mm") ?? "",
                            u.Filiale != null ? u.Filiale.FilialName : "",
                            u.Fahrlehrer != null ? u.Fahrlehrer.Name + ", " + u.Fahrlehrer.Vorname : "",
                            u.Hospitation != null ? u.Hospitation.Name + ", " + u.Hospitation.Vorname : "",
                            u.Klasse != null ? u.Klasse.KlassenBezeichnung : "",
                            u.Thema != null ? u.Thema.ThemaTyp.ToString().Substring(0, 1) + u.Thema.ThemaNr.ToString() + " - " + u.Thema.ThemaName : "",
                            u.UnterrichtID.ToString() ?? ""
                        });
                }

                return lst.ToArray();
                
            }
        }

        public Unterricht unterrichtDetail(int unterrichtID)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Single throws when no lesson has this ID.
                var unterricht = fc.Unterricht.Include("Anwesenheitsliste").Single(e => e.UnterrichtID == unterrichtID);

                // AnwesendeSchuelerIDs is filled here from the attendance rows, so callers can
                // edit plain pupil IDs and pass them back to Aendern. Each attendance row needs a
                // SchuelerID, because reading Value on a null ID throws.
                unterricht.AnwesendeSchuelerIDs = new List<int>();
                foreach (var a in unterricht.Anwesenheitsliste)
                {
                    unterricht.AnwesendeSchuelerIDs.Add(a.SchuelerID.Value);
                }
                unterricht.AnzahlAnwesendeSchueler = unterricht.AnwesendeSchuelerIDs.Count();

                return unterricht;
            }
        }

        /// <summary>
        /// Saves a new lesson with its attendance and billing entry, then checks the instructor's
        /// workload for that day. The check runs after SaveChanges, so when it throws, the lesson
        /// is already stored.
        /// </summary>
        public void Anlegen(Unterricht unterricht)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                fc.Unterricht.Add(unterricht);

                        // When AnwesendeSchuelerIDs is set, it wins: any submitted
                        // Anwesenheitsliste is replaced by one new row per ID, and signatures on
                        // the replaced rows are not processed.
                        if (unterricht.AnwesendeSchuelerIDs != null)
                {
                    unterricht.Anwesenheitsliste = new List<Anwesenheit>();
                    foreach (int schuelerID in unterricht.AnwesendeSchuelerIDs)
                    {
                        unterricht.Anwesenheitsliste.Add(new Anwesenheit { SchuelerID = schuelerID });
                    }
                }
                else if (unterricht.Anwesenheitsliste != null)
                {
                    // The loop walks a copy because it removes rows from the collection it would
                    // otherwise be enumerating.
                    foreach (Anwesenheit a in unterricht.Anwesenheitsliste.ToArray())
                    {
                        if (a.Geloescht)
                            unterricht.Anwesenheitsliste.Remove(a);
                        else
                        {
                            if (!string.IsNullOrEmpty(a.UnterschriftBase64))
                                AddUnterschrift(fc, a);

                        }
                    }
                }

                // UpdateLeistung must run before SaveChanges so that the billing entry is stored
                // together with the lesson.
                UpdateLeistung(unterricht, fc);

                fc.SaveChanges();
            }

            int zeitPruefenPraktisch = fahrlehrerZeitPruefenPraktisch(unterricht);
            int zeitPruefenTheorie = fahrlehrerZeitPruefenTheorie(unterricht);
            // The combined limit is 600 minutes, ten hours. For example, 420 practical plus 240
            // theory minutes give 660 and report 60 minutes over.
            if (zeitPruefenTheorie + zeitPruefenPraktisch > 600)
                throw new Exception("Die zulässige maximale Arbeitszeit am " + unterricht.Datum.ToShortDateString() + " wird um " + (zeitPruefenTheorie + zeitPruefenPraktisch - 600) + " Minuten überschritten!");
            if (zeitPruefenTheorie > 600)
                throw new Exception("Die zulässige maximale Arbeitszeit am " + unterricht.Datum.ToShortDateString() + " für theoretische Leistungen wird um " + (zeitPruefenTheorie - 600) + " Minuten überschritten!");
        }

        public void Aendern(Unterricht unterricht)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                // The detached lesson is attached as Modified so all of its scalar fields are
                // written back.
                fc.Entry(unterricht).State = System.Data.Entity.EntityState.Modified;

                // Loading the stored attendance rows lets the ID list below be compared with what
                // the database already holds.
                fc.Entry(unterricht).Collection(e => e.Anwesenheitsliste).Load();

                if (unterricht.AnwesendeSchuelerIDs != null)
                {
                    // Stored rows for pupils no longer in the ID list are marked for deletion;
                    // pupils in the list without a row get a new Anwesenheit.
                    foreach (Anwesenheit a in unterricht.Anwesenheitsliste.ToArray())
                    {
                        if (!unterricht.AnwesendeSchuelerIDs.Contains(a.SchuelerID.Value))
                        {
                            fc.Entry(a).State = System.Data.Entity.EntityState.Deleted;
                        }
                    }
                    foreach (int schuelerID in unterricht.AnwesendeSchuelerIDs)
                    {
                        if (!unterricht.Anwesenheitsliste.Any(x => x.SchuelerID == schuelerID))
                        {
                            unterricht.Anwesenheitsliste.Add(new Anwesenheit { SchuelerID = schuelerID });
                        }
                    }
                }

                if(unterricht.Anwesenheitsliste != null)
                {
                    foreach (Anwesenheit a in unterricht.Anwesenheitsliste.ToArray())
                    {
                        // An AnwesenheitID of 0 means the row was never stored, so a flagged row
                        // with ID 0 is simply left out. Other rows are added when new and updated
                        // otherwise.
                        if (a.Geloescht)
                        {
                            if (a.AnwesenheitID != 0)
                                fc.Entry(a).State = System.Data.Entity.EntityState.Deleted;
                        }
                        else
                        {
                            fc.Entry(a).State = a.AnwesenheitID == 0 ? EntityState.Added : EntityState.Modified;
                            if (!string.IsNullOrEmpty(a.UnterschriftBase64))
                                AddUnterschrift(fc, a);
                        }
                    }
                }

                UpdateLeistung(unterricht, fc);

                fc.SaveChanges();
            }

            // Same limit check as in Anlegen, after the save.
            int zeitPruefenPraktisch = fahrlehrerZeitPruefenPraktisch(unterricht);
            int zeitPruefenTheorie = fahrlehrerZeitPruefenTheorie(unterricht);
            if (zeitPruefenTheorie + zeitPruefenPraktisch > 600)
                throw new Exception("Die zulässige maximale Arbeitszeit am " + unterricht.Datum.ToShortDateString() + " wird um " + (zeitPruefenTheorie + zeitPruefenPraktisch - 600) + " Minuten überschritten!");
            if (zeitPruefenTheorie > 600)
                throw new Exception("Die zulässige maximale Arbeitszeit am " + unterricht.Datum.ToShortDateString() + " für theoretische Leistungen wird um " + (zeitPruefenTheorie - 600) + " Minuten überschritten!");

        }

        /// <summary>
        /// Adds up the instructor's minutes on the lesson's date for services that depend on both
        /// vehicle and time. It counts planner entries by their time span and billing entries by
        /// their Dauer; a null Dauer counts as 0.
        /// </summary>
        public int fahrlehrerZeitPruefenPraktisch(Unterricht leistung)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                double summeMinuten = 0;
                var kollisionsListeTermin = fc.Terminplaner.Where(x => x.FahrlehrerID == leistung.FahrlehrerID && x.Datum == leistung.Datum && x.Geloescht == false & x.Dirty == false);
                foreach (DatenVertrag.Terminplaner tp in kollisionsListeTermin)
                {
                    var lst = fc.Leistung.SingleOrDefault(x => x.LeistungID == tp.LeistungID);
                    if (lst != null && (lst.FahrzeugAbhaengig == true) && (lst.ZeitAbhaengig == true))
                    {
                        // ZeitVon and ZeitBis must both be set on a counted planner entry, because
                        // Value throws on null.
                        TimeSpan intervall = tp.ZeitBis.Value - tp.ZeitVon.Value;
                        summeMinuten = summeMinuten + +intervall.TotalMinutes;
                    }
                }

                var kollisionsListeAbrechnung = fc.LeistungListe.Where(x => x.FahrlehrerID == leistung.FahrlehrerID && x.Datum == leistung.Datum && x.Geloescht == false & x.Dirty == false);
                foreach (LeistungListe lst in kollisionsListeAbrechnung)
                {
                    var lt = fc.Leistung.SingleOrDefault(x => x.LeistungID == lst.LeistungID);
                    if ((lt.FahrzeugAbhaengig == true) && (lt.ZeitAbhaengig == true))
                    {
                        summeMinuten = summeMinuten + (lst.Dauer ?? 0); //dauer (Minuten)
                    }
                }

                return (int)summeMinuten;
            }
        }

        /// <summary>
        /// Adds up the instructor's theory minutes on the lesson's date: time-dependent services
        /// that do not depend on a vehicle, plus all of that day's lessons, plus this lesson's own
        /// Dauer.
        /// </summary>
        public int fahrlehrerZeitPruefenTheorie(Unterricht unterricht)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var uebrigesUnterricht = fc.Unterricht.SingleOrDefault(x => x.UnterrichtID == unterricht.UnterrichtID);
                // The stored copy of this lesson is also returned by the lesson query below, so
                // its stored Dauer is subtracted first. That way the lesson counts once, through
                // the Dauer added at the end. Example: other lessons of 120 minutes and this
                // lesson at 90 give -90 + (120 + 90) + 90 = 210.
                double summeMinuten = (uebrigesUnterricht == null) ? 0 : -double.Parse(uebrigesUnterricht.Dauer.ToString());

                var kollisionsListeTermin = fc.Terminplaner.Where(x => x.FahrlehrerID == unterricht.FahrlehrerID && x.Datum == unterricht.Datum && x.Geloescht == false & x.Dirty == false);
                foreach (DatenVertrag.Terminplaner tp in kollisionsListeTermin)
                {
                    var lst = fc.Leistung.SingleOrDefault(x => x.LeistungID == tp.LeistungID);
                    if (lst != null && (lst.FahrzeugAbhaengig == false) && (lst.ZeitAbhaengig == true))
                    {
                        TimeSpan intervall = tp.ZeitBis.Value - tp.ZeitVon.Value;
                        summeMinuten = summeMinuten + +intervall.TotalMinutes;
                    }
                }

                var kollisionsListeTheorie = fc.Unterricht.Where(x => x.FahrlehrerID == unterricht.FahrlehrerID && x.Datum == unterricht.Datum && x.Geloescht == false & x.Dirty == false);
                foreach (Unterricht un in kollisionsListeTheorie)
                {
                    summeMinuten = summeMinuten + un.Dauer; //dauer (Minuten)
                }

                return (int)summeMinuten + unterricht.Dauer;
            }
        }

        /// <summary>
        /// Deletion is soft: the lesson and its billing entry are only flagged Geloescht, so both
        /// stay in the database but drop out of the queries that filter on Geloescht.
        /// </summary>
        public void Loeschen(int unterrichtID)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var unterricht = fc.Unterricht.Include("LeistungListe").Single(e => e.UnterrichtID == unterrichtID);
                unterricht.Geloescht = true;

                if (unterricht.LeistungListe != null)
                    unterricht.LeistungListe.Geloescht = true;

                fc.SaveChanges();
            }
        }

        /// <summary>
        /// Builds or refreshes the single billing entry of a lesson inside the caller's context;
        /// the caller saves it.
        /// </summary>
        private void UpdateLeistung(Unterricht unterricht, FahrschulContext fc)
        {
            #region Abrechnung zu diesem Unterricht, falls vorhanden, laden
            fc.Entry(unterricht).Reference(x => x.LeistungListe).Load();
            // The instructor is Required and the context loads nothing lazily, so it is loaded for
            // the validation on saving.
            unterricht.Fahrlehrer = fc.Fahrlehrer.Find(unterricht.FahrlehrerID);
            // A lesson without a billing entry gets a new one here, which is assigned to the
            // lesson at the end of this method.
            LeistungListe leistungListe = unterricht.LeistungListe ?? new LeistungListe();
            #endregion

            #region LeistungListe komplettieren
            // Exactly one service has to be marked as the standard theory service; without it the
            // whole save stops with an exception.
            Leistung leistung = fc.Leistung.FirstOrDefault(x => x.Standardleistung == StandardLeistung.Theoretischer_Unterricht);
            if (leistung == null)
                throw new Exception("Keine Standardleistung für den theoretischen Unterricht festgelegt");
            int leistungID = leistung.LeistungID;
            decimal lohn = 0;
            int? lohngruppeID = fc.Fahrlehrer.Single(x => x.FahrlehrerID == unterricht.FahrlehrerID).LohngruppenID;
            // The wage rate is looked up for the instructor's wage group and only among rates
            // without a class; when no rate matches, the wage stays 0.
            LohnLeistung lohnLeistung = fc.LohnLeistung.FirstOrDefault(x => x.LohngruppeID == lohngruppeID && x.LeistungID == leistungID && x.KlasseID == null);
            if (lohnLeistung != null)
                lohn = lohnLeistung.Preis;

            int theoriestunde = Anpassen.Anpassen.Get(fc).DauerFahrstunde;
            // The rate applies to one lesson unit of DauerFahrstunde minutes and is scaled to this
            // lesson's length. For example, rate 30, Dauer 90 and unit 45 give 30 * 90 / 45 = 60
            // before rounding.
            lohn = Rechnungswesen.Rechnungswesen.Runden(lohn * unterricht.Dauer / theoriestunde);

            leistungListe.Anfangszeit = unterricht.Anfangszeit;
            leistungListe.Datum = unterricht.Datum;
            leistungListe.Dauer = unterricht.Dauer;
            leistungListe.FahrlehrerID = unterricht.FahrlehrerID;
            // Dirty and Geloescht are copied from the lesson, so the billing entry follows the
            // lesson's state on every save.
            leistungListe.Dirty = unterricht.Dirty;
            leistungListe.Geloescht = unterricht.Geloescht;
            leistungListe.LeistungID = leistungID;
            leistungListe.Lohn = lohn;

            unterricht.LeistungListe = leistungListe;
            #endregion
        }

        /// <summary>
        /// Fuegt die Unterschrift zu der übergebenen Anwesenheit hinzu und prueft gegen Unterschriftenliste
        /// </summary>
        /// <param name="fc">Datenbankkontext, in dem die Anwesenheit geladen wird</param>
        /// <param name="anwesenheit">Anwesenheit fuer die Unterschrift hinzugefuegt werden soll</param>
        private void AddUnterschrift(FahrschulContext fc, Anwesenheit anwesenheit)
        {
            // The pupil, the lesson and the lesson's instructor, topic and class are loaded
            // explicitly before the signature object is built from this attendance row.
            fc.Entry(anwesenheit).Reference(x => x.Schueler).Load();
            fc.Entry(anwesenheit).Reference(x => x.Unterricht).Load();
            fc.Entry(anwesenheit.Unterricht).Reference(x => x.Fahrlehrer).Load();
            fc.Entry(anwesenheit.Unterricht).Reference(x => x.Thema).Load();
            fc.Entry(anwesenheit.Unterricht).Reference(x => x.Klasse).Load();

            var unterschrift = new Unterschrift.UnterschriftAnwesenheit(Benutzer);
            // FromBase64String throws on text that is not valid Base64.
            var bmpBytes = Convert.FromBase64String(anwesenheit.UnterschriftBase64);
            anwesenheit.Unterschrift = unterschrift.GetUnterschrift(bmpBytes, anwesenheit);
            //Überprüfen der Matchingwerte, dient eigentlich mehr dem test, aber vielleicht
            //kann man hieraus eine Abweisung der Unterschrift entwickeln.
            if (!unterschrift.VerifyUnterschrift(anwesenheit.Unterschrift, anwesenheit))
            {
                // Any exception here comes before the caller's SaveChanges, so nothing from that
                // call is stored.
                throw new Exception("BUG");
            }
        }


        /// <summary>
        /// Returns the other lessons of the same instructor on the same date whose time ranges
        /// overlap this one; a lesson without an instructor always gets an empty list.
        /// </summary>
        public List<Unterricht> Zeitueberschneidungenpruefen(Unterricht unterricht)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                List<Unterricht> lstUnterricht = new List<Unterricht>();

                var zeitVonNeu = unterricht.Anfangszeit;
                // The end time is the start plus Dauer minutes, so a 12:00 start with 270 minutes
                // ends at 16:30.
                var zeitBisNeu = unterricht.Anfangszeit + TimeSpan.FromMinutes(unterricht.Dauer);

                List<Unterricht> ltUnterricht;


                if (unterricht.FahrlehrerID.HasValue)
                {
                    // Lessons with the same LeistungListeID as the checked lesson are left out, so
                    // an edited lesson is not compared with its own stored copy.
                    ltUnterricht = fc.Unterricht.Where(l => l.FahrlehrerID == unterricht.FahrlehrerID && l.Datum == unterricht.Datum && !l.Geloescht && !l.Dirty && l.LeistungListeID != unterricht.LeistungListeID).ToList();

                    foreach (Unterricht unt in ltUnterricht)
                    {
                        var zeitVonAlt = unt.Anfangszeit;
                        var zeitBisAlt = unt.Anfangszeit + TimeSpan.FromMinutes(unt.Dauer);

                        //Fall 1:
                        //kein Unterricht eingetragen ist
                        //Fall 2:
                        //Unterricht.LeistungListeID = aktuell zu änder bzw einzutragenden Unterricht. 
                        //Eine Änderung nimmt gleichzeitig auch die Pruefung der Zeiten fuer den Unterricht vor.
                        //Wenn wir also den Änderungs datensatz auch in die Liste der zu prüfenden Leistung reinnehmen
                        //verfaelscht dies das Prüfergebniss.
                        //
                        //Fall 3:
                        //Der Iterationsdatensatz hat die Uhrzeit bis
                        //nach der Zeit von waehrend der Unterrichtszeit eingetragen wurde
                        //also Unterricht.ZeitVon = 12:00 und Unterricht.ZeitBis = 16:30 
                        //vorhandener Unterricht ist von 14:00 bis 23:00
                        if ((zeitVonAlt <= zeitVonNeu && zeitBisAlt >= zeitBisNeu)
                            || (zeitVonAlt < zeitVonNeu && zeitBisAlt > zeitVonNeu)
                            || (zeitVonAlt >= zeitVonNeu && zeitBisNeu > zeitVonAlt)
                            || (zeitVonAlt >= zeitVonNeu && zeitBisNeu >= zeitBisAlt))
                        {
                                // The four tests catch an existing lesson that covers the new one,
                                // starts earlier and runs past the new start, starts inside the
                                // new range, or lies within it. Example: new 12:00 to 16:30
                                // against existing 14:00 to 23:00 matches the third test.
                                lstUnterricht.Add(unt);
                        }
                    }
                }

                return lstUnterricht;
            }
        }
    }
}
