using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.Logik.Standardwerte;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// A school of its own for the tests of texts, letters, settings, messages and feedback,
    /// registered over the running program and filled with the program's standard values
    /// (classes, VAT rates, services, price lists, branches, vehicles, the students 1 to 3, the
    /// instructor 1 and the accounts), once per test
    /// run; and the mails the SMTP sink has received.
    /// </summary>
    public static class Einrichtung
    {
        private static readonly Lazy<Fahrschule> einmal = new Lazy<Fahrschule>(() =>
        {
            var fahrschule = Fahrschule.Registrieren("chef");
            // The standard values these tests need, in StandardwerteSetzen's order.
            var w = new Standardwerte(fahrschule.Login);
            Setzen(fahrschule.Login, w.Klassen); Setzen(fahrschule.Login, w.MwSts); Setzen(fahrschule.Login, w.Leistungen);
            Setzen(fahrschule.Login, w.Preislisten); Setzen(fahrschule.Login, w.Filialen); Setzen(fahrschule.Login, w.Fahrzeuge);
            Setzen(fahrschule.Login, w.Schueler); Setzen(fahrschule.Login, w.Fahrlehrer); Setzen(fahrschule.Login, w.Konto);
            return fahrschule;
        });

        private static void Setzen<T>(string login, IEnumerable<T> werte) where T : class
        {
            new StandardwertSetter<T>(login).setStandardwerte(werte);
        }

        public static string Login { get { return einmal.Value.Login; } }

        /// <summary>A browser logged in to the school.</summary>
        public static Browser Anmelden()
        {
            var browser = new Browser();
            Fahrschule.Anmelden(browser, Login);
            return browser;
        }

        /// <summary>
        /// Subject and body of each mail in the SMTP sink's log (MAIL_LOG, else the
        /// checkout's .run/mail.log that the scripts start the sink with), base64 bodies decoded.
        /// </summary>
        public static List<string[]> Mails()
        {
            string log = Environment.GetEnvironmentVariable("MAIL_LOG")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".run", "mail.log");
            var mails = new List<string[]>();
            foreach (Match m in Regex.Matches(File.ReadAllText(log), @"MESSAGE FOLLOWS -+\r?\n(.*?)\r?\n\r?\n(.*?)-+ END MESSAGE", RegexOptions.Singleline))
            {
                string kopf = m.Groups[1].Value, rumpf = m.Groups[2].Value;
                if (kopf.Contains("Content-Transfer-Encoding: base64"))
                    rumpf = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(rumpf, @"\s", "")));
                mails.Add(new[] { Regex.Match(kopf, "^Subject: (.*)$", RegexOptions.Multiline).Groups[1].Value.Trim(), rumpf });
            }
            return mails;
        }
    }
}
