using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of a ledger account.
    /// </summary>
    public enum Kontoart
    {
        [Display(Name = "Bank/Kasse")]
        BankKasse,
        [Display(Name = "Anlagevermögen")]
        Anlagevermoegen,
        [Display(Name = "Erlöse")]
        Erloese,
        [Display(Name = "Aufwände")]
        Aufwaende,
        [Display(Name = "Forderungen")]
        Forderungen,
        [Display(Name = "Verbindlichkeiten")]
        Verbindlichkeiten,
        Ertraege,
        Forderungen_Verbindlichkeiten,
        Aufwendungen,
        Debitoren,
        Umsatzsteuer,
        Bank,
        Kasse,
        Aufwendung,
        Personenkonto,
        Erloeskonto,
        Bankkonto
    }
}
