using System.Linq;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag.braneliaDB;

namespace lorleRix.Logik.Benutzerverwaltung
{
    /// <summary>
    /// Functions on the central database (braneliaDB) that need no logged-in school context.
    /// </summary>
    public static class Grundfunktionen
    {
        /// <summary>
        /// Returns the school with the given name from the central database; throws if there is
        /// none.
        /// </summary>
        public static Fahrschule GetFahrschule(string fahrschulname)
        {
            using (var context = new braneliaContext())
            {
                return context.Fahrschule.Single(f => f.Fahrschulname == fahrschulname);
            }
        }
    }
}
