/*
 * Carries a driving school's registration details, checked by data-annotation validation, and
 * formats them as a text block.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag.Registrierung
{
    public class RegisterInfo
    {
        /// <summary>
        /// Validation keeps the name 6 to 15 characters long. RegularExpression must match the
        /// whole value, so only letters and digits are allowed: "Fahrschule1" passes, while
        /// "Fahr-Schule" fails on the hyphen.
        /// </summary>
        [Display(Prompt = "Der Anmeldename der Fahrschule. Er dient als Postfix für den Benutzernamen (z.B. BENUTZERNAME@ANMELDENAME)")]

        [StringLength(15, MinimumLength = 6, ErrorMessage = "Der Anmeldename der Fahrschule muss zwischen 6 und 15 Zeichen enthalten!")]
        [Required]
        [MaxLength(15, ErrorMessage = "Der Anmeldename der Fahrschule darf max. 15 Zeichen lang sein!")]
        [MinLength(6, ErrorMessage = "Der Anmeldename der Fahrschule muss min. 6 Zeichen lang sein!")]
        [RegularExpression("[A-Za-z0-9]+", ErrorMessage = "Der Anmeldename darf nur aus Buchstaben und Zahlen bestehen!")]
        public String FahrschulAnmeldeName { get; set; }

        [Required]
        public String Firma1 { get; set; }

        public String Firma2 { get; set; }

        [Required]
        public String Strasse { get; set; }

        [Required]
        public String PLZ { get; set; }

        [Required]
        public String Ort { get; set; }

        [Phone]
        [Required]
        public String Telefon { get; set; }

        [Phone]
        public String Fax { get; set; }

        [EmailAddress]
        [Required]
        public String EMail { get; set; }

        public BenutzerRegistrierung Benutzer { get; set; }

        public override string ToString()
        {
            // Null parts such as a missing Firma2 or Fax concatenate as empty strings, so every
            // line break and label still appears in the output.
            return Firma1 + "\n" + Firma2 + "\n" + Strasse + "\n" + PLZ + " " + Ort + "\n\nTel.: " + Telefon + "\nFax: " + Fax + "\nE-Mail: " + EMail + "\nFahrschul-Anmeldename: " + FahrschulAnmeldeName;
        }
    }
}
