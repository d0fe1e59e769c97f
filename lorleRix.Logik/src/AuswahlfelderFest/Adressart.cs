/*
 * Supplies the fixed choices for the Adressart selection field: five DatenVertrag.Adressart
 * values, each paired with its German display label, in array order and built anew on every call.
 */
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.AuswahlfelderFest
{
    public class Adressart
    {
        public static AuswahlItem<DatenVertrag.Adressart, string>[] getAdressart()
        {
            // Qualified with DatenVertrag because inside this namespace the bare name Adressart
            // would resolve to this class, not to the enum.
            return new AuswahlItem<DatenVertrag.Adressart, string>[]
            {
            new AuswahlItem<DatenVertrag.Adressart, string> {Key = DatenVertrag.Adressart.Schueler, Value = "Schüler" },
            new AuswahlItem<DatenVertrag.Adressart, string> {Key = DatenVertrag.Adressart.Teilnehmer, Value = "Teilnehmer" },
            new AuswahlItem<DatenVertrag.Adressart, string> {Key = DatenVertrag.Adressart.Fahrlehrer, Value = "Fahrlehrer" },
            new AuswahlItem<DatenVertrag.Adressart, string> {Key = DatenVertrag.Adressart.Behörden, Value = "Behörden" },
            new AuswahlItem<DatenVertrag.Adressart, string> {Key = DatenVertrag.Adressart.Sonstige, Value = "Sonstige" },
            };
        }
    }
}
