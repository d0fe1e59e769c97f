/*
 * Reads and writes the trip log entries of the caller's driving school. Each method opens its own
 * short-lived school context and disposes it before returning. Listing and CSV export skip deleted
 * and dirty entries and filter by date range, teacher and vehicle. Create and update turn
 * validation failures into a plain exception with a readable message. Two overlap checks return
 * the other entries of the same teacher or vehicle on the same day whose times collide with a
 * given entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Fahrtenbuch
{
    public class Fahrtenbuch : LogikBase
    {
        public Fahrtenbuch(string benutzername)
            : base(benutzername)
        {
        }

        /// <summary>
        /// Returns null when no entry has that ID; Fahrlehrer and Fahrzeug are not included in this
        /// query.
        /// </summary>
        public DatenVertrag.Fahrtenbuch fahrtenbuchDetail(int fahrtenbuchID)
        {
            using (var db = new FahrschulContext(Benutzername,Fahrschule))
            {
                return db.Fahrtenbuch.SingleOrDefault(w => w.FahrtenbuchID == fahrtenbuchID);
            }
        }

        /// <summary>
        /// Each row holds the ID, date, start time as h:mm, vehicle name, trip type, and teacher as
        /// "Name, Vorname", in the order the query returns them.
        /// </summary>
        public string[][] fahrtenbuchUebersicht(string filter, Zeitraum zeitraum, DateTime? datumVon, DateTime? datumBis, int? fahrlehrerID, int? fahrzeugID)
        {
            if (filter == null) filter = "";
            using (var db = new FahrschulContext(Benutzername,Fahrschule))
            {
                // An explicit date on either side wins; only when both are missing does the chosen
                // Zeitraum supply the interval.
                if (!datumVon.HasValue && !datumBis.HasValue)
                {
                    Logik.AuswahlfelderFest.Zeitraum.GetZeitraumIntervall(zeitraum, out datumVon, out datumBis);
                }
                int filterInt;
                int.TryParse(filter, out filterInt);

                // Both date bounds are inclusive and each is skipped when null. A null or
                // non-positive teacher or vehicle ID means no filter on that field. Fahrlehrer and
                // Fahrzeug are included because every row reads their names.
                var query = db.Fahrtenbuch.Include("Fahrlehrer").Include("Fahrzeug").Where
                    (t => 
                        (true)
                        && !t.Geloescht
                        && !t.Dirty
                        && (!datumVon.HasValue || datumVon.Value <= t.Datum)
                        && (!datumBis.HasValue || datumBis.Value >= t.Datum)
                        && (fahrlehrerID.HasValue && fahrlehrerID.Value > 0 ? (t.FahrlehrerID == fahrlehrerID.Value) : true)
                        && (fahrzeugID.HasValue && fahrzeugID.Value > 0 ? (t.FahrzeugID == fahrzeugID.Value) : true)
                    );

                List<string[]> result = new List<string[]>();
                foreach (var item in query)
                {
                    result.Add(new string[] 
                    { 
                        item.FahrtenbuchID.ToString(),
                        item.Datum.ToShortDateString(),
                        item.Anfangszeit.ToString(@"h\:mm"),
                        item.Fahrzeug.Bezeichnung,
                        item.FahrtTyp.ToString(),
                        item.Fahrlehrer.Name + ", " + item.Fahrlehrer.Vorname
                    });
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Validation errors from SaveChanges are rethrown with the text from
        /// getValidationErrorString, keeping the original as inner exception so its details stay
        /// reachable.
        /// </summary>
        public void fahrtenbuchAnlegen(DatenVertrag.Fahrtenbuch fahrtenbuch)
        {
            try
            {
                using (var db = new FahrschulContext(Benutzername,Fahrschule))
                {
                    db.Fahrtenbuch.Add(fahrtenbuch);
                    db.SaveChanges();
                }
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                throw new Exception(getValidationErrorString(ex), ex);
            }
        }

        public void fahrtenbuchAendern(DatenVertrag.Fahrtenbuch fahrtenbuch)
        {
            using (var db = new FahrschulContext(Benutzername,Fahrschule))
            {
                try
                {
                    // Attaches the passed, detached entry and marks every column as modified, so
                    // all fields are written back as given, not only the changed ones.
                    db.Entry(fahrtenbuch).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        public bool fahrtenbuchLoeschen(int fahrtenbuchID)
        {
            using (var db = new FahrschulContext(Benutzername,Fahrschule))
            {
                // Returns false and saves nothing when the ID is unknown.
                var fahrtenbuch = db.Fahrtenbuch.SingleOrDefault(w => w.FahrtenbuchID == fahrtenbuchID);
                if (fahrtenbuch != null)
                {
                    fahrtenbuch.Geloescht = true;
                    db.Fahrtenbuch.Remove(fahrtenbuch);
                    db.SaveChanges();
                    return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Compares only with other entries of the same teacher on the same day. It excludes the
        /// entry itself by its ID and ignores deleted or dirty entries. When no teacher is set, it
        /// returns an empty list without querying.
        /// </summary>
        public List<DatenVertrag.Fahrtenbuch> ZeitueberschneidungenpruefenLehrer(DatenVertrag.Fahrtenbuch fahrtenbuch)
        {
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                List<DatenVertrag.Fahrtenbuch> result = new List<DatenVertrag.Fahrtenbuch>();

                TimeSpan zeitEnde = fahrtenbuch.Endzeit;
                TimeSpan zeitAnfangAlt = fahrtenbuch.Anfangszeit;

                if (fahrtenbuch.FahrlehrerID != null)
                {
                    foreach (DatenVertrag.Fahrtenbuch item in db.Fahrtenbuch.Where(w => w.FahrlehrerID == fahrtenbuch.FahrlehrerID && w.Datum == fahrtenbuch.Datum && !w.Geloescht && !w.Dirty && w.FahrtenbuchID != fahrtenbuch.FahrtenbuchID))
                    {
                        TimeSpan zeitAnfangLade = item.Anfangszeit;
                        TimeSpan zeitEndeLade = item.Endzeit;
                        // Intervals that only touch do not count as overlap. For a new entry from
                        // 10:00 to 11:00, an existing 10:30 to 11:30 matches the third case
                        // because 11:00 > 10:30. An existing 11:00 to 12:00 matches none, since
                        // 11:00 > 11:00 fails, it does not start before 10:00, and its end 12:00
                        // is past 11:00.
                        if ((zeitAnfangLade <= zeitAnfangAlt && zeitEndeLade >= zeitEnde)
                            || ((zeitAnfangLade < zeitAnfangAlt && zeitEndeLade > zeitAnfangAlt)
                                    || ((zeitAnfangLade >= zeitAnfangAlt && zeitEnde > zeitAnfangLade)
                                            || (zeitAnfangLade >= zeitAnfangAlt && zeitEndeLade <= zeitEnde))))
                        {
                            result.Add(item);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Same check as for the teacher, keyed on FahrzeugID; an entry without a vehicle gets an
        /// empty list.
        /// </summary>
        public List<DatenVertrag.Fahrtenbuch> ZeitueberschneidungenpruefenWagen(DatenVertrag.Fahrtenbuch fahrtenbuch)
        {
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                List<DatenVertrag.Fahrtenbuch> result = new List<DatenVertrag.Fahrtenbuch>();

                TimeSpan zeitEnde = fahrtenbuch.Endzeit;
                TimeSpan zeitAnfangAlt = fahrtenbuch.Anfangszeit;

                if (fahrtenbuch.FahrzeugID != null)
                {
                    foreach (DatenVertrag.Fahrtenbuch item in db.Fahrtenbuch.Where(w => w.FahrzeugID == fahrtenbuch.FahrzeugID && w.Datum == fahrtenbuch.Datum && !w.Geloescht && !w.Dirty && w.FahrtenbuchID != fahrtenbuch.FahrtenbuchID))
                    {
                        TimeSpan zeitAnfangLade = item.Anfangszeit;
                        TimeSpan zeitEndeLade = item.Endzeit;
                        // Identical condition to the teacher check, so the touching-interval rule
                        // holds here as well.
                        if ((zeitAnfangLade <= zeitAnfangAlt && zeitEndeLade >= zeitEnde)
                            || ((zeitAnfangLade < zeitAnfangAlt && zeitEndeLade > zeitAnfangAlt)
                                    || ((zeitAnfangLade >= zeitAnfangAlt && zeitEnde > zeitAnfangLade)
                                            || (zeitAnfangLade >= zeitAnfangAlt && zeitEndeLade <= zeitEnde))))
                        {
                            result.Add(item);
                        }
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Unlike the overview, a teacher or vehicle ID of 0 here filters for that value instead of
        /// being ignored. Rows come sorted by date, then start time.
        /// </summary>
        public string CsvExport(DateTime? datumVon, DateTime? datumBis, int? fahrlehrerID, int? fahrzeugID)
        {
            using (var db = GetFahrschulContext())
            {
                CsvExport csv = new CsvExport();
                var query = db.Fahrtenbuch.Include("Fahrlehrer").Include("Fahrzeug")
                    .Where(x => !x.Geloescht
                            && !x.Dirty
                            && (!datumVon.HasValue || datumVon.Value <= x.Datum)
                            && (!datumBis.HasValue || datumBis.Value >= x.Datum)
                            && (!fahrlehrerID.HasValue || fahrlehrerID == x.FahrlehrerID)
                            && (!fahrzeugID.HasValue || fahrzeugID == x.FahrzeugID)
                        ).OrderBy(x => x.Datum).ThenBy(x => x.Anfangszeit);

                // The header order must match the value order of each row below. Strecke is
                // KM_Ende minus KM_Anfang, so readings of 12450 and 12480 give 30.
                csv.AppendLine(new object[] { "Datum","Anfangszeit", "Endzeit", "Fahrzeug", "Fahrlehrer", "Fahrttyp", "Zweck", "Ziel", "Anfangskilometerstand", "Endkilometerstand", "Strecke" });
                foreach (var item in query)
                {
                    csv.AppendLine(new object[] 
                    { 
                        item.Datum.ToShortDateString(),item.Anfangszeit.ToString(@"h\:mm"), item.Endzeit.ToString(@"h\:mm"),
                        item.Fahrzeug.Bezeichnung, item.Fahrlehrer.Name + ", " + item.Fahrlehrer.Vorname, 
                        item.FahrtTyp, item.Zweck, item.Zielort,
                        item.KM_Anfang, item.KM_Ende, item.KM_Ende - item.KM_Anfang
                    });
                }
                return csv.GetCsvContent();
            }
        }
    }
}
