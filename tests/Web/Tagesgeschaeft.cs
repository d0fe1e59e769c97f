using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Leistungen;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// A school of its own for the daily-work tests, registered over the running program and
    /// filled with the program's standard values (classes, VAT rates, services, vehicles, the
    /// instructor 1 and the students 1 to 3), once per test run.
    /// </summary>
    public static class Tagesgeschaeft
    {
        private static readonly Lazy<Fahrschule> einmal = new Lazy<Fahrschule>(() =>
        {
            var fahrschule = Fahrschule.Registrieren("chef");
            new lorleRix.Logik.Standardwerte.Standardwerte(fahrschule.Login).StandardwerteSetzen();
            return fahrschule;
        });

        public static Fahrschule Schule { get { return einmal.Value; } }

        public static string Login { get { return Schule.Login; } }

        /// <summary>A browser logged in to the school.</summary>
        public static Browser Anmelden()
        {
            var browser = new Browser();
            Fahrschule.Anmelden(browser, Login);
            return browser;
        }

        /// <summary>The ID of the school's standard service of that kind.</summary>
        public static int Leistung(StandardLeistung art)
        {
            using (var l = new Leistungen(Login))
                return l.GetStandardLeistung(art).LeistungID;
        }

        /// <summary>The first class a student can be booked in.</summary>
        public static int Klasse(int schuelerID)
        {
            using (var k = new lorleRix.Logik.FuehrerscheinKlassen.FuehrerscheinKlassen(Login))
                return k.getKlasseAuswahl(schuelerID).First().Key;
        }

        /// <summary>The ID of the school's VAT rate of that percentage.</summary>
        public static int MwSt(decimal satz)
        {
            using (var m = new lorleRix.Logik.MwSt.MwSt(Login))
                return m.getMwStAuswahlListe().First(x => x.Value == satz).Key;
        }
    }
}
