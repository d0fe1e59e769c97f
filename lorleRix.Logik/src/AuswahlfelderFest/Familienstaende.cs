/*
 * Holds the marital-status labels twice: once as a full key/label array for choice lists, and once
 * as a switch that turns a single key into its label. Both places carry the same nine texts, so an
 * enum value added in only one of them would appear in the list but be answered with unbekannt by
 * the lookup, or the other way round.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    public class Familienstaende
    {
        /// <summary>
        /// The array order is what callers receive, with unbekannt placed first.
        /// </summary>
        public static DV.AuswahlItem<DV.Familienstand, string>[] getFamilienStaende()
        {
            return new DV.AuswahlItem<DV.Familienstand, string>[] 
            {
                new DV.AuswahlItem<DV.Familienstand, string>() { Key = DV.Familienstand.unbekannt, Value = "unbekannt" },
                new DV.AuswahlItem<DV.Familienstand, string>() { Key = DV.Familienstand.ledig, Value = "ledig" }, 
                new DV.AuswahlItem<DV.Familienstand, string>() { Key = DV.Familienstand.verheiratet, Value = "verheiratet" }, 
                new DV.AuswahlItem<DV.Familienstand, string>() { Key = DV.Familienstand.geschieden, Value = "geschieden" },
                new DV.AuswahlItem<DV.Familienstand, string>() { Key = DV.Familienstand.verwitwet, Value = "verwitwet" }, 
                new DV.AuswahlItem<DV.Familienstand, string>() { Key = DV.Familienstand.getrennt_lebend, Value = "getrennt lebend" }, 
                new DV.AuswahlItem<DV.Familienstand, string>() { Key = DV.Familienstand.Lebenspartnerschaft, Value = "Lebenspartnerschaft" },
                new DV.AuswahlItem<DV.Familienstand, string>() { Key = DV.Familienstand.LebenspartnerschaftAufgehoben, Value = "Lebenspartnerschaft aufgehoben" },
                new DV.AuswahlItem<DV.Familienstand, string>() { Key = DV.Familienstand.Lebenspartnerverstorben, Value = "Lebenspartner verstorben" }
            };
        }

        /// <summary>
        /// Maps one key to its label by switch; for example getrennt_lebend returns "getrennt
        /// lebend", and an integer cast to Familienstand that matches no case falls to default and
        /// returns "unbekannt".
        /// </summary>
        public static string getFamilienStaende(DV.Familienstand key)
        {
            // Every branch, default included, overwrites this start value, so the result never
            // depends on it.
            string retVal = "unbekannt";

            switch (key)
            {
                case DV.Familienstand.unbekannt: retVal = "unbekannt"; break;
                case DV.Familienstand.ledig: retVal = "ledig"; break;
                case DV.Familienstand.verheiratet: retVal = "verheiratet"; break;
                case DV.Familienstand.geschieden: retVal = "geschieden"; break;
                case DV.Familienstand.verwitwet: retVal = "verwitwet"; break;
                case DV.Familienstand.getrennt_lebend: retVal = "getrennt lebend"; break;
                case DV.Familienstand.Lebenspartnerschaft: retVal = "Lebenspartnerschaft"; break;
                case DV.Familienstand.LebenspartnerschaftAufgehoben: retVal = "Lebenspartnerschaft aufgehoben"; break;
                case DV.Familienstand.Lebenspartnerverstorben: retVal = "Lebenspartner verstorben"; break;
                default: retVal = "unbekannt"; break;
            }
            return retVal;
        }
    }
}
