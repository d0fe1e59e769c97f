namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.1-30610")]
    public sealed class Update_1 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Update_1));

        string IMigrationMetadata.Id
        {
            get { return "201502231343505_Update_1"; }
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
            DropForeignKey("dbo.LeistungListeStorniert", "AnhaengerID", "dbo.Fahrzeug");
            DropForeignKey("dbo.LeistungListeStorniert", "BuchungID", "dbo.Buchung");
            DropForeignKey("dbo.LeistungListeStorniert", "FahrlehrerID", "dbo.Fahrlehrer");
            DropForeignKey("dbo.LeistungListeStorniert", "FahrzeugID", "dbo.Fahrzeug");
            DropForeignKey("dbo.LeistungListeStorniert", "KlasseID", "dbo.Fuehrerscheinklasse");
            DropForeignKey("dbo.LeistungListeStorniert", "LeistungID", "dbo.Leistung");
            DropForeignKey("dbo.LeistungListeStorniert", "MwStSatzID", "dbo.MwSt");
            DropForeignKey("dbo.LeistungListeStorniert", "PrueferID", "dbo.Fahrpruefer");
            DropForeignKey("dbo.LeistungListeStorniert", "RechnungID", "dbo.Rechnung");
            DropForeignKey("dbo.Schueler", "AufgefalleneKlasseID", "dbo.Fuehrerscheinklasse");
            DropForeignKey("dbo.Fuehrerscheinklasse", "Uebungsthema_UebungsthemaID", "dbo.Uebungsthema");
            DropForeignKey("dbo.LeistungListeStorniert", "SchuelerID", "dbo.Schueler");
            DropForeignKey("dbo.LeistungListeStorniert", "UnterschriftID", "dbo.Unterschrift");
            DropForeignKey("dbo.LeistungListeStorniert", "Fahrzeug_FahrzeugID", "dbo.Fahrzeug");
            DropForeignKey("dbo.MwSt", "DatevSSID", "dbo.DatevSS");
            DropForeignKey("dbo.BerechtigungReplikat", "BerechtigungID", "dbo.Berechtigung");
            DropForeignKey("dbo.SVAObjekt", "SVAAntragID", "dbo.SVAAntrag");
            DropIndex("dbo.MwSt", new[] { "DatevSSID" });
            DropIndex("dbo.Fuehrerscheinklasse", new[] { "Uebungsthema_UebungsthemaID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "LeistungID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "KlasseID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "FahrzeugID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "SchuelerID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "FahrlehrerID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "PrueferID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "RechnungID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "BuchungID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "MwStSatzID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "AnhaengerID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "UnterschriftID" });
            DropIndex("dbo.LeistungListeStorniert", new[] { "Fahrzeug_FahrzeugID" });
            DropIndex("dbo.Schueler", new[] { "AufgefalleneKlasseID" });
            DropIndex("dbo.BerechtigungReplikat", new[] { "BerechtigungID" });
            DropIndex("dbo.SVAObjekt", new[] { "SVAAntragID" });
            AddColumn("dbo.Preisliste", "Inaktiv", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Seminar", "Geloescht", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.VorhandeneKlasse", "FuehrerscheinklasseID", c => c.Int());
            AddColumn("dbo.AutoBuchenLeistung", "AutobuchenFES", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Text", "Fahrschule", c => c.String());
            CreateIndex("dbo.VorhandeneKlasse", "FuehrerscheinklasseID");
            AddForeignKey("dbo.VorhandeneKlasse", "FuehrerscheinklasseID", "dbo.Fuehrerscheinklasse", "KlasseID");
            DropColumn("dbo.MwSt", "DatevSSID");
            DropColumn("dbo.Fuehrerscheinklasse", "Uebungsthema_UebungsthemaID");
            DropColumn("dbo.Leistung", "Autobuchen");
            DropColumn("dbo.Leistung", "AutobuchenAnzeigen");
            DropColumn("dbo.Leistung", "Autozahlen");
            DropColumn("dbo.Leistung", "AutozahlenAnzeigen");
            DropColumn("dbo.Leistung", "AutozahlenKategorie");
            DropColumn("dbo.Schueler", "AufgefalleneKlasseID");

            Sql("DELETE FROM dbo.PreisLeistung WHERE Geloescht = 1 OR Preis Is Null OR Preis = 0");
            
            DropColumn("dbo.PreisLeistung", "Geloescht");
            DropColumn("dbo.AutoBuchenLeistung", "AutobuchenASP");
            DropColumn("dbo.AutoBuchenLeistung", "AutobuchenFSF");
            DropTable("dbo.LeistungListeStorniert");
            DropTable("dbo.DatevSS");
            DropTable("dbo.Berechtigung");
            DropTable("dbo.BerechtigungReplikat");
            DropTable("dbo.BraneliaDatVersion");
            DropTable("dbo.SVAAntrag");
            DropTable("dbo.SVAObjekt");
        }
        
        public override void Down()
        {
            CreateTable(
                "dbo.SVAObjekt",
                c => new
                    {
                        SVAObjektID = c.Int(nullable: false, identity: true),
                        UEID = c.Int(nullable: false),
                        SVAAntragID = c.Int(),
                        DatumZeit = c.DateTime(),
                        Storno = c.Boolean(nullable: false),
                        Bezeichnung = c.String(),
                        BuchungID = c.Int(nullable: false),
                        SchuelerLeistungID = c.Int(),
                    })
                .PrimaryKey(t => t.SVAObjektID);
            
            CreateTable(
                "dbo.SVAAntrag",
                c => new
                    {
                        SVAAntragID = c.Int(nullable: false, identity: true),
                        UEID = c.Int(nullable: false),
                        DMV = c.String(),
                        Fahrlehrer = c.Int(nullable: false),
                        Fahrschueler = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.SVAAntragID);
            
            CreateTable(
                "dbo.BraneliaDatVersion",
                c => new
                    {
                        VersionID = c.Int(nullable: false, identity: true),
                        Version = c.String(),
                        VersionDatum = c.DateTime(nullable: false),
                        Bemerkung = c.String(),
                        Auswirkung = c.String(),
                    })
                .PrimaryKey(t => t.VersionID);
            
            CreateTable(
                "dbo.BerechtigungReplikat",
                c => new
                    {
                        ReplicatID = c.Int(nullable: false, identity: true),
                        BerechtigungID = c.Int(),
                        BaseTableName = c.String(),
                        Description = c.String(),
                        SQLStatement = c.String(),
                        IsSQLQuery = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ReplicatID);
            
            CreateTable(
                "dbo.Berechtigung",
                c => new
                    {
                        BerechtigungID = c.Int(nullable: false, identity: true),
                        Gruppe = c.Int(nullable: false),
                        Name = c.String(),
                        Beschreibung = c.String(),
                        ReadMask = c.Int(nullable: false),
                        WriteMask = c.Int(nullable: false),
                        DeleteMask = c.Int(nullable: false),
                        Complete = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.BerechtigungID);
            
            CreateTable(
                "dbo.DatevSS",
                c => new
                    {
                        DatevSSID = c.Int(nullable: false, identity: true),
                        UEID = c.Int(nullable: false),
                        DatevPart = c.String(),
                        LastPart = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.DatevSSID);
            
            CreateTable(
                "dbo.LeistungListeStorniert",
                c => new
                    {
                        LeistungListeID = c.Int(nullable: false, identity: true),
                        UEID = c.Int(nullable: false),
                        Datum = c.DateTime(nullable: false),
                        DatumZeit = c.DateTime(nullable: false),
                        LeistungID = c.Int(),
                        KlasseID = c.Int(),
                        Anzahl = c.Int(nullable: false),
                        Exportiert = c.Boolean(nullable: false),
                        Preis = c.Decimal(nullable: false, precision: 18, scale: 2),
                        EinzelPreis = c.Decimal(precision: 18, scale: 2),
                        MwStBetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MwStBezahlt = c.Boolean(nullable: false),
                        MwStSatzID = c.Int(),
                        PackageName = c.String(),
                        Bezeichnung = c.String(),
                        BuchungID = c.Int(),
                        RechnungID = c.Int(),
                        BetragEffektiv = c.Decimal(precision: 18, scale: 2),
                        EKPreis = c.Decimal(precision: 18, scale: 2),
                        MitHoldID = c.Int(),
                        FahrzeugID = c.Int(),
                        AnhaengerID = c.Int(),
                        OrginalLeistungID = c.Int(),
                        SchuelerPaketGruppenID = c.Int(),
                        RabattPreis = c.Decimal(precision: 18, scale: 2),
                        VertragsLeistung = c.Boolean(nullable: false),
                        RabattStunden = c.Int(),
                        InsasseName = c.String(),
                        SchuelerID = c.Int(),
                        FahrlehrerID = c.Int(),
                        LeistungsDatum = c.DateTime(),
                        Stundenwert = c.Int(),
                        PrueferID = c.Int(),
                        UnterschriftPflicht = c.Boolean(nullable: false),
                        UnterschriftID = c.Int(),
                        Fahrzeug_FahrzeugID = c.Int(),
                    })
                .PrimaryKey(t => t.LeistungListeID);
            
            AddColumn("dbo.AutoBuchenLeistung", "AutobuchenFSF", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.AutoBuchenLeistung", "AutobuchenASP", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.PreisLeistung", "Geloescht", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Schueler", "AufgefalleneKlasseID", c => c.Int());
            AddColumn("dbo.Leistung", "AutozahlenKategorie", c => c.Int());
            AddColumn("dbo.Leistung", "AutozahlenAnzeigen", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Leistung", "Autozahlen", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Leistung", "AutobuchenAnzeigen", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Leistung", "Autobuchen", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Fuehrerscheinklasse", "Uebungsthema_UebungsthemaID", c => c.Int());
            AddColumn("dbo.MwSt", "DatevSSID", c => c.Int());
            DropForeignKey("dbo.VorhandeneKlasse", "FuehrerscheinklasseID", "dbo.Fuehrerscheinklasse");
            DropIndex("dbo.VorhandeneKlasse", new[] { "FuehrerscheinklasseID" });
            DropColumn("dbo.Text", "Fahrschule");
            DropColumn("dbo.AutoBuchenLeistung", "AutobuchenFES");
            DropColumn("dbo.VorhandeneKlasse", "FuehrerscheinklasseID");
            DropColumn("dbo.Seminar", "Geloescht");
            DropColumn("dbo.Preisliste", "Inaktiv");
            CreateIndex("dbo.SVAObjekt", "SVAAntragID");
            CreateIndex("dbo.BerechtigungReplikat", "BerechtigungID");
            CreateIndex("dbo.Schueler", "AufgefalleneKlasseID");
            CreateIndex("dbo.LeistungListeStorniert", "Fahrzeug_FahrzeugID");
            CreateIndex("dbo.LeistungListeStorniert", "UnterschriftID");
            CreateIndex("dbo.LeistungListeStorniert", "AnhaengerID");
            CreateIndex("dbo.LeistungListeStorniert", "MwStSatzID");
            CreateIndex("dbo.LeistungListeStorniert", "BuchungID");
            CreateIndex("dbo.LeistungListeStorniert", "RechnungID");
            CreateIndex("dbo.LeistungListeStorniert", "PrueferID");
            CreateIndex("dbo.LeistungListeStorniert", "FahrlehrerID");
            CreateIndex("dbo.LeistungListeStorniert", "SchuelerID");
            CreateIndex("dbo.LeistungListeStorniert", "FahrzeugID");
            CreateIndex("dbo.LeistungListeStorniert", "KlasseID");
            CreateIndex("dbo.LeistungListeStorniert", "LeistungID");
            CreateIndex("dbo.Fuehrerscheinklasse", "Uebungsthema_UebungsthemaID");
            CreateIndex("dbo.MwSt", "DatevSSID");
            AddForeignKey("dbo.SVAObjekt", "SVAAntragID", "dbo.SVAAntrag", "SVAAntragID");
            AddForeignKey("dbo.BerechtigungReplikat", "BerechtigungID", "dbo.Berechtigung", "BerechtigungID");
            AddForeignKey("dbo.MwSt", "DatevSSID", "dbo.DatevSS", "DatevSSID");
            AddForeignKey("dbo.LeistungListeStorniert", "Fahrzeug_FahrzeugID", "dbo.Fahrzeug", "FahrzeugID");
            AddForeignKey("dbo.LeistungListeStorniert", "UnterschriftID", "dbo.Unterschrift", "UnterschriftID");
            AddForeignKey("dbo.LeistungListeStorniert", "SchuelerID", "dbo.Schueler", "SchuelerID");
            AddForeignKey("dbo.Fuehrerscheinklasse", "Uebungsthema_UebungsthemaID", "dbo.Uebungsthema", "UebungsthemaID");
            AddForeignKey("dbo.Schueler", "AufgefalleneKlasseID", "dbo.Fuehrerscheinklasse", "KlasseID");
            AddForeignKey("dbo.LeistungListeStorniert", "RechnungID", "dbo.Rechnung", "RechnungID");
            AddForeignKey("dbo.LeistungListeStorniert", "PrueferID", "dbo.Fahrpruefer", "FahrprueferID");
            AddForeignKey("dbo.LeistungListeStorniert", "MwStSatzID", "dbo.MwSt", "MwStID");
            AddForeignKey("dbo.LeistungListeStorniert", "LeistungID", "dbo.Leistung", "LeistungID");
            AddForeignKey("dbo.LeistungListeStorniert", "KlasseID", "dbo.Fuehrerscheinklasse", "KlasseID");
            AddForeignKey("dbo.LeistungListeStorniert", "FahrzeugID", "dbo.Fahrzeug", "FahrzeugID");
            AddForeignKey("dbo.LeistungListeStorniert", "FahrlehrerID", "dbo.Fahrlehrer", "FahrlehrerID");
            AddForeignKey("dbo.LeistungListeStorniert", "BuchungID", "dbo.Buchung", "BuchungID");
            AddForeignKey("dbo.LeistungListeStorniert", "AnhaengerID", "dbo.Fahrzeug", "FahrzeugID");
        }
    }
}
