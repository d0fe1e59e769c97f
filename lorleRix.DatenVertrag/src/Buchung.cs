namespace lorleRix.DatenVertrag
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// A booking is double-entry: a debit account and amount on one side, a credit account and
    /// amount on the other, with optional input-tax and VAT postings. Rows are soft-deleted via
    /// Geloescht.
    /// </summary>
    public class Buchung
    {
        [Key]
        [DataMember]
        public Int32 BuchungID { get; set; }

        /// <summary>
        /// Liste von Buchungen, die aus der Splittung dieser Buchung ontstanden sind.
        /// </summary>
        [DataMember, InverseProperty("SplittParent")]
        public virtual List<Buchung> SplittBuchungen { get; set; }

        /// <summary>
        /// Buchung, die den Splitt ausgefĂĽhrt hat.
        /// </summary>
        [IgnoreDataMember]
        public virtual Buchung SplittParent { get; set; }

        /// <summary>
        /// Null for an original booking; a split child points to the booking it was split from. The
        /// parent is not serialized, so clients see only this ID.
        /// </summary>
        [ForeignKey("SplittParent"), DataMember]
        public virtual Nullable<int> SplittBuchungID { get; set; }

        [DataMember]
        public lorleRix.DatenVertrag.Vorgang Vorgang { get; set; }

        [DataMember]
        public DateTime Datum { get; set; }

        // Justiere Buchungstext
        [Display(Name="Buchungstext"), DataMember]
        public String Beschreibung { get; set; }

        /// <summary>
        /// Referenz zu Rechnung
        /// </summary>
        [IgnoreDataMember]
        public virtual Rechnung Ausgangsrechnung { get; set; }

        [ForeignKey("Ausgangsrechnung"), Display(Name = "Ausgangsrechnung"),DataMember ]
        public virtual Nullable<Int32> AusgangsrechnungID { get; set; }

        /// <summary>
        /// Referenz zu Schueler
        /// </summary>
        [IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }

        /// <summary>
        /// Nullable: a booking need not belong to a student or an instructor.
        /// </summary>
        [Display(Name="Schüler"),ForeignKey("Schueler"), DataMember]
        public virtual Nullable<Int32> SchuelerID { get; set; }

        /// <summary>
        /// Referenz zu Fahrlehrer
        /// </summary>
        [IgnoreDataMember]
        public virtual Fahrlehrer Fahrlehrer { get; set; }
        [Display(Name="Fahrlehrer"),DataMember, ForeignKey("Fahrlehrer")]
        public virtual Nullable<Int32> FahrlehrerID { get; set; }

        [DataMember]
        public String Beleg { get; set; }

        [DataMember]
        public Zahlungsart? Zahlungsart { get; set; }

        /// <summary>
        /// Referenz zum Sollkonto
        /// </summary>
        [IgnoreDataMember]
        public virtual Konto SollKonto { get; set; }

        /// <summary>
        /// Debit and credit sides are each optional, so a booking may carry only one of them.
        /// </summary>
        [ForeignKey("SollKonto"), Display(Name = "Sollkonto"), DataMember]
        public virtual Nullable<Int32> SollKontoID { get; set; }

        [Display(Name = "Sollbetrag"), DataMember]
        public Decimal? SollBetrag { get; set; }

        /// <summary>
        /// Referenz zum Habenkonto
        /// </summary>
        [IgnoreDataMember]
        public virtual Konto HabenKonto { get; set; }

        [DataMember, ForeignKey("HabenKonto"), Display(Name = "Habenkonto")]
        public virtual Nullable<Int32> HabenKontoID { get; set; }

        [DataMember, Display(Name = "Habenbetrag")]
        public decimal? HabenBetrag { get; set; }

        /// <summary>
        /// Referenz auf MwSt-Satz
        /// </summary>
        [IgnoreDataMember]
        public virtual MwSt MwSt { get; set; }

        [Display(Name="MwSt"),DataMember, ForeignKey("MwSt")]
        public virtual Nullable<Int32> MwStID { get; set; }

        /// <summary>
        /// Referenz auf Vorsteuerkonto
        /// </summary>
        [IgnoreDataMember]
        public virtual Konto VstKonto { get; set; }
        
        /// <summary>
        /// Input tax and VAT get their own account and amount, separate from the debit and credit
        /// amounts.
        /// </summary>
        [DataMember, ForeignKey("VstKonto"), Display(Name="Vorsteuerkonto")]
        public virtual Nullable<Int32> VstKontoID { get; set; }

        [Display(Name="Vorsteuerbetrag"), DataMember]
        public decimal? VstBetrag { get; set; }

        /// <summary>
        /// Referenz auf MwSt-Konto
        /// </summary>
        [IgnoreDataMember]
        public virtual Konto UstKonto { get; set; }

        [ForeignKey("UstKonto"), DataMember, Display(Name="MwSt-Konto")]
        public virtual Nullable<Int32> UstKontoID { get; set; }
        
        [DataMember, Display(Name="MwSt-Betrag")]
        public Decimal? UstBetrag { get; set; }

        /// <summary>
        /// NotMapped and has no DataMember, so it is neither stored nor sent to clients and must be
        /// set again after loading.
        /// </summary>
        [Display(Name = "Steuertyp"), NotMapped]
        public SteuerTyp SteuerTyp { get; set; }

        /// <summary>
        /// Soft delete: the row stays in the table; GeloeschtDatum and GeloeschtVon record when and
        /// by whom.
        /// </summary>
        [Display(Name = "Gelöscht"), DataMember]
        public bool Geloescht { get; set; }

        [DataMember]
        public DateTime? GeloeschtDatum { get; set; }

        [DataMember]
        public String GeloeschtVon { get; set; }

        [Display(Name = "Eingabedatum"), DataMember]
        public DateTime EingabeDatum { get; set; }

        // Beziehung zu einem Gutschein trifft nur fĂĽr Teilzahlungsgutscheine zu (Ă„uĂźerlicher SchlĂĽssel im Gutschein)
        /// <summary>
        /// Wenn es eine Buchung ist, ĂĽber die ein Gutschein bezahlt wird, steht hier ein Verweis auf den Gutschein
        /// </summary>
        [InverseProperty("BuchungZahlung")]
        public virtual List<Gutschein> GutscheinZahlung { get; set; }

        // Beziehung zu einem Gutschein trifft sowohl fĂĽr Vollzahlungsgutscheine als auch fĂĽr Einzahlungsgutscheine zu (Fremdschlissel Buchung.GutscheinEinloesungRef))
        /// <summary>
        /// Wenn es eine Buchung ist, ĂĽber die ein Gutschein eingelĂ¶st wird, steht hier ein Verweis auf den Gutschein
        /// </summary>
        [InverseProperty("BuchungEinloesung")]
        public virtual List<Gutschein> GutscheinEinloesung { get; set; }

        /// <summary>
        /// Has no DataMember, so it is left out of the data contract.
        /// </summary>
        public virtual List<RechnungZahlung> RechnungZahlungen { get; set; }

        public virtual LeistungListe LeistungListe { get; set; }
    }
}
