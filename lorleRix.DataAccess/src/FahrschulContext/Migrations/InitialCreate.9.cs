/*
 * Defines the database schema step of an Entity Framework 6 code-first migration for the Fahrschul
 * context. Up creates eight tables, each with a database-generated integer identity key, and links
 * some of them with nullable foreign keys. Down undoes Up by removing those constraints, their
 * indexes and then every table. The migrations runner calls these methods; the Id and target model
 * that identify this step come from the designer half of the same partial class.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration
    {
        /// <summary>
        /// Builds the schema from an empty state; the migration history recorded against the Id
        /// decides whether this runs.
        /// </summary>
        public override void Up()
        {
            // Artikel rows optionally point to a type and to a sales order; both foreign key
            // columns are nullable ints, so an article can exist without either, and each gets its
            // own index. The prices are stored as unbounded strings, not numbers, because
            // c.String() has no maxLength here.
            CreateTable(
                "dbo.Artikel",
                c => new
                    {
                        ArtikelID = c.Int(nullable: false, identity: true),
                        BeschreibungDE = c.String(),
                        BeschreibungEN = c.String(),
                        ImageBlob = c.String(),
                        PreisEK = c.String(),
                        PreisVK = c.String(),
                        Bezahlt = c.Boolean(nullable: false),
                        ArtikelTypEnum_ArtikelTypEnumID = c.Int(),
                        OrderVK_OrderVerkaufID = c.Int(),
                        Aktiv = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ArtikelID)
                .ForeignKey("dbo.ArtikelTypEnum", t => t.ArtikelTypEnum_ArtikelTypEnumID)
                .ForeignKey("dbo.OrderVK", t => t.OrderVK_OrderVerkaufID)
                .Index(t => t.ArtikelTypEnum_ArtikelTypEnumID)
                .Index(t => t.OrderVK_OrderVerkaufID);
            
            // Lookup table that Artikel.ArtikelTypEnum_ArtikelTypEnumID refers to; deleting one of
            // its rows is blocked while an article still references it.
            CreateTable(
                "dbo.ArtikelTypEnum",
                c => new
                    {
                        ArtikelTypEnumID = c.Int(nullable: false, identity: true),
                        Status = c.String(),
                        AnzahlInvalid = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ArtikelTypEnumID);
            
            // Stand-alone table with no foreign keys in or out; address and phone fields are all
            // optional strings.
            CreateTable(
                "dbo.Fahrschule",
                c => new
                    {
                        FahrschuleID = c.Int(nullable: false, identity: true),
                        encodingDropListValue = c.Int(nullable: false),
                        FahrschuleName = c.String(),
                        Strasse = c.String(),
                        PLZ = c.String(),
                        ort = c.String(),
                        Tel = c.String(),
                        Fax = c.String(),
                    })
                .PrimaryKey(t => t.FahrschuleID);
            
            // Unlike OrderEK and OrderVK, OrderGegenstand here has no length limit. FK_KundeID is
            // a required int but carries no foreign key constraint in this migration.
            CreateTable(
                "dbo.Order507",
                c => new
                    {
                        order507ID = c.Int(nullable: false, identity: true),
                        OrderGegenstand = c.String(),
                        FK_KundeID = c.Int(nullable: false),
                        OrderDatum = c.DateTime(nullable: false),
                        ErstelltAm = c.DateTime(nullable: false),
                        LetzteÄnderung = c.DateTime(nullable: false),
                        encodingDropListValue = c.Int(nullable: false),
                        Aktiv = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.order507ID);
            
            // The foreign key and index sit on the nullable Order507_order507ID column. Order507ID
            // and SchuelerID are required ints with no constraint declared here.
            CreateTable(
                "dbo.Order507Schueler",
                c => new
                    {
                        Order507SchuelerID = c.Int(nullable: false, identity: true),
                        Order507ID = c.Int(nullable: false),
                        SchuelerID = c.Int(nullable: false),
                        Order507_order507ID = c.Int(),
                    })
                .PrimaryKey(t => t.Order507SchuelerID)
                .ForeignKey("dbo.Order507", t => t.Order507_order507ID)
                .Index(t => t.Order507_order507ID);
            
            // OrderGegenstand is capped at 200 characters. LieferantenID is required but not
            // constrained to any table created here.
            CreateTable(
                "dbo.OrderEK",
                c => new
                    {
                        OrderEkID = c.Int(nullable: false, identity: true),
                        OrderGegenstand = c.String(maxLength: 200),
                        LieferantenID = c.Int(nullable: false),
                        OrderDatum = c.DateTime(nullable: false),
                        ErstelltAm = c.DateTime(nullable: false),
                        LetzteÄnderung = c.DateTime(nullable: false),
                        encodingDropListValue = c.Int(nullable: false),
                        Aktiv = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.OrderEkID);
            
            // Referenced by Artikel.OrderVK_OrderVerkaufID; its key column is named
            // OrderVerkaufID, which is why the Artikel column carries that suffix.
            CreateTable(
                "dbo.OrderVK",
                c => new
                    {
                        OrderVerkaufID = c.Int(nullable: false, identity: true),
                        OrderGegenstand = c.String(maxLength: 200),
                        FK_KundeID = c.Int(nullable: false),
                        OrderDatum = c.DateTime(nullable: false),
                        ErstelltAm = c.DateTime(nullable: false),
                        LetzteÄnderung = c.DateTime(nullable: false),
                        encodingDropListValue = c.Int(nullable: false),
                        Aktiv = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.OrderVerkaufID);
            
            // Holds only an identity key and an optional label, with no links to the other tables.
            CreateTable(
                "dbo.Zahlungsweise",
                c => new
                    {
                        ZahlungsweiseID = c.Int(nullable: false, identity: true),
                        Bezeichnung = c.String(),
                    })
                .PrimaryKey(t => t.ZahlungsweiseID);
            
        }
        
        /// <summary>
        /// Reverses Up in three phases so that no table is dropped while a constraint or index from
        /// Up still depends on it.
        /// </summary>
        public override void Down()
        {
            // All three foreign keys created in Up are removed first; otherwise SQL Server would
            // refuse to drop OrderVK, Order507 or ArtikelTypEnum while rows in other tables could
            // still reference them.
            DropForeignKey("dbo.Artikel", "OrderVK_OrderVerkaufID", "dbo.OrderVK");
            DropForeignKey("dbo.Order507Schueler", "Order507_order507ID", "dbo.Order507");
            DropForeignKey("dbo.Artikel", "ArtikelTypEnum_ArtikelTypEnumID", "dbo.ArtikelTypEnum");
            // The indexes on the former foreign key columns are dropped before their tables.
            DropIndex("dbo.Order507Schueler", new[] { "Order507_order507ID" });
            DropIndex("dbo.Artikel", new[] { "OrderVK_OrderVerkaufID" });
            DropIndex("dbo.Artikel", new[] { "ArtikelTypEnum_ArtikelTypEnumID" });
            // Once no constraints remain, the tables can be dropped in any order; here it is the
            // reverse of creation.
            DropTable("dbo.Zahlungsweise");
            DropTable("dbo.OrderVK");
            DropTable("dbo.OrderEK");
            DropTable("dbo.Order507Schueler");
            DropTable("dbo.Order507");
            DropTable("dbo.Fahrschule");
            DropTable("dbo.ArtikelTypEnum");
            DropTable("dbo.Artikel");
        }
    }
}
