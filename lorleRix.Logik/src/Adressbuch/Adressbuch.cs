/*
 * Manages address-book entries (TextverarbeitungAdressat): selection lists, overview tables per
 * address type, name search, lookup, create, update and soft delete. Every method opens its own
 * FahrschulContext from the inherited Benutzername and Fahrschule and disposes it before
 * returning, so no change tracking carries over between calls. Deleting only sets Geloescht; every
 * listing and search skips such rows, while adressbuchDetail still returns them. Overview rows
 * come from DatenUebersichtsHelper.getUebersichtsArray, and the three search methods load all
 * undeleted rows and filter by name in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using System.Linq.Expressions;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.Helper;

namespace lorleRix.Logik.Adressbuch
{
    /// <summary>
    /// Stateless apart from the user and school held by LogikBase, so an instance can serve any
    /// number of calls in any order.
    /// </summary>
    public class Adressbuch :LogikBase
    {
        public Adressbuch(string benutzername)
            : base(benutzername)
        {

        }

        /// <summary>
        /// Gives one selection item per undeleted entry, keyed by AdressatID and labelled with
        /// Versandadresse.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {

                // ToList runs the query while the context is still open; the Select after it is
                // deferred but only reads the in-memory list, so enumerating the result after
                // disposal works.
                return context.TextverarbeitungAdressat.Where(e => !e.Geloescht)
                   .ToList()
                   .Select(e => new AuswahlItem<int, string>
                   {
                       Key = e.AdressatID,
                       Value = e.Versandadresse
                   });
            }
        }

        public TextverarbeitungAdressat adressbuchDetail(int adressbuchID)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Returns null when no entry has this ID; SingleOrDefault throws if more than one
                // matches. Soft-deleted entries are not excluded here.
                return context.TextverarbeitungAdressat.SingleOrDefault(e => e.AdressatID == adressbuchID);
            }
        }

        /// <summary>
        /// Builds one string array per undeleted entry of any address type; with no entries the
        /// result is an empty array, never null.
        /// </summary>
        public string[][] adressbuchUebersicht(string filter)
        {
            if (filter == null)
            {
                filter = "";
            }
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                int x;
                int.TryParse(filter, out x);
                // The query runs lazily when the foreach below enumerates it, which happens inside
                // the using block while the context is open.
                var pQuery = context.TextverarbeitungAdressat.Where(t => (t.Geloescht == false));

                List<string[]> rows = new List<string[]>();
                foreach (var p in pQuery)
                {

                    rows.Add(DatenUebersichtsHelper.getUebersichtsArray(p));

                }
                // Rows keep the order in which the database returns them; no sorting is applied.
                return rows.ToArray();

            }
        }

        /// <summary>
        /// Same as adressbuchUebersicht but restricted to entries whose Adressart is Schueler.
        /// </summary>
        public string[][] adressbuchUebersichtSchueler(string filter)
        {
            if (filter == null)
            {
                filter = "";
            }
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                int x;
                int.TryParse(filter, out x);
                var pQuery = context.TextverarbeitungAdressat.Where(t => (t.Geloescht == false && t.Adressart == Adressart.Schueler));

                List<string[]> rows = new List<string[]>();
                foreach (var p in pQuery)
                {

                    rows.Add(DatenUebersichtsHelper.getUebersichtsArray(p));

                }
                return rows.ToArray();

            }
        }

        /// <summary>
        /// Same as adressbuchUebersicht but restricted to entries whose Adressart is Teilnehmer.
        /// </summary>
        public string[][] adressbuchUebersichtTeilnehmer(string filter)
        {
            if (filter == null)
            {
                filter = "";
            }
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                int x;
                int.TryParse(filter, out x);
                var pQuery = context.TextverarbeitungAdressat.Where(t => (t.Geloescht == false && t.Adressart == Adressart.Teilnehmer));

                List<string[]> rows = new List<string[]>();
                foreach (var p in pQuery)
                {

                    rows.Add(DatenUebersichtsHelper.getUebersichtsArray(p));

                }
                return rows.ToArray();

            }
        }

        /// <summary>
        /// Same as adressbuchUebersicht but restricted to entries whose Adressart is Fahrlehrer.
        /// </summary>
        public string[][] adressbuchUebersichtFahrlehrer(string filter)
        {
            if (filter == null)
            {
                filter = "";
            }
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                int x;
                int.TryParse(filter, out x);
                var pQuery = context.TextverarbeitungAdressat.Where(t => (t.Geloescht == false && t.Adressart == Adressart.Fahrlehrer));

                List<string[]> rows = new List<string[]>();
                foreach (var p in pQuery)
                {

                    rows.Add(DatenUebersichtsHelper.getUebersichtsArray(p));

                }
                return rows.ToArray();

            }
        }
        /// <summary>
        /// Same as adressbuchUebersicht but restricted to entries whose Adressart is Behörden.
        /// </summary>
        public string[][] adressbuchUebersichtBehoerde(string filter)
        {
            if (filter == null)
            {
                filter = "";
            }
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                int x;
                int.TryParse(filter, out x);
                var pQuery = context.TextverarbeitungAdressat.Where(t => (t.Geloescht == false && t.Adressart == Adressart.Behörden));

                List<string[]> rows = new List<string[]>();
                foreach (var p in pQuery)
                {

                    rows.Add(DatenUebersichtsHelper.getUebersichtsArray(p));

                }
                return rows.ToArray();

            }
        }

        /// <summary>
        /// Same as adressbuchUebersicht but restricted to entries whose Adressart is Sonstige.
        /// </summary>
        public string[][] adressbuchUebersichtSonstige(string filter)
        {
            if (filter == null)
            {
                filter = "";
            }
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                int x;
                int.TryParse(filter, out x);
                var pQuery = context.TextverarbeitungAdressat.Where(t => (t.Geloescht == false && t.Adressart == Adressart.Sonstige));

                List<string[]> rows = new List<string[]>();
                foreach (var p in pQuery)
                {

                    rows.Add(DatenUebersichtsHelper.getUebersichtsArray(p));

                }
                return rows.ToArray();

            }
        }

        /// <summary>
        /// Inserts a new entry; returns true on success and otherwise throws, so false is never
        /// returned.
        /// </summary>
        public bool adressbuchAnlegen(TextverarbeitungAdressat adressbuch)
        {
            try
            {
                using (FahrschulContext context = new FahrschulContext(this.Benutzername, this.Fahrschule))
                {
                    

                    // Forces the new entry to be visible, whatever the caller set.
                    adressbuch.Geloescht = false;
                   
                    context.TextverarbeitungAdressat.Add(adressbuch);
                    context.SaveChanges();
                    return true;
                }
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // Wraps validation failures in an Exception whose message comes from
                // getValidationErrorString, keeping the original as inner exception; other errors
                // propagate unchanged.
                throw new Exception(getValidationErrorString(ex), ex);
            }
        }

        /// <summary>
        /// Saves a detached entry as a whole; the caller must supply an existing AdressatID, since
        /// the update targets that key.
        /// </summary>
        public bool adressbuchAendern(TextverarbeitungAdressat adressbuch)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    // Saving an entry always clears its deleted flag, so editing a soft-deleted
                    // entry restores it.
                    adressbuch.Geloescht = false;
                    context.TextverarbeitungAdressat.Attach(adressbuch);
                    // Attach alone leaves the entity Unchanged and SaveChanges would write
                    // nothing; marking it Modified writes every property.
                    context.Entry(adressbuch).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                    return true;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// Returns false when no entry has this ID, true after marking it deleted.
        /// </summary>
        public bool adressbuchLoeschen(int adressbuchID)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var adressbuch = context.TextverarbeitungAdressat.SingleOrDefault(e => e.AdressatID == adressbuchID);
                if (adressbuch != null)
                {
                    // The entry was loaded by this context and is tracked, so changing the flag
                    // and saving issues an update instead of removing the row.
                    adressbuch.Geloescht = true;
                    context.SaveChanges();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Contains is case-sensitive, and an empty q matches every undeleted entry. Each hit
        /// becomes first name, space, last name; a null part adds nothing, so Vorname null and Name
        /// "Berg" give " Berg".
        /// </summary>
        public IEnumerable<string> getAdressenAuswahl(string q)
        {
            using (FahrschulContext context = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                List<string> katalog =  new List<string>();

                // A null q or a null Name/Vorname is treated as empty text; enumeration
                // happens while the context is still open because of ToList.
                return context.TextverarbeitungAdressat
                    .Where(e => !e.Geloescht)
                    .ToList()
                    .Where(e => (e.Name ?? "").Contains(q ?? "") || (e.Vorname ?? "").Contains(q ?? ""))
                    .Select(e => e.Vorname + " " + e.Name);
            }
        }
        /// <summary>
        /// Same filter as getAdressenAuswahl, but each label is keyed by AdressatID so the caller
        /// can resolve the chosen entry.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAdressenAuswahl2(string q)
        {
            using (FahrschulContext context = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                List<string> katalog = new List<string>();

                return context.TextverarbeitungAdressat
                    .Where(e => !e.Geloescht)
                    .ToList()
                    .Where(e => (e.Name ?? "").Contains(q ?? "") || (e.Vorname ?? "").Contains(q ?? ""))
                    .Select(e => new AuswahlItem<int, string>
                   {
                       Key = e.AdressatID,
                       Value = e.Vorname + " " + e.Name
                   });
            }
        }

        /// <summary>
        /// Same filter as getAdressenAuswahl, returning id, display label and a tokens string for
        /// each match.
        /// </summary>
        public IEnumerable<AuswahlItemOhneKey<int, string, string>> getAdressenAuswahl3(string q)
        {
            using (FahrschulContext context = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                List<string> katalog = new List<string>();

                return context.TextverarbeitungAdressat
                    .Where(e => !e.Geloescht)
                    .ToList()
                    .Where(e => (e.Name ?? "").Contains(q ?? "") || (e.Vorname ?? "").Contains(q ?? ""))
                    .Select(e => {
                        AuswahlItemOhneKey<int, string, string> item = new AuswahlItemOhneKey<int,string,string>();
                        item.id = e.AdressatID;
                        item.value = e.Vorname + " " + e.Name;
                        // For Vorname "Anna" and Name "Berg" this yields [ "Anna", "Berg" ]; a
                        // null part becomes an empty pair of quotes.
                        item.tokens = "[ \"" + e.Vorname + "\", \"" + e.Name + "\" ]";

                        return item;
                    }
                   );
            }
        }
    }
}
