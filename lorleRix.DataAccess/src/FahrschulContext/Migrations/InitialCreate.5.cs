/*
 * Creates the Fahrschueler and Fahrschulen tables, joined by a foreign key from
 * Fahrschueler.Fahrschule_ID to Fahrschulen.ID, and removes them again. Up builds both tables with
 * database-generated identity keys, and Down undoes Up.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            // Fahrschule_ID is nullable, so a row may exist without a school. With cascadeDelete,
            // deleting a Fahrschulen row also deletes every Fahrschueler row that points to it.
            // The two decimal columns keep two places after the point, such as 0.70.
            CreateTable(
                "dbo.Fahrschueler",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Fahrschule_ID = c.Int(),
                        Gebdat = c.DateTime(nullable: false),
                        Anmeldedatum = c.DateTime(nullable: false),
                        Anrede = c.Int(nullable: false),
                        Titel = c.Int(),
                        Kundennr = c.Int(),
                        E_Mail_Versand = c.Boolean(nullable: false),
                        Klasse_Frueher = c.Int(),
                        Sehtest_G4 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Klasse_Beantragt = c.Int(),
                        Sehtest_G1a = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Fahrerkarten_Beantragt = c.Boolean(nullable: false),
                        Fahrerkarten_Beantragt_Datum = c.DateTime(nullable: false),
                        Intensiv_Seminar_Status = c.Int(nullable: false),
                        Intensiv_Seminar_Start = c.Int(),
                        Verkehrsschulung_Status = c.Int(),
                        Schulung_Status = c.Int(),
                        Intensivschulung_Status = c.Int(),
                        Schulung_Abgeschlossen_Am = c.DateTime(nullable: false),
                        Verkehrspsychologisches_Gutachten_Datum = c.Int(),
                        Verkehrspsychologisches_Gutachten_Kopie_Am = c.Int(),
                        Verkehrspsychologisches_Gutachten_Orig_Am = c.Int(),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("dbo.Fahrschulen", t => t.Fahrschule_ID, cascadeDelete: true)
                .Index(t => t.Fahrschule_ID);
            
            // Iban and Blz are required strings. Anrede here is an optional string, unlike the
            // required integer Anrede in Fahrschueler.
            CreateTable(
                "dbo.Fahrschulen",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Iban = c.String(nullable: false),
                        Blz = c.String(nullable: false),
                        Anrede = c.String(),
                        Aktiv = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
        }
        
        /// <summary>
        /// Steps run in the reverse order of their dependencies.
        /// </summary>
        public override void Down()
        {
            // The constraint is removed first, because Fahrschulen cannot be dropped while
            // Fahrschueler still references it.
            DropForeignKey("dbo.Fahrschueler", "Fahrschule_ID", "dbo.Fahrschulen");
            DropIndex("dbo.Fahrschueler", new[] { "Fahrschule_ID" });
            DropTable("dbo.Fahrschulen");
            DropTable("dbo.Fahrschueler");
        }
    }
}
