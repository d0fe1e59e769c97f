/*
 * Supplies exam-result choices keyed by string, so that besides "true" and "false" an empty key
 * can stand for an unknown result.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    public class Pruefungsergebnis
    {
        public static DV.AuswahlItem<string, string>[] getErgebnisse()
        {
            // The order is unknown first, then passed, then failed.
            return new DV.AuswahlItem<string, string>[]
            {
                new DV.AuswahlItem<string, string>() { Key = "", Value = "unbekannt" },
                new DV.AuswahlItem<string, string>() { Key = "true", Value = "bestanden" },
                new DV.AuswahlItem<string, string>() { Key = "false", Value = "nicht bestanden" }
            };                
        }
    }
}
