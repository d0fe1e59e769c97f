/*
 * Creates four standalone tables on rollout and removes them on rollback. Each table is keyed by
 * an identity int column named Id. Up declares no foreign keys or secondary indexes. So the
 * AKMasterId, FahrschuelerId, KursId and KurstypId columns are plain integers that the database
 * never checks against another table. Down drops the same four tables in reverse creation order.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Each CreateTable turns the anonymous type's properties into columns. nullable: false
        /// gives NOT NULL with no default value, so an insert that omits such a column fails.
        /// c.String() without maxLength becomes nvarchar(max) on SQL Server.
        /// </summary>
        public override void Up()
        {
            // FahrschuelerId is required but not linked to dbo.Fahrschueler, so deleting a student
            // leaves these rows in place. The student's name and contact details are kept as
            // separate nullable text columns on each row.
            CreateTable(
                "dbo.Abbuchungsauftrag",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FahrschuelerId = c.Int(nullable: false),
                        StatusId = c.String(nullable: false),
                        StopAbbuchung = c.Boolean(nullable: false),
                        DatumAbbuchung = c.DateTime(),
                        Kennzeichen = c.String(),
                        Aktiv = c.Boolean(nullable: false),
                        FahrschuelerName = c.String(),
                        FahrschuelerMobil = c.String(),
                        FahrschuelerTelefon = c.String(),
                        FahrschuelerEMail = c.String(),
                        FahrschuelerAnschrift = c.String(),
                        DatumErstellung = c.DateTime(),
                        DatumAenderung = c.DateTime(),
                        BenutzerErstellung = c.String(),
                        RechtDiensteNutzen = c.Boolean(nullable: false),
                        DSErklaerungGelesen = c.Boolean(nullable: false),
                        VertragGelesen = c.Boolean(nullable: false),
                        AGBGelesen = c.Boolean(nullable: false),
                        AKMasterId = c.Int(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Nine text columns here are NOT NULL, so a student row cannot be saved without
            // salutation, names, street, house number, postcode, town and mobile number.
            // Grundbetrag is decimal(18,2), which allows 16 digits before the point, while Rabatt
            // is a float column.
            CreateTable(
                "dbo.Fahrschueler",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Anrede = c.String(nullable: false),
                        FahrschuleId = c.Int(nullable: false),
                        Nachname = c.String(nullable: false),
                        Vorname = c.String(nullable: false),
                        Strasse = c.String(nullable: false),
                        Hausnummer = c.String(nullable: false),
                        Plz = c.String(nullable: false),
                        Ort = c.String(nullable: false),
                        Geburtsdatum = c.DateTime(),
                        Geburtsort = c.String(),
                        Telefon = c.String(),
                        Mobil = c.String(nullable: false),
                        EMail = c.String(),
                        KursId = c.Int(nullable: false),
                        KurstypId = c.Int(),
                        FahrlehrerId = c.Int(),
                        Fuehrerscheinklasse = c.String(),
                        Vorbesitz = c.String(),
                        Sehtest = c.String(),
                        ErsteHilfe = c.String(),
                        DatumAnmeldung = c.DateTime(),
                        Kontoinhaber = c.String(),
                        Iban = c.String(),
                        Bic = c.String(),
                        DatumTheoriepruefung = c.DateTime(),
                        DatumPraxispruefung = c.DateTime(),
                        Fahrstunden = c.Int(),
                        Bemerkung = c.String(),
                        AktivSchueler = c.Boolean(nullable: false),
                        Bank = c.String(),
                        MandatsReferenz = c.String(),
                        Status = c.String(),
                        DatumErstellung = c.DateTime(),
                        Grundbetrag = c.Decimal(precision: 18, scale: 2),
                        Rabatt = c.Double(),
                        AKMasterId = c.Int(),
                        Abgeschlossen = c.Boolean(nullable: false),
                        DatumAbschluss = c.DateTime(),
                        Gesperrt = c.Boolean(nullable: false),
                        DatumAenderung = c.DateTime(),
                        BenutzerErstellung = c.String(),
                        BenutzerAenderung = c.String(),
                        Kennzeichen = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // The length limits become nvarchar(50) and nvarchar(100). SQL Server rejects an
            // insert or update with a longer value rather than shortening it.
            CreateTable(
                "dbo.AKMaster",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name1 = c.String(nullable: false),
                        VM_Zahlungspflicht = c.Boolean(nullable: false),
                        VM_ZahlungspflichtErst = c.Boolean(nullable: false),
                        GDPdUAnlagenID = c.String(maxLength: 50),
                        DatumErstellung = c.DateTime(),
                        DatumAenderung = c.DateTime(),
                        BenutzerErstellung = c.String(maxLength: 100),
                        BenutzerAenderung = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.Id);
            
            // Mottoname is fixedLength, so it becomes nchar(100): a shorter value is padded with
            // trailing spaces to 100 characters and is read back padded. KursID is required but,
            // like AKMasterId, has no foreign key.
            CreateTable(
                "dbo.Kurstypen",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Bezeichnung_CC = c.String(nullable: false, maxLength: 100),
                        Mottoname = c.String(maxLength: 100, fixedLength: true),
                        Aktiv = c.Boolean(nullable: false),
                        E_Learning = c.Boolean(nullable: false),
                        KursID = c.Int(nullable: false),
                        AKMasterId = c.Int(),
                        DatumErstellung = c.DateTime(),
                        DatumAenderung = c.DateTime(),
                        BenutzerErstellung = c.String(maxLength: 100),
                        BenutzerAenderung = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        /// <summary>
        /// Up added no foreign keys or indexes, so Down needs only DropTable calls, in the reverse
        /// of Up's order. Every row in these four tables is lost.
        /// </summary>
        public override void Down()
        {
            DropTable("dbo.Kurstypen");
            DropTable("dbo.AKMaster");
            DropTable("dbo.Fahrschueler");
            DropTable("dbo.Abbuchungsauftrag");
        }
    }
}
