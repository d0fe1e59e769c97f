/*
 * Tests getting in to the running program over HTTP. Each test makes a school of its own with
 * Fahrschule.Neu and drives it with a Browser that keeps cookies between calls. Registration,
 * login, logout and the main menu's links are all read from the returned HTML.
 */
using lorleRix.DatenVertrag.braneliaDB;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Getting in, over HTTP against the running program: Registrieren, Login and the main menu
    /// of Home.
    /// </summary>
    public class AnmeldungTests
    {
        [Fact]
        public void Registrieren_NeueFahrschule_EndetAngemeldetImHauptmenue()
        {
            var fahrschule = Fahrschule.Neu();
            Assert.Contains("<h1>Hauptmenü</h1>", fahrschule.Seite);
            Assert.Contains(fahrschule.Login, fahrschule.Seite);
        }

        [Fact]
        public void Login_AlsBenutzerAtFahrschule_ZeigtHauptmenue_LogoutFuehrtZumLogin()
        {
            var fahrschule = Fahrschule.Neu();
            using (var browser = new Browser())
            {
                string menue = Fahrschule.Anmelden(browser, fahrschule.Login);
                // Browser follows the redirect after login, so Seite is the final address; a full
                // user lands on the root path.
                Assert.EndsWith("/", browser.Seite.AbsolutePath);
                Assert.Contains("href=\"/Buchhaltung\"", menue);
                foreach (string seite in new[] { "Adressbuch", "Geburtstag", "Seminar", "Drucken", "Einnahmenabgleich", "Datev", "Benutzerverwaltung", "Fahrschulverwaltung", "Sicherung", "GlobalDB", "Import", "FormularEditor" })
                    Assert.Contains("href=\"/" + seite + "\"", menue);

                // After logout, Home/Index must redirect to Login, which shows the session has
                // ended; AbsolutePath leaves out any query the redirect adds.
                string login = browser.Get("Login/Logout");
                Assert.Contains("<h1>Login</h1>", login);
                browser.Get("Home/Index");
                Assert.StartsWith("/Login", browser.Seite.AbsolutePath);
            }
        }

        [Fact]
        public void Login_FalschesPasswort_WirdAbgewiesen()
        {
            using (var browser = new Browser())
            {
                string seite = Fahrschule.Anmelden(browser, Fahrschule.Neu().Login, "Falsch1!x");
                // The message holds a real line break between its two sentences.
                Assert.Contains("Login nicht erfolgreich!\nBenutzer konnte nicht angemeldet werden!", seite);
                Assert.DoesNotContain("href=\"/Buchhaltung\"", seite);
            }
        }

        [Fact]
        public void Hauptmenue_GrautModuleOhneRechtAus()
        {
            // A user with the role Rezeption sees Buchhaltung as a link but Fahrlehrer only as a
            // greyed span.
            string buchhalter = Fahrschule.Neu().BenutzerAnlegen("buchhalter", "Buchhalter", Rolle.Rezeption);
            using (var browser = new Browser())
            {
                string menue = Fahrschule.Anmelden(browser, buchhalter);
                Assert.Contains("href=\"/Buchhaltung\"", menue);
                Assert.Contains("<span class=\"modul grau\">Fahrlehrer</span>", menue);
                Assert.DoesNotContain("href=\"/Fahrlehrer\"", menue);
            }
        }
    }
}
