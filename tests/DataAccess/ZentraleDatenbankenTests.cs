/*
 * Each test points a new context at a freshly named database before first use, saves a small
 * object graph, then reads it back through a second context with Include and checks a few values.
 * A new context for the read makes the values come from the database instead of the first
 * context's tracked objects. The unique name means each run starts from an empty database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DataAccess.GlobalContext;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.DatenVertrag.GlobalDB;
using Xunit;

namespace lorleRix.Tests.DataAccess
{
    /// <summary>
    /// The first use of the central contexts creates their database with the full schema.
    /// </summary>
    public class ZentraleDatenbankenTests
    {
        [Fact]
        public void braneliaContext_ErsteNutzungLegtDatenbankAn()
        {
            string cs = Datenbank.ConnectionString(Datenbank.NeuerName("branelia"));
            using (var ctx = new braneliaContext())
            {
                // The connection string is replaced before anything touches the database, so the
                // creation triggered by first use lands in the new database.
                ctx.Database.Connection.ConnectionString = cs;
                var mandant = new Mandant { Mandantname = "M", Kundennummer = "1", Strasse = "S", Postleitzahl = "1", Ort = "O", Land = "D", Telefon1 = "1", AngelegtAm = DateTime.Now };
                var schule = new Fahrschule { Fahrschulname = "Muster", Strasse = "S", Postleitzahl = "1", Ort = "O", Land = "D", Telefon1 = "1", Telefon2 = "2", eMail = "a@b.de", AvisiereinstellungenID = "0", Wertestring = "0", Aktiv = true, DBName = "Muster", Mandant = mandant, Erstelldatum = DateTime.Now, AngelegtAm = DateTime.Now };
                // Only the user is added; Mandant and Fahrschule enter through its navigation
                // properties, and SaveChanges inserts all three.
                ctx.Benutzer.Add(new Benutzer { Benutzername = "chef", Fahrschule = schule, Anrede = "Herr", Nachname = "N", Vorname = "V", Taetigkeit = "T", Passwort = "x", Rolle = Rolle.Administrator, Aktiv = true, LetzterLogin = DateTime.Now, VorletzterLogin = DateTime.Now, Erstelldatum = DateTime.Now, AngelegtAm = DateTime.Now, GeaendertAm = DateTime.Now });
                ctx.SaveChanges();
            }
            using (var ctx = new braneliaContext())
            {
                ctx.Database.Connection.ConnectionString = cs;
                // Single holds because the database was empty before this test; the dotted Include
                // path loads the school and its Mandant in one query.
                var b = ctx.Benutzer.Include("Fahrschule.Mandant").Single();
                Assert.Equal(Rolle.Administrator, b.Rolle);
                Assert.Equal("Muster", b.Fahrschule.DBName);
                Assert.Equal("M", b.Fahrschule.Mandant.Mandantname);
            }
        }

        [Fact]
        public void GlobalContext_ErsteNutzungLegtDatenbankAn()
        {
            string cs = Datenbank.ConnectionString(Datenbank.NeuerName("Global"));
            using (var ctx = new GlobalContext())
            {
                ctx.Database.Connection.ConnectionString = cs;
                var seite = new Seite { SeiteNr = 1, Aktiv = true, Vorlage = new byte[] { 1, 2 }, KorrekturX = 1.5, Felder = new List<Feld> { new Feld { FeldName = "Name", FeldTyp = "SchuelerName", PosX = 10, PosY = 20 } } };
                ctx.Formular.Add(new Formular { FormularName = "Antrag", Kategorie = "Strassenverkehrsamt", Aktiv = true, Bezeichnung = "Antrag", Status = "neu", UniqueKeyAuslesung = "k", Seiten = new List<Seite> { seite } });
                ctx.SaveChanges();
            }
            using (var ctx = new GlobalContext())
            {
                ctx.Database.Connection.ConnectionString = cs;
                // Include loads the pages and their fields, so the [0] indexes below find the one
                // page and the one field saved above.
                var f = ctx.Formular.Include("Seiten.Felder").Single();
                // Comparing the byte arrays element by element shows the binary column kept both
                // bytes.
                Assert.Equal(new byte[] { 1, 2 }, f.Seiten[0].Vorlage);
                Assert.Equal("SchuelerName", f.Seiten[0].Felder[0].FeldTyp);
            }
        }
    }
}
