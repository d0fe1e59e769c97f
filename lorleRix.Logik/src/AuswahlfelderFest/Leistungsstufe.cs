/*
 * Supplies the ten training stages as enum/label pairs in a fixed order, from Grundstufe through
 * Reifestufe to two closing topic entries.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    /// <summary>
    /// The class shares its name with the DatenVertrag enum, so the file reaches the enum through
    /// the DV alias.
    /// </summary>
    public class Leistungsstufe
    {
        /// <summary>
        /// A new array is created on each call, so changes a caller makes to it are not seen by
        /// other callers.
        /// </summary>
        public static DV.AuswahlItem<DV.Leistungsstufe, string>[] getLeistungsstufen()
        {
            // Underscores and the ue spelling in enum names become spaces and Ü in the labels, as
            // with Betriebs_und_Verkehrssicherheit and Ueberlandfahrten.
            return new DV.AuswahlItem<DV.Leistungsstufe, string>[]
                {
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Grundstufe, Value = "Grundstufe" },
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Grundfahraufgaben, Value = "Grundfahraufgaben" },
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Aufbaustufe, Value = "Aufbaustufe" },
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Leistungsstufe, Value = "Leistungsstufe" },
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Ueberlandfahrten, Value = "Überlandfahrten" },
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Dunkelheitsfahrten, Value = "Dunkelheitsfahrten" },
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Autobahnfahrten, Value = "Autobahnfahrten" },
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Reifestufe, Value = "Reifestufe" },
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Betriebs_und_Verkehrssicherheit, Value = "Betriebs und Verkehrssicherheit" },
                    new DV.AuswahlItem<DV.Leistungsstufe, string>() { Key = DV.Leistungsstufe.Kritische_Situationen, Value = "Kritische Situationen" }
                };
        }
    }
}
