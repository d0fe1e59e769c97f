using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Licence a student already holds, as written on the existing licence. Klasse is the class
    /// as text; FuehrerscheinklasseID optionally links it to a class of the school.
    /// </summary>
    public class VorhandeneKlasse
    {
        [DataMember]
        [Key]
        public int VorhandeneKlasseID { get; set; }

        /// <summary>
        /// Student who holds the licence; bound to Schueler.VorhandeneKlassen.
        /// </summary>
        [DataMember]
        public virtual int? SchuelerID { get; set; }

        [DataMember]
        [Display(Name = "Klasse")]
        public string Klasse { get; set; }

        [DataMember]
        [Display(Name = "Ausstellungsdatum")]
        public DateTime? AustellungsDatum { get; set; }

        [DataMember]
        [Display(Name = "Listennummer")]
        public string ListenNr { get; set; }

        [DataMember]
        [Display(Name = "Ausstellendes Amt")]
        public string AusstellendesAmt { get; set; }

        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse Fuehrerscheinklasse { get; set; }

        [DataMember]
        [ForeignKey("Fuehrerscheinklasse")]
        public virtual int? FuehrerscheinklasseID { get; set; }
    }
}
