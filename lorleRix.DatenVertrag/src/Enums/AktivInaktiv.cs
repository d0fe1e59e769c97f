using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Active or inactive status filter.
    /// </summary>
    public enum AktivInaktiv
    {
        [Display(Name = "Aktiv")]
        Aktiv,
        [Display(Name = "Inaktiv")]
        Inaktiv
    }
}
