/*
 * Records one payment reminder for a student: its level, date, amount and fee, header and footer
 * texts, the date up to which services are included, and an optional link to a single service
 * entry. Summe is computed on each read and is not stored.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class Mahnung
    {
        [DataMember]
        [Key]
        public int MahnungID { get; set; } // 'nMahnungen_ID'

        /// <summary>
        /// Range validation accepts only the values 1, 2 or 3.
        /// </summary>
        [DataMember]
        [Display(Name="Mahnung Nummer")]
        [Range(1,3)]
        public int Nr { get; set; } // 'sNummer'

        [Display(Name="Datum")]
        [DataMember]
        public DateTime Datum { get; set; } // 'dDatum'

        [Display(Name="Betrag")]
        [DataMember]
        public decimal Betrag { get; set; } // 'sBetrag'

        /// <summary>
        /// Displayed and edited with exactly two decimals; for example, 5 shows as 5.00, using the
        /// current culture's decimal separator.
        /// </summary>
        [Display(Name="Mahnungsgebühr")]
        [DisplayFormat(DataFormatString="{0:f2}",ApplyFormatInEditMode=true)]
        [DataMember]
        public decimal Gebuehr { get; set; } // 'sBetrag2'

        /// <summary>
        /// Computed on each read: for example, a Betrag of 50.00 plus a Gebuehr of 5.00 gives
        /// 55.00. NotMapped keeps it out of the table, and it has no setter.
        /// </summary>
        [NotMapped]
        public decimal Summe { get { return Betrag + Gebuehr; } }

        [DataMember]
        public Boolean Storniert { get; set; } // 'dStorno'

        [IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }

        [DataMember]
        [Required]
        [Display(Name="Schüler")]
        [ForeignKey("Schueler")]
        public virtual int? SchuelerID { get; set; } // 's1Adressen_Kunden_ID' BezugsTabelle('1Adressen_Kunden', 'n1Adressen_Kunden_ID', 'sName')

        [Display(Name="Leistungen bis")]
        [DataMember]
        public DateTime LeistungenBis { get; set; } // 'dLeistungenBis'

        [DataMember]
        [Display(Name="Mahnungskopf")]
        public String MahnungKopf { get; set; } // 'sMahnungKopf'

        [Display(Name="Mahnungsfuß")]
        [DataMember]
        public String MahnungFuss { get; set; } // 'sMahnungFuss'

        [IgnoreDataMember]
        public virtual LeistungListe LeistungListe { get; set; }

        [DataMember]
        [ForeignKey("LeistungListe")]
        public virtual int? LeistungListeID { get; set; }
    }
}
