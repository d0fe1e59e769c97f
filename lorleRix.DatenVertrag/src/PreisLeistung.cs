/*
 * Models one row of a price list: the price of one service within one Preisliste, optionally tied
 * to a licence class and a VAT entry, plus two flags for where the row is shown. Each reference
 * pairs a navigation property kept out of data-contract serialization with a serialized ID
 * property, so the relation travels only as a plain key.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    public class PreisLeistung
    {
        [DataMember]
        [Key]
        public Int32 PreisLeistungID { get; set; }

        [IgnoreDataMember]
        [ForeignKey("PreislisteID")]
        public virtual Preisliste Preisliste { get; set; }

        [DataMember]
        public virtual Int32 PreislisteID { get; set; }

        [IgnoreDataMember]
        [ForeignKey("LeistungID")]
        public virtual Leistung Leistung { get; set; }

        [DataMember]
        public virtual Int32 LeistungID { get; set; }

        /// <summary>
        /// Not mapped to a column, so these two values are never stored with the row.
        /// </summary>
        [NotMapped]
        public Int32 LeistungsNr { get; set; }

        [NotMapped]
        public String Leistungsbezeichnung { get; set; }


        [IgnoreDataMember]
        [ForeignKey("KlasseID")]
        public virtual Fuehrerscheinklasse Klasse { get; set; }

        [DataMember]
        public virtual Int32? KlasseID { get; set; }

        [DataMember]
        public Decimal? Preis { get; set; }

        [IgnoreDataMember]
        [ForeignKey("MwStID")]
        public virtual MwSt MwSt { get; set; }

        [DataMember]
        public virtual Int32? MwStID { get; set; }

        [DataMember]
        [Display(Name = "Preisliste anzeigen")]
        public Boolean AnzeigenPreisliste { get; set; }

        [DataMember]
        [Display(Name = "Auftrag anzeigen")]
        public Boolean AnzeigenAuftrag { get; set; }
    }
}
