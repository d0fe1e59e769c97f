using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Tax kind of a booking.
    /// </summary>
    public enum SteuerTyp
    {
        [Display(Name = "Keine Steuer")]
        KeineSteuer,
        [Display(Name = "Umsatzsteuer")]
        Umsatzsteuer,
        [Display(Name = "Vorsteuer")]
        Vorsteuer,
        VorSt,
        UmSt,
        Ausland,
        Brutto,
        Vereinnahmt,
        Keine
    }
}
