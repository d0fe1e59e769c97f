using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.Logik.Standardwerte;
using lorleRix.Tests.Web;
using Xunit;
using Fahrschule = lorleRix.Tests.Web.Fahrschule;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules behind texts, letters, customising, first steps, messages and feedback, through
    /// the project's classes, on the school of Einrichtung (or a new one where the data must be
    /// empty).
    /// </summary>
    public class EinstellungenTests
    {
        private static FahrschulContext Context(string login)
        {
            string[] teile = login.Split('@');
            var context = new FahrschulContext(teile[0], teile[1]);
            context.Configuration.ValidateOnSaveEnabled = false;
            return context;
        }

        [Fact]
        public void ErsteSchritte_ZaehltDieSchritteInIhrerReihenfolge_GeloeschteZaehlenNicht()
        {
            string login = Fahrschule.Registrieren("start").Login;
            var schritte = new lorleRix.Logik.ErsteSchritte.ErsteSchritte(login);
            var w = new Standardwerte(login);
            using (var context = Context(login))
            {
                context.Fahrzeug.Add(new Fahrzeug { Kennzeichen = "M-A 1", Geloescht = true });
                context.SaveChanges();
                Assert.Equal(0, schritte.Statusindex());
                context.Fahrzeug.Add(new Fahrzeug { Kennzeichen = "M-A 2" });
                context.SaveChanges();
                Assert.Equal(1, schritte.Statusindex());
            }
            // Instructor and price list without texts: the texts are the next step.
            new StandardwertSetter<Fahrlehrer>(login).setStandardwerte(w.Fahrlehrer.Select(f => { f.StammfahrzeugID = null; return f; }));
            new StandardwertSetter<Preisliste>(login).setStandardwerte(w.Preislisten);
            Assert.Equal(2, schritte.Statusindex());
            Assert.False(schritte.Fertig());
            using (var texte = new lorleRix.Logik.Texte.Texte(login)) texte.SaveText(texte.GetText());
            Assert.Equal(4, schritte.Statusindex());
            Assert.True(schritte.Fertig());
        }

        [Fact]
        public void Textverarbeitung_AdressatenAusSechsFeldern_UnvollstaendigeWerfenUndNichtsWirdGespeichert()
        {
            var tv = new lorleRix.Logik.Textverarbeitung.Textverarbeitung(Einrichtung.Login);
            var dok = new TextverarbeitungDokument { DokumentName = "Regeln " + Guid.NewGuid().ToString("N").Substring(0, 6), Datum = DateTime.Today, Briefart = Dokumentart.Multi };
            tv.textverarbeitungAnlegen(dok);
            tv.addAdressat(dok.DokumentID, "Herr,Max,Roth,Hauptstr. 1,12345,Musterstadt;,,,,,;Frau,Anna,Berg,Weg 2,54321,Dorf;");
            var adressaten = tv.textverarbeitungDetail(dok.DokumentID).Adressaten;
            Assert.True(tv.textverarbeitungDetail(dok.DokumentID).Seitennummerierung);
            Assert.Equal(new[] { "Frau Anna Berg, Weg 2, 54321 Dorf", "Herr Max Roth, Hauptstr. 1, 12345 Musterstadt" }, adressaten.Select(a => a.Versandadresse).OrderBy(a => a));
            string[] zeile = tv.textverarbeitungUebersicht(null).Single(z => z[0] == dok.DokumentID.ToString());
            Assert.Equal(new[] { "Anna Berg", "Max Roth" }, zeile[3].Split(new[] { "; " }, StringSplitOptions.None).OrderBy(n => n));
            Assert.Equal("Serienbrief", zeile[4]);

            Assert.Throws<IndexOutOfRangeException>(() => tv.addAdressat(dok.DokumentID, "Herr,Tim,Klein,Gasse 3,11111,Stadt;Max Roth;"));
            Assert.Equal(2, tv.textverarbeitungDetail(dok.DokumentID).Adressaten.Count);

            int adressatID = adressaten.First().AdressatID;
            Assert.Equal(dok.DokumentID, tv.getDocumentByAdressatID(adressatID));
            tv.deleteAdressat(adressatID);
            Assert.Equal(-1, tv.getDocumentByAdressatID(adressatID));
        }

        [Fact]
        public void Anpassen_AutomatischeBuchungOhneZielWirdGeloescht_WunschnummerAlsOhneDatum()
        {
            int leistungID;
            using (var l = new lorleRix.Logik.Leistungen.Leistungen(Einrichtung.Login)) leistungID = l.getAuswahlListe().First().Key;
            var anpassen = new lorleRix.Logik.Anpassen.Anpassen(Einrichtung.Login);
            var a = anpassen.Load();
            Assert.NotNull(a.AngezeigtesKontoID);
            a.AutoBuchenLeistung.RemoveAll(x => x.LeistungID == leistungID);
            anpassen.Save(a);
            a = anpassen.Load();
            a.Wunschnummer = 1234;
            a.AutoBuchenLeistung.Add(new AutoBuchenLeistung { LeistungID = leistungID, AutobuchenFES = true });
            anpassen.Save(a);

            a = anpassen.Load();
            Assert.Equal(1234, a.Wunschnummer);
            var gebucht = a.AutoBuchenLeistung.Single(x => x.LeistungID == leistungID);
            Assert.False(string.IsNullOrEmpty(gebucht.LeistungName));
            using (var context = Context(Einrichtung.Login))
                Assert.Equal("1234", context.UserObjekt.Single(u => u.Schluessel == "OhneDatum").Wert);

            gebucht.AutobuchenFES = false;
            anpassen.Save(a);
            Assert.DoesNotContain(anpassen.Load().AutoBuchenLeistung, x => x.LeistungID == leistungID);
        }

        [Fact]
        public void SchuelerLogins_NurFuerSchuelerMitEMailOhneZugang_VergebenerNameMitID()
        {
            string login = Einrichtung.Login, schule = login.Split('@')[1];
            string vorname = "Lena" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var neue = new List<Schueler>();
            using (var context = Context(login))
            {
                foreach (string email in new[] { "lena@example.org", "lena2@example.org", null })
                {
                    var s = new Standardwerte(login).Schueler.First();
                    s.SchuelerID = 0; s.Vorname = vorname; s.Name = "Groß"; s.EMail = email; s.Benutzername = null;
                    context.Schueler.Add(s);
                    neue.Add(s);
                }
                context.SaveChanges();
            }
            var verwaltung = new lorleRix.Logik.Schueler.SchuelerVerwaltung(login);
            verwaltung.generateSchuelerLoginForNotExist("http://127.0.0.1/login");
            verwaltung.generateSchuelerLoginForNotExist("http://127.0.0.1/login");
            using (var global = new braneliaContext())
            {
                var ids = neue.Select(s => (int?)s.SchuelerID).ToList();
                var zugaenge = global.Benutzer.Where(b => b.Fahrschulname == schule && ids.Contains(b.SchuelerID)).OrderBy(b => b.SchuelerID).ToList();
                Assert.Equal(new[] { vorname + "Gro", vorname + "Gro" + neue[1].SchuelerID }, zugaenge.Select(b => b.Benutzername));
                Assert.All(zugaenge, b => Assert.Equal(Rolle.Schueler, b.Rolle));
            }
            Assert.Equal(vorname + "Gro", verwaltung.schuelerDetail(neue[0].SchuelerID).Benutzername);
        }

        [Fact]
        public void Konten_AuswahlNachKontoart_OhneGeloeschte()
        {
            string name = "Girokonto " + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var context = Context(Einrichtung.Login))
            {
                context.Konto.Add(new Konto { KontoNr = 1201, KontoName = name, Kontoart = Kontoart.Bankkonto });
                context.Konto.Add(new Konto { KontoNr = 1202, KontoName = name + " alt", Kontoart = Kontoart.Bankkonto, Geloescht = true });
                context.SaveChanges();
            }
            var konten = new lorleRix.Logik.Konten.Konten(Einrichtung.Login);
            Assert.Contains("1201 " + name, konten.getAuswahlListe(Kontoart.Bankkonto).Select(k => k.Value));
            Assert.DoesNotContain(konten.getAuswahlListe(Kontoart.Bankkonto), k => k.Value.Contains(" alt"));
            Assert.DoesNotContain(konten.getAuswahlListe(Kontoart.Personenkonto), k => k.Value.Contains(name));
        }

        [Fact]
        public void Meldungen_GleicheZeitUndTextNurEinmal_ZeitraumOhneUntergrenzeUndZukunft()
        {
            var meldungen = new lorleRix.Logik.Meldungen.Meldungen(Einrichtung.Login);
            string text = "Wartung " + Guid.NewGuid().ToString("N");
            DateTime zeit = DateTime.Now.AddMinutes(-5);
            zeit = zeit.AddTicks(-(zeit.Ticks % TimeSpan.TicksPerSecond));
            foreach (var datum in new[] { zeit, zeit, zeit.AddDays(1) })
                meldungen.meldungAnlegen(new Meldung { ErstellungsDatum = datum, AngelegtAm = DateTime.Now, MeldungTyp = "Info", Text = text });
            Assert.Equal(2, meldungen.meldungenUebersicht().Count(m => m[2] == text));
            Assert.Single(meldungen.meldungenUebersicht(zeit.AddSeconds(-1)), m => m.Text == text);
            Assert.DoesNotContain(meldungen.meldungenUebersicht(zeit), m => m.Text == text);
        }

        [Fact]
        public void Feedback_OhneNachrichtOderAdresse_NichtGesendet()
        {
            var feedback = new lorleRix.Logik.Feedback.Feedback(Einrichtung.Login);
            Assert.False(feedback.FeedbackGeben("", "Hallo"));
            Assert.False(feedback.FeedbackGeben("http://127.0.0.1/Text", null));
        }
    }
}
