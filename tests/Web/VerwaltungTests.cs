/*
 * Tests drive the web application through `Browser` sessions. They log in a school obtained from
 * `Fahrschule.Neu` or `Fahrschule.Registrieren`, post forms, and check the messages that
 * `Verwaltung.Meldungen` pulls from each response. Some steps go straight to the database through
 * `braneliaContext`, either to set up a state or to check the result of an HTTP step. Random
 * four-digit suffixes keep the names created by repeated runs apart. The update-server test
 * changes a file on disk, so its `finally` block puts back whatever was there before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.DataAccess.braneliaContext;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The administration jobs over HTTP: users and rights, the school's data and licence,
    /// billing and CSV export, backup and restore, a forgotten password, the update server.
    /// </summary>
    public class VerwaltungTests
    {
        private static Dictionary<string, string> Benutzerformular(string name, string profilID, string passwort)
        {
            return new Dictionary<string, string>
            {
                ["Benutzername"] = name, ["Anrede"] = "Herr", ["Vorname"] = "Max", ["Name"] = "Lehrer", ["EMail"] = name + "@lehrer.example",
                ["Passwort"] = passwort, ["PasswortWdh"] = passwort, ["BerechtigungID"] = profilID, ["FahrlehrerID"] = "", ["Aktiv"] = "true"
            };
        }

        [Fact]
        public void Benutzerverwaltung_FahrlehrerLoginAnlegen_RechteAendern_OhneRechtAbgewiesen()
        {
            var fahrschule = Fahrschule.Neu();
            // Maps each profile's display text to its key as a string, so `profile["Fahrlehrer"]`
            // is the `BerechtigungID` to post; `ToDictionary` throws if two profiles share a
            // display text.
            var profile = new lorleRix.Logik.Berechtigungen.Berechtigungen(fahrschule.Login).getAuswahlListe().ToDictionary(p => p.Value, p => p.Key.ToString());
            string name = "lehrer" + new Random().Next(1000, 9999);
            // Two browsers keep the administrator's and the teacher's sessions separate, so both
            // stay logged in at once.
            using (var admin = new Browser())
            using (var lehrer = new Browser())
            {
                Fahrschule.Anmelden(admin, fahrschule.Login);
                string seite = admin.Absenden("Benutzerverwaltung/Edit", "Benutzerverwaltung/Edit", Benutzerformular(name, profile["Fahrlehrer"], "Lehrer1!x"));
                Assert.Contains("Benutzer gespeichert", Verwaltung.Meldungen(seite));
                Assert.Contains(name, seite);

                // A user logs in as "username@schoolname".
                Fahrschule.Anmelden(lehrer, name + "@" + fahrschule.Name, "Lehrer1!x");
                // The teacher profile lacks the right, so the page answers with a refusal message
                // instead of the list.
                Assert.Contains("Keine Berechtigung für Benutzerverwaltung!", Verwaltung.Meldungen(lehrer.Get("Benutzerverwaltung")));

                // Moves the same user to the Administrator profile, this time with an empty
                // password.
                admin.Absenden("Benutzerverwaltung/Edit?benutzername=" + name, "Benutzerverwaltung/Edit", Benutzerformular(name, profile["Administrator"], ""));
                // The teacher's existing session now reaches the page, whose content includes
                // "Neuer Benutzer", so the new right applies without logging in again.
                Assert.Contains("Neuer Benutzer", lehrer.Get("Benutzerverwaltung"));
            }
        }

        [Fact]
        public void Fahrschulverwaltung_DatenBearbeiten_LizenzAbgewiesen_AbrechnungUndCsv()
        {
            var fahrschule = Fahrschule.Registrieren("chef");
            Verwaltung.AdminRolleGeben(fahrschule.Login);
            using (var context = new braneliaContext())
            {
                // Billing covers the previous month: the school counts as registered then.
                context.Fahrschule.Single(x => x.Fahrschulname == fahrschule.Name).Erstelldatum = DateTime.Now.AddMonths(-1);
                // Turns off Entity Framework validation so that `SaveChanges` writes the changed
                // date even if other fields of the loaded entity would fail validation.
                context.Configuration.ValidateOnSaveEnabled = false;
                context.SaveChanges();
            }
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                string seite = browser.Absenden("Fahrschulverwaltung/EditFahrschule?fahrschulname=" + fahrschule.Name, "Fahrschulverwaltung/EditFahrschule", new Dictionary<string, string>
                {
                    ["FahrschulAnmeldeName"] = fahrschule.Name, ["Firma1"] = "Neue Firma " + fahrschule.Name, ["Strasse"] = "Weg 2", ["PLZ"] = "54321",
                    ["Ort"] = "Neustadt", ["Telefon"] = "1", ["Fax"] = "2", ["EMail"] = "neu@" + fahrschule.Name + ".example"
                });
                Assert.Contains("Fahrschule gespeichert", Verwaltung.Meldungen(seite));
                Assert.Contains("Neustadt", browser.Get("Fahrschulverwaltung/EditFahrschule?fahrschulname=" + fahrschule.Name));

                // A made-up code in the five-groups format is rejected: there is no success
                // message, and the "not found" message appears instead.
                seite = browser.Absenden("Fahrschulverwaltung/Lizenzeingabe", "Fahrschulverwaltung/Lizenzeingabe", new Dictionary<string, string> { ["LizenzCode"] = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY" });
                Assert.DoesNotContain("Die neue Lizenz wurde gespeichert", Verwaltung.Meldungen(seite));
                Assert.Contains("Kein Lizenzcode gefunden!", Verwaltung.Meldungen(seite));

                seite = browser.Get("Fahrschulverwaltung/Abrechnung");
                Assert.Contains("Mandant: Fahrschule " + fahrschule.Name, seite);
                Assert.Contains("Anmeldename: " + fahrschule.Name, seite);
                // The creation date was moved back one month in the setup above, so the
                // registration falls into the billed month and this warning appears.
                Assert.Contains("ACHTUNG: Registrierung erst im Abrechnungsmonat!", seite);

                // Only the ASCII prefix "Sch" is compared, so the check does not depend on how the
                // bytes after it decode under `Encoding.Default`.
                string csv = Encoding.Default.GetString(browser.GetBytes("Fahrschulverwaltung/csvExport?fahrschulname=" + fahrschule.Name));
                Assert.StartsWith("Sch", csv);
                Assert.Contains("Vorname;Nachname;", csv);
            }
        }

        [Fact]
        public void Sicherung_SchuelerGeloescht_NachWiederherstellungZurueck()
        {
            // A school of its own: the student the restore brings back stays out of the shared school's lists.
            var fahrschule = Fahrschule.Registrieren("sicher");
            string vorname = "Rueck" + new Random().Next(1000, 9999);
            int id;
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                id = Schuelerdaten.Anlegen(browser, Schuelerdaten.Felder(vorname, "Gesichert"));
                // Takes the anti-forgery token from the hidden field of the Sicherung page; it is
                // posted with the backup request. If no match is found, `Groups[1].Value` is an
                // empty string.
                var token = Regex.Match(browser.Get("Sicherung"), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
                byte[] sicherung = browser.PostBytes("Sicherung/Backup", new Dictionary<string, string> { ["__RequestVerificationToken"] = token });
                // "PGDMP" opens a PostgreSQL custom-format dump, so the response is an actual
                // database backup and not an error page.
                Assert.Equal("PGDMP", Encoding.ASCII.GetString(sicherung, 0, 5));

                // The student is deleted after the backup, so the backup still holds the student
                // as not deleted.
                Assert.Contains("Schüler wurde gelöscht!", Verwaltung.Meldungen(browser.Absenden("Schueler", "Schueler/Delete/" + id, Seiten.Felder())));
                // Uploads the backup bytes as the file field "restoreFile".
                string seite = browser.Hochladen("Sicherung", "Sicherung/Restore", new Dictionary<string, string>(), "restoreFile", "sicherung.if6", sicherung);
                Assert.Contains("Wiederherstellung erfolgreich!", Verwaltung.Meldungen(seite));
            }
            // Reads the school's own database after the restore; `Single` throws if the row is
            // gone, and the `Geloescht` flag must be false again.
            using (var ctx = Schuelerdaten.Datenbank(fahrschule))
                Assert.False(ctx.Schueler.Single(s => s.SchuelerID == id).Geloescht);
        }

        [Fact]
        public void UpdateServer_MeldungUndNeueVersion_GlobalDBAktualisiertErstMitVeroeffentlichterDatei()
        {
            var fahrschule = Fahrschule.Neu();
            // Where the update server stand-in serves GlobalDB.bak; a file put there before is put back.
            string datei = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "stubs", "UpdateServer", "branelia6", "GlobalDB", "GlobalDB.bak");
            // `null` records that no file existed, which decides in `finally` between writing it
            // back and deleting it.
            byte[] vorher = File.Exists(datei) ? File.ReadAllBytes(datei) : null;
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.BenutzerAnlegen("global" + new Random().Next(1000, 9999), "Administrator", DatenVertrag.braneliaDB.Rolle.Admin));
                Assert.Contains("Eine neue Version ist verfügbar: 7.0.0.0", WebUtility.HtmlDecode(browser.Get("Home")));
                Assert.Contains("Meldung des Update-Servers", WebUtility.HtmlDecode(browser.Get("Meldungen")));
                try
                {
                    if (vorher != null) File.Delete(datei);
                    // With the file removed, the update surfaces the server's 404. The messages
                    // are joined because the text may sit inside a longer one.
                    Assert.Contains("(404) Not Found", string.Join(" ", Verwaltung.Meldungen(browser.Absenden("GlobalDB", "GlobalDB/Update", new Dictionary<string, string>()))));

                    Directory.CreateDirectory(Path.GetDirectoryName(datei));
                    // Publishes the current GlobalDB download as the file the stub serves. The
                    // form below is created after this, so it is not in the published copy.
                    File.WriteAllBytes(datei, browser.GetBytes("GlobalDB/Download"));
                    string name = "Nach Veroeffentlichung " + fahrschule.Name;
                    browser.Absenden("FormularEditor/EditFormular", "FormularEditor/EditFormular", new Dictionary<string, string>
                    {
                        ["FormularID"] = "0", ["FormularNr"] = "1", ["FormularName"] = name, ["Kategorie"] = "Strassenverkehrsamt", ["Bezeichnung"] = name,
                        ["Status"] = "neu", ["UniqueKeyAuslesung"] = name, ["Aktiv"] = "true"
                    });
                    // The form shows in the local GlobalDB list before the update.
                    Assert.Contains(name, browser.Get("GlobalDB"));
                    string seite = browser.Absenden("GlobalDB", "GlobalDB/Update", new Dictionary<string, string>());
                    Assert.Contains("Aktualisierung erfolgreich!", Verwaltung.Meldungen(seite));
                    // Updating from the published file replaces the local data, so the form
                    // created after publishing disappears.
                    Assert.DoesNotContain(name, seite);
                }
                finally
                {
                    // Restores the earlier file, or removes the one this test created.
                    if (vorher != null) File.WriteAllBytes(datei, vorher); else File.Delete(datei);
                }
            }
        }

        [Fact]
        public void PasswortVergessen_CodePerMail_NeuesPasswortMeldetAn()
        {
            var fahrschule = Fahrschule.Neu();
            string login = fahrschule.BenutzerAnlegen("vergessen" + new Random().Next(1000, 9999), "Buchhalter", DatenVertrag.braneliaDB.Rolle.Rezeption);
            // Marks the current mail position so `MailsSeit` only reads mails sent after this
            // point.
            long stand = Verwaltung.MailStand();
            using (var browser = new Browser())
            {
                // Builds the address from the part of the login before '@' plus the school name
                // and ".example"; the request below is expected to accept it.
                string email = login.Split('@')[0] + "@" + fahrschule.Name + ".example";
                string seite = browser.Absenden("PasswortVergessen", "PasswortVergessen", new Dictionary<string, string> { ["Benutzername"] = login, ["EMail"] = email });
                Assert.Contains("Code aus der E-Mail", seite);
                // Group 1 captures the relative reset path and group 2 the 64-character code. The
                // login is written with `Uri.EscapeDataString` because the link carries it
                // URL-encoded.
                var link = Regex.Match(Verwaltung.MailsSeit(stand, email), "/(PasswortVergessen/passwortZuruecksetzen/([A-Za-z0-9]{64})\\?benutzer=" + Uri.EscapeDataString(login) + ")");
                Assert.True(link.Success);

                // Posts the new password to the page the link points at, sending the code again as
                // `id`.
                seite = browser.Absenden(link.Groups[1].Value, "PasswortVergessen/passwortZuruecksetzen", new Dictionary<string, string>
                {
                    ["Benutzername"] = login, ["id"] = link.Groups[2].Value, ["Passwort"] = "Neu1!abcd", ["PasswortWdh"] = "Neu1!abcd"
                });
                Assert.Contains("Passwortänderung erfolgreich!", Verwaltung.Meldungen(seite));
            }
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, login, "Neu1!abcd");
                // A successful login with the new password ends on the root path.
                Assert.Equal("/", browser.Seite.AbsolutePath);
            }
        }
    }
}
