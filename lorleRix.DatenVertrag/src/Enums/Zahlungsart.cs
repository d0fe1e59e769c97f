using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Payment method of a booking or a recorded service; Barzahlung is Bar.
    /// </summary>
    public enum Zahlungsart
    {
        [Display(Name = "Bar")]
        Bar,
        [Display(Name = "Scheck")]
        Scheck,
        [Display(Name = "Überweisung")]
        Ueberweisung,
        Barzahlung = Bar
    }
}
