using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Tax kind of a booking; VorSt, UmSt and Keine are the short names of the first three.
    /// </summary>
    public enum SteuerTyp
    {
        [Display(Name = "Keine Steuer")]
        KeineSteuer,
        [Display(Name = "Umsatzsteuer")]
        Umsatzsteuer,
        [Display(Name = "Vorsteuer")]
        Vorsteuer,
        Ausland,
        Brutto,
        Vereinnahmt,
        VorSt = Vorsteuer,
        UmSt = Umsatzsteuer,
        Keine = KeineSteuer
    }
}
