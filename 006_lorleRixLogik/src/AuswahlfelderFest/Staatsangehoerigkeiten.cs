namespace lorleRix.Logik.AuswahlfelderFest
{
    /// <summary>
    /// Nationality choices, written as the adjective the student data uses ("deutsch").
    /// </summary>
    public class Staatsangehoerigkeiten
    {
        public static string[] getStaatsangehoerigkeiten()
        {
            return new string[] { "deutsch", "afghanisch", "albanisch", "amerikanisch", "belgisch", "bosnisch", "britisch", "bulgarisch",
                "chinesisch", "dänisch", "eritreisch", "estnisch", "finnisch", "französisch", "griechisch", "indisch", "irakisch", "iranisch",
                "irisch", "italienisch", "kosovarisch", "kroatisch", "lettisch", "litauisch", "luxemburgisch", "marokkanisch", "mazedonisch",
                "moldauisch", "montenegrinisch", "niederländisch", "norwegisch", "österreichisch", "pakistanisch", "polnisch", "portugiesisch",
                "rumänisch", "russisch", "schwedisch", "schweizerisch", "serbisch", "slowakisch", "slowenisch", "somalisch", "spanisch",
                "syrisch", "thailändisch", "tschechisch", "tunesisch", "türkisch", "ukrainisch", "ungarisch", "vietnamesisch", "sonstige" };
        }
    }
}
