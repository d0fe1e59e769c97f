using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag {
    /// <summary>
    /// Abbildung einer Ausbildungsrichtlinie I zu einem Grundantrag oder Erweiterungsantrag
    /// </summary>
    public class Ausbildungsrichtlinie {
        [DataMember]
        [Key]
        public int AusbildungsrichtlinieID { get; set; }

        /// <summary>
        /// Unlike the other navigations, Antragsart is serialized directly and has no separate ID
        /// property here.
        /// </summary>
        [DataMember]
        public virtual Antragsart Antragsart { get; set; }

        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse Klasse { get; set; }
        /// <summary>
        /// Klasse der Ausbildung
        /// </summary>
        [DataMember]
        [Display(Name = "Klasse")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Klasse")]
        public virtual int KlasseID { get; set; }

        /// <summary>
        /// Null when the rule applies to a base application with no previously held class.
        /// </summary>
        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse VorhandeneKlasse { get; set; }
        /// <summary>
        /// Vorhandene Fuehrerscheinklasse ab der Erweitert werden kann
        /// </summary>
        [DataMember]
        [Display(Name = "Vorhandene Klasse")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("VorhandeneKlasse")]
        public virtual int? VorhandeneKlasseID { get; set; }

        /// <summary>
        /// Anzahl des Grundunterrichts zum Antrag
        /// </summary>
        [DataMember]
        [Display(Name = "Anzahl Grundunterricht")]
        public int AnzahlGrundunterricht { get; set; }

        /// <summary>
        /// Dauer des Grundunterrichts in Minuten
        /// </summary>
        [DataMember]
        [Display(Name = "Dauer Grundunterricht")]
        public int DauerGrundunterricht { get; set; }

        /// <summary>
        /// Anzahl des Erweiterungsunterricht
        /// </summary>
        [DataMember]
        [Display(Name = "Anzahl Erweiterungsunterricht")]
        public int AnzahlErweiterungsunterricht { get; set; }

        /// <summary>
        /// Dauer des Erweiterungsunterrichts
        /// </summary>
        [DataMember]
        [Display(Name = "Dauer Erweiterungsunterricht")]
        public int DauerErweiterungsunterricht { get; set; }

        /// <summary>
        /// Whether a practical test belongs to this application type.
        /// </summary>
        [DataMember]
        [Display(Name = "Praktische Prüfung")]
        public bool PraktischePruefung { get; set; }


        /// <summary>
        /// This collection has no DataMember attribute and is null unless it is loaded or assigned.
        /// </summary>
        public virtual List<AusbildungsrichtliniePraxis> AusbildungsrichtliniePraxis {
            get; set;
        }
    }
}
