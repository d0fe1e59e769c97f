/*
 * Tests the rules behind the administration jobs: saving users, reset codes, licences and admin
 * rights, and restoring a backup. Each test starts from a new or newly registered school. Every
 * test checks the exact failure messages or exception types the logic raises for refused input.
 */
using System;
using System.IO;
using lorleRix.DatenVertrag.Registrierung;
using lorleRix.Logik.Benutzerverwaltung;
using Xunit;
using Fahrschule = lorleRix.Tests.Web.Fahrschule;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules the administration jobs rest on, through the project's classes.
    /// </summary>
    public class VerwaltungLogikTests
    {
        [Fact]
        public void BenutzerSpeichern_WeistUnvollstaendigesAb()
        {
            // The random suffix keeps the user name apart from users created by other runs.
            var verwaltung = new Benutzerverwaltung(Fahrschule.Neu().Login);
            var neu = new BenutzerRegistrierung { Benutzername = "neu" + new Random().Next(1000, 9999), Anrede = "Herr", Name = "N", Vorname = "V", EMail = "n@x.example", BerechtigungID = -1 };
            // The checks run in order, and each failure stops the save: first the permission, then
            // a missing password, then a mismatched repeat.
            Assert.Equal("Die gewählte Berechtigung existiert nicht!", Assert.Throws<Exception>(() => verwaltung.Speichern(neu)).Message);
            // The admin user's permission gives a valid key.
            neu.BerechtigungID = verwaltung.BenutzerDetail("admin").BerechtigungID;
            Assert.Equal("Kein Passwort eingegeben", Assert.Throws<Exception>(() => verwaltung.Speichern(neu)).Message);
            neu.Passwort = "Geheim1!x";
            neu.PasswortWdh = "Anders1!x";
            Assert.Equal("Das Passwort stimmt nicht mit der Wiederholung überein", Assert.Throws<Exception>(() => verwaltung.Speichern(neu)).Message);
            // None of the refused saves stored the user, so looking it up fails.
            Assert.Throws<Exception>(() => verwaltung.BenutzerDetail(neu.Benutzername));
        }

        [Fact]
        public void ResetCode_GiltEinenTag_NeuesPasswortVerbrauchtIhn()
        {
            var fahrschule = Fahrschule.Neu();
            // Creates a user on the school and returns that user's login.
            string login = fahrschule.BenutzerAnlegen("reset" + new Random().Next(1000, 9999), "Buchhalter", DatenVertrag.braneliaDB.Rolle.Rezeption);
            string code = Grundfunktionen.SicherheitscodeGenerieren(64);
            Grundfunktionen.updateBenutzerResetCode(Grundfunktionen.GetBenutzer(login, ""), code);
            var benutzer = Grundfunktionen.GetBenutzer(login, "");
            Assert.Equal(code, benutzer.ResetCode);
            // The code must be valid for about a day; a 23 to 25 hour window leaves room for the
            // time between saving and checking.
            Assert.InRange(benutzer.ResetCodeGueltigBis.Value, DateTime.Now.AddHours(23), DateTime.Now.AddHours(25));

            // An empty password is refused and reports false.
            Assert.False(Grundfunktionen.updateBenutzerPasswort(benutzer, ""));
            Assert.True(Grundfunktionen.updateBenutzerPasswort(benutzer, "Neu1!abcd"));
            // Setting a new password clears the reset code, and the new password then logs in.
            Assert.Null(Grundfunktionen.GetBenutzer(login, "").ResetCode);
            Assert.True(Grundfunktionen.LoginPruefen(login, "Neu1!abcd"));
        }

        [Fact]
        public void Lizenz_ErfundenerCodeWirdNichtGespeichert_FahrschulverwaltungNurFuerAdmin()
        {
            var fahrschule = Fahrschule.Registrieren("lizenz");
            // A registered school without the admin role cannot open school administration.
            Assert.Throws<System.Security.SecurityException>(() => new lorleRix.Logik.Fahrschulverwaltung.Fahrschulverwaltung(fahrschule.Login));
            Web.Verwaltung.AdminRolleGeben(fahrschule.Login);
            var verwaltung = new lorleRix.Logik.Fahrschulverwaltung.Fahrschulverwaltung(fahrschule.Login);
            // An invented licence code is refused.
            Assert.ThrowsAny<Exception>(() => verwaltung.LizenzSpeichern("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY"));
            // Licence checking still finds no code, which shows the refused code was not stored.
            Assert.Equal("Kein Lizenzcode gefunden!", Assert.Throws<Exception>(() => new lorleRix.Logik.Fahrschulverwaltung.Lizenzpruefung(fahrschule.Login)).Message);
        }

        [Fact]
        public void Wiederherstellen_OhneBestaetigung_UndOhneSicherung_Abgewiesen()
        {
            var sicherung = new lorleRix.Logik.Sicherung.Sicherung(Fahrschule.Neu().Login);
            // Without confirmation the restore is refused with this message before the path is
            // used, so the file need not exist.
            Assert.Equal("Du weißt nicht was du tust!", Assert.Throws<Exception>(() => sicherung.Wiederherstellen("/tmp/keine.if6", false)).Message);
            string datei = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".if6");
            File.WriteAllText(datei, "keine Sicherung");
            // With confirmation, a file that is no backup is refused. The finally block deletes
            // the temporary file either way.
            try { Assert.ThrowsAny<Exception>(() => sicherung.Wiederherstellen(datei, true)); }
            finally { File.Delete(datei); }
        }
    }
}
