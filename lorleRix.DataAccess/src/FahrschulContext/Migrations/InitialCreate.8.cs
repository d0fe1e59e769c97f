namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.1-30610")]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialCreate));
        
        string IMigrationMetadata.Id
        {
            get { return "201607142143533_InitialCreate"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.EFZBemerkung",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        BemerkungDate = c.DateTime(nullable: false),
                        BemerkungTime = c.Time(precision: 7),
                        BemerkungZeitVersatz = c.Time(precision: 7),
                        FzgId = c.Int(),
                        FSID = c.Int(),
                        BemTyp = c.Int(),
                        FLId = c.Int(),
                        SchuelerId = c.Int(),
                        TerminId = c.Int(),
                        KmStand = c.Int(),
                        Prioritaet = c.Int(),
                        Bemerkung = c.String(nullable: false),
                        AdditionalData = c.String(),
                        QuelleTyp = c.Boolean(nullable: false),
                        IstOffen = c.Boolean(nullable: false),
                        IstFahrschuelerRelevant = c.Boolean(nullable: false),
                        IstGesperrt = c.Boolean(nullable: false),
                        WarungsGrundEingetragen = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZBemerkungTyp",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FSID = c.Int(nullable: false),
                        Sortierung = c.Int(nullable: false),
                        Bezeichnung = c.String(nullable: false),
                        IstAktiv = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZFahrlehrer",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Personalnummer = c.Int(nullable: false),
                        FLKennzeichen = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZTelefon",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Telefonnummer = c.Binary(nullable: false),
                        Telefonnummer2 = c.Binary(nullable: false, maxLength: 32),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZTermin",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        EFZBemerkungId = c.Int(nullable: false),
                        TStart = c.Int(nullable: false),
                        TEnd = c.Int(nullable: false),
                        USNr = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZFzg",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FzgKategorieID = c.Int(nullable: false),
                        SerieNr = c.String(),
                        EscortFahrzeug = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZFahrlehrerFzg",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FahrlehrerId = c.Int(nullable: false),
                        FzgId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZPerson",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        ort = c.String(),
                        ortsteil = c.String(),
                        plz = c.String(),
                        Strasse = c.String(),
                        hausnummer = c.String(),
                        GebDatum = c.DateTime(nullable: false),
                        Gender = c.Int(),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZRechnung",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FSID = c.Int(nullable: false),
                        FzgId = c.Int(),
                        Datum = c.DateTime(nullable: false),
                        Text = c.String(),
                        Bemerkung = c.String(),
                        Betrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FahrlehrerId = c.Int(),
                        TerminId = c.Int(),
                        PersonId = c.Int(),
                        IstBezahlt = c.Boolean(nullable: false),
                        IstStorniert = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZTankung",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FzgId = c.Int(nullable: false),
                        Datum = c.DateTime(nullable: false),
                        Liter = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Betrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IstVollgetankt = c.Boolean(nullable: false),
                        KmStand = c.Int(nullable: false),
                        ErfasstAm = c.DateTime(nullable: false),
                        Tankstelle = c.String(),
                        Bemerkung = c.String(),
                        FahrlehrerId = c.Int(),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.EFZTerminReference",
                c => new
                    {
                        EFZTerminId = c.Int(nullable: false),
                        FahrlehrerId = c.Int(nullable: false),
                        PersonId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.EFZTerminId, t.FahrlehrerId, t.PersonId })
                .ForeignKey("dbo.EFZTermin", t => t.EFZTerminId, cascadeDelete: true)
                .Index(t => t.EFZTerminId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.EFZTerminReference", "EFZTerminId", "dbo.EFZTermin");
            DropIndex("dbo.EFZTerminReference", new[] { "EFZTerminId" });
            DropTable("dbo.EFZTerminReference");
            DropTable("dbo.EFZTankung");
            DropTable("dbo.EFZRechnung");
            DropTable("dbo.EFZPerson");
            DropTable("dbo.EFZFahrlehrerFzg");
            DropTable("dbo.EFZFzg");
            DropTable("dbo.EFZTermin");
            DropTable("dbo.EFZTelefon");
            DropTable("dbo.EFZFahrlehrer");
            DropTable("dbo.EFZBemerkungTyp");
            DropTable("dbo.EFZBemerkung");
        }
    }
}
