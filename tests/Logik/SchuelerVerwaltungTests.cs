/*
 * Tests student management on the school from Fahrschule.Neu. Students are built by Neu and stored
 * by Speichern, then read back through SchuelerVerwaltung, the global login functions,
 * permissions, the student account and the birthday overview. Every surname or service name
 * carries the random suffix n, so filtered queries see only rows this class created. Speichern
 * opens its own SchuelerVerwaltung from a fresh Neu() call, and the tests expect each call to give
 * the same school.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.Logik.Benutzerverwaltung;
using lorleRix.Logik.Geburtstage;
using lorleRix.Logik.Schueler;
using lorleRix.Tests.Web;
using Xunit;
using Fahrschule = lorleRix.Tests.Web.Fahrschule;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules the students' jobs rest on, through the project's classes, on the school
    /// registered over HTTP (Fahrschule.Neu).
    /// </summary>
    public class SchuelerVerwaltungTests
    {
        /// <summary>
        /// Created once per test run and shared by all tests of the class.
        /// </summary>
        private static readonly string n = "L" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// An unsaved student with the fields the tests keep fixed. A seminarID makes the student a
        /// seminar participant.
        /// </summary>
        private static DatenVertrag.Schueler Neu(string vorname, string name, int? seminarID = null)
        {
            return new DatenVertrag.Schueler
            {
                SchuelerCode = "C", SchuelerNr = "1", Anrede = "Frau", Vorname = vorname, Name = name, Strasse = "Weg 1", Plz = "12345", Ort = "Ort",
                Geburtsdatum = new DateTime(2000, 6, 15), Staatsangehoerigkeit = "deutsch", Ausbildungsstatus = Ausbildungsstatus.nochInDerAusbildung,
                Antragsart = Antragsart.Ersterteilung, SeminarID = seminarID
            };
        }

        /// <summary>
        /// Returns the same instance, which then carries the SchuelerID assigned on save.
        /// </summary>
        private static DatenVertrag.Schueler Speichern(DatenVertrag.Schueler schueler)
        {
            new SchuelerVerwaltung(Fahrschule.Neu().Login).schuelerSpeichern(schueler, "http://127.0.0.1/login");
            return schueler;
        }

        [Fact]
        public void NaechsteSchuelerNr_EinsUeberDerHoechstenZahl()
        {
            var schueler = Neu("Nora", "Nummer" + n);
            // 7000000000 exceeds the int range (2,147,483,647), so the next number must be
            // computed on a larger type to give 7000000001.
            schueler.SchuelerNr = "7000000000";
            Speichern(schueler);
            Assert.Equal("7000000001", new SchuelerVerwaltung(Fahrschule.Neu().Login).naechsteSchuelerNr());
        }

        [Fact]
        public void GetUebersicht_TrenntSchuelerUndTeilnehmer_FiltertStatusUndText()
        {
            var fahrschule = Fahrschule.Neu();
            int seminar = Schuelerdaten.SeminarAnlegen(fahrschule, Seminarart.FES);
            var schueler = Speichern(Neu("Sara", "Uebersicht" + n));
            var teilnehmer = Speichern(Neu("Tom", "Uebersicht" + n, seminar));
            var fertig = Neu("Fritz", "Uebersicht" + n);
            fertig.Ausbildungsstatus = Ausbildungsstatus.ausbildungAbgeschlossen;
            Speichern(fertig);
            var verwaltung = new SchuelerVerwaltung(fahrschule.Login);

            // Sorted first names (column 3) of the overview rows. The seminar participant counts
            // as Teilnehmer, the others as Schueler, and the status filter keeps only Fritz, whose
            // training is finished.
            Func<SchuelerTeilnehmer?, Ausbildungsstatus?, string[]> vornamen = (art, status) => verwaltung.GetUebersicht(art, status, null, "Uebersicht" + n).Select(z => z[3]).OrderBy(v => v).ToArray();
            Assert.Equal(new[] { "Fritz", "Sara", "Tom" }, vornamen(null, null));
            Assert.Equal(new[] { "Fritz", "Sara" }, vornamen(SchuelerTeilnehmer.Schueler, null));
            Assert.Equal(new[] { "Tom" }, vornamen(SchuelerTeilnehmer.Teilnehmer, null));
            Assert.Equal(new[] { "Fritz" }, vornamen(null, Ausbildungsstatus.ausbildungAbgeschlossen));
            Assert.Equal(schueler.SchuelerID.ToString(), verwaltung.GetUebersicht(null, null, null, "Uebersicht" + n).Single(z => z[3] == "Sara")[0]);
        }

        [Fact]
        public void SchuelerSpeichern_Bearbeiten_GleichtKontakteUndKlassenAb()
        {
            var schueler = Neu("Kai", "Kontakt" + n);
            schueler.KontaktListe = new List<Kontakt> { new Kontakt { KontaktArt = Kontaktart.Email, KontaktWert = "kai@example.org" }, new Kontakt { KontaktArt = Kontaktart.Telefon, KontaktWert = "0123" }, new Kontakt { KontaktArt = Kontaktart.Mobil } };
            // The mobile contact without a value and the class entry without a name are dropped on
            // save, leaving two contacts and one class.
            schueler.VorhandeneKlassen = new List<VorhandeneKlasse> { new VorhandeneKlasse { Klasse = "AM" }, new VorhandeneKlasse() };
            Speichern(schueler);
            var verwaltung = new SchuelerVerwaltung(Fahrschule.Neu().Login);
            var gespeichert = verwaltung.schuelerDetail(schueler.SchuelerID);
            Assert.Equal(2, gespeichert.KontaktListe.Count);
            Assert.Equal("AM", gespeichert.VorhandeneKlassen.Single().Klasse);

            var email = gespeichert.KontaktListe.Single(k => k.KontaktArt == Kontaktart.Email);
            email.KontaktWert = "neu@example.org";
            // A blank phone value removes that contact on the next save, while the changed e-mail
            // keeps its KontaktID and is updated in place.
            gespeichert.KontaktListe.Single(k => k.KontaktArt == Kontaktart.Telefon).KontaktWert = "";
            gespeichert.Ort = "Neustadt";
            Speichern(gespeichert);
            var geaendert = verwaltung.schuelerDetail(schueler.SchuelerID);
            Assert.Equal("Neustadt", geaendert.Ort);
            Assert.Equal(email.KontaktID, geaendert.KontaktListe.Single().KontaktID);
            Assert.Equal("neu@example.org", geaendert.KontaktListe.Single().KontaktWert);
        }

        [Fact]
        public void SchuelerZugang_AnlegenMitPasswort_NameVergeben_LoeschenEntferntIhn()
        {
            var fahrschule = Fahrschule.Neu();
            var schueler = Neu("Lea", "Login" + n);
            schueler.Benutzername = "lea" + n;
            schueler.passwortsetzen = true;
            schueler.Passwort = schueler.PasswortWdh = "Lea-12345";
            Speichern(schueler);
            // A student login is the user name, '@' and the school name. It resolves to role
            // Schueler with the student's ID, accepts the password set on save, and grants
            // 'Schuelerseite' but not 'Schueler'.
            string login = "lea" + n + "@" + fahrschule.Name;
            var benutzer = Grundfunktionen.GetBenutzer(login, "");
            Assert.Equal(Rolle.Schueler, benutzer.Rolle);
            Assert.Equal(schueler.SchuelerID, benutzer.SchuelerID);
            Assert.True(Grundfunktionen.LoginPruefen(login, "Lea-12345"));
            Assert.True(new lorleRix.Logik.Berechtigungen.Berechtigungen(login).getBerechtigung("Schuelerseite"));
            Assert.False(new lorleRix.Logik.Berechtigungen.Berechtigungen(login).getBerechtigung("Schueler"));

            var zweiter = Neu("Lena", "Login" + n);
            zweiter.Benutzername = "lea" + n;
            // A second student with a taken user name is refused with this message and not stored,
            // so its SchuelerID stays 0.
            Assert.Equal("Der Benutzername existiert bereits", Assert.Throws<Exception>(() => Speichern(zweiter)).Message);
            Assert.Equal(0, zweiter.SchuelerID);

            var verwaltung = new SchuelerVerwaltung(fahrschule.Login);
            // Deleting the student also removes its login and drops it from the name selection
            // list.
            verwaltung.schuelerLoeschen(schueler.SchuelerID);
            Assert.Null(Grundfunktionen.GetBenutzer(login, ""));
            Assert.DoesNotContain(verwaltung.getAuswahlName(), a => a.Key == schueler.SchuelerID);
        }

        [Fact]
        public void AutoBuchen_JeNachArtDesSchuelers_NurGewaehlteZumListenpreis()
        {
            var fahrschule = Fahrschule.Neu();
            // Three auto-booking services, for regular students, ASF and FES participants, at 120,
            // 80 and 60. Index 0 of the returned array serves as price list ID and index 1 as
            // service ID.
            int[] fuerSchueler = Schuelerdaten.AutoBuchungAnlegen(fahrschule, "Schueler" + n, 120m, schueler: true);
            int[] fuerAsf = Schuelerdaten.AutoBuchungAnlegen(fahrschule, "ASF" + n, 80m, schueler: false, asf: true);
            Schuelerdaten.AutoBuchungAnlegen(fahrschule, "FES" + n, 60m, schueler: false, fes: true);
            var schueler = Neu("Ali", "Auto" + n);
            schueler.PreislisteID = fuerSchueler[0];
            Speichern(schueler);
            var teilnehmer = Speichern(Neu("Ada", "Auto" + n, Schuelerdaten.SeminarAnlegen(fahrschule, Seminarart.ASF)));
            var verwaltung = new SchuelerVerwaltung(fahrschule.Login);

            // The student on that price list sees only the student service, priced 120 and
            // preselected; the ASF participant sees only the ASF one.
            var liste = verwaltung.GetAutoBuchenListe(schueler.SchuelerID).Where(a => a.LeistungName.EndsWith(n)).ToList();
            Assert.Equal(new[] { "Schueler" + n }, liste.Select(a => a.LeistungName));
            Assert.Equal(120m, liste[0].LeistungPreis);
            Assert.True(liste[0].Buchen);
            Assert.Equal(new[] { "ASF" + n }, verwaltung.GetAutoBuchenListe(teilnehmer.SchuelerID).Where(a => a.LeistungName.EndsWith(n)).Select(a => a.LeistungName));

            // Only entries with Buchen true are booked, and at list price: the passed price 1 has
            // no effect, so the account shows one service of 120 dated today.
            verwaltung.AutoBuchen(schueler.SchuelerID, new[] { new AutoBuchenLeistung { LeistungID = fuerSchueler[1], Buchen = true, LeistungPreis = 1m }, new AutoBuchenLeistung { LeistungID = fuerAsf[1], Buchen = false } });
            var konto = new lorleRix.Logik.Schuelerkonto.Schuelerkonto(fahrschule.Login).getUebersicht(schueler.SchuelerID, null);
            Assert.Equal(fuerSchueler[1], konto.leistungen.Single().LeistungID);
            Assert.Equal(120m, konto.summeLeistungen);
            Assert.Equal(DateTime.Today, konto.leistungen.Single().Datum);
        }

        [Fact]
        public void Geburtstage_ZeitraumUeberDenJahreswechsel()
        {
            var schueler = Neu("Gina", "Jahreswechsel" + n);
            schueler.Geburtsdatum = new DateTime(2001, 12, 30);
            // The status a new student gets in the form (SchuelerController.InitSchueler), one without a display name.
            schueler.Ausbildungsstatus = Ausbildungsstatus.Als_Schüler_gemeldet_und_bezahlt;
            Speichern(schueler);
            var geburtstage = new Geburtstage(Fahrschule.Neu().Login);
            // The web application runs in de-DE (Web.config), whose short date the overview slices.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            // A birthday on 30 December falls inside 20 December to 20 January of the next year
            // but not inside January to February. Column 0 shows day and month as '30.12'.
            Assert.Single(geburtstage.geburtstagUebersicht(new DateTime(2030, 12, 20), new DateTime(2031, 1, 20), "Jahreswechsel" + n));
            Assert.Empty(geburtstage.geburtstagUebersicht(new DateTime(2031, 1, 1), new DateTime(2031, 2, 1), "Jahreswechsel" + n));
            Assert.Equal("30.12", geburtstage.geburtstagUebersicht(new DateTime(2030, 12, 1), new DateTime(2030, 12, 31), "Jahreswechsel" + n).Single()[0]);
        }
    }
}
