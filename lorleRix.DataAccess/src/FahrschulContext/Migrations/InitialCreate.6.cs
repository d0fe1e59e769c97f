/*
 * Defines an Entity Framework 6 Code First migration step that creates three tables in the dbo
 * schema and can remove them again. Up builds each table with an identity integer primary key.
 * Down drops the same three tables in reverse order. Any table added to Up needs a matching
 * DropTable in Down so that rolling back restores the earlier schema.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class InitialCreate : DbMigration
    {
        /// <summary>
        /// Runs when this step is applied and emits only schema operations. Every table therefore
        /// starts empty, and required columns get no default value, so each insert must supply all
        /// of them.
        /// </summary>
        public override void Up()
        {
            // The database generates PAGESEQ, so inserts leave it out. Column builders without
            // nullable:false create nullable columns: ANGELEGT_AM may be null, while PGSTATUS_AM
            // may not. On SQL Server, c.String() without maxLength maps to nvarchar(max). The
            // flags UF1 to UF9 and the dates FRIST1 to FRIST9 are independent columns, with no
            // constraint linking a flag to its date.
            CreateTable(
                "dbo.AKTENARTDATEN",
                c => new
                    {
                        PAGESEQ = c.Int(nullable: false, identity: true),
                        AKTENART = c.Int(),
                        ABLAGENR = c.String(nullable: false),
                        PARTNERNR = c.String(nullable: false),
                        AKTENARTNR = c.String(nullable: false),
                        SACHGEBIET = c.String(nullable: false),
                        BEARBEITER = c.String(nullable: false),
                        RUBRIK1 = c.String(nullable: false),
                        RUBRIK2 = c.String(nullable: false),
                        RUBRIK3 = c.String(nullable: false),
                        ANGELEGT_AM = c.DateTime(),
                        ANGELEGT_VON = c.String(),
                        GEAENDERT_AM = c.DateTime(),
                        ARCHIV = c.Int(nullable: false),
                        BLOCKIERT = c.Int(nullable: false),
                        STATUS = c.Int(),
                        WICHTIG = c.Boolean(nullable: false),
                        TEXT0 = c.String(),
                        FRIST0 = c.DateTime(),
                        BEMERKUNG = c.String(),
                        UF1 = c.Boolean(nullable: false),
                        FRIST1 = c.DateTime(),
                        UF2 = c.Boolean(nullable: false),
                        FRIST2 = c.DateTime(),
                        UF3 = c.Boolean(nullable: false),
                        FRIST3 = c.DateTime(),
                        UF4 = c.Boolean(nullable: false),
                        FRIST4 = c.DateTime(),
                        UF5 = c.Boolean(nullable: false),
                        FRIST5 = c.DateTime(),
                        UF6 = c.Boolean(nullable: false),
                        FRIST6 = c.DateTime(),
                        UF7 = c.Boolean(nullable: false),
                        FRIST7 = c.DateTime(),
                        UF8 = c.Boolean(nullable: false),
                        FRIST8 = c.DateTime(),
                        UF9 = c.Boolean(nullable: false),
                        FRIST9 = c.DateTime(),
                        RECALL = c.Int(nullable: false),
                        WICHTIG1 = c.Boolean(nullable: false),
                        PGSTATUS_AM = c.DateTime(nullable: false),
                        NR = c.String(),
                        SICHERHEIT = c.String(),
                        LOCK_BEARBEITER = c.String(nullable: false),
                        PINVON = c.String(),
                        BRIEFKURZ = c.String(),
                        PIN = c.Boolean(nullable: false),
                        MAGICRUBRIK = c.String(),
                        MAGICTEXT = c.String(),
                        RECNR = c.Int(),
                        DOKNR = c.Int(),
                        MAGIC = c.Boolean(nullable: false),
                        MAGICERINN = c.DateTime(),
                        STREITTEXT1 = c.String(),
                        ARB_AKTENART = c.Int(),
                        BANKKASSE = c.Int(),
                        WECHSLER = c.Boolean(nullable: false),
                        STREIT = c.Boolean(nullable: false),
                        STREITWERT = c.Int(),
                        STREITTEXT2 = c.String(),
                        ARCHIVNR = c.Int(),
                        ARCHIVDATE = c.DateTime(),
                        ARCHIVCODE = c.String(),
                        ARCHIVFRST = c.DateTime(),
                        AKTENSTATUS = c.Int(),
                    })
                .PrimaryKey(t => t.PAGESEQ);
            
            // WISSENID is the identity key. WISSENSTICHTAGID and WISSENSSTICHTAGSARTID are
            // required ints, and WISSENSARTID is optional. No foreign key is declared for any of
            // them in this step.
            CreateTable(
                "dbo.WISSENDATEN",
                c => new
                    {
                        WISSENID = c.Int(nullable: false, identity: true),
                        WISSENSTICHTAGID = c.Int(nullable: false),
                        WISSENSSTICHTAGSARTID = c.Int(nullable: false),
                        WISSENSARTID = c.Int(),
                    })
                .PrimaryKey(t => t.WISSENID);
            
            // Unlike AKTENARTDATEN, the text columns here use maxLength 255 with unicode:false,
            // which gives varchar(255) on SQL Server, so longer values are rejected on insert.
            // AKTENARTPAGESEQ is a plain required int with no foreign key, so the database does
            // not check that it matches an AKTENARTDATEN.PAGESEQ. ARCHIV is a bool here but an int
            // in AKTENARTDATEN.
            CreateTable(
                "dbo.AKTENRELATIONDATEN",
                c => new
                    {
                        PAGESEQ = c.Int(nullable: false, identity: true),
                        AKTENARTPAGESEQ = c.Int(nullable: false),
                        RELATION = c.Int(nullable: false),
                        PARTNERNR = c.String(nullable: false, maxLength: 255, unicode: false),
                        ANGELEGT_AM = c.DateTime(nullable: false),
                        ANGELEGT_VON = c.String(nullable: false, maxLength: 255, unicode: false),
                        GEAENDERT_AM = c.DateTime(nullable: false),
                        GEAENDERT_VON = c.String(nullable: false, maxLength: 255, unicode: false),
                        DISABLED = c.Boolean(nullable: false),
                        UF1 = c.Boolean(nullable: false),
                        UF2 = c.Boolean(nullable: false),
                        UF3 = c.Boolean(nullable: false),
                        UF4 = c.Boolean(nullable: false),
                        UF5 = c.Boolean(nullable: false),
                        UF6 = c.Boolean(nullable: false),
                        UF7 = c.Boolean(nullable: false),
                        UF8 = c.Boolean(nullable: false),
                        UF9 = c.Boolean(nullable: false),
                        ARCHIV = c.Boolean(nullable: false),
                        NR = c.String(nullable: false, maxLength: 255, unicode: false),
                        PARTNER = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.PAGESEQ);
            
        }
        
        /// <summary>
        /// Reverts Up. Dropping a table discards its rows, so rolling back past this step loses all
        /// data in the three tables.
        /// </summary>
        public override void Down()
        {
            // Tables are dropped in reverse creation order. No foreign keys link them, so
            // constraints do not force this order, but it keeps Down a mirror of Up.
            DropTable("dbo.AKTENRELATIONDATEN");
            DropTable("dbo.WISSENDATEN");
            DropTable("dbo.AKTENARTDATEN");
        }
    }
}
