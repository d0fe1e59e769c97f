/*
 * Supplies the fixed list of nationality choices, with German first and the entries for stateless
 * and other at the end.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    /// <summary>
    /// Nationality choices as stored in Staatsangehoerigkeit, German first (the import's default).
    /// </summary>
    public class Staatsangehoerigkeiten
    {
        public static string[] getStaatsangehoerigkeiten()
        {
            // A new array is built on every call, so a caller that sorts or changes its copy
            // leaves every other caller's list untouched. The order here is the order in which the
            // choices are offered.
            return new string[]
            {
                "Deutsch", "Afghanisch", "Albanisch", "Amerikanisch", "Belgisch", "Bosnisch", "Britisch", "Bulgarisch",
                "Chinesisch", "Dänisch", "Eritreisch", "Estnisch", "Finnisch", "Französisch", "Griechisch", "Indisch",
                "Irakisch", "Iranisch", "Irisch", "Italienisch", "Kasachisch", "Kosovarisch", "Kroatisch", "Lettisch",
                "Litauisch", "Luxemburgisch", "Marokkanisch", "Mazedonisch", "Moldauisch", "Montenegrinisch",
                "Niederländisch", "Norwegisch", "Österreichisch", "Pakistanisch", "Polnisch", "Portugiesisch",
                "Rumänisch", "Russisch", "Schwedisch", "Schweizerisch", "Serbisch", "Slowakisch", "Slowenisch",
                "Somalisch", "Spanisch", "Syrisch", "Tschechisch", "Tunesisch", "Türkisch", "Ukrainisch", "Ungarisch",
                "Vietnamesisch", "Weißrussisch", "Staatenlos", "Andere"
            };
        }
    }
}
