/*
 * Defines the Entity Framework 6 migration that builds the initial schema of six tables and
 * removes it again. Up creates each table with an auto-incrementing integer AutoIDx as its only
 * primary key. It declares no foreign keys or indexes, so columns that recur across tables, such
 * as SD07ID and KL10PAKETCODE, are plain integers that queries must match themselves. Down undoes
 * Up by dropping the same six tables in reverse creation order. The metadata part of this partial
 * class supplies the migration id that EF records to decide whether Up has already run.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration {
        /// <summary>
        /// Runs when the database is migrated up to this migration. Each CreateTable is chained to
        /// PrimaryKey on AutoIDx, and identity: true means the database assigns that value, so
        /// inserts must not supply it.
        /// </summary>
        public override void Up() {
            // Besides the key, only FaelligDatum, SKlState and DFF are required. FzID and EpSID
            // are nullable strings capped at 6 and 12 characters, so longer values fail on save.
            // Nr, FaelligkeitState, HochTransfer and KlassenId may be left null.
            CreateTable(
                "dbo.Faelligkeiten",
                c => new {
                        AutoIDx = c.Int(nullable: false, identity: true),
                        FaelligDatum = c.DateTime(nullable: false),
                        FzID = c.String(maxLength: 6),
                        EpSID = c.String(maxLength: 12),
                        SKlState = c.Int(nullable: false),
                        Nr = c.Int(),
                        FaelligkeitState = c.Int(),
                        HochTransfer = c.DateTime(),
                        KlassenId = c.Int(),
                        DFF = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AutoIDx);
            
            // Every column in KL12 is non-nullable. The decimals use precision 18 and scale 2, so
            // 1234.5 is stored as 1234.50, with at most 16 digits before the point.
            CreateTable(
                "dbo.KL12",
                c => new {
                        AutoIDx = c.Int(nullable: false, identity: true),
                        KL12ID = c.Int(nullable: false),
                        KL12KontigentCode = c.Int(nullable: false),
                        KL12BGN = c.DateTime(nullable: false),
                        KL12HSOUTSTDGES = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12DAUZAHLSOLL = c.Int(nullable: false),
                        KL12HSJAHRSOLL = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12NurTheorieCodeInProz = c.Int(nullable: false),
                        KL12TeilnNebenleistungCodeInProz = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12Satzart = c.Int(nullable: false),
                        KL12DAUZAHLZAHL = c.Int(nullable: false),
                        KL12ListeZAHLZAHL = c.Int(nullable: false),
                        KL12ListeZAHLSOLL = c.Int(nullable: false),
                        KL12HSZAHLSOLL = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12HSZAHLZAHL = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12DAUZAHLSUMME = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12HSJAHRBODYGRUPPE = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12HSJAHRTHEORIEBEGRENZUNG = c.Boolean(nullable: false),
                        KL12HSJAHRPRISEBEGRENZUNG = c.Boolean(nullable: false),
                        KL12HSJAHRTHEORIEPRISEBEGRENZUNG = c.Boolean(nullable: false),
                        KL12SATZARTNEU = c.Int(nullable: false),
                        KL12UTVON = c.DateTime(nullable: false),
                        KL10PAKETCODE = c.Int(nullable: false),
                        SCHLUESSEL = c.Int(nullable: false),
                        SCHLUESSEL1 = c.Int(nullable: false),
                        LV12SETZBEFEHL = c.Boolean(nullable: false),
                        SD07ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.AutoIDx);
            
            // KL12Al001 and KL12Al002 have the same column layout apart from the name of their ID
            // column, which is KL12A002ID in the second table. Code that maps both tables must use
            // that name exactly as written.
            CreateTable(
                "dbo.KL12Al001",
                c => new {
                        AutoIDx = c.Int(nullable: false, identity: true),
                        KL12Al001ID = c.Int(nullable: false),
                        KL12Al001XFzKontigentCode = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12Al001XFzKontigentCode1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12Al001XFzKontigentCode2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL10PAKETCODE = c.Int(nullable: false),
                        SD07ID = c.Int(nullable: false),
                        NichtBetr = c.Decimal(nullable: false, precision: 18, scale: 2),
                        XFZAKZ = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AutoIDx);
            
            CreateTable(
                "dbo.KL12Al002",
                c => new {
                        AutoIDx = c.Int(nullable: false, identity: true),
                        KL12A002ID = c.Int(nullable: false),
                        KL12Al002XFzKontigentCode = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12Al002XFzKontigentCode1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL12Al002XFzKontigentCode2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        KL10PAKETCODE = c.Int(nullable: false),
                        SD07ID = c.Int(nullable: false),
                        NichtBetr = c.Decimal(nullable: false, precision: 18, scale: 2),
                        XFZAKZ = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AutoIDx);
            
            // KL21 holds only integers and booleans, all of them required, so every new row must
            // provide a value for each column.
            CreateTable(
                "dbo.KL21",
                c => new {
                        AutoIDx = c.Int(nullable: false, identity: true),
                        KL21IDx = c.Int(nullable: false),
                        KL21TERMINID = c.Int(nullable: false),
                        KL21TRNART = c.Int(nullable: false),
                        KL21TRNARTNEU = c.Int(nullable: false),
                        KL21WIEDERHGRENZE = c.Int(nullable: false),
                        KL21TRNDAUERGRENZE = c.Int(nullable: false),
                        KL21IGTRNDAUER = c.Int(nullable: false),
                        KL21IGTDAUERGRENZE = c.Int(nullable: false),
                        KL21IGTWIEDERHGRENZE = c.Int(nullable: false),
                        KL21IGTANZAHLBEZ = c.Int(nullable: false),
                        KL21IGTMITANRECHN = c.Boolean(nullable: false),
                        KL21AKTIV = c.Boolean(nullable: false),
                        KL21UPD = c.Boolean(nullable: false),
                        KL21ANZAHLSPALTEN = c.Int(nullable: false),
                        KL21TAGEBAUSTEN = c.Int(nullable: false),
                        KL21MaxAnzWiederBer = c.Int(nullable: false),
                        KL21IGTDAUERGRENZEVONS = c.Int(nullable: false),
                        KL21IGTNURBEZAHL = c.Boolean(nullable: false),
                        KL21IGTNACHWIRKZEIT = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.AutoIDx);
            
            // SD07ID is an ordinary required integer, not the key and not declared unique. Two
            // SD07 rows may therefore share an SD07ID, and a lookup by it can return more than one
            // row.
            CreateTable(
                "dbo.SD07",
                c => new {
                        AutoIDx = c.Int(nullable: false, identity: true),
                        SD07ID = c.Int(nullable: false),
                        SD07ARTINK = c.Int(nullable: false),
                        SD07BGN = c.DateTime(nullable: false),
                        SD07HSSTEUERPRO = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SD07HSKONTOANZAHL = c.Int(nullable: false),
                        SD07HSFAELLIGKEIT1 = c.Int(nullable: false),
                        SD07HSFAELLIGKEIT2 = c.Int(nullable: false),
                        SD07HSFAELLIGKEIT3 = c.Int(nullable: false),
                        SD07HSFAELLIGKEIT4 = c.Int(nullable: false),
                        SD07XFZMAXANZINKL = c.Int(nullable: false),
                        SD07XFZKLASSEMAXANZ = c.Int(nullable: false),
                        SD07HSKLASSEMAXZE = c.Int(nullable: false),
                        SD07AKZAKTIV = c.Int(nullable: false),
                        SD07ABRECHNUNGGES = c.Int(nullable: false),
                        SD07HSSKONTO = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SD07HSHOECHSTBETR = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SD07HSMWLNICHTBEGREN = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AutoIDx);
            
        }
        
        /// <summary>
        /// Reverts Up. Dropping a table also deletes its rows, so running Down loses all data in
        /// these six tables. The drop order mirrors creation; it is not required here, since no
        /// table references another, but it keeps the pairing with Up easy to check.
        /// </summary>
        public override void Down() {
            DropTable("dbo.SD07");
            DropTable("dbo.KL21");
            DropTable("dbo.KL12Al002");
            DropTable("dbo.KL12Al001");
            DropTable("dbo.KL12");
            DropTable("dbo.Faelligkeiten");
        }
    }
}
