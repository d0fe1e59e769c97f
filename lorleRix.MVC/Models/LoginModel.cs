using System.ComponentModel.DataAnnotations;

namespace lorleRix.MVC.Models
{
    /// <summary>
    /// Login form: the user name as Benutzername@Fahrschule, the password, and whether the login
    /// cookie outlives the browser session.
    /// </summary>
    public class LoginModel
    {
        [Required]
        [Display(Name = "Benutzername")]
        public string Benutzername { get; set; }

        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Passwort")]
        public string Passwort { get; set; }

        [Display(Name = "Angemeldet bleiben")]
        public bool remember { get; set; }
    }
}
