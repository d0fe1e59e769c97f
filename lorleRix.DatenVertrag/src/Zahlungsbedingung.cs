using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Terms of payment that a student or an invoice can refer to.
    /// </summary>
    public class Zahlungsbedingung
    {
        [DataMember]
        [Key]
        public int ZahlungsbedingungID { get; set; }

        [DataMember]
        [Display(Name = "Bezeichnung")]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// Days until the amount is due.
        /// </summary>
        [DataMember]
        [Display(Name = "Fällig nach Tagen")]
        public int FaelligTage { get; set; }

        /// <summary>
        /// Days within which the discount may be taken.
        /// </summary>
        [DataMember]
        [Display(Name = "Skonto Tage")]
        public int SkontoTage { get; set; }

        /// <summary>
        /// Discount in percent.
        /// </summary>
        [DataMember]
        [Display(Name = "Skonto")]
        public double Skonto { get; set; }

        [DataMember]
        [Display(Name = "Einzugsermächtigung")]
        public bool Einzugsermaechtigung { get; set; }
    }
}
