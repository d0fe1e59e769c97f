using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.Logik.Benutzerverwaltung;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// A driving school registered over the Registrieren form of the running program, once per
    /// test run, with its first user (Administrator). Tests log in with Login/Passwort.
    /// </summary>
    public class Fahrschule
    {
        public const string Passwort = "Geheim1!x";

        private static readonly Lazy<Fahrschule> einmal = new Lazy<Fahrschule>(() => Registrieren("admin"));

        /// <summary>The school's login name (FahrschulAnmeldeName).</summary>
        public string Name { get; private set; }

        /// <summary>The first user's login, Benutzername@Fahrschule.</summary>
        public string Login { get; private set; }

        /// <summary>The page the registration ended on.</summary>
        public string Seite { get; private set; }

        /// <summary>The school of this test run, registered on first use.</summary>
        public static Fahrschule Neu()
        {
            return einmal.Value;
        }

        /// <summary>
        /// Registers a school with a unique name (6 to 15 letters and digits) and the given first
        /// user in a browser of its own.
        /// </summary>
        public static Fahrschule Registrieren(string benutzername)
        {
            string name = "T" + DateTime.Now.ToString("MMddHHmmss") + new Random().Next(100, 999);
            using (var browser = new Browser())
            {
                string seite = browser.Absenden("Registrieren", "Registrieren", new Dictionary<string, string>
                {
                    ["FahrschulAnmeldeName"] = name, ["Firma1"] = "Fahrschule " + name, ["Strasse"] = "Hauptstraße 1",
                    ["PLZ"] = "12345", ["Ort"] = "Musterstadt", ["Telefon"] = "0123 456789", ["EMail"] = "info@" + name + ".example",
                    ["Benutzer.Benutzername"] = benutzername, ["Benutzer.Anrede"] = "Frau", ["Benutzer.Vorname"] = "Erika",
                    ["Benutzer.Name"] = "Muster", ["Benutzer.EMail"] = benutzername + "@" + name + ".example",
                    ["Benutzer.Passwort"] = Passwort, ["Benutzer.PasswortWdh"] = Passwort
                });
                return new Fahrschule { Name = name, Login = benutzername + "@" + name, Seite = seite };
            }
        }

        /// <summary>
        /// Adds a user to this school in braneliaDB with the school's permission profile of that
        /// name (as Benutzerverwaltung would) and returns his login.
        /// </summary>
        public string BenutzerAnlegen(string benutzername, string profil, Rolle rolle, bool aktiv = true)
        {
            int profilID = new lorleRix.Logik.Berechtigungen.Berechtigungen(Login).getAuswahlListe().Single(p => p.Value == profil).Key;
            DateTime jetzt = DateTime.Now;
            using (var context = new braneliaContext())
            {
                context.Benutzer.Add(new Benutzer
                {
                    Benutzername = benutzername, Fahrschulname = Name, Anrede = "Herr", Nachname = "Test", Name = "Test", Vorname = benutzername,
                    Taetigkeit = profil, EMail = benutzername + "@" + Name + ".example", Aktiv = aktiv, Rolle = rolle, BerechtigungID = profilID,
                    Passwort = Crypto.HashPassword(Passwort), LetzterLogin = jetzt, VorletzterLogin = jetzt, Erstelldatum = jetzt, AngelegtAm = jetzt, GeaendertAm = jetzt
                });
                context.SaveChanges();
            }
            return benutzername + "@" + Name;
        }

        /// <summary>
        /// Logs the browser in as login and returns the page that comes back.
        /// </summary>
        public static string Anmelden(Browser browser, string login, string passwort = Passwort)
        {
            return browser.Absenden("Login", "Login", new Dictionary<string, string> { ["Benutzername"] = login, ["Passwort"] = passwort, ["remember"] = "false" });
        }
    }
}
