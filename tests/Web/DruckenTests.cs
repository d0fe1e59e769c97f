using System;
using System.Collections.Generic;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Filialen;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Printing over HTTP against the running program: the Drucken page lists the documents and
    /// prints the chosen one as a PDF of the data entered.
    /// </summary>
    public class DruckenTests
    {
        [Fact]
        public void Filialliste_UeberDieDruckseite_ListetDieEingegebenenFilialen()
        {
            var fahrschule = Fahrschule.Neu();
            string name = "Filiale " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var filialen = new Filialen(fahrschule.Login);
            filialen.filialeAnlegen(new Filiale { FilialNr = filialen.getNaechsteNr(), FilialName = name + " Nord", Ort = "Nordstadt" });
            filialen.filialeAnlegen(new Filiale { FilialNr = filialen.getNaechsteNr(), FilialName = name + " Sued", Ort = "Suedstadt" });
            using (var browser = new Browser())
            {
                Fahrschule.Anmelden(browser, fahrschule.Login);
                Assert.Contains("formaction=\"/Drucken?DokumentID=Filialliste\"", browser.Get("Drucken"));

                // The PDF of the report stand-in holds its text uncompressed.
                string pdf = browser.Post("Drucken?DokumentID=Filialliste", new Dictionary<string, string> { ["actions"] = "Index" });
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("Name=" + name + " Nord; ", pdf);
                Assert.Contains("Name=" + name + " Sued; ", pdf);
            }
        }
    }
}
