using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of a contact entry. Email is 4: the KontaktMigration moves contacts with KontaktArt = 4
    /// into Schueler.EMail, so that value must stay. The members after Andere are the other names
    /// the callers use for these kinds.
    /// </summary>
    public enum Kontaktart
    {
        [Display(Name = "Telefon")]
        Telefon,
        [Display(Name = "Mobil")]
        Mobil,
        [Display(Name = "Fax")]
        Fax,
        [Display(Name = "Instant Messenger")]
        Instant_Messenger,
        Email = 4,
        [Display(Name = "Facebook")]
        Facebook,
        [Display(Name = "Google+")]
        GooglePlus,
        [Display(Name = "Andere")]
        Andere,
        EMailPrivat = Email,
        Handy = Mobil,
        TelefonMobil = Mobil,
        Mobiltelefon = Mobil,
        TelefonTagsUeber = Telefon,
        Privat = Telefon
    }
}
