/*
 * Records an amount passed from one Fahrlehrer to another on a date. Fahrlehrer lists these rows
 * as sent or received through matching InverseProperty attributes.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorleRix.DatenVertrag
{
    public class FahrlehrerZahlung
    {
        [Key, DataMember]
        public Int32 FahrlehrerZahlungID { get; set; }
        [DataMember]
        public DateTime Datum { get; set; }

        [IgnoreDataMember]
        public virtual Fahrlehrer SenderFahrlehrer { get; set; }
        /// <summary>
        /// Sender and recipient ids are nullable, so either side of a payment may be left empty;
        /// Betrag is a non-nullable decimal that defaults to 0.
        /// </summary>
        [ForeignKey("SenderFahrlehrer"),DataMember,Display(Name="Sender der Zahlung")]
        public virtual Nullable<Int32> SenderFahrlehrerID { get; set; }

        [IgnoreDataMember]
        public virtual Fahrlehrer EmpfaengerFahrlehrer { get; set; }
        [ForeignKey("EmpfaengerFahrlehrer"), DataMember, Display(Name = "Empfänger der Zahlung")]
        public virtual Nullable<Int32> EmpfaengerFahrlehrerID { get; set; }
        [DataMember]
        public String Beschreibung { get; set; }
        [DataMember]
        public Decimal Betrag { get; set; }
    }
}
