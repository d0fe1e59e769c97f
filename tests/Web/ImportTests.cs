/*
 * Two tests drive the backup import through a browser logged in to the shared school from
 * Fahrschule.Neu, both posting the same mdb login fields with the file. The first uploads a file
 * built by BackupDatei and follows the redirect to the progress page. It then reads the log
 * identifier out of that page and polls Import/GetLog until the log reports an end. Last, it
 * checks that an unknown identifier and a second visit to the progress page behave as expected.
 * The second uploads a plain text file and expects the error on the Import page.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Import of an old backup over HTTP: the upload on Import/Index, the progress page and its
    /// log from GetLog.
    /// </summary>
    public class ImportTests
    {
        /// <summary>
        /// The mdb credentials sent beside the file field with every upload: user Admin with an
        /// empty password.
        /// </summary>
        private static readonly Dictionary<string, string> Anmeldung = new Dictionary<string, string> { ["mdbBenutzer"] = "Admin", ["mdbPasswort"] = "" };

        [Fact]
        public void Hochladen_Backup_ZeigtFortschrittBisZumAbbruch()
        {
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, Fahrschule.Neu().Login);
                // The content handed to BackupDatei starts with the text Standard Jet DB, padded
                // with 2000 zero bytes.
                byte[] ids = BackupDatei.Erstellen(Encoding.ASCII.GetBytes("Standard Jet DB" + new string('\0', 2000)));
                string seite = WebUtility.HtmlDecode(browser.Hochladen("Import", "Import", Anmeldung, "idsfile", "Sicherung.ids", ids));
                Assert.Equal("/Import/Progress", browser.Seite.AbsolutePath);
                Assert.Contains("<h2>Import wird durchgeführt</h2>", seite);

                // The identifier is the prefix followed by a 36-character lowercase GUID in
                // hyphenated form, as embedded in the page script.
                string kennung = Regex.Match(seite, "logIdentifier: '(BraneliaImport_[0-9a-f-]{36})'").Groups[1].Value;
                string log = "";
                // At most 60 polls, 500 ms apart (about 30 seconds), ending as soon as either end
                // message appears; the condition runs before each Get, so the first poll always
                // happens.
                for (int i = 0; i < 60 && !log.Contains("Der Import wurde abgebrochen") && !log.Contains("Import erfolgreich"); i++, Thread.Sleep(500))
                    log = browser.Get("Import/GetLog?logIdentifier=" + kennung);

                // Under Mono there is no Jet provider and no workgroup file: the import ends after
                // unpacking, with its own message for the missing System.mdw.
                Assert.Contains("Branelia-Backup wird entpackt", log);
                Assert.Contains("System.mdw nicht gefunden", log);
                Assert.Contains("Der Import wurde abgebrochen. Die importierten Daten enthalten Fehler. (1)", log);
                Assert.Contains("\"success\":true", log);

                // An identifier that is no GUID yields an empty body, not an error page.
                Assert.Equal("", browser.Get("Import/GetLog?logIdentifier=BraneliaImport_keineGuid"));
                // With the import finished, asking for the progress page again ends on /Import.
                browser.Get("Import/Progress");
                Assert.Equal("/Import", browser.Seite.AbsolutePath);
            }
        }

        [Fact]
        public void Hochladen_KeinBackup_ZeigtFehler()
        {
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, Fahrschule.Neu().Login);
                // A text file is no backup: the upload stays on /Import and shows the invalid-file
                // error.
                string seite = WebUtility.HtmlDecode(browser.Hochladen("Import", "Import", Anmeldung, "idsfile", "Notizen.txt", Encoding.ASCII.GetBytes("kein Backup")));
                Assert.Equal("/Import", browser.Seite.AbsolutePath);
                Assert.Contains("<div class=\"error\">Fehler: Die Datei ist ungültig!</div>", seite);
            }
        }
    }
}
