/*
 * Links a wage group, a service and a licence class to one Preis amount. Each link is a serialized
 * nullable ID paired with an unserialized navigation. Every ID may be null, so a row can leave out
 * any of the three references.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class LohnLeistung
    {
        [DataMember]
        [Key]
        public int LohnLeistungID { get; set; }

        [IgnoreDataMember]
        public virtual Lohngruppe Lohngruppe { get; set; }

        [DataMember]
        [ForeignKey("Lohngruppe")]
        public virtual int? LohngruppeID { get; set; }

        [IgnoreDataMember]
        public virtual Leistung Leistung { get; set; }

        [DataMember]
        [ForeignKey("Leistung")]
        public virtual int? LeistungID { get; set; }

        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse Klasse { get; set; }

        [DataMember]
        [ForeignKey("Klasse")]
        public virtual int? KlasseID { get; set; }

        /// <summary>
        /// Non-nullable, so it defaults to 0 when not set.
        /// </summary>
        [DataMember]
        public decimal Preis { get; set; } 

        [DataMember]
        public Boolean Geloescht { get; set; }
    }
}
