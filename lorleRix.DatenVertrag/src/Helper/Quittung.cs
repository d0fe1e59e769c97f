using System;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag.Helper
{
    /// <summary>
    /// A receipt for one booking as it is printed: who paid how much for what, and the VAT rate
    /// the amount contains. Not stored; filled from the booking and edited before printing.
    /// </summary>
    public class Quittung
    {
        public int BuchungID { get; set; }
        [Display(Name = "Beleg")]
        public string Beleg { get; set; }
        [Display(Name = "Datum")]
        public DateTime Datum { get; set; }
        [Display(Name = "Betrag")]
        public decimal Betrag { get; set; }
        [Display(Name = "MwSt")]
        public int? MwStID { get; set; }
        /// <summary>
        /// Name of the paying student; empty on a blank receipt.
        /// </summary>
        [Display(Name = "Von")]
        public string Schueler { get; set; }
        /// <summary>
        /// What was paid for; empty on a blank receipt.
        /// </summary>
        [Display(Name = "Für")]
        public string Fuer { get; set; }
    }
}
