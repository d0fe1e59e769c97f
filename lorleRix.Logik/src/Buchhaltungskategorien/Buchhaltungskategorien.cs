using System;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Buchhaltungskategorien
{
    /// <summary>
    /// The school's bookkeeping categories (Kategorie). Categories are told apart by their name,
    /// so two non-deleted categories never share one.
    /// </summary>
    public class Buchhaltungskategorien : LogikBase
    {
        public Buchhaltungskategorien(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Overview rows of the non-deleted categories ordered by name: ID, name, transaction
        /// type, VAT rate, debit and credit account (number and name). The filter matches the
        /// name.
        /// </summary>
        public string[][] kategorieUebersicht(string filter)
        {
            if (filter == null)
                filter = "";
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Kategorie.Include(k => k.MwSt).Include(k => k.SollKonto).Include(k => k.HabenKonto)
                    .Where(k => !k.Geloescht && (filter == "" || k.KategorieName.Contains(filter)))
                    .OrderBy(k => k.KategorieName).ToList()
                    .Select(k => new string[]
                    {
                        k.KategorieID.ToString(), k.KategorieName, k.Vorgang.HasValue ? k.Vorgang.Value.ToString() : "",
                        k.MwSt == null ? "" : k.MwSt.MwStSatz.ToString(),
                        k.SollKonto == null ? "" : k.SollKonto.KontoNr + " " + k.SollKonto.KontoName,
                        k.HabenKonto == null ? "" : k.HabenKonto.KontoNr + " " + k.HabenKonto.KontoName
                    }).ToArray();
            }
        }

        /// <summary>
        /// The category with the given ID, or null if there is none.
        /// </summary>
        public Kategorie kategorieDetail(int kategorieID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Kategorie.SingleOrDefault(k => k.KategorieID == kategorieID);
            }
        }

        /// <summary>
        /// Stores a new category. Returns false, storing nothing, if another non-deleted category
        /// has the same name.
        /// </summary>
        public bool kategorieAnlegen(Kategorie kategorie)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                if (context.Kategorie.Any(k => !k.Geloescht && k.KategorieName == kategorie.KategorieName))
                    return false;
                try
                {
                    kategorie.Geloescht = false;
                    context.Kategorie.Add(kategorie);
                    context.SaveChanges();
                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// Saves all columns of a category. Returns false, storing nothing, if another
        /// non-deleted category has the same name.
        /// </summary>
        public bool kategorieAendern(Kategorie kategorie)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                if (context.Kategorie.Any(k => !k.Geloescht && k.KategorieName == kategorie.KategorieName && k.KategorieID != kategorie.KategorieID))
                    return false;
                try
                {
                    kategorie.Geloescht = false;
                    context.Kategorie.Attach(kategorie);
                    context.Entry(kategorie).State = EntityState.Modified;
                    context.SaveChanges();
                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// Marks the category as deleted; it stays for the bookings that refer to it. Returns
        /// false if there is no such category.
        /// </summary>
        public bool kategorieLoeschen(int kategorieID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var kategorie = context.Kategorie.SingleOrDefault(k => k.KategorieID == kategorieID);
                if (kategorie == null)
                    return false;
                kategorie.Geloescht = true;
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// The non-deleted categories of the given transaction type (all of them without one),
        /// ordered by name, without their navigation properties so that they can be serialized.
        /// </summary>
        public Kategorie[] GetKategorien(Vorgang? vorgang)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                context.Configuration.ProxyCreationEnabled = false;
                return context.Kategorie.Where(k => !k.Geloescht && (vorgang == null || k.Vorgang == vorgang))
                    .OrderBy(k => k.KategorieName).ToArray();
            }
        }
    }
}
