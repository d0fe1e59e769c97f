/*
 * Supplies confession choices as string code/label pairs, unlike most lists here, whose keys are
 * enum values.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    public class Konfessionen
    {
        /// <summary>
        /// Keys are plain strings, so a stored code matches an entry only by exact string equality,
        /// and a code not listed here has no label.
        /// </summary>
        public static DV.AuswahlItem<string, string>[] getKonfessionen()
        {
            // The first entry pairs an empty key with Unbekannt, and the last key joins two codes
            // with a slash, so keys are not all two characters long.
            return new DV.AuswahlItem<string, string>[] 
            {
                new DV.AuswahlItem<string, string>() { Key = "", Value = "Unbekannt" },
                new DV.AuswahlItem<string, string>() { Key = "--", Value = "ohne Konfession" }, 
                new DV.AuswahlItem<string, string>() { Key = "ak", Value = "altkatholisch" }, 
                new DV.AuswahlItem<string, string>() { Key = "ev", Value = "evangelisch" }, 
                new DV.AuswahlItem<string, string>() { Key = "fr", Value = "franz. reformiert" },
                new DV.AuswahlItem<string, string>() { Key = "is", Value = "israelitisch" }, 
                new DV.AuswahlItem<string, string>() { Key = "jd", Value = "jüdisch" }, 
                new DV.AuswahlItem<string, string>() { Key = "lt", Value = "evangelisch-lutherisch" }, 
                new DV.AuswahlItem<string, string>() { Key = "rf", Value = "evangelisch reformiert" },
                new DV.AuswahlItem<string, string>() { Key = "rk", Value = "römisch-katholisch" }, 
                new DV.AuswahlItem<string, string>() { Key = "vd", Value = "ohne Konfession (bis 2004)" }, 
                new DV.AuswahlItem<string, string>() { Key = "rk/ev", Value = "römisch-katholisch/evangelisch" }
            };
        }
    }
}
