/*
 * Manages the theory lesson topics of the user's driving school: selection lists, detail lookup, a
 * searchable overview, create, update, soft delete and the next free topic number. Each method
 * opens its own FahrschulContext for the user and school parsed by LogikBase and disposes it
 * before returning. Deleting only sets Geloescht, so the list methods filter on it. Create and
 * update turn the KlassenzuordnungenIDs list into ThemaKlassenzuordnung rows and rethrow
 * validation failures with the property messages from getValidationErrorString.
 */
using lorleRix.DatenVertrag;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Validation;

namespace lorleRix.Logik.Themen
{
    /// <summary>
    /// Logik-Klasse für Theorieunterricht
    /// </summary>
    public class Themen : LogikBase
    {
        /// <summary>
        /// The argument must have the form Benutzername@Fahrschulname, or LogikBase throws.
        /// </summary>
        public Themen(string benutzername)
            : base(benutzername)
        {
        }

        /// <summary>
        /// Gibt alle bekannten Themen zurück
        /// </summary>
        /// <returns>Auswahlliste bestehend aus Themen-ID und -Name</returns>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe(int? klasseID = null, Unterrichtstyp? unterrichtsTyp = null, int? themaID = null)
        {
            using (var context = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                ThemaTyp themaTyp = ThemaTyp.Grundstoff;
                // No type or Grundstoffunterricht selects basic topics. Any other lesson type
                // selects class-dependent topics when a class is given, and additional topics
                // otherwise.
                switch (unterrichtsTyp)
                {
                    case null:
                    case Unterrichtstyp.Grundstoffunterricht:
                        themaTyp = ThemaTyp.Grundstoff;
                        break;
                    default:
                        themaTyp = klasseID.HasValue ? ThemaTyp.Klassenabhaengig : ThemaTyp.Zusatzstoff;
                        break;
                }

                // Klassenzuordnungen is eagerly included because the class filter below reads it
                // after the query has run.
                var themen = context.Thema.Include("Klassenzuordnungen").Where(e => e.Geloescht == false && e.ThemaTyp == themaTyp).OrderBy(e => e.ThemaTyp).ThenBy(e => e.ThemaNr).ToArray();

                List<AuswahlItem<int, string>> ret = new List<AuswahlItem<int, string>>();

                if (themen.Any())
                {
                    if (klasseID.HasValue)
                    {
                        foreach (Thema thema in themen)
                        {
                            // When a class is given, only topics assigned to that class are
                            // listed.
                            if (thema.Klassenzuordnungen != null && thema.Klassenzuordnungen.Any(x => x.KlasseID == klasseID))
                            {
                                // The label is the first letter of the type name, then the number,
                                // then the name. A Grundstoff topic with number 3 gives G3 -
                                // followed by its name.
                                ret.Add(new AuswahlItem<int, string> { Key = thema.ThemaID, Value = thema.ThemaTyp.ToString().Substring(0, 1) + thema.ThemaNr.ToString() + " - " + thema.ThemaName });
                            }
                        }
                    }
                    else
                    {
                        foreach (Thema thema in themen)
                        {
                            ret.Add(new AuswahlItem<int, string> { Key = thema.ThemaID, Value = thema.ThemaTyp.ToString().Substring(0, 1) + thema.ThemaNr.ToString() + " - " + thema.ThemaName });
                        }
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Gibt Informationen zu einem Thema mit übergebener ID zurück
        /// </summary>
        /// <param name="themaID">ID des Themas zu dem die Informationen geladen werden sollen</param>
        /// <returns>Object Thema mit den IDs der zugeordneten Klassen</returns>
        public Thema themaDetail(int themaID)
        {
            using (var context = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                // SingleOrDefault returns null when no topic has this ID and throws when several
                // do.
                var retVal = context.Thema.SingleOrDefault(e => e.ThemaID == themaID);
                context.Entry(retVal).Collection(c => c.Klassenzuordnungen).Load(); // LazyLoading klappt nicht
                if (retVal.Klassenzuordnungen != null)
                {
                    // KlassenzuordnungenIDs carries just the class IDs, which is the form
                    // themaAnlegen and themaAendern read back.
                    retVal.KlassenzuordnungenIDs = (from z in retVal.Klassenzuordnungen select z.KlasseID).ToList();
                }
                else
                    retVal.KlassenzuordnungenIDs = new List<int>();
                return retVal;
            }
        }

        /// <summary>
        /// Gibt eine Übersicht eingetragener Themen zurück, zugleich zur Suche nach Themen möglich, bei entsprechendem übergebenen String
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string[][] themaUebersicht(string filter, bool? inaktiv )
        {
            // A null filter is treated as empty, which returns every non-deleted topic.
            if (filter == null)
                filter = "";
            int intFilter;

            using(var context = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                int.TryParse(filter, out intFilter);
                // A topic matches when its name contains the filter or its number equals the
                // parsed filter. Filter 12 finds topic number 12 and every name containing 12.
                var themaListQuery = context.Thema.Where(t => t.Geloescht == false && (filter == "" || t.ThemaName.Contains(filter) || t.ThemaNr == intFilter)).OrderBy(x => x.ThemaTyp).ThenBy(x => x.ThemaNr);
                List<string[]> returnList = new List<string[]>();

                foreach (Thema t in themaListQuery)
                {
                    // Each row holds the ID, the short label such as G3, and the name, all as
                    // strings.
                    returnList.Add(new string[] { 
                        t.ThemaID.ToString() ?? "", 
                        t.ThemaTyp.ToString().Substring(0, 1) + t.ThemaNr.ToString(), 
                        t.ThemaName
                    });
                }
                return returnList.ToArray();
            }
        }

        /// <summary>
        /// Stellt ein übergebenes Thema in der DB ein
        /// </summary>
        /// <param name="thema">Neues Thema</param>
        /// <returns>true bei erfolg, ansonsten false</returns>
        public bool themaAnlegen(Thema thema)
        {
            try
            {
                using (var context = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
                {
                    // Each ID in KlassenzuordnungenIDs becomes a new assignment in the navigation
                    // collection. SaveChanges then inserts it together with the topic and fills in
                    // its ThemaID.
                    if (thema.Klassenzuordnungen == null)
                        thema.Klassenzuordnungen = new List<ThemaKlassenzuordnung>();
                    if (thema.KlassenzuordnungenIDs == null)
                        thema.KlassenzuordnungenIDs = new List<int>();
                    foreach (int id in thema.KlassenzuordnungenIDs)
                    {
                        ThemaKlassenzuordnung zuordnung = new ThemaKlassenzuordnung() { KlasseID = id };
                        thema.Klassenzuordnungen.Add(zuordnung);
                    }
                    // A new topic always starts undeleted, whatever the caller sent.
                    thema.Geloescht = false;
                    context.Thema.Add(thema);
                    context.SaveChanges();
                    return true;
                }
            }
            catch (DbEntityValidationException dbEx)
            {
                // Only validation errors are rewrapped, with the failing properties listed in the
                // message; other exceptions pass through unchanged.
                throw new Exception(getValidationErrorString(dbEx), dbEx);
            }
        }

        /// <summary>
        /// Ändert die Themendaten einer vorhandenen ID
        /// </summary>
        /// <param name="thema">Thema</param>
        /// <returns>true falls erfolgreich</returns>
        public bool themaAendern(Thema thema)
        {
            using(var context = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    // Attaching the topic and marking it Modified makes SaveChanges overwrite
                    // every scalar column with the caller's values without reading the stored row
                    // first. Because Geloescht is forced to false, editing a deleted topic
                    // restores it.
                    thema.Geloescht = false;
                    context.Thema.Attach(thema);
                    context.Entry(thema).State = System.Data.Entity.EntityState.Modified;

                    if (thema.Klassenzuordnungen == null)
                        thema.Klassenzuordnungen = new List<ThemaKlassenzuordnung>();
                    if (thema.KlassenzuordnungenIDs == null)
                        thema.KlassenzuordnungenIDs = new List<int>();
                    // The stored assignments are reconciled with the requested IDs: kept ones are
                    // added back, missing ones removed, new ones created. With stored {1, 2} and
                    // requested {2, 3}, class 1 is removed, 2 is kept and 3 is inserted.
                    var savedkz = (from x in context.ThemaKlassenzuordnung where x.ThemaID == thema.ThemaID select x).ToList();
                    var savedkzIDs = new List<int>();
                    foreach (ThemaKlassenzuordnung tkz in savedkz)
                    {
                        if (thema.KlassenzuordnungenIDs.Contains(tkz.KlasseID))
                        {
                            thema.Klassenzuordnungen.Add(tkz);
                            savedkzIDs.Add(tkz.KlasseID);
                        }
                        else
                            context.ThemaKlassenzuordnung.Remove(tkz);
                    }
                    // savedkzIDs holds the kept classes, so only IDs not yet stored get a new row.
                    foreach (int id in thema.KlassenzuordnungenIDs.Where(e => !savedkzIDs.Contains(e)))
                    {
                        ThemaKlassenzuordnung tkzNeu = new ThemaKlassenzuordnung() { KlasseID = id };
                        thema.Klassenzuordnungen.Add(tkzNeu);
                    }
                    context.SaveChanges();
                    return true;
                }
                catch (DbEntityValidationException dbEx)
                {
                    throw new Exception(getValidationErrorString(dbEx), dbEx);
                }
            }
        }

        /// <summary>
        /// Löscht Thema mit übergebener ID
        /// </summary>
        /// <param name="themaID">Themenid die gelöscht werden soll</param>
        /// <returns>true falls erfolgreich</returns>
        public bool themaLoeschen(int themaID)
        {
            using (var context = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                // Deletion is soft: the row stays and only Geloescht is set, so its number still
                // counts in getNaechsteNr.
                var thema = context.Thema.SingleOrDefault(e => e.ThemaID == themaID);
                // Returns false when no topic has this ID.
                if (thema != null)
                {
                    thema.Geloescht = true;
                    context.SaveChanges();
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Gibt die nächste Themen Nummer zurück
        /// </summary>
        /// <returns></returns>
        public int getNaechsteNr()
        {
            using (var context = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                // The result is one above the highest ThemaNr over all topics, including deleted
                // ones and every type. With a highest number of 14 it returns 15. The emptiness
                // check comes first because Max over an empty set of int throws, so an empty table
                // gives 1.
                if (context.Thema.FirstOrDefault() != null)
                    return context.Thema.Max(e => e.ThemaNr) + 1;
                else return 1;
            }
        }
    }

}
