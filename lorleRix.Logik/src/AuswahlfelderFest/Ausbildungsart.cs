/*
 * Builds the fixed choice list of training kinds, pairing each DatenVertrag.Ausbildungsart value
 * with its German label.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using lorleRix.DatenVertrag;

    public class Ausbildungsart
    {
        public static AuswahlItem<DatenVertrag.Ausbildungsart, string>[] getausbildungsart()
        {
            // The DatenVertrag prefix is needed because inside class Ausbildungsart the bare name
            // would mean this class, not the enum.
            return new AuswahlItem<DatenVertrag.Ausbildungsart, string>[] { new AuswahlItem<DatenVertrag.Ausbildungsart, string>() { Key = DatenVertrag.Ausbildungsart.Gruppenausbildung, Value = "Gruppenausbildung" }, new AuswahlItem<DatenVertrag.Ausbildungsart, string>() { Key = DatenVertrag.Ausbildungsart.Einzelausbildung, Value = "Einzelausbildung" } };
        }
    }
}
