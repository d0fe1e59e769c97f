/*
 * Returns Herr, Frau and Firma as a new array on each call.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    public class AnredenMitFirma
    {
        public static string[] getAnreden()
        {
            return new string[] { "Herr", "Frau", "Firma" };
        }
    }
}
