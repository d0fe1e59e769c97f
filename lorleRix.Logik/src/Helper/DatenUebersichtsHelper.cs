using System;
using System.Linq;
using System.Reflection;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Helper
{
    /// <summary>
    /// Builds the row of an overview table from the properties an entity marks with
    /// DatenUebersichtAttribute, in the order of their index.
    /// </summary>
    public static class DatenUebersichtsHelper
    {
        /// <summary>
        /// Returns one string per marked property, ordered by index. A null value gives an empty
        /// string and a date gives its short date; every other value is shown by ToString.
        /// </summary>
        public static string[] getUebersichtsArray(object datensatz)
        {
            return datensatz.GetType().GetProperties()
                .Select(p => new { Eigenschaft = p, Attribut = p.GetCustomAttribute<DatenUebersichtAttribute>() })
                .Where(e => e.Attribut != null)
                .OrderBy(e => e.Attribut.index)
                .Select(e => Text(e.Eigenschaft.GetValue(datensatz)))
                .ToArray();
        }

        private static string Text(object wert)
        {
            if (wert == null)
                return "";
            if (wert is DateTime)
                return ((DateTime)wert).ToShortDateString();
            return wert.ToString();
        }
    }
}
