/*
 * Holds one invoice: its prefix and number, date, amounts, print and dunning state, cancellation
 * reason, and optional links to payment terms, billing address and student. Payments are not
 * stored here directly but through RechnungZahlung rows, each joining the invoice to one booking
 * with its own amount. The DatenUebersicht indexes run from 0 to 6 without gaps, with the date at
 * 1 and the number at 2.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    public class Rechnung
    {
        [DataMember]
        [DatenUebersicht(index = 0)]
        [Key]
        public Int32 RechnungID { get; set; }

        [DataMember]
        [Display(Name = "Rechnungs-Präfix")]
        [MaxLength(6)]
        public String RePraefix { get; set; }

        /// <summary>
        /// Required and capped at 12 characters; with RePraefix capped at 6, the two strings
        /// together come to at most 18 characters.
        /// </summary>
        [DatenUebersicht(index = 2)]
        [DataMember]
        [Display(Name = "Rechnungs-Nr")]
        [Required]
        [MaxLength(12)]
        public String RechnungNr { get; set; }

        [DatenUebersicht(index = 1)]
        [DataMember]
        [Display(Name = "Rechnungsdatum")]
        public DateTime RechnungDatum { get; set; }

        [IgnoreDataMember]
        public virtual Zahlungsbedingung Zahlungsbedingung { get; set; }

        /// <summary>
        /// ForeignKey here names the navigation property, and the nullable type makes the payment
        /// terms optional; the same pattern holds for the billing address and the student below.
        /// </summary>
        [ForeignKey("Zahlungsbedingung")]
        [DataMember]
        [Display(Name = "Zahlungsbedingung")]
        public virtual Int32? ZahlungsbedingungID { get; set; }

        [IgnoreDataMember]
        public virtual SchuelerRechnungsadresse Rechnungsadresse { get; set; }

        [ForeignKey("Rechnungsadresse")]
        [DataMember]
        [Display(Name = "Rechnungsadresse")]
        public virtual Int32? RechnungsadresseID { get; set; }

        [DatenUebersicht(index = 3)]
        [IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }

        [ForeignKey("Schueler")]
        [DataMember]
        [Display(Name = "Schüler")]
        public virtual Int32? SchuelerID { get; set; }

        [DatenUebersicht(index = 4)]
        [DataMember]
        [Display(Name = "Rechnungsbetrag")]
        public Decimal RechnungBetrag { get; set; }

        [DatenUebersicht(index = 5)]
        [DataMember]
        [Display(Name = "Bereits Gezahlt")]
        
        public Decimal BereitsGezahlt { get; set; }

        [DatenUebersicht(index = 6)]
        [DataMember]
        public Boolean Gutgeschrieben { get; set; }

        /// <summary>
        /// Reason given when the invoice was cancelled; printed on the cancelled invoice.
        /// </summary>
        [DataMember]
        public String StornierungsGrund { get; set; }

        [DataMember]
        [Display(Name = "Mahnungen - Anzahl")]
        public Int32 AnzahlMahnungen { get; set; }

        [DataMember]
        public Boolean Gedruckt { get; set; }

        [DataMember]
        public String Versandadresse { get; set; }

        public virtual List<Buchung> Buchungen { get; set; }
        public virtual List<LeistungListe> Leistungen { get; set; }
        /// <summary>
        /// Each entry is keyed by this invoice plus one booking, so a booking appears at most once
        /// in this list.
        /// </summary>
        public virtual List<RechnungZahlung> Zahlungen { get; set; }
    }
}
