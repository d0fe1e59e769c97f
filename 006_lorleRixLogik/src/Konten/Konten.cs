using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Konten
{
    /// <summary>
    /// The school's ledger accounts (Konto).
    /// </summary>
    public class Konten : LogikBase
    {
        public Konten(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Selection list of all non-deleted accounts, each shown as number and name.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Konto.Where(k => !k.Geloescht).OrderBy(k => k.KontoNr).ToList()
                    .Select(k => new AuswahlItem<int, string> { Key = k.KontoID, Value = k.KontoNr + " - " + k.KontoName }).ToList();
            }
        }
    }
}
