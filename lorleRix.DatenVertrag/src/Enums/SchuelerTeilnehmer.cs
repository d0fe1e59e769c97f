using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Separates students in driving training from seminar participants.
    /// </summary>
    public enum SchuelerTeilnehmer
    {
        [Display(Name = "Schüler")]
        Schueler,
        [Display(Name = "Teilnehmer")]
        Teilnehmer
    }
}
