using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag.braneliaDB
{
    /// <summary>
    /// Driving school in the central directory, with the name and login of its own database.
    /// Every school belongs to exactly one Mandant.
    /// </summary>
    public class Fahrschule
    {
        /// <summary>
        /// Key that Benutzer.Fahrschulname references, so both have the same length.
        /// </summary>
        [DataMember]
        [Key]
        [MaxLength(128)]
        public string Fahrschulname { get; set; }

        [DataMember]
        public string Firma1 { get; set; }

        [DataMember]
        public string Firma2 { get; set; }

        [DataMember]
        [Required]
        public string Strasse { get; set; }

        [DataMember]
        public string HausNr { get; set; }

        [DataMember]
        [Required]
        public string Postleitzahl { get; set; }

        [DataMember]
        public string Plz { get; set; }

        [DataMember]
        [Required]
        public string Ort { get; set; }

        [DataMember]
        [Required]
        public string Land { get; set; }

        [DataMember]
        public string Telefon { get; set; }

        [DataMember]
        [Required]
        public string Telefon1 { get; set; }

        [DataMember]
        [Required]
        public string Telefon2 { get; set; }

        [DataMember]
        [Required]
        public string eMail { get; set; }

        [DataMember]
        public bool istMandant { get; set; }

        [DataMember]
        public int OrgTyp { get; set; }

        [DataMember]
        public int? LizenzschuelerBegrenzung { get; set; }

        [DataMember]
        public int? Schuelerzahl { get; set; }

        [DataMember]
        [Required]
        public string AvisiereinstellungenID { get; set; }

        [DataMember]
        [Required]
        public string Wertestring { get; set; }

        /// <summary>
        /// A deactivated school cannot be opened by any of its users.
        /// </summary>
        [DataMember]
        public bool Aktiv { get; set; }

        /// <summary>
        /// Name of the school's database and the SQL login for it, read by
        /// FahrschulContext.GetFahrschulConnectionString.
        /// </summary>
        [IgnoreDataMember]
        public string DBName { get; set; }

        [IgnoreDataMember]
        public string DBUser { get; set; }

        [IgnoreDataMember]
        public string DBPasswort { get; set; }

        [DataMember]
        public DateTime Erstelldatum { get; set; }

        [DataMember]
        public DateTime AngelegtAm { get; set; }

        [IgnoreDataMember]
        public virtual Mandant Mandant { get; set; }

        [DataMember]
        [ForeignKey("Mandant")]
        public int MandantID { get; set; }
    }
}
