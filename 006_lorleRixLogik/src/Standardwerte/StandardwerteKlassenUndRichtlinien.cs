using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Standardwerte
{
    public partial class Standardwerte : LogikBase
    {
        /// <summary>
        /// The default licence class with the given name from Klassen; throws if there is none.
        /// </summary>
        private Fuehrerscheinklasse getStandardKlasse(string klassenBezeichnung)
        {
            return Klassen.Single(k => k.KlassenBezeichnung == klassenBezeichnung);
        }

        /// <summary>
        /// Replaces all training guidelines of the school, with their practice entries, by the
        /// standard guidelines from the bundled list and returns the number of records written.
        /// </summary>
        public int StandardRichtlinienWiederherstellen()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var richtlinien = new Ausbildungsrichtlinien(context).GetAusbildungsrichtlinien();

                context.AusbildungsrichtliniePraxis.RemoveRange(context.AusbildungsrichtliniePraxis);
                context.Ausbildungsrichtlinie.RemoveRange(context.Ausbildungsrichtlinie);
                context.Ausbildungsrichtlinie.AddRange(richtlinien);
                return context.SaveChanges();
            }
        }
    }
}
