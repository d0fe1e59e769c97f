/*
 * Describes one billable service as an Entity Framework entity that is also serialized as a data
 * contract. Its names and yes/no flags are plain columns. MwSt and ErloesKonto are navigation
 * properties that are kept out of serialization, so their links travel only through the nullable
 * MwStID and ErloesKontoID values. The lists at the end hold records in other tables that refer to
 * a service, such as price, wage, booked-service and appointment rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class Leistung
    {
        /// <summary>
        /// Primary key. The DatenUebersicht indexes on this class run from 0 to 6 but are not in
        /// declaration order: Kürzel carries 3 and the VAT relation carries 4.
        /// </summary>
        [Key]
        [DataMember]
        [DatenUebersicht(index = 0)]
        public int LeistungID { get; set; }

        [Display(Name="Nummer")]
        [DataMember]
        [DatenUebersicht(index = 1)]
        public int LeistungNr { get; set; }

        /// <summary>
        /// Required on a string rejects null and, by default, an empty string as well.
        /// </summary>
        [DataMember]
        [DatenUebersicht(index=2)]
        [Required]
        [Display(Name="Name der Leistung")]
        public string LeistungName { get; set; }
  
        [Display(Name="Klassenbezogen")]
        [DataMember]
        public bool KlassenBezogen { get; set; }

        [DataMember]
        [Display(Name="Doppelklassenbezogen")]
        public bool DoppelklassenBezogen { get; set; }

        [Display(Name="Zeitabhängig")]
        [DataMember]
        public bool ZeitAbhaengig { get; set; }

        /// <summary>
        /// This is a separate member from the Standardleistung property further down, even though
        /// both carry the display name "Standardleistung".
        /// </summary>
        [Display(Name = "Standardleistung")]
        [DataMember]
        [DatenUebersicht(index=5)]
        public bool Ist_Standardleistung { get; set; }

        /// <summary>
        /// Ist_NurAutomatik and Ist_NurSchaltgetriebe are independent flags, and nothing here stops
        /// both from being true at once.
        /// </summary>
        [DataMember]
        public bool Ist_NurAutomatik { get; set; }

        [DataMember]
        public bool Ist_NurSchaltgetriebe { get; set; }

        [Display(Name = "UrsprungBranelia6")]
        [DataMember]
        [DatenUebersicht(index = 6)]
        public bool UrsprungBranelia6 { get; set; }

        [Display(Name = "Gesetzlich")]
        [DataMember]
        public bool Gesetzlich { get; set; }

        [Display(Name = "Fahrzeugabhängig")]
        [DataMember]
        public bool FahrzeugAbhaengig { get; set; }

        [Display(Name = "Schülerabhängig")]
        [DataMember]
        public bool SchuelerAbhaengig { get; set; }

        [Display(Name = "Lehrerabhängig")]
        [DataMember]
        public bool LehrerAbhaengig { get; set; }

        [Display(Name = "Theorieprüfung")]
        [DataMember]
        public bool Theoriepruefung { get; set; }

        [DataMember]
        [Display(Name="Praxisprüfung")]
        public bool Praxispruefung { get; set; }

        [DataMember]
        [Display(Name = "Gesonderte Abrechnung")]
        public bool GesonderteAbrechnung { get; set; }

        [DataMember]
        [Display(Name="Standardleistung")]
        public StandardLeistung Standardleistung { get; set; }

        [Display(Name="Gelöscht")]
        [DataMember]
        public bool Geloescht { get; set; }

        [DatenUebersicht(index=3)]
        [Display(Name="Kürzel")]
        [DataMember]
        public string LeistungNameKurz { get; set; }

        /// <summary>
        /// ForeignKey here names MwStID as the key property. Because the navigation is kept out of
        /// serialization, a serialized copy only carries the ID.
        /// </summary>
        [IgnoreDataMember]
        [ForeignKey("MwStID")]
        [DatenUebersicht(index=4)]
        public virtual MwSt MwSt { get; set; }
        
        /// <summary>
        /// Nullable, so a service may have no VAT rate assigned.
        /// </summary>
        [DataMember]
        [Display(Name="MwSt")]
        public virtual int? MwStID { get; set; }

        [Display(Name = "Anhängerabhängig")]
        [DataMember]
        public bool Ist_Anhaengerabhaengig { get; set; }

        /// <summary>
        /// Follows the same pattern as MwSt: the attribute points at ErloesKontoID, and that ID is
        /// what carries the link when the object is serialized.
        /// </summary>
        [ForeignKey("ErloesKontoID")]
        [IgnoreDataMember]
        public virtual Konto ErloesKonto { get; set; }

        [Display(Name="Erlöskonto")]
        [DataMember]
        public virtual int? ErloesKontoID { get; set; }

        [DataMember]
        public int? LeistungFarbe { get; set; }

        #region Listen
        public virtual List<AusbildungsrichtliniePraxis> AusbildungsrichtlinienPraxis { get; set; }

        public virtual List<LohnLeistung> ListeLohnLeistung { get; set; }

        public virtual List<PreisLeistung> ListePreisLeistung { get; set; }

        public virtual List<LeistungListe> LeistungListen { get; set; }

        public virtual List<Terminplaner> Termine { get; set; }
        #endregion
    }

}
