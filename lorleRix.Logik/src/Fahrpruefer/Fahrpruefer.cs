/*
 * Manages the driving-school examiner records of the current user's school: a pick list, a single
 * record, filtered overview rows, and create, update and soft delete. Each method opens its own
 * FahrschulContext with the inherited Benutzername and Fahrschule and finishes its query or save
 * before that context is disposed. Deleting only sets Geloescht. The pick list and overview hide
 * such rows, but the single-record lookup still returns them.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Helper;
using System;
using System.Linq;

namespace lorleRix.Logik.Fahrpruefer
{
    public class Fahrpruefer : LogikBase
    {
        public Fahrpruefer(string benutzername)
            : base(benutzername)
        { }

        public System.Collections.Generic.IEnumerable<DatenVertrag.AuswahlItem<int, string>> getAuswahlListe()
        {
            using (FahrschulContext ctx = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                // ToList runs the query while the context is still open. Value joins surname and
                // first name, e.g. "Maier, Anna".
                return ctx.Fahrpruefer.Where(e => e.Geloescht == false).Select(e => new DatenVertrag.AuswahlItem<int, string>()
                {
                    Key = e.FahrprueferID, //Key
                    Value = e.Name + ", " + e.Vorname//Value
                }).ToList();
            }
        }

        public DatenVertrag.Fahrpruefer fahrprueferDetail(int fahrprueferID)
        {
            using (FahrschulContext ctx = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                // Returns null when no row has this ID. Deleted examiners are returned too, since
                // Geloescht is not checked here.
                return ctx.Fahrpruefer.SingleOrDefault(e => e.FahrprueferID == fahrprueferID);
            }
        }

        public string[][] fahrprueferUebersicht(string filter)
        {
            // A null filter becomes "", which the query below treats as matching every non-deleted
            // row.
            if (filter == null)
                filter = "";
            using (FahrschulContext ctx = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                // Returns null, not an empty array, only when the school has no examiner rows at
                // all, deleted ones included. If every row is deleted, the result is an empty
                // array.
                if (ctx.Fahrpruefer.Count() == 0)
                    return null;
                int result;
                Int32.TryParse(filter, out result);
                // Substring match on Name, Vorname or Bemerkung, e.g. filter "ai" matches the name
                // "Maier".
                IQueryable<DatenVertrag.Fahrpruefer> fahrpruefer = ctx.Fahrpruefer.Where(t => t.Geloescht == false && (filter == "" || t.Name.Contains(filter) || t.Vorname.Contains(filter) || t.Bemerkung.Contains(filter)));
                var erg = new System.Collections.Generic.List<string[]>();
                foreach (DatenVertrag.Fahrpruefer f in fahrpruefer)
                {
                    erg.Add(DatenUebersichtsHelper.getUebersichtsArray(f));
                }
                return erg.ToArray();
            }

        }

        /// <summary>
        /// Returns true on success. Validation failures become an Exception carrying the validation
        /// message, and any other exception from SaveChanges passes through unchanged.
        /// </summary>
        public bool fahrprueferAnlegen(DatenVertrag.Fahrpruefer fahrpruefer)
        {
            try
            {
                using (FahrschulContext ctx = new FahrschulContext(this.Benutzername, this.Fahrschule))
                {
                // New records are always stored as not deleted, whatever the caller set.
                fahrpruefer.Geloescht = false;
                ctx.Fahrpruefer.Add(fahrpruefer);
                ctx.SaveChanges();
                    return true;
                }
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException f)
            {
                throw new Exception(getValidationErrorString(f), f);
            }
        }

        public bool fahrprueferAendern(DatenVertrag.Fahrpruefer fahrpruefer)
        {
            using (FahrschulContext ctx = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                try
                {
                    fahrpruefer.Geloescht = false;
                    // Attach plus the Modified state makes SaveChanges write every mapped column
                    // from the given object. The caller must therefore pass a fully filled record
                    // with an existing FahrprueferID. Because Geloescht is forced to false, saving
                    // a deleted examiner restores it.
                    ctx.Fahrpruefer.Attach(fahrpruefer);
                    ctx.Entry(fahrpruefer).State = System.Data.Entity.EntityState.Modified;
                    ctx.SaveChanges();
                    return true;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException f)
                {
                    throw new Exception(getValidationErrorString(f), f);
                }
            }
        }

        public bool fahrprueferLoeschen(int fahrprueferID)
        {
            using (FahrschulContext ctx = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                // Returns false only for an unknown ID. Deleting the same ID a second time still
                // returns true.
                var fahrpruefer = ctx.Fahrpruefer.SingleOrDefault(e => e.FahrprueferID == fahrprueferID);
                if (fahrpruefer != null)
                {
                    fahrpruefer.Geloescht = true;
                    ctx.SaveChanges();
                    return true;
                }
                return false;
            }
        }
    }
}
