using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data.Entity.Validation;
using System.Linq;

namespace lorleRix.Logik.ErsteSchritte
{
    public class ErsteSchritte: LogikBase
    {
        public ErsteSchritte(string benutzername) : base(benutzername) { }

        /// <summary>
        /// True once all four first steps are done.
        /// </summary>
        public bool Fertig()
        {
            return Statusindex() == 4;
        }
        /// <summary>
        /// The number of first steps done in their order (vehicle, instructor, texts, price list),
        /// so it is also the index of the next step: 0 without a vehicle, 1 without an
        /// instructor, 2 without saved texts, 3 without a price list, 4 when all are there.
        /// Deleted vehicles, instructors and price lists don't count.
        /// </summary>
        public int Statusindex()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                if (!context.Fahrzeug.Any(f => !f.Geloescht))
                    return 0;
                if (!context.Fahrlehrer.Any(f => !f.Geloescht))
                    return 1;
                if (!context.Text.Any())
                    return 2;
                if (!context.Preisliste.Any(p => !p.Geloescht))
                    return 3;
                return 4;
            }
        }
    }
}
