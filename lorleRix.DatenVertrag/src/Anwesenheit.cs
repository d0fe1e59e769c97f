using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag {
    /// <summary>
    /// Erfasst die Unterschrift eines Schulers zu einem Unterricht.
    /// </summary>
    public class Anwesenheit {
        /// <summary>
        /// Primaerschluessel
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int AnwesenheitID { get; set; }

        /// <summary>
        /// Unterricht
        /// </summary>
        [IgnoreDataMember]
        public virtual Unterricht Unterricht { get; set; }
        /// <summary>
        /// This attribute sits before the doc comment but still applies to UnterrichtID.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Unterricht")]
        /// <summary>
        /// Primaerschluessel des zugeordneten Unterrichtes
        /// </summary>
        [DataMember]
        [Required]
        public virtual int? UnterrichtID { get; set; }

        [IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }
        /// <summary>
        /// Primaerschluessel des zugeordneten Schuelers
        /// </summary>
        [Required]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Schueler")]
        [DataMember]
        public virtual int? SchuelerID { get; set; }

        /// <summary>
        /// zugeordnete Unterschrift
        /// </summary>
        [IgnoreDataMember]
        public virtual Unterschrift Unterschrift { get; set; }
        /// <summary>
        /// Fremdschluessel fuer die zugeordnete Unterschrift
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Unterschrift")]
        public virtual int? UnterschriftID { get; set; }

        /// <summary>
        /// Unterschrift als Base64 Json Formatiert
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string UnterschriftBase64 { get; set; }

        /// <summary>
        /// Markiert den Eintrag als Geloescht.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool Geloescht { get; set; }

        public Anwesenheit() { }
    }
}
