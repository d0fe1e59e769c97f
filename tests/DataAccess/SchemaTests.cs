/*
 * Checks, for each of three EF6 contexts, that its migrations build exactly the schema its model
 * describes. The test writes the model as EDMX and migrates a fresh SQL Server database to the
 * latest migration. It then turns the model's storage section and the database's
 * INFORMATION_SCHEMA columns into sets of "table.column type NULL/NOT NULL" strings and requires
 * both sets to be equal. The EDMX is taken before migrating because the snapshot writer, switched
 * on by an environment variable, stores that same document as the migrations' target.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace lorleRix.Tests.DataAccess
{
    /// <summary>
    /// The migrations of each context, run in order on an empty database, give exactly the tables
    /// and columns of the context's model.
    /// </summary>
    public class SchemaTests
    {
        [Theory]
        [InlineData(typeof(lorleRix.DataAccess.FSDaten.FahrschulContext))]
        [InlineData(typeof(lorleRix.DataAccess.braneliaContext.braneliaContext))]
        [InlineData(typeof(lorleRix.DataAccess.GlobalContext.GlobalContext))]
        public void Migrationen_ErgebenDasModell(Type kontext)
        {
            string cs = Datenbank.ConnectionString(Datenbank.NeuerName("Schema"));
            XDocument edmx = Edmx(kontext);
            // LORLERIX_WRITE_TARGETS=1 writes the model as the migrations' Target snapshot (the
            // build embeds it; rebuild and run again).
            if (Environment.GetEnvironmentVariable("LORLERIX_WRITE_TARGETS") == "1") SnapshotSchreiben(kontext, edmx);

            // The Configuration class is found by the context's class name, not its namespace: for
            // FahrschulContext it is
            // lorleRix.DataAccess.FahrschulContext.Migrations.Configuration. The true lets
            // Activator use a non-public constructor. If the class is not at that name, GetType
            // returns null and the call throws.
            var config = (DbMigrationsConfiguration)Activator.CreateInstance(kontext.Assembly.GetType("lorleRix.DataAccess." + kontext.Name + ".Migrations.Configuration"), true);
            // Points the migrator at this test's own database instead of the connection the
            // context is configured with.
            config.TargetDatabase = new DbConnectionInfo(cs, "System.Data.SqlClient");
            // Applies every migration up to the latest one, creating the database first if it does
            // not exist.
            new DbMigrator(config).Update();
            // A second migrator reads the migration history back from the database, so an empty
            // pending list proves that every migration was recorded.
            Assert.Empty(new DbMigrator(config).GetPendingMigrations());

            var erwartet = new SortedSet<string>();
            // Elements are matched by local name only, so the EDMX and SSDL namespaces of any
            // version match. The first child of StorageModels is the SSDL schema.
            var ssdl = edmx.Descendants().First(e => e.Name.LocalName == "StorageModels").Elements().First();
            var typen = ssdl.Elements().Where(e => e.Name.LocalName == "EntityType").ToDictionary(e => (string)e.Attribute("Name"));
            // Each entity set maps a store entity type to a table. Its EntityType attribute is
            // qualified as namespace.Type, so the last dot-separated part is the key into typen.
            // SSDL omits Nullable when a column allows nulls, so only an explicit "false" gives
            // NOT NULL.
            foreach (var set in ssdl.Descendants().Where(e => e.Name.LocalName == "EntitySet"))
                foreach (var p in typen[((string)set.Attribute("EntityType")).Split('.').Last()].Elements().Where(e => e.Name.LocalName == "Property"))
                    erwartet.Add(Spalte((string)set.Attribute("Table"), (string)p.Attribute("Name"), (string)p.Attribute("Type"), (string)p.Attribute("Nullable") != "false"));

            var tatsaechlich = new SortedSet<string>();
            using (var con = new SqlConnection(cs))
            {
                con.Open();
                // Only dbo tables count, and EF's own history table is left out because the model
                // does not describe it.
                using (var r = new SqlCommand("SELECT TABLE_NAME, COLUMN_NAME, DATA_TYPE, IS_NULLABLE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = 'dbo' AND TABLE_NAME <> '__MigrationHistory'", con).ExecuteReader())
                    while (r.Read()) tatsaechlich.Add(Spalte(r.GetString(0), r.GetString(1), r.GetString(2), r.GetString(3) == "YES"));
            }
            // Checking both differences fails on a column the model has but the database lacks,
            // and also on a column the migrations add beyond the model.
            Assert.Empty(erwartet.Except(tatsaechlich));
            Assert.Empty(tatsaechlich.Except(erwartet));
        }

        static string Spalte(string tabelle, string name, string typ, bool nullable)
        {
            // Lengths are not compared, because INFORMATION_SCHEMA's DATA_TYPE carries none;
            // "(max)" is therefore cut from the model's type. For example, Schueler, Name,
            // "nvarchar(max)", true gives "Schueler.Name nvarchar NULL".
            return tabelle + "." + name + " " + typ.Replace("(max)", "") + (nullable ? " NULL" : " NOT NULL");
        }

        /// <summary>The model of a context as EF6 writes it (EdmxWriter).</summary>
        static XDocument Edmx(Type kontext)
        {
            var doc = new XDocument();
            using (var ctx = (DbContext)Activator.CreateInstance(kontext))
            {
                // The connection must be set before the context is first used, because EF6 builds
                // the model on that use and asks the server for its provider version. master
                // exists on every server, so the model can be written before the test database
                // exists.
                ctx.Database.Connection.ConnectionString = Datenbank.ConnectionString("master");
                using (var w = doc.CreateWriter()) EdmxWriter.WriteEdmx(ctx, w);
            }
            return doc;
        }

        /// <summary>Writes the model, gzip + base64 as EF6 stores a Target, into the context's Migrations/Target.resx.</summary>
        static void SnapshotSchreiben(Type kontext, XDocument edmx)
        {
            string target;
            using (var ms = new MemoryStream())
            {
                // The gzip stream is disposed before ToArray so that its final block is written.
                // Disposing it also closes the MemoryStream, which still allows ToArray.
                using (var gz = new GZipStream(ms, CompressionMode.Compress)) edmx.Save(gz);
                target = Convert.ToBase64String(ms.ToArray());
            }
            var xsd = "System.Resources.ResX{0}, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
            // The path climbs three directories up from the test's output directory and goes into
            // the context's folder, which is again named by its class name. The resx file is
            // overwritten whole each time.
            new XDocument(new XElement("root",
                new XElement("resheader", new XAttribute("name", "resmimetype"), new XElement("value", "text/microsoft-resx")),
                new XElement("resheader", new XAttribute("name", "version"), new XElement("value", "2.0")),
                new XElement("resheader", new XAttribute("name", "reader"), new XElement("value", string.Format(xsd, "ResourceReader"))),
                new XElement("resheader", new XAttribute("name", "writer"), new XElement("value", string.Format(xsd, "ResourceWriter"))),
                new XElement("data", new XAttribute("name", "Target"), new XAttribute(XNamespace.Xml + "space", "preserve"), new XElement("value", target))))
                .Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "lorleRix.DataAccess", "src", kontext.Name, "Migrations", "Target.resx"));
        }
    }
}
