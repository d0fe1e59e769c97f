using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Training stage of a practice topic, from Grundstufe to Kritische_Situationen.
    /// </summary>
    public enum Leistungsstufe
    {
        [Display(Name = "Grundstufe")]
        Grundstufe,
        [Display(Name = "Grundfahraufgaben")]
        Grundfahraufgaben,
        [Display(Name = "Aufbaustufe")]
        Aufbaustufe,
        [Display(Name = "Leistungsstufe")]
        Leistungsstufe,
        [Display(Name = "Überlandfahrten")]
        Ueberlandfahrten,
        [Display(Name = "Dunkelheitsfahrten")]
        Dunkelheitsfahrten,
        [Display(Name = "Autobahnfahrten")]
        Autobahnfahrten,
        [Display(Name = "Reifestufe")]
        Reifestufe,
        [Display(Name = "Betriebs und Verkehrssicherheit")]
        Betriebs_und_Verkehrssicherheit,
        [Display(Name = "Kritische Situationen")]
        Kritische_Situationen
    }
}
