/*
 * Records one booked or performed occurrence of a Leistung: when it happened, for which student,
 * instructor, vehicle, trailer, examiner and appointment, with its price, wage and payment state.
 * Each relation is a pair of an unserialized virtual navigation and a serialized nullable ID. A
 * ForeignKey attribute on the ID names the navigation, so serialized copies carry only IDs.
 * Invoice, VAT, signature and log-book links work the same way, while a few helper values are
 * marked NotMapped and never reach the database.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class LeistungListe
    {
        [Key]
        [DataMember]
        [DatenUebersicht(index = 0)]
        public int LeistungListeID { get; set; }

        #region Beziehung Leistungen

        [IgnoreDataMember]
        [DatenUebersicht(index = 1)]
        public virtual Leistung Leistung { get; set; }

        /// <summary>
        /// Required on a nullable int makes Entity Framework treat the Leistung relation as
        /// mandatory, and validation rejects a null LeistungID.
        /// </summary>
        [DataMember]
        [Required]
        [Display(Name = "Leistung")]
        [ForeignKey("Leistung")]
        public virtual int? LeistungID { get; set; }
        #endregion

        
        [DataMember]
        [DatenUebersicht(index=2)]
        public DateTime Datum { get; set; }

        /// <summary>
        /// Anfangszeit and Dauer are both optional, and nothing here derives one from the other or
        /// from Datum.
        /// </summary>
        [DataMember]
        public TimeSpan? Anfangszeit { get; set; }

        [DataMember]
        public int? Dauer { get; set; }

        #region Klasse
        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse Klasse { get; set; }

        [Display(Name = "Klasse")]
        [DataMember]
        [ForeignKey("Klasse")]
        public virtual int? KlasseID { get; set; }
        #endregion

        #region Fahrzeug

        /// <summary>
        /// Fahrzeug and Anhaenger both reference the Fahrzeug type, so each one needs its own
        /// explicit ForeignKey pairing to keep the two relations apart.
        /// </summary>
        [IgnoreDataMember]
        public virtual Fahrzeug Fahrzeug { get; set; }

        [Display(Name = "Fahrzeug")]
        [DataMember]
        [ForeignKey("Fahrzeug")]
        public virtual int? FahrzeugID { get; set; }
        #endregion

        /// <summary>
        /// Nullable, so an unset result stays distinct from false.
        /// </summary>
        [DataMember]
        public Boolean? Bestanden { get; set; }

        #region Schueler

        [IgnoreDataMember]
        [DatenUebersicht(index=3)]
        public virtual Schueler Schueler { get; set; }

        [Display(Name = "Schüler")]
        [DataMember]
        [ForeignKey("Schueler")]
        public virtual int? SchuelerID { get; set; }
        #endregion

        [DataMember]
        public decimal? Preis { get; set; }

        #region Fahrlehrer
        [IgnoreDataMember]
        public virtual Fahrlehrer Fahrlehrer { get; set; }

        [Display(Name = "Fahrlehrer")]
        [DataMember]
        [ForeignKey("Fahrlehrer")]
        public virtual int? FahrlehrerID { get; set; }
        #endregion

        #region Lohn
        [DataMember]
        public decimal? Lohn { get; set; }

        /// <summary>
        /// Bezahlt is independent of BezahltAm and BezahltMit: this class never sets any of the
        /// three from the others.
        /// </summary>
        [DataMember]
        public Boolean Bezahlt { get; set; }

        [DataMember]
        [Display(Name = "Bezahlt am")]
        public DateTime? BezahltAm { get; set; }

        [DataMember]
        [Display(Name = "Bezahlt mit")]
        public Zahlungsart? BezahltMit { get; set; }
        #endregion

        #region Prüfer

        [IgnoreDataMember]
        public virtual Fahrpruefer Pruefer { get; set; }

        [DataMember]
        [ForeignKey("Pruefer")]
        [Display(Name="Prüfer")]
        public virtual int? PrueferID { get; set; }
        #endregion
        #region Rechnungsdaten

        [IgnoreDataMember]
        public virtual Rechnung Rechnung { get; set; }

        [ForeignKey("Rechnung")]
        [Display(Name="Rechnung")]
        [DataMember]
        public virtual int? RechnungID { get; set; }
        #endregion

        #region Steuern

        [IgnoreDataMember]
        public virtual MwSt MwSt { get; set; }

        [Display(Name="MwSt")]
        [DataMember]
        [ForeignKey("MwSt")]
        public virtual int? MwStID { get; set; }
        #endregion
        
        
        [DataMember]
        [Display(Name="Datum - Lehrer")]
        public DateTime? DatumLehrer { get; set; }

        #region Fahrzeug für Anhänger
        [IgnoreDataMember]
        public virtual Fahrzeug Anhaenger { get; set; }

        [Display(Name = "Anhänger")]
        [DataMember]
        [ForeignKey("Anhaenger")]
        public virtual int? AnhaengerID { get; set; }
        #endregion
        #region Beziehung Fahrunterricht
        [IgnoreDataMember]
        public virtual Terminplaner Termin { get; set; }

        [Display(Name = "Termin")]
        [DataMember]
        [ForeignKey("Termin")]
        public virtual int? TerminID { get; set; }
        #endregion

        #region Unterschrift
        [IgnoreDataMember]
        public virtual Unterschrift Unterschrift { get; set; }

        [ForeignKey("Unterschrift")]
        [Display(Name = "Unterschrift")]
        [DataMember]
        public virtual int? UnterschriftID { get; set; }

        /// <summary>
        /// NotMapped: the signature string is held only in memory and has no database column. The
        /// persisted link is UnterschriftID.
        /// </summary>
        [NotMapped]
        public String UnterschriftBase64 { get; set; }
        #endregion

        [Display(Name="Gelöscht")]
        [DataMember]
        public bool Geloescht { get; set; }

        /// <summary>
        /// Gibt an, ob das Objekt geändert wurde oder nicht
        /// </summary>
        [DataMember]
        public Boolean Dirty { get; set; }

        /// <summary>
        /// NotMapped, so this flag is not stored and is false after loading unless code sets it.
        /// </summary>
        [NotMapped]
        [Display(Name = "Hat Fahrtenbucheintrag")]
        public bool HatFahrtenbucheintrag { get; set; }

        public virtual Fahrtenbuch Fahrtenbuch { get; set; }
        /// <summary>
        /// NotMapped, so this is not a column, and Entity Framework does not use it as the key of
        /// the Fahrtenbuch relation above.
        /// </summary>
        [NotMapped]
        public virtual Nullable<int> FahrtenbuchID { get; set; }

        public virtual Buchung Buchung { get; set; }
    }
}
