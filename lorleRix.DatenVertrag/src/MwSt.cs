/*
 * Defines a VAT rate with its number, its rate value and a deletion flag, plus three optional
 * account links. It also lists the bookings, categories and services that refer to it. Each
 * account link pairs an unserialized Konto navigation with a serialized nullable ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class MwSt
    {
        [DatenUebersicht(index=0)]
        [DataMember]
        [Key]
        public int MwStID { get; set; }

        [Display(Name="Nummer")]
        [DatenUebersicht(index=1)]
        [DataMember]
        public int MwStNr { get; set; }

        /// <summary>
        /// Stored as a decimal; the class itself does not fix whether the value is a percentage or
        /// a fraction.
        /// </summary>
        [DatenUebersicht(index=2)]
        [DataMember]
        [Display(Name="Mehrwertsteuer - Satz")]
        public decimal MwStSatz { get; set; }

        [Display(Name="Gelöscht")]
        [DataMember]
        public Boolean Geloescht { get; set; }
        
        /// <summary>
        /// UstKonto, VstKonto and ZahlungErloeskonto all reference Konto, so each ID names its
        /// navigation explicitly to keep the three relations separate. All three IDs are nullable.
        /// </summary>
        [IgnoreDataMember]
        [Display(Name="Umsatzkonto")]
        public virtual Konto UstKonto { get; set; }

        [DataMember]
        [ForeignKey("UstKonto")]
        public virtual int? UstKontoID { get; set; }

        [IgnoreDataMember]
        [Display(Name="Vorsteuerkonto")]
        public virtual Konto VstKonto { get; set; }

        [DataMember]
        [ForeignKey("VstKonto")]
        public virtual int? VstKontoID { get; set; }

        [IgnoreDataMember]
        [Display(Name="Zahlungerlöskonto")]
        public virtual Konto ZahlungErloeskonto { get; set; }

        [DataMember]
        [ForeignKey("ZahlungErloeskonto")]
        public virtual int? ZahlungErloeskontoID { get; set; }

        public virtual List<Buchung> Buchungen { get; set; }

        public virtual List<Kategorie> Kategorien { get; set; }

        public virtual List<Leistung> Leistungen { get; set; }
    }
}
