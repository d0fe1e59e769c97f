/*
 * Joins one invoice to one booking and records the part of that booking, with its VAT amount, that
 * is assigned to the invoice.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    public class RechnungZahlung
    {
        [IgnoreDataMember]
        public virtual Rechnung Rechnung { get; set; }

        /// <summary>
        /// Column orders 1 and 2 make the composite key (RechnungID, BuchungID), so each pair
        /// exists once; a booking split over two invoices gives two rows.
        /// </summary>
        [DataMember]
        [Column(Order = 1)]
        [ForeignKey("Rechnung")]
        [Key]
        public virtual Int32 RechnungID { get; set; }

        [IgnoreDataMember]
        public virtual Buchung Buchung { get; set; }

        [DataMember]
        [Column(Order = 2)]
        [ForeignKey("Buchung")]
        [Key]
        public virtual Int32 BuchungID { get; set; }

        [DataMember]
        public Decimal Betrag { get; set; }

        [DataMember]
        public Decimal MwStBetrag { get; set; }
    }
}
