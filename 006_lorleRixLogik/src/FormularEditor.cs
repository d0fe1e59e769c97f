using System.Linq;
using lorleRix.DataAccess.GlobalContext;

namespace lorleRix.Logik
{
    /// <summary>
    /// The official forms of the GlobalDB, shared by all schools.
    /// </summary>
    public class FormularEditor : LogikBase
    {
        public FormularEditor(string benutzer) : base(benutzer)
        {
        }

        /// <summary>One row per form, ordered by number: [FormularID, FormularNr, Kategorie, FormularName].</summary>
        public string[][] FormularUebersicht()
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                return context.Formular.OrderBy(f => f.FormularNr).ToList()
                    .Select(f => new[] { f.FormularID.ToString(), f.FormularNr.ToString(), f.Kategorie, f.FormularName }).ToArray();
            }
        }
    }
}
