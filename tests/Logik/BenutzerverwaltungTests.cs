/*
 * Checks the login and registration rules through Grundfunktionen and BerechtigungFilter. Each
 * test registers its own new school with Fahrschule.Neu, so no test depends on users created by
 * another. The tests cover name normalisation, the password and account-state check at login,
 * lookup by e-mail, refusal of a school name already in use, and the module rights of an
 * administrator and a driving instructor.
 */
using System;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.DatenVertrag.Registrierung;
using lorleRix.Logik.Benutzerverwaltung;
using lorleRix.MVC.Filters;
using Xunit;
using Fahrschule = lorleRix.Tests.Web.Fahrschule;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules that login and registration rest on, through the project's classes, on a school
    /// registered over HTTP (Fahrschule.Neu).
    /// </summary>
    public class BenutzerverwaltungTests
    {
        [Fact]
        public void NormalisiereBenutzername_GibtGespeicherteSchreibweise_UnbekanntenGetrimmt()
        {
            var fahrschule = Fahrschule.Neu();
            // Uppercase letters and surrounding spaces still find the stored login, and the result
            // uses the stored spelling.
            Assert.Equal(fahrschule.Login, Grundfunktionen.NormalisiereBenutzername("  " + fahrschule.Login.ToUpperInvariant() + " "));
            // An unknown name is only trimmed; the case of its letters stays as given.
            Assert.Equal("niemand@nirgends", Grundfunktionen.NormalisiereBenutzername(" niemand@nirgends "));
        }

        [Fact]
        public void LoginPruefen_NurMitPasswortAktivemBenutzerUndRichtigemFormat()
        {
            var fahrschule = Fahrschule.Neu();
            Assert.True(Grundfunktionen.LoginPruefen(fahrschule.Login, Fahrschule.Passwort));
            // A correct login with a wrong password fails.
            Assert.False(Grundfunktionen.LoginPruefen(fahrschule.Login, "Falsch1!x"));
            // The same login without its "@" fails even with the right password.
            Assert.False(Grundfunktionen.LoginPruefen(fahrschule.Login.Replace("@", ""), Fahrschule.Passwort));
            // An inactive user is refused even with the correct password.
            string inaktiv = fahrschule.BenutzerAnlegen("inaktiv", "Fahrlehrer", Rolle.Fahrlehrer, aktiv: false);
            Assert.False(Grundfunktionen.LoginPruefen(inaktiv, Fahrschule.Passwort));
        }

        [Fact]
        public void GetBenutzer_MitFremderEMail_Null()
        {
            var fahrschule = Fahrschule.Neu();
            // With an empty e-mail the school's first user is found, and its role is
            // Administrator.
            Assert.Equal(Rolle.Administrator, Grundfunktionen.GetBenutzer(fahrschule.Login, "").Rolle);
            // An e-mail that does not belong to the user gives null rather than the user.
            Assert.Null(Grundfunktionen.GetBenutzer(fahrschule.Login, "fremd@example.org"));
        }

        [Fact]
        public void Registrieren_VergebenerAnmeldename_WirdAbgewiesen()
        {
            // Only the name of an existing school and an empty user are filled in; the message
            // shows the name is refused as already taken.
            var ri = new RegisterInfo { FahrschulAnmeldeName = Fahrschule.Neu().Name, Benutzer = new BenutzerRegistrierung() };
            var ex = Assert.Throws<Exception>(() => Grundfunktionen.Registrieren(ri, "http://127.0.0.1/Registrieren"));
            Assert.Contains("bereits vergeben", ex.Message);
        }

        [Fact]
        public void BerechtigungFilter_LaesstNurMitRechtDurch_RollenpruefungNurFuerAdmin()
        {
            var fahrschule = Fahrschule.Neu();
            string fahrlehrer = fahrschule.BenutzerAnlegen("fahrlehrer", "Fahrlehrer", Rolle.Fahrlehrer);
            // A driving instructor may use the students module but not bookkeeping.
            Assert.True(new BerechtigungFilter { Modul = "Schueler" }.HatBerechtigung(fahrlehrer));
            Assert.False(new BerechtigungFilter { Modul = "Buchhaltung" }.HatBerechtigung(fahrlehrer));
            Assert.True(new BerechtigungFilter { Modul = "Benutzerverwaltung" }.HatBerechtigung(fahrschule.Login));
            // With the role check switched on, even the administrator is refused for this module.
            Assert.False(new BerechtigungFilter { Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true }.HatBerechtigung(fahrschule.Login));
        }
    }
}
