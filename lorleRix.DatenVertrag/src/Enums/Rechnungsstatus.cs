using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Status of an invoice; Gutgeschrieben marks a credited invoice.
    /// </summary>
    public enum Rechnungsstatus
    {
        [Display(Name = "Aktiv")]
        Aktiv,
        [Display(Name = "Gutgeschrieben")]
        Gutgeschrieben
    }
}
