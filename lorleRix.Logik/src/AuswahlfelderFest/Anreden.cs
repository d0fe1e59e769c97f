/*
 * Returns the salutations Herr and Frau as a new array per call.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    public class Anreden
    {
        public static string[] getAnreden()
        {
            return new string[] { "Herr", "Frau" };
        }
    }
}
