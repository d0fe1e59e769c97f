using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag.braneliaDB
{
    /// <summary>
    /// Login of a user in the central database. The key is the pair of user name and school name,
    /// so the same user name can exist once per driving school.
    /// </summary>
    public class Benutzer
    {
        [DataMember]
        [Key]
        [Column(Order = 0)]
        [MaxLength(128)]
        public string Benutzername { get; set; }

        [DataMember]
        [Key]
        [Column(Order = 1)]
        [MaxLength(128)]
        [ForeignKey("Fahrschule")]
        public string Fahrschulname { get; set; }

        [IgnoreDataMember]
        public virtual Fahrschule Fahrschule { get; set; }

        [DataMember]
        [Required]
        public string Anrede { get; set; }

        [DataMember]
        [Required]
        public string Nachname { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [Required]
        public string Vorname { get; set; }

        [DataMember]
        [Required]
        public string Taetigkeit { get; set; }

        [DataMember]
        public string EMail { get; set; }

        /// <summary>
        /// A deactivated user cannot log in; the column is named aktiv in the database.
        /// </summary>
        [DataMember]
        [Column("aktiv")]
        public bool Aktiv { get; set; }

        [DataMember]
        public Rolle Rolle { get; set; }

        /// <summary>
        /// Permission profile in the school's database (Berechtigung.BerechtigungID).
        /// </summary>
        [DataMember]
        public int BerechtigungID { get; set; }

        /// <summary>
        /// Student record of a student login, if any.
        /// </summary>
        [DataMember]
        public int? SchuelerID { get; set; }

        [DataMember]
        public int LizenzschuelerBegrenzung { get; set; }

        /// <summary>
        /// Password hash.
        /// </summary>
        [IgnoreDataMember]
        [Required]
        public string Passwort { get; set; }

        /// <summary>
        /// Code sent for a password reset and the time until which it is valid.
        /// </summary>
        [IgnoreDataMember]
        public string ResetCode { get; set; }

        [IgnoreDataMember]
        public DateTime? ResetCodeGueltigBis { get; set; }

        [DataMember]
        public DateTime LetzterLogin { get; set; }

        [DataMember]
        public DateTime VorletzterLogin { get; set; }

        [DataMember]
        public DateTime Erstelldatum { get; set; }

        [DataMember]
        public DateTime AngelegtAm { get; set; }

        [DataMember]
        public DateTime GeaendertAm { get; set; }
    }
}
