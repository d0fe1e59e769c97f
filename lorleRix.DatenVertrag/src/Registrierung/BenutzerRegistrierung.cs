/*
 * Registration input for a user account, checked through data-annotation attributes when
 * validation runs; ToString renders a multi-line summary of the personal data.
 */
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag.Registrierung {
    public class BenutzerRegistrierung {
        /// <summary>
        /// RegularExpressionAttribute must match the whole value: 3 to 128 letters A–Z/a–z or
        /// digits. So "abc1" passes, while "ab" and "ab_c" fail.
        /// </summary>
        [Required]
        [RegularExpression("[A-Za-z\\d]{3,128}", ErrorMessage = "Der Benutzername darf nur Buchstaben und Ziffern enthalten und Muss mindestens aus 3 Zeichen bestehen")]
        public string Benutzername { get; set; }
        [Required]
        public string Anrede { get; set; }
        [Required]
        public string Name { get; set; }
        [Required]
        public string Vorname { get; set; }
        /// <summary>
        /// The lookaheads require a digit, a lower-case letter, an upper-case letter and one listed
        /// special character, within 8 to 128 characters. "Abcdefg1!" passes; "abcdefg1!" fails
        /// because it has no upper-case letter.
        /// </summary>
        [Required]
        [RegularExpression("((?=.*\\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[@#$%!?&§€µ]).{8,128})", ErrorMessage = "Das Passwort muss mind. 8 Zeichen lang sein und muss mind. eine Ziffer, einen Gross-Buchstaben, einen Klein-Buchstaben und ein Sonderzeichen (@#$%!?&§€µ) enthalten")]
        public string Passwort { get; set; }
        [Required]
        [Display(Name = "Passwort Wiederholung")]
        [Compare("Passwort", ErrorMessage = "Das Passwort muss mit der Wiederholung übereinstimmen")]
        public string PasswortWdh { get; set; }
        [Display(Name = "E-Mail")]
        [Required]
        [EmailAddress]
        public string EMail { get; set; }
        [Display(Name = "Berechtigung")]
        public int BerechtigungID { get; set; }
        [Display(Name = "Zugeordneter Fahrlehrer")]
        public int? FahrlehrerID { get; set; }

        public bool Aktiv { get; set; }

        public override string ToString()
        {
            // Leaves out the password and the IDs; null parts concatenate as empty text.
            return Anrede + "\n" + Name + ", " + Vorname + "\nE-Mail: " + EMail + "\nBenutzername: " + Benutzername + "\n";
        }
    }
}
