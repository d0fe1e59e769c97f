/*
 * Builds the initial schema of three linked tables: Mandant, Fahrschule rows tied to a Mandant,
 * and Benutzer rows tied to a Fahrschule. Up creates the tables with their keys, foreign keys and
 * indexes. Down removes the same objects, dropping the links before the tables.
 */
using System;
using System.Data.Entity.Migrations;

namespace lorleRix.DataAccess.braneliaContext.Migrations {

    public partial class InitialCreate : DbMigration {
        /// <summary>
        /// Key columns are capped at 128 characters because SQL Server cannot use an nvarchar(max)
        /// column in a primary key or index.
        /// </summary>
        public override void Up() {
            // The key is the pair of Benutzername and Fahrschulname, so one Benutzername may
            // appear once per Fahrschule. For example, the name "a" can exist in two different
            // driving schools but not twice in one. Fahrschulname matches the 128-character key of
            // Fahrschule, so the foreign key types line up.
            CreateTable(
                "dbo.Benutzer",
                c => new
                {
                    Benutzername   = c.String(nullable: false,   maxLength: 128),
                    Fahrschulname  = c.String(nullable: false,   maxLength: 128   ),
                    Anrede         = c.String(nullable: false                     ),
                    Nachname       = c.String(nullable: false                     ),
                    Vorname        = c.String(nullable: false                     ),
                    Taetigkeit     = c.String(nullable: false                     ),
                    aktiv          = c.Boolean(nullable: false                    ),
                    LizenzschuelerBegrenzung = c.Int(nullable: false              ),
                    Passwort       = c.String(nullable: false                     ),
                    AngelegtAm     = c.DateTime(nullable: false                   ),
                    GeaendertAm    = c.DateTime(nullable: false                   ),
                })
                .PrimaryKey(t => new { t.Benutzername, t.Fahrschulname })
                .ForeignKey("dbo.Fahrschule", t => t.Fahrschulname)
                .Index(t => t.Fahrschulname);
            
            // MandantID is not nullable, so every Fahrschule must reference an existing Mandant
            // row. HausNr, LizenzschuelerBegrenzung and Schuelerzahl are the only nullable columns
            // here. LizenzschuelerBegrenzung is optional here but required in Benutzer.
            CreateTable(
                "dbo.Fahrschule",
                c => new
                    {
                        Fahrschulname = c.String(nullable: false, maxLength: 128),
                        Strasse       = c.String(nullable: false),
                        HausNr        = c.String(),
                        Postleitzahl  = c.String(nullable: false),
                        Ort           = c.String(nullable: false),
                        Land          = c.String(nullable: false),
                        Telefon1      = c.String(nullable: false),
                        Telefon2      = c.String(nullable: false),
                        istMandant    = c.Boolean(nullable: false),
                        OrgTyp        = c.Int(nullable: false),
                        LizenzschuelerBegrenzung = c.Int(),
                        Schuelerzahl  = c.Int(),
                        eMail         = c.String(nullable: false),
                        AvisiereinstellungenID = c.String(nullable: false),
                        Wertestring   = c.String(nullable: false),
                        AngelegtAm    = c.DateTime(nullable: false),
                        MandantID     = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Fahrschulname)
                .ForeignKey("dbo.Mandant", t => t.MandantID)
                .Index(t => t.MandantID);
            
            // The database generates MandantID because it is an identity column, so inserts must
            // not supply it.
            CreateTable(
                "dbo.Mandant",
                c => new
                    {
                        MandantID = c.Int(nullable: false, identity: true),
                        Mandantname = c.String(nullable: false),
                        Kundennummer = c.String(nullable: false),
                        Strasse = c.String(nullable: false),
                        Postleitzahl = c.String(nullable: false),
                        Ort = c.String(nullable: false),
                        Land = c.String(nullable: false),
                        Telefon1 = c.String(nullable: false),
                        Telefax = c.String(),
                        WebSiteURL = c.String(),
                        istMandant = c.Boolean(nullable: false),
                        AngelegtAm = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.MandantID);

        }

        /// <summary>
        /// Down reverses Up in dependency order: foreign keys first, then their indexes, then the
        /// tables. With the links already gone, the tables can be dropped in any order.
        /// </summary>
        public override void Down() {
            // Both foreign keys are dropped before any table, so no table drop is blocked by a
            // constraint that still references it.
            DropForeignKey("dbo.Benutzer", "Fahrschulname", "dbo.Fahrschule");
            DropForeignKey("dbo.Fahrschule", "MandantID", "dbo.Mandant");
            DropIndex("dbo.Fahrschule", new[] { "MandantID" });
            DropIndex("dbo.Benutzer", new[] { "Fahrschulname" });
            DropTable("dbo.Mandant");
            DropTable("dbo.Fahrschule");
            DropTable("dbo.Benutzer");
        }
    }
}
