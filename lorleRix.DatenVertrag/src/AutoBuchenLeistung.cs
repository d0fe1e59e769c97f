/*
 * Entity linking one Leistung, by LeistungID, to four booking flags; Anpassen holds a NotMapped
 * list of these entries. The Leistung navigation is hidden from serialization, so only its ID is
 * carried.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag {
    public class AutoBuchenLeistung {
        /// <summary>
        /// Primaerschluessel
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int AutoBuchenLeistungID { get; set; }

        [IgnoreDataMember]
        public virtual Leistung Leistung { get; set; }
        /// <summary>
        /// Primaerschluessel der Leistung
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Leistung")]
        public virtual int LeistungID { get; set; }

        [DataMember]
        public bool Buchen { get; set; }
        [DataMember]
        public bool AutoBuchenSchueler { get; set; }
        [DataMember]
        public bool AutobuchenASF { get; set; }
        [DataMember]
        public bool AutobuchenFES { get; set; }

        /// <summary>
        /// LeistungNr, LeistungName and LeistungPreis are NotMapped and have no DataMember, so they
        /// are not stored with the entry and start as 0, null and 0 until set.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public int LeistungNr { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string LeistungName { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal LeistungPreis { get; set; }
    }
}
