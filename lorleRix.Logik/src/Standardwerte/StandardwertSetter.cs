using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Logik.Standardwerte
{
    /// <summary>
    /// Writes a set of default records of one entity type into the user's school database.
    /// </summary>
    public class StandardwertSetter<T> : LogikBase where T : class
    {
        public StandardwertSetter(string benutzer) : base(benutzer) { }

        /// <summary>
        /// Adds all records in one SaveChanges and returns the number of records written.
        /// </summary>
        public int setStandardwerte(IEnumerable<T> standardwerte)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                context.Set<T>().AddRange(standardwerte.ToList());
                return context.SaveChanges();
            }
        }
    }
}
