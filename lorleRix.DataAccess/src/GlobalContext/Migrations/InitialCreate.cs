namespace lorleRix.DataAccess.GlobalContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.1-30610")]
    public sealed class InitialCreate : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialCreate));
        
        string IMigrationMetadata.Id
        {
            get { return "201406221559389_InitialCreate"; }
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
                "dbo.Feld",
                c => new
                    {
                        FeldID = c.Int(nullable: false, identity: true),
                        FeldName = c.String(nullable: false),
                        KoordinatenX = c.Double(nullable: false),
                        KoordinatenY = c.Double(nullable: false),
                        SeiteID = c.Int(nullable: false),
                        Pflichtfeld = c.Int(nullable: false),
                        Seite = c.Int(nullable: false),
                        Feldart = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.FeldID)
                .ForeignKey("dbo.Seite", t => t.SeiteID, cascadeDelete: true)
                .Index(t => t.SeiteID);
            
            CreateTable(
                "dbo.Seite",
                c => new
                    {
                        SeiteID = c.Int(nullable: false, identity: true),
                        Seitenzahl = c.Int(nullable: false),
                        AutomatischerDurchlaufErkennung = c.Boolean(nullable: false),
                        MinOCRDurchlaufZeichen = c.Int(nullable: false),
                        MaxOCRDurchlaufZeichen = c.Int(nullable: false),
                        DruckversionInhalt = c.Binary(),
                        DruckversionPdf = c.String(),
                        FormularID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.SeiteID)
                .ForeignKey("dbo.Formular", t => t.FormularID, cascadeDelete: true)
                .Index(t => t.FormularID);
            
            CreateTable(
                "dbo.Formular",
                c => new
                    {
                        FormularID = c.Int(nullable: false, identity: true),
                        Versionsnummer = c.Int(nullable: false),
                        FremdeInstanzId = c.Int(nullable: false),
                        Bezeichnung = c.String(nullable: false),
                        Status = c.String(nullable: false),
                        UniqueKeyAuslesung = c.String(nullable: false),
                        KannAbfragePfadeDynamischAnpassen = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.FormularID);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Seite", "FormularID", "dbo.Formular");
            DropForeignKey("dbo.Feld", "SeiteID", "dbo.Seite");
            DropIndex("dbo.Seite", new[] { "FormularID" });
            DropIndex("dbo.Feld", new[] { "SeiteID" });
            DropTable("dbo.Formular");
            DropTable("dbo.Seite");
            DropTable("dbo.Feld");
        }
    }
}
