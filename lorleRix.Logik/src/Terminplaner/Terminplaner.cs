/*
 * Schedules driving-school appointments. It reads, creates, changes and soft-deletes Terminplaner
 * rows, builds a day view for a set of instructors, and checks working-time limits and time
 * clashes. Each method that reaches the database opens its own FahrschulContext from the inherited
 * Benutzername and Fahrschule and disposes it before returning, so the entities handed back are
 * detached. getTagesTermine merges regular entries, seminars and LeistungListe records into one
 * list, tagged by Terminart. terminAnlegen and terminAendern save the entry first and then call
 * the two working-time methods, which read the saved row back and balance it out, so that order of
 * calls matters.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.Enums;
using lorleRix.Logik.Helper;

namespace lorleRix.Logik.Terminplaner
{
    /// <summary>
    /// Appointment logic on top of LogikBase; the user name goes to the base constructor, and the
    /// inherited Benutzername and Fahrschule are passed to every FahrschulContext created here.
    /// </summary>
    public class Terminplaner : LogikBase
    {
        public Terminplaner(string benutzername) : base(benutzername)
        {
        }

        /// <summary>
        /// Returns the entry with this ID, including soft-deleted ones, or null when none exists;
        /// SingleOrDefault throws if more than one row has the ID.
        /// </summary>
        public DatenVertrag.Terminplaner terminDetail(int terminID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Terminplaner.SingleOrDefault(e => e.TerminID == terminID);
            }
        }

        /// <summary>
        /// Despite its name, this lists Thema rows, each flattened to a string array by
        /// DatenUebersichtsHelper, filtered by name fragment or theme number.
        /// </summary>
        public string[][] terminplanerUebersicht(string filter)
        {
            // A null filter becomes empty, and an empty filter matches every non-deleted theme.
            if (filter == null) { filter = ""; }
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Null comes back only when the Thema table has no rows at all; if rows exist but
                // all are deleted or none match, the result is an empty array instead.
                if (context.Thema.Count() == 0)
                {
                    return null;
                }
                else
                {
                    int intFilter;
                    // When the filter is not numeric, TryParse leaves intFilter at 0, so a filter
                    // like "abc" also matches themes whose ThemaNr is 0; a filter "12" matches
                    // names containing "12" as well as ThemaNr 12.
                    int.TryParse(filter, out intFilter);
                    var daten = context.Thema.Where(t => t.Geloescht == false && 
                        (filter == "" || t.ThemaName.Contains(filter) || t.ThemaNr == intFilter));
                    var antwort = new List<string[]>();
                    foreach (var datum in daten)
                    {
                        antwort.Add(DatenUebersichtsHelper.getUebersichtsArray(datum));
                    } return antwort.ToArray();
                }
            }
        }

        /// <summary>
        /// Builds the day view for the given instructors: lookup tables are loaded into memory,
        /// then the day's entries, seminars and service records are fetched and filled with display
        /// data. The result holds seminars first, then LeistungListe records, then regular entries.
        /// </summary>
        public IEnumerable<DatenVertrag.Terminplaner> getTagesTermine(int[] fahrlehrerIDs, DateTime datum)
        {
            var flIDs = new List<int>(fahrlehrerIDs);
            List<DatenVertrag.Fahrlehrer> fahrlehrer;
            List<DatenVertrag.Schueler> schueler;
            List<DatenVertrag.Fuehrerscheinklasse> klassen;
            List<DatenVertrag.Leistung> leistung;
            List<DatenVertrag.Fahrzeug> fahrzeug;
            using (var context = new FahrschulContext(Benutzername, Fahrschule)) //4 Load nur einmal
            {
                // Whole lookup tables are loaded and matched in memory with Single, so a
                // referenced ID that is missing or present twice makes Single throw
                // InvalidOperationException and aborts the whole day view.
                fahrlehrer = context.Fahrlehrer.ToList();
                schueler = context.Schueler.ToList();
                klassen = context.Fuehrerscheinklasse.ToList();
                leistung = context.Leistung.ToList();
                fahrzeug = context.Fahrzeug.ToList();
            }
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // A seminar without SeminarleiterID is mapped to 0 and drops out unless 0 is among
                // the requested IDs.
                var seminare = context.Seminar.Where(t => flIDs.Contains(t.SeminarleiterID ?? 0)).ToList();
                var  leistungList= context.LeistungListe.Where(t => flIDs.Contains((int)t.FahrlehrerID)).ToList(); //added cast cause of warning
                // Only the instructor filter runs in the database; the deleted, dirty and
                // date-part tests run in memory after ToList, so all of an instructor's entries
                // are loaded whatever their date. termine stays a lazy filter over that list, so
                // the objects filled in the first loop are the same ones AddRange appends later.
                var termine = context.Terminplaner.Where(t => flIDs.Contains(t.FahrlehrerID ?? 0)).ToList().Where(t => !t.Geloescht && !t.Dirty && t.Datum.Date == datum.Date); //added cause rquired tiped List not working and maybe later easylier to implement predicate
                // Keeps non-deleted seminars whose Kursbeginn falls on the requested date; a
                // seminar with no Kursbeginn is never shown.
                var seminareAmTag = seminare.Where(t => { if (!t.Geloescht) { return t.Kursbeginn == null ? false : t.Kursbeginn == null ? true : t.Kursbeginn.Value.Date == datum.Date; } else return false; });
                // Same state and date-part filter as for the regular entries, applied in memory.
                var leistungList2 = leistungList.Where(t=> (!t.Geloescht && !t.Dirty) && t.Datum.Date == datum.Date);
                var erg = new List<DatenVertrag.Terminplaner>();
                foreach (DatenVertrag.Terminplaner termin in termine)
                {
                    // Each entry's colour comes from its instructor; names, class, service and
                    // vehicle are copied into fresh stub objects that carry only the displayed
                    // fields, not full related entities.
                    termin.Farbe = fahrlehrer.Single((e) => (e.FahrlehrerID == termin.FahrlehrerID)).Farbe;
                    if (termin.SchuelerID.HasValue)
                    {
                        termin.Schueler = new DatenVertrag.Schueler();
                        termin.Schueler.Vorname = schueler.Single((e) => e.SchuelerID == termin.SchuelerID).Vorname;
                        termin.Schueler.Name = schueler.Single((e) => e.SchuelerID == termin.SchuelerID).Name;
                    }
                    if (termin.KlasseID.HasValue)
                    {
                        termin.Klasse = new DatenVertrag.Fuehrerscheinklasse();
                        termin.Klasse.KlassenBezeichnung = klassen.Single((e) => e.KlasseID == termin.KlasseID).KlassenBezeichnung;
                    }
                    termin.Fahrlehrer = new DatenVertrag.Fahrlehrer();
                    termin.Fahrlehrer.Vorname = fahrlehrer.Single((e) => e.FahrlehrerID == termin.FahrlehrerID).Vorname;
                    termin.Fahrlehrer.Name = fahrlehrer.Single((e) => e.FahrlehrerID == termin.FahrlehrerID).Name;
                    if (termin.LeistungID.HasValue)
                    {
                        termin.Leistung = new DatenVertrag.Leistung();
                        termin.Leistung.LeistungName = leistung.Single((e) => e.LeistungID == termin.LeistungID).LeistungName;
                    }
                    if (termin.FahrzeugID.HasValue)
                    {
                        termin.Fahrzeug = new DatenVertrag.Fahrzeug();
                        termin.Fahrzeug.Bezeichnung = fahrzeug.Single(e=> e.FahrzeugID == termin.FahrzeugID).Bezeichnung;
                        termin.Fahrzeug.Kennzeichen = fahrzeug.Single(e=> e.FahrzeugID == termin.FahrzeugID).Kennzeichen;
                    }
                    // T marks a regular entry; it lets callers tell these apart from seminars and
                    // service records, whose TerminID values point into other tables.
                    termin.Terminart = Terminart.T;
                }
                foreach(DatenVertrag.Seminar seminar in seminareAmTag) //converting seminar to terminplaner
                {
                    var temp = new DatenVertrag.Terminplaner();
                    // The seminar leader has to be in the instructor list, or Single throws.
                    temp.Farbe = fahrlehrer.Single((e) => (e.FahrlehrerID == seminar.SeminarleiterID)).Farbe;
                    temp.Fahrlehrer = new DatenVertrag.Fahrlehrer();
                    temp.Fahrlehrer.Vorname = fahrlehrer.Single((e) => (e.FahrlehrerID == seminar.SeminarleiterID)).Vorname;
                    temp.Fahrlehrer.Name = fahrlehrer.Single((e) => (e.FahrlehrerID == seminar.SeminarleiterID)).Name;
                    // The title is built from the Seminarart value's name.
                    temp.TerminTitel = "Seminar " + seminar.Seminarart.ToString();
                    // Date and times are set only when both Kursbeginn and Kursende exist;
                    // otherwise Datum keeps its default and the times stay null. Example: 09:00 to
                    // 17:00 gives ZeitVon 09:00 and ZeitBis 16:59.
                    if (seminar.Kursbeginn.HasValue)
                    {
                        if (seminar.Kursende.HasValue)
                        {
                            temp.Datum = seminar.Kursbeginn.Value;
                            temp.ZeitVon = seminar.Kursbeginn.Value.TimeOfDay;
                            temp.ZeitBis = seminar.Kursende.Value.AddMinutes(-1).TimeOfDay; //da der Termin eintägig ist muss das Kursende - 1Min sein
                        }
                    }
                    temp.Terminart = Terminart.S;
                    // Here TerminID holds a SeminarID, not a Terminplaner key; Terminart S is the
                    // marker for that.
                    temp.TerminID = seminar.SeminarID;
                    erg.Add(temp);
                }
                foreach(DatenVertrag.LeistungListe leistung2 in leistungList2) //converting LectionList to Terminplaner
                {
                    var temp = new DatenVertrag.Terminplaner();
                    temp.Farbe = fahrlehrer.Single((e) => (e.FahrlehrerID == leistung2.FahrlehrerID)).Farbe;
                    if (leistung2.SchuelerID.HasValue)
                    {
                        temp.Schueler = new DatenVertrag.Schueler();
                        temp.Schueler.Vorname = schueler.Single((e) => e.SchuelerID == leistung2.SchuelerID).Vorname;
                        temp.Schueler.Name = schueler.Single((e) => e.SchuelerID == leistung2.SchuelerID).Name;
                    }
                    if (leistung2.KlasseID.HasValue)
                    {
                        temp.Klasse = new DatenVertrag.Fuehrerscheinklasse();
                        temp.Klasse.KlassenBezeichnung = klassen.Single((e) => e.KlasseID == leistung2.KlasseID).KlassenBezeichnung;
                    }
                    if (leistung2.FahrzeugID.HasValue)
                    {
                        temp.Fahrzeug = new DatenVertrag.Fahrzeug();
                        temp.Fahrzeug.Kennzeichen = fahrzeug.Single(e => e.FahrzeugID == leistung2.FahrzeugID).Kennzeichen;
                        temp.Fahrzeug.Bezeichnung = fahrzeug.Single(e => e.FahrzeugID == leistung2.FahrzeugID).Bezeichnung;
                    }
                    temp.Fahrlehrer = new DatenVertrag.Fahrlehrer();
                    temp.Fahrlehrer.Vorname = fahrlehrer.Single((e) => (e.FahrlehrerID == leistung2.FahrlehrerID)).Vorname;
                    temp.Fahrlehrer.Name = fahrlehrer.Single((e) => (e.FahrlehrerID == leistung2.FahrlehrerID)).Name;
                    // Every record reaching this loop needs a LeistungID present in the loaded
                    // Leistung list, because Single is called here without a HasValue check.
                    temp.TerminTitel = "Leistung: " + leistung.Single(e => e.LeistungID == leistung2.LeistungID).LeistungName;
                    temp.Datum = leistung2.Datum;
                    // End time is start plus Dauer in minutes, for example Anfangszeit 14:30 with
                    // Dauer 90 gives ZeitBis 16:00; if either value is missing, both times stay
                    // null.
                    if (leistung2.Anfangszeit.HasValue)
                    {
                        if (leistung2.Dauer.HasValue) //Dauer wird in Minuten angegeben
                        {
                            temp.ZeitVon = leistung2.Anfangszeit;
                            temp.ZeitBis = leistung2.Anfangszeit.Value.Add(new TimeSpan(0, leistung2.Dauer.Value, 0));
                        }
                    }
                    temp.Terminart = Terminart.TL;
                    // TerminID carries the LeistungListeID, marked by Terminart TL.
                    temp.TerminID = leistung2.LeistungListeID;
                    erg.Add(temp);
                }
                erg.AddRange(termine); //add termine to the end the connect both to have fahrlehrerZeiten right
                erg.OrderBy(f => f.FahrlehrerID);
                return erg;
            }
        }

        /// <summary>
        /// Creates an entry and returns 1, or 2 when the end is not after the start. Missing times
        /// or an exceeded working-time limit raise an Exception with a German message. The entry is
        /// stored before the limits are computed, because both check methods read it back and
        /// cancel it out, so an exception from the limit checks comes after the row is already
        /// saved.
        /// </summary>
        public int terminAnlegen(DatenVertrag.Terminplaner termin)
        {
            try
            {
                using (var context = new FahrschulContext(Benutzername, Fahrschule))
                {
                    if (termin.ZeitVon == null || termin.ZeitBis == null) //Zeiten müssen belegt sein
                    {
                        throw new Exception("Start- und Endzeit des Termins müssen eingetragen sein.");
                    }
                    // Equal times also count as invalid: 10:00 to 10:00 returns 2 without saving
                    // anything.
                    if (termin.ZeitBis <= termin.ZeitVon) //Endzeit darf nicht vor Startzeit liegen
                    {
                        return 2;
                    };
                    context.Terminplaner.Add(termin);
                    context.SaveChanges();
                    // Each check returns the instructor's total minutes on termin.Datum for its
                    // category, this entry included.
                    var fl_dauer = fahrlehrerZeitPruefenPraktisch(termin);
                    var fz_dauer = fahrlehrerZeitPruefenTheorie(termin);
                    // Limits in minutes are: both categories together at most 600, practical alone
                    // at most 495, theory alone at most 600. The combined test runs first, so its
                    // message is the one raised when it fails. Example: 300 practical plus 320
                    // theory is 620, reported as 20 minutes over.
                    if (fz_dauer + fl_dauer > 600)
                    {
                        throw new Exception("Die zulässige maximale Arbeitszeit am " + termin.Datum.ToShortDateString() + " wird um "
                            + (fz_dauer + fl_dauer - 600) + " Minuten überschritten!");
                    }
                    if (fl_dauer > 495)
                    {
                        throw new Exception("Die zulässige maximale Arbeitszeit am " + termin.Datum.ToShortDateString() +
                            " für praktische Leistungen wird um "
                            + (fl_dauer - 495) + " Minuten überschritten!");
                    }
                    if (fz_dauer > 600)
                    {
                        throw new Exception("Die zulässige maximale Arbeitszeit am " + termin.Datum.ToShortDateString() +
                            " für theoretische Leistungen wird um "
                            + (fz_dauer - 600) + " Minuten überschritten!");
                    }
                }
                return 1;
            }
            catch (DbEntityValidationException ex)
            {
                // Validation errors from SaveChanges are wrapped in a plain Exception whose
                // message comes from getValidationErrorString, keeping the original as inner
                // exception.
                throw new Exception(getValidationErrorString(ex), ex);
            }
        }

        /// <summary>
        /// Overwrites the stored row with the passed object, then applies the same working-time
        /// limits as terminAnlegen and returns true. Marking it Modified writes every mapped
        /// column, so the object has to carry all values, not just the changed ones. This method
        /// has no end-after-start test.
        /// </summary>
        public bool terminAendern(DatenVertrag.Terminplaner termin)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    if (termin.ZeitVon == null || termin.ZeitBis == null) //Zeiten müssen belegt sein
                    {
                        throw new Exception("Start- und Endzeit des Termins müssen eingetragen sein.");
                    }
                    // The passed object is attached to this context as modified; SaveChanges must
                    // run before the checks so they see the new times.
                    context.Entry(termin).State = EntityState.Modified;
                    context.SaveChanges();
                    // Inside the checks, alteTermin is this updated row, so its new duration is
                    // subtracted once and then counted again by the loop and by myDauer.
                    var fl_dauer = fahrlehrerZeitPruefenPraktisch(termin);
                    var fz_dauer = fahrlehrerZeitPruefenTheorie(termin);
                    if (fz_dauer + fl_dauer > 600)
                    {
                        throw new Exception("Die zulässige maximale Arbeitszeit am " + termin.Datum.ToShortDateString() + " wird um "
                            + (fz_dauer + fl_dauer - 600) + " Minuten überschritten!");
                    }
                    if (fl_dauer > 495)
                    {
                        throw new Exception("Die zulässige maximale Arbeitszeit am " + termin.Datum.ToShortDateString() +
                            " für praktische Leistungen wird um "
                            + (fl_dauer - 495) + " Minuten überschritten!");
                    }
                    if (fz_dauer > 600)
                    {
                        throw new Exception("Die zulässige maximale Arbeitszeit am " + termin.Datum.ToShortDateString() +
                            " für theoretische Leistungen wird um "
                            + (fz_dauer - 600) + " Minuten überschritten!");
                    }
                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }
        /// <summary>
        /// Prüft ob die Zeiten zuviel sind, die ein bestimmter Fahrlehrer bestimmte Termine hat nur praktisch
        /// </summary>
        /// <param name="termin">Nicht abgespeicherter, neuer Termin oder abgespeicherter Termin</param>
        public int fahrlehrerZeitPruefenPraktisch(DatenVertrag.Terminplaner termin)
        {
            // Totals practical minutes, meaning services that are both FahrzeugAbhaengig and
            // ZeitAbhaengig, for this instructor on termin.Datum across Terminplaner and
            // LeistungListe, corrected so this entry counts exactly once with its current times.
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Stored copies of this entry: a LeistungListe record linked by TerminID, or the
                // Terminplaner row itself. SingleOrDefault throws if more than one non-deleted row
                // matches.
                var alteListtermin = context.LeistungListe.SingleOrDefault(x => x.TerminID == termin.TerminID && x.Geloescht == false);
                var alteTermin = context.Terminplaner.SingleOrDefault(x => x.TerminID == termin.TerminID && x.Geloescht == false);
                var alteDifferenz = new TimeSpan(0); //alte Differenz des Termins, der gerade geaendert wurde
                double summeDeltaDauer = 0;
                // Entries without LeistungID return 0; otherwise the Leistung has to exist,
                // because its flags are read without a null check.
                if (termin.LeistungID != null)
                {
                    var leistung = context.Leistung.SingleOrDefault(x => x.LeistungID == termin.LeistungID);
                    if (leistung.FahrzeugAbhaengig && leistung.ZeitAbhaengig) //Temino ist relevant
                    {
                        if (alteTermin != null)
                        {
                            alteDifferenz = alteTermin.ZeitBis.Value - alteTermin.ZeitVon.Value;
                        }
                        // The start value cancels the stored copy that the loops will count again:
                        // a linked LeistungListe record takes precedence and its Dauer is
                        // subtracted, otherwise the stored entry's length, and 0 when the entry is
                        // not in the database. This is applied only when the entry itself is
                        // practical.
                        summeDeltaDauer = alteListtermin == null ?
                        alteTermin == null ? 0 : -alteDifferenz.TotalMinutes : -double.Parse((alteListtermin.Dauer == null ? "0.0" : alteListtermin.Dauer.ToString()));
                    }//Die Summe wird um die unterschieden erhöht bzw erniedriegt
                    // Datum is compared for exact equality, time of day included. Each relevant
                    // entry adds ZeitBis minus ZeitVon, so both times have to be set on it.
                    foreach (var t in context.Terminplaner.Where(x => (x.FahrlehrerID == termin.FahrlehrerID && x.Datum == termin.Datum && x.Geloescht == false && x.Dirty == false)))
                    {
                        var terminLeistung = context.Leistung.SingleOrDefault(x => x.LeistungID == t.LeistungID);
                        if (terminLeistung != null && terminLeistung.FahrzeugAbhaengig && terminLeistung.ZeitAbhaengig) //prüfen ob relevant für diese termine
                        {
                            var dif = t.ZeitBis.Value - t.ZeitVon.Value;
                            summeDeltaDauer = summeDeltaDauer + dif.TotalMinutes;
                        }
                    }
                    foreach (var lt in context.LeistungListe.Where(x => (x.FahrlehrerID == termin.FahrlehrerID && x.Datum == termin.Datum && x.Geloescht == false && x.Dirty == false)))
                    {
                        var eintragLeistung = context.Leistung.SingleOrDefault(x => x.LeistungID == lt.LeistungID);
                        if (eintragLeistung != null && eintragLeistung.FahrzeugAbhaengig && eintragLeistung.ZeitAbhaengig) //prüfen obs relevant ist für summe
                        {
                            // A record with null Dauer adds nothing.
                            summeDeltaDauer = summeDeltaDauer + (lt.Dauer == null ? 0.0 : (double)lt.Dauer);
                        }
                    }
                    // The cast truncates fractional minutes, so 89.5 becomes 89.
                    var erg = (int)summeDeltaDauer;
                    var myDauer = 0;
                    // Example: stored practical entries of 120 and 60 minutes, the 60 one edited
                    // to 90 and saved. The start is -90, the loop adds 120 + 90, and myDauer adds
                    // 90, giving 210. For an entry not yet stored, it is 0 + 120 + 60 + 90 = 270.
                    if (leistung.FahrzeugAbhaengig && leistung.ZeitAbhaengig) //Nicht vergessen, dass die schon genommenen Dauer ja nich in den Datebank stehen
                    {
                        var td = termin.ZeitBis.Value - termin.ZeitVon.Value;
                        myDauer = (int)td.TotalMinutes;
                    }
                    return erg + myDauer;
                }
                else
                {
                    return 0; //Wenn LeistungID null ist, dann ists ein Seminar, die nicht relavant sind
                }
            }
        }

        /// <summary>
        /// Prüft ob die Zeiten zuviel sind, die ein bestimmter Fahrlehrer bestimmte Termine hat nur theoretisch
        /// </summary>
        /// <param name="termin">Nicht abgespeicherter, neuer Termin oder abgespeicherter Termin</param>
        public int fahrlehrerZeitPruefenTheorie(DatenVertrag.Terminplaner termin)
        {
            // Same procedure as fahrlehrerZeitPruefenPraktisch for theory, meaning services that
            // are ZeitAbhaengig but not FahrzeugAbhaengig; services that are not ZeitAbhaengig
            // count in neither method.
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var alteListtermin = context.LeistungListe.SingleOrDefault(x => x.TerminID == termin.TerminID && x.Geloescht == false);
                var alteTermin = context.Terminplaner.SingleOrDefault(x => x.TerminID == termin.TerminID && x.Geloescht == false);
                var alteDifferenz = new TimeSpan(0); //alte Differenz des Termins, der gerade geaendert wurde
                double summeDeltaDauer = 0;
                if (termin.LeistungID != null)
                {
                    var leistung = context.Leistung.SingleOrDefault(x => x.LeistungID == termin.LeistungID);
                    if (!leistung.FahrzeugAbhaengig && leistung.ZeitAbhaengig) //Temino ist relevant
                    {
                        if (alteTermin != null)
                        {
                            alteDifferenz = alteTermin.ZeitBis.Value - alteTermin.ZeitVon.Value;
                        }
                        // Same correction for the stored copy as in the practical check, applied
                        // only when this entry is a theory service.
                        summeDeltaDauer = alteListtermin == null ?
                        alteTermin == null ? 0 : -alteDifferenz.TotalMinutes : -double.Parse((alteListtermin.Dauer == null ? "0.0" : alteListtermin.Dauer.ToString()));
                    }//Die Summe wird um die unterschieden erhöht bzw erniedriegt
                    // Only Terminplaner rows and LeistungListe records are summed; seminars from
                    // the Seminar table never count toward either limit.
                    foreach (var t in context.Terminplaner.Where(x => (x.FahrlehrerID == termin.FahrlehrerID && x.Datum == termin.Datum && x.Geloescht == false && x.Dirty == false)))
                    {
                        var terminLeistung = context.Leistung.SingleOrDefault(x => x.LeistungID == t.LeistungID);
                        if (terminLeistung != null && !terminLeistung.FahrzeugAbhaengig && terminLeistung.ZeitAbhaengig) //prüfen ob relevant für diese termine
                        {
                            var dif = t.ZeitBis.Value - t.ZeitVon.Value;
                            summeDeltaDauer = summeDeltaDauer + dif.TotalMinutes;
                        }
                    }
                    foreach (var lt in context.LeistungListe.Where(x => (x.FahrlehrerID == termin.FahrlehrerID && x.Datum == termin.Datum && x.Geloescht == false && x.Dirty == false)))
                    {
                        var eintragLeistung = context.Leistung.SingleOrDefault(x => x.LeistungID == lt.LeistungID);
                        if (eintragLeistung != null && !eintragLeistung.FahrzeugAbhaengig && eintragLeistung.ZeitAbhaengig) //prüfen obs relevant ist für summe
                        {
                            summeDeltaDauer = summeDeltaDauer + (lt.Dauer == null ? 0.0 : (double)lt.Dauer);
                        }
                    }
                    // Truncated to whole minutes before the entry's own length is added.
                    var erg = (int)summeDeltaDauer;
                    var myDauer = 0;
                    if (!leistung.FahrzeugAbhaengig && leistung.ZeitAbhaengig) //Nicht vergessen, dass die schon genommenen Dauer ja nich in den Datebank stehen
                    {
                        var td = termin.ZeitBis.Value - termin.ZeitVon.Value;
                        myDauer = (int)td.TotalMinutes;
                    }
                    return erg + myDauer;
                }
                else
                {
                    return 0; //Wenn LeistungID null ist, dann ists ein Seminar, die nicht relavant sind
                }
            }
        }

        /// <summary>
        /// Soft delete: it sets Geloescht and keeps the row, so the queries here that filter on
        /// Geloescht hide it while terminDetail still returns it. The result is false when no row
        /// has the ID.
        /// </summary>
        public bool terminLoeschen(int terminID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var termin = context.Terminplaner.SingleOrDefault(e => e.TerminID == terminID);
                if (termin != null)
                {
                    termin.Geloescht = true;
                    context.SaveChanges();
                    return true;
                }
                return false;
            }
        }

        #region Logik für Zeitüberschneidungen bei Terminen

        /// <summary>
        /// Lists the instructor's other stored entries on the same Datum whose times overlap this
        /// one; nothing is saved. The list is empty when ZeitVon or FahrlehrerID is null. Only
        /// Terminplaner rows are compared, not seminars or LeistungListe records.
        /// </summary>
        public List<DatenVertrag.Terminplaner> ZeitueberschneidungenpruefenLehrer(DatenVertrag.Terminplaner termin)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ergebnis = new List<DatenVertrag.Terminplaner>();
                if (termin.ZeitVon != null)
                {
                    // Once ZeitVon is set, ZeitBis must be set too, since .Value is read without a
                    // check; the same holds for every stored entry compared below.
                    var zeitbis = termin.ZeitBis.Value;
                    var zeitvon = termin.ZeitVon.Value;
                    if (termin.FahrlehrerID != null)
                    {
                        // Excluding the same TerminID keeps an edited entry from clashing with its
                        // own stored copy.
                        foreach (var t in context.Terminplaner.Where(e => e.FahrlehrerID == termin.FahrlehrerID
                            && e.Datum == termin.Datum && e.Geloescht == false && e.Dirty == false && e.TerminID != termin.TerminID)) //show only nondeleted datensets in app
                        {
                            var tzbis = t.ZeitBis.Value;
                            var tzvon = t.ZeitVon.Value;
                            // Touching ends do not clash. Example: existing 10:00-11:00 against
                            // new 11:00-12:00 fails all four branches, while existing 10:00-11:00
                            // against new 10:30-12:00 matches the second branch.
                            if ((tzvon <= zeitvon && tzbis >= zeitbis)
                                || (tzvon < zeitvon && tzbis > zeitvon)
                                || (tzvon >= zeitvon && zeitbis > tzvon)
                                || (tzvon >= zeitvon && tzbis <= zeitbis))
                            {
                                ergebnis.Add(t);
                            }
                        }
                    }
                    return ergebnis;
                }
                else
                {
                    return ergebnis;
                }
            }
        }

        /// <summary>
        /// Same overlap rule for the student's other entries on that day, with any instructor;
        /// without SchuelerID or ZeitVon the result is empty.
        /// </summary>
        public List<DatenVertrag.Terminplaner> ZeitueberschneidungenpruefenSchueler(DatenVertrag.Terminplaner termin)
        {
            if (termin.SchuelerID == null)
            {
                return new List<DatenVertrag.Terminplaner>();
            }
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ergebnis = new List<DatenVertrag.Terminplaner>();
                if (termin.ZeitVon != null)
                {
                    var zeitbis = termin.ZeitBis.Value;
                    var zeitvon = termin.ZeitVon.Value;
                    if (termin.SchuelerID != null)
                    {
                        foreach (var t in context.Terminplaner.Where(e => e.SchuelerID == termin.SchuelerID
                            && e.Datum == termin.Datum && e.Geloescht == false && e.Dirty == false && e.TerminID != termin.TerminID))
                        {
                            var tzbis = t.ZeitBis.Value;
                            var tzvon = t.ZeitVon.Value;
                            if ((tzvon <= zeitvon && tzbis >= zeitbis)
                                || (tzvon < zeitvon && tzbis > zeitvon)
                                || (tzvon >= zeitvon && zeitbis > tzvon)
                                || (tzvon >= zeitvon && tzbis <= zeitbis))
                            {
                                ergebnis.Add(t);
                            }
                        }
                    }
                    return ergebnis;
                }
                else
                {
                    return ergebnis;
                }
            }
        }

        /// <summary>
        /// Same overlap rule for the vehicle, listing entries that would double-book it on that
        /// Datum; without FahrzeugID or ZeitVon the result is empty.
        /// </summary>
        public List<DatenVertrag.Terminplaner> ZeitueberschneidungenpruefenFahrzeug(DatenVertrag.Terminplaner termin)
        {
            if (termin.FahrzeugID == null)
            {
                return new List<DatenVertrag.Terminplaner>();
            }
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ergebnis = new List<DatenVertrag.Terminplaner>();
                if (termin.ZeitVon != null)
                {
                    var zeitbis = termin.ZeitBis.Value;
                    var zeitvon = termin.ZeitVon.Value;
                    if (termin.FahrzeugID != null)
                    {
                        foreach (var t in context.Terminplaner.Where(e => e.FahrzeugID == termin.FahrzeugID
                            && e.Datum == termin.Datum && e.Geloescht == false && e.Dirty == false && e.TerminID != termin.TerminID))
                        {
                            var tzbis = t.ZeitBis.Value;
                            var tzvon = t.ZeitVon.Value;
                            if ((tzvon <= zeitvon && tzbis >= zeitbis)
                                || (tzvon < zeitvon && tzbis > zeitvon)
                                || (tzvon >= zeitvon && zeitbis > tzvon)
                                || (tzvon >= zeitvon && tzbis <= zeitbis))
                            {
                                ergebnis.Add(t);
                            }
                        }
                    }
                    return ergebnis;
                }
                else
                {
                    return ergebnis;
                }
            }
        }
        #endregion

    }
}
