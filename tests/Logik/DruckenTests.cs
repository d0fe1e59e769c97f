using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.GlobalDB;
using lorleRix.Logik.Drucken;
using Xunit;
using Rw = lorleRix.Logik.Rechnungswesen.Rechnungswesen;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// Rules the printed documents rest on: net sums of invoices without VAT, which logic class
    /// prints a document, and the rendering of forms.
    /// </summary>
    public class DruckenTests
    {
        [Fact]
        public void SummenOhneMwSt_NehmenDieMwStJeSatzHeraus()
        {
            var leistungen = new[]
            {
                new LeistungListe { Preis = 119, MwSt = new MwSt { MwStSatz = 19 } },
                new LeistungListe { Preis = 107, MwSt = new MwSt { MwStSatz = 7 } },
                new LeistungListe { Preis = 50 },
            };
            Assert.Equal(250m, Rw.berechneSummeOhneMwSt(leistungen));

            var zahlungen = new[]
            {
                new Buchung { SollBetrag = 119, RechnungZahlungen = new List<RechnungZahlung> { new RechnungZahlung { Betrag = 119, MwStBetrag = 19 } } },
                new Buchung { SollBetrag = 30, RechnungZahlungen = new List<RechnungZahlung>() },
            };
            Assert.Equal(130m, Rw.berechneSummeOhneMwSt(zahlungen));
        }

        [Theory]
        [InlineData("ErfolgsquoteTheorieKlassen", "PruefungserfolgeQuotenAbsolut")]
        [InlineData("TagesnachweisDesFahrlehrersGroß", "Leistungsliste")]
        [InlineData("BuchungEinzeln", "Kassenbuch")]
        [InlineData("TeilnahmebescheinigungZurVorlageBeiDerFahrerlaubnisbehoerde", "TeilnahmebescheinigungB196Fahrerlaubnisbehoerde")]
        public void CreateDruckLogik_FindetDieLogikJeDokument(string dokument, string logik)
        {
            Assert.Equal(logik, DruckenBase.CreateDruckLogik("chef@fahrschule", dokument).GetType().Name);
            Assert.Throws<NotImplementedException>(() => DruckenBase.CreateDruckLogik("chef@fahrschule", "Unbekannt"));
        }

        [Fact]
        public void BlankoFormular_WirdOhneDatenAlsPdfGedruckt()
        {
            byte[] pdf = DruckenBase.CreateDruckLogik("chef@fahrschule", "PreisaushangBlanko").CreatePdf(new DruckParameter());
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
        }

        [Fact]
        public void FormularRenderer_DrucktJedeSeiteAufEineA4Seite()
        {
            var seite = new Seite { Felder = new List<Feld> { new Feld { PosX = 20, PosY = 30, Text = "Mustermann" } } };
            var formular = new Formular { Seiten = new List<Seite> { seite, new Seite() } };
            string pdf = Encoding.GetEncoding(28591).GetString(FormularRenderer.CreatePdf(formular));
            Assert.Equal(2, Regex.Matches(pdf, @"/Type\s*/Page\b").Count);
        }
    }
}
