using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag {
    /// <summary>
    /// Der Gesetzgeber schreibt eine bestimmte Anzahl von Fahrstunden vor. 
    /// </summary>
    public class AusbildungsrichtliniePraxis {
        /// <summary>
        /// Primaerschluessel
        /// </summary>
        [DataMember]
        [Key]
        public int AusbildungsrichtliniePraxisID { get; set; }

        /// <summary>
        /// Zugehoerige Ausbildungsrichtlinie
        /// </summary>
        [IgnoreDataMember]
        public virtual Ausbildungsrichtlinie Ausbildungsrichtlinie { get; set; }

        /// <summary>
        /// Primaerschluessel der zugehoerigen Ausbildungsrichtlinie
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Ausbildungsrichtlinie")]
        [DataMember]
        public virtual int AusbildungsrichtlinieID { get; set; }

        /// <summary>
        /// Zugehörige Leistung mit der die Fahrstunden abgerechnet werden
        /// </summary>
        [IgnoreDataMember]
        public virtual Leistung Leistung { get; set; }

        /// <summary>
        /// Primaerschluessel der zugehoerigen Leistung
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Leistung")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Leistung")]
        [DataMember]
        public virtual int LeistungID { get; set; }

        /// <summary>
        /// Anzahl der Fahrstunden
        /// </summary>
        [DataMember]
        public int Anzahl { get; set; }

        /// <summary>
        /// Dauer der Fahrstunden
        /// </summary>
        [DataMember]
        public int Dauer { get; set; }
    }
}
