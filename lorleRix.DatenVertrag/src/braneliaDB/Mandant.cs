/*
 * Holds one Mandant record with name, Kundennummer, address and contact fields. Every property is
 * marked for data contract serialization, and the data annotations supply the key and the
 * validation rules.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag.braneliaDB
{
    /// <summary>
    /// Customer that one or more driving schools belong to.
    /// </summary>
    public class Mandant
    {
        /// <summary>
        /// Key marks this property as the identifier. Because it is an int, an unset value reads 0.
        /// </summary>
        [DataMember]
        [Key]
        public int MandantID { get; set; }

        /// <summary>
        /// Required fails validation for null, empty or whitespace-only text, and the same holds
        /// for the other Required strings here; fields without the mark may stay null.
        /// </summary>
        [DataMember]
        [Required]
        public string Mandantname { get; set; }

        [DataMember]
        public string Firma { get; set; }

        [DataMember]
        [Required]
        public string Kundennummer { get; set; }

        [DataMember]
        public string LizenzCode { get; set; }

        [DataMember]
        [Required]
        public string Strasse { get; set; }

        [DataMember]
        [Required]
        public string Postleitzahl { get; set; }

        [DataMember]
        [Required]
        public string Ort { get; set; }

        [DataMember]
        [Required]
        public string Land { get; set; }

        [DataMember]
        [Required]
        public string Telefon1 { get; set; }

        [DataMember]
        public string Telefax { get; set; }

        [DataMember]
        public string WebSiteURL { get; set; }

        [DataMember]
        public bool istMandant { get; set; }

        /// <summary>
        /// This has no Required mark, and as a value type left unset it reads DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime AngelegtAm { get; set; }
    }
}
