using System;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    #line hidden
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.1-30610")]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        #region Designer generated code
        
        private const string __MigrationId = "201412042133316_InitialCreate";
        
        private const string __Source = "DataAccess.FahrschulContext.Migrations.InitialCreate.cs";
        
        string IMigrationMetadata.Id
        {
            get { return __MigrationId; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return __Source; }
        }
        #endregion
        
        public override void Up()
        {
            CreateTable(
                "dbo.das_fe_szenarienanwendung",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        hat_ausbildungsbereich_id = c.String(nullable: false, maxLength: 50),
                        hat_ausbildungsfaktor_id = c.String(nullable: false, maxLength: 50),
                        hat_kriterium_id = c.String(nullable: false, maxLength: 50),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.das_fe_ausbildungsdaten", t => new { t.hat_ausbildungsbereich_id, t.hat_ausbildungsfaktor_id, t.hat_kriterium_id })
                .Index(t => new { t.hat_ausbildungsbereich_id, t.hat_ausbildungsfaktor_id, t.hat_kriterium_id });
            
            CreateTable(
                "dbo.das_fe_ausbildungsdaten",
                c => new
                    {
                        has_ausbildungsbereich_id = c.String(nullable: false, maxLength: 50),
                        has_ausbildungsfaktor_id = c.String(nullable: false, maxLength: 50),
                        has_kriterium_id = c.String(nullable: false, maxLength: 50),
                        beruecksichtigung = c.String(maxLength: 2),
                        dauer = c.Int(nullable: false),
                        ampelfarbe = c.String(nullable: false, maxLength: 7),
                        index = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.has_ausbildungsbereich_id, t.has_ausbildungsfaktor_id, t.has_kriterium_id })
                .ForeignKey("dbo.das_fe_ausbildungsbereich", t => t.has_ausbildungsbereich_id, cascadeDelete: true)
                .ForeignKey("dbo.das_fe_ausbildungsfaktor", t => t.has_ausbildungsfaktor_id, cascadeDelete: false)
                .ForeignKey("dbo.das_fe_kriterium", t => t.has_kriterium_id, cascadeDelete: false)
                .Index(t => t.has_ausbildungsbereich_id)
                .Index(t => t.has_ausbildungsfaktor_id)
                .Index(t => t.has_kriterium_id);
            
            CreateTable(
                "dbo.das_fe_ausbildungsbereich",
                c => new
                    {
                        ausbildungsbereich = c.String(nullable: false, maxLength: 50),
                        bezeichnung_schueler = c.String(nullable: false, maxLength: 50),
                        ihrename = c.String(nullable: false, maxLength: 50),
                        index = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ausbildungsbereich);
            
            CreateTable(
                "dbo.das_fe_ausbildungsbereich_iststandserfassung",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        has_iststandserfassung_id = c.Int(nullable: false),
                        ist_iststandserfassung_id = c.Int(nullable: false),
                        zeitstempel = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        ausbildungsbereich = c.String(nullable: false, maxLength: 50),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.das_fe_ausbildungsbereich", t => t.ausbildungsbereich)
                .ForeignKey("dbo.das_fe_iststandserfassung", t => t.ist_iststandserfassung_id)
                .ForeignKey("dbo.das_fe_iststandserfassung", t => t.has_iststandserfassung_id, cascadeDelete: false)
                .Index(t => t.ausbildungsbereich)
                .Index(t => t.ist_iststandserfassung_id)
                .Index(t => t.has_iststandserfassung_id);
            
            CreateTable(
                "dbo.das_fe_bereichsergebnis",
                c => new
                    {
                        ergebnis = c.Int(nullable: false),
                        check_abgebrochen = c.String(nullable: false, maxLength: 2),
                        check_abgebrochen_timestamp = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.ergebnis)
                .ForeignKey("dbo.das_fe_ergebnis", t => t.ergebnis);
            
            CreateTable(
                "dbo.das_fe_ergebnis",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        hat_iststandserfassung_id = c.Int(nullable: false),
                        hat_ausbildungsbereich = c.String(nullable: false, maxLength: 50),
                        hat_ausbildungsfaktor_id = c.String(nullable: false, maxLength: 50),
                        hat_kriterium_id = c.String(nullable: false, maxLength: 50),
                        hat_standardsituation_id = c.Int(nullable: false),
                        ist_trainerbewertung = c.Int(nullable: false),
                        ist_fahrschuelerbewertung = c.Int(nullable: false),
                        ist_trainerbewertung_abgeandert = c.String(nullable: false, maxLength: 2),
                        ist_statistikverwendung = c.String(nullable: false, maxLength: 2),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.das_fe_ausbildungsdaten", t => new { t.hat_ausbildungsbereich, t.hat_ausbildungsfaktor_id, t.hat_kriterium_id })
                .ForeignKey("dbo.das_fe_iststandserfassung", t => t.hat_iststandserfassung_id, cascadeDelete: false)
                .ForeignKey("dbo.das_fe_standardsituation", t => t.hat_standardsituation_id, cascadeDelete: false)
                .Index(t => t.hat_iststandserfassung_id)
                .Index(t => new { t.hat_ausbildungsbereich, t.hat_ausbildungsfaktor_id, t.hat_kriterium_id })
                .Index(t => t.hat_standardsituation_id);
            
            CreateTable(
                "dbo.das_fe_iststandserfassung",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        hat_fahrschueler_id = c.Int(nullable: false),
                        hat_ausbildungsabschnitt_id = c.Int(nullable: false),
                        zeitstempel = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        ziel_der_einheit = c.String(nullable: false, maxLength: 2000),
                        optimierung_hinweis = c.Int(nullable: false),
                        trainerbewertung_abgeschlossen = c.String(nullable: false, maxLength: 2),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.das_fe_ausbildungsabschnitt", t => t.hat_ausbildungsabschnitt_id, cascadeDelete: true)
                .ForeignKey("dbo.das_fe_fahrschueler", t => t.hat_fahrschueler_id, cascadeDelete: true)
                .Index(t => t.hat_fahrschueler_id)
                .Index(t => t.hat_ausbildungsabschnitt_id);
            
            CreateTable(
                "dbo.das_fe_ausbildungsabschnitt",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        ist_iststandserfassung_id = c.Int(),
                        titel = c.String(nullable: false, maxLength: 50),
                        inhalt = c.String(nullable: false, maxLength: 50),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.das_fe_iststandserfassung", t => t.ist_iststandserfassung_id, cascadeDelete: false)
                .Index(t => t.ist_iststandserfassung_id);
            
            CreateTable(
                "dbo.das_fe_einzelergebnis",
                c => new
                    {
                        ergebnis = c.Int(nullable: false),
                        geleistet = c.String(nullable: false, maxLength: 2000),
                    })
                .PrimaryKey(t => t.ergebnis)
                .ForeignKey("dbo.das_fe_ergebnis", t => t.ergebnis);
            
            CreateTable(
                "dbo.das_fe_fahrschueler",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        benutzername = c.String(nullable: false, maxLength: 50),
                        passwort = c.String(nullable: false, maxLength: 64),
                        key = c.String(nullable: false, maxLength: 64),
                        pruefungsdatum = c.DateTime(nullable: false),
                        geburtsdatum = c.DateTime(nullable: false),
                        vorbelastung = c.Int(nullable: false),
                        startdatum = c.DateTime(nullable: false),
                        stand = c.String(nullable: false, maxLength: 50),
                    })
                .PrimaryKey(t => t.id);
            
            CreateTable(
                "dbo.das_fe_ausbildungsfaktor",
                c => new
                    {
                        ausbildungsfaktor = c.String(nullable: false, maxLength: 50),
                        index = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ausbildungsfaktor);
            
            CreateTable(
                "dbo.das_fe_bewertung",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        titel = c.String(nullable: false, maxLength: 50),
                        gruppe = c.String(nullable: false, maxLength: 50),
                        farbe = c.String(nullable: false, maxLength: 7),
                        ist_trainerbewertung = c.String(nullable: false, maxLength: 2),
                        ist_farbe = c.String(nullable: false, maxLength: 2),
                        ist_schriftfarbe = c.String(nullable: false, maxLength: 2),
                        ist_fahrschuelerbewertung = c.String(nullable: false, maxLength: 2),
                        ist_statistikverwendung = c.String(nullable: false, maxLength: 2),
                        ist_uebungskategorie_id = c.Int(nullable: false),
                        index = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.das_fe_uebungskategorie", t => t.ist_uebungskategorie_id, cascadeDelete: false)
                .Index(t => t.ist_uebungskategorie_id);
            
            CreateTable(
                "dbo.das_fe_uebungskategorie",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        kategorie = c.String(nullable: false, maxLength: 50),
                        index = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id);
            
            CreateTable(
                "dbo.das_fe_kriterium",
                c => new
                    {
                        kriterium = c.String(nullable: false, maxLength: 50),
                        index = c.Int(nullable: false),
                        bemerkung = c.String(maxLength: 4000),
                    })
                .PrimaryKey(t => t.kriterium);
            
            CreateTable(
                "dbo.das_fe_standardsituation",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        standardsituation = c.String(nullable: false, maxLength: 50),
                        index = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id);
            
            CreateTable(
                "dbo.das_fe_einzelergebniskommentar",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        hat_ergebnis_id = c.Int(nullable: false),
                        von_fahrschueler_id = c.Int(nullable: false),
                        zeitstempel = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        kommentar = c.String(nullable: false, maxLength: 50),
                    })
                .PrimaryKey(t => t.id)
                .ForeignKey("dbo.das_fe_einzelergebnis", t => t.hat_ergebnis_id)
                .ForeignKey("dbo.das_fe_fahrschueler", t => t.von_fahrschueler_id, cascadeDelete: false)
                .Index(t => t.hat_ergebnis_id)
                .Index(t => t.von_fahrschueler_id);
            
            CreateTable(
                "dbo.das_fe_trainer",
                c => new
                    {
                        id = c.Int(nullable: false, identity: true),
                        titel = c.String(nullable: false, maxLength: 64),
                        anrede = c.String(nullable: false, maxLength: 64),
                        vorname = c.String(nullable: false, maxLength: 64),
                        nachname = c.String(nullable: false, maxLength: 64),
                        benutzername = c.String(nullable: false, maxLength: 50),
                        passwort = c.String(nullable: false, maxLength: 64),
                        key = c.String(nullable: false, maxLength: 64),
                        rechte = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.id);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.das_fe_einzelergebniskommentar", "von_fahrschueler_id", "dbo.das_fe_fahrschueler");
            DropForeignKey("dbo.das_fe_einzelergebniskommentar", "hat_ergebnis_id", "dbo.das_fe_einzelergebnis");
            DropForeignKey("dbo.das_fe_bewertung", "ist_uebungskategorie_id", "dbo.das_fe_uebungskategorie");
            DropForeignKey("dbo.das_fe_einzelergebnis", "ergebnis", "dbo.das_fe_ergebnis");
            DropForeignKey("dbo.das_fe_ausbildungsabschnitt", "ist_iststandserfassung_id", "dbo.das_fe_iststandserfassung");
            DropForeignKey("dbo.das_fe_iststandserfassung", "hat_fahrschueler_id", "dbo.das_fe_fahrschueler");
            DropForeignKey("dbo.das_fe_iststandserfassung", "hat_ausbildungsabschnitt_id", "dbo.das_fe_ausbildungsabschnitt");
            DropForeignKey("dbo.das_fe_ergebnis", "hat_standardsituation_id", "dbo.das_fe_standardsituation");
            DropForeignKey("dbo.das_fe_ergebnis", "hat_iststandserfassung_id", "dbo.das_fe_iststandserfassung");
            DropForeignKey("dbo.das_fe_ergebnis", new[] { "hat_ausbildungsbereich", "hat_ausbildungsfaktor_id", "hat_kriterium_id" }, "dbo.das_fe_ausbildungsdaten");
            DropForeignKey("dbo.das_fe_bereichsergebnis", "ergebnis", "dbo.das_fe_ergebnis");
            DropForeignKey("dbo.das_fe_ausbildungsbereich_iststandserfassung", "has_iststandserfassung_id", "dbo.das_fe_iststandserfassung");
            DropForeignKey("dbo.das_fe_ausbildungsbereich_iststandserfassung", "ist_iststandserfassung_id", "dbo.das_fe_iststandserfassung");
            DropForeignKey("dbo.das_fe_ausbildungsbereich_iststandserfassung", "ausbildungsbereich", "dbo.das_fe_ausbildungsbereich");
            DropForeignKey("dbo.das_fe_ausbildungsdaten", "has_kriterium_id", "dbo.das_fe_kriterium");
            DropForeignKey("dbo.das_fe_ausbildungsdaten", "has_ausbildungsfaktor_id", "dbo.das_fe_ausbildungsfaktor");
            DropForeignKey("dbo.das_fe_ausbildungsdaten", "has_ausbildungsbereich_id", "dbo.das_fe_ausbildungsbereich");
            DropForeignKey("dbo.das_fe_szenarienanwendung", new[] { "hat_ausbildungsbereich_id", "hat_ausbildungsfaktor_id", "hat_kriterium_id" }, "dbo.das_fe_ausbildungsdaten");
            DropIndex("dbo.das_fe_einzelergebniskommentar", new[] { "von_fahrschueler_id" });
            DropIndex("dbo.das_fe_einzelergebniskommentar", new[] { "hat_ergebnis_id" });
            DropIndex("dbo.das_fe_bewertung", new[] { "ist_uebungskategorie_id" });
            DropIndex("dbo.das_fe_einzelergebnis", new[] { "ergebnis" });
            DropIndex("dbo.das_fe_ausbildungsabschnitt", new[] { "ist_iststandserfassung_id" });
            DropIndex("dbo.das_fe_iststandserfassung", new[] { "hat_ausbildungsabschnitt_id" });
            DropIndex("dbo.das_fe_iststandserfassung", new[] { "hat_fahrschueler_id" });
            DropIndex("dbo.das_fe_ergebnis", new[] { "hat_standardsituation_id" });
            DropIndex("dbo.das_fe_ergebnis", new[] { "hat_ausbildungsbereich", "hat_ausbildungsfaktor_id", "hat_kriterium_id" });
            DropIndex("dbo.das_fe_ergebnis", new[] { "hat_iststandserfassung_id" });
            DropIndex("dbo.das_fe_bereichsergebnis", new[] { "ergebnis" });
            DropIndex("dbo.das_fe_ausbildungsbereich_iststandserfassung", new[] { "has_iststandserfassung_id" });
            DropIndex("dbo.das_fe_ausbildungsbereich_iststandserfassung", new[] { "ist_iststandserfassung_id" });
            DropIndex("dbo.das_fe_ausbildungsbereich_iststandserfassung", new[] { "ausbildungsbereich" });
            DropIndex("dbo.das_fe_ausbildungsdaten", new[] { "has_kriterium_id" });
            DropIndex("dbo.das_fe_ausbildungsdaten", new[] { "has_ausbildungsfaktor_id" });
            DropIndex("dbo.das_fe_ausbildungsdaten", new[] { "has_ausbildungsbereich_id" });
            DropIndex("dbo.das_fe_szenarienanwendung", new[] { "hat_ausbildungsbereich_id", "hat_ausbildungsfaktor_id", "hat_kriterium_id" });
            DropTable("dbo.das_fe_trainer");
            DropTable("dbo.das_fe_einzelergebniskommentar");
            DropTable("dbo.das_fe_standardsituation");
            DropTable("dbo.das_fe_kriterium");
            DropTable("dbo.das_fe_uebungskategorie");
            DropTable("dbo.das_fe_bewertung");
            DropTable("dbo.das_fe_ausbildungsfaktor");
            DropTable("dbo.das_fe_fahrschueler");
            DropTable("dbo.das_fe_einzelergebnis");
            DropTable("dbo.das_fe_ausbildungsabschnitt");
            DropTable("dbo.das_fe_iststandserfassung");
            DropTable("dbo.das_fe_ergebnis");
            DropTable("dbo.das_fe_bereichsergebnis");
            DropTable("dbo.das_fe_ausbildungsbereich_iststandserfassung");
            DropTable("dbo.das_fe_ausbildungsbereich");
            DropTable("dbo.das_fe_ausbildungsdaten");
            DropTable("dbo.das_fe_szenarienanwendung");
        }
    }
}
