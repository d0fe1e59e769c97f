/*
 * Supplies the four seminar kinds, pairing each FE_Seminar enum value with a short code label such
 * as FES or ASF.
 */
using lorleRix.DatenVertrag;
namespace lorleRix.Logik.AuswahlfelderFest
{
    public class Seminarart
    {
        public static AuswahlItem<DatenVertrag.Seminarart, string>[] GetSeminarart()
        {
            // The enum is written as DatenVertrag.Seminarart because inside class Seminarart the
            // bare name means this class; the same codes prefix course-fee and session entries in
            // Standardleistungen.
            return new AuswahlItem<DatenVertrag.Seminarart, string>[] {
                    new AuswahlItem<DatenVertrag.Seminarart, string> { Key = DatenVertrag.Seminarart.FE_Seminar_110306, Value = "FES" },
                    new AuswahlItem<DatenVertrag.Seminarart, string> { Key = DatenVertrag.Seminarart.FE_Seminar_110703, Value = "ASF" },
                    new AuswahlItem<DatenVertrag.Seminarart, string> { Key = DatenVertrag.Seminarart.FE_Seminar_110704, Value = "ASP" },
                    new AuswahlItem<DatenVertrag.Seminarart, string> { Key = DatenVertrag.Seminarart.FE_Seminar_110705, Value = "FSF" },
                };
        }
    }
}
