/*
 * Creates two fresh, uniquely named databases through master and a SQL login for the first. It
 * then opens FahrschulContext under that login, seeds three tables, checks the schema against the
 * model and reads every set back. Finally the same login tries the second database, which must be
 * refused.
 */
using System;
using System.Collections;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DataAccess.Verwaltung;
using lorleRix.DatenVertrag;
using Xunit;

namespace lorleRix.Tests.DataAccess
{
    /// <summary>
    /// A new school's database, made as the program makes it: DBSicherheitsfunktionen creates the
    /// database and its SQL login, FahrschulContext builds the schema from the migrations.
    /// </summary>
    public class FahrschulDatenbankTests
    {
        [Fact]
        public void NeueFahrschule_DatenbankWirdAngelegtUndMigriert()
        {
            // Two names: db receives the school's data, and andere exists only so the last check
            // has a real database to be refused from.
            string db = Datenbank.NeuerName("Fahrschule"), andere = Datenbank.NeuerName("Fahrschule");
            string login = DBSicherheitsfunktionen.getNewSQLBenutzerName(), passwort = Guid.NewGuid().ToString("N");
            var sicherheit = new DBSicherheitsfunktionen(Datenbank.ConnectionString("master"), db);
            Assert.True(sicherheit.CreateEmptyDatabase());
            Assert.True(sicherheit.SQLBenutzerAnlegen(login, passwort));
            // No login is added for this database here, so the school's login has no rights on it.
            // If it had not been created, the final open would fail for a different reason.
            Assert.True(new DBSicherheitsfunktionen(Datenbank.ConnectionString("master"), andere).CreateEmptyDatabase());

            using (var ctx = new FahrschulContext(Datenbank.ConnectionString(db, login, passwort)))
            {
                ctx.Fuehrerscheinklasse.Add(new Fuehrerscheinklasse { KlassenBezeichnung = "B", Aktuell = true, Pruefungsdauer = 55 });
                ctx.Filiale.Add(new Filiale { FilialNr = 1, FilialName = "Hauptstelle" });
                ctx.Meldung.Add(new DatenVertrag.braneliaDB.Meldung { Text = "Willkommen", AngelegtAm = DateTime.Now, ErstellungsDatum = DateTime.Now });
                ctx.SaveChanges();

                // Passing true makes the check throw instead of returning false when the database
                // holds no model metadata.
                Assert.True(ctx.Database.CompatibleWithModel(true));
                // Reflection finds every public DbSet<> property and enumerates it, issuing one
                // query per table, so any set whose table or columns do not match the model throws
                // here.
                foreach (var set in typeof(FahrschulContext).GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)))
                    foreach (var _ in (IEnumerable)set.GetValue(ctx)) { }
                Assert.Equal("Hauptstelle", ctx.Filiale.Single().FilialName);
                Assert.Equal(55, ctx.Fuehrerscheinklasse.Single(k => k.KlassenBezeichnung == "B").Pruefungsdauer);
            }
            // The school's login opens its own database and no other.
            var ex = Assert.Throws<SqlException>(() => new SqlConnection(Datenbank.ConnectionString(andere, login, passwort)).Open());
            // Requiring this error number, not just any SqlException, ties the failure to the
            // refused database rather than to a wrong password or an unreachable server.
            Assert.Equal(4060, ex.Number);
        }
    }
}
