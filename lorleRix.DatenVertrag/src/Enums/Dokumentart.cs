using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Whether a word-processing document goes to one addressee or to many.
    /// </summary>
    public enum Dokumentart
    {
        [Display(Name = "Einzelbrief")]
        Einzel,
        [Display(Name = "Serienbrief")]
        Multi
    }
}
