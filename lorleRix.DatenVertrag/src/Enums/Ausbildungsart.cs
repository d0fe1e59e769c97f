using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Whether a seminar is held as group or single training.
    /// </summary>
    public enum Ausbildungsart
    {
        [Display(Name = "Gruppenausbildung")]
        Gruppenausbildung,
        [Display(Name = "Einzelausbildung")]
        Einzelausbildung
    }
}
