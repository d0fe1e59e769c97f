/*
 * Lists marital states with German Display names. The members take the values 0 to 8 in order, so
 * default(Familienstand) and any unset field read as unbekannt.
 */
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Marital status of a student or an instructor.
    /// </summary>
    public enum Familienstand
    {
        [Display(Name = "unbekannt")]
        unbekannt,
        [Display(Name = "ledig")]
        ledig,
        [Display(Name = "verheiratet")]
        verheiratet,
        [Display(Name = "geschieden")]
        geschieden,
        [Display(Name = "verwitwet")]
        verwitwet,
        /// <summary>
        /// Display supplies the spaced text "getrennt lebend", which the enum name itself cannot
        /// contain.
        /// </summary>
        [Display(Name = "getrennt lebend")]
        getrennt_lebend,
        [Display(Name = "Lebenspartnerschaft")]
        Lebenspartnerschaft,
        [Display(Name = "Lebenspartnerschaft aufgehoben")]
        LebenspartnerschaftAufgehoben,
        [Display(Name = "Lebenspartner verstorben")]
        Lebenspartnerverstorben
    }
}
