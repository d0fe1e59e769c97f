using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of addressee of a word-processing document.
    /// </summary>
    public enum Adressart
    {
        [Display(Name = "Schüler")]
        Schueler,
        [Display(Name = "Teilnehmer")]
        Teilnehmer,
        [Display(Name = "Fahrlehrer")]
        Fahrlehrer,
        [Display(Name = "Behörden")]
        Behörden,
        [Display(Name = "Sonstige")]
        Sonstige
    }
}
