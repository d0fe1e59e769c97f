/*
 * Supplies the fixed choices for the Antragsart selection field: eight DatenVertrag.Antragsart
 * values, each paired with its German label, in array order. Two labels, for Neuerteilung_20 and
 * Umschreibung_31, add the paragraph number that those enum names carry as a suffix. A new array
 * is built on every call, so a caller may change its copy without affecting other callers.
 */
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.AuswahlfelderFest
{
    public class Antragsarten
    {
        public static AuswahlItem<DatenVertrag.Antragsart, string>[] getAntragsArten()
        {
            return new AuswahlItem<DatenVertrag.Antragsart, string>[]
            {
            new AuswahlItem<DatenVertrag.Antragsart, string> {Key = DatenVertrag.Antragsart.OhneAntrag, Value = "Ohne Antrag" },
            new AuswahlItem<DatenVertrag.Antragsart, string> {Key = DatenVertrag.Antragsart.Ersterteilung, Value = "Ersterteilung" },
            new AuswahlItem<DatenVertrag.Antragsart, string> {Key = DatenVertrag.Antragsart.Erweiterung, Value = "Erweiterung" },
            new AuswahlItem<DatenVertrag.Antragsart, string> {Key = DatenVertrag.Antragsart.Fahrschulwechsel, Value = "Fahrschulwechsel" },
            new AuswahlItem<DatenVertrag.Antragsart, string> {Key = DatenVertrag.Antragsart.Neuerteilung_20, Value = "Neuerteilung (§20)" },
            new AuswahlItem<DatenVertrag.Antragsart, string> {Key = DatenVertrag.Antragsart.Umschreibung_31, Value = "Umschreibung (§31)" },
            new AuswahlItem<DatenVertrag.Antragsart, string> {Key = DatenVertrag.Antragsart.Verlängerung, Value = "Verlängerung" },
            new AuswahlItem<DatenVertrag.Antragsart, string> {Key = DatenVertrag.Antragsart.Sonstige, Value = "Sonstige" },
            };
        }
    }
}
