/*
 * Records, lists, edits and checks the service entries (LeistungListe rows) of a driving school.
 * Each public method opens its own FahrschulContext, does its work and disposes it, so no tracked
 * entities are shared between calls. Creating (anlegen) and editing (aendern) add a signature and
 * a ledger booking where needed and save. Only after saving do they run the two daily-minute sums
 * for the instructor, so an over-limit exception is thrown after the row is already stored. The
 * remaining methods serve the overview table, input validation, checks for duplicates and time
 * overlaps, and monthly wage and hour figures.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Anpassen;
using lorleRix.Logik.Helper;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;


namespace lorleRix.Logik.Leistungserfassung
{
    /// <summary>
    /// Service logic for entries of the service list. The inherited Benutzername and Fahrschule
    /// open every context, and Benutzer is handed to the signature helper.
    /// </summary>
    public class Leistungserfassung : LogikBase {

        #region Konstruktoren

            /// <summary>
            /// Standard-Konstruktor
            /// </summary>
            public Leistungserfassung (String benutzerName)
            : base (benutzerName)
            {
            }
        #endregion


        /// <summary>
        /// Builds one page of the overview table as string arrays, the form Ajax DataTables works
        /// with. Deleted and dirty rows are always excluded, and every filter left null is skipped.
        /// Counting, sorting and paging all run as SQL on the same filtered query. Only after the
        /// page is loaded are its values formatted in memory.
        /// </summary>
        public String[][] GetUebersicht (int start, int length,
            int sortColumn, string sortDir,
            out int filtered, out int total,
            DateTime? zeitraumVon, DateTime? zeitraumBis,
            int? schuelerID, int? fahrlehrerID, int? fahrzeugID)
        {
            using (FahrschulContext ctx = new FahrschulContext(Benutzername, Fahrschule))
            {
                var query = ctx.LeistungListe.Where(x =>
                    (!x.Geloescht) && (!x.Dirty) &&

                    (!zeitraumVon.HasValue || x.Datum >= zeitraumVon.Value) &&
                    (!zeitraumBis.HasValue || x.Datum <= zeitraumBis.Value) &&
                    (!schuelerID.HasValue || x.SchuelerID == schuelerID.Value) &&
                    (!fahrlehrerID.HasValue || x.FahrlehrerID == fahrlehrerID.Value) &&
                    (!fahrzeugID.HasValue || x.FahrzeugID == fahrzeugID.Value));

                // total counts the rows that pass every filter, before paging.
                total = query.Count();
                // Maps the table column index to a sort path for the string-based OrderBy
                // overloads. Index 0 is the invoice-marker column and sorts by Datum like index 1.
                // An index outside 0..12 throws IndexOutOfRangeException.
                var orderBy = (new String[] {
                "Datum",
                "Datum",
                "Anfangszeit",
                "Dauer",
                "Leistung.LeistungName",
                "Schueler.Name",
                "Fahrlehrer.Name",
                "Klasse.KlassenBezeichnung",
                "Fahrzeug.Bezeichnung",
                "Preis",
                "Lohn",
                "Bestanden",
                "Pruefer.Name" })[sortColumn];

                // Only the exact text "asc" sorts ascending; any other sortDir value, including
                // null, sorts descending.
                var orderedQuery = sortDir == "asc" ?
                   query.OrderBy(orderBy) :
                   query.OrderByDescending(orderBy);

                // Entries of the same day are ordered by start time in the same direction. For
                // example, 08:00 comes before 10:30 on that date when sorting ascending.
                if (orderBy == "Datum")
                {
                    orderedQuery = sortDir == "asc" ?
                        orderedQuery.ThenBy("Anfangszeit") :
                        orderedQuery.ThenByDescending("Anfangszeit");
                }

                filtered = orderedQuery.Count();
                // Skip and Take come after the ordering because LINQ to Entities only pages an
                // ordered query.
                var filteredResultsQuery = orderedQuery
                    .Skip(start).Take(length);

                // The anonymous projection is translated to SQL, and the null checks on navigation
                // properties keep rows without a student, instructor, class, vehicle or examiner.
                // ToList ends the database part. Calls such as ToShortDateString and ToString("c")
                // then run in memory, because they can't be translated. Each row becomes 14
                // strings in display order, with the row ID last.
                var result = filteredResultsQuery.Select(
                    x => new
                    {
                        x.LeistungListeID,
                        Rechnung = x.RechnungID.HasValue ? "X" : "",
                        x.Datum,
                        x.Anfangszeit,
                        x.Dauer,
                        x.Leistung.LeistungNr,
                        x.Leistung.LeistungName,
                        Pruefung = x.Leistung.Praxispruefung || x.Leistung.Theoriepruefung,
                        x.SchuelerID,
                        sNr = x.Schueler != null ? x.Schueler.SchuelerNr : "",
                        sName = x.Schueler != null ? x.Schueler.Name + ", " + x.Schueler.Vorname : null,
                        x.FahrlehrerID,
                        fNr = x.Fahrlehrer != null ? x.Fahrlehrer.FahrlehrerNr : 0,
                        fName = x.Fahrlehrer != null ? x.Fahrlehrer.Name + ", " + x.Fahrlehrer.Vorname : "",
                        kBezeichnung = x.Klasse != null ? x.Klasse.KlassenBezeichnung : "",
                        fzBezeichnung = x.Fahrzeug != null ? x.Fahrzeug.Bezeichnung : "",
                        x.Preis,
                        x.Lohn,
                        x.Bestanden,
                        pName = x.Pruefer != null ? x.Pruefer.Name + ", " + x.Pruefer.Vorname : ""

                    }
                 ).ToList().Select
                 (
                    // string ... weil Ajax-Datatables mit string-Werten umgeht
                    e => new String[]
                    {
                        e.Rechnung,
                        e.Datum.ToShortDateString(),
                        e.Anfangszeit.HasValue ? e.Anfangszeit.Value.ToString(@"h\:mm") : "",
                        e.Dauer.HasValue ? e.Dauer.ToString() : "",
                        e.LeistungNr.ToString() + " - " + e.LeistungName,
                        e.SchuelerID.HasValue ? e.sNr + " - " + e.sName : "",
                        e.FahrlehrerID.HasValue ? e.fNr + " - " + e.fName : "",
                        e.kBezeichnung,
                        e.fzBezeichnung,
                        e.Preis.HasValue ? e.Preis.Value.ToString("c") : "",
                        e.Lohn.HasValue ? e.Lohn.Value.ToString("c") : "",
                        (e.Pruefung ? (e.Bestanden.HasValue ? (e.Bestanden.Value ? "Ja" : "Nein") : "?") : ""),
                        e.pName,
                        e.LeistungListeID.ToString()
                    }).ToArray();

                return result;
            }
        }


        #region Buchungen

            /// <summary>
            /// Creates the ledger booking for a paid entry and links it to the entry. The caller
            /// saves both together. BezahltMit must have a value, or .Value throws
            /// InvalidOperationException. Leistung and MwSt are loaded explicitly because the entry
            /// may be new or attached from outside, with those references not yet filled in.
            /// </summary>
            private void AddBuchung (FahrschulContext fc, LeistungListe l) {
                // The settings decide the debit account for the payment type and whether VAT is
                // split out.
                DatenVertrag.Anpassen anpassen = Anpassen.Anpassen.Get(fc);
                fc.Entry(l).Reference("Leistung").Load();
                fc.Entry(l).Reference("MwSt").Load();

                // The booking date is the payment date when one is set, and otherwise the service
                // date. The full price goes to debit on the account for the payment type.
                Buchung b = new Buchung {
                    Datum = l.BezahltAm ?? l.Datum,
                    EingabeDatum = DateTime.Now,
                    Vorgang = Vorgang.Privatentnahme,
                    SchuelerID = l.SchuelerID,
                    FahrlehrerID = l.FahrlehrerID,
                    Beschreibung = l.Leistung.LeistungName,
                    Zahlungsart = l.BezahltMit,
                    SollKontoID = Logik.Anpassen.Anpassen.GetKontoFuerZahlungsart(anpassen, l.BezahltMit.Value),
                    SollBetrag = l.Preis,
                };
                // With taxation on, the credit side is split into a net part on the service's
                // revenue account and a VAT part on the VAT account of the chosen rate. Both parts
                // come from the price and MwStSatz. A missing price counts as 0.
                if( anpassen.IstBesteuerung) {
                    b.MwStID = l.MwStID;
                    b.HabenKontoID = l.Leistung.ErloesKontoID;
                    b.HabenBetrag = Logik.Rechnungswesen.Rechnungswesen.berechneNettoAnteil(l.Preis.GetValueOrDefault(), l.MwSt.MwStSatz);
                    b.UstKontoID = l.MwSt.UstKontoID;
                    b.UstBetrag = Rechnungswesen.Rechnungswesen.berechneMwStAnteil(l.Preis.GetValueOrDefault(), l.MwSt.MwStSatz);
                } else {
                    // Without taxation, the whole price is credited to the configured receivables
                    // account.
                    b.HabenKontoID = anpassen.ForderungsKontoID;
                    b.HabenBetrag = l.Preis;
                }
                // A booking for a dirty entry starts out deleted. setClean clears that flag again
                // when the entry is confirmed.
                b.Geloescht = l.Dirty;

                fc.Buchung.Add(b);
                l.Buchung = b;
            }

        #endregion

            /// <summary>
            /// Loads every related record of the entry before building its signature from the
            /// Base64 image. The signature helper can then read the entry's full content.
            /// UnterschriftBase64 must be valid Base64, or Convert throws FormatException.
            /// </summary>
            private void AddUnterschrift (FahrschulContext fc, LeistungListe leistung) {
                fc.Entry(leistung).Reference(x => x.Leistung).Load();
                fc.Entry(leistung).Reference(x => x.Klasse).Load();
                fc.Entry(leistung).Reference(x => x.Fahrzeug).Load();
                fc.Entry(leistung).Reference(x => x.Schueler).Load();
                fc.Entry(leistung).Reference(x => x.Fahrlehrer).Load();
                fc.Entry(leistung).Reference(x => x.Pruefer).Load();

                var uLL = new Unterschrift.UnterschriftLeistungListe(Benutzer);
                byte[] p = Convert.FromBase64String(leistung.UnterschriftBase64);
                // Builds the signature object from the decoded bytes and the loaded entry. It is
                // checked against the same entry straight away, and a failed check stops the save
                // with an exception.
                leistung.Unterschrift = uLL.GetUnterschrift(p, leistung);
                if (!uLL.VerifyUnterschrift(leistung.Unterschrift, leistung)) {
                    throw new Exception("BUG");
                }
            }

        /// <summary>
        /// Turns a dirty entry into a normal one and restores its booking from deleted. Single
        /// throws when the ID doesn't exist. An entry that is already clean returns without saving
        /// anything.
        /// </summary>
        public void setClean(int id) {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule)) {
                var e = fc.LeistungListe.Include("Buchung").Include("Fahrtenbuch").Single(x => x.LeistungListeID == id);
                if (!e.Dirty) {
                    return;
                }
                if (e.Buchung != null) {
                    e.Buchung.Geloescht = false;
                }
                e.Dirty = false;
                fc.SaveChanges();
            }
        }
        /// <summary>
        /// Adds a new entry together with its signature, booking and new logbook entry, and saves
        /// it. It then checks the instructor's minutes for that day and returns true, or throws a
        /// German message if a limit is exceeded. The limit checks read the saved data, so they
        /// must come after SaveChanges.
        /// </summary>
        public bool anlegen(LeistungListe leistung)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                fc.LeistungListe.Add(leistung);
                if (!String.IsNullOrEmpty(leistung.UnterschriftBase64)) {
                    AddUnterschrift(fc, leistung);
                }
               // A PrueferID of 0 is stored as null, so no examiner is linked.
               if(leistung.PrueferID == 0) {
                    leistung.PrueferID = null;
                }

                // A booking is created only for entries already marked as paid, which requires
                // BezahltMit (see AddBuchung).
                if (leistung.Bezahlt) {
                    AddBuchung(fc, leistung);
                }

                if (leistung.Fahrtenbuch != null) {
                    // A logbook entry with ID 0 is new and inherits the entry's Dirty flag, so
                    // both become visible together.
                    if (leistung.Fahrtenbuch.FahrtenbuchID == 0) {
                        leistung.Fahrtenbuch.Dirty = leistung.Dirty;
                    }
                }

                aendernSchuelerAusbildung(fc, leistung);

                fc.SaveChanges();

                // Both sums include this entry's own duration in its category (see the two methods
                // below).
                int praktischeMinuten = fahrlehrerZeitPruefenPraktisch(leistung);
                int theoretischeMinuten = fahrlehrerZeitPruefenTheorie(leistung);

                // Combined limit of 600 minutes. For example, 480 practical plus 150 theoretical
                // minutes give 630, which throws with "um 30 Minuten überschritten".
                if (theoretischeMinuten + praktischeMinuten > 10 * 60)
                {
                    throw new Exception("Die zulässige maximale Arbeitszeit am " + leistung.Datum.ToShortDateString() + " wird um " + ((theoretischeMinuten + praktischeMinuten) - (10 * 60)) + " Minuten überschritten!");
                }

                // Practical limit of 8 h 15 min = 495 minutes. 500 practical minutes exceed it by
                // 5.
                if (praktischeMinuten > 8 * 60 + 15)
                {
                    throw new Exception("Die zulässige maximale Arbeitszeit am " + leistung.Datum.ToShortDateString() + " für praktische Leistungen wird um " + (praktischeMinuten - (8 * 60 + 15)) + " Minuten überschritten!");
                }

                // Theoretical limit of 600 minutes. It is tested after the combined limit, which
                // already catches any theory total above 600, since practical minutes are never
                // below 0 here.
                if (theoretischeMinuten > 10 * 60)
                {
                    throw new Exception("Die zulässige maximale Arbeitszeit am " + leistung.Datum.ToShortDateString() + " für theoretische Leistungen wird um " + (theoretischeMinuten - (10 * 60)) + " Minuten überschritten!");

                }

                return true;
            }
        }
        private bool aendernSchuelerAusbildung(FahrschulContext fc, LeistungListe leistung) {
            return false;
        }

        /// <summary>
        /// Saves an edited entry, given as a whole object, over the stored one. It guards signed,
        /// paid and invoiced entries. It fixes up the logbook and appointment entries, updates the
        /// previous student when the student changes, and then runs the same daily limit checks as
        /// anlegen.
        /// </summary>
        public bool aendern(LeistungListe leistung)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Single throws when the entry no longer exists. The previous values are read
                // before anything is overwritten.
                LeistungListe old = fc.LeistungListe.Single(l => l.LeistungListeID == leistung.LeistungListeID);
                int? altSchuelerID = old.SchuelerID;
                int? neuSchuelerID = leistung.SchuelerID;


                // The loaded copy must be detached before the incoming object with the same key is
                // attached as Modified. Entity Framework does not track two instances with one
                // key.
                fc.Entry(old).State = EntityState.Detached;

                fc.Entry(leistung).State = EntityState.Modified;
                // A signed entry that is not being deleted may only change in fields outside this
                // list. When every listed field matches, only the signature was added, and the
                // stored signature ID and image are carried over. Any difference throws. The
                // logbook comparison applies only when the old entry has a logbook entry, and then
                // requires both IDs to be null or equal.
                if (old.UnterschriftID.HasValue && !leistung.Geloescht) {
                    if (old.Anfangszeit == leistung.Anfangszeit &&
                        old.Bezahlt == leistung.Bezahlt &&
                        old.Buchung == leistung.Buchung &&
                        old.Datum == leistung.Datum &&
                        old.Dauer == leistung.Dauer &&
                        old.FahrlehrerID == leistung.FahrlehrerID &&
                        (old.HatFahrtenbucheintrag ? (!old.FahrtenbuchID.HasValue && !leistung.FahrtenbuchID.HasValue || old.FahrtenbuchID == leistung.FahrtenbuchID) : true) &&
                        old.KlasseID == leistung.KlasseID &&
                        old.LeistungID == leistung.LeistungID &&
                        old.LeistungListeID == leistung.LeistungListeID &&
                        old.Lohn == leistung.Lohn &&
                        old.MwStID == leistung.MwStID &&
                        old.SchuelerID == leistung.SchuelerID) {
                        // nur Unterschrift wurde hinzugefügt
                    } else {
                        throw new Exception("Die Leistung kann nicht bearbeitet werden, da sie unterschrieben wurde.");
                    }
                    leistung.UnterschriftID = old.UnterschriftID;
                    leistung.UnterschriftBase64 = old.UnterschriftBase64;
                }

                // After the copy above, a signed entry always has image text here, so its
                // signature object is rebuilt against the edited values.
                if (!String.IsNullOrEmpty(leistung.UnterschriftBase64)) {
                    AddUnterschrift(fc, leistung);
                }



                if (leistung.PrueferID == 0)
                {
                    leistung.PrueferID = null;
                }

                // Once paid, the payment fields are fixed to their stored values and no second
                // booking is made. Only a change from unpaid to paid creates a booking.
                if (old.Bezahlt) {
                    leistung.Bezahlt = old.Bezahlt;
                    leistung.BezahltAm = old.BezahltAm;
                    leistung.BezahltMit = old.BezahltMit;
                } else if (leistung.Bezahlt) {
                    AddBuchung(fc, leistung);
                }
          
                // An invoiced entry keeps its invoice link and may not change price or VAT rate.
                // If it tried to, the edit is refused before anything is saved.
                if (old.RechnungID.HasValue) {
                    if (old.Preis != leistung.Preis ||
                        old.MwStID != leistung.MwStID) {
                        throw new Exception("Die Leistung kann nicht bearbeitet werden, da sie bereits abgerechnet wurde.");
                    } else {
                        leistung.RechnungID = old.RechnungID;
                    }
                }
                // An ID of 0 marks a new logbook entry or appointment to insert, and any other ID
                // marks an existing row to update.
                if (leistung.Fahrtenbuch != null) {
                    if (leistung.Fahrtenbuch.FahrtenbuchID == 0) {
                        fc.Entry(leistung.Fahrtenbuch).State = EntityState.Added;
                    } else {
                        fc.Entry(leistung.Fahrtenbuch).State = EntityState.Modified;
                    }
                }

                if (leistung.Termin != null) {
                    if (leistung.Termin.TerminID == 0) {
                        fc.Entry(leistung.Termin).State = EntityState.Added;
                    } else {
                        fc.Entry(leistung.Termin).State = EntityState.Modified;
                    }
                }

                if (neuSchuelerID.HasValue) {
                    aendernSchuelerAusbildung(fc, leistung);
                }

                // When the student was removed or replaced, the previous student's remaining clean
                // entries are processed in date order. If none remain and the student still exists
                // undeleted, that student's status falls back to Angemeldet.
                if (altSchuelerID.HasValue) {

                    if (!neuSchuelerID.HasValue || neuSchuelerID != altSchuelerID) {

                        var s = fc.Schueler.SingleOrDefault(x => x.SchuelerID == altSchuelerID && x.Geloescht == false);

                        var leistungen = fc.LeistungListe.Where(x => x.SchuelerID == altSchuelerID &&
                                                                x.Geloescht == false && x.Dirty == false)
                                                         .OrderBy(x => x.Datum).ToList();

                        if (leistungen != null && leistungen.Any()) {
                            foreach (var item in leistungen) {
                                aendernSchuelerAusbildung(fc, item);
                            }
                        } else if (s != null) {
                            s.Ausbildungsstatus = Ausbildungsstatus.Angemeldet;
                            fc.Entry(s).State = EntityState.Modified;
                        }
                    }
                }

                // The limit checks below read the saved state, so they must follow this save. An
                // exception therefore leaves the edit stored.
                fc.SaveChanges();

                int praktischeMinuten = fahrlehrerZeitPruefenPraktisch(leistung);
                int theoretischeMinuten = fahrlehrerZeitPruefenTheorie(leistung);

                if (theoretischeMinuten + praktischeMinuten > 10 * 60)
                {
                    throw new Exception("Die zulässige maximale Arbeitszeit am " + leistung.Datum.ToShortDateString() + " wird um " + ((theoretischeMinuten + praktischeMinuten) - (10 * 60)) + " Minuten überschritten!");
                }

                if (praktischeMinuten > 8 * 60 + 15)
                {
                    throw new Exception("Die zulässige maximale Arbeitszeit am " + leistung.Datum.ToShortDateString() + " für praktische Leistungen wird um " + (praktischeMinuten - (8 * 60 + 15)) + " Minuten überschritten!");

                }

                if (theoretischeMinuten > 10 * 60)
                {
                    throw new Exception("Die zulässige maximale Arbeitszeit am " + leistung.Datum.ToShortDateString() + " für theoretische Leistungen wird um " + (theoretischeMinuten - (10 * 60)) + " Minuten überschritten!");

                }

                return true;
            }
        }

        /// <summary>
        /// Returns the instructor's practical minutes, from vehicle- and time-dependent services,
        /// on the entry's date, counting the entry with its new duration. It sums planner
        /// appointments and clean recorded entries of that instructor and date. It expects the
        /// entry's LeistungID to exist and planner appointments of that kind to have ZeitVon and
        /// ZeitBis.
        /// </summary>
        public int fahrlehrerZeitPruefenPraktisch(LeistungListe leistung)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                double dauerInMinuten = 0.0;

                // The stored version of this entry, if it was already saved; its stored Dauer is
                // subtracted below.
                var zuVeraenderndesListenItem = fc.LeistungListe.SingleOrDefault(x => x.LeistungListeID == leistung.LeistungListeID && x.Geloescht == false);
                var zuVeraenderndesTerminItem = fc.Terminplaner.SingleOrDefault(x => x.TerminID == leistung.TerminID && x.Geloescht == false && x.Dirty == false);

                TimeSpan zeitSummeTerminZuVeraendernd = new TimeSpan(0);

                var zuVeraenderndeLeistung = fc.Leistung.SingleOrDefault(x => x.LeistungID == leistung.LeistungID);

                // For an entry not yet stored, the length of its linked appointment is used
                // instead, since that appointment is also counted in the planner loop.
                if (zuVeraenderndeLeistung.FahrzeugAbhaengig && zuVeraenderndeLeistung.ZeitAbhaengig && (zuVeraenderndesTerminItem != null))
                {
                    zeitSummeTerminZuVeraendernd = zuVeraenderndesTerminItem.ZeitBis.Value - zuVeraenderndesTerminItem.ZeitVon.Value;
                }

                // Starts the sum negative by the stored duration, or by the appointment length
                // when nothing is stored, because the loops below count it once more. For a
                // practical entry stored with 90 minutes beside 300 other minutes: −90 + 390 + 90
                // = 390. The entry counts once, with its new Dauer added at the end.
                dauerInMinuten = -(zuVeraenderndesListenItem == null ? (zuVeraenderndesTerminItem == null ? 0 : zeitSummeTerminZuVeraendernd.TotalMinutes) : double.Parse((zuVeraenderndesListenItem.Dauer == null ? "0.0" : "" + zuVeraenderndesListenItem.Dauer)));

                foreach (DatenVertrag.Terminplaner term in fc.Terminplaner.Where(x => x.FahrlehrerID == leistung.FahrlehrerID && x.Datum == leistung.Datum && x.Geloescht == false && x.Dirty == false))
                {
                    // Appointments whose service no longer exists are skipped.
                    var leistungsart = fc.Leistung.SingleOrDefault(x => x.LeistungID == term.LeistungID);
                    if (leistungsart != null && leistungsart.FahrzeugAbhaengig && leistungsart.ZeitAbhaengig)
                    {
                        TimeSpan dauerDesTerminplaners = term.ZeitBis.Value - term.ZeitVon.Value;

                        dauerInMinuten = dauerInMinuten + dauerDesTerminplaners.TotalMinutes;
                    }
                }

                foreach (LeistungListe item in fc.LeistungListe.Where(x => x.FahrlehrerID == leistung.FahrlehrerID && x.Datum == leistung.Datum && x.Geloescht == false && x.Dirty == false))
                {
                    // Every recorded entry must refer to an existing service, as leistungsart is
                    // used without a null check.
                    var leistungsart = fc.Leistung.SingleOrDefault(x => x.LeistungID == item.LeistungID);

                    if (leistungsart.FahrzeugAbhaengig && leistungsart.ZeitAbhaengig)
                    {
                        dauerInMinuten = dauerInMinuten + (item.Dauer == null ? 0 : item.Dauer.Value);
                    }
                }

                // Adds the entry's own new duration only when its service is practical, and
                // truncates the sum to whole minutes.
                return (int)dauerInMinuten + ((zuVeraenderndeLeistung.FahrzeugAbhaengig && zuVeraenderndeLeistung.ZeitAbhaengig) ? (leistung.Dauer == null ? 0 : leistung.Dauer.Value) : 0);

            }


        }

        /// <summary>
        /// Works like the practical sum, but for time-dependent services without a vehicle. Here
        /// the stored duration is subtracted only when the entry itself is of that kind. For a
        /// theory entry stored with 45 minutes beside 200 other minutes: −45 + 245 + 45 = 245.
        /// </summary>
        public int fahrlehrerZeitPruefenTheorie(LeistungListe leistung)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                double dauerInMinuten = 0.0;

                var zuVeraenderndeLeistung = fc.Leistung.SingleOrDefault(x => x.LeistungID == leistung.LeistungID);

                if (!zuVeraenderndeLeistung.FahrzeugAbhaengig && zuVeraenderndeLeistung.ZeitAbhaengig)
                {
                    // Unlike the practical sum, this lookup also finds an entry already marked
                    // deleted.
                    var zuVeraenderndesListenItem = fc.LeistungListe.SingleOrDefault(x => x.LeistungListeID == leistung.LeistungListeID);
                    dauerInMinuten = -(zuVeraenderndesListenItem == null ? 0 : double.Parse((zuVeraenderndesListenItem.Dauer == null ? "0.0" : "" + zuVeraenderndesListenItem.Dauer)));
                }

                foreach (DatenVertrag.Terminplaner term in fc.Terminplaner.Where(x => x.FahrlehrerID == leistung.FahrlehrerID && x.Datum == leistung.Datum && x.Geloescht == false && x.Dirty == false))
                {
                    var leistungsart = fc.Leistung.SingleOrDefault(x => x.LeistungID == term.LeistungID);
                    if (leistungsart != null && !leistungsart.FahrzeugAbhaengig && leistungsart.ZeitAbhaengig)
                    {
                        TimeSpan dauerDesTerminplaners = term.ZeitBis.Value - term.ZeitVon.Value;

                        dauerInMinuten = dauerInMinuten + dauerDesTerminplaners.TotalMinutes;
                    }
                }

                foreach (LeistungListe item in fc.LeistungListe.Where(x => x.FahrlehrerID == leistung.FahrlehrerID && x.Datum == leistung.Datum && x.Geloescht == false && x.Dirty == false))
                {
                    var leistungsart = fc.Leistung.SingleOrDefault(x => x.LeistungID == item.LeistungID);

                    if (!leistungsart.FahrzeugAbhaengig && leistungsart.ZeitAbhaengig)
                    {
                        dauerInMinuten = dauerInMinuten + (item.Dauer == null ? 0 : item.Dauer.Value);
                    }
                }

                return (int)dauerInMinuten + ((!zuVeraenderndeLeistung.FahrzeugAbhaengig && zuVeraenderndeLeistung.ZeitAbhaengig) ? (leistung.Dauer == null ? 0 : leistung.Dauer.Value) : 0);

            }
        }

        /// <summary>
        /// Checks the required fields for the chosen service in a fixed order and throws the German
        /// message of the first check that fails. Most checks treat only the value 0 as nothing
        /// selected, so a null ID passes them. LeistungID must refer to an existing service, or
        /// Single throws.
        /// </summary>
        public void validateInput(LeistungListe leistungListe)
        {
            if (!leistungListe.LeistungID.HasValue)
            {
                throw new Exception("Bitte wählen Sie eine Leistung aus!");
            }

            if (leistungListe.MwStID == 0)
            {
                throw new Exception("Bitte wählen Sie die MwSt aus!");
            }

            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var abfrage = fc.Leistung.Single(l => l.LeistungID == leistungListe.LeistungID);
                // Services tied to a student also need a price.
                if (abfrage.SchuelerAbhaengig)
                {
                    if (leistungListe.SchuelerID == 0)
                    {
                        throw new Exception("Bitte wählen Sie einen Schüler aus, für den die Leistung gebucht werden soll!");
                    }

                    if (!leistungListe.Preis.HasValue)
                    {
                        throw new Exception("Bitte geben Sie einen Preis an!");
                    }
                }

                if (abfrage.KlassenBezogen || abfrage.DoppelklassenBezogen)
                {
                    if (leistungListe.KlasseID == 0)
                    {
                        throw new Exception("Bitte wählen Sie eine Klasse aus!");
                    }
                }

                if (abfrage.Ist_Anhaengerabhaengig)
                {
                    if (leistungListe.AnhaengerID == 0)
                    {
                        throw new Exception("Bitte wählen Sie einen Anhänger aus!");
                    }
                }

                // Time-dependent services need both start time and duration. The overlap check and
                // the minute sums rely on them.
                if (abfrage.ZeitAbhaengig)
                {
                    if ((!leistungListe.Anfangszeit.HasValue) || (!leistungListe.Dauer.HasValue))
                    {
                        throw new Exception("Bitte geben Sie Anfangszeit und Dauer an!");
                    }
                }

                if (abfrage.FahrzeugAbhaengig)
                {
                    if (leistungListe.FahrzeugID == 0)
                    {
                        throw new Exception("Bitte wählen Sie ein Fahrzeug aus!");
                    }
                }

                if (abfrage.LehrerAbhaengig)
                {
                    if (leistungListe.FahrlehrerID == 0)
                    {
                        throw new Exception("Bitte wählen Sie einen Fahrlehrer aus!");
                    }
                }
            }
        }
        /// <summary>
        /// Loads one entry with its logbook entry and sets HatFahrtenbucheintrag, which aendern
        /// reads when it compares a signed entry. Single throws when the ID doesn't exist.
        /// </summary>
        public LeistungListe detail(int id)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var result = fc.LeistungListe.Include("Fahrtenbuch").Single(e => e.LeistungListeID == id);
                result.HatFahrtenbucheintrag = result.Fahrtenbuch != null;
                return result;
            }
        }

        /// <summary>
        /// Marks the entry as deleted instead of removing the row. An invoiced entry can't be
        /// deleted. Its booking is left as it is.
        /// </summary>
        public void loeschen(int id)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var result = fc.LeistungListe.Single(e => e.LeistungListeID == id);
                if(result.RechnungID.HasValue) {
                    throw new Exception("Bereits abgerechnete Leistungen können nicht gelöscht werden.");
                }
                result.Geloescht = true;
                fc.SaveChanges();
            }
        }

        /// <summary>
        /// For a service of the standard kind Grundlage, returns the student's other undeleted
        /// entries of that same kind, excluding this entry by ID. For any other service it returns
        /// an empty list. The service must exist, or Single throws.
        /// </summary>
        public List<LeistungListe> DoppeltenGrundbetragpruefen(LeistungListe leistungsliste)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {

                var laufendeLeistung = fc.Leistung.Single(l => l.LeistungID == leistungsliste.LeistungID);

                if (laufendeLeistung.Ist_Standardleistung)
                {
                    if (laufendeLeistung.Standardleistung == StandardLeistung.Grundlage)
                    {
                        return fc.LeistungListe.Include("Leistung")
                            .Where(l => l.LeistungListeID != leistungsliste.LeistungListeID && l.Geloescht == false && l.SchuelerID == leistungsliste.SchuelerID && l.Leistung.Ist_Standardleistung == true && l.Leistung.Standardleistung == StandardLeistung.Grundlage)
                            .ToList();
                    }
                }
            }
            return new List<LeistungListe>();
        }

        /// <summary>
        /// Finds entries of the same student on the same date with the same standard service and
        /// the same class. Services that are not standard, or are missing, give an empty list.
        /// </summary>
        public List<LeistungListe> Doppelbuchungpruefen(LeistungListe leistungsliste)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {

                var doppelte = new List<LeistungListe>();

                int leistungID = leistungsliste.LeistungID.GetValueOrDefault();
                // −1 marks a missing class, so an entry without a class only matches stored
                // entries without a class.
                int klasseID = leistungsliste.KlasseID.HasValue ? leistungsliste.KlasseID.GetValueOrDefault() : -1;

                var laufendeLeistung = fc.Leistung.SingleOrDefault(l => l.LeistungID == leistungID);

                if (laufendeLeistung != null && laufendeLeistung.Ist_Standardleistung)
                {
                    // Only the standard kinds listed go on to the search. Any kind not listed,
                    // such as Lehrstunde, reaches default and returns the empty list.
                    switch (laufendeLeistung.Standardleistung)
                    {
                        case StandardLeistung.Grundlage:
                            break;
                        case StandardLeistung.Ausbildungsunterlagen:
                            break;
                        case StandardLeistung.Theoriestunde:
                            break;
                        case StandardLeistung.Kontrollfahrt:
                            break;
                        case StandardLeistung.Alkoholfahrt:
                            break;
                        case StandardLeistung.Grundbetrag:
                            break;
                        case StandardLeistung.Weiterbildung:
                            break;
                        case StandardLeistung.Weiterbildungspunkte:
                            break;
                        case StandardLeistung.VordringlicherArbeitsbedarf:
                            break;
                        case StandardLeistung.Glaeserne_LE:
                            break;
                        case StandardLeistung.Langzeitfahrt:
                            break;
                        case StandardLeistung.Einzelfahrschule:
                            break;
                        case StandardLeistung.Theoriepr_fung:
                            break;
                        case StandardLeistung.Pr_fungsfahrt:
                            break;
                        case StandardLeistung.Sonderfahrt:
                            break;
                        case StandardLeistung.Nachschulung:
                            break;
                        case StandardLeistung.ADFC:
                            break;
                        case StandardLeistung.Anhaenger_Klasse_BE:
                            break;
                        case StandardLeistung.Anhaenger_Klasse_A_75ccm:
                            break;
                        case StandardLeistung.Anhaenger_Klasse_T_30kmh:
                            break;
                        case StandardLeistung.Anhaenger_Klasse_L:
                            break;
                        case StandardLeistung.Fahrpr_fung:
                            break;
                        case StandardLeistung.Pr_fungsnebenkosten:
                            break;
                        case StandardLeistung.Benutzerdefiniert:
                            break;
                        case StandardLeistung.EcoDri:
                            break;
                        default:
                            return doppelte;
                    }

                    doppelte.AddRange(fc.LeistungListe.Include("Leistung")
                        .Where(l =>
                            l.SchuelerID == leistungsliste.SchuelerID &&
                            l.Leistung.Ist_Standardleistung == true &&
                            l.Leistung.Standardleistung == laufendeLeistung.Standardleistung &&
                            l.Geloescht == false &&
                            l.Datum == leistungsliste.Datum &&
                            ((l.KlasseID == null && klasseID == -1) ||
                                l.KlasseID != null && l.KlasseID == klasseID)
                            ).ToList());
                }

                return doppelte;

            }
        }

        /// <summary>
        /// Collects entries on the same date whose time span overlaps the entry's span. It checks
        /// three groups in turn: same instructor, same vehicle, same student. A row that matches
        /// more than one group is added once for each. An entry without a start time gives an empty
        /// list. With a start time, Dauer must be set, or .Value throws.
        /// </summary>
        public List<LeistungListe> Zeitueberschneidungenpruefen(LeistungListe leistung)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var total = new List<LeistungListe>();

                if (leistung.Anfangszeit != null)
                {
                    TimeSpan tsNeueVon = leistung.Anfangszeit.Value;
                    // The span ends at start plus duration. For example, 09:00 and 60 minutes give
                    // 09:00–10:00.
                    TimeSpan tsNeueBis = leistung.Anfangszeit.Value + TimeSpan.FromMinutes(leistung.Dauer.Value);

                    if (leistung.FahrlehrerID != null)
                    {
                        foreach (var item in fc.LeistungListe.Include("Leistung")
                            .Where(l => l.FahrlehrerID == leistung.FahrlehrerID &&
                                l.Datum == leistung.Datum &&
                                l.Anfangszeit != null &&
                                l.Dauer != null && l.Geloescht == false &&
                                l.Dirty == false &&
                                l.LeistungListeID != leistung.LeistungListeID)
                            .ToList())
                        {

                            TimeSpan tsAktuellVon = item.Anfangszeit.Value;
                            TimeSpan tsAktuellBis = item.Anfangszeit.Value + TimeSpan.FromMinutes(item.Dauer.Value);
                            // The four cases are: the existing entry covers the new span, it
                            // starts before and runs into it, it starts inside it, or it lies
                            // inside it. Spans that only touch don't count. An existing
                            // 08:00–09:00 against a new 09:00–10:00 matches none, while
                            // 08:30–09:30 matches the second case.
                            if (tsAktuellVon <= tsNeueVon && tsAktuellBis >= tsNeueBis ||
                                tsAktuellVon < tsNeueVon && tsAktuellBis > tsNeueVon ||
                                tsAktuellVon >= tsNeueVon && tsNeueBis > tsAktuellVon ||
                                tsAktuellVon >= tsNeueVon && tsAktuellBis <= tsNeueBis)
                            {
                                total.Add(item);
                            }
                        }
                    }

                    if (leistung.FahrzeugID != null)
                    {
                        foreach (var item in fc.LeistungListe.Include("Leistung")
                         .Where(l => l.FahrzeugID == leistung.FahrzeugID &&
                             l.Datum == leistung.Datum && l.Anfangszeit != null &&
                             l.Dauer != null && l.Geloescht == false && l.Dirty == false &&
                             l.LeistungListeID != leistung.LeistungListeID)
                         .ToList())
                        {


                            TimeSpan tsAktuellVon = item.Anfangszeit.Value;
                            TimeSpan tsAktuellBis = item.Anfangszeit.Value + TimeSpan.FromMinutes(item.Dauer.Value);
                            if (tsAktuellVon <= tsNeueVon && tsAktuellBis >= tsNeueBis ||
                                tsAktuellVon < tsNeueVon && tsAktuellBis > tsNeueVon ||
                                tsAktuellVon >= tsNeueVon && tsNeueBis > tsAktuellVon ||
                                tsAktuellVon >= tsNeueVon && tsAktuellBis <= tsNeueBis)
                            {
                                total.Add(item);
                            }
                        }
                    }

                    if (leistung.SchuelerID != null)
                    {
                        // The student group does not filter out dirty rows or rows without times.
                        foreach (var item in fc.LeistungListe.Include("Leistung")
                         .Where(l => l.SchuelerID == leistung.SchuelerID &&
                             l.Datum == leistung.Datum &&
                             l.Geloescht == false &&
                             l.LeistungListeID != leistung.LeistungListeID)
                         .ToList())
                        {


                            // A row without a start time or duration becomes a zero-length span at
                            // 00:00. It only matches a new entry that starts at 00:00 (third
                            // case).
                            TimeSpan tsAktuellVon = item.Anfangszeit ?? new TimeSpan(0, 0, 0, 0, 0);
                            TimeSpan tsAktuellBis = tsAktuellVon + TimeSpan.FromMinutes(item.Dauer ?? 0);
                            if (tsAktuellVon <= tsNeueVon && tsAktuellBis >= tsNeueBis ||
                                tsAktuellVon < tsNeueVon && tsAktuellBis > tsNeueVon ||
                                tsAktuellVon >= tsNeueVon && tsNeueBis > tsAktuellVon ||
                                tsAktuellVon >= tsNeueVon && tsAktuellBis <= tsNeueBis)
                            {
                                total.Add(item);
                            }
                        }
                    }
                    return total;
                }
                return total;
            }
        }

        /// <summary>
        /// Determines the wage for one service by an instructor in a class. An instructor ID of 0,
        /// or a missing or deleted instructor, gives null. A service or class of 0 gives the
        /// instructor's Grundlohn. So does a wage group that is not set, not yet valid or inactive.
        /// A valid group gives the sum over its matching wage rows, or Grundlohn if there are none.
        /// </summary>
        public Nullable<decimal> getLohn(int? leistungID, int? klassenID, int? fahrlehrerID)
        {
            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                decimal? grundlohn = null;
                if (fahrlehrerID != 0)
                {
                    var fahrlehrer = fc.Fahrlehrer.Include("Lohngruppe").Where(l => !l.Geloescht && l.FahrlehrerID == fahrlehrerID).SingleOrDefault();
                    if (fahrlehrer != null)
                    {
                        if (leistungID == 0 || klassenID == 0)
                        {
                            grundlohn = fahrlehrer.Grundlohn;
                        }
                        else
                        {
                            var lohngruppeID = fahrlehrer.LohngruppenID;
                            if (lohngruppeID.HasValue &&
                                fahrlehrer.Lohngruppe.GueltigAb < DateTime.Now &&
                                fahrlehrer.Lohngruppe.Inaktiv == false)
                            {
                                // Wage rows of the group for exactly this class and service. The
                                // Leistung include is not used in the sum.
                                var lohngruppe =
                                    fc.LohnLeistung.Include("Leistung")
                                        .Where(
                                            e => !e.Geloescht &&
                                                e.LohngruppeID == lohngruppeID &&
                                                e.KlasseID == klassenID &&
                                                e.LeistungID != null && leistungID == e.LeistungID.Value)
                                        .ToList();

                                if (lohngruppe != null && lohngruppe.Any())
                                {
                                    decimal cummulatedLohn = 0;
                                    grundlohn = cummulatedLohn;

                                    // Adds up the Preis of every matching row, starting from 0.
                                    // Rows of 12.50 and 3.00 give 15.50.
                                    foreach (var item in lohngruppe)
                                    {
                                        cummulatedLohn = grundlohn.GetValueOrDefault();

                                        cummulatedLohn = cummulatedLohn + item.Preis;
                                        grundlohn = cummulatedLohn;
                                    }
                                }
                                else
                                {
                                    grundlohn = fahrlehrer.Grundlohn;
                                }
                            }
                            else
                            {
                                grundlohn = fahrlehrer.Grundlohn;
                            }
                        }
                    }
                }
                return grundlohn;
            }
        }

        /// <summary>
        /// Sums the Lohn of the instructor's undeleted entries in the calendar month and year of
        /// datum, dirty rows included. No entries give 0. Because the sum is nullable, a single
        /// entry with a null Lohn makes the result null.
        /// </summary>
        public decimal? getBruttonLohn(int fahrlehrerID, DateTime datum)
        {
            decimal? result = 0;
            using (FahrschulContext ctx = new FahrschulContext(Benutzername, Fahrschule))
            {
                var leistungenAmFahrlehrer = ctx.LeistungListe.Include("Leistung").Where(x =>
                    !x.Geloescht &&
                    x.FahrlehrerID == fahrlehrerID &&
                    x.Datum.Year == datum.Year &&
                    x.Datum.Month == datum.Month).ToList();

                if (leistungenAmFahrlehrer.Any())
                {
                    foreach (var item in leistungenAmFahrlehrer)
                    {
                        result = result + item.Lohn;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Counts the instructor's undeleted entries in the month of datum as whole units. The list
        /// has four values in this order: driving lessons, practical exams, teaching lessons,
        /// other. Minutes are divided by the configured lesson lengths with integer division, so
        /// 135 minutes at 45 per lesson give 3 and 100 minutes give 2. Without entries the list is
        /// empty.
        /// </summary>
        public List<int?> getStunden(int fahrlehrerID, DateTime datum)
        {
            List<int?> stunden = new List<int?>();

            using (FahrschulContext fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var leistungen = fc.LeistungListe.Include("Leistung").Where(x => !x.Geloescht &&
                                                                       x.FahrlehrerID == fahrlehrerID &&
                                                                       x.Datum.Month == datum.Month &&
                                                                       x.Datum.Year == datum.Year).ToList();

                if (leistungen.Any())
                {
                    int? fahrstunden = 0;
                    int? praxispruefung = 0;
                    int? unterrichtsstunde = 0;
                    int? nichtfahrzeugbezogen = 0;

                    foreach (var item in leistungen)
                    {
                        // Each entry lands in exactly one category: practical exam first, then the
                        // standard kind Lehrstunde, then vehicle- and teacher-bound services, and
                        // otherwise "other". A null Dauer makes its category null, which the
                        // checks below reset to 0.
                        if (item.Leistung.Praxispruefung)
                        {
                            praxispruefung = praxispruefung + item.Dauer;
                        }
                        else if (item.Leistung.Standardleistung == StandardLeistung.Lehrstunde)
                        {
                            unterrichtsstunde = unterrichtsstunde + item.Dauer;
                        }
                        else if (item.Leistung.FahrzeugAbhaengig && item.Leistung.LehrerAbhaengig && item.Leistung.LehrerAbhaengig)
                        {
                            fahrstunden = fahrstunden + item.Dauer;
                        }
                        else
                        {
                            nichtfahrzeugbezogen = nichtfahrzeugbezogen + item.Dauer;
                        }
                    }
                    // The lesson lengths come from the settings and are loaded only when the month
                    // has entries.
                    var anpassen = Anpassen.Anpassen.Get(fc);
                    if (!fahrstunden.HasValue)
                        fahrstunden = 0;
                    stunden.Add(fahrstunden / anpassen.DauerFahrstunde);

                    if (!praxispruefung.HasValue)
                        praxispruefung = 0;
                    // Practical exam minutes are counted in driving-lesson lengths.
                    stunden.Add(praxispruefung / anpassen.DauerFahrstunde);

                    if (!unterrichtsstunde.HasValue)
                        unterrichtsstunde = 0;
                    // Only teaching lessons are divided by the teaching-lesson length.
                    stunden.Add(unterrichtsstunde / anpassen.DauerUnterrichtsstunde);

                    if (!nichtfahrzeugbezogen.HasValue)
                        nichtfahrzeugbezogen = 0;
                    stunden.Add(nichtfahrzeugbezogen / anpassen.DauerFahrstunde);
                }
            }
            return stunden;
        }
    }
}
