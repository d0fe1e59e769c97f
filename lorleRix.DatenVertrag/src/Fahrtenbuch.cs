/*
 * Describes one logbook trip: day, times, odometer readings, vehicle, trip type, purpose,
 * destination and instructor. Vehicle and instructor each pair a navigation property kept out of
 * serialization with a required nullable id.
 */
namespace lorleRix.DatenVertrag
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;
    
    public class Fahrtenbuch
    {
        [Key]
        [DataMember, DatenUebersicht(index=0)]
        public int FahrtenbuchID { get; set; }

        [DataMember, DatenUebersicht(index=1), Required]
        public System.DateTime Datum { get; set; }

        /// <summary>
        /// Anfangszeit and Endzeit are TimeSpan values held beside Datum; no property here combines
        /// them into a full timestamp.
        /// </summary>
        [DataMember, DatenUebersicht(index=2), Required]
        public System.TimeSpan Anfangszeit { get; set; }

        [Required, DataMember]
        public TimeSpan Endzeit { get; set; }

        /// <summary>
        /// Odometer readings are plain ints, and no property in this class computes a distance from
        /// them.
        /// </summary>
        [Display(Name="KMST - Anfang"), DataMember, Required]
        public int KM_Anfang { get; set; }

        [Display(Name="KMST - Ende"), DataMember, Required]
        public int KM_Ende { get; set; }

        /// <summary>
        /// Referenz auf Fahrzeug
        /// </summary>
        [DatenUebersicht(index=3), IgnoreDataMember]
        public virtual Fahrzeug Fahrzeug { get; set; }

        [Display(Name="Fahrzeug"), DataMember, ForeignKey("Fahrzeug"), Required]
        public virtual Nullable<Int32> FahrzeugID { get; set; }

        [Display(Name="Fahrttyp"), DatenUebersicht(index=4), DataMember, Required]
        public Fahrttyp FahrtTyp { get; set; }

        [DataMember, Required]
        public String Zweck { get; set; }

        [Required, DataMember]
        public String Zielort { get; set; }

        /// <summary>
        /// Referenz auf Fahrlehrer
        /// </summary>
        [IgnoreDataMember]
        public virtual Fahrlehrer Fahrlehrer { get; set; }

        [Display(Name="Fahrlehrer"),DatenUebersicht(index=5), ForeignKey("Fahrlehrer"), Required, DataMember]
        public virtual Nullable<Int32> FahrlehrerID { get; set; }

        [Display(Name = "Gelöscht"), DataMember]
        public Boolean Geloescht { get; set; }

        /// <summary>
        /// Dirty is serialized and mapped like the other fields and defaults to false.
        /// </summary>
        [DataMember]
        public bool Dirty { get; set; }

        public virtual LeistungListe LeistungListe { get; set; }
    }
}
