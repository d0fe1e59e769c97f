using System;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.MVC.Models.Gutscheine
{
    /// <summary>
    /// Redemption form of a voucher: the voucher, the date, its recipient (shown only), the student
    /// it is redeemed for and the VAT rate its amount is split by.
    /// </summary>
    public class GutscheinEinloesung
    {
        public int GutscheinID { get; set; }

        [Display(Name = "Datum")]
        public DateTime Datum { get; set; }

        [Display(Name = "Gutscheinempfänger")]
        public string Fuer { get; set; }

        [Display(Name = "Schüler")]
        public int SchuelerID { get; set; }

        [Display(Name = "MwSt")]
        public int MwStID { get; set; }
    }
}
