/*
 * Creates ten tables whose names start with T, each keyed by an identity int column named ID. Only
 * TFahrstunde gets a foreign key, to TFahrschueler with cascading delete; every other *_ID column
 * is a plain integer that the database does not check. TDSF and TFahrstunde also get non-unique
 * indexes. Down undoes this in a fixed order: indexes first, then the foreign key, then the
 * tables. SQL Server will not drop a table that a foreign key still references.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class InitialCreate : DbMigration
    {
        /// <summary>
        /// The attribute only silences a code-analysis complexity warning for this long method and
        /// has no effect when the migration runs.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code.")]
        public override void Up()
        {
            // Umsatz is a required decimal(18,2). Fahrschueler_ID and Fahrstunde_ID are nullable
            // and unconstrained, so a row may carry neither id.
            CreateTable(
                "dbo.TAuto",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Datum = c.DateTime(nullable: false),
                        Fahrschueler_ID = c.Int(),
                        Fahrstunde_ID = c.Int(),
                        Schulungsstatus = c.String(),
                        Umsatz = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.ID);
            
            // Uhrzeit_Von and Uhrzeit_Bis are time(7) columns: a time of day to 100 ns with no
            // date part, while the date sits in Datum. Each Index call adds a non-unique index on
            // one column, named IX_ plus the column name by EF's convention. Down relies on that
            // name when it drops the indexes by column list. Location and Bemerkung are NOT NULL,
            // so an empty string must be stored instead of null.
            CreateTable(
                "dbo.TDSF",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Datum = c.DateTime(nullable: false),
                        Uhrzeit_Von = c.Time(nullable: false, precision: 7),
                        Uhrzeit_Bis = c.Time(nullable: false, precision: 7),
                        Fahrstunde_ID = c.Int(nullable: false),
                        Fahrschueler_ID = c.Int(nullable: false),
                        Fahrlehrer_ID = c.Int(nullable: false),
                        Erstelltvon_ID = c.Int(nullable: false),
                        Location = c.String(nullable: false),
                        Bemerkung = c.String(nullable: false),
                        Recurrence = c.Int(nullable: false),
                        FZ_Abfahrt_Von = c.Boolean(nullable: false),
                        FZ_Abfahrt_FZ = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .Index(t => t.Uhrzeit_Von)
                .Index(t => t.Uhrzeit_Bis)
                .Index(t => t.Fahrstunde_ID)
                .Index(t => t.Fahrlehrer_ID)
                .Index(t => t.Erstelltvon_ID);
            
            // Id pairs are stored under a surrogate key, with no unique constraint on the pair and
            // no foreign keys. So the same pair can be stored more than once.
            CreateTable(
                "dbo.TFahrlehrerFahrschueler",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Fahrlehrer_ID = c.Int(nullable: false),
                        Fahrschueler_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            // Each weekday is a separate required bit column. Beginn_min and Ende_min are nullable
            // ints with no check that one is below the other.
            CreateTable(
                "dbo.TArbeitszeit",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Bezeichnung = c.String(),
                        Montag = c.Boolean(nullable: false),
                        Dienstag = c.Boolean(nullable: false),
                        Mittwoch = c.Boolean(nullable: false),
                        Donnerstag = c.Boolean(nullable: false),
                        Freitag = c.Boolean(nullable: false),
                        Samstag = c.Boolean(nullable: false),
                        Sonntag = c.Boolean(nullable: false),
                        Beginn_min = c.Int(),
                        Ende_min = c.Int(),
                    })
                .PrimaryKey(t => t.ID);
            
            // The three Preis_ columns are int, not decimal like TFahrstunde.Preis, so they hold
            // whole numbers only. Moving a decimal price into them needs an explicit conversion.
            CreateTable(
                "dbo.TFahrstundenart",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Fahrlehrer_ID = c.Int(nullable: false),
                        Dauer_min = c.Int(nullable: false),
                        Farbe = c.Int(),
                        Reihenfolge = c.Int(nullable: false),
                        Preis_Fahrstunde = c.Int(nullable: false),
                        Preis_Sonderfahrt = c.Int(nullable: false),
                        Preis_Pruefung = c.Int(nullable: false),
                        isActive = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            // Nothing makes Fahrlehrer_ID, Jahr and Monat unique together or limits Monat to a
            // range. So the database accepts two rows for the same month, or a Monat of 13.
            CreateTable(
                "dbo.TStatistik",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Fahrlehrer_ID = c.Int(nullable: false),
                        Jahr = c.Int(nullable: false),
                        Monat = c.Int(nullable: false),
                        Anzahl = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            // Every boolean column and Startansicht are NOT NULL with no default value. An INSERT
            // written by hand must therefore list each of them or it fails.
            CreateTable(
                "dbo.TEinstellung",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Fahrlehrer_ID = c.Int(nullable: false),
                        Anzeigename = c.String(nullable: false),
                        ZeigeWochenende = c.Boolean(nullable: false),
                        ZeigeFeiertage = c.Boolean(nullable: false),
                        ZeigeUhrzeit = c.Boolean(nullable: false),
                        ZeigeFahrschueler = c.Boolean(nullable: false),
                        ZeigeOrt = c.Boolean(nullable: false),
                        ZeigeBemerkung = c.Boolean(nullable: false),
                        ErinnerungAktiv = c.Boolean(nullable: false),
                        EmailBenachrichtigung = c.Boolean(nullable: false),
                        SmsBenachrichtigung = c.Boolean(nullable: false),
                        AutoSync = c.Boolean(nullable: false),
                        Startansicht = c.Int(nullable: false),
                        Kompaktansicht = c.Boolean(nullable: false),
                        Farbschema = c.String(),
                        Standarddauer_min = c.Int(),
                        DruckKopfzeile = c.Boolean(nullable: false),
                        DruckFusszeile = c.Boolean(nullable: false),
                        DruckLogo = c.Boolean(nullable: false),
                        DruckQuerformat = c.Boolean(nullable: false),
                        Druckvorlage_ID = c.Int(),
                        Synchronisation = c.Boolean(nullable: false),
                        SyncIntervall_min = c.Int(),
                        LetzteSync_ID = c.Int(),
                    })
                .PrimaryKey(t => t.ID);
            
            // isDeleted and isActive are independent required flags, so both can be true at once.
            // The SynMobil_ columns are required ints without foreign keys.
            CreateTable(
                "dbo.TFahrlehrer",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        SynMobil_LFS_Mitarbeiter_ID = c.Int(nullable: false),
                        SynMobil_LFS_Kontakt_ID = c.Int(nullable: false),
                        Schulungsstatus = c.Boolean(nullable: false),
                        Kurzname = c.String(nullable: false),
                        Fahrzeug_ID = c.Int(),
                        testKonto = c.Boolean(nullable: false),
                        Rabatt_ID = c.Int(),
                        isDeleted = c.Boolean(nullable: false),
                        isActive = c.Boolean(nullable: false),
                        intervall = c.Int(),
                        Personal_ID = c.String(),
                        EmailVerkehrslehrerverband = c.String(),
                        EmailVKS = c.String(),
                        EmailBeratungsstelle = c.String(),
                        EmailFahrschule = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            // Of the date columns, only GDatum_Ausb_Beginn is required. This table is created
            // before TFahrstunde so that the foreign key declared there points to an existing
            // table.
            CreateTable(
                "dbo.TFahrschueler",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        SynMobil_LFS_Kontakt_ID = c.Int(nullable: false),
                        GDatum_Ausb_Beginn = c.DateTime(nullable: false),
                        GDatum_Theorie = c.DateTime(),
                        GDatum_Praxis = c.DateTime(),
                        GDatum_Unterstufe = c.DateTime(),
                        GDatum_PA = c.DateTime(),
                        GDatum_Erw_Ausbildung = c.DateTime(),
                        GDatum_WB = c.DateTime(),
                        GDatum_Abschluss = c.DateTime(),
                        GDatum_zk_PAwk = c.DateTime(),
                        GDatum_zk_PAkk = c.DateTime(),
                        GPersonal_ID_Lehrer = c.Int(nullable: false),
                        GPersonal_ID_Verkaeufer = c.Int(nullable: false),
                        Betrag_Aufladung = c.Int(nullable: false),
                        Betrag_Stunde = c.Int(nullable: false),
                        Fahrschulname = c.String(nullable: false),
                        Zentrale_Nr = c.String(nullable: false),
                        Beratungsstelle_Nr = c.String(nullable: false),
                        isDeleted = c.Boolean(nullable: false),
                        isActive = c.Boolean(nullable: false),
                        intervall = c.Int(),
                        schulungsstatus = c.Boolean(),
                    })
                .PrimaryKey(t => t.ID);
            
            // cascadeDelete: true makes SQL Server delete the rows here along with their
            // TFahrschueler row. For example, deleting a student with three rows here removes all
            // four rows in one statement. The index on Fahrschueler_ID lets those deletes and
            // joins find the rows without a table scan.
            CreateTable(
                "dbo.TFahrstunde",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Fahrschueler_ID = c.Int(nullable: false),
                        Fahrlehrer_ID = c.Int(nullable: false),
                        Gebuchte_min = c.Int(nullable: false),
                        Preis = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Fahrschulname = c.String(nullable: false),
                        Zentrale_Nr = c.String(nullable: false),
                        Beratungsstelle_Nr = c.String(nullable: false),
                        Verkaufsstelle_Nr = c.String(nullable: false),
                        isDeleted = c.Boolean(nullable: false),
                        isActive = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("dbo.TFahrschueler", t => t.Fahrschueler_ID, cascadeDelete: true)
                .Index(t => t.Fahrschueler_ID);
            
        }
        
        /// <summary>
        /// Steps run top to bottom, so TFahrschueler must not be dropped before the DropForeignKey
        /// call below has removed the constraint that references it.
        /// </summary>
        public override void Down()
        {
            // Indexes are identified by table and column list. These must match the Up calls
            // exactly so that EF derives the same index name.
            DropIndex("dbo.TFahrstunde", new[] { "Fahrschueler_ID" });
            DropIndex("dbo.TDSF", new[] { "Erstelltvon_ID" });
            DropIndex("dbo.TDSF", new[] { "Fahrlehrer_ID" });
            DropIndex("dbo.TDSF", new[] { "Fahrstunde_ID" });
            DropIndex("dbo.TDSF", new[] { "Uhrzeit_Bis" });
            DropIndex("dbo.TDSF", new[] { "Uhrzeit_Von" });
            // Removing this constraint first is what lets TFahrschueler be dropped two steps
            // later. A DropTable on it while the key still exists would fail.
            DropForeignKey("dbo.TFahrstunde", "Fahrschueler_ID", "dbo.TFahrschueler");
            // The ten DropTable calls discard all data in these tables and run in reverse creation
            // order.
            DropTable("dbo.TFahrstunde");
            DropTable("dbo.TFahrschueler");
            DropTable("dbo.TFahrlehrer");
            DropTable("dbo.TEinstellung");
            DropTable("dbo.TStatistik");
            DropTable("dbo.TFahrstundenart");
            DropTable("dbo.TArbeitszeit");
            DropTable("dbo.TFahrlehrerFahrschueler");
            DropTable("dbo.TDSF");
            DropTable("dbo.TAuto");
        }
    }
}
