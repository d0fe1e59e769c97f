/*
 * Pairs the two DatenVertrag.AktivInaktiv values with their display labels, Aktiv first. GetStatus
 * builds a new array on every call, and the enum is qualified because this class shares its name.
 */
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.AuswahlfelderFest
{
    public class AktivInaktiv
    {
        public static AuswahlItem<DatenVertrag.AktivInaktiv, string>[] GetStatus()
        {
            return new AuswahlItem<DatenVertrag.AktivInaktiv, string>[] {
                new AuswahlItem<DatenVertrag.AktivInaktiv, string> { Key = DatenVertrag.AktivInaktiv.Aktiv, Value = "Aktiv" },
                new AuswahlItem<DatenVertrag.AktivInaktiv, string> { Key = DatenVertrag.AktivInaktiv.Inaktiv, Value = "Inaktiv" }
            };
        }
    }
}
