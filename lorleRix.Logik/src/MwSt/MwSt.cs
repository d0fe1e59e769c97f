using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.Helper;
using BrimeDor.Shared;
using System.Data.Entity.Validation;
using System.Xml.Serialization;


namespace lorleRix.Logik.MwSt
{
    /// <summary>
    /// Verwaltung der auf der Fahrschule möglichen Umsatzsteuersätze
    /// </summary>
    public class MwSt : LogikBase
    {
        public MwSt(string benutzername)
            : base(benutzername)
        {

        }

        /// <summary>
        /// Holt eine Liste mit Key Value-Paaren: Key=MwStID, Value = MwSt-Satz
        /// </summary>
        /// <returns></returns>
        public IEnumerable<lorleRix.DatenVertrag.AuswahlItem<int, decimal>> getMwStAuswahlListe()
        {
            // Each call opens its own context for the current user and school and disposes it
            // before returning, so nothing is shared between calls.
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Alle nicht gelöschten Mehrwertsteuersätze ausgeben
                return context.MwSt.Where(e => !e.Geloescht).OrderBy(e => e.MwStNr).Select(e => new AuswahlItem<int, decimal>() { Key = e.MwStID, Value = e.MwStSatz }).ToArray();
            }
        }

        /// <summary>
        /// Lädt Details der zu einer bestimmten MwSt.
        /// </summary>
        /// <param name="mwstID">ID der gewünschten MwSt</param>
        /// <returns>MwSt-Objekt</returns>
        public DatenVertrag.MwSt mwstDetail(int mwstID)
        {
            // The entity is returned after its context is disposed, so lazy navigation properties
            // on it cannot be loaded by the caller.
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Lade Mwst
                return context.MwSt.SingleOrDefault(e => e.MwStID == mwstID);
            }
        }

        /// <summary>
        /// Erstellt eine Übersichtsliste von Mehrwertsteuersätzen
        /// </summary>
        /// <param name="filter">Das Suchkriterium eines Benutzers</param>
        /// <returns>Array mit Array von Strings mit den Feldern für die Datenübersicht</returns>
        public string[][] mwstUebersicht(string filter)
        {
            if (filter == null)
            {
                filter = "";
            }
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Returns null rather than an empty array when the table has no rows at all,
                // including rows that are all soft-deleted.
                if (context.MwSt.Count() == 0)
                {
                    return null;
                }
                int filterInt;
                // The parsed number is compared to the number and the rate below; a non-numeric filter
                // matches no row.
                bool filterIstZahl = int.TryParse(filter, out filterInt);
                // An empty filter returns all non-deleted rows.
                IQueryable<DatenVertrag.MwSt> filterabfrage = context.MwSt
                    .Where(t => !t.Geloescht && (filter == "" || (filterIstZahl && (t.MwStNr == filterInt || t.MwStSatz == filterInt))));

                List<string[]> result = new List<string[]>();
                foreach (DatenVertrag.MwSt item in filterabfrage)
                {
                    result.Add(DatenUebersichtsHelper.getUebersichtsArray(item));
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Legt eine neue Mehrwertsteuersatz an
        /// </summary>
        /// <param name="mwst">Mehrwertsteuersatzs Daten laut Formular</param>
        /// <returns>True bei erfolgreicher Anlage</returns>
        public bool mwstAnlegen(DatenVertrag.MwSt mwst)
        {
            try
            {
                using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
                {
                    // A new rate always starts as not deleted, whatever the form sent.
                    mwst.Geloescht = false;

                    context.MwSt.Add((DatenVertrag.MwSt)mwst);
                    context.SaveChanges();

                    return true;
                }
            }
            catch (DbEntityValidationException ex)
            {
                // Wraps the validation errors into one readable message and keeps the original
                // exception as the inner exception.
                throw new Exception(getValidationErrorString(ex), ex);
            }
        }

        /// <summary>
        /// Updated eine bestehende Mehrwertsteuersatz
        /// </summary>
        /// <param name="mwst">Mehrwertsteuersatzs Daten laut Formular</param>
        /// <returns>True bei erfolgreicher Änderung</returns>
        public bool mwstAendern(DatenVertrag.MwSt mwst)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    // Saving an edit also clears the deleted flag, so editing a soft-deleted rate
                    // brings it back.
                    mwst.Geloescht = false;
                    // Attach plus Modified writes every column from the given object, so fields
                    // left empty by the caller overwrite stored values.
                    context.MwSt.Attach(mwst);
                    context.Entry(mwst).State = System.Data.Entity.EntityState.Modified;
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
        /// Löscht eine Mehrwertsteuersatz anhand ihrer ID
        /// </summary>
        /// <param name="mwstID">Primär Key der Mehrwertsteuersatz</param>
        /// <returns>True bei erfolgreicher Löschung</returns>
        public bool mwstLoeschen(int mwstID)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Entferne Mehrwertsteuersatz aus Kontext
                DatenVertrag.MwSt mwst = context.MwSt.SingleOrDefault(e => e.MwStID == mwstID);

                if (mwst != null)
                {
                    // Soft delete: the row stays so that existing references to this MwStID remain
                    // valid.
                    mwst.Geloescht = true;

                    context.SaveChanges();
                    return true;
                }

                // False means no rate with this ID exists.
                return false;
            }
        }
    }
}
