using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of seminar; the numbered members carry the seminar codes, FES and ASF are their short
    /// names.
    /// </summary>
    public enum Seminarart
    {
        [Display(Name = "FES")]
        FE_Seminar_110306,
        [Display(Name = "ASF")]
        FE_Seminar_110703,
        [Display(Name = "ASP")]
        FE_Seminar_110704,
        [Display(Name = "FSF")]
        FE_Seminar_110705,
        FES = FE_Seminar_110306,
        ASF = FE_Seminar_110703
    }
}
