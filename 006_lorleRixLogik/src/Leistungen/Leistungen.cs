using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Leistungen
{
    /// <summary>
    /// Access to the school's services (Leistung).
    /// </summary>
    public class Leistungen : LogikBase
    {
        public Leistungen(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Returns the first non-deleted service marked as standard service for the given kind,
        /// or null if the school has none.
        /// </summary>
        public Leistung GetStandardLeistung(StandardLeistung standardLeistung)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Leistung
                    .Where(l => !l.Geloescht && l.Ist_Standardleistung && l.Standardleistung == standardLeistung)
                    .OrderBy(l => l.LeistungID)
                    .FirstOrDefault();
            }
        }
    }
}
