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
        Kritische_Situationen,
        // The numbered stages of the default practice topics (Standardwerte.Uebungsthemen): stages
        // 1 to 10 are the ten stages above in their listed order, 11 and 12 come after them.
        Fertigkeitsstufe1 = Grundstufe,
        Fertigkeitsstufe2 = Grundfahraufgaben,
        Fertigkeitsstufe3 = Aufbaustufe,
        Fertigkeitsstufe4 = Leistungsstufe,
        Fertigkeitsstufe5 = Ueberlandfahrten,
        Fertigkeitsstufe6 = Dunkelheitsfahrten,
        Fertigkeitsstufe7 = Autobahnfahrten,
        Fertigkeitsstufe8 = Reifestufe,
        Fertigkeitsstufe9 = Betriebs_und_Verkehrssicherheit,
        Fertigkeitsstufe10 = Kritische_Situationen,
        Fertigkeitsstufe11,
        Fertigkeitsstufe12
    }
}
