using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of a ledger account. Cash and bank accounts are 1, the kind Einnahmenabgleich takes
    /// for the cash accounts. The members after Umsatzsteuer are the other
    /// names the callers use for these kinds; each carries the display name of its kind, since
    /// ToString may give any name of a value.
    /// </summary>
    public enum Kontoart
    {
        [Display(Name = "Bank/Kasse")]
        BankKasse = 1,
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
        [Display(Name = "Umsatzsteuer")]
        Umsatzsteuer,
        [Display(Name = "Bank/Kasse")]
        Forderungen_Verbindlichkeiten = BankKasse,
        [Display(Name = "Bank/Kasse")]
        Bank = BankKasse,
        [Display(Name = "Bank/Kasse")]
        Kasse = BankKasse,
        [Display(Name = "Bank/Kasse")]
        Bankkonto = BankKasse,
        [Display(Name = "Erlöse")]
        Ertraege = Erloese,
        [Display(Name = "Erlöse")]
        Erloeskonto = Erloese,
        [Display(Name = "Aufwände")]
        Aufwendungen = Aufwaende,
        [Display(Name = "Aufwände")]
        Aufwendung = Aufwaende,
        [Display(Name = "Forderungen")]
        Debitoren = Forderungen,
        [Display(Name = "Forderungen")]
        Personenkonto = Forderungen
    }
}
