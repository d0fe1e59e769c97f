using System.Collections.Generic;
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

        /// <summary>
        /// Selection of the non-deleted services as "LeistungNr - LeistungName", sorted by number.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Leistung.Where(l => !l.Geloescht).OrderBy(l => l.LeistungNr).ToList()
                    .Select(l => new AuswahlItem<int, string> { Key = l.LeistungID, Value = l.LeistungNr + " - " + l.LeistungName }).ToList();
            }
        }

        /// <summary>
        /// Returns the service with the given ID, or null if there is none.
        /// </summary>
        public Leistung leistungDetail(int leistungID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Leistung.SingleOrDefault(l => l.LeistungID == leistungID);
            }
        }
    }
}
