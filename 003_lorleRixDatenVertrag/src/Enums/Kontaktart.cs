using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of a contact entry. Email is 4: the KontaktMigration moves contacts with KontaktArt = 4
    /// into Schueler.EMail, so that value must stay.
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
        EMailPrivat,
        Handy,
        TelefonTagsUeber,
        TelefonMobil,
        Mobiltelefon,
        Privat
    }
}
